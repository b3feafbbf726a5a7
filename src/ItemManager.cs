/*
 * Chooses the item prefab for each ItemCreator slot, either replaying a choice from ItemRecorder
 * or drawing a new one at random. New draws use a stock bag that holds each ItemTypes value once.
 * A draw removes its type, and an empty bag is refilled, so every type comes up before any
 * repeats. Draws also avoid a type the room already holds, and the type just spawned right after a
 * refill. Positions in m_itemList are treated as ItemTypes values throughout, so the list order
 * must match the enum.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ItemManager : SingletonMonoBehaviour<ItemManager> {
    [System.Serializable]
    public class ItemData {
        public GameObject Prefab;
        public int Count;
    }

    /// <summary>
    /// Count is a per-prefab budget. SetupItemCount sets each to 9999 at start, and stock-checked
    /// draws lower it.
    /// </summary>
    public List<ItemData>  m_itemList;
    private List<Item.ItemTypes> m_currentStock;

    /// <summary>
    /// Starts as Max so that the first draw cannot match it.
    /// </summary>
    Item.ItemTypes m_lastItemSpawned;
    #region Private Variables
    ItemRecorder m_recorder;

    #endregion

    #region Unity Callbacks

    void Start() {
        m_recorder = GetComponent<ItemRecorder>();

        m_currentStock = new List<Item.ItemTypes>();
        m_lastItemSpawned = Item.ItemTypes.Max;

        ResetStock();
        SetupItemCount();
    }


    void ResetStock() {
        m_currentStock.Clear();

        for (int index = 0; index < (int)Item.ItemTypes.Max; index++) {
            m_currentStock.Add((Item.ItemTypes)index);
        }
    }

    void SetupItemCount() {
        int count = 9999;

        int countTypes = m_itemList.Count;
        for (int index = 0; index < countTypes; index++) {
            m_itemList[index].Count = count;
        }
    }

    #endregion

    #region Public Functions

    public GameObject GrabItemPrefab(ItemCreator itemCreator, int index) {
        // Playback replays recorded indices; otherwise a new choice is made, and it is recorded
        // when recording is on.
        if (SingletonMonoBehaviour<GameData>.Instance.LocalData.IsPlaybackObject) {
            return GetRecordedItem(itemCreator, index);
        }
        else {
            return GetNextItem(itemCreator, index);
        }
    }

    #endregion

    #region Private Functions

    GameObject GetRecordedItem(ItemCreator creator, int itemListIndex) {
        int index = GetComponent<ItemRecorder>().GetItemIndexFromRecord(creator, itemListIndex);

        // A missing or out-of-range record is logged and yields a null prefab.
        if (index < 0 || index >= m_itemList.Count) {
            Debug.LogError("ERROR - error in finding recorded item");
            return null;
        }

        return m_itemList[index].Prefab;
    }

    GameObject GetNextItem(ItemCreator creator, int itemListIndex) {

        int index = 0;
        // While any budget remains, draws honour the stock. Once every Count reaches zero, stock
        // is ignored and only the room check and the repeat check apply.
        if( HasSpawnableItem ) {
            index = SelectPrefab(creator);
        }
        else {
            index = GetRandomPrefabIndex(creator);
        }

        RecordItem(index, creator, itemListIndex);
        creator.Room.AddItemTypeToList((Item.ItemTypes)index);
        return m_itemList[index].Prefab;
    }

    int GetRandomPrefabIndex(ItemCreator creator) {
        return SelectPrefab(creator, false);
    }

    GameObject GetRandomPrefab() {
        return m_itemList[RandomIndex].Prefab;
    }

    /// <summary>
    /// Repeats random draws until one passes every enabled check, then takes that type out of the
    /// stock.
    /// </summary>
    int SelectPrefab(ItemCreator creator, bool isCheckStock = true, bool isCheckExisting = true) {
        int index = -1;

        while (index < 0) {
            int itemType = RandomIndex;
            Item.ItemTypes newItemType = (Item.ItemTypes)itemType;

            // Stock is full only right after a refill, so this rule stops the last type of one
            // cycle from being the first of the next. For example, with four types, drawing the
            // last Statue empties the stock and it refills to four; a Statue draw is then
            // rejected.
            if (m_currentStock.Count >= (int)Item.ItemTypes.Max && newItemType == m_lastItemSpawned) {
                Debug.Log("Stock is full AND spawn type is same as previous, item type = " + m_itemList[itemType].Prefab.name);
                continue;
            }

            if (isCheckStock && !m_currentStock.Contains(newItemType) ) {
                Debug.Log ( "Run out of item! : Item = " + m_itemList[itemType].Prefab.name );
                continue;
            }
            
            // A type the room already holds is allowed only when no other choice remains.
            if (isCheckExisting && creator.Room.IsItemInList((Item.ItemTypes)itemType)) {
                
                if (!IsOnlyPossibleItem(itemType, creator.Room)) {
                    Debug.Log("Already has item! : Item = " + m_itemList[itemType].Prefab.name);
                    continue;
                }
                else {
                    Debug.Log("Already has item but is the only possible item : Item = " + m_itemList[itemType].Prefab.name);
                }
            }


            if (isCheckStock) {
                m_itemList[itemType].Count--;
                m_currentStock.Remove(newItemType);
                // The bag is refilled at once so that the next draw always has stock.
                if (m_currentStock.Count <= 0) {
                    ResetStock();
                }
            }

            index = itemType;
            m_lastItemSpawned = (Item.ItemTypes)index;
        }

        return index;
    }

    /// <summary>
    /// Returns true when every stocked type is either already in the room or is the type spawned
    /// last; in that case a duplicate is let through.
    /// </summary>
    bool IsOnlyPossibleItem(int itemIndex, Room room) {

        // The type spawned last is left out, since it cannot be picked again while the stock is full.
        int count = m_currentStock.Count;
        for (int index = 0; index < count; index++) {
            if (!room.IsItemInList(m_currentStock[index]) && m_currentStock[index] != m_lastItemSpawned)
                return false;
        }

        return true;
    }

    void RecordItem(int itemType, ItemCreator creator, int itemListIndex) {
        if (!SingletonMonoBehaviour<GameData>.Instance.LocalData.IsRecordObject) return;

        m_recorder.RecordItem(itemType, creator, itemListIndex);
    }

    /// <summary>
    /// Ranges over m_itemList positions, 0 to Count - 1.
    /// </summary>
    int RandomIndex {
        get {
            return Random.Range(0, m_itemList.Count);
        }
    }

    /// <summary>
    /// True while at least one prefab still has a positive Count.
    /// </summary>
    public bool HasSpawnableItem {
        get {
            int count = m_itemList.Count;
            for (int index = 0; index < count; index++) {
                if (m_itemList[index].Count > 0) {
                    return true;
                }
            }
            return false;
        }
    }


    #endregion
}
