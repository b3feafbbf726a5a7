using UnityEngine;

/// <summary>
/// Zooms the camera it sits on with a two-finger pinch, keeping the field of view between
/// m_minFieldOfView and m_maxFieldOfView. Spreading the fingers zooms in.
/// </summary>
public class PinchZoomer : MonoBehaviour
{
    [SerializeField]
    private float m_zoomSpeed = 0.1f;

    [SerializeField]
    private float m_minFieldOfView = 20f;

    [SerializeField]
    private float m_maxFieldOfView = 60f;

    private Camera m_camera;

    private void Start()
    {
        m_camera = GetComponent<Camera>();
    }

    private void Update()
    {
        Touch[] touches = Input.touches;
        if (touches.Length != 2)
        {
            return;
        }

        // Finger distance this frame against the last one.
        Vector2 previous0 = touches[0].position - touches[0].deltaPosition;
        Vector2 previous1 = touches[1].position - touches[1].deltaPosition;
        float previousDistance = (previous0 - previous1).magnitude;
        float distance = (touches[0].position - touches[1].position).magnitude;

        float fieldOfView = m_camera.fieldOfView - (distance - previousDistance) * m_zoomSpeed;
        m_camera.fieldOfView = Mathf.Clamp(fieldOfView, m_minFieldOfView, m_maxFieldOfView);
    }
}
