using UnityEngine;

/// <summary>
/// Gives access to the one live component of type T in the scene, found once and cached.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_instance;

    public static T Instance
    {
        get
        {
            // A destroyed component equals null, so it is looked up again.
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<T>();
            }
            return s_instance;
        }
    }

    public static bool HasInstance
    {
        get { return Instance != null; }
    }
}
