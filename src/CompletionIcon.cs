using UnityEngine;
using UnityEngine.UI;

public class CompletionIcon : MonoBehaviour
{
    [SerializeField]
    Sprite m_completedImage;

    [SerializeField]
    GameDefine.GameMode m_iconType;

	// Use this for initialization
	void Start () 
    {
        int fileIndex = ScoreData.GetFileIndexFromLevel(SingletonMonoBehaviour<GameData>.Instance.LocalData.SelectedLevel);
        ScoreData scoreData = SingletonMonoBehaviour<GameData>.Instance.GetScoreData(fileIndex);

        //We rarely add new score data, so we can check with original values
        int index = ScoreData.GetScoreIndex(SingletonMonoBehaviour<GameData>.Instance.LocalData.SelectedLevel, fileIndex);
        bool completed = scoreData.IsCompleted(m_iconType, index);
        if (completed)
        {
            GetComponent<Image>().sprite = m_completedImage;
        }

        // Only the component is removed after one check; the icon stays and is not updated again.
        Destroy( this );
	}
}
