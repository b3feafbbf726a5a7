/*
 * Holds the per-round level settings as parallel lists indexed by round, takes the round count
 * from MapSizes, and loads a LevelSettingTable on Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelData : MonoBehaviour
{
    // 問題の大きさ
    public List<Point> MapSizes;

    // アイテム出現倍率 [%]
    public List<int> ItemSpawnRate;

    // Locator削除割合 [%]
    public List<int> LocatorRemoveRate;

    public LevelSettingTable SettingTable { get; private set; }

    public int RoundCount
    {
        get { return MapSizes.Count; }
    }

    private void Start()
    {
        SettingTable = new LevelSettingTable();
        SettingTable.Load();
    }
}
