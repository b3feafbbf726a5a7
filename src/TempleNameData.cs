/*
 * Temple name row; all storage and Setup come from BaseTextData.
 */
using UnityEngine;

public class TempleNameData : BaseTextData
{
    public TempleNameData() : base()
    {
    }
}
