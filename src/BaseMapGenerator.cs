using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Main script for generating the map
/// </summary>
public class BaseMapGenerator : MonoBehaviour 
{
	[SerializeField]
	protected Grid m_grid;

	[SerializeField]
	protected Vector2 m_cellSpacing = Vector2.zero;

	[SerializeField]
	protected GameObject m_startObject;

	[SerializeField]
	protected GameObject m_goalObject;

	[SerializeField]
	protected GhostLocator m_ghostLocatorPrefab;

	[SerializeField]
	protected List<GameObject> m_uniqueObjects;

	[SerializeField]
	protected string m_cameraLocatorName;

	protected Transform m_transform;

	protected Room m_startRoom;
	protected Room m_goalRoom;

	/// <summary>
	/// One flag per unique object, so each unique object is placed at most once per map.
	/// </summary>
	protected bool[] m_hasCreatedUnique;

	public List<Point> PathList { get; protected set; }

	public List<SoundManager.VoiceType> VoiceList { get; protected set; }

	/// <summary>
	/// Gets the grid.
	/// </summary>
	/// <value>The grid.</value>
	public Grid Grid
	{
		get
		{
			return m_grid;
		}
	}

	/// <summary>
	/// Gets the start room.
	/// </summary>
	/// <value>The start room.</value>
	public Room StartRoom
	{
		get
		{
			return m_startRoom;
		}
	}

	/// <summary>
	/// Gets the goal room.
	/// </summary>
	/// <value>The goal room.</value>
	public Room GoalRoom
	{
		get
		{
			return m_goalRoom;
		}
	}
	
	/// <summary>
	/// Gets the spacing (distance between cells).
	/// </summary>
	public float Spacing
	{
		// Only the X spacing is used; the map view expects X and Y spacing to be equal.
		get { return m_cellSpacing.x; }
	}

	protected void SetupUniqueFlags()
	{
		m_hasCreatedUnique = new bool[m_uniqueObjects.Count];
	    
		for (int i = 0; i < m_hasCreatedUnique.Length; i++)
		{
		    m_hasCreatedUnique[i] = false;
		}
	}

}
