/*
 * Builds the 3D maze from map data. Start resets the unique flags and loads the data, from a CSV
 * table named by file name plus selected level or from GenerateMaze in automatic mode. SetupRooms
 * then instantiates a room per non-empty cell, stores it in the grid and attaches the start, goal,
 * unique object and ghost locator. Outside the editor it then finds the start-to-goal path and
 * turns it into spoken directions. In editor mode loading is skipped, so LoadInEditor must set
 * m_mapData before Start runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Generate a map using the data in MapData
/// </summary>
public class FixedMapGenerator : BaseMapGenerator 
{
	[SerializeField]
	private FixedMapSettings m_settings;

	[SerializeField]	
	private string m_fileName = string.Empty;

	[SerializeField]
	public bool IsEditor;

	private MapData m_mapData;

	/// <summary>
	/// Gets the number of views.
	/// </summary>
	/// <value>The number of views.</value>
	public int NumberOfViews
	{
		get
		{
			return m_mapData.NumberOfViews;
		}
	}

	void Start ()
	{
		SetupUniqueFlags ();
		
		if (!IsEditor)
		{
			Load ();
		}
		
		SetupRooms();
	}

	private void Load ()
	{
		LocalData data = SingletonMonoBehaviour<GameData>.Instance.LocalData;
		
		CSVReader reader = new CSVReader("//", false);
		int selectedLevel = data.SelectedLevel;
		// For example, file name "Map" and level 3 load "Tables/Map/Map3".
		reader.Load("Tables/Map/" + m_fileName + selectedLevel);

		Debug.Log("Loaded map name = " + m_fileName + selectedLevel);

		if (
			SingletonMonoBehaviour<GameData>.Instance.LocalData.GameMode == GameDefine.GameMode.Automatic)
		{
			m_mapData = new MapData(new GenerateMaze().autoMazeNode_);
		}
		else
		{
			m_mapData = new MapData(reader);
		}


		if (data.IsTimeTrial)
		{
			// Time trial viewing time grows with the view count: 3 views give three times
			// TIME_TRIAL_VIEW_DURATION.
			data.ViewDuration = GameDefine.TIME_TRIAL_VIEW_DURATION * m_mapData.NumberOfViews;
		}
	}

	public void LoadInEditor(string[,] data)
	{
		IsEditor = true;
		CSVReader reader = new CSVReader("//", false);
		reader.SetData(data);
		m_mapData = new MapData(reader);
	}
	
	private void SetupRooms()
	{
		int rows    = m_mapData.NumRows;
		int columns = m_mapData.NumColumns;
		List<Room> rooms = new List<Room>(rows * columns);

		// The grid is sized before rooms are made so CreateRoom can assign each room to its cell.
		m_grid.InstantiateGrid(columns, rows);

		for (int y = 0; y < rows; y++)
		{
			for (int x = 0; x < columns; x++)
			{
				Room newRoom = CreateRoom (x, y);

				if (newRoom != null)
				{
					rooms.Add (newRoom);
				}

			}
		}

		// The answer list needs both start and goal rooms, which the editor map may lack.
		if (IsEditor)
		{
			return;
		}

		CreateAnswerList ();

	}

	private Room CreateRoom (int x, int y)
	{
		MapData.CellData cellData = m_mapData.GetData(x, y);
		
		// Empty cells get no room, and their grid cell is left untouched.
		if (cellData.IsEmptyRoom)
		{
			return null;
		}

		//-1 is store uniqueType will -1 if not unique
		int uniqueIndex = -1;

		Transform roomTransform = GameObject.Instantiate<GameObject>(m_settings.Rooms[cellData.Type]).transform;
		Room roomScript = roomTransform.GetComponent<Room>();
		
		roomScript.IsCreateRoom = true;
		
		// Rows run along negative Z: cell (2,1) with spacing (10,10) lands at (20, 0, -10).
		roomTransform.position = new Vector3(x * m_cellSpacing.x, 0, -y * m_cellSpacing.y);

		if (cellData.HasCameraLocator)
		{
			roomScript.CameraLocatorID = cellData.LocatorID;
		}
		else
		{
			roomScript.CameraLocatorID = -1;
		}
		
		if (cellData.Target == MapData.CellData.TargetType.Start)
		{

			Transform start = GameObject.Instantiate<GameObject>(m_startObject).transform;
			start.parent = roomTransform;
			start.ResetLocal();
			start.Rotate(Vector3.up, roomScript.GetStartRotation());
			roomScript.IsTarget = true;
			
			m_startRoom = roomScript;
			
			GameObject.Destroy(roomScript.GetComponent<ItemCreator>());
		}
		else if (cellData.Target == MapData.CellData.TargetType.Goal)
		{

			Transform goal = GameObject.Instantiate<GameObject>(m_goalObject).transform;
			goal.parent = roomTransform;
			goal.ResetLocal();
			goal.Rotate(Vector3.up, roomScript.GetStartRotation());
			roomScript.IsTarget = true;
			// Unlike the start, the goal room is also cleared of IsCreateRoom.
			roomScript.IsCreateRoom = false;
			
			m_goalRoom = roomScript;
			
			GameObject.Destroy(roomScript.GetComponent<ItemCreator>());
		}
		
		if (cellData.HasUniqueObject)
		{
			// uniqueIndex stays -1 once every unique object is placed, and that -1 ends up in
			// UniqueType.
			Transform unique = CreateUniqueObject (out uniqueIndex);

			if (unique != null)
			{
				unique.parent = roomTransform;
				unique.localPosition = Vector3.zero;
				unique.localScale = Vector3.one;
			}
		}
		
		roomScript.HasGhost = cellData.HasGhostLocator;
		
		if (cellData.HasGhostLocator)
		{
			GhostLocator ghostLocator = GameObject.Instantiate<GhostLocator>(m_ghostLocatorPrefab);
			Transform ghostTransform = ghostLocator.transform;
			
			ghostTransform.parent = roomTransform;
			ghostTransform.ResetLocal();
			
			ghostLocator.ID = cellData.GhostLocatorID;
		}
		
		m_grid.GetCell(x, y).Room = roomScript;

		roomScript.UniqueType = uniqueIndex;
	
		return roomScript;
	}

	private Transform CreateUniqueObject(out int uniqueIndex)
	{
		uniqueIndex = -1;
	    
		// Checked first because GetUniqueIndex keeps drawing until it hits an unused slot and
		// would never stop if none were left.
		if (IsAllUniqueCreated())
		{
			return null;
		}

		uniqueIndex = GetUniqueIndex();
	    
		return GameObject.Instantiate<GameObject>(m_uniqueObjects[uniqueIndex]).transform;
	}

	private bool IsAllUniqueCreated()
	{
		// With no unique objects the loop does nothing and this returns true, so none are created.
		int count = m_hasCreatedUnique.Length;
		
		for (int i = 0; i < count; i++)
		{
			if(!m_hasCreatedUnique[i])
		    {
				return false;
		    }
		}
	    
		return true;
	}

	private int GetUniqueIndex()
	{	    
		// Draws random indices until one is unused, then marks it so each unique object is placed
		// at most once.
		int index = Random.Range(0, m_uniqueObjects.Count);
	    
		while (m_hasCreatedUnique[index])
		{
		    index = Random.Range(0, m_uniqueObjects.Count);
		}

		m_hasCreatedUnique[index] = true;
	    
		return index;
	}

	private void CreateAnswerList()
	{
		FixedMapPathFinder finder = new FixedMapPathFinder (m_grid);
		
		PathList = new List<Point>(5);
		
		PathList = finder.FindPath(m_startRoom.Index, m_goalRoom.Index);
		
		// Get the first path direction
		Vector3 currentDirection = GetDirections(m_startRoom.Index, PathList[0]);

		VoiceList = new List<SoundManager.VoiceType>();

	    // The list opens with Forward. Each later step adds Forward when the direction is
	    // unchanged, or a turn plus Forward. The last path point adds Goal.
	    VoiceList.Add(SoundManager.VoiceType.Forward);
	    // Figure out the voice order to play
		Quaternion[] rotationCheck = new Quaternion[]{Quaternion.Euler(0, 90, 0), Quaternion.Euler(0, -90, 0)};
		// Matched by position with rotationCheck: +90 degrees about Y gives TurnRight, -90 gives
		// TurnLeft.
		SoundManager.VoiceType[] rotationVoice = new SoundManager.VoiceType[]{SoundManager.VoiceType.TurnRight, SoundManager.VoiceType.TurnLeft};
		
		int pathCount = PathList.Count;
		int rotationCount = rotationCheck.Length;

		for (int i = 0; i < pathCount; i++)
		{
			// The final path point has no next step, so it closes the list with Goal.
			if (i + 1 >= pathCount)
			{				
				VoiceList.Add(SoundManager.VoiceType.Goal);
				break;
			}

			Vector3 directionOfNext = GetDirections (PathList[i], PathList[i + 1]);

			if (directionOfNext == currentDirection)
			{
				VoiceList.Add(SoundManager.VoiceType.Forward);
			}
			else
			{	
				// Both turns are tried in order. A match updates currentDirection, so the second
				// check starts from the new facing. Facing (0,0,1) with next step right: +90 gives
				// (1,0,0), adding TurnRight and Forward. A reversal matches neither turn and adds
				// nothing.
				for (int j = 0; j < rotationCount; j++)
				{
					CheckRotationVoice(ref currentDirection, directionOfNext, rotationCheck[j], rotationVoice[j]);
				}
			}
		}

        // Remove the second-last forward
        VoiceList.RemoveAt(VoiceList.Count - 2);

        //Add the start so you can see you did not hit the start when playing
		PathList.Insert(0, m_startRoom.Index);
		
	    Debug.Log("Answer voice count = " + VoiceList.Count);
	}

	/// <summary>
	/// Get the direction from the start room to the target room
	/// </summary>
	/// <returns>The direction</returns>
	/// <param name="start">Start room's index.</param>
	/// <param name="target">Target room's index.</param>
	private Vector3 GetDirections (Point start, Point target)
	{
		// A smaller grid Y means a row further up, which lies toward +Z. Identical points give
		// zero.
		if (target.X < start.X)
		{
			return Vector3.left;
		}
		else if(target.X > start.X)
		{
			return Vector3.right;
		}
		else if (target.Y < start.Y)
		{
			return new Vector3(0, 0, 1);
		}
		else if (target.Y > start.Y)
		{
			return new Vector3(0, 0, -1);
		}

		return Vector3.zero;
	}

	private bool IsOppositeDirection (Vector3 from, Vector3 to)
	{
		Vector3 oppositeDirection = -to;
		
		if (from == oppositeDirection)
		{
			return true;
		}
		
		return false;
	}	

	private void CheckRotationVoice(ref Vector3 facing, Vector3 directionOfNext, Quaternion rotation, SoundManager.VoiceType voiceToAdd)
	{
		Vector3 rotatedDirection = rotation * facing;

		// Passing -directionOfNext makes this test rotatedDirection == directionOfNext, an exact
		// match.
		if (IsOppositeDirection(rotatedDirection, -directionOfNext))
		{
			VoiceList.Add(voiceToAdd);
			// After a turn, player will proceed forward.
			VoiceList.Add(SoundManager.VoiceType.Forward);
			facing = rotatedDirection;
		}
	}

}
