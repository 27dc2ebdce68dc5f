/// <summary>
/// Holds named string constants for profile settings, endless-mode progress, awardments and
/// per-profile statistics, plus the achievement count, and has no behaviour of its own. Several
/// values, such as Achievement, Rounds Won and Multi Selected, end in a space, so text appended
/// after them stays separated, while the Total keys are complete strings.
/// </summary>
public class ProfileConsts
{
    public const string Name = "Name";
    public const string Deleted = "Deleted";
    public const string Handicap = "Handicap";
    public const string InvertX = "InvertX";
    public const string InvertY = "InvertY";
    public const string Tutorial = "Show Tutorial";
    public const string EndlessHole = "Current Hole Endless";
    public const string EndlessScore = "Current Score Endless";
    public const string EndlessSeed = "Current Seed Endless";
    public const string SingleSelected = "Single Selected";
    public const string MultiSelected = "Multi Selected ";
    
    /// <summary>
    /// 30 equals the awardment slots ProfileMenu pages through: five pages of six.
    /// </summary>
    public const int AchievementCount = 30;
    public const string Achievement = "Achievement ";
    
    public const string RoundsWon = "Rounds Won ";
    public const string RoundsCompleted = "Rounds Completed ";
    public const string HolesPlayed = "Holes Played ";
    public const string ShotsTaken = "Shots Taken ";
    public const string HolesInOne = "Holes In One ";
    public const string BestScore = "Best Score ";

    public const string TotalRoundsWon = "Total Rounds Won";
    public const string TotalRoundsCompleted = "Total Rounds Completed";
    public const string TotalHolesPlayed = "Total Holes Played";
    public const string TotalShotsTaken = "Total Shots Taken";
    public const string TotalHoleInOne = "Total Hole in One";
}
