/*
 * Moves and turns the object it sits on by driving two tweeners, one for position and one for
 * rotation, which Update advances each frame by the frame time and writes back to the transform.
 * Move, Rotate and RotateFromSelf only start a tween, and IsIdle reports true once neither tween
 * is active. Start must run before any of these calls, because it creates the tweeners and caches
 * the transform.
 */
using UnityEngine;

public class Adventurere : MonoBehaviour
{
    private const int _LOCATOR_INDEX = 1;

    [SerializeField]
    private Transform m_startLocator;

    [SerializeField]
    private Transform m_zoomTargetLocator;

    [SerializeField]
    private Vector3 m_offset = Vector3.zero;

    private Tweener<Vector3> m_moveTweener;
    private Tweener<Quaternion> m_rotationTweener;

    private Transform m_transform;

    private void Start()
    {
        m_transform = transform;

        m_moveTweener = new Tweener<Vector3>(Vector3.Lerp);
        m_rotationTweener = new Tweener<Quaternion>(Quaternion.Lerp);
    }
    
    public bool IsIdle
    {
        get
        {
            return !m_moveTweener.IsActive && !m_rotationTweener.IsActive;
        }
    }

    public Transform CameraStartLocator
    {
        get
        {
            return m_startLocator;
        }
    }

    public Transform CameraZoomTargetLocator
    {
        get
        {
            return m_zoomTargetLocator;
        }
    }

    public void Move(Vector3 start, Vector3 destination, float duration)
    {
        destination += m_offset;
        
        // A zero or negative duration snaps to the destination and ends any running move tween
        // there, so a later Update does not move the figure back.
        if (duration <= 0)
        {
            m_moveTweener.Start(destination, destination, duration);
            m_transform.position = destination;
        }
        else
        {
            m_moveTweener.Start(start, destination, duration);
			// Writes the tween's first value at once, so the position is set in the same frame the
			// move starts rather than at the next Update.
			m_transform.position = m_moveTweener.CurrentValue;
		}
    }
	
	public void Rotate(Quaternion start, Quaternion target, float duration)
	{
        m_rotationTweener.Start(start, target, duration);
    }
    
    public void RotateFromSelf(Quaternion rotation, float duration)
    {
        // Multiplying the current rotation on the right applies the turn in the object's own local
        // axes.
        m_rotationTweener.Start(m_transform.rotation, m_transform.rotation * rotation, duration);
    }

    // Update is called once per frame
    private void Update ()
    {
        if (m_moveTweener.IsActive)
        {
            m_moveTweener.Update(Time.deltaTime);
            m_transform.position = m_moveTweener.CurrentValue;
        }
        if (m_rotationTweener.IsActive)
        {
            m_rotationTweener.Update(Time.deltaTime);
            m_transform.rotation = m_rotationTweener.CurrentValue;
        }
    }
}
