/*
 * Spawns a description prefab under a target transform on click. If the prefab or the target is
 * not set, it logs an error instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeDescriptionButton : MonoBehaviour
{
    protected const int _TARGET_CHILD_COUNT = 1;
    [SerializeField]
    GameObject m_objectPrefab;
    [SerializeField]
    RectTransform m_spawnTarget;

    public void OnClick()
    {
        if (!IsSpawnable())
        {
            Debug.LogError("prefab or Spawn target on mode button is NULL!");
            return;
        }
        // Every click adds another instance under the target.
        var instantiated = Instantiate(m_objectPrefab).transform;
        instantiated.SetParent(m_spawnTarget);
        instantiated.ResetLocal();
    }

    protected bool IsSpawnable()
    {
        if (m_objectPrefab == null || m_spawnTarget == null)
        {
            return false;
        }
        return true;
    }
}
