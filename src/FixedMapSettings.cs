/*
 * Holds the room prefabs that FixedMapGenerator indexes by each cell's type.
 */
using UnityEngine;
using System.Collections.Generic;

public class FixedMapSettings : MonoBehaviour
{
    public List<GameObject> Rooms;
}
