using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Map.Editor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The map editor, laid out as far as its scripts look things up. It writes under
/// Assets/..., so every test runs in a scratch copy.
/// </summary>
public class EditorTests
{
    /// <summary>
    /// The tests only read and write under this relative path after Host.Reset(scratch: true), so
    /// saves land in the scratch copy.
    /// </summary>
    const string MapDir = "Assets/Resources/Tables/Map/";
    static readonly PointerEventData Pointer = new PointerEventData(null);

    /// <summary>The editor scene's objects that its scripts read.</summary>
    sealed class Scene
    {
        public UINodeManager Nodes;
        public RectTransform Lines;
        public UIPropertyMenu Menu;
        public Toggle Start, Goal;
        public UICheckBox View, Unique, Ghost;
        public InputField ViewId, GhostId, Width, Height;
        public UIMessageWindow Message;
        public Text Tiles, FileName;
        public UINodeConverter Converter;
        public UIFileListContent List;
        public UIFileLoadButton Load;
        public UIUpdateButton Update;
        public UIClearButton Clear;

        public UINode Node(int x, int y) { return Nodes.GetNode(x, y); }
    }

    /// <summary>
    /// The RectTransform is added before configure runs, so children made inside configure are
    /// parented under a UI transform.
    /// </summary>
    static T Ui<T>(string name, Transform parent, Action<T> configure = null) where T : Component
    {
        return Host.Make<T>(name, c =>
        {
            c.gameObject.AddComponent<RectTransform>();
            if (configure != null) configure(c);
        }, parent);
    }

    /// <summary>
    /// The Toggle sits on the box itself and is what Flip flips. The id field is a child named
    /// "Input" and exists only when hasInput is set; Unique has none.
    /// </summary>
    static UICheckBox CheckBox(string name, Transform parent, out InputField input, bool hasInput = true)
    {
        var box = Ui<UICheckBox>(name, parent, b => b.gameObject.AddComponent<Toggle>());
        input = hasInput ? Ui<InputField>("Input", box.transform) : null;
        return box;
    }

    /// <summary>The 3D map prefab: generator, grid and settings with a room prefab per room id.</summary>
    static FixedMapGenerator MapPrefab()
    {
        // The tag is how the save test checks whether a generator was built from this prefab, so
        // it must stay "MapGenerator".
        var map = Host.Prefab("Map", typeof(Grid), typeof(FixedMapSettings), typeof(FixedMapGenerator));
        map.tag = "MapGenerator";
        var rooms = new List<GameObject>();
        // One room prefab per room id, from 0 up to but not including RoomTypeGenerator._EMPTY.
        for (int id = 0; id < RoomTypeGenerator._EMPTY; ++id)
        {
            var room = Host.Prefab("Room" + id, typeof(Room));
            room.tag = "Room";
            var connectors = new GameObject("Connectors");
            connectors.transform.SetParent(room.transform, false);
            var door = new GameObject("Door", typeof(RoomConnector));
            door.transform.SetParent(connectors.transform, false);
            door.transform.localPosition = Vector3.right;
            // Each room gets one connector under "Connectors", and the room reaches it through
            // m_connectorRoot.
            room.GetComponent<Room>().Set("m_connectorRoot", connectors.transform);
            rooms.Add(room);
        }
        map.GetComponent<FixedMapSettings>().Rooms = rooms;
        // A cell spacing of 10 puts cell (1,1) at (10, 0, -10), which the save test asserts.
        return map.GetComponent<FixedMapGenerator>()
            .Set("m_grid", map.GetComponent<Grid>()).Set("m_settings", map.GetComponent<FixedMapSettings>())
            .Set("m_cellSpacing", new Vector2(10, 10)).Set("m_startObject", Host.Prefab("Start"))
            .Set("m_goalObject", Host.Prefab("Goal")).Set("m_uniqueObjects", new List<GameObject>());
    }

