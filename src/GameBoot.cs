/*
 * Keeps the screen awake and waits a set number of frames. It then sets the target frame rate and
 * loads a scene: in benchmark mode the Random scene, with auto mode and unlimited view duration,
 * otherwise the serialized scene.
 */
using UnityEngine;

public class GameBoot : MonoBehaviour
{
    [SerializeField]
    int m_waitFrames;

    [SerializeField]
    SceneTypes m_sceneToLoad = SceneTypes.Title;

    int m_frameCount;

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    // Update is called once per frame
    void Update()
    {
        // With m_waitFrames of 2, the first two Updates only count and the third loads the scene.
        if (m_frameCount >= m_waitFrames)
        {
            Application.targetFrameRate = GameDefine.FPS;

            if (SingletonMonoBehaviour<GameData>.Instance.LocalData.IsBenchmarkMode)
            {
                SingletonMonoBehaviour<GameData>.Instance.LocalData.IsAutoMode = true;
                SingletonMonoBehaviour<GameData>.Instance.LocalData.ViewDuration = GameDefine.NO_LIMIT_VIEW_DURATION;

                Utility.ChangeScene(SceneTypes.Random, Utility.SceneLoadType.Normal);
            }
            else
            {
                Utility.ChangeScene(m_sceneToLoad, Utility.SceneLoadType.Normal);
            }

            return;
        }

        m_frameCount++;
    }
}
