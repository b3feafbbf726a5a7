/*
 * Lets the player restore time in time-trial mode by gazing at items. Each frame, once a fader
 * exists and is not fading, a ray from the centre of the main camera's view finds the object in
 * sight. A watchable object tagged Item, or such an item found above the hit collider, fills the
 * in-game gauge by the frame time. Changing target restarts the gauge, while looking away resets
 * it and stops the fill sound. A full gauge adds recovery time, notifies the item and starts over.
 */
using UnityEngine;

public class ViewInput : MonoBehaviour
{
	[SerializeField]
	private bool m_isRayVisible;
	private Camera m_camera;
	private GameObject m_target;
	private IFader m_fader;

	private void Start()
	{
		// Gaze at items adds time, so it is kept in time trial only.
		if ( SingletonMonoBehaviour<GameData>.Instance.LocalData.IsTimeTrial == true )
		{
			m_camera = Camera.main;
			return;
		}
		Destroy( this );
	}

	private void FindFader()
	{
		// The fader is searched for every frame until one is found, then cached.
		if ( m_fader == null )
		{
			m_fader = Utility.FindFader();
		}
	}

	//--------------------------------------------------------------------
	// プライベート
	private void Update()
	{
		// フェード中は計算しない
		FindFader();
		if ( m_fader == null || m_fader.IsFading )
			return;

		// Rayを生成
		var ray = m_camera.ViewportPointToRay( new Vector3( 0.5f, 0.5f, 0.0f ) );
		if ( m_isRayVisible )
			Debug.DrawRay( ray.origin, ray.direction * 20.0f, Color.red );

		// 命中判定
		RaycastHit hitInfo;
		if ( !Physics.Raycast( ray, out hitInfo ) )
		{
			OnNoTarget();
			return;
		}

		// 当たったオブジェクトが有効か調べる
		var target = hitInfo.transform.gameObject;
		if ( IsValidTarget( target ) )
		{
			Debug.Log( "Item HIT! Name = " + target.name );
			OnLookTarget( target );
		}
		else
		{
			// 有効なオブジェクトをROOTまで辿って調べる
			var item = FindItemInParent( hitInfo.transform );
			if ( item == null )
			{
				Debug.Log( "Item MISS! Name = " + target.name );
				OnNoTarget();
				return;
			}

			// 有効なオブジェクトだったら照準に合わせる処理を実行
			target = item.gameObject;
			if ( IsValidTarget( target ) )
			{
				Debug.Log( "Item HIT! Name = " + target.name );
				OnLookTarget( target );
			}
			else
			{
				Debug.Log( "Item MISS! Name = " + target.name );
				OnNoTarget();
			}
		}
	}

	/// <summary>
	/// ターゲットになり得るかどうかを調べる
	/// </summary>
	/// <param name="target">視線の先にあるオブジェクト</param>
	/// <returns>判定</returns>
	private bool IsValidTarget( GameObject target )
	{
		// タグが Item かどうか
		if ( target.tag != "Item" )
			return false;

		// Itemクラスを持っているか
		var item = target.GetComponent<Item>();
		if ( item == null )
			return false;

		// Itemはただの視点更新かどうか
		if ( !item.IsWatchable )
			return false;

		return true;
	}

	private void OnNoTarget()
	{
		var ui = GameObject.FindGameObjectWithTag( "InGameUI" ).GetComponent<InGameUI>();
		ui.ResetGauge( true );

		if ( SingletonMonoBehaviour<SoundManager>.Instance.IsPlayingSE( SoundManager.SEType.SE_FILL ) )
			SingletonMonoBehaviour<SoundManager>.Instance.StopSE( SoundManager.SEType.SE_FILL );
	}

	private void OnLookTarget( GameObject target )
	{
		var ui = GameObject.FindGameObjectWithTag( "InGameUI" ).GetComponent<InGameUI>();
		// Switching to a different target calls ResetGauge before time is added, so gazing time
		// does not carry over between items.
		if ( target != m_target )
		{
			ui.ResetGauge( false );
		}

		m_target = target;
		ui.AddViewTime( Time.deltaTime );

		if ( ui.IsGaugeFull )
		{
			OnTimeGaugeFull( ui );
		}
		else
		{
			if ( !SingletonMonoBehaviour<SoundManager>.Instance.IsPlayingSE( SoundManager.SEType.SE_FILL ) )
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SoundManager.SEType.SE_FILL, true );
		}
	}

	private void OnTimeGaugeFull( InGameUI ui )
	{
		var viewingState = Utility.FindGameStateManager().GetState( GameStateManager.States.Viewing ) as ViewingState;
		viewingState.AddTime( GameDefine.TIME_RECOVERY_AMOUNT );	// 回復処理
		m_target.GetComponent<Item>().OnWatched();
		// Clearing the target makes the next look at any item count as a new target.
		m_target = null;
		ui.ResetGauge( true );

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SoundManager.SEType.SE_RECOVER, false );
	}

	/// <summary>
	/// 親を辿って、アイテムとして有効なものを探す
	/// </summary>
	/// <param name="current">現在のトランスフォーム</param>
	private Transform FindItemInParent( Transform current )
	{
		// Stops at the ItemsLocator object or at the first ancestor tagged Item, and returns null
		// once it passes the root. A locator returned here fails IsValidTarget because of its tag.
		while ( current.gameObject.tag != "ItemsLocator" )
		{
			current = current.parent;

			// 有効なオブジェクトが見つからなかった
			if ( current == null )
				return null;

			// 現状はItem直下までしかチェックしない
			if ( current.gameObject.tag == "Item" )
				break;
		}

		return current;
	}
}
