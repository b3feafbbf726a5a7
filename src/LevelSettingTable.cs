/*
 * Loads per-level settings from the Tables/LevelData CSV into a list. Column 0 is the level
 * number, and column 1 is a total room number stored as Duration.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSettingTable {
    private List<LevelSettings> m_data;
    private CSVReader m_csvReader;

    public LevelSettingTable() {
        m_data = new List<LevelSettings> ();
        m_csvReader = new CSVReader("//",false);
    }

    public int Count {
        get { return m_data.Count; }
    }

    /// <summary>
    /// An index at or past Count is logged and returns null.
    /// </summary>
    public LevelSettings GetData(int index) {
        if (index >= m_data.Count) {
            Debug.Log ("ItemDatatable.GetData() - index is OUT OF RANGE!!");
            return null;
        }
        return m_data [index];
    }

    /// <summary>
    /// Each call appends every row to m_data, which this class never clears.
    /// </summary>
    public void Load() {

        m_csvReader.Clear ();
        m_csvReader.Load("Tables/LevelData");

        int rowCount = m_csvReader.RowCount;
        for (int row = 0; row < rowCount; row++) {
            int column = 0;

            int level = m_csvReader.GetInt(row,column++);
            int totalRoomNum = m_csvReader.GetInt(row,column++);

            LevelSettings data = new LevelSettings ();
            data.ID = level;
            data.Duration = totalRoomNum;

            m_data.Add (data);
        }

        m_csvReader.Clear ();
    }
}

public class LevelSettings {
    public int ID;
    public int Duration;
}
