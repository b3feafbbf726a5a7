using System.IO;

public static class FilePathUtil
{
    public static string Combine(string directory, string fileName)
    {
        return Path.Combine(directory, fileName);
    }
}
