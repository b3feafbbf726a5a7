/*
 * Pages through a three-page how-to view. Page indices run from 0 to 2. Next and Previous step the
 * index, swap the displayed sprite and rewrite the one-based "n/3" title. Start only wires the
 * listeners and hides Previous and the main-menu button, so the scene must open on page 0 with the
 * first sprite and title already shown. On the last page Next is hidden and the main-menu button
 * takes its place, and stepping back from that page reverses the swap.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class HowToArrowButton : MonoBehaviour
{
    [SerializeField]
    private Image m_oHowToImage;

    [SerializeField]
    private Text m_oPageTitleText;
   
   
    [SerializeField]
    private Button m_ButtonNext;

    [SerializeField]
    private GameObject m_ButtonMainMenu;

    [SerializeField]
    private Button m_ButtonPrevious;
    

    [SerializeField]
    private Sprite m_HowToImageOne,m_HowToImageTwo,m_HowToImageThree;

    /// <summary>
    /// Current page index, meant to stay between 0 and 2; Start assumes it begins at 0 because it
    /// hides Previous.
    /// </summary>
    [SerializeField]
    private int m_nCurrentPage = 0;
    
    
	// Use this for initialization
    void Start() 
    {
        m_ButtonNext.onClick.AddListener(() => { NextButtonClicked(); });
        m_ButtonPrevious.onClick.AddListener(() => { PreviousButtonClicked(); });
        m_ButtonPrevious.gameObject.SetActive(false);
        m_ButtonMainMenu.SetActive(false);
	}

    void NextButtonClicked()
    {
        m_nCurrentPage++;

        // An index past the last page returns here with the view unchanged.
        if (m_nCurrentPage == 3)
        {
            return;
        }
        else if (m_nCurrentPage == 2)
        {
            m_ButtonMainMenu.SetActive(true);
            m_ButtonNext.gameObject.SetActive(false);
        }
        else
        {
            m_ButtonMainMenu.SetActive(false);
            m_ButtonNext.gameObject.SetActive(true);
        }

        // Any page after the first can go back, so Previous is shown again.
        if (m_nCurrentPage > 0)
        {
            m_ButtonPrevious.gameObject.SetActive(true);
        }

        // Page 0 is never reached by stepping forward, so it has no case here.
        switch (m_nCurrentPage)
        {
            case 1:
                m_oHowToImage.sprite = m_HowToImageTwo;
                break;
            case 2:
                m_oHowToImage.sprite = m_HowToImageThree;
                break;
            default:
                break;
        }

        // The title is one-based: index 1 shows "2/3".
        m_oPageTitleText.text = (m_nCurrentPage + 1).ToString() + "/3";
    }

    void PreviousButtonClicked()
    {
        m_nCurrentPage--;

        if (m_nCurrentPage == 0)
        {
            m_ButtonPrevious.gameObject.SetActive(false);
        }
        // Leaving the last page brings Next back and hides the main-menu button again.
        if (m_nCurrentPage < 2)
        {
            m_ButtonMainMenu.SetActive(false);
            m_ButtonNext.gameObject.SetActive(true);
        }

        switch (m_nCurrentPage)
        {
            case 0:
                m_oHowToImage.sprite = m_HowToImageOne;
                break;
            case 1:
                m_oHowToImage.sprite = m_HowToImageTwo;
                break;
            default:
                break;
        }
       
        m_oPageTitleText.text = (m_nCurrentPage + 1).ToString() + "/3";
    }

}
