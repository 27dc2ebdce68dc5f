// The inspector lists of the scene's SocialSystemToggle, as its code reads them: leaderboards
// (Game Jolt tables) by mode number 0-5 (multiplayer, mode 6, sends no score), achievements
// (Game Jolt trophies) by award number 0-29 (AwardmentTracking), and the nine Kartridge stats:
// the best of each mode 0-5 with default modifiers, the 18 hole best with random modifiers, then
// the stats for award -1 and award 1 (Hole in One). The ids are this example's own.
using System.Linq;

namespace Example
{
    public static class SocialLists
    {
        private static readonly string[] Modes = { "18-hole", "9-hole", "endless", "timed-grow", "power-grow", "hole-grow" };

        public const int KartridgeGameId = 1;

        /// <summary>Game Jolt table of a mode and trophy of an award.</summary>
        public static int JoltTable(int mode) => 100 + mode;
        public static int JoltTrophy(int award) => 200 + award;

        /// <summary>Leaderboard of a mode and achievement of an award on Google Play ("play") or Game Center ("gc").</summary>
        public static string Leaderboard(string platform, int mode) => platform + ".leaderboard." + Modes[mode];
        public static string Achievement(string platform, int award) => platform + ".award." + award;

        public static readonly string[] KartridgeStats =
        {
            "Best 18 Hole", "Best 9 Hole", "Best Endless", "Best Timed Grow", "Best Power Grow", "Best Hole Grow",
            "Best 18 Hole Random Modifier", "Award -1", "Holes in One"
        };

        public static void Fill(SocialSystemToggle toggle)
        {
            var modes = Enumerable.Range(0, Modes.Length);
            var awards = Enumerable.Range(0, ProfileConsts.AchievementCount);
            toggle.Set("_joltLBs", modes.Select(JoltTable));
            toggle.Set("_joltAchieves", awards.Select(JoltTrophy));
            toggle.Set("_playLBs", modes.Select(m => Leaderboard("play", m)));
            toggle.Set("_playAchieves", awards.Select(a => Achievement("play", a)));
            toggle.Set("_gcLBs", modes.Select(m => Leaderboard("gc", m)));
            toggle.Set("_gcAchieves", awards.Select(a => Achievement("gc", a)));
            toggle.Set("_kartStats", KartridgeStats);
            toggle.Set("_kartId", KartridgeGameId);
        }
    }
}