    /// <summary>
    /// The 3-by-2 default matches Mark's three-wide indexing.
    /// </summary>
    static Scene LayOut(int width = 3, int height = 2)
    {
        // The scratch reset has to come before Boot so that everything the editor writes goes to
        // the copy.
        Host.Reset(scratch: true);
        Host.Boot();
        var s = new Scene();
        Transform canvas = Ui<Canvas>("Canvas", null).transform;
        var node = Host.Prefab("Node", typeof(RectTransform), typeof(Image), typeof(UINode));
        ((RectTransform)node.transform).sizeDelta = new Vector2(50, 50);
        Ui<Text>("Text", node.transform);
        var line = Host.Prefab("Line", typeof(RectTransform), typeof(UILineDrawer));
        s.Lines = (RectTransform)new GameObject("Lines", typeof(RectTransform)).transform;
        s.Lines.SetParent(canvas, false);

        s.Menu = Ui<UIPropertyMenu>("Property", canvas);
        s.Start = Ui<Toggle>("Start", s.Menu.transform);
        s.Goal = Ui<Toggle>("Goal", s.Menu.transform);
        s.View = CheckBox("View", s.Menu.transform, out s.ViewId);
        s.Unique = CheckBox("Unique", s.Menu.transform, out _, false);
        s.Ghost = CheckBox("Ghost", s.Menu.transform, out s.GhostId);
        s.Menu.Set("m_startCheckBox", s.Start).Set("m_goalCheckBox", s.Goal).Set("m_viewCheckBox", s.View)
            .Set("m_uniqueCheckBox", s.Unique).Set("m_ghostCheckBox", s.Ghost);

        s.Width = Ui<InputField>("Width", canvas);
        s.Height = Ui<InputField>("Height", canvas);
        // The drag test moves the mouse in steps of this 100-unit spacing, one node at a time.
        s.Nodes = Ui<UINodeManager>("Nodes", canvas, m => m.Set("m_lineRoot", s.Lines).Set("m_propertyRoot", s.Menu)
            .Set("m_space", new Vector3(100, 100, 0)).Set("m_widthInputField", s.Width).Set("m_heightInputField", s.Height)
            .Set("m_nodePrefab", node.GetComponent<UINode>()).Set("m_linePrefab", line.GetComponent<UILineDrawer>())
            .Set("m_width", width).Set("m_height", height));

        s.Message = Ui<UIMessageWindow>("Message", canvas, w => Ui<Text>("Text", w.transform));
        var tiles = Ui<UIUsedTileText>("Tiles", canvas, t => t.gameObject.AddComponent<Text>());
        s.Tiles = tiles.GetComponent<Text>();
        s.FileName = Ui<Text>("FileName", canvas);
        // The converter and the load button share one map prefab.
        FixedMapGenerator map = MapPrefab();
        s.Converter = Ui<UINodeConverter>("Converter", canvas, c => c.Set("m_nodeManager", s.Nodes)
            .Set("m_messageWindow", s.Message).Set("m_tileText", tiles).Set("m_mapGeneratorPrefab", map));

        var entry = Host.Prefab("Entry", typeof(RectTransform), typeof(UIFileSelectButton));
        Ui<Text>("Text", entry.transform);
        s.List = Ui<UIFileListContent>("Files", canvas, l => l.Set("m_scrollContentPrefab", (RectTransform)entry.transform));
        s.Load = Ui<UIFileLoadButton>("Load", canvas, b => b.Set("m_fileContentHolder", s.List).Set("m_nodeManager", s.Nodes)
            .Set("m_widthInputField", s.Width).Set("m_heightInputField", s.Height).Set("m_fileNameText", s.FileName)
            .Set("m_tileText", tiles).Set("m_mapGeneratorPrefab", map));
        s.Update = Ui<UIUpdateButton>("Update", canvas, b => b.Set("m_nodeConverter", s.Converter).Set("m_fileText", s.FileName));
        s.Clear = Ui<UIClearButton>("Clear", canvas, b => b.Set("m_nodeManager", s.Nodes).Set("m_fileNameText", s.FileName));
        // One frame runs before the tests act on the scene.
        Host.Step();
        return s;
    }

