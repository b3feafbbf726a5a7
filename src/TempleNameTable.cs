/*
 * Loads the PyramidName CSV and stores the first column of each row as a temple name, which
 * GetName returns by row index.
 */
using UnityEngine;

public class TempleNameTable : ICsvDataTable<TempleNameData>
{
    public TempleNameTable() : base()
    {
    }

    public override string GetFileName()
    {
        return "PyramidName";
    }

    public string GetName(int index)
    {
        return m_data[index].Message;
    }

    /// <summary>
    /// Clears the old rows first; the path is concatenated with the file name, so it must end in a
    /// separator.
    /// </summary>
    public override void Load(string path)
    {
        CSVReader csvReader = new CSVReader("//", false);

        csvReader.Load(path + GetFileName());

        m_data.Clear();

        int dataRows = csvReader.RowCount;
        for (int row = 0; row < dataRows; row++)
        {
            TempleNameData newData = new TempleNameData();

            // 0列目が文章.
            string text = csvReader.GetString(row, 0);
            newData.Setup(text);

            m_data.Add(newData);
        }

        csvReader.Clear();
        csvReader = null;
    }
}
