/// <summary>
/// Enum of three ball shapes, Round first, numbered 0 to 2.
/// </summary>
public enum BallShape
{
    Round,
    Egg,
    Square
}
