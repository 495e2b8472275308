using System.Globalization;

// Stand-in for the program's hidden strings: awm gives back the id written in decimal, nothing else.
// Settings keys, mode names and the program's own file names are therefore these numbers.
public static class StringDecoder
{
    public static string awm(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
