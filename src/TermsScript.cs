/*
 * Shows a page bundled in the Android assets in a web view. When the view asks to close, the
 * overlay fades to black and then the configured scene loads.
 */
using UnityEngine;

public class TermsScript : MonoBehaviour
{
	public UniWebView webViewObject;
	public IFader fader;
	public string pageToLoad;
	[SerializeField]
	protected SceneTypes m_sceneToLoad = SceneTypes.MainMenu;
	[SerializeField]
	protected float m_fadeDuration = Utility.BUTTON_FADE_DURATION;

	void Start ()
	{
		webViewObject.SetShowSpinnerWhileLoading (true);
		webViewObject.SetImmersiveModeEnabled (true);
		webViewObject.OnShouldClose += OnShouldClose;
		webViewObject.Load ("file:///android_asset/" + pageToLoad);
	}

	bool OnShouldClose (UniWebView webView)
	{
		fader.gameObject.SetActive (true);
		fader.StartFade (ColorDefine.TRANSPARENT_BLACK, Color.black, m_fadeDuration, ChangeScene);
		
		// Returning false tells UniWebView not to close the view itself.
		return false;
	}

	protected virtual void ChangeScene()
	{
		Utility.ChangeScene(m_sceneToLoad);
	}
}
