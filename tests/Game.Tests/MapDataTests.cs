using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using V = SoundManager.VoiceType;

/// <summary>Save data, level map, answer route, items, room growth; shipped maps, CSV, LevelData.</summary>
public class MapDataTests
{
    /// <summary>
    /// Rooms are placed Spacing apart, with connectors at half that distance, so neighbouring doors
    /// meet midway between cells.
    /// </summary>
    const float Spacing = 2f;
    /// <summary>
    /// Y is the row and grows downward in the file, so Up is -1.
    /// </summary>
    static readonly Point Up = new Point(0, -1), Down = new Point(0, 1), Left = new Point(-1, 0), Right = new Point(1, 0);

    /// <summary>Open sides of room ids 0-14, read from RoomTypeGenerator.RoomType's names (Y grows with the row).</summary>
    static readonly Point[][] Sides =
    {
        new[] { Up, Down, Left, Right }, new[] { Down }, new[] { Left }, new[] { Up }, new[] { Right },
        new[] { Left, Right }, new[] { Up, Down }, new[] { Right, Down }, new[] { Left, Down }, new[] { Right, Up }, new[] { Left, Up },
        new[] { Left, Right, Down }, new[] { Left, Up, Down }, new[] { Left, Right, Up }, new[] { Right, Up, Down },
    };

    /// <summary>
    /// 15 is tested first, so Sides[15], which does not exist, is never indexed. A side set that
    /// matches no room, the empty set included, gives 15.
    /// </summary>
    static int IdOf(IEnumerable<Point> sides)
    {
        var set = sides.ToList();
        return Enumerable.Range(0, 16).First(id => id == 15 || Sides[id].Length == set.Count && set.All(Sides[id].Contains));
    }

    /// <summary>What a cell holds: room id and tags (view and ghost -1 when none).</summary>
    class Cell
    {
        public int Id, View = -1, Ghost = -1;
        public bool Start, Goal, Unique;

        public static Cell Parse(string text)
        {
            // "3_v1_m0" parses to id 3, view 1, ghost 0. Tags are found by their first letter, and
            // the unique id is not kept.
            string[] parts = text.Split('_');
            Func<char, string> tag = c => parts.Skip(1).FirstOrDefault(t => t[0] == c);
            Func<char, int> id = c => tag(c) == null ? -1 : int.Parse(tag(c).Substring(1));
            return new Cell { Id = int.Parse(parts[0]), Start = tag('s') != null, Goal = tag('g') != null, Unique = tag('u') != null, View = id('v'), Ghost = id('m') };
        }

        public override string ToString()
        {
            // Empty cells compare equal whatever tags they carry.
            return Id == 15 ? "empty" : Id + (Start ? " start" : "") + (Goal ? " goal" : "") + (Unique ? " unique" : "") + " v" + View + " m" + Ghost;
        }
    }

    /// <summary>A shipped map read straight from its file; mirrored as reverse mode should show it.</summary>
    static Dictionary<Point, Cell> ReadMaze(int level, bool mirror = false)
    {
        // The shipped file is read from the source tree, not from the scratch copy, and blank
        // lines are skipped.
        string[][] rows = File.ReadAllLines(Path.Combine(Host.SourceDir, "Assets/Resources/Tables/Map/Maze" + level + ".csv"))
            .Where(l => l.Length > 0).Select(l => l.Split(',')).ToArray();
        var map = new Dictionary<Point, Cell>();
        for (int y = 0; y < rows.Length; ++y)
        {
            for (int x = 0; x < rows[y].Length; ++x)
            {
                // When mirrored, column x takes the cell from the far end of the row, and each
                // open side's X is negated: a room open right (4) becomes one open left (2).
                Cell c = map[new Point(x, y)] = Cell.Parse(rows[y][mirror ? rows[y].Length - 1 - x : x]);
                if (mirror && c.Id != 15) c.Id = IdOf(Sides[c.Id].Select(s => new Point(-s.X, s.Y)));
                // Reverse mode is expected to place no uniques.
                c.Unique &= !mirror;
            }
        }
        return map;
    }

