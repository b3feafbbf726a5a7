/*
 * Tips window. When it is destroyed it clears the first-time flag and saves system data, but only
 * if the game data singleton still has an instance. When it finishes closing, it moves its second
 * child under the sibling just before its parent.
 */
using UnityEngine;

public class FirstTimeTipsWindow : UIMenuWindowBase
{
    void OnDestroy()
    {
        if(SingletonMonoBehaviour<GameData>.HasInstance)
        {
            SingletonMonoBehaviour<GameData>.Instance.SystemData.DisableFirstTimeFlag();
            SingletonMonoBehaviour<GameData>.Instance.SaveSystemData();
        }
    }

    protected override void OnCloseEnd()
    {
        RectTransform window = GetComponent<RectTransform>();

        Transform box = window.GetChild(1);
        Transform windowParent = window.parent;
        Transform receiver = windowParent.parent.GetChild(windowParent.GetSiblingIndex() - 1);

        // Passing true keeps the box at its current world position while it changes parent.
        box.SetParent(receiver, true);
    }
}
