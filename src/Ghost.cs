/*
 * Moves a ghost in a loop through the objects tagged "GhostLocator", taken in ascending
 * GhostLocator ID order. A small state machine in Update sets the animator and starts the first
 * move on the first frame. After that it alternates between Moving, where a position tween carries
 * the ghost to the next locator, and Waiting, where a rotation tween turns it toward the one
 * after. Each finished move calls OnMoveEnd, which either starts the next move at once or begins
 * the wait turn. InitializeColourSetup and UpdateColour drive a repeating alpha fade between two
 * limits on the child mesh's material.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Ghost : MonoBehaviour
{
    [SerializeField]
    private RuntimeAnimatorController m_animationController;

    [SerializeField]
    private float m_moveDuration;

    [SerializeField]
    private float m_waitDuration;

    [SerializeField]
    private float m_maxAlpha = 1f;

    [SerializeField]
    private float m_minAlpha = 0.35f;

    [SerializeField]
    private float m_fadeDuration;

    // アルファ値
    private Tweener<float> m_alphaTweener;

    // 移動
    private Tweener<Vector3> m_moveTweener;

    // 向き
    private Tweener<Vector3> m_rotationTweener;

    // 行動場所
    private List<Transform> m_locations;

    private int m_currentTargetIndex;

    private Color m_defaultColour;

    // マテリアル（レンダラ）
    private Material m_material;

    // 待機中タイマー
    private Timer m_waitTimer;

    // Transform
    private Transform m_transform;

    // 状態
    private States m_state;

    private enum States
    {
        Initialize,
        Waiting,
        Moving,
        Max
    }

    // Use this for initialization
    private void Start()
    {
        m_rotationTweener = new Tweener<Vector3>(Vector3.Lerp);
        m_moveTweener = new Tweener<Vector3>(Vector3.Lerp);
        m_locations = new List<Transform>();
        // -1 makes the first GetNextLocation return 0, the locator with the lowest ID.
        m_currentTargetIndex = -1;
        m_transform = transform;
        m_waitTimer = new Timer(m_waitDuration);

        FindAllLocations();

        m_state = States.Initialize;
    }

    private void InitializeColourSetup()
    {
        m_material = m_transform.GetComponentInChildren<MeshRenderer>().material;
        m_defaultColour = m_material.color;
        m_defaultColour = ColorDefine.BLACK;
        m_material.color = new Color(m_defaultColour.r, m_defaultColour.g, m_defaultColour.b, m_maxAlpha);

        // フェーダ
        m_alphaTweener = new Tweener<float>(Mathf.Lerp);

        // OnAlphaEnd restarts the fade toward whichever limit it is not at, so the alpha keeps
        // swinging between the max and min values.
        m_alphaTweener.Start(m_maxAlpha, m_minAlpha, m_fadeDuration, OnAlphaEnd);
    }

    private void FindAllLocations()
    {
        // 行動場所の設定
        var locators = GameObject.FindGameObjectsWithTag("GhostLocator");

        Array.Sort(locators, CompareLocators);

        for (int i = 0, count = locators.Length; i < count; ++i)
        {
            m_locations.Add(locators[i].transform);
        }
    }

    private static int CompareLocators(GameObject a, GameObject b)
    {
        // Subtracting the IDs gives ascending order: e.g. IDs 3 and 1 give 2, which places 1
        // first.
        return a.GetComponent<GhostLocator>().ID - b.GetComponent<GhostLocator>().ID;
    }

    private void OnAlphaEnd()
    {
        // After a fade down the current value equals the min value, so the fade turns back up
        // toward max. Otherwise it heads down.
        if (m_alphaTweener.CurrentValue > m_minAlpha)
        {
            m_alphaTweener.Start(m_alphaTweener.CurrentValue, m_minAlpha, m_fadeDuration, OnAlphaEnd);
        }
        else
        {
            m_alphaTweener.Start(m_alphaTweener.CurrentValue, m_maxAlpha, m_fadeDuration, OnAlphaEnd);
        }
    }

    private void StartMove()
    {
        m_currentTargetIndex = GetNextLocation();
        m_state = States.Moving;
        m_moveTweener.Start(m_transform.position, m_locations[m_currentTargetIndex].position, m_moveDuration, OnMoveEnd);
        // The first tween value is written at once, and LookAt faces the ghost toward the target
        // for the whole move.
        m_transform.position = m_moveTweener.CurrentValue;
        m_transform.LookAt(m_locations[m_currentTargetIndex].position);
    }

    private int GetNextLocation()
    {
        int nextIndex = m_currentTargetIndex + 1;
        // Wraps past the last locator back to index 0, so the ghost loops around the route.
        if (nextIndex >= m_locations.Count)
        {
            nextIndex = 0;
        }

        return nextIndex;
    }

    private void OnMoveEnd()
    {
        // With no wait time the ghost goes straight on to the next locator and skips the turn.
        if (m_waitDuration <= 0)
        {
            StartMove();
            return;
        }
        m_state = States.Waiting;
        m_waitTimer.Reset();

        // LookAt is used only to read the final angles. The tween then sets the rotation back to
        // the start, so the turn plays out over the wait duration; the target is taken the short
        // way round from the start, so a turn across 0/360 degrees does not spin the long way.
        Vector3 start = m_transform.eulerAngles;
        m_transform.LookAt(m_locations[GetNextLocation()]);
        Vector3 target = m_transform.eulerAngles;
        target = start + new Vector3(Mathf.DeltaAngle(start.x, target.x), Mathf.DeltaAngle(start.y, target.y), Mathf.DeltaAngle(start.z, target.z));
        m_rotationTweener.Start(start, target, m_waitDuration);
        m_transform.eulerAngles = m_rotationTweener.CurrentValue;
    }

    // Update is called once per frame
    private void Update()
    {
        switch (m_state)
        {
            case States.Initialize:
                SetupAnimationController();
                StartMove();
                break;

            case States.Waiting:
                UpdateWait();
                break;

            case States.Moving:
                UpdateMoving();
                break;
        }
    }

    private void SetupAnimationController()
    {
        // The animator is looked up on the ghost's first child, so the prefab needs the animated
        // model as child 0.
        m_transform.GetChild(0).GetComponent<Animator>().runtimeAnimatorController = m_animationController;
    }

    private void UpdateColour()
    {
        m_alphaTweener.Update(Time.deltaTime);

        Color colour = m_defaultColour;
        colour.a = m_alphaTweener.CurrentValue;
        m_material.color = colour;
    }

    private void UpdateMoving()
    {
        m_moveTweener.Update(Time.deltaTime);
        m_transform.position = m_moveTweener.CurrentValue;
    }

    private void UpdateWait()
    {
        m_rotationTweener.Update(Time.deltaTime);
        m_transform.eulerAngles = m_rotationTweener.CurrentValue;

        // The turn lasts m_waitDuration, so the end of the rotation tween also marks the end of
        // the wait.
        if (!m_rotationTweener.IsActive)
        {
            StartMove();
        }
    }
}
