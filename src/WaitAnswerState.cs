using UnityEngine;
using UnityEngine.VR;

//Game states: Wait Answer
public class WaitAnswerState : IState<GameStateManager.States>
{
    private enum States
    {
        Initialize = 0,
        SetupAnswer,
        Normal,

        Max
    }

    TextMesh m_messageText;            //Message Text on display
    TextMesh m_timerText;

    Transform m_waitLocator;           //Used to locate the correct locator

    Map2D m_mapPrefab;  //2D Map prefab
    Map2D m_map2D;          //2D Map

    GameObject m_cursor;
    GameObject m_waitAnswerUI;

    States m_state;

    /// <summary>
    /// Constructor
    /// </summary>
    public WaitAnswerState( StateManager<GameStateManager.States> owner
                          , TextMesh messageText
                          , GameObject cursor
                          , Transform waitLocator
                          , TextMesh timerText
                          , GameObject waitAnswerUI
                          , Map2D map2DPrefab )
        : base(owner)
    {
        m_cursor = cursor;
        m_messageText = messageText;
        m_waitLocator = waitLocator;
        m_timerText = timerText;
        m_waitAnswerUI = waitAnswerUI;

        m_mapPrefab = map2DPrefab;
        m_map2D = null;
    }

    /// <summary>
    /// Map2D
    /// </summary>
    public Map2D Map { get { return m_map2D; } }

    public override void OnEnter(GameStateManager.States prevState)
    { 
        Debug.Log("Wait Answer State");

        m_state = States.Initialize;

        m_cursor.SetActive( false );

        //Clear text on objects
        ClearText();

        // Without VR the gyro camera is stopped and faced forward so the map is seen straight on.
        // The frame rate is lowered while waiting.
        if( VRSettings.enabled == false )
        {
            Camera camera = Camera.main;
            GyroCamera gyroCamera = camera.GetComponent<GyroCamera>();
            if( gyroCamera != null )
            {
                gyroCamera.enabled = false;
            }

            camera.gameObject.transform.localRotation = Quaternion.identity;

            //Reduce Frame Count
            Utility.AdjustFrameRate( GameDefine.SLOW_FPS );  //Approximately 30fps
		
        }

        SetCameraToWaitLocation();

        // A new UI copy is made on every entry into this state.
        GameObject.Instantiate( m_waitAnswerUI, Vector3.zero, Quaternion.identity );
    }

    /// <summary>
    /// Sets Camera Position to Wait Locator's
    /// </summary>
    public void SetCameraToWaitLocation()
    {
        GameObject.FindGameObjectWithTag("VRCameraRig").transform.position = m_waitLocator.position;
    }

    /// <summary>
    /// Clears text
    /// </summary>
    public void ClearText()
    {
        m_timerText.gameObject.SetActive( false );
        m_messageText.transform.parent.gameObject.SetActive( true );    //Make sure this is shown

        SetTextToObjects( string.Empty );
    }

    /// <summary>
    /// Sets text to objects
    /// </summary>
    public void SetTextToObjects( string message )
    {
        bool isEmpty = string.IsNullOrEmpty( message );

        var locator = m_messageText.transform.parent;

        int count = locator.childCount;
        for (int index = 0; index < count; index++)
        {
            // An empty message hides each child text; ClearText therefore leaves the texts
            // inactive.
            if (isEmpty)
            {
                locator.GetChild(index).gameObject.SetActive(false);
            }
            else
            {
                locator.GetChild(index).GetComponent<TextMesh>().text = message;
            }
        }
    }

    /// <summary>
    /// Called on exit
    /// </summary>
    public override void OnExit(GameStateManager.States nextState)
    {
        //Return to original FPS
        Utility.AdjustFrameRate( GameDefine.FPS );    //Back to 60fps

        m_messageText.transform.parent.gameObject.SetActive( false );
    }

    /// <summary>
    /// Initalize
    /// </summary>
    public override void Initialize()
    {

    }
    /// <summary>
    /// Shutdown
    /// </summary>
    public override void Shutdown()
    {

    }

    /// <summary>
    /// Update
    /// </summary>
    public override void Update(float delta)
    {
        // Spread over two frames, so the map exists one frame before the Answer state is
        // initialised with it.
        if (m_state == States.Initialize)
        {
            //Create Map2D here. Start flashing animation and player should not be able to proceed until animation is complete
            m_map2D = GameObject.Instantiate( m_mapPrefab );

            m_state = States.SetupAnswer;
        }
        else if (m_state == States.SetupAnswer)
        {
            //Set up Map2D later
            Manager.GetState(GameStateManager.States.Answer).Initialize();

            m_state = States.Normal;
        }
    }

    /// <summary>
    /// Selects
    /// </summary>
    public override void OnSelect()
    {

		// Input is ignored until both setup frames are done.
		if(m_state != States.Normal )
		{
			Debug.Log ( "2DMap is NOT ready!");
            return;
		}

		Manager.ChangeState ( GameStateManager.States.Answer );
    }
}
