// Stand-in for UniWebView (third-party web view): loads nothing, logs and records what it is asked.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    /// <summary>Asked when the user would close the view; returning true closes it.</summary>
    public delegate bool ShouldCloseDelegate(UniWebView webView);
    public event ShouldCloseDelegate OnShouldClose;

    public bool ShowSpinnerWhileLoading { get; private set; }
    public bool ImmersiveModeEnabled { get; private set; }
    public string Url { get; private set; }

    public void SetShowSpinnerWhileLoading(bool show)
    {
        ShowSpinnerWhileLoading = show;
    }

    public void SetImmersiveModeEnabled(bool enabled)
    {
        ImmersiveModeEnabled = enabled;
    }

    public void Load(string url)
    {
        Debug.Log("UniWebView load: " + url);
        Url = url;
    }

    /// <summary>
    /// For a host: the user's back button. Destroys the view when OnShouldClose allows it.
    /// </summary>
    public bool RequestClose()
    {
        if (OnShouldClose != null && !OnShouldClose(this))
        {
            return false;
        }
        Destroy(this);
        return true;
    }
}
