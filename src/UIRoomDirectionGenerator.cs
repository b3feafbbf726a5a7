/*
 * Turns a room type number into the list of node directions that room opens, using
 * RoomTypeGenerator's ID checks to choose a dead-end, straight, L or T case. Dead ends and T
 * pieces read per-type tables, indexed by the type's offset from the start of their range.
 * Straight and L pieces are matched on the value itself. A type that passes none of the checks
 * yields an empty list.
 */
using System.Collections.Generic;

public class UIRoomDirectionGenerator
{
    public List<UINode.Directions> CreateLineDirectionFromType(int type)
    {
        var directions = new List<UINode.Directions>();
        if (RoomTypeGenerator.IsDeadEndID(type))
        {
            // The offset from _DEAD_END_START selects the single open direction.
            directions.Add(RoomTypeGenerator.DEAD_END_DIRECTION_ORDERS[type - RoomTypeGenerator._DEAD_END_START]);
        }
        else if (RoomTypeGenerator.IsStraightID(type))
        {
            AddStraightDirectionsToList(ref directions, type);
        }
        else if (RoomTypeGenerator.IsLID(type))
        {
            AddLDirectionsToList(ref directions, type);
        }
        else if (RoomTypeGenerator.IsTID(type))
        {
            AddTDirectionsToList(ref directions, type);
        }
        return directions;
    }

    /// <summary>
    /// Any straight type other than _STRAIGHT_SIDE is treated as vertical.
    /// </summary>
    private void AddStraightDirectionsToList(ref List<UINode.Directions> directions, int type)
    {
        // Horizontal
        if (type == RoomTypeGenerator._STRAIGHT_SIDE)
        {
            directions.Add(UINode.Directions.Left);
            directions.Add(UINode.Directions.Right);
        }
        // Vertical
        else
        {
            directions.Add(UINode.Directions.Up);
            directions.Add(UINode.Directions.Down);
        }
    }

    /// <summary>
    /// A type that passes the L check but is not 7 to 10 adds nothing.
    /// </summary>
    private void AddLDirectionsToList(ref List<UINode.Directions> directions, int type)
    {
        // 7 => R, D
        if (type == 7)
        {
            directions.Add(UINode.Directions.Right);
            directions.Add(UINode.Directions.Down);
        }
        // 8 => D, L
        else if (type == 8)
        {
            directions.Add(UINode.Directions.Down);
            directions.Add(UINode.Directions.Left);
        }
        // 9 => U, R
        else if (type == 9)
        {
            directions.Add(UINode.Directions.Up);
            directions.Add(UINode.Directions.Right);
        }
        // 10 => U, L
        else if (type == 10)
        {
            directions.Add(UINode.Directions.Up);
            directions.Add(UINode.Directions.Left);
        }
    }

    private void AddTDirectionsToList(ref List<UINode.Directions> directions, int type)
    {
        // Starts from every direction value below Max, then drops the one the T table lists for
        // this type.
        for (int i = 0; i < (int)UINode.Directions.Max; ++i)
        {
            directions.Add((UINode.Directions)i);
        }
        // List.Remove drops only the first match and does nothing if the value is absent.
        directions.Remove(RoomTypeGenerator.T_DIRECTION_ORDERS[type - RoomTypeGenerator._T_START]);
    }
}
