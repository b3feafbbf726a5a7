/*
 * Shows a frames-per-second figure in the attached Text by counting frames in Update and turning
 * the count into a rate at the end of each half-second window of real time. After each new rate, a
 * two-state switch held in m_isError either moves, recolours and resizes the text to flag a low
 * rate, or restores the position and font size cached in Start. Start must run before Update
 * because it caches the components and sets the end of the first window.
 */
using UnityEngine;
using UnityEngine.UI;



namespace UnityStandardAssets.Utility
{
	[RequireComponent (typeof (Text))]
	public class FPSCounter : MonoBehaviour
	{
       
		private const float fpsMeasurePeriod = 0.5f;

        [SerializeField] private int m_errorFps = 55;
        [SerializeField] private Color m_errorColour = Color.red;
        [SerializeField] private int m_errorFontSize = 50;
        [SerializeField] private Vector3 m_errorPosition = Vector3.zero;
        
        private const string display = "{0}"; // token there substituted by text value. It can be any chars
		private int m_FpsAccumulator = 0;
		private float m_FpsNextPeriod = 0;
		private int m_CurrentFps;

		private Text m_Text;  
        private RectTransform m_transform;
        private Vector3 m_startPos;
        private int m_startFontSize;
        private bool m_isError;

        private void Start()
		{
            m_isError = false;
            m_transform = GetComponent<RectTransform>();
            m_startPos = m_transform.localPosition;
            // Real time since startup is used, so the windows ignore Time.timeScale.
            m_FpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
            m_Text = GetComponent<Text> ();
            m_startFontSize = m_Text.fontSize;
		}


		private void Update()
		{
			// measure average frames per second
			m_FpsAccumulator++;
			if (IsUpdateFps)
			{
				UpdateFps();
                UpdateFpsChange();
            }
		}

        private bool IsUpdateFps { get { return Time.realtimeSinceStartup > m_FpsNextPeriod; } }
        private bool IsErrorFps{ get { return m_CurrentFps <= m_errorFps; }}
        /// <summary>
        /// Below a target of 60, the normal state never flags an error and an error state resets at
        /// once.
        /// </summary>
        private bool IsSlowFps { get {return Application.targetFrameRate < 60; }}

        private void UpdateFps()
        {
            // Frames in one window divided by its length; 30 frames in 0.5 s gives 60.
            m_CurrentFps = (int)(m_FpsAccumulator / fpsMeasurePeriod);
            m_FpsAccumulator = 0;
            // Stepping from the previous window end keeps the windows back to back.
            m_FpsNextPeriod += fpsMeasurePeriod;
            m_Text.text = string.Format(display, m_CurrentFps);
        }

        private void UpdateFpsChange()
        {
            if(m_isError) UpdateError();
            else UpdateNormal();
        }

        private void UpdateError()
        {
            if(IsSlowFps)
            {
                ResetNormal();
                return;
            }
            // Leaving error uses >= while entering uses <=, so with 55 a reading of 50 flags and
            // 55 or more clears.
            if (m_CurrentFps >= m_errorFps)
            {
                ResetNormal();
            }
        }

        private void ResetNormal()
        {
            m_transform.localPosition = m_startPos;
            // Restores white, not a colour cached in Start.
            m_Text.color = Color.white;
            m_Text.fontSize = m_startFontSize;
            m_isError = false;
        }

        private void UpdateNormal()
        {
            if (IsSlowFps) return;
            if (IsErrorFps)
            {
                ChangeToError();
            }
        }

        private void ChangeToError()
        {
            m_transform.localPosition = m_errorPosition;
            m_Text.color = m_errorColour;
            m_isError = true;
            m_Text.fontSize = m_errorFontSize;
        }
    }
}
