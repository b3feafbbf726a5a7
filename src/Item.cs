/*
 * A placed item that turns on start to face the root of its hierarchy, keeping only its yaw, and
 * tracks whether it can still be watched. IsWatchable starts as the time-trial flag; OnWatched
 * clears it and greys the item's meshes.
 */
using UnityEngine;

public class Item : MonoBehaviour {
    #region Enums
    /// <summary>
    /// Max counts the real types and serves as a loop bound and a "none" value, so new types must
    /// go before it.
    /// </summary>
    public enum ItemTypes {
        Toach,
        Flower,
        Statue,
        Drawing,

        Max,
    }

    #endregion

	#region Accessors 

	public bool IsWatchable { get; private set; }
	public ItemTypes Type { get { return m_itemType; } }

    /// <summary>
    /// Slot number assigned by ItemCreator, counting ItemsLocator children in order.
    /// </summary>
    public int Index { get; set; }

	#endregion
    
    #region Private Variables
	[SerializeField] private ItemTypes m_itemType;

    #endregion

	#region Unity Callbacks
    void Start() {
        IsWatchable = SingletonMonoBehaviour<GameData>.Instance.LocalData.IsTimeTrial;

        Transform itemTransform = transform;

        Transform nodeRoot = itemTransform.root;
        itemTransform.LookAt(nodeRoot);

        // Zeroing local pitch and roll after LookAt leaves only a turn about the vertical axis, so
        // the item stays upright even when the root is above or below it.
        Vector3 rotation = itemTransform.localEulerAngles;
        rotation.x = 0;
        rotation.z = 0;
        itemTransform.localEulerAngles = rotation;
    }

    void SetupInitialColour() {
        Color newColor;
        // Only Drawing has a starting colour; every other type returns without touching the
        // meshes.
        switch (m_itemType) {

            case ItemTypes.Drawing:
                newColor = Color.blue;
                break;

            default:
                return;
        }

        Utility.ChangeColourInChildMesh(transform, newColor, true);

    }

    public void OnWatched() {
        IsWatchable = false;
        Color watchedColor = new Color (0.35f, 0.35f, 0.35f, 1f);
        Utility.ChangeColourInChildMesh(transform, watchedColor, false);
    }

    #endregion
}
