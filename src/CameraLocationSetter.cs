using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Updates the transform of the camera locator to next used locator's.
/// </summary>
public class CameraLocationSetter : MonoBehaviour
{
	/// <summary>
	/// The transform of this gameobject.
	/// </summary>
	private Transform m_transform;

	/// <summary>
	/// Used camera locator list
	/// </summary>
	private List<GameObject> m_usedLocations;

	/// <summary>
	/// All locator gameobjects in the room.
	/// </summary>
	private GameObject[] m_locations;

	/// <summary>
	/// Locator index number to use next.
	/// </summary>
	private int m_locatorIndex;

	/// <summary>
	/// While locator index search decided with order, or not.
	/// </summary>
	[SerializeField]
	private bool m_isRandomView = true;

	/// <summary>
	/// The transform of camera gameobject.
	/// </summary>
	private Transform m_camera;

	/// <summary>
	/// Whether locator has removed null element.
	/// </summary>
	public bool HasRemovedNull { get; private set;}

	/// <summary>
	/// Called by Unity Engine, just after creation.
	/// </summary>
	void Start ()
	{
		// Start only prepares state; the locator array stays null until CheckLocatorValidity fills
		// it from the scene, so HasStarted is false before then.
		m_locatorIndex = 0;
		HasRemovedNull = false;
		m_usedLocations = new List<GameObject>();
		m_transform = transform;
	}

	/// <summary>
	/// Whether this Setter object has started or not.
	/// </summary>
	public bool HasStarted
	{
		get
		{
			// All four must hold: SetupLocation reads m_transform and m_usedLocations, and
			// HasRemovedNull only becomes true once RemoveNullLocators kept at least one locator.
			return m_usedLocations != null && 
				m_transform != null &&
				m_locations != null &&
				HasRemovedNull;
		}
	}

	/// <summary>
	/// Whether all locator are used or nor.
	/// </summary>
	public bool IsAllLocationUsed
	{
		// Reads m_locations directly, so calling this before the locator array is found throws.
		get { return m_usedLocations.Count == m_locations.Length; }
	}

	/// <summary>
	/// The transform of currently used locator's.
	/// </summary>
	public Transform LastLocationUsed
	{
		// Throws when nothing has been used yet; check HasUsedLocation first.
		get { return m_usedLocations[m_usedLocations.Count - 1].transform; }
	}

	/// <summary>
	/// Number of the used locators
	/// </summary>
	public int UsedLocationCount
	{
		get { return m_usedLocations.Count; }
	}

	/// <summary>
	/// Number of the locators
	/// </summary>
	public int LocationCount
	{
		get { return m_locations.Length; }
	}

	/// <summary>
	/// Number of remaining locations
	/// </summary>
	public int RemainingLocationCount
	{
		get { return LocationCount - UsedLocationCount; }
	}

	/// <summary>
	/// Returns true if this has at least 1 used location.
	/// </summary>
	public bool HasUsedLocation
	{
		get
		{
			// Guards the window before Start has run, when the list does not exist yet.
			if (m_usedLocations == null)
				return false;

			return UsedLocationCount > 0;
		}
	}

	/// <summary>
	/// Transform of current locator.
	/// </summary>
	public Transform CurrentLocation
	{
		get { return m_locations[m_locatorIndex].transform; }
	}

	/// <summary>
	/// Transform of next locator.
	/// </summary>
	public Transform NextLocation
	{
		// No bounds check: on the last locator this reads past the array end.
		get { return m_locations[m_locatorIndex + 1].transform; }
	}

	/// <summary>
	/// Setup position of the locator gameobject.
	/// </summary>
	/// <returns>Transform of used locator.</returns>
	public Transform SetupLocation()
	{
		// An empty or missing locator array means the scene has not been searched yet, so nothing
		// is placed and the caller gets null.
		if (!IsLocatorListValid()) 
			return null;

		// Locators may have been destroyed since the last search; dropping them keeps the random
		// pick from landing on a null entry.
		RemoveNullLocators();

		int locatorSize = m_locations.Length;

		GameObject target = FindTargetLocation(locatorSize);

		Transform targetTransform = target.transform;
		m_transform.position = targetTransform.position;

		// Picks 0 to 3 quarter turns, so the view faces one of four directions, for example 2
		// gives a 180 degree turn.
		int randomAmount = Random.Range(0, 4);
		m_transform.Rotate(Vector3.up, 90 * randomAmount);
		// Resets the camera's own rotation so only the setter's yaw sets where it looks.
		m_camera.localRotation = Quaternion.identity;

		// Recorded after placement so LastLocationUsed returns the locator just moved to.
		m_usedLocations.Add(target);

		Debug.Log("Used camera Locations : " + m_usedLocations.Count + " out of " +m_locations.Length+ " locations are used");

		return targetTransform;
	}

