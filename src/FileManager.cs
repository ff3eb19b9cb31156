/*
 * File system helpers for the downloaded content. Deleting something that is not there does
 * nothing.
 */
using System.IO;

public class FileManager
{
    public static bool Exists(string path)
    {
        return File.Exists(path);
    }

    public static bool DirectoryExists(string path)
    {
        return Directory.Exists(path);
    }

    /// <summary>
    /// The caller must pass an existing directory: Directory.GetFiles throws for a missing one, and
    /// there is no check here.
    /// </summary>
    public static string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
    {
        return Directory.GetFiles(path, searchPattern, searchOption);
    }

    public static void DeleteFile(string path)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    public static void DeleteFolder(string path)
    {
        if (Directory.Exists(path))
        {
            // The true flag deletes every file and subfolder inside; the Exists check keeps a
            // missing folder from throwing.
            Directory.Delete(path, true);
        }
    }
}
