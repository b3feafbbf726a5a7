/*
 * Builds the main menu by hand and drives it through Host frame steps, then checks what the menu
 * code does with it. LayOutMenu wires the level strip, its page and button prefabs, the mode
 * window, the background and the temple title. The canvas stays inactive until every reference is
 * set. The tests share the GameData.Instance singletons, so each test runs Host.Reset and
 * Host.Boot first, then seeds scores or LocalData, and only then lays out the UI and clicks or
 * drags. Scene loads show up in Host.LoadedScenes, which is cleared after the menu scene itself
 * loads, so only loads caused by the test remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

/// <summary>
/// The level pages, playing a level in a mode, and the random, automatic maze,
/// tutorial and endless buttons; then the rules they rest on.
/// </summary>
public class MenuPlayTests
{
    /// <summary>The main menu's level pages, as far as the menu code looks them up.</summary>
    sealed class Menu
    {
        /// <summary>
        /// Each sprite is a distinct instance, so equality asserts show exactly which one the menu
        /// code assigned, not just that some sprite is set.
        /// </summary>
        public Sprite Even = S("Even"), Odd = S("Odd"), Easy = S("Easy"), Medium = S("Medium"), Hard = S("Hard");
        public Sprite Clear = S("Clear"), NotClear = S("NotClear"), Done = S("Done");
        public HorizontalScrollSnap Snap;
        public LevelButtonRoot Root;
        public MainMenuBackground Background;
        public Text Title;
        public Image Plate;
        public UIFader Fader;
        public Transform WindowParent;

        /// <summary>
        /// Read fresh on each access, in hierarchy order: page 0's panels, then page 1's. The tests
        /// rely on this, so buttons[i] is level i + 1.
        /// </summary>
        public LevelSelectButton[] Buttons { get { return Root.GetComponentsInChildren<LevelSelectButton>(); } }
    }

    static Sprite S(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// Parenting with worldPositionStays false keeps the child's local transform at its defaults.
    /// Components are added in the order given.
    /// </summary>
    static GameObject Child(Transform parent, string name, params Type[] types)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        foreach (Type type in types) go.AddComponent(type);
        return go;
    }

    static GameObject Canvas()
    {
        var canvas = new GameObject("Canvas");
        // Starts inactive, so the children's components wake only after every private reference
        // has been Set and SetActive(true) is called.
        canvas.SetActive(false);
        return canvas;
    }

    static UIFader AddFader(GameObject canvas)
    {
        var fader = Child(canvas.transform, "Fader", typeof(RectTransform), typeof(Image), typeof(UIFader));
        // LayOutButton passes no fader reference and sets m_isFindFaderFromParent false, so this
        // tag and the canvas are what buttons have to find it by.
        fader.tag = "Fader";
        return fader.GetComponent<UIFader>();
    }

    /// <summary>
    /// Background, temple name and plate, the scroll view with its snap and the level strip, the
    /// page prefab of 8 panels, the level button prefab (icons, frame, view count, level text) and
    /// the mode window prefab (a button and completion icon per mode), in the MainMenu scene; then
    /// steps through setup.
    /// </summary>
    static Menu LayOutMenu(int selectedLevel)
    {
        var m = new Menu();
        // Set before the scene change, so the strip opens on this level's page when it wakes.
        GameData.Instance.LocalData.SelectedLevel = selectedLevel;
        // Entering the menu as the title does loads the menu texts.
        Utility.ChangeScene(SceneTypes.MainMenu);
        Host.Step();
        // Cleared so that later assertions see only the scenes loaded by a click in the test.
        Host.LoadedScenes.Clear();

        var window = Host.Prefab("ModeWindow", typeof(RectTransform));
        // Tests find open mode windows by this tag, and count them to prove a second click opens
        // none.
        window.tag = "Window";
        // The children keep this order, so GetComponentsInChildren returns Normal, Time, Reverse.
        // The {Done, Done, null} check depends on it.
        foreach (var mode in new[] { GameDefine.GameMode.Normal, GameDefine.GameMode.Time, GameDefine.GameMode.Reverse })
        {
            var modeButton = Child(window.transform, mode.ToString(), typeof(RectTransform), typeof(Image), typeof(MainMenuGameMode), typeof(CompletionIcon));
            modeButton.GetComponent<MainMenuGameMode>().Set("m_mode", mode).Set("m_sceneToLoad", SceneTypes.Game);
            modeButton.GetComponent<CompletionIcon>().Set("m_completedImage", m.Done).Set("m_iconType", mode);
        }

        // The child order is fixed: Icons (0), Frame (1), ViewCount (2), LevelText (3). Tests
        // index the children by these positions.
        var button = Host.Prefab("LevelButton", typeof(RectTransform), typeof(LevelSelectButton));
        var icons = Child(button.transform, "Icons", typeof(RectTransform));
        // Icons start as Clear. An icon the button fails to overwrite from m_itemIcons would
        // therefore read as Clear and fail the NotClear checks.
        for (int i = 0; i < 3; ++i) Child(icons.transform, "Icon" + i, typeof(RectTransform), typeof(Image)).GetComponent<Image>().sprite = m.Clear;
        Child(button.transform, "Frame", typeof(RectTransform), typeof(Image));
        Child(button.transform, "ViewCount", typeof(RectTransform), typeof(Text));
        Child(button.transform, "LevelText", typeof(RectTransform), typeof(Text));
        button.GetComponent<LevelSelectButton>().Set("m_messageType", MenuTextTable.MessageType.PreLevel)
            .Set("m_windowPrefab", window).Set("m_itemIcons", new List<Sprite> { m.NotClear, m.NotClear, m.NotClear });

        var page = Host.Prefab("LevelPage", typeof(RectTransform), typeof(LevelButtonManager));
        // One empty panel per slot on a page; LevelButtonManager fills each with a button cloned
        // from m_buttonPrefab.
        for (int i = 0; i < GameDefine.LEVEL_COUNT_PER_PAGE; ++i) Child(page.transform, "Panel" + i, typeof(RectTransform));
        page.GetComponent<LevelButtonManager>().Set("m_buttonPrefab", button.GetComponent<LevelSelectButton>());

        var canvas = Canvas();
        // Even is expected on page 0 and Odd on page 1, as the page-turn test asserts.
        m.Background = Child(canvas.transform, "Background", typeof(RectTransform), typeof(Image), typeof(MainMenuBackground)).GetComponent<MainMenuBackground>()
            .Set("m_backgroundImages", new List<Sprite> { m.Even, m.Odd })
            .Set("m_imagePrefab", Host.Prefab("BackgroundImage", typeof(RectTransform), typeof(Image)).GetComponent<Image>());
        m.Title = Child(canvas.transform, "TempleName", typeof(RectTransform), typeof(Text), typeof(UITempleNameText)).GetComponent<Text>();
        m.Plate = Child(canvas.transform, "TitlePlate", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        m.WindowParent = Child(canvas.transform, "WindowParent", typeof(RectTransform)).transform;
        Child(m.WindowParent, "CloseArea", typeof(RectTransform));
        m.Fader = AddFader(canvas);
        m.Snap = Child(canvas.transform, "LevelScroll", typeof(RectTransform), typeof(ScrollRect), typeof(HorizontalScrollSnap)).GetComponent<HorizontalScrollSnap>();
        m.Root = Child(m.Snap.transform, "Levels", typeof(RectTransform), typeof(LevelButtonRoot)).GetComponent<LevelButtonRoot>()
            .Set("m_background", m.Background).Set("m_titleText", m.Title.GetComponent<UITempleNameText>()).Set("m_titleBackground", m.Plate)
            .Set("m_buttonManagerPrefab", page.GetComponent<LevelButtonManager>())
            .Set("m_referenceData", new LevelButtonManager.ReferenceData { Fader = m.Fader, WindowParent = (RectTransform)m.WindowParent });
        // Plate sprites per page: the tests expect Easy on page 0 and Medium on page 1.
        m.Root.easy = m.Easy;
        m.Root.medium = m.Medium;
        m.Root.hard = m.Hard;
        // The snap pages over the level strip itself, so moving a snap page moves Root.
        m.Snap._screensContainer = m.Root.transform;
        // Without this listener a snap page change would not reach the root, and the title, plate
        // and background would stay put.
        m.Snap.OnSelectionPageChangedEvent.AddListener(m.Root.OnPageChange);
        canvas.SetActive(true);
        // Three frames let the pages and buttons be instantiated and the opening page be set
        // before the tests read them.
        Host.Step(3);
        return m;
    }

    static PointerEventData Pointer(float x)
    {
        // The event system is null; only the x position matters to the button's drag handling.
        return new PointerEventData(null) { position = new Vector2(x, 0) };
    }

    /// <summary>A drag that starts on a level button, as the event system hands it over.</summary>
    static void Drag(LevelSelectButton button, float fromX, float toX)
    {
        // Replays a drag as begin, one midpoint move and end, the same sequence the event system
        // delivers.
        button.OnBeginDrag(Pointer(fromX));
        button.OnDrag(Pointer((fromX + toX) / 2));
        button.OnEndDrag(Pointer(toX));
    }

    /// <summary>Level 10 cleared in normal mode and scored in time trial; level 3 cleared reversed.</summary>
    static void SetScores()
    {
        // The score index is page and slot. Level 10 is page 1, slot 10 − 1 − 8 = 1, and level 3
        // is page 0, slot 2, as ScoreDataMapsALevelToItsPageAndSlot pins down.
        GameData.Instance.GetScoreData(1).SetComplete(GameDefine.GameMode.Normal, 1);
        GameData.Instance.GetScoreData(1).UpdateScore(1, 500);
        GameData.Instance.GetScoreData(0).SetComplete(GameDefine.GameMode.Reverse, 2);
    }

    static Sprite IconSprite(LevelSelectButton button, int mode)
    {
        // Icon child per mode: 0 is normal, 1 is time trial and 2 is reverse.
        return button.transform.GetChild(0).GetChild(mode).GetComponent<Image>().sprite;
    }

    [Fact]
    public void LevelPagesShowLevelViewCountAndClearIconsAndAPageTurnMovesBackgroundAndTempleName()
    {
        Host.Reset();
        Host.Boot();
        SetScores();
        // Level 10 falls on page 1, the second page.
        var m = LayOutMenu(10);

        LevelSelectButton[] buttons = m.Buttons;
        // 16 buttons on two pages of 8.
        Assert.Equal(2, m.Root.transform.childCount);
        Assert.Equal(16, buttons.Length);
        for (int i = 0; i < buttons.Length; ++i)
        {
            int level = i + 1;
            Assert.Equal("Level " + level, buttons[i].transform.GetChild(3).GetComponent<Text>().text);
            Assert.Equal(level <= 4 ? "4" : "7", buttons[i].transform.GetChild(2).GetComponent<Text>().text);
            Assert.Equal(level == 10 ? m.Clear : m.NotClear, IconSprite(buttons[i], 0));
            // Level 10's time-trial icon is cleared by its score of 500 alone; no SetComplete is
            // made for Time.
            Assert.Equal(level == 10 ? m.Clear : m.NotClear, IconSprite(buttons[i], 1));
            Assert.Equal(level == 3 ? m.Clear : m.NotClear, IconSprite(buttons[i], 2));
        }

        // Opens on the selected level's page, without a fade.
        Assert.Equal(1, m.Snap.CurrentPage);
        Assert.Equal(1, m.Root.CurrentPage);
        Assert.Equal("Pyramid of Anubis", m.Title.text);
        Assert.Equal(m.Medium, m.Plate.sprite);
        Assert.Equal(m.Odd, m.Background.GetComponent<Image>().sprite);
        // No child image means no fade was started when the menu opened.
        Assert.Equal(0, m.Background.transform.childCount);

        // A long drag to the right on a button turns back a page and opens no window.
        Drag(buttons[12], 300, 700);
        Assert.Null(GameObject.FindGameObjectWithTag("Window"));
        Assert.Equal(0, m.Snap.CurrentPage);
        Assert.Equal(0, m.Root.CurrentPage);
        Assert.Equal("Pyramid of Ra", m.Title.text);
        Assert.Equal(m.Easy, m.Plate.sprite);
        // During the fade a temporary child carries the new sprite. Once it is gone, the base
        // image holds that sprite at full white.
        Image fading = m.Background.transform.GetChild(0).GetComponent<Image>();
        Assert.Equal(m.Even, fading.sprite);
        Host.StepUntil(() => m.Background.transform.childCount == 0);
        Assert.Equal(m.Even, m.Background.GetComponent<Image>().sprite);
        Assert.Equal(Color.white, m.Background.GetComponent<Image>().color);

        // A page change by one moves the strip one page: its width and the gap between pages.
        float x = m.Root.transform.localPosition.x;
        m.Root.ChangePage(1);
        Host.Step(90);
        // The expected shift is −2530: the page width 2380 plus the 150 gap, checked to two
        // decimals after 90 frames of scrolling.
        Assert.Equal(x - (2380 + 150), m.Root.transform.localPosition.x, 2);
        Host.AssertNoErrors();
    }

    [Theory]
    [InlineData(GameDefine.GameMode.Normal, 30f)]
    [InlineData(GameDefine.GameMode.Time, GameDefine.TIME_TRIAL_VIEW_DURATION)]
    [InlineData(GameDefine.GameMode.Reverse, 30f)]
    public void PickingALevelThenAModeStoresBothAsksForAStartVoiceAndLoadsTheGameAfterTheFade(GameDefine.GameMode mode, float viewDuration)
    {
        Host.Reset();
        Host.Boot();
        SetScores();
        LocalData data = GameData.Instance.LocalData;
        // Normal and Reverse must take ViewDuration from this value; Time ignores it for
        // TIME_TRIAL_VIEW_DURATION. CurrentRound and IsGameOver are dirtied so their reset on
        // start shows.
        data.ConfigViewDuration = 30f;
        data.CurrentRound = 2;
        data.IsGameOver = true;
        var m = LayOutMenu(12);

        // Buttons[9] is level 10. The window goes first under WindowParent, ahead of CloseArea.
        m.Buttons[9].OnClick();
        GameObject window = GameObject.FindGameObjectWithTag("Window");
        Assert.Equal(m.WindowParent, window.transform.parent);
        Assert.Equal(0, window.transform.GetSiblingIndex());
        Assert.Equal(10, data.SelectedLevel);
        // While the mode window is open another level button does nothing.
        m.Buttons[2].OnClick();
        Assert.Single(GameObject.FindGameObjectsWithTag("Window"));
        Assert.Equal(10, data.SelectedLevel);

        // One frame lets the completion icons update: level 10 has Normal and Time marks, and no
        // Reverse mark.
        Host.Step();
        MainMenuGameMode[] modeButtons = window.GetComponentsInChildren<MainMenuGameMode>();
        Assert.Equal(new[] { m.Done, m.Done, null }, modeButtons.Select(b => b.GetComponent<Image>().sprite).ToArray());

        // A fixed seed makes the random start voice the same on every run.
        UnityEngine.Random.InitState(3);
        modeButtons.Single(b => b.Get<GameDefine.GameMode>("m_mode") == mode).OnClick();
        Assert.True(m.Fader.IsFading);
        var voices = SoundManager.Instance.Get<Dictionary<SoundManager.VoiceType, AudioSource>>("m_voiceSources").Keys;
        // Page 1 is the second character's: one of its three start voices.
        Assert.Contains(Assert.Single(voices), new[] { SoundManager.VoiceType.StartGame1_0, SoundManager.VoiceType.StartGame1_1, SoundManager.VoiceType.StartGame1_2 });
        // Thirty frames in, the fader is still running and nothing has loaded. The load waits for
        // the fade to finish.
        Host.Step(30);
        Assert.Empty(Host.LoadedScenes);
        Host.StepUntil(() => Host.LoadedScenes.Count > 0);
        Assert.Equal(new[] { (int)SceneTypes.Game }, Host.LoadedScenes);
        Assert.Equal(mode, data.GameMode);
        Assert.Equal(10, data.SelectedLevel);
        Assert.Equal(viewDuration, data.ViewDuration);
        // The round count and game-over flag are reset when the level starts.
        Assert.Equal(0, data.CurrentRound);
        Assert.False(data.IsGameOver);
        Host.AssertNoErrors();
    }

    static T LayOutButton<T>(SceneTypes scene) where T : ChangeSceneButton
    {
        var canvas = Canvas();
        AddFader(canvas);
        var button = Child(canvas.transform, typeof(T).Name, typeof(RectTransform), typeof(T)).GetComponent<T>()
            .Set("m_sceneToLoad", scene).Set("m_isFindFaderFromParent", false);
        canvas.SetActive(true);
        Host.Step();
        return button;
    }

    static void ClickAndLoad(ChangeSceneButton button, SceneTypes scene)
    {
        // Exactly one load of the expected scene must follow the click.
        button.OnClick();
        Host.StepUntil(() => Host.LoadedScenes.Count > 0);
        Assert.Equal(new[] { (int)scene }, Host.LoadedScenes);
    }

    static void AssertFirstTimeFlagSaved()
    {
        // The in-memory data is cleared and reloaded from storage, so a false flag proves it was
        // saved, not just set.
        GameData.Instance.SystemData.Clear();
        GameData.Instance.LoadSystemData();
        Assert.False(GameData.Instance.SystemData.IsFirstTime);
    }

    [Fact]
    public void RandomButtonPicksALevelFrom5To16InNormalMode()
    {
        Host.Reset();
        Host.Boot();
        LocalData data = GameData.Instance.LocalData;
        // Reverse mode and a −1 config are set to show the button forces Normal and copies the
        // config value into ViewDuration unchanged.
        data.GameMode = GameDefine.GameMode.Reverse;
        data.ConfigViewDuration = -1f;
        UnityEngine.Random.InitState(11);
        ClickAndLoad(LayOutButton<RandomButton>(SceneTypes.Game), SceneTypes.Game);
        Assert.InRange(data.SelectedLevel, 5, 16);
        Assert.Equal(GameDefine.GameMode.Normal, data.GameMode);
        Assert.Equal(-1f, data.ViewDuration);
        Host.AssertNoErrors();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TutorialAndEndlessButtonsSaveTheFirstTimeFlagAndStartTheTutorialLevel(bool endless)
    {
        Host.Reset();
        Host.Boot();
        LocalData data = GameData.Instance.LocalData;
        // Starts away from 0, so the button's switch to level 0 is visible.
        data.SelectedLevel = 7;
        Assert.True(GameData.Instance.SystemData.IsFirstTime);
        ChangeSceneButton button = endless ? LayOutButton<EndlessModeButton>(SceneTypes.Game) : LayOutButton<TutorialButton>(SceneTypes.Game);
        ClickAndLoad(button, SceneTypes.Game);
        AssertFirstTimeFlagSaved();
        Assert.Equal(0, data.SelectedLevel);
        Assert.Equal(GameDefine.GameMode.Tutorial, data.GameMode);
        Assert.Equal(GameDefine.NO_LIMIT_VIEW_DURATION, data.ViewDuration);
        Assert.Equal(endless, data.IsExhibitionMode);
        Host.AssertNoErrors();
    }

    /// <summary>Open sides of room ids 0-14 (1 up, 2 right, 4 down, 8 left), as RoomTypeGenerator names them.</summary>
    static readonly int[] RoomSides = { 15, 4, 8, 1, 2, 10, 5, 6, 12, 3, 9, 14, 13, 11, 7 };
    /// <summary>Up, right, down, left: rows grow toward -Z; as RoomConnector reports them.</summary>
    static readonly Vector3[] SideOffsets = { new Vector3(0, 0, 5), new Vector3(5, 0, 0), new Vector3(0, 0, -5), new Vector3(-5, 0, 0) };
    static readonly Vector3[] SideDirections = { new Vector3(0, 0, -1), Vector3.right, new Vector3(0, 0, 1), Vector3.left };

    static GameObject RoomPrefab(int id)
    {
        var room = Host.Prefab("Room" + id, typeof(Room));
        var connectors = Child(room.transform, "Connectors");
        for (int side = 0; side < 4; ++side)
        {
            // Connectors are placed only on open sides; GetConnectorInDirection must find none on
            // a closed side.
            if ((RoomSides[id] & (1 << side)) != 0) Child(connectors.transform, "Connector", typeof(RoomConnector)).transform.localPosition = SideOffsets[side];
        }
        room.GetComponent<Room>().Set("m_connectorRoot", connectors.transform);
        return room;
    }

    [Fact]
    public void AutoMazeButtonSetsAutomaticModeAndTheGameSceneBuildsTheMapFromAGeneratedMaze()
    {
        Host.Reset();
        Host.Boot();
        LocalData data = GameData.Instance.LocalData;
        ClickAndLoad(LayOutButton<AutoMazeButton>(SceneTypes.Random), SceneTypes.Random);
        Assert.Equal(GameDefine.GameMode.Automatic, data.GameMode);
        AssertFirstTimeFlagSaved();

        // What GenerateMaze makes from this seed (it is internal to the game).
        UnityEngine.Random.InitState(5);
        object maze = Activator.CreateInstance(typeof(FixedMapGenerator).Assembly.GetType("GenerateMaze"), true);
        var nodes = (AutoMazeNode[,])maze.GetType().GetField("autoMazeNode_").GetValue(maze);

        var settings = Host.Make<FixedMapSettings>("MapSettings", s => s.Rooms = Enumerable.Range(0, 15).Select(RoomPrefab).ToList());
        var grid = Host.Make<Grid>("Grid");
        var generator = Host.Make<FixedMapGenerator>("MapGenerator", g => g.Set("m_settings", settings).Set("m_fileName", "Maze")
            .Set("m_grid", grid).Set("m_cellSpacing", new Vector2(10, 10)).Set("m_uniqueObjects", new List<GameObject>())
            .Set("m_startObject", Host.Prefab("Start")).Set("m_goalObject", Host.Prefab("Goal")));
        // Reseeding to the same value makes the scene's own generator draw the same maze as the
        // one built above.
        UnityEngine.Random.InitState(5);
        Host.Step();

        // The grid's X is the column count (second dimension) and its Y the row count.
        Assert.Equal(new Point(nodes.GetLength(1), nodes.GetLength(0)), grid.Size);
        for (int y = 0; y < nodes.GetLength(0); ++y)
        {
            for (int x = 0; x < nodes.GetLength(1); ++x)
            {
                AutoMazeNode node = nodes[y, x];
                bool[] open = { node.is_up, node.is_right, node.is_down, node.is_left };
                Room room = grid.GetCell(x, y).Room;
                // A room exists exactly where the node has at least one open side.
                Assert.Equal(open.Any(o => o), room != null);
                for (int side = 0; room != null && side < 4; ++side) Assert.Equal(open[side], room.GetConnectorInDirection(SideDirections[side]) != null);
                if (node.is_start) Assert.Equal(room, generator.StartRoom);
                if (node.is_goal) Assert.Equal(room, generator.GoalRoom);
            }
        }
        // The path must start at the start room's cell and end at the goal's.
        Assert.Equal(generator.StartRoom.Index, generator.PathList.First());
        Assert.Equal(generator.GoalRoom.Index, generator.PathList.Last());
        Host.AssertNoErrors();
    }

    [Theory]
    [InlineData(0, 0, -1)]
    [InlineData(8, 0, 7)]
    public void ScoreDataMapsALevelToItsPageAndSlot(int level, int page, int slot)
    {
        Host.Reset();
        Host.Boot();
        Assert.Equal(page, ScoreData.GetFileIndexFromLevel(level));
        Assert.Equal(slot, ScoreData.GetScoreIndex(level, page));
    }

    [Theory]
    [InlineData(0, 0, "Pyramid of Ra")]
    [InlineData(8, 0, "Pyramid of Ra")]
    [InlineData(9, 1, "Pyramid of Anubis")]
    public void TheMenuOpensOnThePageOfTheSelectedLevel(int level, int page, string temple)
    {
        Host.Reset();
        Host.Boot();
        var m = LayOutMenu(level);
        Assert.Equal(page, m.Snap.CurrentPage);
        Assert.Equal(page, m.Root.CurrentPage);
        Assert.Equal(temple, m.Title.text);
        Host.AssertNoErrors();
    }

    [Theory]
    [InlineData(301f, true)]
    [InlineData(700f, false)]
    public void ADragOnALevelButtonCountsAsATapOnlyWhenItEndsNearWhereItBegan(float toX, bool tap)
    {
        Host.Reset();
        Host.Boot();
        var m = LayOutMenu(0);
        Drag(m.Buttons[4], 300, toX);
        Assert.Equal(tap, GameObject.FindGameObjectWithTag("Window") != null);
        Assert.Equal(tap ? 5 : 0, GameData.Instance.LocalData.SelectedLevel);
        Host.AssertNoErrors();
    }
}
