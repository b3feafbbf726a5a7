/*
 * Instantiates the 3D menu when VR is enabled and the UI menu otherwise, then parents it here.
 * Afterwards it removes this component, but not its GameObject.
 */
using UnityEngine;
using UnityEngine.VR;

public class MenuDecider : MonoBehaviour
{
    [SerializeField]
    GameObject m_3DMenuPrefab;
    [SerializeField]
    GameObject m_UIMenuPrefab;

    private void Start()
    {
        GameObject prefab = null;
        if (VRSettings.enabled)
        {
            // 立体視時はToggle
            Input.gyro.enabled = false;
            Camera.main.transform.GetChild(0).gameObject.SetActive(true);
            prefab = m_3DMenuPrefab;
        }
        else
        {
            prefab = m_UIMenuPrefab;
        }

        // The menu is made at the origin. Local position and scale are reset after parenting,
        // because SetParent keeps the world transform.
        var instantiated = Instantiate(prefab, Vector3.zero, Quaternion.identity)
            .transform;
        instantiated.SetParent(this.transform);
        instantiated.localPosition = Vector3.zero;
        instantiated.localScale = Vector3.one;

        // ここまで生成したらこのスクリプトは不要
        Destroy(this);
    }

}
