/// <summary>
/// Prepares LocalData for a new run of the mode and level the caller has already stored.
/// Unlike LocalData.Reset, SelectedLevel and GameMode are kept.
/// </summary>
public static class GameSetuper
{
    public static void Setup(LocalData data)
    {
        data.CurrentRound = 0;
        data.IsGameOver = false;
        data.ViewDuration = GetViewDuration(data);
    }

    private static float GetViewDuration(LocalData data)
    {
        if (data.IsTutorial || data.GameMode == GameDefine.GameMode.Tutorial)
        {
            return GameDefine.NO_LIMIT_VIEW_DURATION;
        }

        // FixedMapGenerator later lengthens this to 60 seconds per view.
        if (data.IsTimeTrial)
        {
            return GameDefine.TIME_TRIAL_VIEW_DURATION;
        }

        // The menu setting is -1 for no limit, which is passed on as it is.
        return data.ConfigViewDuration;
    }
}
