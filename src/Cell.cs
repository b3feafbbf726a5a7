using UnityEngine;

public class Cell
{
	private Room m_room;

	public Cell(Room room, int x, int y)
	{
		HasSearched = false;
		IsHole = false;
		m_room = room;
		X = x;
		Y = y;
	}

	/// <summary>
	/// The x index
	/// </summary>
	/// <value>The x.</value>
	public int X { get; private set; }

	/// <summary>
	/// The y index
	/// </summary>
	/// <value>The y.</value>
	public int Y { get; private set; }

	/// <summary>
	/// Whether this cell has searced index of the room from grid.
	/// </summary>
	/// <value><c>true</c> if this instance has searced; otherwise, <c>false</c>.</value>
	public bool HasSearched { get; set; }

	/// <summary>
	/// Whether this instance is hole.
	/// </summary>
	/// <value><c>true</c> if this instance is hole; otherwise, <c>false</c>.</value>
	public bool IsHole { get; set; }

	/// <summary>
	/// Whether the room in this cell is empty.
	/// </summary>
	/// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
	public bool IsEmpty
	{
		// A cell is empty when it holds no room, even if it is also marked a hole.
		get { return m_room == null; }
	}

	/// <summary>
	/// The room that in this cell.
	/// </summary>
	/// <value>The room.</value>
	public Room Room
	{
		get
		{
			return m_room;
		}

		set
		{
			// The room learns its grid index whenever it is placed, so Room.Index stays the same
			// as the cell that holds it.
			m_room = value;
			if (m_room != null)
			{
				m_room.SetIndex(X, Y);
			}
		}
	}

	/// <summary>
	/// Gets the next cell index that will be searced.
	/// </summary>
	/// <returns>The next cell index.</returns>
	/// <param name="connector">Connector that don't have other connector on wall.</param>
	public Point GetNextCellIndex(RoomConnector connector)
	{
		// The direction is a unit vector along x or z, and its z is flipped to match grid rows, so
		// rounding gives the cell next door, for example (3,2) with +x gives (4,2).
		Vector3 direction = connector.GetDirectionVectorFromRoom();

		return new Point()
		{
			X = Mathf.RoundToInt(X + direction.x), 
			Y = Mathf.RoundToInt(Y + direction.z)
		};
	}
}
