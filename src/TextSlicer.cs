using System;

public class TextSlicer
{
    // The first count characters.
    public string Left(string text, int count)
    {
        return this.Mid(text, 0, count);
    }

    // The last count characters.
    public string Right(string text, int count)
    {
        return this.Mid(text, text.Length - Math.Min(Math.Max(count, 0), text.Length), count);
    }

    // count characters from the 0-based start; a count below zero gives "".
    public string Mid(string text, int start, int count)
    {
        if (count <= 0 || start >= text.Length)
        {
            return string.Empty;
        }
        return text.Substring(start, Math.Min(count, text.Length - start));
    }
}