    static Point Find(Dictionary<Point, Cell> map, Func<Cell, bool> match)
    {
        // Single throws unless exactly one cell matches, so every map needs exactly one start and
        // one goal.
        return map.Single(kv => match(kv.Value)).Key;
    }

    /// <summary>Neighbouring rooms joined by a doorway open on both sides.</summary>
    static bool Linked(Dictionary<Point, Cell> map, Point a, Point b)
    {
        Point side = new Point(b.X - a.X, b.Y - a.Y);
        Cell next;
        // Both rooms must open toward each other: (0,0) open right (4) and (1,0) open left (2) are
        // linked. A missing or empty neighbour never is.
        return map.TryGetValue(b, out next) && next.Id < 15 && Sides[map[a].Id].Contains(side) && Sides[next.Id].Contains(new Point(-side.X, -side.Y));
    }

    /// <summary>Shortest step counts from start over the doorways, by BFS.</summary>
    static Dictionary<Point, int> Distances(Dictionary<Point, Cell> map, Point start)
    {
        var dist = new Dictionary<Point, int> { { start, 0 } };
        var queue = new Queue<Point>(new[] { start });
        while (queue.Count > 0)
        {
            Point p = queue.Dequeue();
            // Sides[0] is the cross, used here as the four step directions. Cells that cannot be
            // reached get no entry.
            foreach (Point n in Sides[0].Select(s => p + s).Where(n => !dist.ContainsKey(n) && Linked(map, p, n)))
            {
                dist[n] = dist[p] + 1;
                queue.Enqueue(n);
            }
        }
        return dist;
    }

    // ----- layout: only what the code looks up

    static void Boot()
    {
        Host.Reset();
        Host.Boot();
    }

