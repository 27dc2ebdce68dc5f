using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Names, descriptions and images of the ProfileConsts.AchievementCount awards, indexed by award
/// number; ProfileMenu shows them six to a page and AwardmentCheck grants them. A locked award
/// shows "Locked" with its goal, an unlocked one its name with the same goal. The images are
/// blank placeholders: null sprites, so each Image shows only its plain colour.
/// </summary>
public static class AwardmentTracking
{
    public static readonly List<string> UnlockedName = new List<string>
    {
        // Holes (AwardmentCheck.HoledCheck)
        "Off the Tee",
        "Hole in One",
        "Birdie",
        "Par for the Course",
        "Persistence",
        "Opening Ace",
        "Late Ace",
        "Quick Pace",
        "Lucky Thirteen",
        "Going the Distance",
        "Half Century",
        "Centurion",
        // Single player rounds (AwardmentCheck.EndGame)
        "Round One",
        "Rough Start",
        "Front Nine",
        "Full Eighteen",
        "Long Walk",
        "Clean Card",
        "Under Par",
        "Double Ace",
        "Back to Back",
        "Birdie Run",
        "Big Card",
        "Bounce Back",
        "Ace Collector",
        // Multiplayer rounds (AwardmentCheck.EndGame)
        "Good Company",
        "Full Group",
        "Long Match",
        "Short and Sweet",
        // Scorecard (AwardmentCheck.ScorecardShow)
        "Taking Stock"
    };

    public static readonly List<string> UnlockedDescription = new List<string>
    {
        "Complete your first hole.",
        "Complete a hole in a single shot.",
        "Complete a hole in two shots.",
        "Complete a hole in three shots.",
        "Complete a hole that took five or more shots.",
        "Get a hole in one on the first hole of a round.",
        "Get a hole in one on hole 10 or later.",
        "Complete hole 5 having taken 10 shots or fewer.",
        "Complete hole 13 of a round.",
        "Complete hole 25 of a round.",
        "Complete hole 50 of a round.",
        "Complete hole 100 of a round.",
        "Finish your first round.",
        "Finish a round without completing a hole.",
        "Finish a round with nine holes completed.",
        "Finish a round with eighteen holes completed.",
        "Finish a round with thirty-six holes completed.",
        "Finish a round of nine or more holes with no hole over three shots.",
        "Finish a round of nine or more holes averaging under three shots a hole.",
        "Get two holes in one in the same round.",
        "Get holes in one on two holes in a row.",
        "Complete five holes in two shots in the same round.",
        "Take 100 shots over the holes of one round.",
        "Follow a hole of five or more shots with a hole in one.",
        "Get three holes in one in the same round.",
        "Finish a multiplayer round.",
        "Finish a four player round.",
        "Finish a multiplayer round of eighteen holes.",
        "Finish a multiplayer round in three holes or fewer.",
        "Check the scorecard during a round."
    };

    public static readonly List<string> LockedName = Enumerable.Repeat("Locked", ProfileConsts.AchievementCount).ToList();

    public static readonly List<string> LockedDescription = UnlockedDescription.ToList();

    public static readonly List<Sprite> UnlockedImage = Enumerable.Repeat<Sprite>(null, ProfileConsts.AchievementCount).ToList();

    public static readonly List<Sprite> LockedImage = Enumerable.Repeat<Sprite>(null, ProfileConsts.AchievementCount).ToList();
}
