using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Before each view, keeps only the rooms that can be seen from the camera locator and disables
/// the others, one grid row per frame.
/// </summary>
public class RoomDisabler
{
	/// <summary>
	/// The grid to work on; null finds the map generator's grid when first needed.
	/// </summary>
	private Grid m_grid;

	public RoomDisabler(Grid grid)
	{
		m_grid = grid;
		IsProcessing = false;
	}

	/// <summary>
	/// Whether rooms are still being disabled.
	/// </summary>
	public bool IsProcessing { get; private set; }

	/// <summary>
	/// Disables the rooms that can't be seen from target over several frames.
	/// </summary>
	/// <param name="target">Camera locator of the next view.</param>
	public IEnumerator DisableUnusedRooms(Transform target)
	{
		if (m_grid == null)
			m_grid = Utility.FindMapGenerator().Grid;

		Room room = target.GetComponentInParent<Room>();
		if (room == null)
			yield break;

		IsProcessing = true;

		// Kept cells are marked as searched; the rest are disabled below.
		m_grid.ResetSearch();
		List<Room> usedRooms = FindVisibleRooms(room);
		yield return null;

		for (int y = 0; y < m_grid.Height; ++y)
		{
			for (int x = 0; x < m_grid.Width; ++x)
			{
				Cell cell = m_grid.GetCell(x, y);
				if (!cell.IsEmpty && !cell.HasSearched)
					m_grid.SetCellActive(x, y, false);
			}
			yield return null;
		}

		// The others are off already; this applies the grid's collider rule to the kept rooms.
		m_grid.DisableRooms(usedRooms);

		IsProcessing = false;
	}

	/// <summary>
	/// The room itself and, through each doorway, the rooms in a straight line while their
	/// doorways face each other.
	/// </summary>
	private List<Room> FindVisibleRooms(Room room)
	{
		List<Room> list = new List<Room>();
		Cell origin = m_grid.GetCell(room.Index);
		AddRoom(list, origin);

		int connectorCount = room.ConnectorRoot.childCount;
		for (int i = 0; i < connectorCount; ++i)
		{
			RoomConnector connector = room.ConnectorRoot.GetChild(i).GetComponent<RoomConnector>();
			Vector3 direction = connector.GetDirectionVectorFromRoom();
			Cell cell = origin;

			while (connector != null)
			{
				cell = m_grid.GetCell(cell.GetNextCellIndex(connector));

				// Stops at the edge, an empty cell, or a wall facing the doorway.
				if (cell == null || cell.IsEmpty || cell.Room.GetConnectorInDirection(-direction) == null)
					break;

				AddRoom(list, cell);

				Transform next = cell.Room.GetConnectorInDirection(direction);
				connector = next == null ? null : next.GetComponent<RoomConnector>();
			}
		}

		return list;
	}

	private void AddRoom(List<Room> list, Cell cell)
	{
		cell.HasSearched = true;
		if (!list.Contains(cell.Room))
			list.Add(cell.Room);
	}
}
