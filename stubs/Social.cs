// Stand-in for Unity's social API: UnityEngine.Social and the UnityEngine.SocialPlatforms types the
// game scripts use (the local user's sign-in, scores, achievement progress and the achievements
// and leaderboard screens). Social passes each call to its active platform, which records the line
// it prints in its Log; sign-in always succeeds.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>A platform that keeps its user, records and prints what it is sent.</summary>
    public class Local : ISocialPlatform
    {
        private class User : ILocalUser
        {
            private readonly Local _platform;

            public User(Local platform)
            {
                _platform = platform;
            }

            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                _platform.Print("signed in");
                if (callback != null)
                    callback(true);
            }
        }

        private readonly User _user;

        public Local(string name)
        {
            Name = name;
            _user = new User(this);
        }

        public string Name { get; private set; }

        /// <summary>Each line printed for what the platform received.</summary>
        public readonly List<string> Log = new List<string>();

        public ILocalUser localUser { get { return _user; } }

        protected void Print(string what)
        {
            string line = Name + ": " + what;
            Log.Add(line);
            Console.WriteLine(line);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Print(_user.authenticated ? "score " + score + " to leaderboard " + board : "score " + score + " to leaderboard " + board + " refused, not signed in");
            if (callback != null)
                callback(_user.authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Print(_user.authenticated ? "achievement " + achievementID + " progress " + progress : "achievement " + achievementID + " progress " + progress + " refused, not signed in");
            if (callback != null)
                callback(_user.authenticated);
        }

        public void ShowAchievementsUI()
        {
            Print("achievements screen opened");
        }

        public void ShowLeaderboardUI()
        {
            Print("leaderboard screen opened");
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform _active;

        /// <summary>The platform the calls go to; by default Game Center on an iPhone player and a local one elsewhere. Setting null brings the default back.</summary>
        public static ISocialPlatform Active
        {
            get
            {
                if (_active == null)
                    _active = new Local(Application.platform == RuntimePlatform.IPhonePlayer ? "Game Center" : "Local");
                return _active;
            }
            set { _active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}
