public class Point
{
    public int Row, Column;

    public Point(int row, int column)
    {
        Row = row;
        Column = column;
    }

    /// <summary>
    /// Two points on the same square are equal, so the HashSets of Board find them by value.
    /// </summary>
    public override bool Equals(object obj)
    {
        Point point = obj as Point;
        return (point != null && point.Row == Row && point.Column == Column);
    }

    // The square index row*8+column; GenMove.Eval reads it as such.
    public override int GetHashCode()
    {
        return Row * Board.SIZE + Column;
    }
}
