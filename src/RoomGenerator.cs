using System.Collections.Generic;
using UnityEngine;

public class RoomGenerator : MonoBehaviour
{
	/// <summary>
	/// Room settings.
	/// </summary>
	[SerializeField]
	private RoomSettings m_settings;

	/// <summary>
	/// The transform of this object.
	/// </summary>
	private Transform m_transform;

	/// <summary>
	/// The name of the connector root transform's name.
	/// </summary>
	[SerializeField]
	private string m_connectorRootName = string.Empty;
		
	/// <summary>
	/// Called by Unity Engine, just after object creation.
	/// </summary>
	void Start ()
	{
		m_transform = transform;

		CreateRooms ();
	}

	/// <summary>
	/// Creates the rooms randomly by settings.
	/// </summary>
	private void CreateRooms()
	{
		// Create room list
		var roomList = CreateRoomList();

		// Create first game object
		GameObject newRoom = Instantiate(m_settings.StartTile);
		// Everything grows from the start tile, and later rooms are nested under connectors.
		newRoom.transform.SetParent(m_transform);

		int listSize = roomList.Count;
		while (listSize > 0)
		{
			// Create room as much as we can grow.
			CreateRoomsToConnectors (newRoom.transform, ref roomList, false);

			// A whole pass that places nothing ends generation, so rooms that can never fit do not
			// cause an endless loop.
			if (listSize == roomList.Count)
			{
				Debug.Log ("Stopping Generation. Remaining Tiles = " + roomList.Count);
				break;
			}
			listSize = roomList.Count;
		}

		Debug.Log ("Generation End : Remaining Tiles = " + roomList.Count);
	}

	/// <summary>
	/// Creates the room list.
	/// </summary>
	/// <returns>List of rooms.</returns>
	private List<GameObject> CreateRoomList()
	{
		var roomList = new List<GameObject>();
		// One list entry per tile to place, so how often each kind gets picked follows its count.
		AddObjectToList(m_settings.TileCross, m_settings.CrossTileCount, ref roomList);
		AddObjectToList(m_settings.TileStraight, m_settings.StraightTileCount, ref roomList);
		AddObjectToList(m_settings.TileDeadEnd, m_settings.DeadendTileCount, ref roomList);
		AddObjectToList(m_settings.TileT, m_settings.TTileCount, ref roomList);
		AddObjectToList(m_settings.TileL, m_settings.LTileCount, ref roomList);
		AddObjectToList(m_settings.TileReverseL, m_settings.ReverseLTileCount, ref roomList);

		return roomList;
	}

	/// <summary>
	/// Adds the object to list.
	/// </summary>
	/// <param name="roomToAdd">Room prefab.</param>
	/// <param name="count">Count</param>
	/// <param name="list">List.</param>
	private void AddObjectToList(GameObject roomToAdd, int count, ref List<GameObject> list)
	{
		for (int i = 0; i < count; ++ i)
		{
			list.Add(roomToAdd);
		}
	}

	/// <summary>
	/// Creates the rooms to comparator of the current room recursively.
	/// </summary>
	/// <param name="currentRoom">Current room transform to check comparator.</param>
	/// <param name="roomList">Room list.</param>
	/// <param name="isAddDeadend">If set to <c>true</c> create dead end.</param>
	private void CreateRoomsToConnectors(Transform currentRoom, ref List<GameObject> roomList, bool isAddDeadend)
	{
		Transform root = currentRoom.FindChild (m_connectorRootName);

		if (root == null)
			return; 

		int connectorCount = root.childCount;
		for (int i = 0; i < connectorCount; ++i) 
		{
			// This if check configure the deadend activation.
			if (roomList.Count == 0 && !isAddDeadend)
				return;

			Transform connector = root.GetChild(i);
			RoomConnector currentConnector = connector.GetComponent<RoomConnector>();

			int connectedCount = connector.childCount;
			// A connector with no child and no link is an open doorway that still needs a room.
			if (connectedCount == 0 && !currentConnector.IsConnected)
			{
				AddRoom(connector, currentConnector, ref roomList, isAddDeadend);
			}
			else if (connectedCount > 0)
			{
				Transform connectedObject = connector.GetChild(0);
				if(connectedObject == null)
					continue;

				// Walks into the room hung off this connector, so the whole tree is grown depth
				// first.
				CreateRoomsToConnectors(connectedObject, ref roomList, isAddDeadend);
			}
		}		
	}

	/// <summary>
	/// Adds the room.
	/// </summary>
	/// <param name="connector">Connector.</param>
	/// <param name="roomConnector">Room connector component.</param>
	/// <param name="roomList">Room list.</param>
	/// <param name="isAddDeadend">If set to <c>true</c> create dead end.</param>
	private void AddRoom(Transform connector, RoomConnector roomConnector, ref List<GameObject> roomList, bool isAddDeadend)
	{
		Transform target = null;
		Vector3 oppositeDir = roomConnector.GetDirectionVectorFromRoom ();
		oppositeDir *= -1;

		int instantiateIndex = -1;
		Quaternion rotation = Quaternion.identity;
		List<int> invalidIndexList = new List<int>();

		while (true)
		{
			instantiateIndex = Random.Range (0, roomList.Count);

			// Means current selected part is invalid.
			while (invalidIndexList.Contains(instantiateIndex))
				instantiateIndex = Random.Range (0, roomList.Count);

			target = Instantiate(roomList[instantiateIndex]).transform;
			target.SetParent(connector);
			// The tile sits on the doorway before the checks below read its connectors' positions.
			target.localPosition = Vector3.zero;
			
			Room room = target.GetComponent<Room>();

			Transform targetConnector = null;
			bool success = false;
			int rotatedTimes = 0;

			// Try to rotate model and connector to match valid direction to created room.
			for (int i = 0; i < Room._ROTATE_COUNT; ++ i)
			{
				// Turns up to four quarter turns until a door faces back toward this connector.
				targetConnector = room.GetConnectorInDirection(oppositeDir);

				if (targetConnector == null)
				{
					room.Rotate();
					rotatedTimes ++;
				}
				else
				{
					success = true;
					break;
				}
			}
			// Can't find proper place to connect, or, connector faces wall
			if (!success || !room.IsRoomInValidPlace(targetConnector))
			{
				// Rejected tiles are destroyed at once, so later passes never walk into them, and that
				// pool index is ruled out for this doorway.
				DestroyImmediate(target.gameObject);
				target = null;
				targetConnector = null;

				invalidIndexList.Add(instantiateIndex);

				// Every tile left was tried and none fits, so the doorway stays open.
				if (invalidIndexList.Count == roomList.Count)
				{
					return;
				}
			}
			else
			{
				// The rotation is saved here because the tile is placed again after the loop.
				invalidIndexList.Clear();

				rotation = target.transform.localRotation;
				targetConnector.GetComponent<RoomConnector>().IsConnected = true;
				break;
			}
		}

		// Remove room from list
		roomList.RemoveAt(instantiateIndex);

		// Succeed to connect room
		target.SetParent(connector);
		target.localPosition = Vector3.zero;
		target.localRotation = rotation;

		// Marks this doorway used so a later pass won't fill it again.
		roomConnector.IsConnected = true;
	}
}
