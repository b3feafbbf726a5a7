using UnityEngine;

public class MapData {

    public const char _SEPARATOR = '_';
    public const char _TAG_LOCATOR    = 'v';
    public const char _TAG_START      = 's';
    public const char _TAG_GOAL       = 'g';
    public const char _TAG_UNIQUE     = 'u';
    public const char _TAG_FLOOR      = 'f';
    public const char _TAG_GHOST      = 'm';

    /// <summary>
    /// Indexed [y, x]. It is null after the parameterless constructor, so NumRows and NumColumns
    /// need one of the other constructors.
    /// </summary>
    private CellData[,] m_data;
    /// <summary>
    /// Grows by one for each camera locator that CreateCellData or AutoMazeConverter processes,
    /// including any later calls to those public methods.
    /// </summary>
    private int m_numberOfViews;

    public class CellData {

        #region Struct
        public struct ObjectData {
            public int ID;
            public bool HasObject;
        }

        #endregion
        #region Enum
        public enum TargetType {
            None,
            Start,
            Goal,
        }

        #endregion


        /// <summary>
        /// GhostData has no separate flag: a ghost id of 0 or more means a ghost locator, and -1
        /// means none.
        /// </summary>
        public CellData(int type, bool hasLocator, TargetType targetType, bool hasUniqueObject, bool isFlippedFloor, int locatorID, int uniqueID, int ghostID) {
            Type = type;
            Target = targetType;
            IsFlippedFloor = isFlippedFloor;

            LocatorData.HasObject = hasLocator;
            LocatorData.ID = locatorID;

			UniqueObjectData.HasObject = hasUniqueObject;
			UniqueObjectData.ID = uniqueID;

            GhostData.ID = ghostID;
            GhostData.HasObject = ghostID >= 0;
        }

        #region Accessor
        public int Type { get; set; }
        public TargetType Target { get; set; }

        public bool IsFlippedFloor { get; set; }

        public bool HasCameraLocator { get { return LocatorData.HasObject; } }
        public int LocatorID { get { return LocatorData.ID; } }

		public bool HasUniqueObject { get { return UniqueObjectData.HasObject; } }
		public int UniqueObjectID { get { return UniqueObjectData.ID; } }

		public bool HasGhostLocator { get { return GhostData.HasObject; } }
		public int GhostLocatorID { get { return GhostData.ID; } }

        public bool IsEmptyRoom { get { return Type == (int)RoomTypeGenerator.RoomType.Empty; } }
        public bool IsStart { get { return Target == TargetType.Start; } }
        public bool IsGoal { get { return Target == TargetType.Goal; } }
        #endregion

        #region Public variables
        public ObjectData LocatorData;
        public ObjectData UniqueObjectData;
        public ObjectData GhostData;

        #endregion
    }

    private enum DataType {
        CellType,
        Data,
    }

    public MapData() {
        m_data = null;
        m_numberOfViews = 0;
    }

    public MapData(CSVReader dataFile) {
        Setup(dataFile);
    }

    public MapData(AutoMazeNode[,] nodes) {
        SetupForAutoMaze(nodes);
    }

    #region Accessor
    /// <summary>
    /// Rows are y and columns are x.
    /// </summary>
    public int NumRows { get { return m_data.GetLength(0); } }
    public int NumColumns { get { return m_data.GetLength(1); } }

    public int NumberOfViews { get { return m_numberOfViews; } }

    public bool IsUniqueEnabled { 
        get { return !SingletonMonoBehaviour<GameData>.Instance.LocalData.IsReverseMode; }
    }

    #endregion

    #region Public Functions
    public CellData GetData(int x, int y) {
        return m_data[y, x];
    }

    #endregion

    #region Private Functions

    private void Setup(CSVReader dataFile) {

        int rowCount = dataFile.RowCount;
        // The column count of row 0 is used for every row.
        int columnCount = dataFile.GetColumnCount(0);
        m_data = new CellData[rowCount, columnCount];

        for (int mRow = 0; mRow < rowCount; mRow++) {
            for (int mCol = 0; mCol < columnCount; mCol++) {
                m_data[mRow, mCol] = CreateCellData( dataFile, mCol, mRow );
            }
        }
    }

    private void SetupForAutoMaze(AutoMazeNode[,] nodes) {

        int rowCount = nodes.GetLength(0);
        int columnCount = nodes.GetLength(1);
        m_data = new CellData[rowCount, columnCount];

        for (int mRow = 0; mRow < rowCount; mRow++) {
            for (int mCol = 0; mCol < columnCount; mCol++) {
                m_data[mRow, mCol] = AutoMazeConverter( nodes[mRow, mCol] );
            }
        }
    }


