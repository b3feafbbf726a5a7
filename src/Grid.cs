using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Grid : MonoBehaviour
{
	/// <summary>
	/// The cell width.
	/// </summary>
	[SerializeField]
	private int m_cellWidth;

	/// <summary>
	/// The cell height.
	/// </summary>
	[SerializeField]
	private int m_cellHeight;

	/// <summary>
	/// The spacing of cells.
	/// </summary>
	[SerializeField]
	private Vector2 m_cellSpacing = Vector2.zero;

	/// <summary>
	/// The array of the cell.
	/// </summary>
	private Cell[,] m_cells;

	private RoomDisabler m_disabler;

	/// <summary>
	/// Popup duration of the room that unstandable by the player.
	/// </summary>
	[SerializeField]
	private float m_roomPopupDuration = 0.3f;

	#region Properties

	/// <summary>
	/// Width of the grid.
	/// </summary>
	/// <value>The width.</value>
	public int Width
	{
		// The array is indexed [row, column], so width is dimension 1 and height is dimension 0.
		get { return m_cells.GetLength(1); }
	}

	/// <summary>
	/// Height of the grid.
	/// </summary>
	/// <value>The height.</value>
	public int Height
	{
		get { return m_cells.GetLength(0); }
	}

	/// <summary>
	/// The size of the grid.
	/// </summary>
	public Point Size
	{
		get { return new Point(Width, Height); }
	}

	/// <summary>
	/// The center cell index of x
	/// </summary>
	/// <value>The index of the center.</value>
	public int CenterIndexX
	{
		get 
		{ 
			int width = Width;
			// Both branches round down, for example a width of 4 gives 2 and 5 gives 2.
			if (width % 2 == 0)
				return width / 2;
			else
				return (width - 1) / 2;
		}
	}

	/// <summary>
	/// The center cell index of y
	/// </summary>
	/// <value>The index of the center.</value>
	public int CenterIndexY
	{
		get 
		{ 
			int height = Height;
			if (height % 2 == 0)
				return height / 2;
			else
				return (height - 1) / 2;
		}
	}

	/// <summary>
	/// The spacing between each cell.
	/// </summary>
	/// <value>The spacing.</value>
	public Vector2 Spacing
	{
		get { return m_cellSpacing; }
	}

	public bool IsProcessing
	{
		get { return m_disabler.IsProcessing; }
	}

	#endregion // Properties

	/// <summary>
	/// Called by Unity Engine, just after creation.
	/// </summary>
	void Start()
	{
		// The disabler is created here, so IsProcessing and DisableUnusedRooms must not be used
		// before Start.
		m_disabler = new RoomDisabler(null);
	}

	/// <summary>
	/// Instantiates the grid.
	/// </summary>
	/// <param name="numberOfColumns">Number of columns.</param>
	/// <param name="numberOfRows">Number of rows.</param>
	public void InstantiateGrid(int numberOfColumns, int numberOfRows)
	{
		// Stores the size that ResetSearch, DisableRooms and CreateRoomList loop over, so calls
		// made before this loop over nothing.
		m_cellWidth = numberOfColumns;
		m_cellHeight = numberOfRows;

		// Rows come first to match the [y, x] indexing used everywhere in this class.
		m_cells = new Cell[numberOfRows, numberOfColumns];
		for (int y = 0; y < numberOfRows; ++y)
		{
			for (int x = 0; x < numberOfColumns; ++x) 
			{
				// Every cell starts empty and not a hole; rooms are assigned later through
				// Cell.Room.
				m_cells[y, x] = new Cell(null, x, y);
			}
		}
	}

	/// <summary>
	/// Reset the searced range.
	/// </summary>
	public void ResetSearch()
	{
		for (int i = 0; i < m_cellHeight; ++i)
		{
			for (int j = 0; j < m_cellWidth; ++j)
			{
				// Never true after InstantiateGrid, which fills every cell.
				if (m_cells[i,j] == null)
					continue;
				m_cells[i,j].HasSearched = false;
			}
		}
	}

	/// <summary>
	/// Gets the cell.
	/// </summary>
	/// <returns>The cell.</returns>
	/// <param name="index">The cell index.</param>
	public Cell GetCell(Point index)
	{
		return GetCell(index.X, index.Y);
	}

	/// <summary>
	/// Checks whether the index is out of our grid or not.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public bool IsOutOfBounds(int x, int y)
	{
		return (x < 0 || x >= Width) || (y < 0 || y >= Height);
	}

	/// <summary>
	/// Gets the cell.
	/// </summary>
	/// <returns>The cell.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public Cell GetCell(int x, int y)
	{
		if (IsOutOfBounds(x, y))
			return null;

		return m_cells[y, x];
	}

	/// <summary>
	/// Gets the cell by its positon.
	/// </summary>
	/// <returns>The cell.</returns>
	/// <param name="position">Vector3 position of the cell.</param>
	public Cell GetCell(Vector3 position)
	{
		// Turns world x and z into cell indices by dividing by the spacing; a zero spacing part
		// breaks the result.
		Point index = new Point(
			Mathf.RoundToInt(position.x / m_cellSpacing.x),
			Mathf.RoundToInt(position.z / m_cellSpacing.y));

		if (IsOutOfBounds(index.X, index.Y))
			return null;

		return m_cells[index.Y, index.X];
	}

	/// <summary>
	/// Gets the position of the cell.
	/// </summary>
	/// <returns>The cell position.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public Vector3 GetCellPosition (int x, int y)
	{
		// An index outside the grid gives the origin, which is the same as the position of cell
		// (0,0).
		if (IsOutOfBounds(x, y))
			return Vector3.zero;

		return new Vector3(x * m_cellSpacing.x, 0, y * m_cellSpacing.y);
	}

	/// <summary>
	/// Determines wether the cell is valid for new room or not
	/// </summary>
	/// <returns><c>true</c> if the cell is placable; otherwise, <c>false</c>.</returns>
	/// <param name="cell">Cell.</param>
	/// <param name="excludedConnector">Excluded cell.</param>
	public bool IsPlacableCell(Cell cell, Transform excludedConnector)
	{
		// Uses the cell's room, so the cell must already hold a room.
		int connectorCount = cell.Room.ConnectorRoot.childCount;

		for (int i = 0; i < connectorCount; ++i) 
		{
			Transform connector = cell.Room.ConnectorRoot.GetChild(i);

			if (connector == excludedConnector)
				continue;

			RoomConnector roomConnector = connector.GetComponent<RoomConnector>();
			// The neighbour must have a doorway pointing back, which is the reverse of this
			// connector's direction.
			Vector3 oppositeDirection = roomConnector.GetDirectionVectorFromRoom();
			oppositeDirection *= -1;

			Point index = cell.GetNextCellIndex(roomConnector);
			var targetCell = GetCell(index.X, index.Y);

			// Edges of the grid and empty neighbours never reject a room.
			if (targetCell == null || targetCell.IsEmpty)
				continue;
			
			if (targetCell.Room.GetConnectorInDirection(oppositeDirection) == null)
			{
				Debug.Log("Invalid Room!");

				return false;
			}
		}
		return true;
	}

	public void SetAllCellActive(bool isActive)
	{
		for (int i = 0; i < Height; ++i) 
		{
			for (int j = 0; j < Width; ++j) 
			{
				SetCellActive(j, i, isActive);
			}
		}
	}

	public void SetCellActive(Point index, bool isActive)
	{
		SetCellActive(index.X, index.Y, isActive);
	}

	public void SetCellActive(int x, int y, bool isActive)
	{
		Cell cell = GetCell(x, y);

		if (cell == null || cell.IsEmpty)
			return;

		// The flag, colliders and the active state change together so a hidden room can't be hit
		// or counted as in play.
		cell.Room.IsDisabled = !isActive;
		cell.Room.SetColliderEnable(isActive);
		cell.Room.gameObject.SetActive(isActive);
	}

	private void SetColliderActive(List<Room> list, bool isEnabled)
	{
		int size = list.Count;
		for (int i = 0; i < size; ++ i)
		{
			list[i].SetColliderEnable(isEnabled);
		}
	}

	/// <summary>
	/// Disables the rooms.
	/// </summary>
	/// <param name="exceptions">Exceptions.</param>
	public void DisableRooms(List<Room> exceptions)
	{
		for (int i = 0; i < m_cellHeight; ++i)
		{
			for (int j = 0; j < m_cellWidth; ++j)
			{
				DisableRoom(j, i, exceptions);
			}
		}

		// Outside time trials the kept rooms also lose their colliders; in time trial they stay
		// solid.
		if (!GameData.Instance.LocalData.IsTimeTrial)
			SetColliderActive(exceptions, false);
	}

	/// <summary>
	/// Disables the room.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	private void DisableRoom(int x, int y, List<Room> exceptions)
	{
		Cell cell = GetCell(x, y);

		// Rooms in the exceptions list stay active and keep their flag.
		if (cell == null || cell.IsEmpty || exceptions.Contains(cell.Room))
			return;

		cell.Room.IsDisabled = true;
		cell.Room.gameObject.SetActive(false);
	}

	/// <summary>
	/// Creates the list of the rooms.
	/// </summary>
	/// <returns>The room list.</returns>
	public List<Room> CreateRoomList()
	{
		List<Room> list = new List<Room>(10);
		for (int i = 0; i < m_cellHeight; ++i)
		{
			for (int j = 0; j < m_cellWidth; ++j)
			{
				Cell cell = GetCell(j, i);

				if (cell == null || cell.IsEmpty)
					continue;

				list.Add(cell.Room);
			}
		}

		return list;
	}

	/// <summary>
	/// Disables the unused rooms smoothly.
	/// </summary>
	/// <param name="target">Target.</param>
	public void DisableUnusedRooms(Transform target)
	{
		// Grid runs the coroutine because the disabler is a plain object.
		StartCoroutine(_DisableUnusedRooms(target));
	}

	private IEnumerator _DisableUnusedRooms(Transform target)
	{
		yield return m_disabler.DisableUnusedRooms(target);
		yield return 0;
	}

	/// <summary>
	/// Shrink the scale of all rooms to zero.
	/// </summary>
	public void ShrinkAllRooms()
	{
		for (int i = 0; i < Height; ++i)
		{
			for (int j = 0; j < Width; ++j)
			{
				ShrinkRoom(j, i);
			}
		}
	}

	/// <summary>
	/// Shrinks the room.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void ShrinkRoom (int x, int y)
	{
		Cell cell = GetCell(x, y);

		if (cell == null || cell.IsEmpty)
			return;

		cell.Room.Shrink();
	}

	/// <summary>
	/// Pops up all rooms.
	/// </summary>
	public void PopupAllRooms()
	{
		for (int i = 0; i < Height; ++i)
		{
			for (int j = 0; j < Width; ++j)
			{
				PopupRoom(j, i);
			}
		}
	}

	public void PopupRoom(Point index)
	{
		PopupRoom(index.X, index.Y);
	}

	/// <summary>
	/// Pops up the room.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void PopupRoom(int x, int y)
	{
		Cell cell = GetCell(x, y);

		if (cell == null || cell.IsEmpty)
			return;

		cell.Room.Popup(m_roomPopupDuration);
	}

	/// <summary>
	/// It creats hole in this map.
	/// </summary>
	public void SetHole()
	{
		while(!SetHoleAtRandomCell());
	}

	private bool SetHoleAtRandomCell()
	{
		int randomX = Random.Range (0, Width);
		int randomY = Random.Range (0, Height);

		Cell cell = GetCell(randomX, randomY);
		if (cell == null || cell.IsHole)
		{
			return false;
		}

		cell.IsHole = true;

		return true;
	}

	public Cell GetRandomPlacableCell()
	{
		Cell cell = null;

		// Keeps picking until it finds a cell with no room and no hole; with none left the loop
		// never returns.
		while(cell == null
			|| cell.IsHole
			|| !cell.IsEmpty)
		{
			int randomX = Random.Range (0, Width);
			int randomY = Random.Range (0, Height);

			cell = GetCell(randomX, randomY);
		}

		return cell;
	}
}
