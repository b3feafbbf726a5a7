using System.IO;
using System.Text;

/// <summary>
/// Builds comma separated text cell by cell and writes it to a file on Save.
/// </summary>
public class CSVWriter
{
    private string m_path;
    private StringBuilder m_text = new StringBuilder();

    public CSVWriter(string path)
    {
        m_path = path;
    }

    /// <summary>
    /// Each cell is followed by a comma, or by a line break when isLineEnd is set, so callers
    /// close a row with AddData(string.Empty, true).
    /// </summary>
    public void AddData(string text, bool isLineEnd)
    {
        m_text.Append(text);
        m_text.Append(isLineEnd ? "\n" : ",");
    }

    /// <summary>
    /// Creates the file's directory if it is missing.
    /// </summary>
    public void Save()
    {
        string directory = Path.GetDirectoryName(m_path);
        if (!string.IsNullOrEmpty(directory))
        {
            Directory.CreateDirectory(directory);
        }
        File.WriteAllText(m_path, m_text.ToString());
    }
}
