using System.IO;

public class FileHelper
{
    public bool alb(string path)
    {
        return File.Exists(path);
    }

    public bool ala(string path)
    {
        return Directory.Exists(path);
    }

    public bool akt(string from, string to)
    {
        try
        {
            File.Copy(from, to, true);
            return true;
        }
        catch
        {
            return false;
        }
    }

    public void aku(string from, string to)
    {
        File.Move(from, to);
    }

    public void akw(string path)
    {
        Directory.CreateDirectory(path);
    }

    public void akx(string path)
    {
        Directory.CreateDirectory(path);
    }

    public string[] aky(string path)
    {
        return Directory.GetDirectories(path);
    }

    public string[] akz(string path)
    {
        return Directory.GetFiles(path);
    }

    public void alc(string path)
    {
        File.Delete(path);
    }

    public void ald(string path)
    {
        if (Directory.Exists(path))
        {
            Directory.Delete(path, true);
        }
    }
}
