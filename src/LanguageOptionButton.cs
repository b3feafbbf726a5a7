/*
 * Forwards a click to the linked language menu with this button's configured language.
 */
using UnityEngine;

public class LanguageOptionButton : MonoBehaviour
{
    [SerializeField]
    GameDefine.Languages m_language;

    [SerializeField]
    LanguageMenu m_languageMenu;

    public void OnClick()
    {
        m_languageMenu.OnLanguageSelect( m_language );
    }
}
