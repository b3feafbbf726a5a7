using UnityEngine;

/// <summary>
/// A selected index within a list of Count entries; Next and Back stop at the ends.
/// </summary>
public class ListPosition
{
    public int Count { get; set; }

    public int Index { get; private set; }

    public void Select(int index)
    {
        Index = Mathf.Clamp(index, 0, Count - 1);
    }

    public void Next()
    {
        Select(Index + 1);
    }

    public void Back()
    {
        Select(Index - 1);
    }
}
