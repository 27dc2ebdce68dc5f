// Stand-in for Google Play Games for Unity (GooglePlayGames): PlayGamesPlatform, the social
// platform that Activate makes UnityEngine.Social use, with only the members the game scripts call.
// It records and prints what it is sent like the other platforms (see Social.cs).
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        private static PlayGamesPlatform _instance;

        private PlayGamesPlatform() : base("Google Play")
        {
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new PlayGamesPlatform();
                return _instance;
            }
        }

        public static bool DebugLogEnabled { get; set; }

        /// <summary>Makes Google Play the platform Social uses.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>Opens the leaderboard screen at one leaderboard.</summary>
        public void ShowLeaderboardUI(string leaderboardId)
        {
            Print("leaderboard screen opened at " + leaderboardId);
        }
    }
}
