/*
 * Menu window whose Close fades its Image to transparent over m_closeDuration. Update drives the
 * tweener, and OnCloseEnd is left for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMenuWindowBase : MonoBehaviour
{	
	protected Image m_image;
	
	protected Tweener<Color> m_colourTweener;

	[SerializeField]
	protected float m_closeDuration;

	void Start()
	{
		m_image = GetComponent<Image>();
		
		// Created in Start, so Close must not be called before Start.
		m_colourTweener = new Tweener<Color>(Color.Lerp);
	}
	
	void Update()
	{
		if (m_colourTweener.IsActive)
		{
			m_colourTweener.Update(Time.deltaTime);
			m_image.color = m_colourTweener.CurrentValue;
		}

	}

	public virtual void OnSelected()
	{}

	public void Close ()
	{
		Color currentCol = m_image.color;
		// Keeps the RGB values and only drops alpha to 0.
		Color transparent = new Color(currentCol.r, currentCol.g, currentCol.b, 0);

		m_colourTweener.Start(currentCol, transparent, m_closeDuration, OnCloseEnd);
	}
	
	protected virtual void OnCloseEnd ()
	{}
	
}
