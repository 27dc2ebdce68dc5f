public enum Gravity
{
    /// <summary>
    /// Gravity the course is played in; Mars is 38% that of Earth.
    /// </summary>
    Earth,
    Mars
}
