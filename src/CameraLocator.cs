/*
 * Stores an ID that orders locators and, on request, spawns a UI icon under the locator carrying
 * that ID.
 */
using UnityEngine;

public class CameraLocator : MonoBehaviour
{
	[SerializeField]
	private CameraLocatorUI m_uiPrefab;

	/// <summary>
	/// The identifier of this Locator.
	/// </summary>
	/// <value>The identifier.</value>
	public int ID { get; set; }

	public void CreateIcon()
	{
		CameraLocatorUI newIcon = Instantiate(m_uiPrefab);

		newIcon.transform.SetParent(transform);
		newIcon.transform.ResetLocal();
		newIcon.Index = ID;
	}

	public static int CompareID(CameraLocator a, CameraLocator b)
	{
		// The sign of the difference gives the order: IDs 2 and 5 yield -3, so a sorts first.
		return a.ID - b.ID;
	}
}
