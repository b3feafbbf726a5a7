using UnityEngine;
using UnityEngine.UI;

/// <summary>
//     Script attached to a camera locator image (body of the arrow stuff on the ground).
/// </summary>
public class CameraLocatorUI : MonoBehaviour {
    [SerializeField]
    private Text m_text;

    // Setters
    public int Index {
        get;
        set;
    }

    private void Start() {
        // Index must be assigned before Start runs, or the label shows 0.
        m_text.text = Index.ToString();

        var canvas = GetComponent<Canvas>();
        // The canvas renders against the main camera, so one tagged MainCamera must exist at
        // Start.
        canvas.worldCamera = Camera.main;
    }
}
