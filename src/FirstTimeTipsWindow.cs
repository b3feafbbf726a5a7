using UnityEngine;

public class FirstTimeTipsWindow : UIMenuWindowBase
{
    void OnDestroy()
    {
        // Checked so nothing writes to GameData if it was already destroyed during shutdown.
        if(SingletonMonoBehaviour<GameData>.HasInstance)
        {
            SingletonMonoBehaviour<GameData>.Instance.SystemData.EnableFirstTimeFlag();
            SingletonMonoBehaviour<GameData>.Instance.SaveSystemData();
        }
    }

    protected override void OnCloseEnd()
    {
        RectTransform parent = GetComponent<RectTransform>();

        Transform box = parent.GetChild(1);
        Transform prevParent = parent.parent;
        // The box moves under the sibling just before this window's parent; the parent must not be
        // first among its siblings.
        Transform receiver = prevParent.parent.GetChild(prevParent.GetSiblingIndex() - 1);

        box.SetParent(receiver, true);
    }
}
