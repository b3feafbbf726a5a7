/*
 * Resets the game data and then saves it, so the reset persists.
 */
using UnityEngine;

public class SaveDataInitializer : MonoBehaviour {
    public void OnClick()
    {
        GameData.Instance.ResetData();
        GameData.Instance.Save();
        Debug.Log("Save Data Reset was Called");
    }
}
