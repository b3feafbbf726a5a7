/*
 * Keeps a UI element over a world object. Each frame it projects the object through the main
 * camera and places the element relative to the canvas centre, plus an offset.
 */
using UnityEngine;

public class UIWorldSpaceAdjuster : MonoBehaviour
{
    [SerializeField]
    public Transform ToFollow;
    [SerializeField]
    private Vector2 m_offset;
    [SerializeField]
    private RectTransform m_canvasTransform;

    private RectTransform m_transform;

    private void Start()
    {
        m_transform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Nothing moves until a target is set, either in the inspector or through Setup.
        if (ToFollow == null)
        {
            return;
        }

        Vector2 position = RectTransformUtility.WorldToScreenPoint(Camera.main, ToFollow.position);
        // For example, screen point (800,450), canvas size (1600,900) and offset (0,20) give
        // (800-800, 450-450+20) = (0,20).
        m_transform.anchoredPosition = position - (m_canvasTransform.sizeDelta / 2) + m_offset;
    }

    public void Setup(Transform toFollow, RectTransform canvasTransform, Vector2 offset)
    {
        this.ToFollow = toFollow;
        this.m_offset = offset;
        this.m_canvasTransform = canvasTransform;
    }
}
