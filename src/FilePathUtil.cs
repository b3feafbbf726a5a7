using System.IO;

/// <summary>
/// Joins directory and file names into the save file paths.
/// </summary>
public static class FilePathUtil
{
    public static string Combine(string directory, string fileName)
    {
        return Path.Combine(directory, fileName);
    }
}
