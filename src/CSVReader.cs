using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Reads comma separated rows. Lines starting with the comment mark and empty lines are skipped,
/// and the empty cell a closing comma leaves ("a,b,") is dropped, so rows written by CSVWriter
/// read back with only their data cells.
/// </summary>
public class CSVReader
{
    private const char _SEPARATOR = ',';

    private string m_commentMark;
    private bool m_isFilePath;
    private List<string[]> m_rows = new List<string[]>();

    /// <summary>
    /// isFilePath: Load reads a file on disk (path with extension, relative to the working
    /// directory); otherwise a Resources path without extension.
    /// </summary>
    public CSVReader(string commentMark, bool isFilePath)
    {
        m_commentMark = commentMark;
        m_isFilePath = isFilePath;
    }

    public int RowCount
    {
        get { return m_rows.Count; }
    }

    public int GetColumnCount(int row)
    {
        return m_rows[row].Length;
    }

    public string GetString(int row, int column)
    {
        return m_rows[row][column];
    }

    public int GetInt(int row, int column)
    {
        return int.Parse(m_rows[row][column]);
    }

    /// <summary>
    /// Adds the file's rows to those already held; Clear first to replace them.
    /// </summary>
    public void Load(string path)
    {
        string text = m_isFilePath ? File.ReadAllText(path) : Resources.Load<TextAsset>(path).text;

        foreach (string rawLine in text.Split('\n'))
        {
            string line = rawLine.TrimEnd('\r');
            if (line.Trim().Length == 0 || line.StartsWith(m_commentMark))
            {
                continue;
            }

            if (line.EndsWith(_SEPARATOR.ToString()))
            {
                line = line.Substring(0, line.Length - 1);
            }
            m_rows.Add(line.Split(_SEPARATOR));
        }
    }

    /// <summary>
    /// Takes a grid indexed [row, column], as the map editor hands it over.
    /// </summary>
    public void SetData(string[,] data)
    {
        Clear();
        int rows = data.GetLength(0);
        int columns = data.GetLength(1);
        for (int row = 0; row < rows; row++)
        {
            string[] cells = new string[columns];
            for (int col = 0; col < columns; col++)
            {
                cells[col] = data[row, col];
            }
            m_rows.Add(cells);
        }
    }

    public void Clear()
    {
        m_rows.Clear();
    }
}
