/*
 * Marks one point on the ghost's route by its ID. The locator with ID 0 also spawns the ghost
 * prefab at its own position, with identity rotation and unit scale.
 */
using UnityEngine;

public class GhostLocator : MonoBehaviour
{
    private const int _START_ID = 0;

    [SerializeField]
    private GameObject m_ghostPrefab;
    public int ID;

    // Use this for initialization
    private void Start()
    {
        if (ID == _START_ID)
        {
            Transform ghost = Instantiate(m_ghostPrefab, transform.position, Quaternion.identity).transform;
            ghost.localScale = Vector3.one;
        }
    }
}
