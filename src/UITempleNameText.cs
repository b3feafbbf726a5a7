/*
 * Uses an integer key as the index into the temple name table.
 */
using UnityEngine;

public class UITempleNameText : UIBaseTableText<int>
{
    protected override string GetText()
    {
        return Singleton<TableManager>.Instance.TempleNameTable.GetName(m_messageType);
    }

    protected override string GetText(int index)
    {
        return Singleton<TableManager>.Instance.TempleNameTable.GetName(index);
    }
}
