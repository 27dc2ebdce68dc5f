public enum StatType
{
    /// <summary>
    /// Which saved count a profile stat lookup reads. All and Total are the same value, the
    /// all-modes totals; Custom reads the exact key given as the set string.
    /// </summary>
    All,
    Total = All,
    Custom,
    Mode,
    Modifier,
    ModeAndModifier,
    SeedType,
    ModeAndSeed,
    HoleModifier,
    MultiMode,
    MultiPlayers,
    MultiLength,
    MultiCombinedMode,
    MultiModeAndModifier,
    Inverted,
    Ball,
    Gravity,
    Course,
    Portal,
    Sticky,
    NoGrow,
    Invisiball
}