    /// <summary>Marks nodes of a 3-wide grid by index: "s0 g2 v4=1 u1 m3=0".</summary>
    static void Mark(Scene s, string spec)
    {
        // Each token is a letter, a node index and an optional "=id"; the id defaults to 0. With
        // three columns, index 4 is node (1,1), so "v4=1" gives that node view 1.
        foreach (string token in spec.Split(' '))
        {
            string[] parts = token.Substring(1).Split('=');
            int index = int.Parse(parts[0]), id = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            UINodeData data = s.Node(index % 3, index / 3).Data;
            switch (token[0])
            {
                case 's': data.IsStart = true; break;
                case 'g': data.IsGoal = true; break;
                case 'v': data.ViewID = id; break;
                case 'u': data.UniqueID = id; break;
                case 'm': data.GhostID = id; break;
            }
            // The data is changed directly, so the node is told afterwards and refreshes its text
            // and colour. An unknown letter changes nothing but still triggers this refresh.
            s.Node(index % 3, index / 3).OnDataChange();
        }
    }

    /// <summary>Joins two nodes as the file loader does.</summary>
    static void Link(Scene s, UINode from, UINode to)
    {
        // A line started at a node's own position and connected without a drag; the assert fails
        // if the nodes cannot be joined.
        Assert.True(s.Nodes.CreateLine(from, from.Position).ConnectNodes(to, false));
    }

    /// <summary>
    /// Rows are joined by "\n" and cells by ",", the same shape FileCells gives, so the two compare
    /// as plain strings.
    /// </summary>
    static string Flat(string[,] cells)
    {
        var rows = new List<string>();
        for (int row = 0; row < cells.GetLength(0); ++row)
        {
            rows.Add(string.Join(",", Enumerable.Range(0, cells.GetLength(1)).Select(col => cells[row, col])));
        }
        return string.Join("\n", rows);
    }

    /// <summary>A CSV file's cells as the game reads them.</summary>
    static string FileCells(string path)
    {
        var reader = new CSVReader("//", true);
        reader.Load(path);
        return string.Join("\n", Enumerable.Range(0, reader.RowCount).Select(row =>
            string.Join(",", Enumerable.Range(0, reader.GetColumnCount(row)).Select(col => reader.GetString(row, col)))));
    }

    static void Drag(float x, float y)
    {
        // The mouse button is held, and one frame lets the drag see the new position.
        Input.SetMouse(new Vector3(x, y, 0), true);
        Host.Step();
    }

    [Fact]
    public void DrawingJoinsOnlyOrthogonalNeighboursResizeKeepsNodesAndAClickedLineIsRemoved()
    {
        Scene s = LayOut();
        UINode a = s.Node(0, 0), b = s.Node(1, 0), c = s.Node(1, 1);
        a.OnBeginDrag(Pointer);
        // (100,100) is diagonal to a and (200,0) is two columns away; neither may draw a line.
        Drag(100, 100);
        Drag(200, 0);
        Assert.True(a.Lines.Values.All(l => l == null));
        Drag(100, 0);
        Drag(100, 100);
        a.OnEndDrag(Pointer);
        Host.Step();
        Assert.Equal(2, s.Lines.childCount);
        UILineDrawer ab = a.Lines[UINode.Directions.Right], bc = b.Lines[UINode.Directions.Down];
        Assert.True(ab != null && bc != null);
        Assert.Same(ab, b.Lines[UINode.Directions.Left]);
        Assert.Same(bc, c.Lines[UINode.Directions.Up]);
        // a opens right (4), b opens left and down (8), c opens up (3), and 15 is an empty cell.
        Assert.Equal("4,8,15\n15,3,15", Flat(s.Nodes.ConvertToData()));

        s.Width.text = "4";
        // Widening keeps the existing node objects and lines and initialises the new column.
        s.Nodes.ResizeWidth();
        Host.Step();
        Assert.Same(a, s.Node(0, 0));
        Assert.Same(ab, a.Lines[UINode.Directions.Right]);
        Assert.True(s.Node(3, 1).IsInitialized);
        s.Height.text = "1";
        // Shrinking to one row destroys row 1, its nodes and the line into it; destroyed objects
        // compare equal to null. b is left open only to the left (2).
        s.Nodes.ResizeHeight();
        Host.Step();
        Assert.True(c == null && bc == null && s.Node(1, 1) == null);
        Assert.Null(b.Lines[UINode.Directions.Down]);
        Assert.Equal("4,2,15,15", Flat(s.Nodes.ConvertToData()));

        // Clicking a line removes it from both of its end nodes and from the line root.
        ab.OnClick();
        Host.Step();
        Assert.True(ab == null);
        Assert.Null(a.Lines[UINode.Directions.Right]);
        Assert.Null(b.Lines[UINode.Directions.Left]);
        Assert.Equal(0, s.Lines.childCount);
        Host.AssertNoErrors();
    }

