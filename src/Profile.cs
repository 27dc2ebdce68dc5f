using Newtonsoft.Json.Linq;
using NDream.AirConsole;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Profile
{
    private string _name;
    private bool _deleted;
    private int _endlessHole;
    private int _endlessScore;
    private int _endlessSeed;
    private int _handicap;
    private int _holeInOne;
    private bool _invertX;
    private bool _invertY;
    private bool _tutorial;
    private Dictionary<string, JToken> _airConsoleValues = new Dictionary<string, JToken>();

    /// <summary>
    /// The Profile number.
    /// </summary>
    public int ProfileNumber { get; private set; }

    #region Get Only Properties of Profile
    /// <summary>
    /// The name of the profile
    /// </summary>
    public string Name
    {
        get { return _name; }
        set { _name = Set("Name", value); }
    }
    /// <summary>
    /// The array of set achievements on this profile.
    /// </summary>
    public bool[] Achievements { get; private set; }
    #endregion

    #region Saved Properties of Profile
    public bool Deleted { get { return _deleted; } set { _deleted = Set("Deleted", value); } }
    public int EndlessHole { get { return _endlessHole; } set { _endlessHole = Set("Current Hole Endless", value); } }
    public int EndlessScore { get { return _endlessScore; } set { _endlessScore = Set("Current Score Endless", value); } }
    public int EndlessSeed { get { return _endlessSeed; } set { _endlessSeed = Set("Current Seed Endless", value); } }
    public int Handicap { get { return _handicap; } set { _handicap = Set("Handicap", value); } }
    public int HoleInOne { get { return _holeInOne; } set { _holeInOne = Set("Total Hole in One", value); } }
    public bool InvertX { get { return _invertX; } set { _invertX = Set("InvertX", value); } }
    public bool InvertY { get { return _invertY; } set { _invertY = Set("InvertY", value); } }
    public bool Tutorial { get { return _tutorial; } set { _tutorial = Set("Show Tutorial", value); } }
    #endregion

    /// <summary>
    /// The callback for new AirConsole persistent data
    /// </summary>
    private void OnPersistentDataLoaded(JToken data)
    {
        // Only the block stored under this profile's AirConsole UID is read; its properties
        // overwrite any cached value with the same key and add new keys. Every profile hears
        // every answer, so one that holds no block for this UID is left alone.
        if (data[AirConsole.instance.GetUID(ProfileNumber)] == null)
            return;
        foreach (JProperty prop in data[AirConsole.instance.GetUID(ProfileNumber)].OfType<JProperty>())
        {
            if (_airConsoleValues.ContainsKey(prop.Name))
                _airConsoleValues[prop.Name] = prop.Value;
            else
                _airConsoleValues.Add(prop.Name, prop.Value);
        }
        // Persistent data can arrive after the constructor, so the achievements and saved fields
        // are filled in again from the merged values; the array always has 30 entries.
        for (int a = 0; a < Achievements.Length; a++)
        {
            Achievements[a] = GetBool("Achievement " + a);
        }
        _endlessHole = GetInt("Current Hole Endless");
        _endlessScore = GetInt("Current Score Endless");
        _endlessSeed = GetInt("Current Seed Endless");
        _handicap = GetInt("Handicap");
        _holeInOne = GetInt("Total Hole in One");
        _invertX = GetBool("InvertX");
        _invertY = GetBool("InvertY");
        // The tutorial flag is only overwritten when the key was stored, so a player with no saved
        // value keeps the true set by the AirConsole constructor.
        if (_airConsoleValues.ContainsKey("Show Tutorial"))
            _tutorial = GetBool("Show Tutorial");
    }

    /// <summary>
    /// Try and get a value from the save data.
    /// </summary>
    /// <param name="key">They key to lookup in the save data.</param>
    /// <returns>The lookup value.</returns>
    private string GetString(string key)
    {
        // Backend choice is the same in every getter and setter: local PlayerPrefs when neither
        // AirConsole nor an Xbox Live user is active, otherwise AirConsole first, then Xbox.
        if (!SocialSystemToggle.AirConsole && ProfileSystem.XboxLiveUser == null)
            return PlayerPrefs.GetString("Profile " + ProfileNumber + " " + key, string.Empty);
        else if (SocialSystemToggle.AirConsole)
        {
            // A key not yet in the AirConsole cache falls through to the empty string, the same as
            // a missing local key.
            if (_airConsoleValues.ContainsKey(key))
                return _airConsoleValues[key].ToString();
        }
        else if (ProfileSystem.XboxLiveUser != null)
        {
            return SocialSystemToggle.LoadXboxData(key);
        }
        // Reached only when AirConsole is active and the key is absent from the cache.
        return string.Empty;
    }

    /// <summary>
    /// Try and get a value from the save data.
    /// </summary>
    /// <param name="key">They key to lookup in the save data.</param>
    /// <returns>The lookup value.</returns>
    private int GetInt(string key)
    {
        if (!SocialSystemToggle.AirConsole && ProfileSystem.XboxLiveUser == null)
            return PlayerPrefs.GetInt("Profile " + ProfileNumber + " " + key, 0);
        else if (SocialSystemToggle.AirConsole)
        {
            if (_airConsoleValues.ContainsKey(key))
            {
                int returnValue = 0;
                // A value that does not parse as an int reads as 0, as does an absent key, so
                // callers cannot tell missing from zero.
                int.TryParse(_airConsoleValues[key].ToString(), out returnValue);
                return returnValue;
            }
        }
        else if (ProfileSystem.XboxLiveUser != null)
        {
            int returnValue = 0;
            int.TryParse(SocialSystemToggle.LoadXboxData(key), out returnValue);
            return returnValue;
        }
        return 0;
    }

    /// <summary>
    /// Try and get a value from the save data.
    /// </summary>
    /// <param name="key">They key to lookup in the save data.</param>
    /// <returns>The lookup value.</returns>
    private float GetFloat(string key)
    {
        if (!SocialSystemToggle.AirConsole && ProfileSystem.XboxLiveUser == null)
            return PlayerPrefs.GetFloat("Profile " + ProfileNumber + " " + key, 0f);
        else if (SocialSystemToggle.AirConsole)
        {
            if (_airConsoleValues.ContainsKey(key))
            {
                float returnValue = 0f;
                float.TryParse(_airConsoleValues[key].ToString(), out returnValue);
                return returnValue;
            }
        }
        else if (ProfileSystem.XboxLiveUser != null)
        {
            float returnValue = 0f;
            float.TryParse(SocialSystemToggle.LoadXboxData(key), out returnValue);
            return returnValue;
        }
        return 0f;
    }

    /// <summary>
    /// Try and get a value from the save data.
    /// </summary>
    /// <param name="key">They key to lookup in the save data.</param>
    /// <returns>The lookup value.</returns>
    private bool GetBool(string key)
    {
        if (!SocialSystemToggle.AirConsole && ProfileSystem.XboxLiveUser == null)
            return PlayerPrefs.GetInt("Profile " + ProfileNumber + " " + key, 0) == 1;
        else if (SocialSystemToggle.AirConsole)
        {
            if (_airConsoleValues.ContainsKey(key))
            {
                bool returnValue = false;
                // AirConsole and Xbox booleans are parsed from text, so a stored "True" or "true"
                // reads as true and anything else as false.
                bool.TryParse(_airConsoleValues[key].ToString(), out returnValue);
                return returnValue;
            }
        }
        else if (ProfileSystem.XboxLiveUser != null)
        {
            bool returnValue = false;
            bool.TryParse(SocialSystemToggle.LoadXboxData(key), out returnValue);
            return returnValue;
        }
        return false;
    }

    /// <summary>
    /// Set a new save value.
    /// </summary>
    /// <param name="key">The save key to change.</param>
    /// <param name="value">The new value.</param>
    /// <returns>What we saved in the first place.</returns>
    private string Set(string key, string value)
    {
        if (!SocialSystemToggle.AirConsole && ProfileSystem.XboxLiveUser == null)
            PlayerPrefs.SetString("Profile " + ProfileNumber + " " + key, value);
        else if (SocialSystemToggle.AirConsole)
        {
            // Name and Deleted are never written to AirConsole storage, and that cache is not
            // updated for them either; they live only in memory for AirConsole profiles.
            if (key != "Name" && key != "Deleted")
            {
                if (_airConsoleValues.ContainsKey(key))
                    _airConsoleValues[key] = value;
                else
                    _airConsoleValues.Add(key, value);
                // The cache is updated before storing remotely so that a GetInt right after a Set,
                // as in the counters, sees the new value.
                AirConsole.instance.StorePersistentData(key, value, AirConsole.instance.GetUID(ProfileNumber));
            }
        }
        else if (ProfileSystem.XboxLiveUser != null)
        {
            SocialSystemToggle.SaveXboxData(key, value);
        }
        return value;
    }

    /// <summary>
    /// Set a new save value.
    /// </summary>
    /// <param name="key">The save key to change.</param>
    /// <param name="value">The new value.</param>
    /// <returns>What we saved in the first place.</returns>
    private int Set(string key, int value)
    {
        if (!SocialSystemToggle.AirConsole && ProfileSystem.XboxLiveUser == null)
            PlayerPrefs.SetInt("Profile " + ProfileNumber + " " + key, value);
        else if (SocialSystemToggle.AirConsole)
        {
            if (key != "Name" && key != "Deleted")
            {
                if (_airConsoleValues.ContainsKey(key))
                    _airConsoleValues[key] = value;
                else
                    _airConsoleValues.Add(key, value);
                AirConsole.instance.StorePersistentData(key, value, AirConsole.instance.GetUID(ProfileNumber));
            }
        }
        else if (ProfileSystem.XboxLiveUser != null)
        {
            // Xbox data is kept as strings; the getters parse it back with TryParse.
            SocialSystemToggle.SaveXboxData(key, value.ToString());
        }
        return value;
    }

    /// <summary>
    /// Set a new save value.
    /// </summary>
    /// <param name="key">The save key to change.</param>
    /// <param name="value">The new value.</param>
    /// <returns>What we saved in the first place.</returns>
    private float Set(string key, float value)
    {
        if (!SocialSystemToggle.AirConsole && ProfileSystem.XboxLiveUser == null)
            PlayerPrefs.SetFloat("Profile " + ProfileNumber + " " + key, value);
        else if (SocialSystemToggle.AirConsole)
        {
            if (key != "Name" && key != "Deleted")
            {
                if (_airConsoleValues.ContainsKey(key))
                    _airConsoleValues[key] = value;
                else
                    _airConsoleValues.Add(key, value);
                AirConsole.instance.StorePersistentData(key, value, AirConsole.instance.GetUID(ProfileNumber));
            }
        }
        else if (ProfileSystem.XboxLiveUser != null)
        {
            SocialSystemToggle.SaveXboxData(key, value.ToString());
        }
        return value;
    }

    /// <summary>
    /// Set a new save value.
    /// </summary>
    /// <param name="key">The save key to change.</param>
    /// <param name="value">The new value.</param>
    /// <returns>What we saved in the first place.</returns>
    private bool Set(string key, bool value)
    {
        if (!SocialSystemToggle.AirConsole && ProfileSystem.XboxLiveUser == null)
            PlayerPrefs.SetInt("Profile " + ProfileNumber + " " + key, value ? 1 : 0);
        else if (SocialSystemToggle.AirConsole)
        {
            if (key != "Name" && key != "Deleted")
            {
                if (_airConsoleValues.ContainsKey(key))
                    _airConsoleValues[key] = value;
                else
                    _airConsoleValues.Add(key, value);
                AirConsole.instance.StorePersistentData(key, value, AirConsole.instance.GetUID(ProfileNumber));
            }
        }
        else if (ProfileSystem.XboxLiveUser != null)
        {
            SocialSystemToggle.SaveXboxData(key, value.ToString());
        }
        return value;
    }

    /// <summary>
    /// Set a new save value.
    /// </summary>
    /// <param name="key">The save key to change.</param>
    /// <param name="value">The new value.</param>
    /// <returns>What we saved in the first place.</returns>
    private JToken Set(string key, JToken value)
    {
        // JToken values are only kept for AirConsole; with local or Xbox saving this overload
        // stores nothing and just returns the value.
        if (SocialSystemToggle.AirConsole)
        {
            if (key != "Name" && key != "Deleted")
            {
                if (_airConsoleValues.ContainsKey(key))
                    _airConsoleValues[key] = value;
                else
                    _airConsoleValues.Add(key, value);
                AirConsole.instance.StorePersistentData(key, value, AirConsole.instance.GetUID(ProfileNumber));
            }
        }
        return value;
    }

    /// <summary>
    /// Find out how many shots they have taken in a particular stat.
    /// </summary>
    /// <param name="stat">What stat to lookup from.</param>
    /// <param name="setString">The stat string if no mode and modifier is set.</param>
    /// <returns>The profile's shots taken in the specified stat.</returns>
    public int ShotsTaken(StatType stat, string setString = null)
    {
        // Totals use fixed keys without a mode suffix; a non-empty setString names one exact key
        // and takes priority over the current mode settings.
        if(stat == StatType.All)
            return GetInt("Total Shots Taken");
        else if (!string.IsNullOrEmpty(setString))
            return GetInt("Shots Taken " + setString);
        else
            return GetCount(stat, "Shots Taken ");
    }

    /// <summary>
    /// Update their current mode and modifier shots along with their total shots.
    /// </summary>
    public void UpdateShotsTaken()
    {
        UpdateCount("Shots Taken ");
        // Every counter is a read, add one, then write, so each call costs a read and a write on
        // the active backend.
        Set("Total Shots Taken", GetInt("Total Shots Taken") + 1);
    }

    /// <summary>
    /// Find out how many holes they have completed in a particular stat.
    /// </summary>
    /// <param name="stat">What stat do they want.</param>
    /// <param name="setString">The stat string if no mode and modifier is set.</param>
    /// <returns>How many holes they have completed.</returns>
    public int HolesCompleted(StatType stat, string setString = null)
    {
        if (stat == StatType.All)
            return GetInt("Total Holes Played");
        else if (!string.IsNullOrEmpty(setString))
            return GetInt("Holes Played " + setString);
        else
            return GetCount(stat, "Holes Played ");
    }

    /// <summary>
    /// Find out how many holes they have gotten in one on a particular stat.
    /// </summary>
    /// <param name="stat">The stat we want</param>
    /// <param name="setString">The stat string if no mode and modifier is set.</param>
    /// <returns>the total amount of holes in one on the specified stat.</returns>
    public int HolesInOne(StatType stat, string setString = null)
    {
        // The all-modes hole-in-one total comes from the cached HoleInOne property rather than a
        // "Total" key, unlike the other stats.
        if (stat == StatType.All)
            return HoleInOne;
        else if (!string.IsNullOrEmpty(setString))
            return GetInt("Holes In One " + setString);
        else
            return GetCount(stat, "Holes In One ");
    }

    /// <summary>
    /// Update the current mode and modifier hole stats along with the total holes stats.
    /// </summary>
    /// <param name="holeCompleted">Did they get to the last hole or were they eliminated?</param>
    /// <param name="shotsTaken">How many shots did it take to complete?</param>
    public void UpdateHolesCompleted(bool holeCompleted, int shotsTaken)
    {
        UpdateCount("Holes Played ");
        Set("Total Holes Played", GetInt("Total Holes Played") + 1);
        // Only a completed hole in one shot counts as a hole in one; an elimination after one shot
        // does not.
        if (holeCompleted && shotsTaken == 1)
        {
            // Incrementing the property writes through its setter to "Total Hole in One".
            HoleInOne++;
            UpdateCount("Holes In One ");
        }
    }

    /// <summary>
    /// Find out how many rounds they have completed in a particular stat.
    /// </summary>
    /// <param name="stat">The stat we want to lookup.</param>
    /// <param name="setString">The stat string if no mode and modifier is set.</param>
    /// <returns>How many rounds they have completed in a particular stat.</returns>
    public int RoundsCompleted(StatType stat, string setString = null)
    {
        if (stat == StatType.All)
            return GetInt("Total Rounds Completed");
        else if (!string.IsNullOrEmpty(setString))
            return GetInt("Rounds Completed " + setString);
        else
            return GetCount(stat, "Rounds Completed ");
    }

    /// <summary>
    /// Update the current mode and modifier round stats along with the total round stats.
    /// </summary>
    public void UpdateRoundsCompleted()
    {
        UpdateCount("Rounds Completed ");
        Set("Total Rounds Completed", GetInt("Total Rounds Completed") + 1);
    }

    /// <summary>
    /// Find out how many rounds they have won in a particular stat.
    /// </summary>
    /// <param name="stat">The stat we want to lookup.</param>
    /// <param name="setString">The stat string if no mode and modifier is set.</param>
    /// <returns>How many rounds the profile has won in the particular stat.</returns>
    public int RoundsWon(StatType stat, string setString = null)
    {
        if (stat == StatType.All)
            return GetInt("Total Rounds Won");
        else if (!string.IsNullOrEmpty(setString))
            return GetInt("Rounds Won " + setString);
        else
            return GetCount(stat, "Rounds Won ");
    }

    /// <summary>
    /// Update the current mode and modifier round won stats along with the total round won stats.
    /// </summary>
    public void UpdateRoundsWon()
    {
        UpdateCount("Rounds Won ");
        Set("Total Rounds Won", GetInt("Total Rounds Won") + 1);
    }

    /// <summary>
    /// All of the counts used in the player profile, both mode and modifier and total modifier.
    /// </summary>
    /// <param name="stat">The stat we want to lookup.</param>
    /// <param name="constString">What state we are looking at.</param>
    /// <returns>The count in the particular stat.</returns>
    private int GetCount(StatType stat, string constString)
    {
        switch(stat)
        {
            case StatType.Mode:
                // Each key must be built exactly as UpdateCount builds it, or the read returns 0
                // for a counter that is being updated under another name.
                return GetInt(constString + ModeSettings.ModeName + " Mode");
            case StatType.Modifier:
                return GetInt(constString + (ModeSettings.DefaultCheck() ? "Default Modifiers" : ModeSettings.ModifierName));
            case StatType.ModeAndModifier:
                return GetInt(constString + ModeSettings.ModeAndModifier);
            case StatType.SeedType:
                return GetInt(constString + ModeSettings.SeedTypeName);
            case StatType.ModeAndSeed:
                return GetInt(constString + ModeSettings.ModeAndSeed);
            case StatType.HoleModifier:
                // The joined hole modifier text is prefixed with ", " whenever a hole modifier
                // name exists, even when inverse sizing adds nothing before it.
                return GetInt(constString + (ModeSettings.InverseSizing ? "Inverted Ball Size" : string.Empty)
                    + (string.IsNullOrEmpty(ModeSettings.GetHoleModifierName()) ? string.Empty : ", ") + ModeSettings.GetHoleModifierName());
            case StatType.MultiMode:
                return GetInt(constString + MultiplayerModeSettings.GetModeName());
            case StatType.MultiPlayers:
                return GetInt(constString + MultiplayerModeSettings.GetPlayerCountString());
            case StatType.MultiLength:
                return GetInt(constString + MultiplayerModeSettings.GetLengthString());
            case StatType.MultiCombinedMode:
                return GetInt(constString + MultiplayerModeSettings.MultiplayerModeName);
            case StatType.MultiModeAndModifier:
                return GetInt(constString + MultiplayerModeSettings.ModeAndModifier);
            case StatType.Inverted:
                return GetInt(constString + "Inverted Ball Size" + (ModeSettings.InverseSizing ? " Active" : " Not Active"));
            case StatType.Ball:
                return GetInt(constString + System.Enum.GetName(typeof(BallShape), ModeSettings.BallShapeModifier) + " Ball Used");
            case StatType.Gravity:
                return GetInt(constString + System.Enum.GetName(typeof(Gravity), ModeSettings.GravityModifier) + " Gravity Used");
            case StatType.Course:
                return GetInt(constString + (ModeSettings.CourseModifiers[(int)CourseModifier.Flat_Lands] ? "Flat " : string.Empty) + (ModeSettings.CourseModifiers[(int)CourseModifier.Hilly] ? "Hilly " : string.Empty) +
                    (ModeSettings.CourseModifiers[(int)CourseModifier.Curves] ? "Curves " : string.Empty) + "Generation Used");
            case StatType.Portal:
                return GetInt(constString + "Portal Walls" + (ModeSettings.CourseModifiers[(int)CourseModifier.Portal_Walls] ? " Active" : " Not Active"));
            case StatType.Sticky:
                return GetInt(constString + "Sticky Ball" + (ModeSettings.BallModifiers[(int)BallModifier.Sticky_Ball] ? " Active" : " Not Active"));
            case StatType.NoGrow:
                return GetInt(constString + "No Grow" + (ModeSettings.BallModifiers[(int)BallModifier.No_Grow] ? " Active" : " Not Active"));
            case StatType.Invisiball:
                return GetInt(constString + "Invisiball" + (ModeSettings.BallModifiers[(int)BallModifier.Invisiball] ? " Active" : " Not Active"));
        }
        // Any StatType not listed here reads as 0.
        return 0;
    }

    /// <summary>
    /// Update the count and the total count.
    /// </summary>
    private void UpdateCount(string constString)
    {
        //Standard stats
        Set(constString + ModeSettings.ModeAndModifier, GetInt(constString + ModeSettings.ModeAndModifier) + 1);
        // Mode counts get a " Mode" suffix so that, for example, a mode named "Classic" is counted
        // under "Shots Taken Classic Mode".
        Set(constString + ModeSettings.ModeName + " Mode", GetInt(constString + ModeSettings.ModeName + " Mode") + 1);
        Set(constString + ModeSettings.SeedTypeName, GetInt(constString + ModeSettings.SeedTypeName) + 1);
        Set(constString + ModeSettings.ModeAndSeed, GetInt(constString + ModeSettings.ModeAndSeed) + 1);
        //Modify if multiplayer is on
        if (ModeSettings.Multiplayer)
        {
            // These multiplayer counters only grow while ModeSettings.Multiplayer is true, so the
            // Multi stat reads stay at 0 for single player play.
            Set(constString + MultiplayerModeSettings.GetModeName(), GetInt(constString + MultiplayerModeSettings.GetModeName()) + 1);
            Set(constString + MultiplayerModeSettings.GetPlayerCountString(), GetInt(constString + MultiplayerModeSettings.GetPlayerCountString()) + 1);
            Set(constString + MultiplayerModeSettings.GetLengthString(), GetInt(constString + MultiplayerModeSettings.GetLengthString()) + 1);
            Set(constString + MultiplayerModeSettings.MultiplayerModeName, GetInt(constString + MultiplayerModeSettings.MultiplayerModeName) + 1);
            Set(constString + MultiplayerModeSettings.ModeAndModifier, GetInt(constString + MultiplayerModeSettings.ModeAndModifier) + 1);
        }
        //Record the mods
        Set(constString + (ModeSettings.DefaultCheck() ? "Default Modifiers" : ModeSettings.ModifierName), GetInt(constString + (ModeSettings.DefaultCheck() ? "Default Modifiers" : ModeSettings.ModifierName)) + 1);
        Set(constString + "Inverted Ball Size" + (ModeSettings.InverseSizing ? " Active" : " Not Active"),
            GetInt(constString + "Inverted Ball Size" + (ModeSettings.InverseSizing ? " Active" : " Not Active")) + 1);
        //Record the hole mods
        if (ModeSettings.RandomModifiers && constString != "Rounds Completed " && constString != "Rounds Won ")
        {
            //Record totals for hole modifiers
            string holeModString = (ModeSettings.InverseSizing ? "Inverted Ball Size" : string.Empty)
                + (string.IsNullOrEmpty(ModeSettings.GetHoleModifierName()) ? string.Empty : ", ") + ModeSettings.GetHoleModifierName();
            Set(constString + holeModString, GetInt(constString + holeModString) + 1);
        }
        //Only set the rest of the modifiers on the first of a round, dont want any contradictory stats
        if (!ModeSettings.RandomModifiers || (constString != "Rounds Completed " && constString != "Rounds Won "))
        {
            Set(constString + "Portal Walls" + (ModeSettings.CourseModifiers[(int)CourseModifier.Portal_Walls] ? " Active" : " Not Active"),
                GetInt(constString + "Portal Walls" + (ModeSettings.CourseModifiers[(int)CourseModifier.Portal_Walls] ? " Active" : " Not Active")) + 1);
            Set(constString + "Sticky Ball" + (ModeSettings.BallModifiers[(int)BallModifier.Sticky_Ball] ? " Active" : " Not Active"),
                GetInt(constString + "Sticky Ball" + (ModeSettings.BallModifiers[(int)BallModifier.Sticky_Ball] ? " Active" : " Not Active")) + 1);
            Set(constString + "No Grow" + (ModeSettings.BallModifiers[(int)BallModifier.No_Grow] ? " Active" : " Not Active"),
                GetInt(constString + "No Grow" + (ModeSettings.BallModifiers[(int)BallModifier.No_Grow] ? " Active" : " Not Active")) + 1);
            Set(constString + "Invisiball" + (ModeSettings.BallModifiers[(int)BallModifier.Invisiball] ? " Active" : " Not Active"),
                GetInt(constString + "Invisiball" + (ModeSettings.BallModifiers[(int)BallModifier.Invisiball] ? " Active" : " Not Active")) + 1);
            string ballString = System.Enum.GetName(typeof(BallShape), ModeSettings.BallShapeModifier) + " Ball Used";
            string gravityString = System.Enum.GetName(typeof(Gravity), ModeSettings.GravityModifier) + " Gravity Used";
            // Course flags in order 0, 1, 2 give names like "Flat Hilly Generation Used"; with
            // none set the key is just "Generation Used".
            string courseString = (ModeSettings.CourseModifiers[(int)CourseModifier.Flat_Lands] ? "Flat " : string.Empty) + (ModeSettings.CourseModifiers[(int)CourseModifier.Hilly] ? "Hilly " : string.Empty) +
                    (ModeSettings.CourseModifiers[(int)CourseModifier.Curves] ? "Curves " : string.Empty) + "Generation Used";
            Set(constString + ballString, GetInt(constString + ballString) + 1);
            Set(constString + gravityString, GetInt(constString + gravityString) + 1);
            Set(constString + courseString, GetInt(constString + courseString) + 1);
        }
    }

    /// <summary>
    /// The player's personal best on their current modifier, sure they can check the leaderboard but players respond to numbers more.
    /// </summary>
    /// <returns>The player's best score on their current mode and modifier settings.</returns>
    public int PersonalBest()
    {
        return GetInt("Best Score " + ModeSettings.ModeAndModifier);
    }

    /// <summary>
    /// Set the personal best score in their current mode and modifier.
    /// </summary>
    /// <param name="score">The score they just got.</param>
    public void SetPersonalBest(int score)
    {
        if (!SocialSystemToggle.AirConsole && ProfileSystem.XboxLiveUser == null)
        {
            // Modes of 2 or more, except 5, keep the highest score as best; all other modes keep
            // the lowest.
            if (ModeSettings.Mode >= 2 && ModeSettings.Mode != 5)
            {
                // A missing key always takes the first score, so a low first result in a
                // lower-is-better mode is not beaten by the stored default of 0.
                if (!PlayerPrefs.HasKey("Profile " + ProfileNumber + " Best Score " + ModeSettings.ModeAndModifier) ||
                    GetInt("Best Score " + ModeSettings.ModeAndModifier) < score)
                    Set("Best Score " + ModeSettings.ModeAndModifier, score);
            }
            else
            {
                if (!PlayerPrefs.HasKey("Profile " + ProfileNumber + " Best Score " + ModeSettings.ModeAndModifier) ||
                    GetInt("Best Score " + ModeSettings.ModeAndModifier) > score)
                    Set("Best Score " + ModeSettings.ModeAndModifier, score);
            }
        }
        else if (SocialSystemToggle.AirConsole)
        {
            if (ModeSettings.Mode >= 2 && ModeSettings.Mode != 5)
            {
                if (!_airConsoleValues.ContainsKey("Best Score " + ModeSettings.ModeAndModifier) ||
                    GetInt("Best Score " + ModeSettings.ModeAndModifier) < score)
                    Set("Best Score " + ModeSettings.ModeAndModifier, score);
            }
            else
            {
                if (!_airConsoleValues.ContainsKey("Best Score " + ModeSettings.ModeAndModifier) ||
                    GetInt("Best Score " + ModeSettings.ModeAndModifier) > score)
                    Set("Best Score " + ModeSettings.ModeAndModifier, score);
            }
        }
        else if (ProfileSystem.XboxLiveUser != null)
        {
            if (ModeSettings.Mode >= 2 && ModeSettings.Mode != 5)
            {
                // The Xbox path cannot tell a missing key from 0, so in higher-is-better modes a
                // first score of 0 or less is not stored.
                if (GetInt("Best Score " + ModeSettings.ModeAndModifier) < score)
                    Set("Best Score " + ModeSettings.ModeAndModifier, score);
            }
            else
            {
                int checkScore = GetInt("Best Score " + ModeSettings.ModeAndModifier);
                // In lower-is-better modes a stored 0 is treated as unset and is always replaced,
                // so a real best of 0 can be overwritten.
                if (checkScore > score || checkScore == 0)
                    Set("Best Score " + ModeSettings.ModeAndModifier, score);
            }
        }
    }

    /// <summary>
    /// Done when the player has completed one of the achievements, saving this locally and on the server.
    /// </summary>
    /// <param name="achieveNo">The achievement they have done</param>
    public void AchievementCompleted(int achieveNo)
    {
        // The saved value is written before the array entry; achieveNo must be 0 to 29, or the
        // save succeeds and the array write throws.
        Set("Achievement " + achieveNo, true);
        Achievements[achieveNo] = true;
    }

    /// <summary>
    /// Basic constructor.
    /// </summary>
    /// <param name="profileNumber">The number assigned to this profile.</param>
    public Profile(int profileNumber)
    {
        ProfileNumber = profileNumber;
        // The Name property setter is skipped here so that loading does not write the value
        // straight back.
        _name = GetString("Name");

        // The achievement count is fixed at 30 in every constructor; keys beyond 29 are never
        // loaded.
        Achievements = new bool[ProfileConsts.AchievementCount];
        for (int a = 0; a < Achievements.Length; a++)
        {
            Achievements[a] = GetBool("Achievement " + a);
        }
        _deleted = GetBool("Deleted");
        _endlessHole = GetInt("Current Hole Endless");
        _endlessScore = GetInt("Current Score Endless");
        _endlessSeed = GetInt("Current Seed Endless");
        _handicap = GetInt("Handicap");
        _holeInOne = GetInt("Total Hole in One");
        _invertX = GetBool("InvertX");
        _invertY = GetBool("InvertY");
        _tutorial = GetBool("Show Tutorial");
    }

    /// <summary>
    /// The constructor for a newly created Profile.
    /// </summary>
    /// <param name="profileName">The name of the profile.</param>
    public Profile(string profileName)
    {
        // The new profile takes the next number after the existing ones, so it must be created
        // before being added to ProfileSystem.Profiles.
        ProfileNumber = ProfileSystem.Profiles.Count;
        // Property setters are used here so each starting value is written to the save backend at
        // once.
        Name = profileName;
        Achievements = new bool[ProfileConsts.AchievementCount];
        for (int a = 0; a < Achievements.Length; a++)
        {
            Set("Achievement " + a, false);
        }
        Deleted = false;
        EndlessHole = 0;
        // EndlessSeed is not reset here, so it keeps whatever value is already stored under this
        // profile number.
        EndlessScore = 0;
        Handicap = 0;
        HoleInOne = 0;
        InvertX = false;
        InvertY = false;
        Tutorial = true;
    }

    /// <summary>
    /// Constructor for a newly created AirConsole Profile
    /// </summary>
    /// <param name="profileNumber">The number assigned to this profile (PlayerID).</param>
    /// <param name="profileName">The name of the profile.</param>
    public Profile(int profileNumber, string profileName)
    {
        // For AirConsole the number is the player ID, and its UID selects the stored data.
        ProfileNumber = profileNumber;
        _name = profileName;

        Achievements = new bool[ProfileConsts.AchievementCount];
        // The handler is attached before the request so that the reply is not missed; saved fields
        // keep their defaults until it arrives.
        AirConsole.instance.onPersistentDataLoaded += OnPersistentDataLoaded;
        AirConsole.instance.RequestPersistentData(new List<string> { AirConsole.instance.GetUID(ProfileNumber) });
        // Defaults to showing the tutorial until loaded data says otherwise, since the loader only
        // overwrites it when the key exists.
        _tutorial = true;
    }
}
