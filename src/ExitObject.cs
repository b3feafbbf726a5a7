/*
 * Exit marker that fades a coloured overlay in as the cursor's rate rises. At full rate it fades
 * to black and returns to the main menu in the tutorial, or ends the viewing state otherwise. The
 * overlay is shown on contact and hidden on exit.
 */
using UnityEngine;

public class ExitObject : StaireCursor 
{
	[SerializeField]
	private IFader m_fader = null;

	[SerializeField]
	private Color m_targetColour = Color.white;

	protected override void OnMaxRate()
	{
		if (SingletonMonoBehaviour<GameData>.Instance.LocalData.IsTutorial)	
		{
			Utility.FindFader().StartFade(m_targetColour, Color.black, GameDefine.FADE_DURATION, OnFinishedFade);

			SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(GameDefine.FADE_DURATION);

		}
		else
		{
			ViewingState state = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameStateManager> ().GetState (GameStateManager.States.Viewing) as ViewingState;
			state.EndView ();
		}

	}

	protected override void UpdateVisual ()
	{

		Color defaultColour = m_targetColour;
		defaultColour.a = 0;
		
		// m_rate over MAX_PERCENTAGE is the blend factor, so 0 gives the target colour at alpha 0
		// and the maximum gives the full target colour.
		Color color = Color.Lerp(defaultColour, m_targetColour, m_rate / GameDefine.MAX_PERCENTAGE);
		m_fader.SetColour(color);
		
	}

	void OnCollisionEnter(Collision other)
	{	
		m_fader.gameObject.SetActive(true);
	}
	
	void OnTriggerEnter(Collider other)
	{	
		m_fader.gameObject.SetActive(true);
	}

	protected override void OnExit (GameObject target)
	{
		base.OnExit (target);

		// Skipped once finished so a completed fade stays on screen.
		if (!m_isFinished)
		{
			m_fader.gameObject.SetActive(false);
		}
	}

	private void OnFinishedFade()
	{
		Utility.ChangeScene(SceneTypes.MainMenu);
	}

}
