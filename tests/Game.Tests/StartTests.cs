/*
 * Tests the boot start-up: each test resets the host, sets the system language and benchmark flag,
 * then creates GameBoot with a three-frame wait. Tests step frames and check the save folder, the
 * chosen language, the message table and which scene loads.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The start, as examples/Player lays out the boot scene.</summary>
public class StartTests
{
    static GameBoot LayOutBoot(bool benchmark, SystemLanguage language)
    {
        Host.Reset();
        Application.systemLanguage = language;
        var data = Host.Boot();
        data.LocalData.IsBenchmarkMode = benchmark;
        // A wait of 3 frames means no scene should load before the fourth step.
        return Host.Make<GameBoot>("GameBoot", boot => boot.Set("m_waitFrames", 3));
    }

    [Fact]
    public void BootMakesTheSaveFolderLoadsTablesAndLoadsTitleAfterTheWaitFrames()
    {
        LayOutBoot(false, SystemLanguage.Japanese);
        Assert.True(Directory.Exists(Path.Combine(Application.persistentDataPath, "Save")));
        Assert.Equal(GameDefine.Languages.Japanese, GameData.Instance.LocalData.Language);
        Assert.Equal("周りを見て道を覚えよう！", TableManager.Instance.MessageTable.GetMessage(MessageDataTable.MessageType.LookUp));

        // Three steps only use up the wait, so nothing loads yet; the fourth step loads Title.
        Host.Step(3);
        Assert.Empty(Host.LoadedScenes);
        Host.Step();
        Assert.Equal(new[] { (int)SceneTypes.Title }, Host.LoadedScenes);
        Host.AssertNoErrors();
    }

    [Fact]
    public void BenchmarkModeTurnsAutoModeOnAndLoadsTheRandomScene()
    {
        LayOutBoot(true, SystemLanguage.English);
        // Four steps, one past the wait, as in the first test.
        Host.Step(4);
        Assert.True(GameData.Instance.LocalData.IsAutoMode);
        Assert.Equal((int)SceneTypes.Random, SceneManager.GetActiveScene().buildIndex);
    }
}