    /// <summary>
    /// For example, "5_s_v2" gives room type 5, a start cell and camera locator 2, and adds one
    /// view. A token with an unknown first character is logged and skipped.
    /// </summary>
    public CellData CreateCellData( CSVReader dataFile, int x, int y ) {
        string[] strings = GetCellString(dataFile, x, y);

		int type = GetRoomID(strings [(int)DataType.CellType]);
		bool hasCameraLocator = false;
        bool hasUniqueObject = false;
        bool isFlippedFloor = false;
		int cameraLocatorID = -1, uniqueObjectID = -1, ghostLocatorID = -1;
        CellData.TargetType targetType = CellData.TargetType.None;

        // if more than cell type has been input, it is start/goal/locator
        int stringLength = strings.Length;
        for (int mIndex = (int)DataType.Data; mIndex < stringLength; mIndex++) {
            // Each token's first character selects the tag; where an id is needed, the rest of the
            // token is parsed as an integer.
            switch ( strings[mIndex][0] ) {
                case _TAG_LOCATOR:
                    hasCameraLocator = true;
                    cameraLocatorID = int.Parse(strings[mIndex].Substring(1));
                    m_numberOfViews++;
                    break;
                
                case _TAG_START:
                    targetType = CellData.TargetType.Start;
                    break;

                case _TAG_GOAL:
                    targetType = CellData.TargetType.Goal;
                    break;

                case _TAG_UNIQUE:
                    if( IsUniqueEnabled ) {
                        hasUniqueObject = true;
                        uniqueObjectID = int.Parse(strings[mIndex].Substring(1));
                    }
                    break;

                case _TAG_FLOOR:
                    isFlippedFloor = true;
                    break;

                case _TAG_GHOST:
                    ghostLocatorID = int.Parse(strings[mIndex].Substring(1));
                    break;

                default:
                    Debug.Log( "Invalid Locator: " + strings[mIndex][0] );
                    break;
            }
        }

        return new CellData (type, hasCameraLocator, targetType, hasUniqueObject, isFlippedFloor, cameraLocatorID, uniqueObjectID, ghostLocatorID);
    }

    /// <summary>
    /// Auto-maze nodes use -1 for no view. They never have a flipped floor, and their unique object
    /// id is always 0.
    /// </summary>
    public CellData AutoMazeConverter( AutoMazeNode node) {

        int type = GetRoomTypeOfAutoMaze(node);
        CellData.TargetType targetType = CellData.TargetType.None;

        // A node flagged as both goal and start becomes a goal.
        if( node.is_goal ) targetType = CellData.TargetType.Goal;
        else if (node.is_start) targetType = CellData.TargetType.Start;

        // Each view node counts as a view, as the 'v' tags of a level file do.
        if (node.view_id != -1) m_numberOfViews++;

        return new CellData (type, node.view_id != -1, targetType, node.is_unique, false, node.view_id, 0, node.ghost_id);
    }

    /// <summary>
    /// Corner and T pieces are named after their closed sides, and edge pieces after their one open
    /// side. Open right and down gives Corner_TopLeft; open left, right and down gives
    /// T_Intersection_Face_Top.
    /// </summary>
    private int GetRoomTypeOfAutoMaze(AutoMazeNode node) {
        // Counts open sides (0 to 4) to choose the room shape.
        switch (System.Convert.ToInt32(node.is_down) + System.Convert.ToInt32(node.is_left) + System.Convert.ToInt32(node.is_up) + System.Convert.ToInt32(node.is_right)) {
            case 0:
                return (int)RoomTypeGenerator.RoomType.Empty;
            case 1: // edge rooms
                if (node.is_down) return (int)RoomTypeGenerator.RoomType.Edge_Bottom;
                if (node.is_left) return (int)RoomTypeGenerator.RoomType.Edge_Left;
                if (node.is_up) return (int)RoomTypeGenerator.RoomType.Edge_Top;
                else return (int)RoomTypeGenerator.RoomType.Edge_Right;

            case 2: // 1 way or corner rooms
                if (node.is_left && node.is_right) return (int)RoomTypeGenerator.RoomType.Straight_Horizontal;
                if (node.is_down && node.is_up) return (int)RoomTypeGenerator.RoomType.Straight_Vertical;
                if (node.is_right && node.is_down) return (int)RoomTypeGenerator.RoomType.Corner_TopLeft;
                if (node.is_left && node.is_down) return (int)RoomTypeGenerator.RoomType.Corner_TopRight;
                if (node.is_right && node.is_up) return (int)RoomTypeGenerator.RoomType.Corner_BottomLeft;
                else return (int)RoomTypeGenerator.RoomType.Corner_BottomRight; 

            case 3: // T-sections
                if (node.is_left && node.is_right && node.is_down) return (int)RoomTypeGenerator.RoomType.T_Intersection_Face_Top;
                if (node.is_left && node.is_up && node.is_down) return (int)RoomTypeGenerator.RoomType.T_Intersection_Face_Right;
                if (node.is_left && node.is_right && node.is_up) return (int)RoomTypeGenerator.RoomType.T_Intersection_Face_Bottom;
                else return (int)RoomTypeGenerator.RoomType.T_Intersection_Face_Left;

            case 4: // crossroads
                return (int)RoomTypeGenerator.RoomType.Cross;
        }
        return -1; // something's wrong
    }

    private string[] GetCellString(CSVReader dataFile, int x, int y) {
        string[] strings;

        // flip data horizontally if reverse mode
        if ( SingletonMonoBehaviour<GameData>.Instance.LocalData.IsReverseMode ) {
            // The row is mirrored, so with 5 columns x = 0 reads column 4. Each row's own column
            // count is used.
            strings = dataFile.GetString(y, (dataFile.GetColumnCount(y)-1) - x).Split(_SEPARATOR);
        }else {
            strings = dataFile.GetString(y, x).Split(_SEPARATOR);
        }

        return strings;
    }

    private int GetRoomID(string data) {
        // mirror room type if reverse mode
        if (SingletonMonoBehaviour<GameData>.Instance.LocalData.IsReverseMode) {
            Debug.Log( "GetLocatorId: ID = " + data );
            return new RoomTypeGenerator().GetMirrorRoomID ( int.Parse(data) );
        }
        else {
            return int.Parse(data);
        }
    }
    #endregion   
}
