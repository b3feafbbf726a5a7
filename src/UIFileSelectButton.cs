/*
 * Marks this item as the selection of the enclosing file list.
 */
using UnityEngine;

public class UIFileSelectButton : MonoBehaviour
{
	public void OnClick()
	{
		GetComponentInParent< UIFileListContent >().SelectedItem = transform;
	}
}
