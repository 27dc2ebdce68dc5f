/*
 * Keeps the game's player profiles in static state: a list of all profiles, the profile used in
 * single player, and four multiplayer slots. LoadProfileData rebuilds that state from PlayerPrefs
 * and creates a default set on first run. The two Set methods pick a profile by its ProfileNumber,
 * fall back when that profile is missing or deleted, and then save the choice. Deleting only flags
 * a profile, so DeleteProfile and UpdateAirConsoleProfiles re-run both Set methods afterwards to
 * move selections off flagged profiles. Under AirConsole, profiles follow connected device IDs,
 * and multiplayer slots are refilled rather than left empty.
 */
using NDream.AirConsole;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class ProfileSystem {

    /// <summary>
    /// Four slots, indexed 0 to 3; a null entry means the slot has no profile. LoadProfileData
    /// swaps in a new array, so any reference held to the old array goes stale.
    /// </summary>
    public static Profile[] MultiPlayerProfiles { get; private set; } = new Profile[4];
    public static Profile SinglePlayerProfile { get; private set; }
    /// <summary>
    /// Deleted profiles stay in this list, marked by Deleted. Lookups match on ProfileNumber rather
    /// than list position, except in DeleteProfile.
    /// </summary>
    public static List<Profile> Profiles { get; private set; } = new List<Profile>();

    /// <summary>
    /// The Set methods check this to choose where a selection is saved: PlayerPrefs when it is null
    /// and AirConsole is off, the Xbox store when it is set.
    /// </summary>
    public static object XboxLiveUser = null;

    /// <summary>
    /// Runs once, on first use of the class. With either social toggle on, nothing is loaded here,
    /// and the list stays empty until other calls fill it.
    /// </summary>
    static ProfileSystem() {
        XboxLiveUser = null;
        if (!SocialSystemToggle.AirConsole && !SocialSystemToggle.XboxLive) {
            LoadProfileData();
        }
    }

    /// <summary>
    /// Load the profile data.
    /// </summary>
    public static void LoadProfileData() {
        // Resets all state first, so a repeat call rebuilds from storage instead of appending to
        // the old list.
        SinglePlayerProfile = null;
        MultiPlayerProfiles = new Profile[4];
        Profiles.Clear();
        XboxLiveUser = null;
        if (XboxLiveUser == null) {
            // Reads numbered keys from 0 upward and stops at the first missing name. With keys for
            // profiles 0, 1 and 3 but not 2, only 0 and 1 load.
            for (int i = 0; PlayerPrefs.HasKey("Profile " + i + " Name"); i++) {
                Profile profile = new Profile(i);
                Profiles.Add(profile);
            }
            Debug.Log(Profiles.Count);
            // First run: build the default profile and move older single-player keys into it. Each
            // key is deleted once copied, so this migration happens only once.
            if (Profiles.Count == 0) {
                Profile defaultProfile = new Profile("Player");
                for (int j = 0; j < defaultProfile.Achievements.Length; j++) {
                    // Only a stored value of exactly 1 counts as completed; the key is removed
                    // either way.
                    if (PlayerPrefs.GetInt("Achievement " + j, 0) == 1) {
                        defaultProfile.AchievementCompleted(j);
                    }
                    if (PlayerPrefs.HasKey("Achievement " + j)) {
                        PlayerPrefs.DeleteKey("Achievement " + j);
                    }
                }

                if (PlayerPrefs.HasKey("Current Hole Endless")) {
                    defaultProfile.EndlessHole = PlayerPrefs.GetInt("Current Hole Endless", 0);
                    PlayerPrefs.DeleteKey("Current Hole Endless");
                }

                if (PlayerPrefs.HasKey("Current Score Endless")) {
                    defaultProfile.EndlessScore = PlayerPrefs.GetInt("Current Score Endless", 0);
                    PlayerPrefs.DeleteKey("Current Score Endless");
                }

                if (PlayerPrefs.HasKey("Current Seed Endless")) {
                    defaultProfile.EndlessSeed = PlayerPrefs.GetInt("Current Seed Endless", 0);
                    PlayerPrefs.DeleteKey("Current Seed Endless");
                }

                if (PlayerPrefs.HasKey("Total Hole in One")) {
                    defaultProfile.HoleInOne = PlayerPrefs.GetInt("Total Hole in One", 0);
                    PlayerPrefs.DeleteKey("Total Hole in One");
                }

                if (PlayerPrefs.HasKey("InvertX")) {
                    defaultProfile.InvertX = PlayerPrefs.GetInt("InvertX", 0) == 1;
                    PlayerPrefs.DeleteKey("InvertX");
                }

                if (PlayerPrefs.HasKey("InvertY")) {
                    defaultProfile.InvertY = PlayerPrefs.GetInt("InvertY", 0) == 1;
                    PlayerPrefs.DeleteKey("InvertY");
                }

                if (PlayerPrefs.HasKey("Show Tutorial")) {
                    defaultProfile.Tutorial = PlayerPrefs.GetInt("Show Tutorial", 0) == 1;
                    PlayerPrefs.DeleteKey("Show Tutorial");
                }

                Profiles.Add(defaultProfile);
                Profile redProfile = new Profile("Red");
                Profiles.Add(redProfile);
                // With AirConsole off, this also writes "Multi Selected 0", which the read-back
                // loop below picks up, so each colour profile stays in its slot on first run.
                SetMultiPlayerProfile(0, redProfile.ProfileNumber);
                Profile blueProfile = new Profile("Blue");
                Profiles.Add(blueProfile);
                SetMultiPlayerProfile(1, blueProfile.ProfileNumber);
                Profile yellowProfile = new Profile("Yellow");
                Profiles.Add(yellowProfile);
                SetMultiPlayerProfile(2, yellowProfile.ProfileNumber);
                Profile greenProfile = new Profile("Green");
                Profiles.Add(greenProfile);
                SetMultiPlayerProfile(3, greenProfile.ProfileNumber);
            }

            // Re-applies the saved choices. Missing keys give 0 for single player and -1 for each
            // slot; -1 matches no profile, so outside AirConsole such a slot ends up empty.
            int selectedSingle = PlayerPrefs.GetInt("Single Selected", 0);
            SetSinglePlayerProfile(selectedSingle);
            for (int i = 0; i < 4; i++) {
                int selectedMulti = PlayerPrefs.GetInt("Multi Selected " + i, -1);
                SetMultiPlayerProfile(i, selectedMulti);
            }
            Debug.Log(SinglePlayerProfile.Name);
        } else {
            for (int i = 0; !string.IsNullOrEmpty(SocialSystemToggle.LoadXboxData("Profile " + i + " Name")); i++) {
                Profile profile = new Profile(i);
                Profiles.Add(profile);
            }
            Debug.Log(Profiles.Count);
            if (Profiles.Count == 0) {
                Profile defaultProfile = new Profile("Player");
                Profiles.Add(defaultProfile);
                Profile redProfile = new Profile("Red");
                Profiles.Add(redProfile);
                SetMultiPlayerProfile(0, redProfile.ProfileNumber);
                Profile blueProfile = new Profile("Blue");
                Profiles.Add(blueProfile);
                SetMultiPlayerProfile(1, blueProfile.ProfileNumber);
                Profile yellowProfile = new Profile("Yellow");
                Profiles.Add(yellowProfile);
                SetMultiPlayerProfile(2, yellowProfile.ProfileNumber);
                Profile greenProfile = new Profile("Green");
                Profiles.Add(greenProfile);
                SetMultiPlayerProfile(3, greenProfile.ProfileNumber);
            }

            int selectedSingle = PlayerPrefs.GetInt("Single Selected", 0);
            SetSinglePlayerProfile(selectedSingle);
            for (int i = 0; i < 4; i++) {
                int selectedMulti = PlayerPrefs.GetInt("Multi Selected " + i, -1);
                SetMultiPlayerProfile(i, selectedMulti);
            }
            Debug.Log(SinglePlayerProfile.Name);
        }
    }

    /// <summary>
    /// Set the profile to be used in singleplayer.
    /// </summary>
    /// <param name="profileNumber"></param>
    public static void SetSinglePlayerProfile(int profileNumber) {
        Profile profileToSelect = Profiles.FirstOrDefault(p => p.ProfileNumber == profileNumber);
        // A deleted profile is treated the same as one that is not found.
        if(profileToSelect != null && !profileToSelect.Deleted) {
            SinglePlayerProfile = profileToSelect;
        } else if (!SocialSystemToggle.AirConsole) {
            // First throws when every profile is deleted, so at least one live profile must exist;
            // DeleteProfile adds one for that case.
            SinglePlayerProfile = Profiles.First(p => !p.Deleted);
        } else {
            // Under AirConsole the selection is left null when no profile is live.
            SinglePlayerProfile = Profiles.FirstOrDefault(p => !p.Deleted);
        }

        // The requested number is saved, not the fallback chosen above. Asking for a deleted
        // profile 7 that falls back to profile 0 still stores 7.
        if (!SocialSystemToggle.AirConsole && XboxLiveUser == null) {
            PlayerPrefs.SetInt("Single Selected", profileNumber);
        } else if(SocialSystemToggle.AirConsole) {
            AirConsoleSettings.ChangeView();
        } else if (XboxLiveUser != null) {
            SocialSystemToggle.SaveXboxData("Single Selected", profileNumber.ToString());
        }
    }

    /// <summary>
    /// Sets the profile to be used in multiplayer.
    /// </summary>
    /// <param name="multiNumber"></param>
    /// <param name="profileNumber"></param>
    public static void SetMultiPlayerProfile(int multiNumber, int profileNumber) {
        // Slots outside 0 to 3 are ignored silently, and nothing is saved.
        if (multiNumber < 0 || multiNumber > 3) {
            return;
        }

        Profile profileToSelect = Profiles.FirstOrDefault(p => p.ProfileNumber == profileNumber);
        if(profileToSelect != null && !profileToSelect.Deleted) {
            MultiPlayerProfiles[multiNumber] = profileToSelect;
        } else if (!SocialSystemToggle.AirConsole) {
            MultiPlayerProfiles[multiNumber] = null;
        } else {
            // Outside a running multiplayer game, a freed slot is closed up and the players stay
            // packed at the front. For example, [A, B, C, D] with slot 1 cleared becomes [A, C, D,
            // null].
            if (SceneManager.GetActiveScene().name == "Menu" || !ModeSettings.Multiplayer || !GameState.Playing) {
                MultiPlayerProfiles[multiNumber] = null;
                for (int i = multiNumber + 1; i < MultiPlayerProfiles.Length; i++) {
                    MultiPlayerProfiles[i - 1] = MultiPlayerProfiles[i];
                }
                MultiPlayerProfiles[MultiPlayerProfiles.Length - 1] = null;
            }
            // Each empty slot then takes the first live profile not already seated, so no profile
            // fills two slots. A slot stays null when no such profile is left.
            for (int i = 0; i < MultiPlayerProfiles.Length; i++) {
                if (MultiPlayerProfiles[i] == null) {
                    MultiPlayerProfiles[i] = Profiles.FirstOrDefault(p => !p.Deleted && !MultiPlayerProfiles.Contains(p));
                }
            }
        }

        // As in the single-player case, the requested number is stored, including -1.
        if (!SocialSystemToggle.AirConsole && XboxLiveUser == null) {
            PlayerPrefs.SetInt("Multi Selected " + multiNumber, profileNumber);
        } else if (SocialSystemToggle.AirConsole) {
            AirConsoleSettings.ChangeView();
        } else if (XboxLiveUser != null) {
            SocialSystemToggle.SaveXboxData("Multi Selected " + multiNumber, profileNumber.ToString());
        }
    }

    public static void DeleteProfile(int profileNumber) {
        // The argument is used as a position in the list, not as a ProfileNumber. The profile
        // stays in the list and is only flagged.
        var profile = Profiles[profileNumber];
        profile.Deleted = true;

        // Keeps at least one live profile, so the single-player fallback always finds one.
        if (Profiles.All(p => p.Deleted == true)) {
            Profile defaultProfile = new Profile("Player");
            Profiles.Add(defaultProfile);
        }

        // Re-running selection with the current numbers moves any choice off the profile that was
        // just deleted.
        SetSinglePlayerProfile(SinglePlayerProfile.ProfileNumber);
        for (int i = 0; i < 4; i++) {
            SetMultiPlayerProfile(i, MultiPlayerProfiles[i]?.ProfileNumber ?? -1);
        }
    }

    /// <summary>
    /// Create a new profile.
    /// </summary>
    /// <param name="profileName"></param>
    /// <param name="invertX"></param>
    /// <param name="invertY"></param>
    public static void CreateProfile(string profileName, bool invertX, bool invertY) {
        // Appends the profile without selecting it for single or multiplayer.
        Profile profile = new Profile(profileName);
        profile.InvertX = invertX;
        profile.InvertY = invertY;
        Profiles.Add(profile);
    }

    /// <summary>
    /// Create a new profile with set profileNumber and name.
    /// </summary>
    /// <param name="profileNumber"></param>
    /// <param name="profileName"></param>
    public static void CreateProfile(int profileNumber, string profileName) {
        // Lets the caller fix the number. UpdateAirConsoleProfiles passes a device ID, so the
        // profile follows that device.
        Profile profile = new Profile(profileNumber, profileName);
        Profiles.Add(profile);
    }

    public static void UpdateAirConsoleProfiles() {
        // Snapshot of the numbers, taken before the loop adds new profiles.
        var currentPlayers = Profiles.Select(p => p.ProfileNumber).ToList();
        foreach (int id in AirConsoleSettings.PlayerDeviceIDs) {
            var playerName = AirConsole.instance.GetNickname(id);
            if (!currentPlayers.Contains(id)) {
                CreateProfile(id, playerName);
            } else {
                var profile = Profiles.First(p => p.ProfileNumber == id);
                // A returning device revives its flagged profile; the name is not updated in that
                // same pass.
                if (profile.Deleted) {
                    profile.Deleted = false;
                } else if (profile.Name != playerName) {
                    profile.Name = playerName;
                }
            }
        }
        foreach (var profile in Profiles) {
            // Flags every live profile whose number is not a connected device ID, including
            // profiles that were not created from devices.
            if (!profile.Deleted && !AirConsoleSettings.PlayerDeviceIDs.Contains(profile.ProfileNumber)) {
                profile.Deleted = true;
            }
        }

        // A null selection passes -1, which matches no profile and so triggers the fallback.
        SetSinglePlayerProfile(SinglePlayerProfile?.ProfileNumber ?? -1);
        for (int i = 0; i < 4; i++) {
            SetMultiPlayerProfile(i, MultiPlayerProfiles[i]?.ProfileNumber ?? -1);
        }
    }
}