    /// <summary>Each toggle's change event, as the scene wires it, then the property update.</summary>
    static void Flip(Scene s, Toggle toggle, UICheckBox box = null, InputField input = null, string value = null)
    {
        // The checkbox's OnToggle is called by hand, and the id goes in after it and before
        // UpdateProperty, which reads it.
        toggle.isOn = !toggle.isOn;
        if (box != null) box.OnToggle();
        if (value != null) input.text = value;
        s.Menu.UpdateProperty();
    }

    [Fact]
    public void PropertyMenuWritesStartGoalViewUniqueAndGhostToTheNodeAndItsText()
    {
        Scene s = LayOut();
        Host.Step(2);
        Assert.False(s.Menu.gameObject.activeSelf);
        UINode node = s.Node(1, 0), other = s.Node(2, 1);
        node.OnClick();
        Assert.True(s.Menu.gameObject.activeSelf);
        Flip(s, s.Start);
        Flip(s, s.View.GetComponent<Toggle>(), s.View, s.ViewId, "2");
        Flip(s, s.Unique.GetComponent<Toggle>(), s.Unique);
        Flip(s, s.Ghost.GetComponent<Toggle>(), s.Ghost, s.GhostId, "1");
        // The tags appear in the order s, g, v, u, m. A unique with no id given is stored as 0.
        Assert.Equal("_s_v2_u0_m1", node.GetComponentInChildren<Text>().text);
        // A node with a view is red; once the view is removed it is white again.
        Assert.Equal(Color.red, node.GetComponent<Image>().color);

        other.OnClick();
        // Selecting another node loads that node's empty data into the menu.
        Assert.False(s.Start.isOn || s.View.IsOn || s.Ghost.IsOn);
        Flip(s, s.Goal);
        Assert.True(other.Data.IsGoal && !other.Data.HasView);
        Assert.Equal("_g", other.GetComponentInChildren<Text>().text);

        node.OnClick();
        Assert.True(s.Start.isOn && !s.Goal.isOn && s.View.IsOn && s.Unique.IsOn && s.Ghost.IsOn);
        Assert.Equal(2, s.View.Value);
        Assert.Equal(1, s.Ghost.Value);
        Flip(s, s.View.GetComponent<Toggle>(), s.View);
        // Turning the view off stores -1 and hides its id field.
        Assert.Equal(-1, node.Data.ViewID);
        Assert.False(s.ViewId.gameObject.activeSelf);
        Assert.Equal("_s_u0_m1", node.GetComponentInChildren<Text>().text);
        Assert.Equal(Color.white, node.GetComponent<Image>().color);
        Host.AssertNoErrors();
    }

