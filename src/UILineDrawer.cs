/*
 * Draws one connection line between two grid nodes, as a UI rectangle stretched and rotated from a
 * start point toward the pointer while dragging. Each frame of a drag resizes the line and asks
 * the node manager whether the pointer has reached another node. On reaching a connectable
 * neighbour the line snaps to it, records itself on both nodes, and by default spawns a new line
 * from that node so the user can keep drawing a chain. Clicking a placed line removes it from both
 * nodes and destroys it.
 */
using UnityEngine;

public class UILineDrawer : MonoBehaviour
{
	private UINodeManager	m_nodeManager;
	private UINode			m_startNode;
	private UINode[]		m_connectedNodes;
	public bool	IsPlaced
	{
		get;
		set;
	}
	/// <summary>
	/// A line always joins exactly two nodes: its start and its target.
	/// </summary>
	private const int	_CONNECTABLE_NODE_COUNT = 2;
	private RectTransform	m_transform;
	private Vector3			m_startPosition;
	[SerializeField]
	private float	m_lineWidth = 1.0f;
	private bool	m_isDragging = false;
	private void Start()
	{
		m_transform	    = GetComponent<RectTransform>();
		// Setup assigns the start position as well, so when Setup runs before Start, this value is
		// the same one.
		m_startPosition = m_transform.position;
	}

	public void Setup(UINodeManager nodeManager, UINode startNode, Vector2 pos)
	{
		IsPlaced = false;
		// Fetched here as well as in Start because Setup can be called on a freshly created line
		// before its Start has run.
		m_transform = GetComponent<RectTransform>();

		m_nodeManager = nodeManager;
		m_startNode = startNode;
		m_startPosition = pos;
		m_transform.position = pos;

		m_connectedNodes = new UINode[_CONNECTABLE_NODE_COUNT];
	}

	private void Update()
	{
		if (m_isDragging)
		{
			Vector3 pos = GetDragPosition();
			UpdateSize(pos);
			UpdateCheck(pos);
		}
	}

	private Vector3 GetDragPosition()
	{
		// The editor reads the mouse and other builds read the first touch; with no touch the
		// result is the origin.
		if (Application.isEditor)
		{
			return Input.mousePosition;
		}
		Touch[] touches = Input.touches;

		if (touches.Length > 0)
		{
			return touches[0].position;
		}
		else
		{
			return Vector3.zero;
		}
	}
	public void UpdateSize(Vector3 position)
	{
		// The pivot sits at the left-middle edge, so the rectangle grows out of the start point:
		// from (0,0) to (3,4) the width is 5 and the rotation is atan2(4,3), about 53.13 degrees.
		Vector3 diff = position - m_startPosition;
		m_transform.sizeDelta = new Vector2(diff.magnitude, m_lineWidth);

		m_transform.pivot = new Vector2(0.0f, 0.5f);
		m_transform.position = m_startPosition;

		float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
		m_transform.rotation = Quaternion.Euler(0, 0, angle);
	}
	
	#region Line On/Off
		private void UpdateCheck(Vector2 pos)
	{
		UINode collideTarget = null;
		// The start node is passed so that hitting the node the line began from does not count as
		// a collision.
		if(m_nodeManager.IsCollideWithNode(pos, m_startNode, out collideTarget))
		{
			OnCollideWithNode(collideTarget);
		}
	}
	private void OnCollideWithNode(UINode target)
	{
		ConnectNodes(target);
	}
	/// <summary>
	/// The line is snapped to the target's centre and the drag stops before the nodes record it, so
	/// a placed line no longer follows the pointer.
	/// </summary>
	public bool ConnectNodes(UINode target, bool isCreateNewLine = true)
	{
		if(m_startNode.IsConnectable(target) == false)
		{
			return false;
		}

		UpdateSize(target.transform.position);
		EndDrag();
		
		IsPlaced = true;
		ConnectStartToTarget(target);

		if(isCreateNewLine)
		{
			CreateNewLine(target);
		}

		AdjustSize();
		return true;
	}
	private void ConnectStartToTarget(UINode target)
	{
		m_startNode.Connect(target, this);
		target.Connect(m_startNode, this);

		// These two slots are what DisconnectFromNodes later clears, so they must match the nodes
		// that were given this line.
		m_connectedNodes[0] = m_startNode;
		m_connectedNodes[1] = target;
	}
	/// <summary>
	/// After chaining, this line's start reference moves to the target and the new line is handed
	/// to the old start node; the new line starts dragging at once, so the chain continues without
	/// another press.
	/// </summary>
	private void CreateNewLine(UINode nextStartNode)
	{
		UILineDrawer newLine = m_nodeManager.CreateLine(nextStartNode, nextStartNode.Position);
		m_startNode.ReplaceLine(newLine);
		m_startNode = nextStartNode;
		newLine.StartDrag();
	}

	private void AdjustSize()
	{
		// The final length is the grid spacing rather than the measured distance, so placed lines
		// are of equal length.
		m_transform.sizeDelta = new Vector2(m_nodeManager.SpaceWidth, m_lineWidth);
	}
	#endregion

	#region Drag Events
		public void StartDrag()
	{
		m_isDragging = true;
	}
	public void EndDrag()
	{
		m_isDragging = false;
	}
	#endregion

	#region OnClick
		public void OnClick()
	{
		DisconnectFromNodes();
		Destroy(this.gameObject);
	}
	/// <summary>
	/// Clears this line from both endpoint nodes and empties its own slots, so calling it again
	/// does nothing.
	/// </summary>
	public void DisconnectFromNodes()
	{
		for(int i = 0; i < _CONNECTABLE_NODE_COUNT; ++i)
		{
			if(m_connectedNodes[i] != null)
			{
				m_connectedNodes[i].DisconnectLine(this);
			}
			m_connectedNodes[i] = null;
		}
	}
	#endregion


}
