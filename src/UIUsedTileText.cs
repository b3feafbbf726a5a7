using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how many tiles of each room kind the editor grid uses.
/// </summary>
public class UIUsedTileText : MonoBehaviour
{
	private static readonly Room.RoomType[] _KINDS = new Room.RoomType[]
	{
		Room.RoomType.Cross,
		Room.RoomType.T,
		Room.RoomType.L,
		Room.RoomType.Straight,
		Room.RoomType.End,
	};

	public void SetUsedTileText(UINodeManager nodeManager)
	{
		int[] counts = new int[(int)Room.RoomType.Max];
		RoomTypeGenerator generator = new RoomTypeGenerator();
		for(int row = 0; row < nodeManager.RowCount; ++row)
		{
			for(int column = 0; column < nodeManager.ColumnCount; ++column)
			{
				counts[(int)generator.GetRoomTypeFromPathCount(nodeManager.GetNode(column, row).Lines)]++;
			}
		}

		// One line per kind, e.g. "Cross : 2"; empty cells are not tiles.
		string text = string.Empty;
		for(int i = 0; i < _KINDS.Length; ++i)
		{
			text += _KINDS[i].ToString() + " : " + counts[(int)_KINDS[i]] + "\n";
		}
		GetComponent<Text>().text = text;
	}
}
