/*
 * Fills its label from the message table, passing either the enum key itself or a raw index.
 */
using UnityEngine;

public class UIMessageText : UIBaseTableText<MessageDataTable.MessageType>
{
    protected override string GetText()
    {
        return Singleton<TableManager>.Instance.MessageTable.GetMessage(m_messageType);
    }

    protected override string GetText(int index)
    {
        return Singleton<TableManager>.Instance.MessageTable.GetMessage(index);
    }
}
