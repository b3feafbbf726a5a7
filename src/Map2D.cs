using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls the spawning and display of the 2D map during the 'Viewing' state
/// </summary>
public class Map2D : MonoBehaviour 
{

	/// <summary>
	/// The order must match m_tilePrefabs, since a TileType is used as an index into that list.
	/// </summary>
	private enum TileType
	{
		End,
		I,L,T,
		Start,
		Goal,
		Max
	}

	/// <summary>
	/// The order must match m_objectPrefabs; Item.Type values and Unique0 plus an offset index into
	/// it.
	/// </summary>
	private enum ItemType
	{
		Toach,
		Flower,
		Statue,
		Drawing,
		Unique0,
		Unique1,
		Unique2,
		Ghost,
		Max
	}

	[SerializeField]
	private List<MapTile2D> m_tilePrefabs;

	[SerializeField]
	private List<GameObject> m_objectPrefabs;

	[SerializeField]
	private CameraLocatorUI m_viewUIPrefab;

	[SerializeField]
	private Adventurere m_adventurerPrefab;

	private MapTile2D[,] m_map;

	private FixedMapGenerator m_mapGenerator;
	
	private Adventurere m_adventurer;

	private Transform m_startIcon;

	[SerializeField]
	private float m_rotationAdjustment = 180;

	private Transform m_transform;

	/// <summary>
	/// Tiles start at zero scale and grow to full size when Popup is called.
	/// </summary>
	private Vector3 m_defaultTileScale = Vector3.zero; // zero for popup animation

	/// <summary>
	/// Gets a value indicating whether this instance is initialized.
	/// </summary>
	/// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
	public bool IsInitialized{get; private set;}

	/// <summary>
	/// Gets the number of rows.
	/// </summary>
	/// <value>The number of rows.</value>
	public int NumberOfRows
	{
		get
		{
			return m_map.GetLength(0);
		}
	}

	/// <summary>
	/// Gets the number of columns.
	/// </summary>
	/// <value>The number of columns.</value>
	public int NumberOfColumns
	{
		get
		{
			return m_map.GetLength(1);
		}
	}

	/// <summary>
	/// Get the tile at [index.Y, index.X]
	/// </summary>
	/// <returns>The tile.</returns>
	/// <param name="index">Index.</param>
	public MapTile2D GetTile(Point index)
	{
		// Point X is the column and Y the row, so the map is indexed [Y, X].
		return GetTile(index.X, index.Y);
	}

	/// <summary>
	/// Get the tile at [y,x]
	/// </summary>
	/// <returns>The tile.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public MapTile2D GetTile(int x, int y)
	{
		return m_map[y,x];
	}
	
	void Start()
	{
		IsInitialized = false;
		m_transform = transform;
		StartCoroutine(Setup());
	}

	/// <summary>
	/// The map generator must already have built its grid and rooms, or the grid and route read
	/// here are not ready.
	/// </summary>
	private IEnumerator Setup()
	{
		m_mapGenerator = Utility.FindMapGenerator();
		Grid grid = m_mapGenerator.Grid;

		InitializeMap(grid);
		CreateTiles(grid);

		IsInitialized = true;
		yield return 0;
	}

	/// <summary>
	/// Initializes the map data structure.
	/// </summary>
	/// <param name="grid">Grid.</param>
	private void InitializeMap(Grid grid)
	{
		m_map = new MapTile2D[grid.Height, grid.Width];
	}
	
	private void CreateTiles(Grid grid)
	{
		int height = grid.Height;
		int width = grid.Width;

		for (int y = 0; y < height; y++)
		{
			
			for (int x = 0; x < width; x++)
			{
				Cell cell = grid.GetCell(x,y);
				
				// Empty cells keep null tiles, so callers of GetTile must handle null.
				if (cell == null || cell.IsEmpty)
				{
					m_map[y,x] = null;
				}
				else
				{
					CreateTile(x, y, cell.Room);
				}
			}
		}
	}

	/// <summary>
	/// Creates a tile on the map.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="from">The tile on the maze which to create the tile from</param>
	private void CreateTile(int x, int y, Room from)
	{
		TileType tileType = GetTileTypeFromRoom(from);
		MapTile2D mapTile = GameObject.Instantiate<MapTile2D>(m_tilePrefabs[(int)tileType]);
		Transform copyFrom = from.transform;
		Transform to = mapTile.transform;
		mapTile.Setup();
	
		to.SetParent(m_transform);
		to.ResetLocal();
		// Dividing by the cell spacing turns the room's world position into one map unit per cell.
		to.localPosition = copyFrom.localPosition / m_mapGenerator.Spacing;
		to.localScale = m_defaultTileScale; // popup
		
		float rotation = copyFrom.localEulerAngles.y;
		SetupTile(mapTile, from, rotation);
		
		m_map[y,x] = mapTile;
	}
	
