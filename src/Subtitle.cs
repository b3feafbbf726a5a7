/*
 * Wraps the Text on the same object for setting and clearing subtitle lines. Wait for IsReady
 * before calling SetText or Clear, which use that Text directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class Subtitle : MonoBehaviour
{
    private Text m_text;

    private void Start()
    {
        m_text = GetComponent<Text>();
    }

    // 準備が終わっているか
    public bool IsReady
    {
        get
        {
            return m_text != null;
        }
    }

    /// <summary>
    /// 文章を設定
    /// </summary>
    /// <param name="text">文章</param>
    public void SetText(string text)
    {
        m_text.text = text;
    }

    /// <summary>
    /// 文章を削除
    /// </summary>
    public void Clear()
    {
        m_text.text = string.Empty;
    }
}
