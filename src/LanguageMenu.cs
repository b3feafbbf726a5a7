/*
 * Two-button language picker. The current language's button is shown as selected by painting its
 * Image with the button's disabled color, and the other button gets its normal color. Start draws
 * this from the stored language. OnLanguageSelect, reached from the option buttons, repaints both
 * buttons, stores the new language and reloads the tables. It then asks every object tagged
 * UIMessageText to reload its message, so text already on screen switches language.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageMenu : MonoBehaviour
{
    [SerializeField]
    Button m_buttonJp;

    [SerializeField]
    Button m_buttonEg;

    // Use this for initialization
    void Start () 
    {
        SetupInitialState();
    }

    void SetupInitialState()
    {
        if (SingletonMonoBehaviour<GameData>.Instance.LocalData.Language == GameDefine.Languages.Japanese)
        {        
            SetButtonState( GameDefine.Languages.English, false );
            SetButtonState( GameDefine.Languages.Japanese, true );
        }
        else
        {
            SetButtonState( GameDefine.Languages.English, true );
            SetButtonState( GameDefine.Languages.Japanese, false );
        }
    }

    public void OnLanguageSelect( GameDefine.Languages language )
    {
        // Choosing the language that is already active returns early, skipping the table reload
        // and text refresh.
        if (SingletonMonoBehaviour<GameData>.Instance.LocalData.Language == language)
        {
            return;
        }

        // This must run before the new language is stored, because it reads the stored value to
        // find and clear the old button.
        SetButtonState(SingletonMonoBehaviour<GameData>.Instance.LocalData.Language, false);
        SetButtonState(language, true);

        SingletonMonoBehaviour<GameData>.Instance.LocalData.Language = language;

        // The tables are reloaded before the texts are refreshed, so each ReloadMessage reads the
        // new language's data.
        Singleton<TableManager>.Instance.Reload();

        //Reset text for define-change
        ResetUITextMessages();
    }

    void SetButtonState( GameDefine.Languages language, bool isOn )
    {
        Button button = GetButton( language );
        Image image = button.GetComponent<Image>();

        if( isOn )
        {
            // The selected look comes only from the Image color taken from the button's color
            // block.
            image.color = button.colors.disabledColor;
        }
        else
        {
            image.color = button.colors.normalColor;
        }
    }

    Button GetButton( GameDefine.Languages language )
    {
        // Any language other than Japanese maps to the English button.
        if( language == GameDefine.Languages.Japanese )
        {
            return m_buttonJp;
        }

        return m_buttonEg;
    }
    
    void ResetUITextMessages()
    {
        GameObject[] messages = GameObject.FindGameObjectsWithTag("UIMessageText");

        int length = messages.Length;
        for (int index = 0; index < length; index++)
        {
            // Entries that are null or have no UIMessageText component are skipped.
            if( null == messages[index] )
            {
                continue;
            }

            UIMessageText message = messages[index].GetComponent<UIMessageText>();
            if( null == message )
            {
                continue;
            }

            message.ReloadMessage();
        }
    }
}
