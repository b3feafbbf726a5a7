using UnityEngine;
using System.Collections.Generic;

public class Room : MonoBehaviour
{
	/// <summary>
	/// Rotation times for 360 degree rotation.
	/// </summary>
	public const int _ROTATE_COUNT = 4;

	/// <summary>
	/// Amount of the turming rotation amount.
	/// </summary>
	public const float _ROTATE_AMOUNT = 90.0f;

	/// <summary>
	/// Using radius when checking invalid rooms.
	/// </summary>
	private const float _CONNECTOR_RADIUS = 0.75f;

	/// <summary>
	/// Kinds of room types.
	/// </summary>
	public enum RoomType
	{
		Cross,
		T,
		L,
		ReverseL,
		Straight,
		End,
		Empty,
		Max
	}

	/// <summary>
	/// Type of this instance.
	/// </summary>
	[SerializeField] public RoomType Type;

	/// <summary>
	/// Parent transform of the connector gameobjects.
	/// </summary>
	[SerializeField] private Transform m_connectorRoot;

	/// <summary>
	/// Model prefab of this room.
	/// </summary>
	[SerializeField] private Transform m_roomModelPrefab;

	/// <summary>
	/// Transfrom of this instance, cashed this.transform.
	/// </summary>
	private Transform m_transform;

	/// <summary>
	/// Room model data in this.
	/// </summary>
	private Transform m_roomData;

	/// <summary>
	/// Locator for 3d camera movement.
	/// </summary>
	private CameraLocator m_cameraLocator;

	/// <summary>
	/// Whether this instance is used for starting point.
	/// </summary>
	public bool IsTarget { get; set; }

	/// <summary>
	/// Whether this instance is out of the player range.
	/// </summary>
	public bool IsDisabled { get; set; }

	/// <summary>
	/// Whether this instance is created in run time or not.
	/// </summary>
	public bool IsCreateRoom {get; set;}

	/// <summary>
	/// Identification in camera locator data.
	/// </summary>
	public int CameraLocatorID { get; set; }

	/// <summary>
	/// Whether this instance has camera locator or not.
	/// </summary>
	public bool HasLocator
	{
		// A negative ID means this room has no camera locator.
		get { return CameraLocatorID >= 0; }
	}

	public int UniqueType{get;set;}

	public bool HasUnique
	{
		// A negative value means this room has no unique content.
		get{return UniqueType >= 0; }
	}

	public bool HasGhost { get; set; }

	/// <summary>
	/// The index of this room used by grid instance.
	/// </summary>
	private Point m_index = new Point(-1, -1);

	/// <summary>
	/// List of item/event which created this room.
	/// </summary>
	private List<Item.ItemTypes> m_itemList = new List<Item.ItemTypes>();

	public int ItemListCount
	{
		get { return m_itemList.Count; }
	}

	/// <summary>
	/// Called just after creation by Unity Engine.
	/// </summary>
	void Start () 
	{
		IsDisabled = false;
		m_transform = transform;

		InstantiateRoomData();
	}

	/// <summary>
	/// Converts singleton prefab to quick accesor variable.
	/// </summary>
	private void InstantiateRoomData()
	{
		// Without a model there is no room data; any locator on the room itself is still removed.
		if (m_roomModelPrefab == null)
		{
			DestroyCameraLocator();
			return;
		}

		m_roomData = Instantiate(m_roomModelPrefab);
		m_roomData.SetParent(m_transform, false);

		// Looks only after the model is parented, so a locator inside the model is found too.
		m_cameraLocator = GetComponentInChildren<CameraLocator>();

		// Configure camera locator
		if (HasLocator)
		{
			// The locator's ID is what CameraLocationSetter sorts by.
			m_cameraLocator.ID = CameraLocatorID;
		}
		else
			DestroyCameraLocator();
		
		if(HasUnique || IsTarget)
		{
			 // Target rooms and rooms with unique content get no random items.
			 Destroy(m_roomData.GetComponent<ItemCreator>());
		}

		if(IsTarget && !IsCreateRoom)
		{
			var children = m_roomData.transform;
			// For a target room that was not made at runtime, the model's last child is removed;
			// this depends on the model's child order.
			Destroy(children.GetChild(children.childCount-1).gameObject);
		}
	}

	private void DestroyCameraLocator()
	{
		if (m_cameraLocator == null)
		{
			m_cameraLocator = GetComponentInChildren<CameraLocator>();

			if (m_cameraLocator == null)
				return;
		}

		Destroy(m_cameraLocator.gameObject);
		m_cameraLocator = null;
	}

	/// <summary>
	/// Camera locator prefab reference.
	/// </summary>
	public CameraLocator CameraLocator
	{
		get { return m_cameraLocator; }
	}

	/// <summary>
	/// Cell index of this room on Grid.
	/// </summary>
	/// <value>The index.</value>
	public Point Index
	{
		get { return m_index; }
	}

	/// <summary>
	/// Comparator root reference.
	/// </summary>
	public Transform ConnectorRoot
	{
		get { return m_connectorRoot; }
	}

	/// <summary>
	/// Whether the current room is deadend that has only one exit.
	/// </summary>
	/// <value><c>true</c> if this instance is deadend; otherwise, <c>false</c>.</value>
	public bool IsDeadEnd
	{
		get
		{
			return m_connectorRoot.childCount == 1;
		}
	}

	/// <summary>
	/// Sets the index of this room in Grid.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void SetIndex(int x, int y)
	{
		m_index.X = x;
		m_index.Y = y;
	}