	private TileType GetTileTypeFromRoom(Room room)
	{
		// The goal check comes first, so the goal room gets the Goal tile whatever its room type.
		if (room == m_mapGenerator.GoalRoom)
		{
			return TileType.Goal;
		}
		else if (room.Type == Room.RoomType.End)
		{
			return TileType.End;
		}
		else if(room.Type == Room.RoomType.L)
		{
			return TileType.L;
		}
		else if(room.Type == Room.RoomType.Straight)
		{
			return TileType.I;
		}
		else if(room.Type == Room.RoomType.T)
		{
			return TileType.T;
		}
		
		// Room types not listed fall back to the End tile.
		return TileType.End;
	}
	
	/// <summary>
	/// Setups the maze tile.
	/// </summary>
	/// <param name="tile">Tile.</param>
	/// <param name="rotation">Rotation.</param>
	private void SetupTile(MapTile2D tile, Room room, float rotation)
	{
		if (room.Type == Room.RoomType.End)
		{
			// End and T tiles are turned 90 degrees about X to lie flat, then turned by the room's
			// Y rotation.
			tile.transform.localRotation = Quaternion.Euler(90, rotation, 0);
			
			// The start room's tile is shown right away; other tiles pop up as the adventurer
			// reaches them.
			if (room == m_mapGenerator.StartRoom)
			{
				tile.Popup();
			}

		}
		else if (room.Type == Room.RoomType.Straight)
		{
			
			// Straight and L rooms facing 90 or 270 degrees (with 1 degree of slack) get the extra
			// adjustment, 180 by default.
			if (IsSide(rotation))
			{
				rotation += m_rotationAdjustment;
			}
			
			tile.transform.Rotate(0, 0, rotation, Space.World);
			
		}
		else if (room.Type == Room.RoomType.L)
		{
			if (IsSide(rotation))
			{
				rotation += m_rotationAdjustment;
			}
			
			tile.transform.Rotate(0, 0, rotation, Space.World);
			
		}
		else if (room.Type == Room.RoomType.T)
		{
			tile.transform.localRotation = Quaternion.Euler(90, rotation, 0);
		}
		
		SetupObjects(tile, room);
	}
	
	private bool IsSide(float rotation)
	{
		// The 1 degree range allows for float error in Euler angles, e.g. 89.9998.
		return ((rotation >= 89 && rotation <= 91) ||
		        (rotation >= 269  && rotation <= 271));
	}
	
	private void SetupObjects(MapTile2D tile, Room room)
	{
		Transform tileTransform = tile.transform;

		// PathList[0] is the start room because CreateAnswerList inserts it at the front.
		if (room.Index == m_mapGenerator.PathList[0])
		{
			AddStart(tile);
		}
		
		if (room.HasUnique)
		{
			AddUnique(tileTransform, room);
			AddGhost(tileTransform, room);
			// Rooms with a unique object get no items or view marker, only the unique object and
			// any ghost.
			return;
		}
		
		AddItems(tileTransform, room);

		AddViewMarker(tile, tileTransform, room);
		
		AddGhost(tileTransform, room);
	}

	private void AddStart(MapTile2D tile)
	{
		//Need to do this in Map2D because adventuer is linked with the map's Move() function
		Adventurere startIcon = GameObject.Instantiate<Adventurere>(m_adventurerPrefab, tile.transform.position, Quaternion.identity);
		m_startIcon = startIcon.transform;
		m_startIcon.SetParent(tile.MyTransform, false);
		m_startIcon.ResetLocal();
		
		//Make it a bit darker (more visible)
		m_startIcon.GetComponentInChildren<SpriteRenderer>().color = new Color(1, 1, 1, 0.7f);
	}
	
	private void AddUnique(Transform tile, Room room)
	{
		// UniqueType 0 to 2 maps to Unique0 to Unique2; -1 would point at Drawing.
		int index = (int)ItemType.Unique0 + room.UniqueType;
		Transform unique = GameObject.Instantiate<GameObject>(m_objectPrefabs[index]).transform;
		unique.SetParent(tile, false);
		unique.ResetLocal();
		
		//Notice does not rotate with tile. so manually set the rotation that corresponds to the tile.
		Vector3 uniqueRotation = unique.eulerAngles;
		uniqueRotation.y = 0;
		unique.eulerAngles = uniqueRotation;
	}
	
	private void AddItems(Transform tile, Room room)
	{
		Item[] items = room.GetComponentsInChildren<Item>();
		
		if (items == null || items.Length <= 0)
		{
			return;
		}
		
		int count = items.Length;
		
		for (int i = 0; i < count; i++)
		{
			// Each item goes onto the tile's child with the same index, so the tile prefab needs
			// at least as many children as the room has items.
			Transform targetTile = tile.GetChild(i);
			Transform item = GameObject.Instantiate<GameObject>(m_objectPrefabs[(int)items[i].Type]).transform;
			item.SetParent(targetTile, false);
			item.ResetLocal();
		}
	}
	
