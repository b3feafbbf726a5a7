using UnityEngine;

public class AutoMazeNode
{
    public bool is_down = false;
    public bool is_left = false;
    public bool is_up = false;
    public bool is_right = false;
    public bool is_start = false;
    public bool is_goal = false;
    /// <summary>
    /// -1 means no id is assigned.
    /// </summary>
    public int view_id = -1;//variable to assign view id
    public int ghost_id = -1;//variable to assign ghost id
    public bool is_unique = false;
}
