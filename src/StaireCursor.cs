using UnityEngine;

/// <summary>
/// Gaze cursor: while the ray from the centre of the main camera hits this object, m_rate climbs
/// from 0 to 100 over m_duration seconds; at 100 OnMaxRate runs once. Looking away calls OnExit.
/// </summary>
public class StaireCursor : MonoBehaviour
{
    [SerializeField]
    protected float m_duration = 2.0f;

    /// <summary>
    /// Percentage from 0 to 100.
    /// </summary>
    protected float m_rate = 0f;

    protected bool m_isFinished = false;

    private bool m_isStaring = false;

    /// <summary>
    /// Starts over: no rate and not finished.
    /// </summary>
    public void Reset()
    {
        m_rate = 0f;
        m_isFinished = false;
        m_isStaring = false;
    }

    protected virtual void Update()
    {
        var ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
        RaycastHit hitInfo;
        bool isHit = Physics.Raycast(ray, out hitInfo) && IsSelf(hitInfo.transform);

        if (!isHit)
        {
            if (m_isStaring)
            {
                m_isStaring = false;
                OnExit(gameObject);
            }
            return;
        }

        m_isStaring = true;
        if (m_isFinished)
        {
            return;
        }

        m_rate = Mathf.Min(m_rate + GameDefine.MAX_PERCENTAGE * Time.deltaTime / m_duration, GameDefine.MAX_PERCENTAGE);
        UpdateVisual();

        if (m_rate >= GameDefine.MAX_PERCENTAGE)
        {
            m_isFinished = true;
            OnMaxRate();
        }
    }

    // The collider may sit on this object or below it.
    private bool IsSelf(Transform hit)
    {
        for (Transform t = hit; t != null; t = t.parent)
        {
            if (t == transform)
            {
                return true;
            }
        }
        return false;
    }

    protected virtual void UpdateVisual()
    {
    }

    protected virtual void OnMaxRate()
    {
    }

    /// <summary>
    /// The gaze left; an unfinished stare drops back to 0.
    /// </summary>
    protected virtual void OnExit(GameObject target)
    {
        if (m_isFinished)
        {
            return;
        }

        m_rate = 0f;
        UpdateVisual();
    }
}
