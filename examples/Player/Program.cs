// The start: does the engine's part for the boot scene, as the Unity player would, and nothing more.
// Run it from src/ (the Unity project folder): cd src && dotnet run --project ../examples/Player
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static int Main(string[] args)
    {
        bool benchmark = Array.IndexOf(args, "--benchmark") >= 0;
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + (SceneTypes)scene.buildIndex);

        // Boot scene: GameData with LocalData, LevelData and FileIOManager on one object, a
        // SoundManager and GameBoot.
        var data = new GameObject("GameData");
        data.SetActive(false);
        data.AddComponent<GameData>();
        var local = data.AddComponent<LocalData>();
        var level = data.AddComponent<LevelData>();
        data.AddComponent<FileIOManager>();
        local.IsBenchmarkMode = benchmark;
        level.MapSizes = new List<Point> { new Point(3, 3), new Point(4, 4), new Point(5, 5) };
        level.ItemSpawnRate = new List<int> { 50, 50, 50 };
        level.LocatorRemoveRate = new List<int> { 0, 10, 20 };
        data.SetActive(true);

        new GameObject("SoundManager").AddComponent<SoundManager>();
        var boot = new GameObject("GameBoot");
        boot.SetActive(false);
        boot.AddComponent<GameBoot>();
        typeof(GameBoot).GetField("m_waitFrames", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(boot.GetComponent<GameBoot>(), 3);
        boot.SetActive(true);

        for (int frame = 0; frame < 10 && SceneManager.GetActiveScene().buildIndex == (int)SceneTypes.Boot; ++frame)
        {
            Engine.Step(1.0f / 60.0f);
        }
        Console.WriteLine("language: " + local.Language + ", auto mode: " + local.IsAutoMode);
        return SceneManager.GetActiveScene().buildIndex == (int)SceneTypes.Boot ? 1 : 0;
    }
}
