/*
 * Thin wrappers over System.IO for file and folder calls. CopyFile overwrites an existing target
 * and turns any exception into false, so a failed copy is reported rather than thrown. The other
 * members add no handling of their own, except that DeleteDirectory does nothing for a missing
 * folder and otherwise removes it with all its contents.
 */
using System.IO;

public class FileHelper
{
    public bool FileExists(string path)
    {
        return File.Exists(path);
    }

    public bool DirectoryExists(string path)
    {
        return Directory.Exists(path);
    }

    public bool CopyFile(string from, string to)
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

    /// <summary>
    /// File.Move without an overwrite flag throws when the target already exists, unlike CopyFile.
    /// </summary>
    public void MoveFile(string from, string to)
    {
        File.Move(from, to);
    }

    public void CreateDirectory(string path)
    {
        Directory.CreateDirectory(path);
    }

    public string[] GetDirectories(string path)
    {
        return Directory.GetDirectories(path);
    }

    public string[] GetFiles(string path)
    {
        return Directory.GetFiles(path);
    }

    public void DeleteFile(string path)
    {
        File.Delete(path);
    }

    public void DeleteDirectory(string path)
    {
        if (Directory.Exists(path))
        {
            Directory.Delete(path, true);
        }
    }
}
