/*
 * Holds the tile prefabs and per-type counts set in the inspector; the room generator instantiates
 * StartTile once as the root and fills its random pool from the pairs below.
 */
using UnityEngine;

public class RoomSettings : MonoBehaviour
{
	/// <summary>
	/// The start tile.
	/// </summary>
	[SerializeField]
	public GameObject StartTile;

	[SerializeField]
	public GameObject TileCross;

	/// <summary>
	/// Each count is how many copies of the prefab above enter the pool: 3 adds three entries, and
	/// zero or a negative value adds none.
	/// </summary>
	[SerializeField]
	public int CrossTileCount;

	[SerializeField]
	public GameObject TileDeadEnd;

	[SerializeField]
	public int DeadendTileCount;

	[SerializeField]
	public GameObject TileStraight;

	[SerializeField]
	public int StraightTileCount;

	[SerializeField]
	public GameObject TileL;

	[SerializeField]
	public int LTileCount;

	[SerializeField]
	public GameObject TileReverseL;

	[SerializeField]
	public int ReverseLTileCount;

	[SerializeField]
	public GameObject TileT;

	[SerializeField]
	public int TTileCount;

	[SerializeField]
	public int MinimumRoomsInTargetPlacement;

	[SerializeField]
	public int ArrowSpawnParcentage;

	[SerializeField]
	public int MinimumArrows;
}
