/*
 * Turns the lines drawn from an editor node into a numeric room ID, and mirrors room IDs left to
 * right. GetRoomID first sorts the room by how many directions hold a non-null line. It then
 * passes the same dictionary to a shape-specific lookup that picks one ID from a fixed range: 0
 * cross, 1 to 4 dead ends, 5 and 6 straights, 7 to 10 corners, 11 to 14 T junctions, 15 empty.
 * Dead ends are keyed by their one open side and T junctions by their one closed side, both
 * through a four-entry direction table. GetMirrorRoomID works on these numbers alone, so it must
 * stay in step with the lookups.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomTypeGenerator
{
	public const int _CROSS				= 0;

	public const int _EMPTY				= 15;

	/// <summary>
	/// The dead-end range must hold four consecutive IDs, because FindSingleDirectionID returns
	/// start, start+1, start+2 or end.
	/// </summary>
	public const int _DEAD_END_START	= 1;
	public const int _DEAD_END_END		= 4;
	
	public const int _STRAIGHT_SIDE		= 5;
	public const int _STRAIGHT_UP_DOWN	= 6;
	
	public const int _L_START			= 7;
	public const int _L_END				= 10;
	
	/// <summary>
	/// The T range follows the same four-value rule as the dead ends: 11 to 14.
	/// </summary>
	public const int _T_START			= 11;
	public const int _T_END				= 14;

	/// <summary>
	/// Room shapes by ID, named by their open sides (MapData's automatic maze conversion).
	/// </summary>
	public enum RoomType
	{
		/// <summary>
		/// Members without an explicit value count up from the previous one, so Edge_Bottom to
		/// Edge_Right take 1 to 4, the corners 7 to 10 and the T junctions 11 to 14.
		/// </summary>
		Cross = _CROSS,
		Edge_Bottom = _DEAD_END_START,
		Edge_Left,
		Edge_Top,
		Edge_Right,
		Straight_Horizontal = _STRAIGHT_SIDE,
		Straight_Vertical = _STRAIGHT_UP_DOWN,
		Corner_TopLeft = _L_START,
		Corner_TopRight,
		Corner_BottomLeft,
		Corner_BottomRight,
		T_Intersection_Face_Top = _T_START,
		T_Intersection_Face_Right,
		T_Intersection_Face_Bottom,
		T_Intersection_Face_Left,
		Empty = _EMPTY,
	}

	/// <summary>
	/// Position i in this table gives ID _DEAD_END_START + i. For example, a lone line pointing
	/// Left is index 1, so its ID is 2.
	/// </summary>
	public static UINode.Directions[] DEAD_END_DIRECTION_ORDERS = new UINode.Directions[]
	{
		UINode.Directions.Down,
		UINode.Directions.Left,
		UINode.Directions.Up,
		UINode.Directions.Right,
	};
	
	/// <summary>
	/// Indexed by the closed side of a T junction. With no line on Right, the ID is _T_START + 1 =
	/// 12.
	/// </summary>
	public static UINode.Directions[] T_DIRECTION_ORDERS = new UINode.Directions[]
	{
		UINode.Directions.Up,
		UINode.Directions.Right,
		UINode.Directions.Down,
		UINode.Directions.Left,
	};

	public static bool IsDeadEndID( int id )
	{
		// Inclusive range check covering 1 through 4.
		return id >= _DEAD_END_START && !( id > _DEAD_END_END );
	}

	public static bool IsStraightID( int id )
	{
		return id == _STRAIGHT_SIDE || id == _STRAIGHT_UP_DOWN;
	}

	public static bool IsLID( int id )
	{
		return id >= _L_START && !( id > _L_END );
	}

	public static bool IsTID( int id )
	{
		return id >= _T_START && !( id > _T_END );
	}

	/// <summary>
	/// The type comes from the line count, and the exact ID within that shape's range comes from a
	/// matching lookup. An unmatched type falls back to _EMPTY.
	/// </summary>
	public int GetRoomID( Dictionary<UINode.Directions, UILineDrawer> lines )
	{
		Room.RoomType type = GetRoomTypeFromPathCount( lines );

		if ( type == Room.RoomType.Cross )
		{
			return _CROSS;
		}
		if ( type == Room.RoomType.Empty )
		{
			return _EMPTY;
		}
		if ( type == Room.RoomType.End )
		{
			return GetDeadEndID( lines );
		}
		if ( type == Room.RoomType.Straight )
		{
			return GetStraightID( lines );
		}
		if ( type == Room.RoomType.L )
		{
			return GetLID( lines );
		}
		if ( type == Room.RoomType.T )
		{
			return GetTID( lines );
		}

		return _EMPTY;
	}

	public Room.RoomType GetRoomTypeFromPathCount( Dictionary<UINode.Directions, UILineDrawer> lines )
	{
		int findPathCount = GetLineCount( lines );

		if ( findPathCount == 0 )
		{
			return Room.RoomType.Empty;
		}
		if ( findPathCount == 1 )
		{
			return Room.RoomType.End;
		}
		if ( findPathCount == 3 )
		{
			return Room.RoomType.T;
		}
		if ( findPathCount == 4 )
		{
			return Room.RoomType.Cross;
		}
		if ( findPathCount == 2 )
		{
			// パスがあった方向の組み合わせで判定
			List<UINode.Directions> array = FindPathDirections( lines );

			// Two lines are either opposite (straight) or adjacent (corner). The dictionary's
			// order is not relied on, so each opposite pair is tested both ways.
			if ( array[ 0 ] == UINode.Directions.Left && array[ 1 ] == UINode.Directions.Right ||
				array[ 0 ] == UINode.Directions.Right && array[ 1 ] == UINode.Directions.Left ||
				array[ 0 ] == UINode.Directions.Up && array[ 1 ] == UINode.Directions.Down||
				array[ 0 ] == UINode.Directions.Down && array[ 1 ] == UINode.Directions.Up )
			{
				return Room.RoomType.Straight;
			}
			else
			{
				return Room.RoomType.L;
			}
		}

		return Room.RoomType.Empty;
	}

	/// <summary>
	/// Counts the directions whose line is non-null; a key mapped to null counts as no line.
	/// </summary>
	private int GetLineCount( Dictionary<UINode.Directions, UILineDrawer> lines )
	{
		int count = 0;
		foreach ( KeyValuePair<UINode.Directions, UILineDrawer> line in lines )
		{
			if ( line.Value != null )
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Takes the first direction of the chosen kind: with a line when isFindPath is true, without
	/// one when it is false. It returns that direction's position in directionOrders as an offset
	/// from start. At least one such direction is needed, because array[0] is read without a check,
	/// and a direction not in the table yields start.
	/// </summary>
	private int FindSingleDirectionID( Dictionary<UINode.Directions, UILineDrawer> lines, bool isFindPath, int start, int end, UINode.Directions[] directionOrders )
	{
		List<UINode.Directions> array = FindPathDirections( lines, isFindPath );
		
		if ( array[ 0 ] == directionOrders[ 0 ] )
		{
			return start;
		}
		if ( array[ 0 ] == directionOrders[ 1 ] )
		{
			return start + 1;
		}
		if ( array[ 0 ] == directionOrders[ 2 ] )
		{
			return start + 2;
		}
		if ( array[ 0 ] == directionOrders[ 3 ] )
		{
			return end;
		}

		return start;
	}

	/// <summary>
	/// When isFindPath is true it collects directions that have a line; when false it collects
	/// directions mapped to null. Closed sides are therefore found only if the dictionary keeps an
	/// entry for them.
	/// </summary>
	public List<UINode.Directions> FindPathDirections( Dictionary<UINode.Directions, UILineDrawer> lines, bool isFindPath = true )
	{
		List<UINode.Directions> array = new List<UINode.Directions>();

		foreach ( KeyValuePair<UINode.Directions, UILineDrawer> line in lines )
		{
			if ( isFindPath && line.Value != null )
			{
				array.Add( line.Key );
			}
			if ( !isFindPath && line.Value == null )
			{
				array.Add( line.Key );
			}
		}

		return array;
	}

	public int GetDeadEndID( Dictionary<UINode.Directions, UILineDrawer> lines )
	{
		return FindSingleDirectionID( lines, true, _DEAD_END_START, _DEAD_END_END, DEAD_END_DIRECTION_ORDERS );
	}

	public int GetTID( Dictionary<UINode.Directions, UILineDrawer> lines )
	{
		// A T junction has three lines, so the single null entry names its closed side.
		return FindSingleDirectionID( lines, false, _T_START, _T_END, T_DIRECTION_ORDERS );
	}

	public int GetStraightID( Dictionary<UINode.Directions, UILineDrawer> lines )
	{
		List<UINode.Directions> array = FindPathDirections( lines, true );

		// Only reached for straight rooms, so one found direction is enough: Left or Right means
		// horizontal.
		if ( array[ 0 ] == UINode.Directions.Left || array[ 0 ] == UINode.Directions.Right )
		{
			return _STRAIGHT_SIDE;
		}
		return _STRAIGHT_UP_DOWN;
	}

	public int GetLID( Dictionary<UINode.Directions, UILineDrawer> lines )
	{
		List<UINode.Directions> array = FindPathDirections( lines, true );

		// Each corner is one pair of adjacent sides: Right+Down gives 7, Down+Left 8, Up+Right 9
		// and Up+Left 10.
		if ( array.Contains(UINode.Directions.Right ) && array.Contains( UINode.Directions.Down ) )
		{
			return _L_START;
		}
		if ( array.Contains( UINode.Directions.Down ) && array.Contains( UINode.Directions.Left ) )
		{
			return _L_START + 1;
		}
		if ( array.Contains( UINode.Directions.Up ) && array.Contains( UINode.Directions.Right ) )
		{
			return _L_START + 2;
		}
		if ( array.Contains( UINode.Directions.Up ) && array.Contains( UINode.Directions.Left ) )
		{
			return _L_END;
		}

		return _L_END;
	}

	/// <summary>
	/// Mirrors an ID left to right. Within each range the Left and Right variants swap and the Up
	/// or Down ones stay. Straights and the cross are symmetric and come back unchanged, and any
	/// other ID becomes _EMPTY.
	/// </summary>
	public int GetMirrorRoomID( int id )
	{
		if ( IsDeadEndID( id ) )
		{
			return ConvertDeadEndToMirrorID( id );
		}
		if ( IsLID( id ) )
		{
			return ConvertLToMirrorID( id );
		}
		if ( IsTID( id ) )
		{
			return ConvertTToMirrorID( id );
		}
		if ( IsStraightID( id ) || id == _CROSS )
		{
			return id;
		}

		return _EMPTY;
	}

	private int ConvertToMirrorID( int id, int roomStartID )
	{
		// This helper is not called anywhere.
		if ( id <= roomStartID + 1 )
		{
			return id + 2;
		}
		return id - 2;
	}

	private int ConvertDeadEndToMirrorID( int id )
	{
		int roomStartID = _DEAD_END_START;

		// Offsets follow DEAD_END_DIRECTION_ORDERS, so 2 (Left) and 4 (Right) swap while 1 (Down)
		// and 3 (Up) stay.
		if ( id == roomStartID + 1 )
		{
			return roomStartID + 3;
		}
		if ( id == roomStartID + 3 )
		{
			return roomStartID + 1;
		}

		return id;
	}

	private int ConvertLToMirrorID( int id )
	{
		// Swaps 7 and 8 and turns 10 into 9. An input of 9 reaches the final return and becomes
		// 10.
		if ( id == _L_START )
		{
			return _L_START + 1;
		}
		if ( id == _L_START + 1 )
		{
			return _L_START;
		}
		if ( id == _L_END )
		{
			return _L_START + 2;
		}

		return _L_END;
	}

	private int ConvertTToMirrorID( int id )
	{
		// 12 (closed Right) and 14 (closed Left) swap; 11 and 13 are their own mirror.
		if ( id == _T_START + 1 )
		{
			return id + 2;
		}
		if ( id == _T_END )
		{
			return id - 2;
		}

		return id;
	}
}
