/*
 * Records or replays which item type went into each item slot, room by room. The table m_itemTypes
 * is indexed [row, column] by the room's grid index, Y then X, and each cell holds a list of
 * Records whose Data is an item type index. In record mode the lists start empty and RecordItem
 * appends to them; once m_recordTime has passed, Update writes them to a CSV and removes the
 * component. In playback mode the lists are loaded from that CSV at Start and read by
 * GetItemIndexFromRecord. Start must run before either call, because it builds the table.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public class ItemRecorder : MonoBehaviour {
    /// <summary>
    /// In a CSV cell, -1 means the room has no items; reading a cell stops at the first -1.
    /// </summary>
    public const int _EMPTY_ITEM = -1;
    public const string _ROOM_SEPARATOR = ",", _ITEM_SEPARATOR = "_";


    /// <summary>
    /// ID is the slot's position and Data is the item type index.
    /// </summary>
    private class Record {
        public int ID = -1;
        public int Data = -1;

        public Record(int id, int data) {
            ID = id;
            Data = data;
        }
    }

    #region Private Variables
    [SerializeField] private string m_fileName = "Item";
    [SerializeField] private float m_recordTime;

    List<Record>[,] m_itemTypes; 
    Timer m_timer;

    #endregion

    #region Unity Callbacks

    /// <summary>
    /// None mode neither records nor replays, so the recorder removes itself.
    /// </summary>
    void Start() {
        if (SingletonMonoBehaviour<GameData>.Instance.LocalData.ObjectRecordMode == LocalData.MapObjectRecordMode.None) {
            Destroy(this);
            return;
        }
        m_timer = new Timer(m_recordTime);

        SetupItemList();
    }

    void SetupItemList() {
        if (SingletonMonoBehaviour<GameData>.Instance.LocalData.IsRecordObject) {
            SetupEmptyList();
        }
        else {
            SetupListFromTable();
        }
    }

    void SetupEmptyList() {
        BaseMapGenerator generator = GetComponent<BaseMapGenerator>();
        // Sized from the generator's grid as [Height, Width], matching the [Y, X] lookups below.
        m_itemTypes = new List<Record>[generator.Grid.Height, generator.Grid.Width];

        for (int y = 0; y < generator.Grid.Height; y++ ) {
            for (int x = 0; x < generator.Grid.Width; x++) {
                m_itemTypes [y,x] = new List<Record >();
            }
        }
    }

    void SetupListFromTable() {
        CSVReader csvReader = new CSVReader("//", false);
        // The file name includes the selected level, so each level has its own record.
        csvReader.Load(CreateFileName());

        SetupFromCsv(csvReader);
    }

    void SetupFromCsv(CSVReader dataFile) {

        int rowCount = dataFile.RowCount;
        // The column count of row 0 is used for every row.
        int columnCount = dataFile.GetColumnCount(0);
        m_itemTypes = new List<Record>[rowCount, columnCount];

        for (int mRow = 0; mRow < rowCount; mRow++) {
            for (int mCol = 0; mCol < columnCount; mCol++) {
                m_itemTypes[mRow, mCol] = CreateRecordData(dataFile, mCol, mRow);
            }
        }
    }

    /// <summary>
    /// Splits a cell on '_' and keeps values in order up to the first -1. For example, "2_0_3"
    /// gives Data 2, 0 and 3 with IDs 0, 1 and 2, while "-1" gives an empty list.
    /// </summary>
    List<Record> CreateRecordData(CSVReader dataFile, int x, int y) {
        List<Record> recordDataList = new List<Record>();

        string[] strings = dataFile.GetString(y, x).Split(_ITEM_SEPARATOR[0]);

        int stringLength = strings.Length;
        for (int mIndex = 0; mIndex < stringLength; mIndex++) {
            int type = int.Parse(strings[mIndex]);
            if (type == _EMPTY_ITEM) {
                return recordDataList;
            }else {
                recordDataList.Add(new Record(mIndex, int.Parse(strings[mIndex])));
            }
        }

        return recordDataList;
    }

    #endregion

    public void RecordItem(int itemType, ItemCreator creator, int itemListIndex) {
        Room room = creator.GetComponentInParent<Room>();
        m_itemTypes[room.Index.Y, room.Index.X].Add(new Record(itemListIndex, itemType));
    }

    /// <summary>
    /// The slot number is used as a list position; in a loaded list, position and ID are the same.
    /// </summary>
    public int GetItemIndexFromRecord(ItemCreator creator, int itemListIndex) {
        Room room = creator.GetComponentInParent<Room>();
        return m_itemTypes[room.Index.Y, room.Index.X][itemListIndex].Data;
    }

    /// <summary>
    /// Once time is up the component destroys itself, so the save runs only once.
    /// </summary>
    void Update() {
        if (m_timer.IsTimeUp) return;

        m_timer.Update(Time.deltaTime);

        if (m_timer.IsTimeUp) {
            Save();
            Destroy(this);
            System.GC.Collect();

            return;
        }
    }

    #region Public Functions
    /// <summary>
    /// Does nothing outside record mode.
    /// </summary>
    public void Save() {
        if (!SingletonMonoBehaviour<GameData>.Instance.LocalData.IsRecordObject) return;
        Save(ConvertToString());
    }

    #endregion

    #region Private Functions

    string CreateSaveFileName() {
        string filename = string.Empty;

        // Writes under the project's Assets/Resources folder, resolved from the current working
        // directory.
        filename = Directory.GetCurrentDirectory() + "/Assets/Resources/" + CreateFileName() + ".csv";
        Debug.Log ("save path = " + filename );
        return filename;
    }

	string CreateFileName() {
		return "Tables/Items/" + m_fileName + SingletonMonoBehaviour<GameData>.Instance.LocalData.SelectedLevel.ToString ();
	}

    /// <summary>
    /// Each row's cells are written in order, followed by an empty entry with the row flag set.
    /// </summary>
    void Save(string[,] data) {
        CSVWriter csv = new CSVWriter(CreateSaveFileName());

        int rows = data.GetLength(0);
        int columns = data.GetLength(1);

        for (int row = 0; row < rows; row++) {
            for (int col = 0; col < columns; col++) {
                csv.AddData(data[row, col], false);
            }
            csv.AddData(string.Empty, true);
        }

        csv.Save();

        Debug.Log("Finished Saving!!");
    }

    public string[,] ConvertToString() {
        int rows = m_itemTypes.GetLength(0);
        int columns = m_itemTypes.GetLength(1);

        string[,] stringData = new string[rows, columns];
        
        for (int row = 0; row < rows; row++) {
            for (int col = 0; col < columns; col++) {
                stringData[row, col] = CreateRoomItemString(col, row);
            }
        }

        return stringData;
    }

    /// <summary>
    /// Joins the Data values with '_'; for example, types 2, 0 and 3 become "2_0_3". An empty list
    /// becomes "-1", the form CreateRecordData reads back.
    /// </summary>
    string CreateRoomItemString(int x, int y) {
        int count = m_itemTypes[y, x].Count;

        if (count <= 0) {
            return _EMPTY_ITEM.ToString();
        }

        m_itemTypes[y, x].OrderBy(o => o.ID);

        string retVal = string.Empty;
        for (int i = 0; i < count; i++) {
            if (i > 0) {
                retVal += _ITEM_SEPARATOR;
            }
            retVal += m_itemTypes[y, x][i].Data;
        }

        return retVal;
    }

    #endregion
}