	/// <summary>
	/// Finds the location to use next.
	/// </summary>
	/// <returns>Locator gameobject which has valid transform.</returns>
	/// <param name="locatorSize">Locator count.</param>
	private GameObject FindTargetLocation(int locatorSize)
	{
		return m_isRandomView ? FindRandomLocation(locatorSize) : FindNextLocation();
	}

	/// <summary>
	/// Find random locator location.
	/// </summary>
	/// <param name="locatorSize">Locator count.</param>
	private GameObject FindRandomLocation(int locatorSize)
	{
		// Retries until an unused locator comes up; once every locator is used this loop never
		// ends, so callers must check IsAllLocationUsed first.
		GameObject target = null;

		while (target == null)
		{
		    int randomIndex = Random.Range(0, locatorSize);
			if (m_usedLocations.Contains(m_locations[randomIndex]))
			{
				continue;
			}
			else
			{
				target = m_locations[randomIndex];
			}
		}

		return target;
	}

	/// <summary>
	/// Finds next only location everytime called.
	/// </summary>
	private GameObject FindNextLocation()
	{
		// Post-increment hands out locators in ID order; once the index passes the array end the
		// next call throws.
		return m_locations[m_locatorIndex++];
	}


	/// <summary>
	/// Setups the location.
	/// </summary>
	/// <param name="target">Target.</param>
	public void SetupLocation(Transform target)
	{
		m_transform.position = target.position;
		m_transform.rotation = target.rotation;
	}

	/// <summary>
	/// Called by Unity Engine, every frames.
	/// </summary>
	void Update()
	{
		// Runs every frame but returns at once while the array holds data, so the scene search
		// only repeats when it is empty.
		CheckLocatorValidity();
	}

	/// <summary>
	/// Checks the locator validity. If it is null, search again.
	/// </summary>
	public void CheckLocatorValidity()
	{
		// m_locations have valid data
		if (IsLocatorListValid())
			return;

		// Rooms create and destroy their locators at runtime, so the array is rebuilt from the tag
		// rather than set up once.
		m_locations = GameObject.FindGameObjectsWithTag("CameraLocator");

		RemoveNullLocators();

		// Sort locator by theirs id
		System.Array.Sort(m_locations, CompareLocators);

		// Update camera transform
		m_camera = Camera.main.transform;
	}

	/// <summary>
	/// Compares the ID of the locator.
	/// </summary>
	/// <param name="a">Camera Locator Gameobject.</param>
	/// <param name="b">Camera Locator Gameobject.</param>
	private static int CompareLocators(GameObject a, GameObject b)
	{
		// Subtracting IDs orders ascending; it relies on the IDs being small enough that the
		// difference cannot overflow.
		return a.GetComponent<CameraLocator>().ID - b.GetComponent<CameraLocator>().ID;
	}

	/// <summary>
	/// Removes the null locators from the array.
	/// </summary>
	public void RemoveNullLocators()
	{
		List<GameObject> locatorList = new List<GameObject>();

		int length = m_locations.Length;
		for (int i = 0; i < length; ++i)
		{
			if (m_locations[i] == null)
				continue;

			locatorList.Add (m_locations[i]);
		}

		// If every entry was null the old array is kept and HasRemovedNull stays false, so
		// HasStarted keeps reporting not started.
		if (locatorList.Count > 0)
		{
			m_locations = null;
			m_locations = locatorList.ToArray();

			Debug.Log("Null Locators Removed! - Locator count = " + m_locations.Length);

			HasRemovedNull = true;
		}
	}

	/// <summary>
	/// Whether Locator has valid data. An array whose locators were all destroyed is not, so the
	/// scene is searched again.
	/// </summary>
	private bool IsLocatorListValid()
	{
		return !(m_locations == null || m_locations.Length == 0 || System.Array.TrueForAll(m_locations, locator => locator == null));
	}

	/// <summary>
	/// Creates the icons in locators.
	/// </summary>
	public void CreateIconsInLocators()
	{
		int count = m_usedLocations.Count;
		for (int i = 0; i < count; ++i)
		{
			// A used locator may have been destroyed with its room, so it is skipped instead of
			// dereferenced.
			if (m_usedLocations[i] == null)
				continue;

			m_usedLocations[i].GetComponent<CameraLocator>().CreateIcon();
		}
	}
}
