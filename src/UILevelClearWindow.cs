/*
 * Handles the level-complete window's choice. Confirming saves progress for the selected level,
 * and declining plays the cancel sound. Either way, the window's entry animation closes and the
 * Answer state is told the choice. Destroying the window re-enables the main camera's pinch zoom
 * and touch controls.
 */
using UnityEngine;

public class UILevelClearWindow : MonoBehaviour {
    private void OnDestroy() {
        var mainCam = Camera.main;
        mainCam.gameObject.GetComponent<PinchZoomer>().enabled = true;
        mainCam.gameObject.GetComponent<TouchCameraControl>().enabled = true;
    }

    public void OnSelected(bool isComplete) {
        if (isComplete) {
            Save();
        } else {
            SoundManager.Instance.PlaySE(SoundManager.SEType.SE_CANCEL);
        }

        GetComponentInChildren<UIImageEntryAnimation>().StartClose();

        var state = Utility.FindGameStateManager().GetState(GameStateManager.States.Answer) as AnswerState;
        state.OnCompleteCheckSelect(isComplete);
    }

    private void Save() {
        int fileIndex = ScoreDataIndex;
        int scoreIndex = GetScoreIndex(fileIndex);

        ScoreData data = GameData.Instance.GetScoreData(fileIndex);

        // Time trial stores a score derived from the remaining time. Other modes mark the level
        // complete for the current game mode.
        if (GameData.Instance.LocalData.IsTimeTrial) {
            SaveScore(scoreIndex, data);
        } else {
            SaveClearLevel(scoreIndex, data);
        }

        // The score file is written back after either update.
        GameData.Instance.SaveScoreData(data);
    }

    private int ScoreDataIndex {
        get {
            return ScoreData.GetFileIndexFromLevel(GameData.Instance.LocalData.SelectedLevel);
        }
    }

    private int GetScoreIndex(int fileIndex) {
        // Converts the 1-based selected level into a 0-based slot within its score file. With 10
        // levels per page, level 23 in file 2 gives 23 - 20 - 1 = 2.
        return GameData.Instance.LocalData.SelectedLevel - (GameDefine.LEVEL_COUNT_PER_PAGE * fileIndex) - 1;
    }

    private ScoreData GetScoreData() {
        var fileIndex = ScoreData.GetFileIndexFromLevel(GameData.Instance.LocalData.SelectedLevel);

        return GameData.Instance.GetScoreData(fileIndex);
    }

    private void SaveScore(int scoreIndex, ScoreData data) {
        var remainingTime = Utility.GetRemainingTime();

        data.UpdateScore(scoreIndex, ScoreCalculator.CalculateScoreFromTime(remainingTime), true);
    }

    private void SaveClearLevel(int scoreIndex, ScoreData data) {
        data.SetComplete(GameData.Instance.LocalData.GameMode, scoreIndex, true);
    }
}
