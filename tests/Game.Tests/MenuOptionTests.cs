/*
 * Exercises main-menu option components against a test host. Each test resets the host, usually
 * boots game data, builds UI objects with the Ui helper, fills private fields through Set, then
 * advances frames with Host.Step or StepUntil before asserting. State is shared through singletons
 * such as GameData.Instance, TableManager.Instance and the analytics event and screen lists, so
 * every test starts with Host.Reset and clears any list it checks. Most tests end with
 * Host.AssertNoErrors, so an error logged during any stepped frame fails the test even when every
 * other assertion passes.
 */
using System;
using System.Collections.Generic;
using IndieYP;
using LocalyticsUnity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VR;
using Xunit;

/// <summary>Language, view time, first-time tips, how-to windows, terms and web.</summary>
public class MenuOptionTests
{
    /// <summary>A device language the code does not list (the stand-in names only four).</summary>
    const SystemLanguage Unlisted = (SystemLanguage)99;

    /// <summary>A UI object (RectTransform) with the given components, under parent.</summary>
    static GameObject Ui(string name, Transform parent = null, params Type[] types)
    {
        // RectTransform is added before parenting so the object is already a UI object when it
        // joins the parent. SetParent with false keeps local values rather than world ones. A null
        // parent leaves the object at the scene root, and the extra components are added last, in
        // the order given.
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type type in types) go.AddComponent(type);
        return go;
    }

    static UIFader InactiveFader(Transform parent)
    {
        // The fader object is switched off so a test can prove that the button under test turns it
        // back on before it starts fading.
        var fader = Ui("Fader", parent, typeof(Image)).AddComponent<UIFader>();
        fader.gameObject.SetActive(false);
        return fader;
    }

    // ---- Language ----

    static (LanguageOptionButton option, Button jp, Button eg, Text lookUp) LayOutLanguageMenu(GameDefine.Languages language)
    {
        // Boot and a frame in the main-menu scene come first, so the message and menu tables exist
        // before any component below reads them.
        Host.Reset();
        Host.Boot();
        Utility.ChangeScene(SceneTypes.MainMenu);
        Host.Step();
        var jp = Ui("ButtonJp", null, typeof(Button), typeof(Image)).GetComponent<Button>();
        var eg = Ui("ButtonEg", null, typeof(Button), typeof(Image)).GetComponent<Button>();
        // The two buttons are the ones whose Image colours mark the language in use: the current
        // one shows its disabled colour.
        var menu = Ui("LanguageMenu").AddComponent<LanguageMenu>().Set("m_buttonJp", jp).Set("m_buttonEg", eg);
        var lookUp = Ui("LookUp", null, typeof(Text));
        // The reload finds message texts by this tag and then by their UIMessageText component.
        lookUp.tag = "UIMessageText";
        lookUp.AddComponent<UIMessageText>().Set("m_messageType", MessageDataTable.MessageType.LookUp);
        // A tagged object without UIMessageText is passed over.
        var howTo = Ui("HowTo", null, typeof(Text));
        howTo.tag = "UIMessageText";
        howTo.AddComponent<UIMainMenuText>().Set("m_messageType", MenuTextTable.MessageType.HowTo);
        var option = Ui("Option").AddComponent<LanguageOptionButton>().Set("m_language", language).Set("m_languageMenu", menu);
        // One frame lets the components start, which fills the LookUp text with the current
        // language's message before the caller reads it.
        Host.Step();
        return (option, jp, eg, lookUp.GetComponent<Text>());
    }

    [Theory]
    [InlineData(GameDefine.Languages.Japanese, "周りを見て道を覚えよう！", "遊び方")]
    [InlineData(GameDefine.Languages.French, "Regardez autour et retenez le chemin !", "Comment jouer")]
    public void LanguageOptionReloadsTablesAndTaggedMessageTexts(GameDefine.Languages language, string lookUp, string howTo)
    {
        // A fresh boot starts in English, so the English button starts marked disabled and the
        // Japanese one normal.
        var (option, jp, eg, text) = LayOutLanguageMenu(language);
        Assert.Equal("Look around and remember the way!", text.text);
        Assert.Equal(eg.colors.disabledColor, eg.GetComponent<Image>().color);
        Assert.Equal(jp.colors.normalColor, jp.GetComponent<Image>().color);

        // The click stores the language, reloads the message and menu tables and rewrites every
        // tagged message text.
        option.OnClick();

        Assert.Equal(language, GameData.Instance.LocalData.Language);
        Assert.Equal(lookUp, text.text);
        Assert.Equal(howTo, TableManager.Instance.MenuTextTable.GetMessage((int)MenuTextTable.MessageType.HowTo));
        // Every language but Japanese is marked on the English button.
        bool isJp = language == GameDefine.Languages.Japanese;
        Assert.Equal(isJp ? jp.colors.disabledColor : jp.colors.normalColor, jp.GetComponent<Image>().color);
        Assert.Equal(isJp ? eg.colors.normalColor : eg.colors.disabledColor, eg.GetComponent<Image>().color);
        // One more frame lets any work queued by the reload run before errors are checked.
        Host.Step();
        Host.AssertNoErrors();
    }

    [Fact]
    public void SelectingTheLanguageInUseReloadsNothing()
    {
        var (option, jp, eg, text) = LayOutLanguageMenu(GameDefine.Languages.English);
        // The text is overwritten so a reload would show: a reload would write the English message
        // back over it.
        text.text = "stale";
        option.OnClick();
        Assert.Equal("stale", text.text);
        Assert.Equal(eg.colors.disabledColor, eg.GetComponent<Image>().color);
        Host.AssertNoErrors();
    }

    [Theory]
    [InlineData(SystemLanguage.German, GameDefine.Languages.German, "Schau dich um und merke dir den Weg!")]
    [InlineData(Unlisted, GameDefine.Languages.English, "Look around and remember the way!")]
    public void DeviceLanguagePicksTheTablesAndAnUnlistedOneFallsBackToEnglish(SystemLanguage device, GameDefine.Languages expected, string lookUp)
    {
        Host.Reset();
        // The device language is set between Reset and Boot, because Boot picks the stored
        // language from it when it makes fresh local data.
        Application.systemLanguage = device;
        Host.Boot();
        Assert.Equal(expected, GameData.Instance.LocalData.Language);
        Assert.Equal(lookUp, TableManager.Instance.MessageTable.GetMessage(MessageDataTable.MessageType.LookUp));
        // Only Japanese has its own voices.
        Assert.Equal(PathDefine.VOICE_EG, Utility.GetVoicePath());
        Host.AssertNoErrors();
    }

    // ---- View-time setting ----

    static MenuTimeSetting LayOutTimeSetting(float stored, out Text text, out RectTransform arrow)
    {
        Host.Reset();
        // Cleared here so the event list holds only what this window tags.
        Localytics.TaggedEvents.Clear();
        // The stored duration is set before the window's first frame, since the window reads it
        // when it starts.
        Host.Boot().LocalData.ConfigViewDuration = stored;
        var bar = Ui("Bar").GetComponent<RectTransform>();
        bar.sizeDelta = new Vector2(300, 20);
        arrow = Ui("Arrow").GetComponent<RectTransform>();
        text = Ui("TimeText", null, typeof(Text)).GetComponent<Text>();
        // -1 in the list is the no-limit entry, shown with the no-limit text instead of a number.
        var setting = Ui("TimeConfigWindow").AddComponent<MenuTimeSetting>()
            .Set("m_durationList", new List<int> { 10, 30, 60, -1 }).Set("m_bar", bar)
            .Set("m_timeText", text).Set("m_arrow", arrow).Set("m_noLimitText", "∞");
        // The first frame places the arrow and the text from the stored value.
        Host.Step();
        return setting;
    }

    [Fact]
    public void TimeSettingMovesArrowAndTextAndTagsOneEventOnlyOnAChange()
    {
        // 60 is index 2 of four, so x = -150 + 2 × 100 = 50.
        var setting = LayOutTimeSetting(60, out Text text, out RectTransform arrow);
        // Four points spread over the 300-wide bar centred at 0: -150, -50, 50, 150.
        Assert.Equal(50f, arrow.localPosition.x);
        Assert.Equal("60", text.text);

        // Confirming an unchanged value stores nothing new and tags no event.
        setting.OnSelectOk();
        Assert.Empty(Localytics.TaggedEvents);
        Assert.Equal(60f, GameData.Instance.LocalData.ConfigViewDuration);

        // Next moves from index 2 to index 3, the -1 entry, so the arrow sits at 150 and the text
        // reads the no-limit text.
        setting.OnNext();
        Assert.Equal(150f, arrow.localPosition.x);
        Assert.Equal("∞", text.text);
        // Two steps back from index 3 reach index 1, which is 30 at x = -50.
        setting.OnBack();
        setting.OnBack();
        Assert.Equal(-50f, arrow.localPosition.x);
        Assert.Equal("30", text.text);
        setting.OnSelectOk();
        Assert.Equal(30f, GameData.Instance.LocalData.ConfigViewDuration);
        // Each event is named "TimeSetting" followed by the stored value.
        Assert.Equal(new[] { "TimeSetting 30" }, Localytics.TaggedEvents);
        // Compared with the value last stored, not the one the window opened with.
        setting.OnSelectOk();
        // Next moves 30 to 60, which differs from the stored 30, so this confirm tags a second
        // event.
        setting.OnNext();
        setting.OnSelectOk();
        Assert.Equal(60f, GameData.Instance.LocalData.ConfigViewDuration);
        Assert.Equal(new[] { "TimeSetting 30", "TimeSetting 60" }, Localytics.TaggedEvents);
        Host.AssertNoErrors();
    }

    [Fact]
    public void TimeSettingStopsAtBothEndsAndSelectsNoLimit()
    {
        // A stored -1 opens at the last index, and Next at the last index leaves the arrow at 150.
        var setting = LayOutTimeSetting(-1, out Text text, out RectTransform arrow);
        Assert.Equal("∞", text.text);
        setting.OnNext();
        Assert.Equal(150f, arrow.localPosition.x);
        // Five steps back from index 3 pass index 0 and stay there, at x = -150.
        for (int i = 0; i < 5; ++i) setting.OnBack();
        Assert.Equal(-150f, arrow.localPosition.x);
        Assert.Equal("10", text.text);
        // Five steps forward from index 0 stop at index 3 in the same way.
        for (int i = 0; i < 5; ++i) setting.OnNext();
        Assert.Equal(150f, arrow.localPosition.x);
        Host.AssertNoErrors();
    }

    [Fact]
    public void StoredTimeNotInTheListStartsAtTheFirstEntry()
    {
        // 45 is not in the list, so the window opens at index 0; confirming then stores 10 and
        // tags it, since 10 differs from the stored 45.
        var setting = LayOutTimeSetting(45, out Text text, out RectTransform arrow);
        Assert.Equal(-150f, arrow.localPosition.x);
        Assert.Equal("10", text.text);
        setting.OnSelectOk();
        Assert.Equal(10f, GameData.Instance.LocalData.ConfigViewDuration);
        Assert.Equal(new[] { "TimeSetting 10" }, Localytics.TaggedEvents);
    }

    [Fact]
    public void TimeSettingButtonsStoreTheirTimeAndOnlyTheChosenOneIsDisabled()
    {
        Host.Reset();
        Host.Boot();
        var root = Ui("TimeButtons").AddComponent<TimeButtonRoot>();
        var buttons = new List<TimeSettingButton>();
        foreach (int duration in new[] { 30, 60, -1 })
        {
            // Each button has a child label, which the button fills from its duration.
            var go = Ui("Time" + duration, root.transform, typeof(Button));
            Ui("Label", go.transform, typeof(Text));
            // Only the -1 button is marked unlimited, and it shows the unlimited text in place of
            // a number.
            buttons.Add(go.AddComponent<TimeSettingButton>().Set("m_duration", duration)
                .Set("m_isUnlimited", duration == -1).Set("m_unlimitedText", "∞"));
        }
        Host.Step();
        // Reads every button's interactable flag, in the order the buttons were made.
        Func<List<bool>> interactable = () => buttons.ConvertAll(b => b.GetComponent<Button>().interactable);
        Assert.Equal(new[] { "30", "60", "∞" }, buttons.ConvertAll(b => b.GetComponentInChildren<Text>().text));
        // The unlimited label is set to font size 28.
        Assert.Equal(28, buttons[2].GetComponentInChildren<Text>().fontSize);
        // After boot the stored duration is 60, so only the 60 button is disabled.
        Assert.Equal(new[] { true, false, true }, interactable());

        // A click stores that button's duration, disables it and re-enables the one chosen before.
        buttons[2].OnClick();
        Assert.Equal(-1f, GameData.Instance.LocalData.ConfigViewDuration);
        Assert.Equal(new[] { true, true, false }, interactable());
        buttons[0].OnClick();
        Assert.Equal(30f, GameData.Instance.LocalData.ConfigViewDuration);
        Assert.Equal(new[] { false, true, true }, interactable());
        Host.AssertNoErrors();
    }

    // ---- First-time tips ----

    [Fact]
    public void FirstTimeTipsWindowComesAfterTheFadeAndClosingItSavesTheFlag()
    {
        // scratch: true starts with no saved data, so the first-time flag is still set.
        Host.Reset(scratch: true);
        Assert.True(Host.Boot().SystemData.IsFirstTime);
        Utility.ChangeScene(SceneTypes.MainMenu);
        Host.Step();
        var canvas = Ui("Canvas");
        var menuPanel = Ui("MenuPanel", canvas.transform);
        var tutorial = Ui("TutorialButton", menuPanel.transform).GetComponent<RectTransform>();
        var windows = Ui("Windows", canvas.transform);
        var fader = Ui("Fader", canvas.transform, typeof(Image)).AddComponent<UIFader>();
        // The window is made from this prefab under the spawn target, and the tutorial button is
        // moved into it.
        var prefab = Host.Prefab("FirstTimeTipsWindow", typeof(RectTransform), typeof(Image), typeof(FirstTimeTipsWindow), typeof(UIImageEntryAnimation));
        prefab.GetComponent<FirstTimeTipsWindow>().Set("m_closeDuration", 0.3f);
        Ui("Message", prefab.transform, typeof(Text));
        canvas.AddComponent<MainMenu>().Set("m_firstTimeTipsWindowPrefab", prefab.transform)
            .Set("m_windowSpawnTarget", windows.transform).Set("m_fader", fader).Set("m_tutorialButton", tutorial);
        // The scene's entry fade.
        fader.StartFade(ColorDefine.BLACK, ColorDefine.TRANSPARENT_BLACK);

        // After 30 frames the entry fade is still running and no window exists yet: the window
        // waits for the fade to end.
        Host.Step(30);
        Assert.Equal(0, windows.transform.childCount);
        Host.StepUntil(() => windows.transform.childCount == 1);
        Assert.False(fader.IsFading);
        var window = windows.transform.GetChild(0).GetComponent<FirstTimeTipsWindow>();
        // While the window is open the tutorial button is parented to it.
        Assert.Same(window.transform, tutorial.parent);

        // The window's close button: the window fades, hands the tutorial button back, and goes.
        var entry = window.GetComponent<UIImageEntryAnimation>();
        // The entry animation must finish before the close is started.
        Host.StepUntil(() => entry.IsTweenEnd);
        window.Close();
        entry.StartClose();
        // Unity's == treats a destroyed object as null, which is how the window's removal is
        // detected.
        Host.StepUntil(() => window == null);
        // On close the tutorial button is handed back to the menu panel.
        Assert.Same(menuPanel.transform, tutorial.parent);
        // Leaving the menu lets go of its texts.
        Assert.NotNull(TableManager.Instance.MenuTextTable);
        Utility.ChangeScene(SceneTypes.Game);
        Host.Step();
        Assert.Null(TableManager.Instance.MenuTextTable);
        Host.AssertNoErrors();

        // The save path is put back after Reset, so the second Boot reads the flag saved when the
        // window closed.
        string saved = Application.persistentDataPath;
        Host.Reset();
        Application.persistentDataPath = saved;
        Assert.False(Host.Boot().SystemData.IsFirstTime);
    }

    // ---- How-to and menu windows ----

    [Fact]
    public void HowToArrowsTurnPagesOneToThreeWithTheirButtons()
    {
        Host.Reset();
        var image = Ui("HowToImage", null, typeof(Image)).GetComponent<Image>();
        var title = Ui("PageTitle", null, typeof(Text)).GetComponent<Text>();
        var next = Ui("Next", null, typeof(Button)).GetComponent<Button>();
        var previous = Ui("Previous", null, typeof(Button)).GetComponent<Button>();
        var mainMenu = Ui("MainMenuButton");
        // Three sprites, one per page, set in order on the arrow component.
        var pages = new[] { new Sprite(), new Sprite(), new Sprite() };
        Ui("HowTo").AddComponent<HowToArrowButton>().Set("m_oHowToImage", image).Set("m_oPageTitleText", title)
            .Set("m_ButtonNext", next).Set("m_ButtonMainMenu", mainMenu).Set("m_ButtonPrevious", previous)
            .Set("m_HowToImageOne", pages[0]).Set("m_HowToImageTwo", pages[1]).Set("m_HowToImageThree", pages[2]);
        Host.Step();
        // Page 1 starts with Previous and the main-menu button hidden.
        Assert.False(previous.gameObject.activeSelf);
        Assert.False(mainMenu.activeSelf);

        // Page is zero-based and the title shows page + 1 of 3, so page 1 reads "2/3".
        Action<Button, int, bool, bool, bool> click = (button, page, hasPrevious, hasNext, hasMainMenu) =>
        {
            button.onClick.Invoke();
            Assert.Equal((page + 1) + "/3", title.text);
            Assert.Same(pages[page], image.sprite);
            Assert.Equal(new[] { hasPrevious, hasNext, hasMainMenu }, new[] { previous.gameObject.activeSelf, next.gameObject.activeSelf, mainMenu.activeSelf });
        };
        click(next, 1, true, true, false);
        // On the last page Next is hidden and the main-menu button shows in its place.
        click(next, 2, true, false, true);
        click(previous, 1, true, true, false);
        click(previous, 0, false, true, false);
        Host.AssertNoErrors();
    }

    [Fact]
    public void HowToButtonsFadeAndLoadTheirScene()
    {
        Host.Reset();
        Host.Boot();
        Localytics.TaggedScreens.Clear();
        // ChangeSceneButton finds the fader as the second child of its great-grandparent.
        var canvas = Ui("Canvas");
        // Canvas → Panel → Group → HowTo makes Canvas the great-grandparent, and the fader, made
        // next, is its second child after Panel.
        var group = Ui("Group", Ui("Panel", canvas.transform).transform);
        var fader = InactiveFader(canvas.transform);
        var go = Ui("HowTo", group.transform);
        // The button type is fetched by its full name from the assembly that holds
        // ChangeSceneButton and used through that base type.
        var button = (ChangeSceneButton)go.AddComponent(typeof(ChangeSceneButton).Assembly.GetType("Assets.Scripts.Game.MainMenu.HowToPlayButton"));
        // The how-to scene, as set on the button.
        button.Set("m_sceneToLoad", SceneTypes.LoadGame);
        Host.Step();

        // The click turns the fader on, starts the fade and tags the tutorial screen.
        button.OnClick();
        Assert.True(fader.gameObject.activeSelf);
        Assert.True(fader.IsFading);
        Assert.Contains("Tutorial Screen", Localytics.TaggedScreens);
        // No scene loads while the fade runs; the load waits for the fade to end, within 20 more
        // frames.
        Host.Step(30);
        Assert.Empty(Host.LoadedScenes);
        Host.StepUntil(() => Host.LoadedScenes.Count > 0, 20);
        Assert.Equal(new[] { (int)SceneTypes.LoadGame }, Host.LoadedScenes);
        Host.AssertNoErrors();
    }

    [Fact]
    public void ModeDescriptionWindowIsMadeUnderItsTargetAndClosedByFading()
    {
        Host.Reset();
        var target = Ui("Windows").GetComponent<RectTransform>();
        var prefab = Host.Prefab("Description", typeof(Image), typeof(UIMenuWindowBase));
        prefab.GetComponent<Image>().color = new Color(0.2f, 0.4f, 0.6f, 1f);
        prefab.GetComponent<UIMenuWindowBase>().Set("m_closeDuration", 0.5f);
        // The prefab's offset and colour show what spawning keeps: the colour stays, the position
        // is reset to zero.
        prefab.transform.localPosition = new Vector3(30, 40, 0);
        var button = Ui("ModeButton").AddComponent<ModeDescriptionButton>().Set("m_objectPrefab", prefab).Set("m_spawnTarget", target);

        button.OnClick();
        Assert.Equal(1, target.childCount);
        var window = target.GetChild(0).GetComponent<UIMenuWindowBase>();
        Assert.Equal("Description(Clone)", window.name);
        Assert.Equal(Vector3.zero, window.transform.localPosition);
        Host.Step();

        // Close fades the Image alpha over the 0.5 close duration: partway after 15 frames, and
        // fully 0 after 31, with the RGB untouched.
        window.Close();
        var image = window.GetComponent<Image>();
        Host.Step(15);
        Assert.InRange(image.color.a, 0.1f, 0.9f);
        Host.Step(16);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0f), image.color);

        // A close button hides its window outright.
        Ui("Close").AddComponent<UICloseWindowButton>().Set("m_target", window.gameObject).OnClock();
        Assert.False(window.gameObject.activeSelf);
        Host.AssertNoErrors();
    }

    [Fact]
    public void ModeDescriptionButtonWithoutAPrefabLogsAndMakesNothing()
    {
        Host.Reset();
        var target = Ui("Windows").GetComponent<RectTransform>();
        // With no prefab the button logs an error and spawns nothing under the target.
        Ui("ModeButton").AddComponent<ModeDescriptionButton>().Set("m_spawnTarget", target).OnClick();
        Assert.Equal(0, target.childCount);
        Assert.Contains(Host.Errors, e => e.StartsWith("prefab or Spawn target on mode button is NULL!"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void MenuDeciderMakesTheVrOrUiMenuOnceAndRemovesItself(bool vr)
    {
        Host.Reset();
        // VR is turned back off in finally so the setting cannot leak into later tests.
        VRSettings.enabled = vr;
        try
        {
            // The gyro starts on so the UI branch can be seen switching it off.
            Input.gyro.enabled = true;
            var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            var hud = new GameObject("StereoHud");
            hud.transform.SetParent(camera.transform, false);
            // The HUD under the main camera starts inactive; only the VR branch turns it on.
            hud.SetActive(false);
            var decider = Host.Make<MenuDecider>("MenuRoot", d => d.Set("m_3DMenuPrefab", Host.Prefab("3DMenu")).Set("m_UIMenuPrefab", Host.Prefab("UIMenu")));
            Transform root = decider.transform;
            // One frame lets the decider make its menu and destroy itself.
            Host.Step();

            Assert.True(decider == null);
            Assert.Equal(1, root.childCount);
            Transform menu = root.GetChild(0);
            Assert.Equal(vr ? "3DMenu(Clone)" : "UIMenu(Clone)", menu.name);
            // The menu is placed under the decider's object with zero local position and unit
            // scale.
            Assert.Equal(Vector3.zero, menu.localPosition);
            Assert.Equal(Vector3.one, menu.localScale);
            Assert.Equal(vr, hud.activeSelf);
            Assert.Equal(!vr, Input.gyro.enabled);
            Host.AssertNoErrors();
        }
        finally
        {
            VRSettings.enabled = false;
        }
    }

    // ---- Terms, privacy, web ----

    [Theory]
    [InlineData(typeof(TermsButton), SceneTypes.Terms)]
    [InlineData(typeof(PrivacyButton), SceneTypes.Privacy)]
    public void TermsAndPrivacyButtonsCloseTheConfigWindowFadeAndLoadTheirScene(Type type, SceneTypes scene)
    {
        Host.Reset();
        // A returning player: no first-time window.
        Host.Boot().SystemData.DisableFirstTimeFlag();
        var canvas = Ui("MenuUI");
        // The canvas is tagged MenuUI and holds the MainMenu whose fader the link button starts.
        canvas.tag = "MenuUI";
        var fader = InactiveFader(canvas.transform);
        canvas.AddComponent<MainMenu>().Set("m_fader", fader);
        var prefab = Host.Prefab("TimeConfigWindow");
        // The link button sits as the first child of the config window prefab.
        Ui("Link", prefab.transform, typeof(Button)).AddComponent(type);
        var config = Ui("ConfigButton", canvas.transform).AddComponent<ModeDescriptionButton>()
            .Set("m_objectPrefab", prefab).Set("m_spawnTarget", canvas.GetComponent<RectTransform>());
        Host.Step();
        config.OnClick();
        Host.Step();

        GameObject window = GameObject.Find("TimeConfigWindow(Clone)");
        // The button type is only known from the test data, so OnClick is called by name.
        window.transform.GetChild(0).GetComponent(type).Call("OnClick");
        // The click hides the config window before the fade starts.
        Assert.False(window.activeSelf);
        Assert.True(fader.gameObject.activeSelf);
        Assert.True(fader.IsFading);
        // The scene loads only once the fade ends, within 60 frames.
        Host.StepUntil(() => Host.LoadedScenes.Count > 0, 60);
        Assert.Equal(new[] { (int)scene }, Host.LoadedScenes);
        Host.AssertNoErrors();
    }

    [Fact]
    public void WebViewLoadsThePageAndItsCloseFadesBackToTheMainMenu()
    {
        Host.Reset();
        Host.Boot();
        var fader = InactiveFader(null);
        var web = Ui("WebView").AddComponent<UniWebView>();
        var terms = Ui("Terms").AddComponent<TermsScript>();
        // The page name is given without a path; the script loads it from the Android asset folder
        // on its first frame.
        terms.webViewObject = web;
        terms.fader = fader;
        terms.pageToLoad = "terms.html";
        Host.Step();
        Assert.Equal("file:///android_asset/terms.html", web.Url);

        // The view stays open until the fade has changed the scene.
        Assert.False(web.RequestClose());
        Assert.True(fader.gameObject.activeSelf);
        Assert.True(fader.IsFading);
        Host.StepUntil(() => Host.LoadedScenes.Count > 0, 60);
        Assert.Equal(new[] { (int)SceneTypes.MainMenu }, Host.LoadedScenes);
        Host.AssertNoErrors();
    }

    [Fact]
    public void PdfAndWebButtonsAskTheirStandIns()
    {
        Host.Reset();
        var go = Ui("Links");
        // Both link components sit on one object and work on their own.
        var pdf = go.AddComponent<OpenTermsPdf>();
        var web = go.AddComponent<OpenWebButton>().Set("m_url", "https://example.com/terms");
        Host.Step();
        pdf.loadTermPdf();
        // The PDF reader records the name of the last document it was asked to open.
        Assert.Equal("user_agreement", PDFReader.LastOpenedDocument);
        pdf.loadPrivacyPdf();
        Assert.Equal("privacy_policy", PDFReader.LastOpenedDocument);
        web.OnClick();
        // The host log records the address the button asked the platform to open.
        Assert.Contains("Application.OpenURL: https://example.com/terms", Host.Logs);
        Host.AssertNoErrors();
    }
}
