/*
 * Game state that waits between views with the camera rig at a fixed locator. It shows one
 * message, with instructions, the turn number and in time trial the remaining seconds, on every
 * child text of a locator. Update first builds that text once the rig's location setter has
 * started. On the first entry only, it then disables unused rooms when the setter is ready.
 * Selecting, which happens on an editor click or automatically in auto mode, initializes the
 * viewing state, shows the fader and switches to Fading. While waiting, the frame rate drops after
 * three seconds of little gyro rotation and comes back on movement.
 */
using UnityEngine;

public class WaitInputState : IState<GameStateManager.States>
{
    /// <summary>
    /// Seconds of low gyro rotation before the frame rate is lowered.
    /// </summary>
    const float _SLOW_DOWN_TIME = 3.0f;

    TextMesh m_messageText;            //Message Text on display
    GameObject m_cursor;
    CameraLocationSetter m_cameraController;
    Transform m_waitLocator;           //Used to locate the correct locator

    TextMesh m_timerText;
    IFader m_fader;

    /// <summary>
    /// Found lazily; on the first entry it stays null until OnSelect looks it up.
    /// </summary>
    FixedMapGenerator m_mapGenerator;

    /// <summary>
    /// Moved to the current room's ceiling locator each turn.
    /// </summary>
    Transform m_exitEffect;

    float m_slowDownTimer;

    /// <summary>
    /// Until this is true, Update does nothing but try to build the text.
    /// </summary>
    bool m_isTextSetup;
    /// <summary>
    /// The first entry puts off room disabling to Update, because the camera setup may not be ready
    /// yet; later entries do it in OnEnter.
    /// </summary>
    bool m_isFirstEntry;
    bool m_isSlowDown;

    /// <summary>
    /// Set only on the first entry; DisableRooms clears it once the camera setter is ready.
    /// </summary>
    bool m_isRoomDisableReserved;

    /// <summary>
    /// Constructor
    /// </summary>
    public WaitInputState( StateManager<GameStateManager.States> owner
                         , TextMesh messageText
                         , GameObject cursor
                         , Transform waitLocator
                         , TextMesh timerText
                         , IFader fader
                         , Transform exitEffect )
        : base(owner)
    {
        m_isRoomDisableReserved = false;
        m_isFirstEntry = true;
        m_fader = fader;
        m_isTextSetup = false;
        m_cursor = cursor;
        m_messageText = messageText;
        m_waitLocator = waitLocator;
        m_timerText = timerText;

        m_exitEffect = exitEffect;
    }

    /// <summary>
    /// State change
    /// </summary>
    public override void OnEnter(GameStateManager.States prevState)
    {
        Debug.Log( "Wait Input State" );
        // Cleared on every entry so the turn count and remaining time are built again.
        m_isTextSetup = false;
        FindCamera();   //Search in case it's null
        m_messageText.transform.parent.gameObject.SetActive( true );    //Make sure this is shown
        m_cursor.SetActive( true );
        m_timerText.gameObject.SetActive( false );

        SetCameraToWaitLocation();

        // Later entries reactivate every cell, let the viewing state disable the rooms not used
        // from the current location, and place the exit effect.
        if (!m_isFirstEntry)
        {
            //Reactivate cells
            m_mapGenerator = Utility.FindMapGenerator();
            if (m_mapGenerator != null)
            {
                m_mapGenerator.Grid.SetAllCellActive(true);
            }

            //Disable unused rooms
            ((ViewingState)Manager.GetState(GameStateManager.States.Viewing)).SetupRooms();

            SetupExitEffect();
        }

        m_isRoomDisableReserved = m_isFirstEntry;

        m_slowDownTimer = 0f;
        m_isSlowDown = false;
        m_isFirstEntry = false;
    }

    /// <summary>
    /// Sets Camera Position to Wait Locator's
    /// </summary>
    public void SetCameraToWaitLocation()
    {
        GameObject.FindGameObjectWithTag("VRCameraRig").transform.position = m_waitLocator.position;
    }

    void FindCamera()
    {
        if (m_cameraController == null)
        {
            m_cameraController = Utility.FindCameraController();
        }
    }

    /// <summary>
    /// Setups Texts
    /// </summary>
    public void SetupText()
    {
        // Returning here keeps m_isTextSetup false, so Update calls FindCamera and tries again on
        // the next frame.
        if ( m_cameraController == null || m_isTextSetup)
        {
            return;
        }

        // The setter is looked up on the rig here, separately from m_cameraController.
        CameraLocationSetter cameraLocationSetter = GameObject.FindGameObjectWithTag( "VRCameraRig" ).GetComponent< CameraLocationSetter >();
        if( null == cameraLocationSetter || !cameraLocationSetter.HasStarted )
        {
            return;
        }

        // Before the first turn, if the room count equals the locator count, null locators are
        // removed and text setup is retried on the next frame when some were removed; a map with a
        // view in every room keeps the counts equal and goes on.
        if (cameraLocationSetter.UsedLocationCount == 0)
        {
            //If there's as many rooms as there are locator that's ok
            GameObject[] rooms = GameObject.FindGameObjectsWithTag("Room");
            if (rooms.Length == cameraLocationSetter.LocationCount)
            {
                cameraLocationSetter.RemoveNullLocators();
                // Returns without marking the text as built, so the next frame recounts.
                if (rooms.Length != cameraLocationSetter.LocationCount)
                    return;
            }
        }

        //1. Set text here based on local data and current location
        string message = GetMessageText()
                       + "\n" + Singleton<TableManager>.Instance.MessageTable.GetMessage(MessageDataTable.MessageType.Turns       ) + (cameraLocationSetter.UsedLocationCount + 1) + " / " + cameraLocationSetter.LocationCount;

        if (SingletonMonoBehaviour<GameData>.Instance.LocalData.IsTimeTrial)
        {
            // Time trial appends the viewing state's remaining time with two decimals, e.g. 42.5
            // shows as "42.50".
            float remainingTime = (((ViewingState)Manager.GetState(GameStateManager.States.Viewing)).RemainingTime);
            message += "\n" + Singleton<TableManager>.Instance.MessageTable.GetMessage(MessageDataTable.MessageType.RemainingSeconds) + remainingTime.ToString("f2");
        }

        // The turn line shows UsedLocationCount + 1 over LocationCount: no location used out of 4
        // gives "1 / 4".
        SetTextToObjects( message );
        m_isTextSetup = true;
    }

