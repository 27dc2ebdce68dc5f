/// <summary>
/// Enum of three ball modifier values, numbered 0 to 2.
/// </summary>
public enum BallModifier
{
    Sticky_Ball,
    No_Grow,
    Invisiball
}
