// Stand-in for the Game Jolt API for Unity (GameJolt.API): the API object with its user slot
// (nobody signs in, so scores go in as a guest's), score tables and trophies, with only the
// members the game scripts call. What it receives is recorded in GameJoltAPI.Log and printed as
// one line; callbacks answer at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameJolt.API.Core
{
    /// <summary>A component whose one instance is reachable through Instance once it has woken.</summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        public static T Instance { get; private set; }

        protected void Awake()
        {
            Instance = (T)this;
        }
    }
}

namespace GameJolt.API.Objects
{
    public class User
    {
        public string Name { get; private set; }

        public User(string name)
        {
            Name = name;
        }
    }

    public class Trophy
    {
        public int ID { get; set; }
        public bool Unlocked { get; set; }
    }
}

namespace GameJolt.API
{
    using GameJolt.API.Objects;

    public class GameJoltAPI : Core.MonoSingleton<GameJoltAPI>
    {
        /// <summary>Each line printed for what the API received.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>The signed-in user, or null for none (set from outside to sign in).</summary>
        public User CurrentUser { get; set; }

        internal static void Print(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }
    }

    public static class Scores
    {
        /// <summary>Adds a score for the signed-in user; fails when no user is signed in.</summary>
        public static void Add(int score, string text, int tableID, string extraData, Action<bool> callback)
        {
            User user = GameJoltAPI.Instance != null ? GameJoltAPI.Instance.CurrentUser : null;
            if (user == null)
                GameJoltAPI.Print("GameJolt: score " + score + " to table " + tableID + " refused, no user signed in");
            else
                GameJoltAPI.Print("GameJolt: score " + score + " (\"" + text + "\") to table " + tableID + " as " + user.Name);
            if (callback != null)
                callback(user != null);
        }

        /// <summary>Adds a score under a guest name.</summary>
        public static void Add(int score, string text, string guestName, int tableID, string extraData, Action<bool> callback)
        {
            GameJoltAPI.Print("GameJolt: score " + score + " (\"" + text + "\") to table " + tableID + " as guest " + guestName);
            if (callback != null)
                callback(true);
        }
    }

    public static class Trophies
    {
        /// <summary>The ids of the trophies unlocked, in order.</summary>
        public static readonly List<int> Unlocked = new List<int>();

        public static void Get(int id, Action<Trophy> callback)
        {
            Trophy trophy = new Trophy { ID = id, Unlocked = Unlocked.Contains(id) };
            GameJoltAPI.Print("GameJolt: trophy " + id + " looked up, " + (trophy.Unlocked ? "unlocked" : "locked"));
            if (callback != null)
                callback(trophy);
        }

        /// <summary>Unlocks a trophy; fails when it is already unlocked.</summary>
        public static void Unlock(int id, Action<bool> callback)
        {
            bool success = !Unlocked.Contains(id);
            if (success)
            {
                Unlocked.Add(id);
                GameJoltAPI.Print("GameJolt: trophy " + id + " unlocked");
            }
            else
            {
                GameJoltAPI.Print("GameJolt: trophy " + id + " already unlocked");
            }
            if (callback != null)
                callback(success);
        }
    }
}