    /// <summary>
    /// Sets text to objects
    /// </summary>
    public void SetTextToObjects( string message )
    {
        var locator = m_messageText.transform.parent;

        int count = locator.childCount;
        for (int index = 0; index < count; index++)
        {
            // Every child of the locator must have a TextMesh.
            locator.GetChild(index).GetComponent<TextMesh>().text = message;
        }
    }

    string GetMessageText()
    {
        return SingletonMonoBehaviour<GameData>.Instance.LocalData.IsTimeTrial
            ? Singleton<TableManager>.Instance.MessageTable.GetMessage( MessageDataTable.MessageType.TimeTrialDescription)    //Time Trial message
            : Singleton<TableManager>.Instance.MessageTable.GetMessage( MessageDataTable.MessageType.LookUp); //Normal
    }


    /// <summary>
    /// Called when the state is exited
    /// </summary>
    public override void OnExit(GameStateManager.States nextState)
    {
        m_messageText.transform.parent.gameObject.SetActive( false );
        m_cursor.SetActive( false );
        // Restores the normal frame rate in case the gyro slowdown was active.
        Utility.AdjustFrameRate( GameDefine.FPS ); 
    }

    /// <summary>
    /// Initialize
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
    /// <param name="delta">delta time</param>
    public override void Update(float delta)
    {
        // Nothing else runs until the text is built.
        if (!m_isTextSetup)
        {
            FindCamera();
            SetupText();
            return;
        }

        if (m_isRoomDisableReserved)
        {
            DisableRooms();
        }


        // && binds tighter than ||, so this is an editor click, or auto mode on any frame; in auto
        // mode the state selects on the first frame after the text is ready.
        if ( Application.isEditor && Input.GetMouseButtonDown(0) || SingletonMonoBehaviour<GameData>.Instance.LocalData.IsAutoMode )
        {
            if (Utility.IsInGameScene())
            {
                OnSelect();
                return;
            }
        }

        // Only reached when no selection happened this frame.
        UpdateFps();
    }

    void DisableRooms()
    {
        // Retried on every Update until the camera setter has started and removed its null
        // locators.
        if( m_cameraController.HasStarted && m_cameraController.HasRemovedNull)
        {
            ((ViewingState)Manager.GetState(GameStateManager.States.Viewing)).SetupRooms();
            SetupExitEffect();
            m_isRoomDisableReserved = false;
        }
    }

    /// <summary>
    /// Selects
    /// </summary>
    public override void OnSelect()
    {
        if (m_mapGenerator == null)
        {
            m_mapGenerator = Utility.FindMapGenerator();
            
        }

        // A selection made while the grid is still processing is ignored and must be made again.
        if(m_mapGenerator.Grid.IsProcessing)
        {
            Debug.Log("Room still processing!");
            return;
        }

        //Setup Viewing State, fade colour is default black
        m_fader.gameObject.SetActive(true);

        // Initialize runs before the change to Fading, so the viewing state has already moved the
        // camera or marked the view finished.
        Manager.GetState(GameStateManager.States.Viewing).Initialize();

        //Do Fading State
        Manager.ChangeState(GameStateManager.States.Fading);

        //Return to original FPS
        Utility.AdjustFrameRate( GameDefine.FPS );    //Back to 60fps
    }

    void UpdateFps()
    {
        if (!Utility.IsActiveScene(SceneTypes.Game))
        {
            return;
        }

        // Unity reports gyro rotation in radians per second; the threshold is 1.0.
        var rotationRate = Input.gyro.rotationRate.magnitude;
        if (m_isSlowDown)
        {
            if( rotationRate > 1.0f )
            {
                m_isSlowDown = false;
                Utility.AdjustFrameRate( GameDefine.FPS );
            }
        }
        else
        {
            if (rotationRate < 1.0f)
            {
                // Uses Time.deltaTime, not the delta passed to Update. Three seconds in a row
                // below the threshold lowers the rate, and any faster frame restarts the count.
                m_slowDownTimer += Time.deltaTime;
                if (m_slowDownTimer >= _SLOW_DOWN_TIME)
                {
                    m_slowDownTimer = 0.0f;
                    m_isSlowDown = true;
                    Utility.AdjustFrameRate(GameDefine.SLOW_FPS);
                }
            }
            else
            {
                m_slowDownTimer = 0.0f;
            }
        }
    }

    void SetupExitEffect()
    {
        Transform location = m_cameraController.CurrentLocation;
        Transform roomParent = location.parent;               //Room_0003/RoomParent
        // Looks up the ceiling locator by name among the room parent's children.
        Transform ceiling = roomParent.transform.FindChild("Locator_ceiling");

        if (ceiling == null)
        {
            // Without a ceiling locator the exit effect stays where it was.
            Debug.LogError("Locator_ceiling was NOT found!");
            return;
        }

        m_exitEffect.position = ceiling.position;
    }
}