    [Fact]
    public void SavingAnInvalidGridShowsTheErrorsAndAValidOneWritesMazeRebuildsTheMapAndCountsTiles()
    {
        Scene s = LayOut();
        Link(s, s.Node(0, 0), s.Node(1, 0));
        Link(s, s.Node(1, 0), s.Node(2, 0));
        Link(s, s.Node(1, 0), s.Node(1, 1));
        // Two goals and no view: the save is refused, nothing is written and no map is built.
        Mark(s, "s0 g2 g4");
        s.Converter.ConvertNodes();
        Host.Step();
        Assert.True(s.Message.gameObject.activeSelf);
        Assert.Equal("Error! \n- There are 2 Goals \n- There are NO view!! \n", s.Message.GetComponentInChildren<Text>().text);
        Assert.False(File.Exists(MapDir + "Maze.csv"));
        Assert.Null(GameObject.FindGameObjectWithTag("MapGenerator"));

        // Resetting node 4 drops its extra goal before it is given view 1.
        s.Node(1, 1).Data.Reset();
        Mark(s, "v4=1");
        s.Converter.ConvertNodes();
        Host.Step(2);
        // (1,0) opens left, right and down, so it is a T (11). The other three rooms are dead
        // ends, which matches the tile counts.
        Assert.Equal("4_s,11,2_g\n15,3_v1,15", FileCells(MapDir + "Maze.csv"));
        Assert.Equal("Cross : 0\nT : 1\nL : 0\nStraight : 0\nEnd : 3\n", s.Tiles.text);
        s.Converter.ConvertNodes();
        Host.Step(2);
        // Saving again replaces the built map instead of adding a second one.
        Assert.Single(GameObject.FindGameObjectsWithTag("MapGenerator"));
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("Room").Length);
        var map = UnityEngine.Object.FindObjectOfType<FixedMapGenerator>();
        Assert.Equal(new Point(0, 0), map.StartRoom.Index);
        Assert.Equal(new Point(2, 0), map.GoalRoom.Index);
        Room view = map.Grid.GetCell(1, 1).Room;
        Assert.Equal(1, view.CameraLocatorID);
        Assert.Equal(new Vector3(10, 0, -10), view.transform.position);
        Host.AssertNoErrors();
    }

    [Fact]
    public void FilesAreListedLoadedWithLinesAndDataUpdatedAsADatedCopyAndCleared()
    {
        Scene s = LayOut(2, 2);
        var names = s.List.GetComponentsInChildren<Text>().Select(t => t.text).OrderBy(n => n).ToArray();
        var files = Directory.GetFiles(MapDir, "*.csv").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToArray();
        // Seventeen map files are shipped, and the list shows each of them by name, without the
        // extension.
        Assert.Equal(17, files.Length);
        Assert.Equal(files, names);

        s.List.GetComponentsInChildren<UIFileSelectButton>().First(b => b.GetComponentInChildren<Text>().text == "Maze1").OnClick();
        s.Load.OnClick();
        Assert.Equal("Maze1", s.FileName.text);
        // The size fields' change events, as the scene wires them.
        s.Nodes.ResizeWidth();
        s.Nodes.ResizeHeight();
        // Several frames let the load and both resizes finish before the grid is compared with the
        // file.
        Host.Step(5);
        string maze1 = FileCells(MapDir + "Maze1.csv");
        Assert.Equal(maze1, Flat(s.Nodes.ConvertToData()));
        Assert.Equal("_v2", s.Node(1, 0).GetComponentInChildren<Text>().text);
        Assert.Equal(13, GameObject.FindGameObjectsWithTag("Room").Length);
        Assert.Equal("Cross : 0\nT : 0\nL : 10\nStraight : 1\nEnd : 2\n", s.Tiles.text);

        s.Update.OnClick();
        // Update writes a copy named after the file, plus a suffix, in the working directory, and
        // leaves the table itself unchanged.
        string[] copies = Directory.GetFiles(".", "Maze1_*.csv");
        Assert.Single(copies);
        Assert.Equal(maze1, FileCells(copies[0]));
        Assert.Equal(maze1, FileCells(MapDir + "Maze1.csv"));

        s.Clear.OnClick();
        Host.Step();
        Assert.Equal("No File", s.FileName.text);
        Assert.Equal(0, s.Lines.childCount);
        // Clear keeps the 4-by-4 size of the loaded file but empties every cell and shows "N/A" on
        // the nodes.
        Assert.Equal("15,15,15,15\n15,15,15,15\n15,15,15,15\n15,15,15,15", Flat(s.Nodes.ConvertToData()));
        Assert.Equal("N/A", s.Node(1, 0).GetComponentInChildren<Text>().text);

        // After an update and a clear, the plain Save writes Maze again and leaves the updated file.
        Link(s, s.Node(0, 0), s.Node(1, 0));
        Mark(s, "s0 v0=1 g1");
        s.Converter.ConvertNodes();
        Host.Step(2);
        Assert.StartsWith("4_s_v1,2_g,15,15\n", FileCells(MapDir + "Maze.csv"));
        Assert.Equal(maze1, FileCells(MapDir + "Maze1.csv"));
        Host.AssertNoErrors();
    }

    [Fact]
    public void LoadAndUpdateNeedASelectedFile()
    {
        Scene s = LayOut();
        s.Load.OnClick();
        Host.Step(5);
        // With no file selected, Load leaves the size fields untouched.
        Assert.Equal(string.Empty, s.Width.text);
        s.FileName.text = "No File";
        s.Update.OnClick();
        Assert.Equal("File is NOT selected!\nFile Name = No File", s.Message.GetComponentInChildren<Text>().text);
        // Update with "No File" writes nothing anywhere.
        Assert.Empty(Directory.GetFiles(".", "*.csv"));
        Assert.Equal(17, Directory.GetFiles(MapDir).Length);
        Host.AssertNoErrors();
    }

    [Theory]
    [InlineData(false, true, -1, -1, -1, "_g")]
    [InlineData(true, false, 0, 1, 4, "_s_v0_u1_m4")]
    [InlineData(false, false, -1, -1, -1, "")]
    public void NodeDataTagsReadBackThroughMapData(bool start, bool goal, int view, int unique, int ghost, string tags)
    {
        Host.Reset();
        Host.Boot();
        var data = new UINodeData { IsStart = start, IsGoal = goal, ViewID = view, UniqueID = unique, GhostID = ghost };
        Assert.Equal(tags, data.ToString());
        var reader = new CSVReader("//", false);
        // The "5" prefix is the room type; the tags after it must read back unchanged, and -1
        // means absent.
        reader.SetData(new[,] { { "5" + tags } });
        MapData.CellData cell = new MapData(reader).GetData(0, 0);
        Assert.Equal(5, cell.Type);
        Assert.Equal(start, cell.IsStart);
        Assert.Equal(goal, cell.IsGoal);
        Assert.Equal(view >= 0, cell.HasCameraLocator);
        Assert.Equal(view, cell.LocatorID);
        Assert.Equal(unique >= 0, cell.HasUniqueObject);
        Assert.Equal(unique, cell.UniqueObjectID);
        Assert.Equal(ghost >= 0, cell.HasGhostLocator);
        Assert.Equal(ghost, cell.GhostLocatorID);
    }

    [Theory]
    [InlineData("s0 g2 v4=1 m1=0", true, "- Only one ghost ID was found! \n")]
    [InlineData("s0 g2 v4=1 m1=0 m3=0", true, "- Duplicate in Ghost ID! : 0, \n")]
    [InlineData("s0 g2 v4=1 m1=0 m3=1", false, "")]
    [InlineData("s0 g2 v4=1 u1 u3 u5 u0", true, "- There are more than 3 Uniqeu! \n")]
    [InlineData("s0 g2 v4=1 u1 u3 u5", false, "")]
    [InlineData("s0 s1 g2 v4=1", true, "- There are 2 Start \n")]
    [InlineData("s0 g2 v2=3 v4=1", true, "- Goal Contains View! \n")]
    [InlineData("s0 v4=1", true, "- There are 0 Goals \n")]
    [InlineData("s0 g2", true, "- There are NO view!! \n")]
    [InlineData("s0 g2 v4=1 v5=1", true, "- Duplicate in View ID! : 1, \n")]
    public void ErrorCheckerListsEachKindOfError(string spec, bool isError, string message)
    {
        Scene s = LayOut();
        Mark(s, spec);
        string text;
        using (var checker = new UIEditorErrorChecker(s.Nodes))
        {
            Assert.Equal(isError, checker.CheckAllErrors(out text));
        }
        // The "Error! \n" heading is present even when no error is found.
        Assert.Equal("Error! \n" + message, text);
    }
}
