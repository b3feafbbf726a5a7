/*
 * Plays rounds of the game scene frame by frame: it boots into a level and mode, then lays out by
 * hand every object the round code looks up. Host.Step advances time and Input fakes clicks,
 * touches and keys. The tests poll the GameStateManager's state through Round.State, which reads
 * its private state manager. A normal round goes WaitingForInput, Viewing, Fading once per
 * locator, then WaitAnswer. Each test calls LayOut first, because LayOut resets the host and seeds
 * the random generator. Maps come from the shipped level files unless a test supplies its own
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using States = GameStateManager.States;
using Object = UnityEngine.Object;

/// <summary>
/// Round flow, ghost, skipping a view and pause in the game scene built from a
/// shipped level map, and the state rules the round rests on.
/// </summary>
public class RoundTests
{
    /// <summary>
    /// Cell spacing for the grid. Connectors sit at half of it, so neighbouring rooms' connectors
    /// meet on the shared edge.
    /// </summary>
    const float Spacing = 10f;

    static readonly Vector3 U = Vector3.forward, D = Vector3.back, L = Vector3.left, R = Vector3.right;

    /// <summary>Open sides of the room ids 0–14 (RoomTypeGenerator.RoomType), as world offsets.</summary>
    static readonly Vector3[][] Openings =
    {
        new[] { U, D, L, R }, new[] { D }, new[] { L }, new[] { U }, new[] { R }, new[] { L, R }, new[] { U, D },
        new[] { R, D }, new[] { L, D }, new[] { R, U }, new[] { L, U }, new[] { L, R, D }, new[] { L, U, D },
        new[] { L, R, U }, new[] { R, U, D },
    };

    class Round
    {
        public GameStateManager Manager;
        public FixedMapGenerator Map;
        public CameraLocationSetter Rig;
        public TextMesh Message, Timer;
        public GameObject Exit, Hud, UIRoot;
        public Fader ExitFader, SceneFader;
        public Slider Gauge;

        public States State
        {
            get
            {
                var states = Manager.Get<StateManager<States>>("m_stateManager");
                // Before the manager creates its state manager, this returns Max, so polling from
                // the first frame is safe.
                return states == null ? States.Max : states.CurrentState;
            }
        }
        public ViewingState Viewing { get { return (ViewingState)Manager.GetState(States.Viewing); } }
    }

    static GameObject Obj(string name, Transform parent = null, string tag = "Untagged", params Type[] types)
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type type in types) go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// Boots (with a map, from a scratch copy holding it as the level's file), runs the menu's
    /// GameSetuper for the level and mode, loads the game scene and lays out
    /// what the round's code looks up: the map generator with room prefabs, the camera rig, the
    /// state manager with its texts, faders, exit and prefabs, and the in-game UI.
    /// </summary>
    static Round LayOut(int level, GameDefine.GameMode mode, string map = null)
    {
        // Resetting with a map copies the assets to a scratch location, and the map text then
        // overwrites only that copy's file for this level.
        Host.Reset(map != null);
        if (map != null) System.IO.File.WriteAllText("Assets/Resources/Tables/Map/Maze" + level + ".csv", map);
        // A fixed seed keeps the random picks and the generated map layout the same on every run.
        UnityEngine.Random.InitState(14);
        LocalData local = Host.Boot().LocalData;
        local.SelectedLevel = level;
        local.GameMode = mode;
        local.ConfigViewDuration = 30f;
        // Runs the same setup the menu runs before loading, so LocalData holds the mode's view
        // duration and reset counters.
        GameSetuper.Setup(local);
        Utility.ChangeScene(SceneTypes.Game);
        Host.Step();
        // Cleared, so later assertions see only loads caused during the round.
        Host.LoadedScenes.Clear();
        var r = new Round();

        var model = Host.Prefab("RoomParent");
        // Every room instantiates this model, so each room carries a camera locator 1.5 units up.
        Obj("CameraLocator", model.transform, "CameraLocator", typeof(CameraLocator)).transform.localPosition = new Vector3(0, 1.5f, 0);
        Obj("Locator_ceiling", model.transform).transform.localPosition = new Vector3(0, 4, 0);
        Obj("Wall", model.transform);
        var rooms = new List<GameObject>();
        for (int id = 0; id < Openings.Length; ++id)
        {
            GameObject room = Host.Prefab("Room" + id, typeof(Room));
            room.tag = "Room";
            Transform connectors = Obj("Connectors", room.transform).transform;
            foreach (Vector3 side in Openings[id])
            {
                // side * 5 puts the connector on the cell edge in that direction.
                Obj("Connector", connectors, "Untagged", typeof(RoomConnector)).transform.localPosition = side * (Spacing / 2);
            }
            room.GetComponent<Room>().Set("m_connectorRoot", connectors).Set("m_roomModelPrefab", model.transform);
            rooms.Add(room);
        }
        GameObject ghost = Host.Prefab("Ghost", typeof(Ghost));
        // Moves take 1 s and waits at each locator 0.5 s, which sets the frame limits in the
        // patrol test.
        ghost.GetComponent<Ghost>().Set("m_moveDuration", 1f).Set("m_waitDuration", 0.5f);
        Obj("Model", ghost.transform, "Untagged", typeof(Animator));
        GameObject ghostLocator = Host.Prefab("GhostLocator", typeof(GhostLocator));
        ghostLocator.tag = "GhostLocator";
        ghostLocator.GetComponent<GhostLocator>().Set("m_ghostPrefab", ghost);

        GameObject mapObject = Obj("MapGenerator", null, "MapGenerator", typeof(FixedMapSettings), typeof(Grid));
        mapObject.GetComponent<FixedMapSettings>().Rooms = rooms;
        r.Map = mapObject.AddComponent<FixedMapGenerator>()
            .Set("m_settings", mapObject.GetComponent<FixedMapSettings>()).Set("m_fileName", "Maze")
            .Set("m_grid", mapObject.GetComponent<Grid>()).Set("m_cellSpacing", new Vector2(Spacing, Spacing))
            .Set("m_startObject", Host.Prefab("Start")).Set("m_goalObject", Host.Prefab("Goal"))
            .Set("m_ghostLocatorPrefab", ghostLocator.GetComponent<GhostLocator>())
            .Set("m_uniqueObjects", new List<GameObject>());

        GameObject rig = Obj("CameraRig", null, "VRCameraRig", typeof(CameraLocationSetter));
        // Fixed views are taken in locator ID order 1 to 4, as the first test asserts.
        r.Rig = rig.GetComponent<CameraLocationSetter>().Set("m_isRandomView", false);
        GameObject camera = Obj("Camera", rig.transform, "MainCamera", typeof(Camera), typeof(GyroCamera));
        Transform anchor = Obj("Anchor", camera.transform).transform;
        Obj("Reticle", anchor);
        Obj("Guide", anchor);
        r.Hud = Obj("HUD", anchor);
        r.ExitFader = Obj("ExitFader", camera.transform, "Untagged", typeof(MeshRenderer), typeof(Fader)).GetComponent<Fader>();
        r.Exit = Obj("Exit", null, "Untagged", typeof(BoxCollider), typeof(ExitObject));
        // Parked 100 units below, out of view, until LookAtExit moves it into the gaze.
        r.Exit.transform.position = new Vector3(0, -100, 0);
        r.Exit.GetComponent<ExitObject>().Set("m_fader", r.ExitFader).Set("m_duration", 1f);

        Transform messages = Obj("Messages").transform;
        r.Message = Obj("Message", messages, "Untagged", typeof(TextMesh)).GetComponent<TextMesh>();
        Obj("MessageShadow", messages, "Untagged", typeof(TextMesh));
        r.Timer = Obj("Timer", null, "Untagged", typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>();
        Fader fader = r.SceneFader = Obj("Fader", Obj("FadeRoot").transform, "Untagged", typeof(MeshRenderer), typeof(Fader)).GetComponent<Fader>();
        GameObject teleport = Obj("TeleportLocator");
        // Placed well above the rooms, away from any view.
        teleport.transform.position = new Vector3(0, 50, 0);
        GameObject gameover = Host.Prefab("GameoverUI", typeof(GameoverUI));
        gameover.GetComponent<GameoverUI>().Set("m_fader", Obj("Fade", gameover.transform, "Untagged", typeof(Image), typeof(UIFader)).GetComponent<UIFader>());
        GameObject pause = Host.Prefab("PauseMenu", typeof(RectTransform), typeof(Image), typeof(PauseMenuUI));
        pause.GetComponent<PauseMenuUI>().Set("m_closeDuration", 0.2f);
        r.Manager = Obj("GameStateManager", null, "GameController").AddComponent<GameStateManager>()
            .Set("m_messageText", r.Message).Set("m_timerText", r.Timer).Set("m_answerCameraLocation", Obj("AnswerCamera").transform)
            .Set("m_cursor", Obj("Cursor")).Set("m_distantCursor", Obj("DistantCursor")).Set("m_teleportLocator", teleport.transform)
            .Set("m_waitAnswerUI", Host.Prefab("WaitAnswerUI")).Set("m_fader", fader).Set("m_exitObject", r.Exit)
            .Set("m_exitEffect", Obj("ExitEffect").transform).Set("m_gameoverUIPrefab", gameover.GetComponent<GameoverUI>())
            .Set("m_pauseMenuPrefab", (RectTransform)pause.transform);

        GameObject ui = Obj("InGameUI", null, "InGameUI");
        r.UIRoot = Obj("Root", ui.transform);
        r.Gauge = Obj("Gauge", r.UIRoot.transform, "Untagged", typeof(Slider)).GetComponent<Slider>();
        GameObject subtitle = Host.Prefab("Subtitle", typeof(Text), typeof(UITutorialSubtitle));
        ui.AddComponent<InGameUI>().Set("m_itemGuage", r.Gauge).Set("m_textParent", r.UIRoot.transform)
            .Set("m_tutorialSubtitlePrefab", subtitle.GetComponent<UITutorialSubtitle>())
            .Set("m_fader", Obj("UIFader", r.UIRoot.transform, "Fader", typeof(Image), typeof(UIFader)).GetComponent<UIFader>());
        return r;
    }

    static void Click()
    {
        // Holds the button for exactly one frame, then releases it.
        Input.SetMouse(Vector3.zero, true);
        Host.Step();
        Input.SetMouse(Vector3.zero, false);
    }

    /// <summary>Waits for the turn text and the room disabling, taps, and waits for the view.</summary>
    static void StartView(Round r)
    {
        // Waits for the current turn's text, for example "1 / " before the first view, then one
        // more frame to start the room processing.
        Host.StepUntil(() => r.State == States.WaitingForInput && r.Message.text.Contains((r.Rig.UsedLocationCount + 1) + " / "));
        Host.Step();
        // A click during processing is ignored with "Room still processing!", so the click waits
        // for the grid.
        Host.StepUntil(() => !r.Map.Grid.IsProcessing);
        Click();
        Host.StepUntil(() => r.State == States.Viewing);
    }

    /// <summary>The player turns to the exit: it is put where the camera looks.</summary>
    static void LookAtExit()
    {
        Transform camera = Camera.main.transform;
        // Three units along the camera's forward axis, so the gaze ray hits the exit's box
        // collider.
        Object.FindObjectOfType<ExitObject>().transform.position = camera.position + camera.forward * 3f;
    }

    static string[] ActiveRooms()
    {
        // FindGameObjectsWithTag returns only active objects, so disabled rooms drop out. Sorting
        // makes the comparison ignore search order.
        return GameObject.FindGameObjectsWithTag("Room").Select(g => g.GetComponent<Room>().Index)
            .Select(p => p.X + "," + p.Y).OrderBy(s => s).ToArray();
    }

    static string Message(MessageDataTable.MessageType type)
    {
        return TableManager.Instance.MessageTable.GetMessage(type);
    }

    [Fact]
    public void RoundShowsAViewPerLocatorWithItsRoomsThenWaitsForTheAnswer()
    {
        var r = LayOut(1, GameDefine.GameMode.Normal);
        Host.Step(2);
        // Two frames in, the manager is still booting.
        Assert.Equal(States.Boot, r.State);
        Host.StepUntil(() => r.Message.text.Length > 0);
        Assert.Equal(States.WaitingForInput, r.State);
        Assert.Equal(Message(MessageDataTable.MessageType.LookUp) + "\n" + Message(MessageDataTable.MessageType.Turns) + "1 / 4", r.Message.text);
        Host.Step();
        Assert.True(r.Map.Grid.IsProcessing);
        // The grid is still processing, so this click must not start a view.
        Click();
        Assert.Equal(States.WaitingForInput, r.State);
        Assert.Contains("Room still processing!", Host.Logs);

        // Maze1's views v1..v4 and the rooms seen from each: its own, then straight through doorways.
        string[][] seen =
        {
            new[] { "2,2", "3,1", "3,2" }, new[] { "0,0", "1,0", "1,1" },
            new[] { "1,3", "2,2", "2,3" }, new[] { "1,1", "2,1", "3,1" },
        };
        for (int view = 0; view < 4; ++view)
        {
            StartView(r);
            Transform locator = r.Rig.LastLocationUsed;
            Assert.Equal(view + 1, locator.GetComponent<CameraLocator>().ID);
            Assert.Equal(locator.position, r.Rig.transform.position);
            Assert.Equal(seen[view], ActiveRooms());
            // The 30-second config becomes each view's timer.
            Assert.Equal("30.00", r.Timer.text);
            // Up to 200 steps of 0.25 s, 50 s simulated, for the 30 s view to run out.
            Host.StepUntil(() => r.State != States.Viewing, 200, 0.25f);
            Assert.Equal(-1, r.Viewing.Get<int>("m_countDown"));
            Assert.Equal(States.Fading, r.State);
        }
        Host.StepUntil(() => r.State != States.Fading);
        Assert.Equal(States.WaitAnswer, r.State);
        Assert.False(GameData.Instance.LocalData.IsGameOver);
        Host.AssertNoErrors();
    }

    [Fact]
    public void AMapWithAViewInEveryRoomStillShowsTheTurnText()
    {
        // A 2×2 map whose room ids 7 (R, D), 8 (L, D), 9 (R, U) and 10 (L, U) close into a loop,
        // with a view in each of the four rooms.
        var r = LayOut(1, GameDefine.GameMode.Normal, "7_s_v1,8_v2\n9_v3,10_g_v4\n");
        Host.StepUntil(() => r.Message.text.Length > 0, 60);
        Assert.EndsWith(Message(MessageDataTable.MessageType.Turns) + "1 / 4", r.Message.text);
        Host.AssertNoErrors();
    }

    [Fact]
    public async Task RandomViewsSearchTheSceneAgainOnceEveryLocatorIsGone()
    {
        var r = LayOut(1, GameDefine.GameMode.Normal);
        r.Rig.Set("m_isRandomView", true);
        Host.StepUntil(() => r.State == States.WaitingForInput);
        // Every locator is destroyed and a fresh one is made. Two frames let the destroys take
        // effect before the search.
        foreach (GameObject locator in GameObject.FindGameObjectsWithTag("CameraLocator")) Object.Destroy(locator);
        GameObject fresh = Obj("CameraLocator", null, "CameraLocator", typeof(CameraLocator));
        Host.Step(2);
        // Run on a worker with a 2 s limit, so a search that never finds the new locator fails
        // instead of hanging the run.
        Task<Transform> pick = Task.Run(() => r.Rig.SetupLocation());
        Assert.Same(pick, await Task.WhenAny(pick, Task.Delay(2000)));
        Assert.Same(fresh.transform, await pick);
    }

    [Fact]
    public void InTimeTrialGazingAtAnItemFillsTheGaugeThenAddsTime()
    {
        var r = LayOut(1, GameDefine.GameMode.Time);
        StartView(r);
        Transform camera = Camera.main.transform;
        // Gaze detection needs this component on the camera; the layout does not add it.
        camera.gameObject.AddComponent<ViewInput>();
        Item item = Obj("Item", null, "Item", typeof(BoxCollider), typeof(Item)).GetComponent<Item>();
        item.transform.position = camera.position + camera.forward * 3f;
        Host.Step(30);
        Assert.True(r.Gauge.gameObject.activeSelf);
        float left = r.Viewing.RemainingTime;
        // The frame limit is PauseTime at 60 frames per second, for example 120 frames for 2 s.
        Host.StepUntil(() => !item.IsWatchable, (int)(r.Manager.PauseTime * 60));
        Assert.True(r.Viewing.RemainingTime > left + 5f);
        Host.AssertNoErrors();
    }

    [Fact]
    public void TimeTrialOutOfTimeShowsTheGameOverUIThenLoadsTheMainMenu()
    {
        var r = LayOut(1, GameDefine.GameMode.Time);
        StartView(r);
        // A time trial starts with 240 seconds left.
        Assert.Contains(Message(MessageDataTable.MessageType.RemainingSeconds) + "240.00", r.Message.text);
        // Up to 600 steps of 0.5 s, 300 s simulated, for the 240 s to run out.
        Host.StepUntil(() => r.State == States.Gameover, 600, 0.5f);
        Assert.True(GameData.Instance.LocalData.IsGameOver);
        // Time ran out during the first view, so no second locator was used.
        Assert.Equal(1, r.Rig.UsedLocationCount);
        Assert.NotNull(Object.FindObjectOfType<GameoverUI>());
        Assert.Empty(Host.LoadedScenes);
        Host.StepUntil(() => Host.LoadedScenes.Count > 0);
        Assert.Equal(new[] { (int)SceneTypes.MainMenu }, Host.LoadedScenes);
        Host.AssertNoErrors();
    }

    [Fact]
    public void GhostLocatorZeroSpawnsTheGhostWhichPatrolsTheLocatorsInIdOrder()
    {
        LayOut(9, GameDefine.GameMode.Normal);
        Host.Step();
        Vector3[] points = Object.FindObjectsOfType<GhostLocator>().OrderBy(l => l.ID).Select(l => l.transform.position).ToArray();
        Transform ghost = Assert.Single(Object.FindObjectsOfType<Ghost>()).transform;
        // Level 9's map has two ghost locators; the ghost spawns on the lower ID.
        Assert.Equal(2, points.Length);
        Assert.Equal(points[0], ghost.position);
        Host.Step(90);
        // Still at the first point after 90 frames: the wait comes before the first move.
        Assert.Equal(points[0], ghost.position);
        Host.StepUntil(() => ghost.position == points[1], 90);
        Host.StepUntil(() => ghost.position == points[0], 160);
        Host.AssertNoErrors();
    }

    [Fact]
    public void AGhostTurningAcrossNorthTakesTheShortWay()
    {
        Host.Reset();
        Host.Boot();
        // The first leg heads 10 degrees east of north, the next 10 degrees west of it.
        Vector3[] points = { Vector3.zero, new Vector3(-1.736f, 0, 9.848f) };
        for (int i = 0; i < points.Length; ++i)
        {
            GameObject locator = Obj("GhostLocator", null, "GhostLocator", typeof(GhostLocator));
            locator.transform.position = points[i];
            locator.GetComponent<GhostLocator>().ID = i + 1;
        }
        Ghost ghost = Host.Make<Ghost>("Ghost", g =>
        {
            g.Set("m_moveDuration", 1f).Set("m_waitDuration", 1f).transform.position = new Vector3(-1.736f, 0, -9.848f);
            Obj("Model", g.transform, "Untagged", typeof(Animator));
        });
        Host.StepUntil(() => ghost.transform.position == points[0], 90);
        Host.Step(30);
        // Thirty frames into the turn, the yaw lies within 5° of north; DeltaAngle maps 355° to
        // −5°.
        Assert.InRange(Mathf.DeltaAngle(0f, ghost.transform.eulerAngles.y), -5f, 5f);
        Host.AssertNoErrors();
    }

    [Fact]
    public void StaringAtTheExitEndsTheViewEarly()
    {
        var r = LayOut(1, GameDefine.GameMode.Normal);
        StartView(r);
        LookAtExit();
        Host.StepUntil(() => r.State != States.Viewing, 70);
        // Fading took its skip branch: opaque black at once, so it moved on in the same frame.
        Assert.Equal(States.WaitingForInput, r.State);
        Assert.True(r.Viewing.WasSkipped);
        Assert.Equal(Color.black, r.SceneFader.CurrentColour);
        // The view ended within 70 frames of a 30 s timer, so over 28 s remain.
        Assert.True(r.Viewing.RemainingTime > 28f);
        Assert.Equal(Color.white, r.ExitFader.CurrentColour);
        StartView(r);
        // The next view uses the second locator, so the skip consumed one view.
        Assert.Equal(2, r.Rig.UsedLocationCount);
        Host.AssertNoErrors();
    }

    [Fact]
    public void InTheTutorialTheViewHasNoLimitAndStaringAtTheExitFadesToTheMainMenu()
    {
        var r = LayOut(0, GameDefine.GameMode.Normal);
        StartView(r);
        // 100 s simulated, far past any 30 s limit, and the view is still running with an empty
        // timer.
        Host.Step(100, 1f);
        Assert.Equal(States.Viewing, r.State);
        Assert.Equal(string.Empty, r.Timer.text);
        LookAtExit();
        Host.StepUntil(() => Host.LoadedScenes.Count > 0, 150);
        Assert.Equal(new[] { (int)SceneTypes.MainMenu }, Host.LoadedScenes);
        Host.AssertNoErrors();
    }

    [Fact]
    public void HeldTouchFillsTheGaugeThenPausesTheRoundUntilTheMenuCloses()
    {
        var r = LayOut(1, GameDefine.GameMode.Normal);
        StartView(r);
        Input.SetTouches(new Touch { phase = TouchPhase.Began });
        Host.Step(90);
        Assert.True(r.Gauge.gameObject.activeSelf);
        // Half full after 90 frames of holding; the pause follows within the next 100.
        Assert.Equal(0.5f, r.Gauge.value, 2);
        Host.StepUntil(() => !r.Manager.enabled, 100);
        PauseMenuUI menu = Object.FindObjectOfType<PauseMenuUI>();
        Assert.Equal(r.UIRoot.transform, menu.transform.parent);
        Assert.False(r.Gauge.gameObject.activeSelf);
        Assert.False(r.Hud.activeSelf);
        Assert.False(Camera.main.GetComponent<GyroCamera>().enabled);

        Input.SetTouches();
        float left = r.Viewing.RemainingTime;
        Host.Step(60);
        // While paused, the view's remaining time does not move.
        Assert.Equal(left, r.Viewing.RemainingTime);
        menu.Close();
        // m_closeDuration is 0.2 s, so the manager is back within 30 frames.
        Host.StepUntil(() => r.Manager.enabled, 30);
        Assert.True(r.Hud.activeSelf);
        Assert.True(Camera.main.GetComponent<GyroCamera>().enabled);
        Host.Step(60);
        Assert.Equal(States.Viewing, r.State);
        Assert.True(r.Viewing.RemainingTime < left - 0.9f);
        Host.AssertNoErrors();
    }

    [Fact]
    public void EscapeOpensThePauseMenuAtOnceButNotDuringBoot()
    {
        var r = LayOut(1, GameDefine.GameMode.Normal);
        Input.SetKey(KeyCode.Escape, true);
        // The first three frames are boot, where Escape must not pause.
        Host.Step(3);
        Assert.True(r.Manager.enabled);
        Host.Step();
        Assert.False(r.Manager.enabled);
        Assert.Equal(States.WaitingForInput, r.State);
        Assert.NotNull(Object.FindObjectOfType<PauseMenuUI>());
        Host.AssertNoErrors();
    }

    [Fact]
    public void FadingIntoFadingKeepsItsNextState()
    {
        var r = LayOut(1, GameDefine.GameMode.Normal);
        StartView(r);
        Host.StepUntil(() => r.State == States.Fading, 200, 0.25f);
        // Re-entering Fading while already fading must not lose the state it leads to next.
        r.Manager.ChangeState(States.Fading);
        Host.StepUntil(() => r.State != States.Fading);
        Assert.Equal(States.WaitingForInput, r.State);
        Host.AssertNoErrors();
    }
}
