/*
 * Fills its Text once with a run of consecutive message-table entries, then removes this component
 * so that no later reload can run.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextSetup : UIBaseTableText<MessageDataTable.MessageType>
{
    [SerializeField]
    private int m_numberOfText = 1;

    public override void SetupMessage(MessageDataTable.MessageType type)
    {
        Text text = GetComponent<Text>();
        text.text = string.Empty;
        // Starts at the serialized key's index: key 3 with m_numberOfText 2 joins messages 3 and
        // 4, each followed by a newline.
        for (int i = (int)m_messageType; i < (int)m_messageType + m_numberOfText; i++)
        {
            text.text += Singleton<TableManager>.Instance.MessageTable.GetMessage(i);
            text.text += "\n";
        }

        Destroy(this);
    }

    protected override string GetText()
    {
        return string.Empty;
    }

    protected override string GetText(int index)
    {
        return string.Empty;
    }
}
