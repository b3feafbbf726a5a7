/*
 * The tests build a game scene in code, step it frame by frame through Host, and check the answer
 * phase, saving and scoring, replay and return, the answer camera's touch, arrow and gyro
 * controls, tutorial subtitles, the title screen, a world-space label, the FPS counter and the
 * particle multiplier. LayOut resets Host, boots, stores level and mode, and wires every object
 * the round needs by field name; ToQuestion then steps until the level-clear window exists,
 * recording texts on the way. Round reads live state from the manager on each access. Each test
 * begins with Host.Reset, and Input and Application.targetFrameRate are static, so each test sets
 * the values it relies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Effects;
using UnityStandardAssets.Utility;
using Xunit;
using Obj = UnityEngine.Object;
using Mode = GameDefine.GameMode;
using States = GameStateManager.States;
using Voice = SoundManager.VoiceType;

/// <summary>Answer, result, answer camera, tutorial subtitles, title, FPS and particles.</summary>
public class AnswerResultTests
{
    /// <summary>
    /// Handles to one laid-out scene; its properties look the state up on every access, so they
    /// follow the current frame rather than a cached value.
    /// </summary>
    class Round
    {
        public GameStateManager Manager;
        public FixedMapGenerator Map;
        public Camera Camera;
        public AnswerState Answer { get { return (AnswerState)Manager.GetState(States.Answer); } }
        /// <summary>
        /// The answer state's m_answerMenu field, read through the Answer cast above.
        /// </summary>
        public AnswerMenu Menu { get { return Answer.Get<AnswerMenu>("m_answerMenu"); } }
        /// <summary>
        /// World position of the room object at a grid index; the walkers' positions are checked
        /// against it.
        /// </summary>
        public Vector3 Room(Point index) { return Map.Grid.GetCell(index).Room.transform.position; }
        public States State
        {
            get
            {
                var states = Manager.Get<StateManager<States>>("m_stateManager");
                // Before the manager has its state machine, States.Max stands in for no state, so
                // callers can compare without a null check.
                return states == null ? States.Max : states.CurrentState;
            }
        }
        public bool IsWaitReady
        {
            // Being in WaitAnswer is not enough: the WaitAnswer state's own inner state must print
            // as "Normal", read through ToString so no nested enum type is needed; a click made
            // earlier is ignored.
            get { return State == States.WaitAnswer && Manager.GetState(States.WaitAnswer).Get<object>("m_state").ToString() == "Normal"; }
        }
    }

    // Open sides (up, down, left, right) of the room ids 0-14 (RoomTypeGenerator).
    static readonly string[] Sides = { "udlr", "d", "l", "u", "r", "lr", "ud", "rd", "dl", "ur", "ul", "lrd", "udl", "lru", "udr" };

    /// <summary>
    /// Makes a child object holding the given components and returns the first of them, or the
    /// transform when none are given; callers cast the result to match.
    /// </summary>
    static Component Part(Transform parent, string name, params Type[] types)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        foreach (Type type in types) go.AddComponent(type);
        return types.Length > 0 ? go.GetComponent(types[0]) : go.transform;
    }

    /// <summary>
    /// T is placed first in the component list so GetComponent&lt;T&gt; finds the component just
    /// added.
    /// </summary>
    static T Prefab<T>(string name, params Type[] more) where T : Component
    {
        return Host.Prefab(name, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();
    }

    /// <summary>
    /// Boots, stores level and mode as the menu does, and lays out the game scene as far as the code
    /// looks it up; the GameStateManager starts in WaitAnswer after Boot.
    /// </summary>
    static Round LayOut(Mode mode, int level)
    {
        Host.Reset();
        LocalData local = Host.Boot().LocalData;
        local.SelectedLevel = level;
        local.GameMode = mode;
        // Level and mode are stored in LocalData before GameSetuper.Setup reads them.
        GameSetuper.Setup(local);
        var rig = Host.Make<CameraLocationSetter>("VRCameraRig", r => r.gameObject.tag = "VRCameraRig");
        var camera = Host.Make<Camera>("Camera", c =>
        {
            c.gameObject.tag = "MainCamera";
            c.gameObject.AddComponent<GyroCamera>();
            // Pinch zoom and touch control start disabled; the Yes test checks they are enabled
            // once the answer buttons show.
            c.gameObject.AddComponent<PinchZoomer>().enabled = false;
            c.gameObject.AddComponent<TouchCameraControl>().enabled = false;
        }, rig.transform);

        var rooms = new List<GameObject>();
        for (int id = 0; id < Sides.Length; ++id)
        {
            Room room = Prefab<Room>("Room" + id);
            // Ids map onto types by their open sides in Sides: id 0 Cross, 1 to 4 End (one side),
            // 5 and 6 Straight, 7 to 10 L (for example id 7 "rd"), 11 to 14 T (for example id 11
            // "lrd").
            room.Type = id == 0 ? Room.RoomType.Cross : id <= 4 ? Room.RoomType.End : id <= 6 ? Room.RoomType.Straight : id <= 10 ? Room.RoomType.L : Room.RoomType.T;
            var connectors = (Transform)Part(room.transform, "Connectors");
            room.Set("m_connectorRoot", connectors);
            // Rows run toward -Z, so the doorway to the row above is at +Z.
            foreach (char side in Sides[id])
                Part(connectors, "Connector", typeof(RoomConnector)).transform.localPosition = side == 'u' ? Vector3.forward : side == 'd' ? Vector3.back : side == 'l' ? Vector3.left : Vector3.right;
            // Rooms are added in id order, so settings.Rooms[id] is the prefab of room id.
            rooms.Add(room.gameObject);
        }
        var map = Host.Make<FixedMapGenerator>("MapGenerator", g =>
        {
            g.gameObject.tag = "MapGenerator";
            var settings = g.gameObject.AddComponent<FixedMapSettings>();
            settings.Rooms = rooms;
            // Fields are filled by name on the generator, with the room prefabs, a Grid on the
            // same object, start and goal prefabs and an empty list of unique objects.
            g.Set("m_settings", settings).Set("m_fileName", "Maze").Set("m_grid", g.gameObject.AddComponent<Grid>()).Set("m_cellSpacing", new Vector2(10, 10))
             .Set("m_startObject", Host.Prefab("Start")).Set("m_goalObject", Host.Prefab("Goal")).Set("m_uniqueObjects", new List<GameObject>());
        });

        // 2D map: a tile per TileType, the view icon, the 2D adventurer with its camera locators.
        var map2D = Prefab<Map2D>("Map2D");
        // The 2D map sits at height 50, below the answer camera at 60.
        map2D.transform.position = new Vector3(0, 50, 0);
        var icon = Prefab<CameraLocatorUI>("ViewIcon", typeof(Canvas));
        icon.Set("m_text", Part(icon.transform, "Number", typeof(Text)));
        var walker = Prefab<Adventurere>("Adventurer2D");
        Part(walker.transform, "Sprite", typeof(SpriteRenderer));
        // The camera start locator sits 3 up and 3 behind the 2D adventurer.
        var cameraStart = (Transform)Part(walker.transform, "CameraStart");
        cameraStart.localPosition = new Vector3(0, 3, -3);
        walker.Set("m_startLocator", cameraStart).Set("m_zoomTargetLocator", Part(walker.transform, "ZoomTarget"));
        // Tile prefabs in a fixed order, one per tile kind; the first test expects the goal tile
        // to be named "Goal(Clone)".
        map2D.Set("m_tilePrefabs", new[] { "End", "I", "L", "T", "Start", "Goal" }.Select(n => Prefab<MapTile2D>(n)).ToList())
             .Set("m_objectPrefabs", new List<GameObject>()).Set("m_viewUIPrefab", icon).Set("m_adventurerPrefab", walker);

        // Answer UI: Canvas (child 0), and child 1 the fader the return button looks up.
        var menu = Prefab<AnswerMenu>("AnswerUI");
        var canvas = (RectTransform)Part(menu.transform, "Canvas", typeof(RectTransform));
        // The canvas size is what the camera image grows to in the Yes test.
        canvas.sizeDelta = new Vector2(800, 600);
        Part(menu.transform, "Fader", typeof(UIFader), typeof(Image));
        var image = (RawImage)Part(canvas, "CameraImage", typeof(RawImage), typeof(RectTransform), typeof(UIAdventurerCameraImage));
        // The image starts transparent at 200 by 150, offset (300, 200); the Yes test checks it
        // ends grown to the canvas at its centre and back at this colour.
        image.color = new Color(1, 1, 1, 0);
        ((RectTransform)image.transform).sizeDelta = new Vector2(200, 150);
        image.transform.localPosition = new Vector3(300, 200, 0);
        var buttons = (Transform)Part(canvas, "Buttons");
        var treasure = Prefab<UITreasureIcon>("Treasure", typeof(UIImageEntryAnimation));
        Part(treasure.transform, "Icon", typeof(Image));
        // The sprites carry the mode names, so the Yes test reads the shown sprite's name as the
        // treasure picked for the mode.
        treasure.Set("m_images", new[] { "Normal", "Time", "Reverse" }.Select(n => new Sprite { name = n }).ToList());
        var score = Prefab<UIResultScoreText>("ResultScore");
        foreach (string part in new[] { "Time", "Score" })
        {
            var label = (UITextEntryAnimation)Part(score.transform, part, typeof(UITextEntryAnimation), typeof(Text));
            var value = (UICountUpText)Part(label.transform, part + "Value", typeof(UICountUpText), typeof(Text));
            // The label's entry-end event starts its value's count-up, so each number counts only
            // after its label has entered.
            label.Get<UnityEvent>("m_onEntryEndEvent").AddListener(value.StartCounting);
            score.Set(part == "Time" ? "m_timeTextRoot" : "m_scoreTextRoot", label).Set(part == "Time" ? "m_remainingTimeText" : "m_socreText", value);
        }
        var scoreEnd = new UnityEvent();
        // The end of the score count-up calls OnScoreEnd; the Yes test reads the texts once IsEnd
        // is set.
        scoreEnd.AddListener(score.OnScoreEnd);
        score.Get<UICountUpText>("m_socreText").Set("m_onCountupEndEvent", scoreEnd);
        // Replay button, return button loading MainMenu, subtitle, countdown, camera image,
        // treasure background and the prefabs for the clear window, treasure and score.
        menu.Set("m_answerButton", Part(buttons, "Replay", typeof(AnswerButton)))
            .Set("m_returnButton", Part(buttons, "Return", typeof(ChangeSceneButton)).Set("m_sceneToLoad", SceneTypes.MainMenu))
            .Set("m_subtitle", Part(canvas, "Subtitle", typeof(Subtitle), typeof(Text))).Set("m_countdown", Part(canvas, "Countdown", typeof(Text)))
            .Set("m_cameraImage", image.GetComponent<UIAdventurerCameraImage>()).Set("m_treasureBackground", Part(canvas, "TreasureBackground", typeof(UIFader), typeof(Image)))
            .Set("m_levelCompleteWindowPrefab", Host.Prefab("LevelClearWindow", typeof(Image), typeof(UIImageEntryAnimation), typeof(UILevelClearWindow)))
            .Set("m_treasurePrefab", treasure).Set("m_resultScorePrefab", score);
        GameObject waitUI = Host.Prefab("WaitAnswerUI");
        // ToQuestion finds this button by type to leave WaitAnswer.
        Part(waitUI.transform, "Button", typeof(WaitAnswerButton));

        var messages = new GameObject("Messages").transform;
        var message = Part(messages, "Message", typeof(TextMesh));
        // The scene fader is found by its "Fader" tag.
        var fader = Part(new GameObject("FadeRoot").transform, "Fader", typeof(Fader), typeof(MeshRenderer));
        fader.gameObject.tag = "Fader";
        var answerCamera = new GameObject("AnswerCamera").transform;
        // The answer camera location at height 60; the first test expects the main camera at this
        // height.
        answerCamera.position = new Vector3(0, 60, 0);
        var manager = Host.Make<GameStateManager>("GameController", g =>
        {
            g.gameObject.tag = "GameController";
            g.Set("m_messageText", message).Set("m_timerText", new GameObject("Timer").AddComponent<TextMesh>()).Set("m_answerCameraLocation", answerCamera)
             .Set("m_cursor", new GameObject("Cursor")).Set("m_teleportLocator", new GameObject("WaitLocator").transform)
             .Set("m_waitAnswerUI", waitUI).Set("m_answerUIPrefab", menu).Set("m_adventurerePrefab", Prefab<Adventurere>("Adventurer"))
             .Set("m_fader", fader).Set("m_startState", States.WaitAnswer).Set("m_exitObject", new GameObject("Exit")).Set("m_map2DPrefab", map2D);
        });
        return new Round { Manager = manager, Map = map, Camera = camera };
    }

    /// <summary>From WaitAnswer to the question; records the texts shown.</summary>
    static UILevelClearWindow ToQuestion(Round round, List<string> subtitles = null, List<string> countdown = null)
    {
        // Waits for readiness first, since a click before the 2D map is ready is ignored.
        Host.StepUntil(() => round.IsWaitReady);
        Obj.FindObjectOfType<WaitAnswerButton>().OnClick();
        string last = string.Empty;
        // Each frame of the Answer state, every non-empty countdown text is added, so repeats are
        // kept and callers use Distinct; a subtitle is added only when it differs from the last
        // frame's.
        Host.StepUntil(() =>
        {
            // Countdown is recorded only together with subtitles, so a caller passing subtitles
            // must also pass a countdown list.
            if (round.State == States.Answer && subtitles != null)
            {
                Text count = round.Menu.Get<Text>("m_countdown");
                if (count != null && count.text.Length > 0) countdown.Add(count.text);
                string text = round.Menu.Get<Subtitle>("m_subtitle").GetComponent<Text>().text ?? string.Empty;
                if (text != last && text.Length > 0) subtitles.Add(text);
                last = text;
            }
            // Stops on the first frame in which the level-clear window exists.
            return Obj.FindObjectOfType<UILevelClearWindow>() != null;
        });
        return Obj.FindObjectOfType<UILevelClearWindow>();
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Compares by distance with a 0.001 tolerance and prints both vectors on failure.
        Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);
    }

    static ISet<Voice> AskedVoices()
    {
        // Voice types that have a source in the SoundManager, read as the voices asked for so far.
        return new HashSet<Voice>(SoundManager.Instance.Get<Dictionary<Voice, AudioSource>>("m_voiceSources").Keys);
    }

    [Fact]
    public void AnswerShowsThe2DMapCountsDownWalksTheRouteWithVoicesAndSubtitlesThenAsksIfItReachedTheGoal()
    {
        Round round = LayOut(Mode.Normal, 1);
        Host.StepUntil(() => round.IsWaitReady);
        Map2D map = ((WaitAnswerState)round.Manager.GetState(States.WaitAnswer)).Map;
        List<Room> rooms = round.Map.Grid.CreateRoomList();
        // One 2D tile per room of the generated grid.
        Assert.Equal(rooms.Count, map.GetComponentsInChildren<MapTile2D>().Length);
        // A room at index (X, Y) sits at local (X, 0, -Y); for example (3, 2) is at (3, 0, -2).
        Assert.All(rooms, r => Near(new Vector3(r.Index.X, 0, -r.Index.Y), map.GetTile(r.Index).transform.localPosition));
        MapTile2D goal = map.GetTile(round.Map.GoalRoom.Index);
        Assert.Equal("Goal(Clone)", goal.name);
        // The goal tile starts at scale zero until the Goal voice pops it up.
        Assert.Equal(Vector3.zero, goal.transform.localScale);

        var subtitles = new List<string>();
        var countdown = new List<string>();
        UILevelClearWindow window = ToQuestion(round, subtitles, countdown);
        // 90 more frames after the clear window appears, so the walk and voices have ended.
        Host.Step(90);
        List<Point> path = round.Map.PathList;
        List<Voice> voices = round.Map.VoiceList;
        Assert.Equal(new[] { "3", "2", "1" }, countdown.Distinct());
        // Centre of the leftmost (0, 0) and rightmost (3, 2) tiles of the map at y 50, at the answer camera's height.
        Near(new Vector3(1.5f, 60, -1), round.Camera.transform.position);
        string[] rows = { "Go forward", "Turn right", "Turn left", "Goal!" };
        // Each route voice maps to a subtitle row, Forward, TurnRight, TurnLeft and any other to
        // "Goal!", and the recorded subtitles must be exactly that sequence in order.
        Assert.Equal(voices.Select(v => rows[v == Voice.Forward ? 0 : v == Voice.TurnRight ? 1 : v == Voice.TurnLeft ? 2 : 3]), subtitles);
        // Every voice asked for must be a route voice or one of the fixed answer, countdown and
        // question voices.
        Assert.Subset(AskedVoices(), new HashSet<Voice>(voices.Concat(new[] { Voice.AnswerStart, Voice.Count_3, Voice.Count_2, Voice.Count_1, Voice.IsItCorrect })));
        // The Goal voice pops the goal up; both walkers stop in the room before it (they move on Forward only).
        Point last = path[path.Count - 2];
        // The 3D walker against the 3D room, the 2D walker against the tile's MyTransform.
        Near(round.Room(last), round.Answer.Get<Adventurere>("m_adventurere").transform.position);
        Near(map.GetTile(last).MyTransform.position, round.Answer.Get<Adventurere>("m_adventurere2D").transform.position);
        // Once the goal has popped up, every tile is at full scale.
        Assert.All(rooms, r => Assert.Equal(Vector3.one, map.GetTile(r.Index).transform.localScale));
        // The clear window is parented to the menu's Canvas, child 0.
        Assert.Same(round.Menu.transform.GetChild(0), window.transform.parent);
        Host.AssertNoErrors();
    }

    [Theory]
    [InlineData(Mode.Normal, "Normal")]
    [InlineData(Mode.Reverse, "Reverse")]
    [InlineData(Mode.Time, "Time")]
    public void YesSavesTheClearFlagOrTimeTrialScoreShowsTreasureAndScoreThenTheAnswerButtons(Mode mode, string treasure)
    {
        Round round = LayOut(mode, 3);
        UILevelClearWindow window = ToQuestion(round);
        // true is the Yes answer.
        window.OnSelected(true);
        // Reloaded from storage so the checks read what was saved, not what is held in memory.
        GameData.Instance.LoadAllScoreData();
        ScoreData data = GameData.Instance.GetScoreData(0);
        // Level 3 is slot 2. Time trial: four views of 60 s, none used here: 240 s * 111.11 = 26666.4.
        Assert.Equal(mode == Mode.Time ? 26666 : 0, data.GetScore(2));
        // Only the played mode's clear flag is set; the time trial sets neither.
        Assert.Equal(new[] { mode == Mode.Normal, mode == Mode.Reverse }, new[] { data.IsCompleted(Mode.Normal, 2), data.IsCompleted(Mode.Reverse, 2) });

        AnswerMenu menu = round.Menu;
        var image = menu.Get<UIAdventurerCameraImage>("m_cameraImage");
        string shown = null, time = null, score = null;
        // Polls until the replay button is active, keeping the last treasure sprite name and, once
        // the result has ended, its time and score texts.
        Host.StepUntil(() =>
        {
            var icon = Obj.FindObjectOfType<UITreasureIcon>();
            Sprite sprite = icon == null ? null : icon.transform.GetChild(0).GetComponent<Image>().sprite;
            if (sprite != null) shown = sprite.name;
            var result = Obj.FindObjectOfType<UIResultScoreText>();
            if (result != null && result.IsEnd) time = result.Get<UICountUpText>("m_remainingTimeText").GetComponent<Text>().text;
            if (result != null && result.IsEnd) score = result.Get<UICountUpText>("m_socreText").GetComponent<Text>().text;
            return menu.Get<AnswerButton>("m_answerButton").gameObject.activeSelf;
        });
        Assert.Equal(treasure, shown);
        // Counted up in steps of 1 + target / 60 frames, ending on the target that was saved.
        Assert.Equal(mode == Mode.Time, score != null);
        // The time shows the 240 s left and the score its saved value.
        if (score != null) Assert.Equal(new[] { 240, 26666 }, new[] { int.Parse(time), int.Parse(score) });
        // Grown to its parent's rect at its centre; then the entry tween played backwards to the colour it entered from.
        Assert.Equal(new Vector2(800, 600), ((RectTransform)image.transform).sizeDelta);
        Near(Vector3.zero, image.transform.localPosition);
        Assert.Equal(new Color(1, 1, 1, 0), image.GetComponent<RawImage>().color);
        Assert.False(image.gameObject.activeSelf);
        Assert.True(menu.Get<ChangeSceneButton>("m_returnButton").gameObject.activeSelf);
        // The clear window, the treasure background and the score result have all been destroyed
        // by then.
        Assert.True(window == null && menu.Get<IFader>("m_treasureBackground") == null && Obj.FindObjectOfType<UIResultScoreText>() == null);
        // Touch controls are back on for looking at the map.
        Assert.True(round.Camera.GetComponent<PinchZoomer>().enabled && round.Camera.GetComponent<TouchCameraControl>().enabled);
        Assert.Contains(Voice.Treasure, AskedVoices());
        Host.AssertNoErrors();
    }

    [Fact]
    public void NoSavesNothingShowsTheAnswerButtonsReplayWalksAgainOnceAndReturnFadesToTheMenu()
    {
        Round round = LayOut(Mode.Normal, 1);
        // A click before the 2D map is ready is ignored.
        Host.StepUntil(() => round.State == States.WaitAnswer);
        // Select while WaitAnswer is not yet ready leaves the state unchanged.
        round.Manager.Select();
        Assert.Equal(States.WaitAnswer, round.State);

        // false is the No answer.
        ToQuestion(round).OnSelected(false);
        GameData.Instance.LoadAllScoreData();
        // Level 1 is slot 0, as level 3 is slot 2 above.
        Assert.False(GameData.Instance.GetScoreData(0).IsCompleted(Mode.Normal, 0));
        AnswerMenu menu = round.Menu;
        var replay = menu.Get<AnswerButton>("m_answerButton");
        var image = menu.Get<UIAdventurerCameraImage>("m_cameraImage");
        // Right after No the replay button is already active and the camera image is already
        // fading out.
        Assert.True(replay.gameObject.activeSelf && image.IsFading);
        Host.StepUntil(() => !image.gameObject.activeSelf);

        List<Point> path = round.Map.PathList;
        var walker = round.Answer.Get<Adventurere>("m_adventurere");
        replay.OnClick();
        // Replay puts the walker back in the first room of the route at once.
        Near(round.Room(path[0]), walker.transform.position);
        Host.Step(40);
        int index = round.Answer.Get<int>("m_voiceIndex");
        // 40 frames into the replay the voice index is past the first voice and before the last.
        Assert.InRange(index, 1, round.Map.VoiceList.Count - 1);
        replay.OnClick();
        // A click during the replay does not restart it: the voice index is unchanged.
        Assert.Equal(index, round.Answer.Get<int>("m_voiceIndex"));
        Host.StepUntil(() => !round.Answer.IsPlayingAnswer);
        Host.Step(60);
        // Once the replay ends and 60 frames pass, the walker rests in the room before the goal.
        Near(round.Room(path[path.Count - 2]), walker.transform.position);

        menu.Get<ChangeSceneButton>("m_returnButton").OnClick();
        Host.Step(36);
        // 36 frames in, the fade is still running, so nothing is loaded yet.
        Assert.Empty(Host.LoadedScenes);
        Host.StepUntil(() => Host.LoadedScenes.Count > 0, 10);
        // MainMenu is loaded once, within the next 10 frames.
        Assert.Equal(new[] { (int)SceneTypes.MainMenu }, Host.LoadedScenes);
        Host.AssertNoErrors();
    }

    [Fact]
    public void AZeroLengthMoveEndsARunningWalkWhereItSnaps()
    {
        Host.Reset();
        var walker = Host.Make<Adventurere>("Adventurer");
        Host.Step();
        // A 10 unit move given 1 as its last argument.
        walker.Move(Vector3.zero, new Vector3(10, 0, 0), 1f);
        Host.Step(10);
        // Ten frames into that move, a second move from the current position to (0, 0, 5) with 0
        // as its last argument; after 90 frames the walker is at (0, 0, 5) and idle.
        walker.Move(walker.transform.position, new Vector3(0, 0, 5), 0f);
        Host.Step(90);
        Near(new Vector3(0, 0, 5), walker.transform.position);
        Assert.True(walker.IsIdle);
    }

    [Fact]
    public void AnswerCameraPansAndZoomsWithinBoundsMovesWhileAnArrowIsHeldAndTurnsWithTheGyro()
    {
        Host.Reset();
        // A quarter turn about X, the gyro attitude used as upright; it is set before the camera
        // is made.
        var upright = new Quaternion(Mathf.Sqrt(0.5f), 0, 0, Mathf.Sqrt(0.5f));
        Input.gyro.attitude = upright;
        var camera = Host.Make<Camera>("Camera", c =>
        {
            c.gameObject.tag = "MainCamera";
            c.transform.localPosition = new Vector3(10, 60, -5);
            c.gameObject.AddComponent<TouchCameraControl>();
            c.gameObject.AddComponent<PinchZoomer>();
            c.gameObject.AddComponent<GyroCamera>();
        });
        var arrow = Host.Make<UICameraMoveArrow>("LeftArrow", a => a.Set("m_moveTarget", new List<Transform>()).Set("m_moveSpeed", 20f).Set("m_moveDirection", Vector3.left));
        // One finger drags left and down: the camera pans right and forward, up to the bounds (start +-60, +-40).
        var drag = new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(-600, -300), deltaTime = Host.Frame };
        Host.Step();
        Input.SetTouches(drag);
        Host.Step();
        // One frame of a (-600, -300) drag moves the camera from (10, 60, -5) by (+10, 0, +5), a
        // sixtieth of the drag, reversed and with screen y mapped to z.
        Near(new Vector3(20, 60, 0), camera.transform.localPosition);
        for (int i = 0; i < 60; ++i) { Input.SetTouches(drag); Host.Step(); }
        // 60 more frames would move 600 along x and 300 along z, but x stops at 10 + 60 = 70 and z
        // at -5 + 40 = 35.
        Near(new Vector3(70, 60, 35), camera.transform.localPosition);

        // Two fingers spreading zoom in to the bound; closing, out to the other.
        Func<float, Touch[]> pinch = spread => new[]
        {
            new Touch { phase = TouchPhase.Moved, position = new Vector2(100, 100), deltaPosition = new Vector2(-spread, 0) },
            new Touch { phase = TouchPhase.Moved, position = new Vector2(300, 100), deltaPosition = new Vector2(spread, 0) },
        };
        for (int i = 0; i < 30; ++i) { Input.SetTouches(pinch(10)); Host.Step(); }
        // Field of view stops at 20 when zooming in and at 60 when zooming out.
        Assert.Equal(20f, camera.fieldOfView);
        for (int i = 0; i < 30; ++i) { Input.SetTouches(pinch(-10)); Host.Step(); }
        Assert.Equal(60f, camera.fieldOfView);
        // No touches, so the arrow alone moves the camera next.
        Input.SetTouches();

        arrow.MoveCamera();
        Host.Step(30);
        // Speed 20 for 30 frames of a sixtieth of a second moves 10 to the left, from 70 to 60.
        Near(new Vector3(60, 60, 35), camera.transform.localPosition);
        Host.Step(600);
        // 600 more frames would move 200 more, but x stops at 10 - 60 = -50.
        Near(new Vector3(-50, 60, 35), camera.transform.localPosition);

        // Turning the upright device 30 degrees left about the vertical turns the view left.
        Assert.True(Quaternion.identity == camera.transform.localRotation);
        Input.gyro.attitude = Quaternion.AngleAxis(30, Vector3.forward) * upright;
        Host.Step();
        // The new forward is (-sin 30, 0, cos 30), turned 30 degrees to the left of +Z.
        Near(new Vector3(-0.5f, 0, Mathf.Sqrt(0.75f)), camera.transform.forward);

        // A fast drag, once released, glides on and eases to a stop.
        arrow.StopCamera();
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(-600, 0), deltaTime = Host.Frame });
        Host.Step();
        Input.SetTouches(new Touch { phase = TouchPhase.Ended });
        Host.Step();
        float released = camera.transform.localPosition.x;
        Host.Step(90);
        // After release the camera goes on between 2 and 3 units further over 90 frames.
        Assert.InRange(camera.transform.localPosition.x - released, 2f, 3f);
        Host.AssertNoErrors();
    }

    [Fact]
    public void TutorialSubtitleShowsTheTutorialLinesInTurn()
    {
        // Lays out a tutorial round so the in-game UI has a game to run in.
        LayOut(Mode.Tutorial, 0);
        var prefab = Prefab<UITutorialSubtitle>("TutorialSubtitle");
        Part(prefab.transform, "Text", typeof(Text));
        var ui = Host.Make<InGameUI>("InGameUI", u =>
        {
            u.gameObject.tag = "InGameUI";
            u.Set("m_itemGuage", Part(u.transform, "Gauge", typeof(Slider))).Set("m_textParent", Part(u.transform, "Texts")).Set("m_tutorialSubtitlePrefab", prefab);
        });
        Host.Step();
        ui.StartSubtitle();
        Text subtitle = Obj.FindObjectOfType<UITutorialSubtitle>().GetComponentInChildren<Text>();
        var lines = new List<string>();
        // 1200 frames, 20 seconds at 60 a second; a line is recorded only when it differs from the
        // last one recorded.
        for (int i = 0; i < 60 * 20; ++i, Host.Step())
        {
            if (subtitle.text.Length > 0 && (lines.Count == 0 || lines.Last() != subtitle.text)) lines.Add(subtitle.text);
        }
        string[] expected = { "Welcome to the pyramid!", "Look around to learn the maze.", "Each view shows the maze from another room.", "Find the start and the goal.", "Stare at the exit to leave." };
        Assert.Equal(expected, lines);
        // The subtitle is empty after the last line.
        Assert.Equal(string.Empty, subtitle.text);
        Host.AssertNoErrors();
    }

    [Fact]
    public void TitleClickIsIgnoredUntilTheEntryAnimationHasPlayedThenFadesAndLoadsMainMenu()
    {
        Host.Reset();
        Host.Boot();
        var fader = Host.Make<UIFader>("Fader", f => f.gameObject.AddComponent<Image>());
        fader.gameObject.SetActive(false);
        var start = Host.Make<UITitleStartText>("StartText", t =>
        {
            t.gameObject.AddComponent<Text>();
            t.gameObject.AddComponent<UITextEntryAnimation>();
            t.Set("m_fader", fader);
        });
        Host.Step(15);
        // 15 frames into the half-second entry, so the click does nothing.
        start.OnClick();
        Assert.False(fader.gameObject.activeSelf || fader.IsFading);

        // After the 0.5 s entry: a 0.65 s fade to black, a second click ignored, the scene loaded at its end.
        Host.Step(20);
        start.OnClick();
        Assert.True(fader.gameObject.activeSelf && fader.IsFading);
        Host.Step(30);
        start.OnClick();
        // 30 frames, half a second, into the 0.65 s fade gives about 0.77 alpha; the click made
        // then did not restart it.
        Assert.InRange(fader.CurrentColour.a, 0.7f, 0.9f);
        Assert.Empty(Host.LoadedScenes);
        Host.Step(10);
        // The scene loads after 10 more frames, past the fade's end.
        Assert.Equal(new[] { (int)SceneTypes.MainMenu }, Host.LoadedScenes);
        Host.AssertNoErrors();
    }

    [Fact]
    public void WorldSpaceUIStaysOnItsTargetsScreenPointPlusTheOffset()
    {
        Host.Reset();
        Host.Make<Camera>("Camera", c => c.gameObject.tag = "MainCamera");
        var canvas = Host.Make<RectTransform>("Canvas");
        canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
        var target = new GameObject("Target").transform;
        target.position = new Vector3(0, 0, 10);
        var label = Host.Make<UIWorldSpaceAdjuster>("Label", a => a.gameObject.AddComponent<RectTransform>());
        label.Setup(target, canvas, new Vector2(0, 20));
        Host.Step();
        // With the canvas sized to the screen, the anchored position equals the offset alone, so
        // the target's screen point maps to the canvas origin here.
        Assert.Equal(new Vector2(0, 20), label.GetComponent<RectTransform>().anchoredPosition);
    }

    [Theory]
    [InlineData(60, true)]
    [InlineData(-1, false)]
    public void FpsCounterShowsTheFrameRateAndTheWarningStyleWhileSlowIfARateIsSet(int targetFrameRate, bool warns)
    {
        Host.Reset();
        // Application.targetFrameRate is static, so each case sets it; -1 means no rate is set.
        Application.targetFrameRate = targetFrameRate;
        var counter = Host.Make<FPSCounter>("FPS", f =>
        {
            f.gameObject.AddComponent<RectTransform>();
            f.transform.localPosition = new Vector3(5, 5, 0);
        });
        Text text = counter.GetComponent<Text>();
        Host.Step(40, 1f / 16);
        // 40 frames of a sixteenth of a second read 16 fps; with a rate of 60 that is slow, giving
        // red text, size 50 and the counter moved to zero; with no rate it stays white, 14 and in
        // place.
        Assert.Equal(new object[] { "16", warns ? Color.red : Color.white, warns ? 50 : 14 }, new object[] { text.text, text.color, text.fontSize });
        Near(warns ? Vector3.zero : new Vector3(5, 5, 0), counter.transform.localPosition);
        Host.Step(128, 1f / 64);
        // 128 frames of a sixty-fourth read 64 fps and the normal style and position are back.
        Assert.Equal(new object[] { "64", Color.white, 14 }, new object[] { text.text, text.color, text.fontSize });
        Near(new Vector3(5, 5, 0), counter.transform.localPosition);
        Host.AssertNoErrors();
    }

    [Fact]
    public void ParticleSystemMultiplierScalesEverySystemBelowItAndRestartsThem()
    {
        Host.Reset();
        var effect = Host.Make<ParticleSystemMultiplier>("Effect", m =>
        {
            m.multiplier = 2;
            m.gameObject.AddComponent<ParticleSystem>();
            Part(m.transform, "Sparks", typeof(ParticleSystem));
        });
        Host.Step();
        ParticleSystem[] systems = effect.GetComponentsInChildren<ParticleSystem>();
        Assert.Equal(2, systems.Length);
        // Both the system on the object and the one below it are scaled by the multiplier of 2 and
        // playing.
        Assert.All(systems, s => Assert.Equal(new[] { 2f, 10f, 7.5f, 1f }, new[] { s.startSize, s.startSpeed, s.startLifetime, s.isPlaying ? 1f : 0f }));
        Host.AssertNoErrors();
    }
}
