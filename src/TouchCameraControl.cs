/*
 * Pans the main camera over the X–Z plane with a one-finger drag and keeps it gliding after a fast
 * flick. The drag speed is scaled by the current field of view. On release, a tweener runs the
 * flick speed down to zero, and UpdateScroll applies it each frame. LateUpdate then holds the
 * camera inside a box around its starting position. Start must run first, because it sets the
 * camera and tweener that the other methods read.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchCameraControl : MonoBehaviour {
	public float m_moveSensitivityX =1f;
	public float m_moveSensitivityY =1f;

	public float m_mapWidth = 60;
	public float m_mapHeight = 40;
	public bool m_isInvertMoveX;
	public bool m_isInvertMoveY;
	public float m_inertiaDuration = 1f;
	private Camera m_camera;
	private Transform m_cameraTransform;
	private float m_scrollVelocity;
	private Vector2 m_scrollDirection = Vector2.zero;
	/// <summary>
	/// Flick speed is measured in pixels per second. At or below the minimum it starts no glide,
	/// and above the maximum it is capped.
	/// </summary>
	[SerializeField] private float m_minScrollSpeed = 100;
	[SerializeField] private float m_maxScrollSpeed = 5000;
	private Vector3 m_startPosition;

	private Tweener<float> m_inertiaTweener;
	private float m_defaultFov = 0f;


	// Use this for initialization
	void Start () {
		// UpdateScroll reads this tweener every frame, so it must be created here before any
		// Update.
		m_inertiaTweener = new Tweener<float>(Mathf.Lerp);


		m_camera = Camera.main;
		m_cameraTransform = m_camera.transform;
		m_startPosition = m_camera.transform.localPosition;

		m_defaultFov = m_camera.fieldOfView;
	}

	// Update is called once per frame
	void Update () {
		Touch[] touches = Input.touches;
		if (touches.Length > 0) {
			// Two or more fingers give no pan, but a glide already running still continues below.
			if (touches.Length == 1) {
				UpdateMove (touches);
			}
		}
		UpdateScroll();
	}

	void UpdateScroll() 
	{
		if (!m_inertiaTweener.IsActive)
		{
			return;
		}
		m_inertiaTweener.Update(Time.deltaTime);
		float scrollSpeed = m_inertiaTweener.CurrentValue;
		// The glide moves the same way as a drag without inversion. At 2000 px/s and 60 fps it
		// moves about 0.033 units per frame.
		Vector3 moveDir = new Vector3(-m_scrollDirection.x, 0, -m_scrollDirection.y) * scrollSpeed * 0.001f
								 * Time.deltaTime;
		m_camera.transform.position += moveDir;
	}

	void UpdateMove(Touch[] touches)
	{
		if (touches[0].phase == TouchPhase.Began)
		{
			// Resetting here keeps a tap with no movement from reusing an earlier flick's speed.
			m_scrollVelocity = 0f;
		} 
		else if (touches[0].phase == TouchPhase.Moved)
		{
			//调整灵敏度
			float depthDelta = m_camera.fieldOfView / m_defaultFov;
			float sensitivityX = m_moveSensitivityX * depthDelta;
			float sensitivityY = m_moveSensitivityY * depthDelta;

			Vector2 direction = touches[0].deltaPosition;
			float moveXDir = (direction.x * sensitivityX * Time.deltaTime);
			moveXDir = m_isInvertMoveX ? moveXDir : moveXDir * -1;
			float moveZDir = (direction.y * sensitivityY * Time.deltaTime);
			moveZDir = m_isInvertMoveY ? moveZDir : moveZDir * -1;

			m_camera.transform.position += new Vector3(moveXDir, 0, moveZDir);

			
			m_scrollDirection = touches[0].deltaPosition.normalized;
			// This uses only the latest Moved frame. For example, 20 px over 0.016 s gives 1250
			// px/s.
			m_scrollVelocity = touches[0].deltaPosition.magnitude / touches[0].deltaTime;
			if (m_scrollVelocity <= m_minScrollSpeed)
			{
				m_scrollVelocity = 0f;
			}
			else
			{
				m_scrollVelocity = Mathf.Clamp(m_scrollVelocity, 0, m_maxScrollSpeed);
			}
		} 
		else if (touches[0].phase == TouchPhase.Ended)
		{
			if (m_scrollVelocity > 0f)
			{
				m_inertiaTweener.Start(m_scrollVelocity, 0f, m_inertiaDuration, null);
			}
		}
	}

	void LateUpdate()
	{
		//限制范围
		Vector3 camPos = m_cameraTransform.localPosition;
		// This runs after Update, so both drags and glides stay within ±mapWidth on x and
		// ±mapHeight on z.
		camPos.x = Mathf.Clamp(camPos.x, m_startPosition.x - m_mapWidth, m_startPosition.x + m_mapWidth);
		camPos.z = Mathf.Clamp (camPos.z, m_startPosition.z - m_mapHeight, m_startPosition.z + m_mapHeight);
		m_cameraTransform.localPosition = camPos;
	}
}
