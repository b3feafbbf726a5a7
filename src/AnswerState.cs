/*
 * Runs the answer playback for a generated maze. Initialize places a 3D and a 2D adventurer at the
 * first path cell. OnEnter then fades in, plays an opening voice, zooms and counts down, and the
 * voice list is replayed step by step, moving both adventurers and showing subtitles. A single
 * m_state value picks which wait Update runs, and most steps move it on when a timer, voice, sound
 * effect or AnswerMenu animation finishes. After the last voice, OnCompleteCheckSelect leads
 * either to the treasure and score sequence or straight to the answer view. Initialize must run
 * before OnEnter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AnswerState : IState<GameStateManager.States>
{
	/// <summary>
	/// Fade is the zero value, so m_state starts there and Update does nothing until the fader
	/// callback sets StartVoice; Max is used as an idle state in which Update also does nothing.
	/// </summary>
	enum States
	{
		Fade,
		StartVoice,
		StartZoom,
		Countdown,
		MoveMap,
		MenuWindow,
		ReachGoal,
		WaitTreasureBackgroundFade,
		WaitTreasure,
		WaitScore,
		WaitImageFade,
		Max
	}

	public enum VoiceType
	{
		Forward,
		TurnRight,
		TurnLeft,
		Goal,
	}

	const string _SUBTITLE_FILE_NAME = "Subtitles";
	const float _INITIAL_PAUSE_DURATION = 0.0f;
	const float _PAUSE_DURATION = 0.45f;
	const float _MOVE_DURATION = 0.65f;
	const float _CAMERA_START_ZOOM_DURATION = 0.7f;
	const float _ZOOM_WAIT_DURATION = 0.3f;
	const float _COUNT_DOWN_DURATION = 3.0f;
	const float _CAMERA_IMAGE_ENTRY_DURATION = 1.0f;
	const float _CAMERA_IMAGE_SCALE_DURATION = 1.0f;
	// ご用意したハンコをお納めください.
	const float _TREASURE_PAUSE_DURATION = 1.25f;

	SoundManager m_soundManager;
	/// <summary>
	/// Voice currently or last played from the list; it starts as Max until playback begins.
	/// </summary>
	SoundManager.VoiceType m_currentVoice;
	/// <summary>
	/// Direction voices taken from the map generator, played in order with a pause between them.
	/// </summary>
	List<SoundManager.VoiceType> m_voiceList;
	/// <summary>
	/// Index of the next voice to play; it equals the list count once the last voice has started.
	/// </summary>
	int m_voiceIndex;
	/// <summary>
	/// Next index into the generator's path list; Forward and Goal voices each consume one entry
	/// while entries remain.
	/// </summary>
	int m_pathIndex;
	/// <summary>
	/// Shared by every timed stage; each stage sets a new duration before relying on it.
	/// </summary>
	Timer m_timer;

	TextMesh m_messageText;
	IFader m_fader;
	Transform m_answerCameraLocation;
	AnswerMenu m_answerUIPrefab;
	GameObject m_exitObject;
	Adventurere m_adventurerePrefab;
	AnswerMenu m_answerMenu;
	CSVReader m_subtitleTable;
	Adventurere m_adventurere;
	Adventurere m_adventurere2D;
	FixedMapGenerator m_mapGenerator;
	Grid m_grid;
	/// <summary>
	/// Makes the end-of-answer menu start only once, even when playback is replayed.
	/// </summary>
	bool m_hasReachedGoal;

	Map2D m_map2D;

	States m_state;
	/// <summary>
	/// Countdown steps already spoken; IsNextCountdownStep compares it against the remaining time.
	/// </summary>
	int m_stateCount;

	public AnswerState(StateManager<GameStateManager.States> owner, TextMesh messageText, AnswerMenu answerUI, Transform answerCameraLocation, IFader fader, GameObject exitObject, Adventurere adventurerePrefab) : base(owner)
	{
		m_hasReachedGoal = false;
		m_messageText = messageText;
		m_answerUIPrefab = answerUI;
		m_fader = fader;
		m_answerCameraLocation = answerCameraLocation;
		m_exitObject = exitObject;
		m_adventurerePrefab = adventurerePrefab;

		m_map2D = null;
		m_adventurere2D = null;

		m_stateCount = 0;
		m_currentVoice = SoundManager.VoiceType.Max;
	}

	/// <summary>
	/// Turns false as soon as the last voice has been started, not when it finishes, because
	/// m_voiceIndex is advanced before the voice plays; with a non-empty list it is also true
	/// before playback begins.
	/// </summary>
	public bool IsPlayingAnswer
	{
		// play once at each list
		get { return m_voiceIndex != m_voiceList.Count; }
	}

	/// <summary>
	/// SetupCameraToStart needs m_adventurere2D from Initialize; the fade callback drives
	/// everything after this.
	/// </summary>
	public override void OnEnter(GameStateManager.States prevState)
	{
		Debug.Log("Answer State");

		SetupCameraToStart();
		CreateUI();

		StartFade();
	}

	void StartFade()
	{
		m_fader.gameObject.SetActive(true);
		// Fades from opaque to transparent black over the move duration; OnFadeEnd is the only way
		// out of the Fade state.
		m_fader.StartFade(ColorDefine.BLACK, ColorDefine.TRANSPARENT_BLACK, _MOVE_DURATION, OnFadeEnd);
	}

	/// <summary>
	/// Hides the fader and starts the opening voice; Update waits for that voice to end before
	/// zooming.
	/// </summary>
	void OnFadeEnd()
	{
		m_fader.gameObject.SetActive(false);
		PlayStartVoice();
	}

	void PlayStartVoice()
	{
		m_soundManager.PlayVoice(SoundManager.VoiceType.AnswerStart);
		m_state = States.StartVoice;
	}

	void StartZoomIn()
	{
		// ズームイン -> ウェイト -> カウントダウン開始.

		m_state = States.StartZoom;

		MoveCamera(m_adventurere2D.CameraZoomTargetLocator.position, _CAMERA_START_ZOOM_DURATION);

		// The timer covers the 0.7 s camera move plus a 0.3 s wait, so the countdown starts 1.0 s
		// after the zoom begins.
		m_timer.SetDuration(_CAMERA_START_ZOOM_DURATION + _ZOOM_WAIT_DURATION);
	}

	public override void Initialize()
	{
		m_soundManager = SingletonMonoBehaviour<SoundManager>.Instance;
		m_timer = new Timer(_PAUSE_DURATION);
		m_voiceIndex = 0;
		m_pathIndex = 0;

		// The WaitAnswer state must be a WaitAnswerState with its Map set, or this line throws.
		m_map2D = (Manager.GetState(GameStateManager.States.WaitAnswer) as WaitAnswerState).Map;

		// SetupMap must run before CreateAdventurere, which reads m_grid and m_mapGenerator and
		// expects m_pathIndex to be 1.
		DisableUnusedObjects();
		SetupMap();
		CreateAdventurere();

		m_voiceList = m_mapGenerator.VoiceList;
	}

	void CreateUI()
	{
		m_subtitleTable = new CSVReader("//", false);
		m_subtitleTable.Load(Utility.GetMessageTablePath() + _SUBTITLE_FILE_NAME);

		m_answerMenu = GameObject.Instantiate(m_answerUIPrefab);
	}

	void DisableUnusedObjects()
	{
		m_messageText.gameObject.SetActive(false);
		m_fader.gameObject.SetActive(false);
		m_exitObject.SetActive(false);
	}

	/// <summary>
	/// Places the camera at the 2D adventurer's start locator, shortens the far clip plane to 10
	/// units and aims the camera at the adventurer.
	/// </summary>
	void SetupCameraToStart()
	{
		Transform cameraStart = m_adventurere2D.CameraStartLocator;
		Utility.FindCameraController().SetupLocation(cameraStart);

		Camera camera = Camera.main;
		camera.farClipPlane = 10;

		camera.transform.LookAt(m_adventurere2D.transform);
	}

	void CreateViewIcons()
	{
		Utility.FindCameraController().CreateIconsInLocators();
	}

	/// <summary>
	/// Finds the generator by its MapGenerator tag, activates every grid cell and reveals the first
	/// path room; the path list must not be empty.
	/// </summary>
	void SetupMap()
	{
		GameObject mapGeneratorObject = GameObject.FindGameObjectWithTag("MapGenerator");
		m_mapGenerator = mapGeneratorObject.GetComponent<FixedMapGenerator>();
		m_grid = m_mapGenerator.Grid;
		m_grid.SetAllCellActive(true);

		m_map2D.PopupRoom(m_mapGenerator.PathList[0]);

		// Leaves m_pathIndex at 1 so path steps begin at the second cell.
		m_pathIndex++;
	}

	/// <summary>
	/// Starts a 3 s countdown with the Count_3 voice; UpdateCountdown speaks the later numbers.
	/// </summary>
	public void StartCountdown()
	{
		m_state = States.Countdown;
		m_timer.SetDuration(_COUNT_DOWN_DURATION);
		m_answerMenu.SetCountdownText(m_timer.RemainingTime, _COUNT_DOWN_DURATION);
		m_soundManager.PlayVoice(SoundManager.VoiceType.Count_3);
	}

	/// <summary>
	/// Playback may start only when no list voice is sounding and the list is either untouched
	/// (index 0) or fully started (index equals count); an empty list always passes the index test.
	/// </summary>
	public bool IsPlayable()
	{
		Debug.Log("IsPlayable " + m_soundManager.IsPlayingVoice(m_currentVoice) + " " + m_voiceIndex + " " + m_voiceIndex + " " + m_voiceList.Count);
		// If already start to read voice list, cancel.
		if (m_soundManager.IsPlayingVoice(m_currentVoice) ||
			((m_voiceIndex != 0) && m_voiceIndex != m_voiceList.Count))
		{
			return false;
		}

		return true;
	}

	public void StartPlayback()
	{
		if (!IsPlayable())
		{
			return;
		}

		// Resets to the second path entry, the same point SetupMap leaves, so a replay walks the
		// path again from the start room.
		m_pathIndex = 1;

		// ルートに合わせてキャラクター動作.
		Room startRoom = m_mapGenerator.StartRoom;
		Room nextRoom = m_grid.GetCell(m_mapGenerator.PathList[m_pathIndex]).Room;
		// The 3D adventurer is put at the start room's origin facing the next room, and the 2D one
		// is snapped to tile 0 with zero duration.
		m_adventurere.transform.position = startRoom.transform.position;
		m_adventurere.transform.LookAt(nextRoom.transform.position);

		m_map2D.MoveAdventurer(0, 0);

		m_adventurere2D.transform.LookAt(m_map2D.GetTile(nextRoom.Index).MyTransform);

		StartVoice();

		// A zero first pause lets the first voice start on the next MoveMap update.
		m_timer.SetDuration(_INITIAL_PAUSE_DURATION);
		m_state = States.MoveMap;
	}

	public void StartVoice()
	{
		// Stopping the current voice and rewinding the index restarts the list from its first
		// entry.
		m_soundManager.StopVoice(m_currentVoice);
		m_voiceIndex = 0;
	}

	/// <summary>
	/// Places the 3D adventurer at the path cell before m_pathIndex and turns it toward the
	/// following cell, so the path needs at least two entries.
	/// </summary>
	public void CreateAdventurere()
	{
		int startIndex = m_pathIndex - 1;

		Vector3 adventurerPosition = m_grid.GetCell(m_mapGenerator.PathList[startIndex]).Room.GetAdventurerPosition();
		m_adventurere = GameObject.Instantiate(m_adventurerePrefab, adventurerPosition, Quaternion.identity);

		Vector3 lookAtPosition = m_grid.GetCell(m_mapGenerator.PathList[startIndex + 1]).Room.transform.position;
		m_adventurere.transform.LookAt(lookAtPosition);

		m_adventurere2D = m_map2D.CreateAdventurer();
	}

	public override void OnExit(GameStateManager.States nextState)
	{
	}

	public override void Shutdown()
	{
	}

	public override void Update(float delta)
	{
		// Each case waits for one condition and then calls the method that sets the next state;
		// Fade, MenuWindow and Max do nothing here.
		switch(m_state)
		{
			case States.StartVoice:
				{
					if (m_soundManager.IsPlayingVoice(SoundManager.VoiceType.AnswerStart))
					{
						return;
					}

					StartZoomIn();
				}
				break;

			case States.StartZoom:
				{
					m_timer.Update(delta);

					if (m_timer.IsTimeUp)
					{
						StartCountdown();
					}
				}
				break;

			case States.Countdown:
				UpdateCountdown(delta);
				break;

			case States.MoveMap:
				UpdateMoveMap(delta);
				break;

			case States.MenuWindow:
				return;

			case States.ReachGoal:
				if (!m_answerMenu.IsCameraImageScaling)
				{
					if (!m_soundManager.IsPlayingSE(SoundManager.SEType.SE_COMPLETE))
					{
						StartTreasureBackgroundFade();
					}
				}
				break;

			case States.WaitTreasureBackgroundFade:
				{
					m_timer.Update(Time.deltaTime);

					if (m_timer.IsTimeUp)
					{
						// 演出完了時に次画面を表示.
						ShowTreasure();
					}
				}
				break;

			case States.WaitTreasure:
				{
					// The post-treasure pause counts only after the treasure animation and the
					// Treasure voice have both finished.
					if (m_answerMenu.IsTreasureAnimating ||
						m_soundManager.IsPlayingVoice(SoundManager.VoiceType.Treasure))
					{
						return;
					}
					
					// ハンコがおされた瞬間, 時間計測を始める.
					m_timer.Update(Time.deltaTime);
					if(!m_timer.IsTimeUp)
					{
						return;
					}
					
					// Time Trialの時は遷移する.
					if (SingletonMonoBehaviour<GameData>.Instance.LocalData.IsTimeTrial)
					{
						StartShowScore();
					}
					// そうでない場合画像フェード.
					else
					{
						StartCameraImageFade();
						return;
					}
				}
				break;

			case States.WaitScore:
				{
					if (!m_answerMenu.IsShowScoreEnd)
					{
						return;
					}

					m_timer.Update(Time.deltaTime);

					if (!m_timer.IsTimeUp)
					{
						return;
					}

					StartCameraImageFade();
				}
				break;

			case States.WaitImageFade:
				{
					if (!m_answerMenu.IsCameraImageFading)
					{
						m_answerMenu.DisableCameraImage();
						StartViewAnswer();
					}
				}
				break;

			default:
				break;
		}
	}

	public bool IsNextCountdownStep
	{
		// True once the remaining time drops to 3 − (steps + 1): at 2 s for the first step and at
		// 1 s for the second.
		get { return m_timer.RemainingTime <= (_COUNT_DOWN_DURATION - (m_stateCount + 1)); }
	}

	void UpdateCountdown(float delta)
	{
		m_timer.Update(delta);

		if (m_timer.IsTimeUp)
		{
			m_answerMenu.DestroyCountdown();
			StartPlayback();

			return;
		}

		// Adds one second before passing the time to the menu; for example, 1.4 s remaining is
		// passed as 2.4.
		m_answerMenu.SetCountdownText(m_timer.RemainingTime + 1.0f, _COUNT_DOWN_DURATION);

		if (!IsNextCountdownStep)
		{
			return;
		}

		// Only the first step, about one second in, starts the camera move to the overview
		// position, timed to end with the countdown, and brings in the camera image.
		if (m_stateCount == 0)
		{
			MoveCamera(CalculateCameraPosition(), m_timer.RemainingTime);

			m_answerMenu.StartCameraImageEntry(_CAMERA_IMAGE_ENTRY_DURATION);
		}

		m_stateCount++;
		// Plays the voice whose enum value is m_stateCount below Count_3, so step one plays the
		// value just before Count_3.
		m_soundManager.PlayVoice(SoundManager.VoiceType.Count_3 - m_stateCount);
	}

	/// <summary>
	/// Centers between the leftmost and rightmost tiles at the answer camera's height; left
	/// (−4,0,2) and right (6,0,2) give (1, height, 2).
	/// </summary>
	Vector3 CalculateCameraPosition()
	{
		Vector3 left = m_map2D.FindLeftMostTile().MyTransform.position;
		Vector3 right = m_map2D.FindRightMostTile().MyTransform.position;
		Vector3 center = (left + right) * 0.5f;

		center.y = m_answerCameraLocation.position.y;

		Debug.Log("Center = " + center);

		return center;
	}

	void MoveCamera(Vector3 targetLocation, float duration)
	{
		// Moves only the main camera's position, with iTween sine ease-in-out; the rotation is
		// left unchanged.
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", targetLocation.x, "y", targetLocation.y, "z", targetLocation.z, "easetype", iTween.EaseType.easeInOutSine, "time", duration));
	}

	/// <summary>
	/// Each cycle waits for the current voice to end, clears the subtitle, waits out the pause and
	/// plays the next voice; after the last voice has ended, OnEndVoice runs.
	/// </summary>
	void UpdateMoveMap(float delta)
	{
		if (m_soundManager.IsPlayingVoice(m_currentVoice))
		{
			return;
		}

		if (m_voiceIndex == m_voiceList.Count)
		{
			OnEndVoice();
			return;
		}

		ClearSubtitle();

		m_timer.Update(delta);

		if (m_timer.IsTimeUp)
		{
			OnTimeUp();
		}
	}

	/// <summary>
	/// Sets the next 0.45 s pause, then takes the next voice; a Goal voice also reveals the room it
	/// consumes on the 2D map.
	/// </summary>
	void OnTimeUp()
	{
		m_timer.SetDuration(_PAUSE_DURATION);
		m_currentVoice = m_voiceList[m_voiceIndex++];

		if (IsPathPlayable())
		{
			if (m_currentVoice == SoundManager.VoiceType.Goal)
			{
				m_map2D.PopupRoom(m_mapGenerator.PathList[m_pathIndex]);
			}
			m_pathIndex++;
		}

		SetSubtitle();
		// Must come after the path index update, because it moves to the entry just consumed.
		SetupAdventurere();

		m_soundManager.PlayVoice(m_currentVoice);
	}

	bool IsPathPlayable()
	{
		return (m_currentVoice == SoundManager.VoiceType.Forward ||
												m_currentVoice == SoundManager.VoiceType.Goal) &&
												m_pathIndex < m_mapGenerator.PathList.Count;
	}

	void SetSubtitle()
	{
		int subtitleID = GetSubtitleID(m_currentVoice);

		m_answerMenu.SetSubtitle(GetSubtitleText(subtitleID));
	}

	void ClearSubtitle()
	{
		m_answerMenu.SetSubtitle(string.Empty);
	}

	/// <summary>
	/// Maps each direction voice to its subtitle row: Forward 0, TurnRight 1, TurnLeft 2, Goal 3;
	/// any other voice falls back to row 0.
	/// </summary>
	int GetSubtitleID(SoundManager.VoiceType voice)
	{
		if (voice == SoundManager.VoiceType.Forward) { return 0; }
		if (voice == SoundManager.VoiceType.TurnLeft) { return 2; }
		if (voice == SoundManager.VoiceType.TurnRight) { return 1; }
		if (voice == SoundManager.VoiceType.Goal) { return 3; }

		return 0;
	}

	string GetSubtitleText(int row)
	{
		return m_subtitleTable.GetString(row, 0);
	}

	/// <summary>
	/// Example: with path A, B, C and voices Forward, TurnRight, Forward, the first Forward raises
	/// m_pathIndex to 2 and moves to B, TurnRight yaws both adventurers 90° in place, and the
	/// second Forward moves to C. Once the path is exhausted, Forward targets the last entry again;
	/// Goal causes no movement.
	/// </summary>
	void SetupAdventurere()
	{
		int startIndex = m_pathIndex - 1;

		if (m_currentVoice == SoundManager.VoiceType.Forward)
		{
			Vector3 moveTarget = m_grid.GetCell(m_mapGenerator.PathList[startIndex]).Room.GetAdventurerPosition();
			m_adventurere.Move(m_adventurere.transform.position, moveTarget, _MOVE_DURATION);

			m_map2D.MoveAdventurer(startIndex, _MOVE_DURATION);
		}
		else if (m_currentVoice == SoundManager.VoiceType.TurnLeft)
		{
			// Turns are relative to the current facing: −90° around Y for left, +90° for right.
			Quaternion rotateTarget = Quaternion.Euler(0.0f, -90.0f, 0.0f);
			m_adventurere.RotateFromSelf(rotateTarget, _MOVE_DURATION);
			m_adventurere2D.RotateFromSelf(rotateTarget, _MOVE_DURATION);
		}
		else if (m_currentVoice == SoundManager.VoiceType.TurnRight)
		{
			Quaternion rotateTarget = Quaternion.Euler(0.0f, 90.0f, 0.0f);
			m_adventurere.RotateFromSelf(rotateTarget, _MOVE_DURATION);
			m_adventurere2D.RotateFromSelf(rotateTarget, _MOVE_DURATION);
		}
	}

	void OnEndVoice()
	{
		if (!m_hasReachedGoal)
		{
			StartReachGoal();
			m_hasReachedGoal = true;
			m_messageText.gameObject.SetActive(false);
		}
	}

	void StartReachGoal()
	{
		m_answerMenu.ClearSubtitle();

		StartWaitMenu();
	}

	void StartWaitMenu()
	{
		// Max idles Update while the menu asks whether the answer was correct;
		// OnCompleteCheckSelect resumes the sequence.
		m_state = States.Max;

		m_soundManager.PlayVoice(SoundManager.VoiceType.IsItCorrect);

		m_answerMenu.OnAnswerCheckEnd();
		m_map2D.PopupAllTiles();
	}

	void StartTreasureBackgroundFade()
	{
		m_answerMenu.StartTreasureBackgroundFade();

		m_timer.SetDuration(_MOVE_DURATION);
		m_state = States.WaitTreasureBackgroundFade;
	}

	void ShowTreasure()
	{
		// ここでトレジャー回転をジェネレート.
		m_answerMenu.CreateTreasure();

		// TimeTrialの場合は休憩なし.
		if (SingletonMonoBehaviour<GameData>.Instance.LocalData.IsTimeTrial)
		{
			// In time trial mode no pause follows the treasure; otherwise it lasts 1.25 s.
			m_timer.SetDuration(_INITIAL_PAUSE_DURATION);
		}
		else
		{
			m_timer.SetDuration(_TREASURE_PAUSE_DURATION);
		}

		m_state = States.WaitTreasure;
	}

	public void StartCameraImageFade()
	{
		m_answerMenu.FadeCameraImage(_CAMERA_IMAGE_SCALE_DURATION);

		m_state = States.WaitImageFade;
	}

	void StartShowScore()
	{
		m_answerMenu.CreateScoreText();

		// The score stays up for 1.25 s after the menu reports it shown, then the camera image
		// fades.
		m_timer.SetDuration(_TREASURE_PAUSE_DURATION);
		m_state = States.WaitScore;
	}

	/// <summary>
	/// Ends in the idle Max state with the menu buttons enabled, and removes the treasure
	/// background and score text.
	/// </summary>
	void StartViewAnswer()
	{
		m_state = States.Max;

		m_answerMenu.EnableButtons(true);

		m_answerMenu.DestroyTreasureBackground();

		m_answerMenu.DestroyScoreText();
	}

	public void OnCompleteCheckSelect(bool isComplete)
	{
		if (isComplete)
		{
			// A correct answer enters ReachGoal, which waits for both the image scaling and the
			// completion sound before the treasure sequence.
			m_answerMenu.StartCameraImageScale(_CAMERA_IMAGE_SCALE_DURATION, true);
			m_soundManager.PlaySE(SoundManager.SEType.SE_COMPLETE);
			m_state = States.ReachGoal;
		}
		else
		{
			m_answerMenu.FadeCameraImage(_CAMERA_IMAGE_SCALE_DURATION);
			StartViewAnswer();
			// StartViewAnswer has just set Max, so this overrides it; when the fade ends, the
			// camera image is disabled and StartViewAnswer runs again.
			m_state = States.WaitImageFade;
		}
	}
}