	private void AddViewMarker(MapTile2D tile, Transform tileTransform, Room room)
	{
		if (!room.HasLocator)
		{
			return;
		}
		
		CameraLocatorUI viewMarker = GameObject.Instantiate<CameraLocatorUI>(m_viewUIPrefab);
		// The marker is not parented to the tile; it only copies its position.
		tile.LocatorUI = viewMarker.transform;
		tile.LocatorUI.position = tileTransform.position;

		if(!room.IsTarget)
		{
			// Markers on non-target rooms stay hidden until the tile's Popup turns them on.
			viewMarker.gameObject.SetActive(false);
		}

		viewMarker.Index = room.CameraLocatorID;
	}
	
	private void AddGhost(Transform tile, Room room)
	{
		if (!room.HasGhost)
		{
			return;
		}
		
		Transform ghost = GameObject.Instantiate<GameObject>(m_objectPrefabs[(int)ItemType.Ghost]).transform;
		ghost.SetParent(tile, false);
		ghost.ResetLocal();
		// The ghost is offset slightly so it does not cover other icons in the tile centre.
		ghost.localPosition += new Vector3(0.1f, 0.1f , 0);
	}

	public Adventurere CreateAdventurer()
	{
		// The route needs at least two points, since the adventurer faces the second one.
		int startIndex = 0;
		
			                                                                
		m_adventurer = GameObject.Instantiate<Adventurere>
			(m_adventurerPrefab,
			 GetTile(m_mapGenerator.PathList[startIndex]).MyTransform.position,
			 Quaternion.identity);

		Vector3 target = GetTile(m_mapGenerator.PathList[startIndex + 1]).MyTransform.position;
		m_adventurer.transform.LookAt(target);
		// The start icon from AddStart must already exist, or this line fails.
		m_startIcon.LookAt(target);

		return m_adventurer;
	}

	/// <summary>
	/// Move the adventurer to the target tile index
	/// </summary>
	/// <param name="targetIndex">Target index.</param>
	/// <param name="duration">Duration.</param>
	public void MoveAdventurer(int targetIndex, float duration)
	{
		MapTile2D targetTile = GetTile(m_mapGenerator.PathList[targetIndex]);
		m_adventurer.Move(m_adventurer.transform.position,
		                  targetTile.MyTransform.position,
		                  duration);
		// Each room the adventurer reaches pops up on the map.
		targetTile.Popup();
	}

	/// <summary>
	/// Pops up the room from default size.
	/// </summary>
	/// <param name="index">The index.</param>
	public void PopupRoom(Point index)
	{
		GetTile(index).Popup();
	}

	/// <summary>
	/// Pops up all tiles from default size.
	/// </summary>
	public void PopupAllTiles()
	{
		int row = m_map.GetLength(0);
		int col = m_map.GetLength(1);
		
		for (int y = 0; y < row; y++)
		{	
			for (int x = 0; x < col; x++)
			{
				MapTile2D tile = m_map[y,x];
				
				if (tile == null)
				{
					continue;
				}

				tile.Popup();
			}
		}
	}

	/// <summary>
	/// Gets the tile position.
	/// </summary>
	/// <returns>The tile position.</returns>
	/// <param name="index">The tile index</param>
	public Vector3 GetTilePosition(Point index)
	{
		return GetTile (index).MyTransform.position;
	}

	/// <summary>
	/// Gets the tile position.
	/// </summary>
	/// <returns>The tile position.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public Vector3 GetTilePosition(int x, int y)
	{
		return GetTile (x, y).MyTransform.position;
	}

	/// <summary>
	/// Find the left most tile in map.
	/// </summary>
	/// <returns>The left most tile.</returns>
	public MapTile2D FindLeftMostTile()
	{
		// Searches column by column from the left, returning the first tile found in the lowest
		// column.
		int col = NumberOfColumns;
		int row = NumberOfRows;
		
		for (int x = 0; x < col; x++)
		{	
			for (int y = 0; y < row; y++)
			{
				if (m_map[y,x] == null)
				{
					continue;
				}

				return m_map[y,x];
			}
		}

		Debug.LogError("Tile NOT found");

		return null;
	}

	/// <summary>
	/// Find the right most tile in map.
	/// </summary>
	/// <returns>The right most tile.</returns>
	public MapTile2D FindRightMostTile()
	{
		int col = NumberOfColumns;
		int row = NumberOfRows;
		
		// Searches from the right, and from the bottom row within each column.
		for (int x = col - 1; x >= 0; x--)
		{	
			for (int y = row - 1; y >= 0; y--)
			{
				if (m_map[y,x] == null)
				{
					continue;
				}

				return m_map[y,x];
			}
		}
		
		Debug.LogError("Tile NOT found");
		
		return null;
	}

}
