/*
 * A 2D map tile that scales to its target scale with iTween when popped up, showing its locator
 * marker at the same time. While it scales, Update copies the tile's scale onto the marker's first
 * child each frame, and the completion callback copies it once more. Setup or DoDefaultRotation
 * must run first to cache the transform.
 */
using UnityEngine;

public class MapTile2D : MonoBehaviour {

	/// <summary>
	/// Gets or sets the locator UI.
	/// </summary>
	/// <value>The locator UI.</value>
	public Transform LocatorUI {get; set;}

	
	private Transform m_transform;

	private bool m_isScaling;

	/// <summary>
	/// Gets the transform.
	/// </summary>
	/// <value>The transform.</value>
	public Transform MyTransform
	{
		get
		{
			return m_transform;
		}
	}
	
	[SerializeField]
	private float m_scaleDuration = 1;
	
	[SerializeField]
	private Vector3 m_defaultRotation = Vector3.zero;
	
	[SerializeField]
	private Vector3 m_targetScale = Vector3.one;
	
	[SerializeField]
	private iTween.EaseType m_easeType = iTween.EaseType.easeInBounce;
	
	public void DoDefaultRotation()
	{
		m_transform = transform; 
		m_transform.Rotate(m_defaultRotation.x, 0, 0, Space.World);
	}
	
	public void Setup()
	{
		m_isScaling = false;
		m_transform = transform;
	}

	public void Popup()
	{
		// Already at target scale means already popped, so repeat calls do nothing.
		if (m_transform.localScale == m_targetScale)
		{
			return;
		}

		m_isScaling = true;
		// iTween calls OnPopupComplete by name on this object when scaling ends.
		iTween.ScaleTo(gameObject, iTween.Hash
		               (
					       "x", m_targetScale.x,
					       "y", m_targetScale.y,
					       "z", m_targetScale.z,
					       "time", m_scaleDuration,
					       "easetype", m_easeType,
					       "islocal", true,
		               	   "oncomplete","OnPopupComplete"
		));

		if (LocatorUI != null)
		{
			LocatorUI.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Raises the popup complete event.
	/// </summary>
	private void OnPopupComplete()
	{
		m_isScaling = false;
		
		if (LocatorUI != null)
		{
			LocatorUI.GetChild(0).localScale = m_transform.localScale;
		}
	}

	void Update()
	{
		if (m_isScaling && LocatorUI != null)
		{
			LocatorUI.GetChild(0).localScale = m_transform.localScale;
		}
	}

}