    static GameObject Child(GameObject parent, string name, Vector3 local, string tag = "Untagged", params Type[] types)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = local;
        go.tag = tag;
        foreach (Type type in types) go.AddComponent(type);
        return go;
    }

    /// <summary>A room prefab: a connector under "Connectors" at reach along each open side (row +1 is -Z).</summary>
    static GameObject RoomPrefab(string name, Point[] sides, float reach, Transform model, bool collider)
    {
        var room = Host.Prefab(name, typeof(Room));
        room.tag = "Room";
        if (collider) room.AddComponent<BoxCollider>();
        var root = Child(room, "Connectors", Vector3.zero);
        // A row step of +1 is -Z, so with reach 1 a Down connector sits at (0, 0, -1).
        foreach (Point side in sides) Child(root, "Connector", new Vector3(side.X * reach, 0, -side.Y * reach), "Untagged", typeof(RoomConnector));
        room.GetComponent<Room>().Set("m_connectorRoot", root.transform).Set("m_roomModelPrefab", model);
        return room;
    }

    /// <summary>The level map generator with its grid and room prefabs (models: item locators, a camera locator, a floor last).</summary>
    static FixedMapGenerator MakeMap(int level, GameDefine.GameMode mode, bool items = false, Action<GameObject> more = null)
    {
        // Level and mode are set before the generator is made.
        GameData.Instance.LocalData.SelectedLevel = level;
        GameData.Instance.LocalData.GameMode = mode;
        var model = Host.Prefab("Model", items ? new[] { typeof(ItemCreator) } : new Type[0]);
        // The two item slots exist only when items are requested; PlaceItems expects an item under
        // slot i to have index i.
        for (int i = 0; items && i < 2; ++i) Child(model, "Slot" + i, new Vector3(i - 0.5f, 0, 0), "ItemsLocator");
        Child(model, "CameraLocator", Vector3.zero, "CameraLocator", typeof(CameraLocator));
        Child(model, "Floor", Vector3.zero);
        var settings = Host.Make<FixedMapSettings>("FixedMapSettings", s =>
            s.Rooms = Enumerable.Range(0, 15).Select(id => RoomPrefab("Room" + id, Sides[id], Spacing / 2, model.transform, false)).ToList());
        var grid = Host.Make<Grid>("Grid", g => g.Set("m_cellSpacing", new Vector2(Spacing, Spacing)));
        var ghost = Host.Prefab("GhostLocator", typeof(GhostLocator)).GetComponent<GhostLocator>().Set("m_ghostPrefab", Host.Prefab("Ghost"));
        return Host.Make<FixedMapGenerator>("MapGenerator", gen =>
        {
            gen.Set("m_settings", settings).Set("m_fileName", "Maze").Set("m_grid", grid).Set("m_cellSpacing", new Vector2(Spacing, Spacing))
                .Set("m_startObject", Host.Prefab("Start")).Set("m_goalObject", Host.Prefab("Goal")).Set("m_ghostLocatorPrefab", ghost)
                .Set("m_uniqueObjects", new List<GameObject> { Host.Prefab("Unique0"), Host.Prefab("Unique1"), Host.Prefab("Unique2") });
            if (more != null) more(gen.gameObject);
        });
    }

    /// <summary>Each cell holds its room, at its place, with the objects expected of it; no unique twice.</summary>
    static void AssertBuilt(FixedMapGenerator gen, Dictionary<Point, Cell> map)
    {
        // The grid must be exactly as large as the file: the largest index plus one on each axis.
        Assert.Equal(new Point(map.Keys.Max(p => p.X) + 1, map.Keys.Max(p => p.Y) + 1), gen.Grid.Size);
        var built = map.Keys.Select(p =>
        {
            Room r = gen.Grid.GetCell(p).Room;
            if (r == null) return "empty";
            Func<string, bool> has = name => r.GetComponentsInChildren<Transform>().Any(t => t.name == name + "(Clone)");
            var ghost = r.GetComponentInChildren<GhostLocator>();
            var view = r.GetComponentInChildren<CameraLocator>();
            return new Cell
            {
                Id = int.Parse(r.name.Replace("Room", "").Replace("(Clone)", "")), Start = r == gen.StartRoom && has("Start"), Goal = r == gen.GoalRoom && has("Goal"),
                Unique = r.HasUnique && has("Unique" + r.UniqueType), View = view == null ? -1 : view.ID, Ghost = ghost == null ? -1 : ghost.ID,
            } + " at " + r.Index.X + "," + r.Index.Y + " " + r.transform.position;
        });
        // Cell (3,2) is expected at (6, 0, -4), because x and y are scaled by Spacing and the row
        // runs along -Z.
        Assert.Equal(map.Select(kv => kv.Value.Id == 15 ? "empty" : kv.Value + " at " + kv.Key.X + "," + kv.Key.Y + " " + new Vector3(kv.Key.X * Spacing, 0, -kv.Key.Y * Spacing)), built);
        var uniques = gen.Grid.CreateRoomList().Where(r => r.HasUnique).Select(r => r.UniqueType).ToList();
        Assert.Equal(uniques.Count, uniques.Distinct().Count());
    }

    // ----- build a level map

    [Theory]
    [InlineData(16, GameDefine.GameMode.Normal)]
    [InlineData(9, GameDefine.GameMode.Reverse)]
    public void ShippedMazeBuildsItsRoomsAndObjectsAtTheirCellsReverseModeMirrored(int level, GameDefine.GameMode mode)
    {
        Boot();
        // A fixed seed keeps the random parts of the build the same on every run.
        UnityEngine.Random.InitState(3);
        var gen = MakeMap(level, mode);
        Host.Step(2);

        var map = ReadMaze(level, mode == GameDefine.GameMode.Reverse);
        AssertBuilt(gen, map);
        Assert.Equal(7, gen.NumberOfViews);
        GhostLocator first = UnityEngine.Object.FindObjectsOfType<GhostLocator>().Single(g => g.ID == 0);
        // The ghost spawns at the ghost locator with ID 0.
        Assert.Equal(first.transform.position, GameObject.Find("Ghost(Clone)").transform.position);
        Host.AssertNoErrors();
    }

    [Fact]
    public void AutomaticModeBuildsTheMazeGenerateMazeMakes()
    {
        Boot();
        UnityEngine.Random.InitState(11);
        Type type = typeof(MapData).Assembly.GetType("GenerateMaze");
        // GenerateMaze is created by reflection and its nodes are read straight from its field.
        var nodes = (AutoMazeNode[,])type.GetField("autoMazeNode_").GetValue(Activator.CreateInstance(type, true));
        var map = new Dictionary<Point, Cell>();
        for (int y = 0; y < nodes.GetLength(0); ++y)
        {
            for (int x = 0; x < nodes.GetLength(1); ++x)
            {
                AutoMazeNode n = nodes[y, x];
                // A node flagged as both start and goal counts only as the goal.
                map[new Point(x, y)] = new Cell { Id = IdOf(Sides[0].Where((s, i) => new[] { n.is_up, n.is_down, n.is_left, n.is_right }[i])), Start = n.is_start && !n.is_goal, Goal = n.is_goal, Unique = n.is_unique, View = n.view_id, Ghost = n.ghost_id };
            }
        }

        // The seed is reset so the generator draws the same maze that was just read.
        UnityEngine.Random.InitState(11);
        var gen = MakeMap(0, GameDefine.GameMode.Automatic);
        Host.Step(2);
        AssertBuilt(gen, map);
        Assert.Equal(gen.GoalRoom.Index, gen.PathList.Last());
        Host.AssertNoErrors();
    }

    [Fact]
    public void AutoMazeNodesOpenOnFourSidesAreCrossRoomsAndViewNodesCountAsViews()
    {
        Boot();
        var nodes = new AutoMazeNode[1, 2];
        nodes[0, 0] = new AutoMazeNode { is_up = true, is_down = true, is_left = true, is_right = true, view_id = 1 };
        nodes[0, 1] = new AutoMazeNode { is_left = true, view_id = 2 };
        var data = new MapData(nodes);
        Assert.Equal((int)RoomTypeGenerator.RoomType.Cross, data.GetData(0, 0).Type);
        Assert.Equal(2, data.NumberOfViews);
    }

    // ----- answer route

    /// <summary>Forward first, then per step Forward or a turn and Forward; the last Forward gives way to Goal.</summary>
    static List<V> SpokenTurns(List<Point> path)
    {
        // A path of two cells gives just [Goal], since the only Forward is replaced.
        var voices = new List<V> { V.Forward };
        for (int i = 2; i < path.Count; ++i)
        {
            Point from = new Point(path[i - 1].X - path[i - 2].X, path[i - 1].Y - path[i - 2].Y);
            Point to = new Point(path[i].X - path[i - 1].X, path[i].Y - path[i - 1].Y);
            // With Y growing downward, heading right (1,0) and then going down (0,1) is a right
            // turn.
            if (to == new Point(-from.Y, from.X)) voices.Add(V.TurnRight);
            if (to == new Point(from.Y, -from.X)) voices.Add(V.TurnLeft);
            voices.Add(V.Forward);
        }
        voices[voices.Count - 1] = V.Goal;
        return voices;
    }

    [Theory]
    [InlineData(14)]
    public void AnswerRouteIsTheShortestRoomPathWithItsSpokenTurns(int level)
    {
        Boot();
        var gen = MakeMap(level, GameDefine.GameMode.Normal);
        Host.Step();

        var map = ReadMaze(level);
        Point start = Find(map, c => c.Start), goal = Find(map, c => c.Goal);
        List<Point> path = gen.PathList;
        Assert.Equal(start, path.First());
        Assert.Equal(goal, path.Last());
        // The path holds both of its ends, so it has one more cell than the shortest step count.
        Assert.Equal(Distances(map, start)[goal] + 1, path.Count);
        for (int i = 1; i < path.Count; ++i) Assert.True(Linked(map, path[i - 1], path[i]), "step " + i);
        Assert.Equal(SpokenTurns(path), gen.VoiceList);
        // Level 14 is used because its route needs both a left and a right turn.
        Assert.Contains(V.TurnLeft, gen.VoiceList);
        Assert.Contains(V.TurnRight, gen.VoiceList);
        Host.AssertNoErrors();
    }

    // ----- shipped data, CSV

    public static IEnumerable<object[]> Levels = Enumerable.Range(0, 17).Select(level => new object[] { level });

    [Theory]
    [MemberData(nameof(Levels))]
    public void ShippedMapLoadsThroughMapDataAndHasARouteFromStartToGoal(int level)
    {
        Boot();
        var reader = new CSVReader("//", false);
        reader.Load("Tables/Map/Maze" + level);
        var data = new MapData(reader);
        var map = ReadMaze(level);
        Assert.Equal(map.Select(kv => kv.Value.Id + " " + kv.Value.Start + kv.Value.Goal + kv.Value.View), map.Keys.Select(p => data.GetData(p.X, p.Y))
            .Select(c => c.Type + " " + c.IsStart + c.IsGoal + (c.HasCameraLocator ? c.LocatorID : -1)));
        // Level 0 has 2 views, levels 1 to 4 have 4, and later levels have 7. The ids run from 1
        // without gaps or repeats.
        int views = level == 0 ? 2 : level <= 4 ? 4 : 7;
        Assert.Equal(views, data.NumberOfViews);
        Assert.Equal(Enumerable.Range(1, views), map.Values.Where(c => c.View >= 0).Select(c => c.View).OrderBy(v => v));
        Assert.True(Distances(map, Find(map, c => c.Start)).ContainsKey(Find(map, c => c.Goal)));
    }

    [Fact]
    public void ReverseModeMirrorsEveryRoomIdCrossIncluded()
    {
        Boot();
        GameData.Instance.LocalData.GameMode = GameDefine.GameMode.Reverse;
        var grid = new string[1, 16];
        for (int id = 0; id < 16; ++id) grid[0, id] = id.ToString();
        var reader = new CSVReader("//", false);
        reader.SetData(grid);
        var data = new MapData(reader);
        // Mirroring a single row of ids 0 to 15 puts id 15-x in column x, and each id is then
        // remapped. 15 stays empty.
        Assert.Equal(Enumerable.Range(0, 16).Select(x => 15 - x).Select(id => id == 15 ? 15 : IdOf(Sides[id].Select(p => new Point(-p.X, p.Y)))),
            Enumerable.Range(0, 16).Select(x => data.GetData(x, 0).Type));
    }

    [Fact]
    public void LevelSettingTableHoldsALevelAndRoomCountRowPerLevel()
    {
        Boot();
        LevelSettingTable table = GameData.Instance.LevelData.SettingTable;
        var rows = File.ReadAllLines(Path.Combine(Host.SourceDir, "Assets/Resources/Tables/LevelData.csv")).Select(l => l.Split(',').Select(int.Parse));
        Assert.Equal(Enumerable.Range(0, 17), rows.Select(r => r.First()));
        Assert.Equal(rows, Enumerable.Range(0, table.Count).Select(i => new[] { table.GetData(i).ID, table.GetData(i).Duration }));
        // Asking for the row one past the end gives null.
        Assert.Null(table.GetData(table.Count));
    }

    // ----- save data

    /// <summary>A fresh boot reading the save folder of the run before.</summary>
    static void Reboot(string persistent)
    {
        Host.Reset();
        // The save folder is carried across the reset, so the new boot reads what the last run
        // saved.
        Application.persistentDataPath = persistent;
        Host.Boot();
    }

    /// <summary>The page and slot of a level, as the result window finds them.</summary>
    static ScoreData Page(int level, out int index)
    {
        int page = ScoreData.GetFileIndexFromLevel(level);
        index = ScoreData.GetScoreIndex(level, page);
        return GameData.Instance.GetScoreData(page);
    }

    [Fact]
    public void ScoresClearFlagsAndFirstTimeFlagSurviveASaveAndAFreshLoadAndTheResetWritesDefaults()
    {
        Boot();
        int index;
        ScoreData data = Page(11, out index);
        data.UpdateScore(index, 1234);
        data.SetComplete(GameDefine.GameMode.Normal, index);
        data.SetComplete(GameDefine.GameMode.Reverse, index);
        Page(3, out index).SetComplete(GameDefine.GameMode.Normal, index);
        GameData.Instance.SystemData.DisableFirstTimeFlag();
        GameData.Instance.Save();

        Reboot(Application.persistentDataPath);
        Assert.False(GameData.Instance.SystemData.IsFirstTime);
        data = Page(11, out index);
        // Level 11 lives on score page 1.
        Assert.Same(GameData.Instance.GetScoreData(1), data);
        Assert.Equal(1234, data.GetScore(index));
        Assert.True(data.IsCompleted(GameDefine.GameMode.Normal, index) && data.IsCompleted(GameDefine.GameMode.Reverse, index));
        // Clear flags are kept per slot; the next slot is still clear.
        Assert.False(data.IsCompleted(GameDefine.GameMode.Normal, index + 1));
        Assert.True(Page(3, out index).IsCompleted(GameDefine.GameMode.Normal, index));

        Host.Make<SaveDataInitializer>().OnClick();
        Reboot(Application.persistentDataPath);
        data = Page(11, out index);
        Assert.True(GameData.Instance.SystemData.IsFirstTime);
        Assert.Equal(ScoreData._DEFAULT_SCORE, data.GetScore(index));
        Assert.False(data.IsCompleted(GameDefine.GameMode.Normal, index) || data.IsCompleted(GameDefine.GameMode.Reverse, index));
        Host.AssertNoErrors();
    }

    [Fact]
    public void SaveFilesWithAWrongMagicIdAreRefusedAndDataStaysDefault()
    {
        Boot();
        int index;
        Page(2, out index).UpdateScore(index, 50);
        GameData.Instance.SystemData.DisableFirstTimeFlag();
        GameData.Instance.Save();
        foreach (string file in new[] { "score0", "system" })
        {
            string path = Path.Combine(Application.persistentDataPath, "Save", file);
            byte[] bytes = File.ReadAllBytes(path);
            // Only the first four bytes, the magic id, are overwritten; both loads must refuse the
            // file and each logs one error.
            BitConverter.GetBytes(FileIOManagerBase.ToMagicID('E', 'v', 'i', 'l')).CopyTo(bytes, 0);
            File.WriteAllBytes(path, bytes);
        }

        Assert.False(GameData.Instance.LoadScoreData(0));
        GameData.Instance.LoadSystemData();
        Assert.Equal(ScoreData._DEFAULT_SCORE, Page(2, out index).GetScore(index));
        Assert.True(GameData.Instance.SystemData.IsFirstTime);
        Assert.Equal(2, Host.Errors.Count(e => e.Contains("Read File Id Error")));
    }

    // ----- items

    /// <summary>Builds level 5 with items; gives "x,y slot:type" for each placed item, in placement order.</summary>
    static List<string> PlaceItems(LocalData.MapObjectRecordMode mode, int seed)
    {
        Host.Boot();
        GameData.Instance.LocalData.ObjectRecordMode = mode;
        UnityEngine.Random.InitState(seed);
        // One prefab for each item type below Max.
        var list = Enumerable.Range(0, (int)Item.ItemTypes.Max).Select(t => new ItemManager.ItemData
        {
            Prefab = Host.Prefab("Item" + t, typeof(Item)).GetComponent<Item>().Set("m_itemType", (Item.ItemTypes)t).gameObject
        }).ToList();
        MakeMap(5, GameDefine.GameMode.Normal, true, go =>
        {
            go.AddComponent<ItemManager>().m_itemList = list;
            // A recorder is added in every mode; PlaceItems with mode None is expected to leave
            // none behind.
            go.AddComponent<ItemRecorder>().Set("m_recordTime", 0.1f);
        });
        Host.Step(2);
        return UnityEngine.Object.FindObjectsOfType<Item>().Select(item =>
        {
            Assert.Equal("Slot" + item.Index, item.transform.parent.name);
            Assert.Equal(item.transform.parent.position, item.transform.position);
            Point room = item.GetComponentInParent<Room>().Index;
            return room.X + "," + room.Y + " " + item.Index + ":" + item.Type;
        }).ToList();
    }

    [Fact]
    public void ItemsArePlacedOnItemLocatorsUnderTheStockRules()
    {
        Host.Reset();
        var placed = PlaceItems(LocalData.MapObjectRecordMode.None, 4);
        var gen = UnityEngine.Object.FindObjectOfType<FixedMapGenerator>();
        Assert.Null(gen.GetComponent<ItemRecorder>());

        // Every room but start, goal and the unique room has an item on each of its two locators,
        var plain = gen.Grid.CreateRoomList().Where(r => !r.IsTarget && !r.HasUnique).Select(r => r.Index.X + "," + r.Index.Y);
        Assert.Equal(plain.SelectMany(r => new[] { r + " 0", r + " 1" }).OrderBy(s => s), placed.Select(p => p.Split(':')[0]).OrderBy(s => s));
        // no two in a room share a type, no type comes twice in a row, and each takes one from its count.
        Assert.All(placed.GroupBy(p => p.Split(' ')[0]), room => Assert.Equal(2, room.Select(p => p.Split(':')[1]).Distinct().Count()));
        for (int i = 1; i < placed.Count; ++i) Assert.NotEqual(placed[i - 1].Split(':')[1], placed[i].Split(':')[1]);
        // The stock hands out every type once before it is refilled.
        for (int i = 0; i + 4 <= placed.Count; i += 4) Assert.Equal(4, placed.Skip(i).Take(4).Select(p => p.Split(':')[1]).Distinct().Count());
        // Each type's count starts at 9999, so the total taken must equal the number of items
        // placed.
        Assert.Equal(placed.Count, ItemManager.Instance.m_itemList.Sum(d => 9999 - d.Count));
        Host.AssertNoErrors();
    }

    [Fact]
    public async Task ARoomHoldingEveryTypeButTheLastSpawnedStillGetsAnItem()
    {
        Host.Reset();
        PlaceItems(LocalData.MapObjectRecordMode.None, 4);
        ItemCreator creator = UnityEngine.Object.FindObjectsOfType<ItemCreator>().First(c => !c.Room.IsItemInList(Item.ItemTypes.Drawing));
        // The room already holds every type except Drawing, and Drawing was the last type spawned.
        var manager = ItemManager.Instance.Set("m_currentStock", Enumerable.Range(0, 4).Select(t => (Item.ItemTypes)t).ToList()).Set("m_lastItemSpawned", Item.ItemTypes.Drawing);
        foreach (var type in new[] { Item.ItemTypes.Toach, Item.ItemTypes.Flower, Item.ItemTypes.Statue }) creator.Room.AddItemTypeToList(type);
        // The pick runs on its own task with a two-second limit, so a pick that never returns
        // fails the test instead of hanging it.
        var pick = Task.Run(() => manager.GrabItemPrefab(creator, 0));
        Assert.Same(pick, await Task.WhenAny(pick, Task.Delay(2000)));
        Assert.NotEqual(Item.ItemTypes.Drawing, (await pick).GetComponent<Item>().Type);
    }

    [Fact]
    public void RecordModeSavesTheItemTableAndPlaybackPlacesTheSameItems()
    {
        Host.Reset(scratch: true);
        string project = Directory.GetCurrentDirectory();
        string table = Path.Combine(project, "Assets/Resources/Tables/Items/Item5.csv");
        var recorded = PlaceItems(LocalData.MapObjectRecordMode.Record, 1);
        // The table is written some frames after the build, hence the wait of up to 60 frames.
        Host.StepUntil(() => File.Exists(table), 60);
        Assert.Equal(5, File.ReadAllLines(table).Length);
        Host.AssertNoErrors();

        Host.Reset();
        // The working directory is put back on the scratch project so playback reads the recorded
        // table. The different seed shows that the placement comes from the table, not from
        // chance.
        Directory.SetCurrentDirectory(project);
        var played = PlaceItems(LocalData.MapObjectRecordMode.Playback, 99);
        Assert.Equal(recorded.OrderBy(s => s), played.OrderBy(s => s));
        Host.AssertNoErrors();
    }

    // ----- random room growth

    [Fact]
    public void RandomRoomsGrowFromTheStartTileOntoOpenConnectorsUntilNoneFits()
    {
        Host.Reset();
        UnityEngine.Random.InitState(2602);
        // The pool holds 12 tiles: 1 cross, 2 T, 2 L, 1 reverse L, 3 straight and 3 dead ends. The
        // start tile is not counted.
        Func<string, int, GameObject> tile = (name, id) => RoomPrefab(name, Sides[id], 4f, null, true);
        var settings = Host.Make<RoomSettings>("RoomSettings", s =>
        {
            s.StartTile = tile("StartTile", 0);
            s.TileCross = tile("Cross", 0);
            s.TileT = tile("T", 11);
            s.TileL = tile("L", 7);
            s.TileReverseL = tile("ReverseL", 8);
            s.TileStraight = tile("Straight", 5);
            s.TileDeadEnd = tile("DeadEnd", 1);
            s.CrossTileCount = 1;
            s.TTileCount = 2;
            s.LTileCount = 2;
            s.ReverseLTileCount = 1;
            s.StraightTileCount = 3;
            s.DeadendTileCount = 3;
        });
        Host.Make<RoomGenerator>("RoomGenerator", g => g.Set("m_settings", settings).Set("m_connectorRootName", "Connectors"));
        Host.Step();

        Room[] rooms = UnityEngine.Object.FindObjectsOfType<Room>();
        Room start = rooms.Single(r => r.transform.parent.name == "RoomGenerator");
        Func<Vector3, string> key = v => Mathf.RoundToInt(v.x) + "," + Mathf.RoundToInt(v.z);
        var cells = rooms.Select(r => key(r.transform.position)).ToList();
        // No two rooms share a cell, compared by position rounded to whole units.
        Assert.Equal(cells.Count, cells.Distinct().Count());
        foreach (Room room in rooms.Where(r => r != start))
        {
            // Hung on a connector of its parent room, with a doorway facing back to it.
            Transform connector = room.transform.parent;
            Assert.Equal(connector.position, room.transform.position);
            // connector.parent.parent is the parent room; one of this room's connectors must sit
            // on it.
            Assert.Contains(room.ConnectorRoot.Cast<Transform>(), c => c.position == connector.parent.parent.position);
        }
        // Every tile taken from the pool stands after the frame (a rejected tile is gone at once),
        // and growth ends with tiles left only when no doorway is open (no room behind it).
        int remaining = 12 - (rooms.Length - 1);
        int open = rooms.SelectMany(r => r.ConnectorRoot.Cast<Transform>()).Count(c => c.childCount == 0 && !cells.Contains(key(c.position)));
        Assert.True(remaining == 0 || open == 0, remaining + " tiles left with " + open + " open doorways");
        Assert.Contains("Generation End : Remaining Tiles = " + remaining, Host.Logs);
        Host.AssertNoErrors();
    }

    /// <summary>A tile hung from below, with a room to its right (doors left and up) and one above.</summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ATileFitsOnlyWhereEachNeighbourHasADoorBackAndOnlyThenMarksThoseDoors(bool aboveOpensDown)
    {
        Boot();
        Func<Point[], Vector3, bool, Room> place = (sides, at, collider) =>
        {
            GameObject room = UnityEngine.Object.Instantiate(RoomPrefab("Room", sides, 1f, null, collider));
            room.transform.position = at;
            return room.GetComponent<Room>();
        };
        // The right room's left door lands at (1,0,0) on the tile's right door. Only the
        // neighbours have colliders.
        Room right = place(new[] { Left, Up }, new Vector3(2, 0, 0), true);
        // Opening down, the above room's door is at (0,0,1), on the tile's up door; opening up, it
        // is at (0,0,3) and meets nothing.
        Room above = place(new[] { aboveOpensDown ? Down : Up }, new Vector3(0, 0, 2), true);
        Room tile = place(new[] { Down, Right, Up }, Vector3.zero, false);
        Host.Step();
        // Child 0 is the tile's Down connector, the one it is hung from.
        Assert.Equal(aboveOpensDown, tile.IsRoomInValidPlace(tile.ConnectorRoot.GetChild(0)));
        var doors = right.ConnectorRoot.Cast<Transform>().Concat(above.ConnectorRoot.Cast<Transform>());
        // The neighbours' doors are marked only when the tile fits; a rejected fit marks none of
        // them.
        Assert.Equal(aboveOpensDown ? 2 : 0, doors.Count(d => d.GetComponent<RoomConnector>().IsConnected));
    }
}
