/// <summary>
/// Enum of four course modifier values, numbered 0 to 3.
/// </summary>
public enum CourseModifier
{
    Flat_Lands,
    Hilly,
    Curves,
    Portal_Walls
}
