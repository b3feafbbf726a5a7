/*
 * Static helpers shared across scenes: conversions between GameDefine.Direction and unit vectors,
 * lookups of single objects by tag, and scene switching by build index. They also choose languages
 * and paths from saved settings, pick a character from the level number, pick menu sprites and
 * handle pausing for the camera. The Find helpers return null when no tagged object exists.
 * Several helpers read the GameData and SoundManager singletons, which must exist before they are
 * called.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public static class Utility
{
	/// <summary>
	/// Up is the negative Z axis and down the positive one, unlike the Vector3.up and Vector3.down
	/// used by DirectionToVector.
	/// </summary>
	public static Vector3 UpVector = new Vector3( 0, 0, -1 );
	public static Vector3 DownVector = new Vector3( 0, 0, 1 );
	public const float BUTTON_FADE_DURATION = GameDefine.FADE_DURATION;


	/// <summary>
	/// ベクトルを方向に変換する
	/// </summary>
	/// <param name="direction">ベクトル</param>
	/// <returns>方向</returns>
	public static GameDefine.Direction VectorToDirection( Vector3 direction )
	{
		// Unity's Vector3 equality allows tiny float error, but only the four unit axis vectors
		// match. A zero or diagonal vector gives Direction.Max.
		if ( direction == Vector3.left )					return GameDefine.Direction.Left;
		if ( direction == Vector3.right )					return GameDefine.Direction.Right;
		if ( direction == Vector3.up )						return GameDefine.Direction.Up;
		if ( direction == Vector3.down )					return GameDefine.Direction.Down;

		return GameDefine.Direction.Max;
	}

	/// <summary>
	/// 方向を対応するベクトルに変換する
	/// </summary>
	/// <param name="direction">方向</param>
	/// <returns>ベクトル</returns>
	public static Vector3 DirectionToVector( GameDefine.Direction direction )
	{
		switch ( direction )
		{
			case GameDefine.Direction.Left:				return Vector3.left;
			case GameDefine.Direction.Right:			return Vector3.right;
			case GameDefine.Direction.Up:				return Vector3.up;
			case GameDefine.Direction.Down:				return Vector3.down;
		}

		// Max, or any direction not listed, maps to the zero vector.
		return Vector3.zero;
	}

	/// <summary>
	/// 指定したタグを持つ子の数を数える
	/// </summary>
	/// <param name="transform">親</param>
	/// <param name="tag">子のタグ</param>
	/// <returns>子の数</returns>
	public static int CountChildWithTag( Transform transform, string tag )
	{
		int count = 0;

		// Only direct children are counted, not deeper descendants.
		int numOfChildren = transform.childCount;
		for ( int i = 0; i < numOfChildren; ++i )
		{
			if ( transform.GetChild( i ).tag == tag )
				count++;
		}

		return count;
	}

	public enum SceneLoadType { Normal, Async };

	/// <summary>
	/// シーンを変更する。非同期の場合はUnity5以降で実行可能
	/// </summary>
	/// <param name="nextScene">移行先のシーン</param>
	/// <param name="loadType">ロードタイプ</param>
	/// <param name="loadMode">ロードモード</param>
	public static void ChangeScene( SceneTypes nextScene, SceneLoadType loadType = SceneLoadType.Normal, LoadSceneMode loadMode = LoadSceneMode.Single )
	{
		// Menu text is loaded before the switch whenever the target is the main menu.
		if ( nextScene == SceneTypes.MainMenu )
		{
			Singleton<TableManager>.Instance.LoadMenuText();
		}

		switch ( loadType )
		{
			// The enum value is used as the build index, so SceneTypes must match the build
			// settings order. The async operation is not kept.
			case SceneLoadType.Normal:	SceneManager.LoadScene( ( int )nextScene, loadMode );	break;
			case SceneLoadType.Async:	SceneManager.LoadSceneAsync( ( int )nextScene, loadMode );	break;
		}
	}

	/// <summary>
	/// 現在のシーンが指定されたものかどうかを判定
	/// </summary>
	/// <param name="sceneType">シーンタイプ</param>
	/// <returns>true = 現在のシーン</returns>
	public static bool IsActiveScene( SceneTypes sceneType )
	{
		// Compares build indexes, so it relies on the same rule that SceneTypes values are build
		// indexes.
		return SceneManager.GetActiveScene().buildIndex == ( int )sceneType;
	}

	/// <summary>
	/// VRの首振りに対応したカメラ位置をセットするクラスを取得します
	/// </summary>
	/// <returns>クラス</returns>
	public static CameraLocationSetter FindCameraController()
	{
		var parent = GameObject.FindGameObjectWithTag( "VRCameraRig" );
		if ( parent == null )
			return null;

		return parent.GetComponent<CameraLocationSetter>();
	}

	/// <summary>
	/// マップ生成クラスを取得します
	/// </summary>
	/// <returns>クラス</returns>
	public static FixedMapGenerator FindMapGenerator()
	{
		var generator = GameObject.FindGameObjectWithTag( "MapGenerator" );
		if ( generator == null )
			return null;

		return generator.GetComponent<FixedMapGenerator>();
	}

	/// <summary>
	/// ゲーム進行クラスを取得します
	/// </summary>
	/// <returns>クラス</returns>
	public static GameStateManager FindGameStateManager()
	{
		var state = GameObject.FindGameObjectWithTag( "GameController" );
		if ( state == null )
			return null;

		return state.GetComponent<GameStateManager>();
	}

	/// <summary>
	/// UIフェーダークラスを取得します
	/// </summary>
	/// <returns>クラス</returns>
	public static UIFader FindUIFader()
	{
		var fader = GameObject.FindGameObjectWithTag( "Fader" );
		if ( fader == null )
			return null;

		return fader.GetComponent<UIFader>();
	}

	/// <summary>
	/// ゲーム中のUI更新クラスを取得します
	/// </summary>
	/// <returns>クラス</returns>
	public static InGameUI FindInGameUI()
	{
		var ui = GameObject.FindGameObjectWithTag( "InGameUI" );
		if ( ui == null )
			return null;

		return ui.GetComponent<InGameUI>();
	}

	/// <summary>
	/// フェーダークラスを取得します
	/// </summary>
	/// <returns>クラス</returns>
	public static IFader FindFader()
	{
		// Looks up the same Fader-tagged object as FindUIFader, but through the IFader interface.
		var fader = GameObject.FindGameObjectWithTag( "Fader" );
		if ( fader == null )
			return null;

		return fader.GetComponent<IFader>();
	}

	/// <summary>
	/// 指定した親の中から、指定した子を探す
	/// </summary>
	/// <param name="transform">親</param>
	/// <param name="tag">子のタグ</param>
	/// <returns>見つかった子</returns>
	public static Transform FindChildWithTag( Transform transform, string tag )
	{
		// 親に対し直下の子を走査し任意のタグを持つものを探す
		int numOfChildren = transform.childCount;
		// Returns the first direct child with the tag, or null; grandchildren are not searched.
		for ( int i = 0; i < numOfChildren; ++i )
		{
			// 子を取得
			Transform child = transform.GetChild( i );

			// 子の持つタグが一致するか
			if ( child.gameObject.tag == tag )
				return child;
		}

		return null;
	}

	/// <summary>
	/// 親を辿り、ルートオブジェクトを見つけます
	/// </summary>
	/// <param name="transform">親</param>
	/// <returns>ルートオブジェクト</returns>
	public static Transform FindRoot( Transform transform )
	{
		Transform parent = transform;

		// Walks up until a transform has no parent; a transform that is already a root returns
		// itself.
		while ( true )
		{
			if ( parent.parent == null )
				return parent;

			parent = parent.parent;
		}
	}

	/// <summary>
	/// FPSを変更します
	/// </summary>
	/// <param name="targetFps">設定するFPS</param>
	public static void AdjustFrameRate( int targetFps )
	{
		// Writes only when the value differs from the current target.
		if ( Application.targetFrameRate != targetFps )
			Application.targetFrameRate = targetFps;
	}

	/// <summary>
	/// 端末の言語を取得する
	/// </summary>
	/// <returns>言語</returns>
	public static GameDefine.Languages GetDeviceLanguage()
	{
		// Only Japanese, German and French are recognised; every other system language falls back
		// to English.
		if ( Application.systemLanguage == SystemLanguage.Japanese )
			return GameDefine.Languages.Japanese;
		if ( Application.systemLanguage == SystemLanguage.German )
			return GameDefine.Languages.German;
		if ( Application.systemLanguage == SystemLanguage.French )
			return GameDefine.Languages.French;

		return GameDefine.Languages.English;
	}

	/// <summary>
	/// システムメッセージテーブルのロードパスを取得
	/// </summary>
	/// <returns>ロードパス</returns>
	public static string GetMessageTablePath()
	{
		return PathDefine.GetMessageTablePath( SingletonMonoBehaviour<GameData>.Instance.LocalData.Language );
	}

	/// <summary>
	/// ボイスのロードパスを取得
	/// </summary>
	/// <returns>ロードパス</returns>
	public static string GetVoicePath()
	{
		return PathDefine.GetVoicePath( SingletonMonoBehaviour<GameData>.Instance.LocalData.Language );
	}

	/// <summary>
	/// 残り時間を取得する
	/// </summary>
	/// <returns>残り時間</returns>
	public static float GetRemainingTime()
	{
		// Requires a GameController object whose Viewing state is a ViewingState.
		var state = FindGameStateManager().GetState( GameStateManager.States.Viewing ) as ViewingState;
		return state.RemainingTime;
	}

	public static void OnButtonClick()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SoundManager.SEType.SE_CLICK, false );
	}

	public static bool IsJapanese()
	{
		return SingletonMonoBehaviour<GameData>.Instance.LocalData.Language == GameDefine.Languages.Japanese;
	}

	public static void ChangeColourInChildMesh( Transform toChange, Color colour, bool isOverwrite )
	{
		var renderers = toChange.GetComponentsInChildren<MeshRenderer>();

		var length = renderers.Length;
		for ( int i = 0; i < length; ++i )
		{
			// Reading .material gives each renderer its own material instance, so only this
			// object's meshes change.
			var material = renderers[ i ].material;
			if ( !material.HasProperty( "_Color" ) )
				continue;

			if ( isOverwrite )
			{
				material.color = colour;
			}
			else
			{
				// Tints instead of replacing, because the components multiply: (1, 0.5, 1, 1)
				// times (0.5, 1, 1, 1) gives (0.5, 0.5, 1, 1).
				material.color *= colour;
			}
		}
	}

	public static bool IsInGameScene()
	{
		int current = SceneManager.GetActiveScene().buildIndex;
		// The in-game scenes are Game and Random.
		return ( current == ( int )SceneTypes.Game ) || ( current == ( int )SceneTypes.Random );
	}

	//--------------------------------------------------------------------
	/// <summary>
	/// レベルからキャラクターIDを取得
	/// </summary>
	/// <returns>キャラクターID</returns>
	public static int GetCharaIDFromLevel()
	{
		// Levels below 1 are treated as level 1.
		var level = Mathf.Clamp( SingletonMonoBehaviour<GameData>.Instance.LocalData.SelectedLevel, 1, int.MaxValue );
		if ( IsEditorLevel( level ) )
			return ( int )GameDefine.CharacterID.Dog0;

		var add = 1;
		if ( ( level % GameDefine.LEVEL_COUNT_PER_PAGE ) == 0 )
		{
			add = 0;
		}

		// This is the 1-based page number, the level divided by the page size and rounded up. With
		// page size N, level N gives N/N + 0 = 1 and level N+1 gives 1 + 1 = 2.
		var result = level / GameDefine.LEVEL_COUNT_PER_PAGE + add;
		// Even pages use Male0 and odd pages Female0.
		if ( ( result % 2 ) == 0 )
			return ( int )GameDefine.CharacterID.Male0;

		return ( int )GameDefine.CharacterID.Female0;
	}
	
	/// <summary>
	/// レベルがエディタかどうかの判定
	/// </summary>
	/// <returns>true = エディタのレベル</returns>
	public static bool IsEditorLevel( int level )
	{
		return false;
	}

	//--------------------------------------------------------------------
	// メニューの画像を選択

	private enum SpriteTypes
	{
		Even,
		Odd,
		Editor,
	}

	/// <summary>
	/// メニューのテーブル画像をページ番号に応じて取得
	/// </summary>
	/// <param name="spriteList">画像のリスト</param>
	/// <param name="pageIndex">ページ番号</param>
	/// <returns>画像</returns>
	public static Sprite PickMenuSprite( List<Sprite> spriteList, int pageIndex )
	{
		// Negative odd indexes also fail the even test and pick Odd. The list needs at least its
		// Even and Odd entries.
		if ( pageIndex == 0 || ( pageIndex % 2 == 0 ) )
			return spriteList[ ( int )SpriteTypes.Even ];

		return spriteList[ ( int )SpriteTypes.Odd ];
	}

	//--------------------------------------------------------------------
	// ポーズ

	public static void SetupObjectOnPauseChange( bool isPaused )
	{
		var camera = Camera.main.transform;
		var gyro = camera.GetComponent<GyroCamera>();
		// The gyro camera component is disabled while paused and enabled again on resume.
		gyro.enabled = !isPaused;

		// Depends on the main camera's hierarchy: the HUD is taken to be the third child of its
		// first child.
		var hud = camera.GetChild( 0 ).GetChild( 2 );
		hud.gameObject.SetActive( !isPaused );
	}
}
