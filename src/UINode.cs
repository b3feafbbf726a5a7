/*
 * One cell of the map editor grid, holding its editable data and up to four connection lines keyed
 * by direction. Dragging from the node creates a line through the owning manager; lines left
 * unplaced at the end of the drag are destroyed. Two nodes may connect only if they are grid
 * neighbours in the same row or column with that side still free. The node also turns its lines
 * and data into a text cell for export and shows its data as label text and colour.
 */
using Game.Map.Editor;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class UINode : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public enum Directions
	{
		Up,
		Down,
		Right,
		Left,
		Max,
	}
	private Dictionary<Directions, UILineDrawer>	m_lines;
	public Dictionary<Directions, UILineDrawer>		Lines{ get{ return m_lines; } }
	private Image		m_image;
	private Text		m_text;
	public UINodeData	Data{ get; protected set; }
	private RectTransform	m_transform;


	private UILineDrawer	m_line;
	private UINodeManager	m_owner;
	private float			m_radius;
	public	bool			IsInitialized = false;
	public Point			Index{ get; set; }
	public bool				IsDragging{ get; private set; }

	#region Text Colours
		[SerializeField]
	private string	m_emptyDataString = "N/A";
	[SerializeField]
	private Color	m_normalColour = Color.white;
	[SerializeField]
	private Color	m_viewColour = Color.red;
	#endregion

	private void Start()
	{
		IsDragging	= false;
		m_image		= GetComponent<Image>();
		m_transform = GetComponent<RectTransform>();

		// The hit radius is the rect width scaled by the root canvas factor, so it is measured in
		// the same screen units as pointer positions.
		m_radius	= m_transform.rect.width * m_transform.root.GetComponent<Canvas>().scaleFactor;
		m_text		= GetComponentInChildren<Text>();
		Data		= new UINodeData();

		m_owner		= m_transform.GetComponentInParent<UINodeManager>();
		SetupLines();

		IsInitialized = true;
	}
	
	#region Setup Lines
		private void SetupLines()
	{
		m_lines = new Dictionary<Directions, UILineDrawer>();

		for(int i = 0; i < (int)Directions.Max; ++i)
		{
			// Every direction except Max gets a key with a null value, so a null value means that
			// side is free.
			m_lines.Add((Directions)i, null);
		}
	}
	public void ReplaceLine(UILineDrawer line)
	{
		m_line = line;
	}
	#endregion

	public float	Radius{ get{ return m_radius; } }
	public Vector2	Position{ get{ return m_transform.position; } }

	public void OnBeginDrag(PointerEventData ped)
	{
		IsDragging = true;
		m_line = m_owner.CreateLine(this, m_transform.position);
		m_line.StartDrag();
	}

	public void OnDrag(PointerEventData ped)
	{
		
	}

	public void OnEndDrag(PointerEventData ped)
	{
		UpdateColour();
		IsDragging = false;
		// A line that never reached another node is discarded; placed lines stay and the manager
		// then removes any other stray lines.
		if(m_line.IsPlaced == false)
		{
			Destroy(m_line.gameObject);
			m_line = null;
		}

		m_owner.DestroyAllUnattachedLines();
	}


	public bool IsCollide(Vector2 pos)
	{
		return (Vector2.Distance(m_transform.position, pos) <= m_radius);
	}

	#region Connection
		/// <summary>
		/// Rejects diagonals and cells more than one step apart, then checks that the side facing
		/// the other node is free. For example, (2,3) to (3,3) is Right and allowed if that slot is
		/// empty; (2,3) to (3,4) is refused as diagonal.
		/// </summary>
		public bool IsConnectable(UINode other)
	{
		if(Index.X != other.Index.X &&
		   Index.Y != other.Index.Y)
		{
			return false;
		}

		if(Mathf.Abs(Index.X - other.Index.X) > 1 ||
		   Mathf.Abs(Index.Y - other.Index.Y) > 1)
		{
			return false;
		}

		Directions direction = IndexToDirection(Index, other.Index);
		return m_lines[direction] == null;
	}

	public void Connect(UINode target, UILineDrawer line)
	{
		Directions direction = IndexToDirection(Index, target.Index);
		if(direction == Directions.Max)
		{
			return;
		}

		m_lines[direction] = line;
	}

	/// <summary>
	/// X is tested before Y, so for neighbours exactly one axis decides; identical indices give
	/// Max.
	/// </summary>
	public static Directions IndexToDirection(Point from, Point to)
	{
		if(to.X < from.X)
		{
			return Directions.Left;
		}

		if(to.X > from.X)
		{
			return Directions.Right;
		}

		if(to.Y < from.Y)
		{
			return Directions.Up;
		}

		if(to.Y > from.Y)
		{
			return Directions.Down;
		}
		return Directions.Max;
	}
	
	public static Point DirectionToIndex(Directions direction)
	{
		if(direction == Directions.Left)
		{
			return new Point(-1, 0);
		}
		if(direction == Directions.Right)
		{
			return new Point(+1, 0);
		}
		if(direction == Directions.Down)
		{
			return new Point(0, -1);
		}
		if(direction == Directions.Up)
		{
			return new Point(0, +1);
		}

		return Point.Zero;
	}

	/// <summary>
	/// Only the first slot holding this line is cleared; the early return also avoids writing to
	/// the dictionary while it is being enumerated.
	/// </summary>
	public void DisconnectLine(UILineDrawer line)
	{
		foreach(KeyValuePair<Directions, UILineDrawer> pair in m_lines)
		{
			if(pair.Value == line)
			{
				m_lines[pair.Key] = null;
				return;
			}
		}
	}

	public void DestroyAllLines()
	{
		// Keys are gathered first because changing the dictionary inside the foreach would
		// invalidate its enumerator.
		List<Directions> removeList = new List<Directions>();
		foreach(var pair in m_lines)
		{
			if(pair.Value == null)
			{
				continue;
			}
			removeList.Add(pair.Key);
		}

		int count = removeList.Count;
		for(int i = 0; i < count; ++i)
		{
			UILineDrawer line = m_lines[removeList[i]];
			// Disconnecting clears the line from the node at its other end as well as this one.
			line.DisconnectFromNodes();
			Destroy(line.gameObject);
			m_lines[removeList[i]] = null;
		}
	}
	#endregion

	public string ConvertToData()
	{
		// The cell text is the room ID worked out from which directions have lines, followed by
		// the data's own text.
		string data = CreateRoomTypeString();
		data += Data.ToString();

		return data;
	}

	private string CreateRoomTypeString()
	{
		return new RoomTypeGenerator().GetRoomID(m_lines).ToString();
	}

	#region Data Manipulation
	public void OnClick()
	{
		m_owner.ShowProperty(this);
	}

	public void OnDataChange()
	{
		UpdateText();
		UpdateColour();
	}

	public void UpdateText()
	{
		m_text.text = Data.ToString();
		// Data that prints as empty shows the placeholder instead, so the cell never appears
		// blank.
		if(m_text.text == string.Empty)
		{
			m_text.text = m_emptyDataString;
		}
	}

	public void UpdateColour()
	{
		if(Data.HasView)
		{
			m_image.color = m_viewColour;
			return;
		}

		m_image.color = m_normalColour;
	}
	#endregion

	public void Reset()
	{
		DestroyAllLines();
		Data.Reset();
		OnDataChange();
	}
}