	/// <summary>
	/// Gets the comparator next to opposite direction from arg. 
	/// </summary>
	/// <returns>The comparator in direction.</returns>
	/// <param name="direction">Direction.</param>
	public Transform GetConnectorInDirection(Vector3 direction)
	{
		if (m_connectorRoot == null)
			return null;

		int connectorCount = m_connectorRoot.childCount;

		for (int i = 0; i < connectorCount; ++i)
		{
			Transform connector = m_connectorRoot.GetChild(i);
			Vector3 connectorDirection = connector.GetComponent<RoomConnector>().GetDirectionVectorFromRoom();

			// An exact vector compare, so the connector directions must be exact axis vectors for
			// a match.
			if (direction == connectorDirection)
				return connector;
		}

		return null;
	}

	/// <summary>
	/// Rotate this instance by parameter 90degrees around world up axis.
	/// </summary>
	/// <param name="isReverse">true if you want to turn reverse.</param>
	public void Rotate(bool isReverse = false)
	{
		// Rotate can be called before Start when the generator turns a room it just instantiated.
		if (m_transform == null)
			m_transform = transform;

		if (isReverse)
			m_transform.Rotate(Vector3.up, -_ROTATE_AMOUNT);
		else
			m_transform.Rotate(Vector3.up, _ROTATE_AMOUNT);
	}

	/// <summary>
	/// Determines whether this instance room is in valid place.
	/// </summary>
	/// <returns><c>true</c> if this instance is room in valid place the specified connector intending = "excludedConnector";
	/// otherwise, <c>false</c>.</returns>
	/// <param name="excludedConnector">Excluding connector from checking process.</param>
	public bool IsRoomInValidPlace(Transform excludedConnector)
	{
		List<RoomConnector> comparators = new List<RoomConnector>();

		int connectorCount = m_connectorRoot.childCount;

		for (int i = 0; i < connectorCount; ++i) 
		{
			Transform connector = m_connectorRoot.GetChild(i);

			if (connector == excludedConnector)
				continue;

			// The neighbour must have a doorway pointing back, the reverse of this connector's
			// direction.
			Vector3 oppositeDirection = connector.GetComponent<RoomConnector>().GetDirectionVectorFromRoom();
			oppositeDirection *= -1;

			// Finds whatever room sits at this doorway; only the first collider is looked at.
			Collider[] colliders = Physics.OverlapSphere(connector.position, _CONNECTOR_RADIUS);

			// Skips empty space, things that are not rooms, and this room itself.
			if(colliders == null || colliders.Length <= 0 || colliders[0].gameObject.tag != "Room"
				|| colliders[0].gameObject == gameObject)
				continue;

			Transform target = colliders[0].GetComponent<Room>().GetConnectorInDirection(oppositeDirection);
			if (target == null)
			{
				Debug.Log("Is Invalid Room! : Connector is facinf wall");
				return false;
			}

			RoomConnector comparator = target.GetComponent<RoomConnector>();
			comparators.Add(comparator);
		}

		// Once every connector has passed, marks the neighbours' doors as used so the generator does
		// not build a second room there.
		foreach (RoomConnector comparator in comparators)
			comparator.IsConnected = true;
		return true;
	}

	/// <summary>
	/// Gets the rotation of the orgin(local) at first comparator.
	/// </summary>
	/// <returns>The start rotation.</returns>
	public float GetStartRotation()
	{
		Transform firstConnector = m_connectorRoot.GetChild(0);
		Vector3 localDirection = firstConnector.GetComponent<RoomConnector>().GetDirectionVectorFromRoom();

		// Maps the first connector's direction to a yaw, for example left gives 180; any other
		// direction gives 0.
		if(localDirection == Vector3.left)
			return 180;
		else if(localDirection == Vector3.right)
			return 0;
		else if(localDirection == Utility.UpVector)
			return 270;
		else if(localDirection == Utility.DownVector)
			return 90;
			
		return 0;
	}

	/// <summary>
	/// Determines whether the room specified is deadend.
	/// </summary>
	/// <param name="room">Room.</param>
	public static bool IsDeadend(Room room)
	{
		// Uses the type, while IsDeadEnd counts connectors; the two can disagree.
		return room.Type == RoomType.End;
	}

	/// <summary>
	/// Sets to enable all colliders in this room.
	/// </summary>
	public void SetColliderEnable(bool isEnabled)
	{
		Collider[] colliders = GetComponentsInChildren<Collider>();

		if (colliders == null)
			return;

		int length = colliders.Length;

		for (int i = 0; i < length; ++i)
			colliders[i].enabled = isEnabled;
	}

	/// <summary>
	/// Shrink to zero scale.
	/// </summary>
	public void Shrink()
	{
		// Popup later scales back to one; Popup skips only a room already at full scale.
		m_transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// Pops up with the specified duration.
	/// </summary>
	/// <param name="duration">Duration.</param>
	public void Popup(float duration)
	{
		// No need to do anything
		if (m_transform.localScale == Vector3.one)
			return;

		iTween.ScaleTo(gameObject, Vector3.one, duration);
	}

	public Vector3 GetAdventurerPosition()
	{
		return m_transform.position;
	}

	public void AddItemTypeToList(Item.ItemTypes toAdd)
	{
		m_itemList.Add(toAdd);
	}

	public bool IsItemInList(Item.ItemTypes type)
	{
		return m_itemList.Contains(type);
	}

	public List<Point> GetDirectionsToConnectedRooms()
	{
		List<Point> pointList = new List<Point>();
		int connectorCount = m_connectorRoot.childCount;

		for (int i = 0; i < connectorCount; ++i) 
		{
			Transform connector = m_connectorRoot.GetChild(i);
			
			Vector3 direction = connector.GetComponent<RoomConnector>().GetDirectionVectorFromRoom();
			
			// Casting truncates, so only exact axis directions give a unit step.
			pointList.Add(new Point ((int)direction.x, (int)direction.z));
		}

		return pointList;
	}
}
