/*
 * Base for Text labels filled from a table keyed by EnumType. Start fetches the Text and writes
 * the serialized key's message. SetupMessage stores a new key and rewrites the text through the
 * subclass's GetText, and ReloadMessage repeats this with the stored key.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UIBaseTableText<EnumType> : MonoBehaviour
{
    [SerializeField]
    protected EnumType m_messageType = default(EnumType);

    // 文章オブジェクト.
    protected Text m_text = null;
	
    private void Start()
    {
        m_text = this.GetComponent<Text>();
        SetupMessage(m_messageType);
    }

    // 同じ言語のテーブルに
    public virtual void ReloadMessage()
    {
        SetupMessage(m_messageType);
    }

    // 文章をセットします.
    public virtual void SetupMessage(EnumType type)
    {
        m_messageType = type;
        m_text.text = GetText();
    }

    protected abstract string GetText();
    protected abstract string GetText(int index);
}
