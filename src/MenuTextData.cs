/*
 * Menu text row; all storage and Setup come from BaseTextData.
 */
using UnityEngine;

public class MenuTextData : BaseTextData
{
	public MenuTextData() : base()
	{
	}
}
