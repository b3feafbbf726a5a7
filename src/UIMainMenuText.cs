/*
 * Fills its label from the menu text table, casting the enum key to its integer index.
 */
using UnityEngine;

public class UIMainMenuText : UIBaseTableText<MenuTextTable.MessageType>
{
    protected override string GetText()
    {
        return Singleton<TableManager>.Instance.MenuTextTable.GetMessage((int)m_messageType);
    }

    protected override string GetText(int index)
    {
        return Singleton<TableManager>.Instance.MenuTextTable.GetMessage(index);
    }
}
