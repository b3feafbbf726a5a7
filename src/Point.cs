/// <summary>
/// Integer grid index: X is the column, Y the row.
/// </summary>
[System.Serializable]
public struct Point
{
    public int X;
    public int Y;

    public static readonly Point Zero = new Point(0, 0);

    public Point(int x, int y)
    {
        X = x;
        Y = y;
    }

    public static Point operator +(Point a, Point b)
    {
        return new Point(a.X + b.X, a.Y + b.Y);
    }

    public static bool operator ==(Point a, Point b)
    {
        return a.X == b.X && a.Y == b.Y;
    }

    public static bool operator !=(Point a, Point b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is Point && this == (Point)obj;
    }

    public override int GetHashCode()
    {
        // Multiplication binds before ^, so (1,0) hashes to 397 and (0,1) to 1; overflow wraps
        // unless compiled checked.
        return X * 397 ^ Y;
    }
}
