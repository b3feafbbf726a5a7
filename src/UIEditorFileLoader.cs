/*
 * Rebuilds editor nodes from a map CSV. MapData parses the file, and the start, goal and ID values
 * of each non-empty cell are copied onto the node at the same column and row. Lines are then drawn
 * toward every side that the cell's room type opens. Each line is created through the node manager
 * and kept only if it connects to the neighbouring node.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEditorFileLoader
{
	private CSVReader			m_file;
	private UINodeManager		m_nodeManager;

	public UIEditorFileLoader( CSVReader file, UINodeManager nodeManager )
	{
		m_file			= file;
		m_nodeManager	= nodeManager;
	}

	public void Setup()
	{
		MapData map = new MapData( m_file );

		for ( int j = 0; j < map.NumRows; ++j )
		{
			for ( int i = 0; i < map.NumColumns; ++i )
			{
				// i is the column and j the row, matching the GetNode(x, y) argument order.
				SetupNode( map.GetData( i, j ), i, j );
			}
		}
	}

	private void SetupNode( MapData.CellData data, int x, int y )
	{
		// データ側と一致するように、０は空白とする
		if ( data.IsEmptyRoom )
			return;

		// 生成されたノードを取得
		UINode node = m_nodeManager.GetNode( x, y );
		if ( node == null )
			return;

		SetDataToNode( node, data );
		SetLinesToNode( node, data );
	}

	private void SetDataToNode( UINode node, MapData.CellData data )
	{
		node.Data.IsStart		= data.IsStart;
		node.Data.IsGoal		= data.IsGoal;
		node.Data.ViewID		= data.LocatorData.ID;
		node.Data.GhostID		= data.GhostData.ID;
		node.Data.UniqueID		= data.UniqueObjectData.ID;
		node.OnDataChange();
	}

	private void SetLinesToNode( UINode node, MapData.CellData data )
	{
		var directionGenerator = new UIRoomDirectionGenerator();
		List<UINode.Directions> directions = directionGenerator.CreateLineDirectionFromType( data.Type );

		int count = directions.Count;
		for ( int i = 0; i < count; ++i )
		{
			ConnectLineToDirection( node, directions[ i ] );
		}
	}

	private void ConnectLineToDirection( UINode node, UINode.Directions direction )
	{
		// The neighbour's index is this node's index plus a unit step; a step that leaves the grid
		// draws no line.
		Point index	= node.Index + DirectionToIndex( direction );

		// 繋げそうな場所が外か
		if ( m_nodeManager.IsInvalidIndex( index ) )
			return;

		// 見つかったノード
		UINode found = m_nodeManager.GetNode( index.X,  index.Y );

		// 引いた線
		UILineDrawer line = m_nodeManager.CreateLine( node, node.Position );

		// 場所が変ならデストロイ
		bool isSucceeded = line.ConnectNodes( found, false );
		if ( !isSucceeded )
		{
			GameObject.Destroy( line.gameObject );
		}
	}

	private Point DirectionToIndex( UINode.Directions direction )
	{
		// Rows grow downward: Down adds 1 to Y and Up subtracts 1, so Up from (2,3) is (2,2). An
		// unknown direction gives a zero offset.
		if ( direction == UINode.Directions.Left )
		{
			return new Point( -1, 0 );
		}
		if ( direction == UINode.Directions.Right )
		{
			return new Point( 1, 0 );
		}
		if ( direction == UINode.Directions.Down )
		{
			return new Point( 0, 1 );
		}
		if ( direction == UINode.Directions.Up )
		{
			return new Point( 0, -1 );
		}

		return Point.Zero;
	}
}
