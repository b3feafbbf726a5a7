/*
 * Spawns one item under each direct child tagged ItemsLocator, with ItemManager choosing the
 * prefab, and registers each item's type with the enclosing Room. Room must be found before any
 * item is placed, because ItemManager reads creator.Room while choosing.
 */
using UnityEngine;

public class ItemCreator : MonoBehaviour {
    const int RATE_OF_APPEARANCE = 100;

    public Room Room { get; private set; }

    void Start() {
        if (IsPlaceItem()) {
            SetupItems();
        }
        else {
            // Removes only this component, not the game object.
            Destroy(this);
        }
    }

    void SetupItems() {
        Room = GetComponentInParent<Room>();

        int index = 0;
        var parentTransform = transform;
        int childCount = parentTransform.childCount;
        // Only direct children are scanned, and the slot index counts tagged children alone.
        for (int childIndex = 0; childIndex < childCount; childIndex++) {
            var childTransform = parentTransform.GetChild(childIndex);

            if (childTransform.tag == "ItemsLocator") {
                PlaceItem(index++, childTransform);
            }
        }
    }

    void PlaceItem(int index, Transform childTransform) {
        var item = Instantiate(ItemManager.Instance.GrabItemPrefab(this, index), childTransform.position, childTransform.rotation);
        Item itemClass = item.GetComponent<Item>();

        Room.AddItemTypeToList(itemClass.Type);
        itemClass.Index = index;

        item.transform.SetParent(childTransform);
        item.transform.ResetLocal();
    }

    bool IsPlaceItem() {
        // Random.Range with int arguments excludes the maximum, so the draw is 0 to 99 and the
        // test passes on every draw.
        return Random.Range(0, RATE_OF_APPEARANCE) < RATE_OF_APPEARANCE;
    }
}
