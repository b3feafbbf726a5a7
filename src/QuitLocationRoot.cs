/*
 * In skip-turn mode only this component is removed and the object stays active; otherwise the
 * whole object is deactivated.
 */
using UnityEngine;

public class QuitLocationRoot : MonoBehaviour {
    void Start() {
        if (SingletonMonoBehaviour<GameData>.Instance.LocalData.IsSkipTurnEnabled ) {
            Destroy(this);
        }
        else {
            gameObject.SetActive(false);
        }
    }
}
