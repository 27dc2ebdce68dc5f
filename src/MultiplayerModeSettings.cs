/*
 * Holds the multiplayer options as static index fields plus four per-player slots, and turns the
 * indices into the display strings the menu shows. The static constructor runs once before first
 * use and fills each slot from PlayerPrefs keys named "Player N Name", "Player N Handicap",
 * "Player N Invert X" and "Player N Invert Y". A slot with no saved name is seeded with a colour
 * name and a zero handicap.
 */
using UnityEngine;

public static class MultiplayerModeSettings {
    /// <summary>
    /// Mode is 0 or 1, PlayerCount 0-2 for two to four players, and Length 0-3; out-of-range values
    /// produce the "No ..." fallback strings.
    /// </summary>
    public static int Mode;
    public static int Length;
    public static int PlayerCount;
    public static string[] PlayerNames;
    public static int[] Handicap;
    public static bool[] InvertX;
    public static bool[] InvertY;

    static MultiplayerModeSettings() {
        PlayerNames = new string[4];
        Handicap = new int[4];
        InvertX = new bool[4];
        InvertY = new bool[4];

        // The name key alone decides whether a slot was saved. When it is missing, only the name
        // and handicap keys are written, so the invert flags stay false until the menu saves them.
        if (PlayerPrefs.HasKey("Player 1 Name")) {
            PlayerNames[0] = PlayerPrefs.GetString("Player 1 Name");
            Handicap[0] = PlayerPrefs.GetInt("Player 1 Handicap", 0);
            InvertX[0] = PlayerPrefs.GetInt("Player 1 Invert X", 0) == 1;
            InvertY[0] = PlayerPrefs.GetInt("Player 1 Invert Y", 0) == 1;
        } else {
            PlayerPrefs.SetString("Player 1 Name", "Red");
            PlayerPrefs.SetInt("Player 1 Handicap", 0);
            PlayerNames[0] = "Red";
        }

        if (PlayerPrefs.HasKey("Player 2 Name")) {
            PlayerNames[1] = PlayerPrefs.GetString("Player 2 Name");
            Handicap[1] = PlayerPrefs.GetInt("Player 2 Handicap", 0);
            InvertX[1] = PlayerPrefs.GetInt("Player 2 Invert X", 0) == 1;
            InvertY[1] = PlayerPrefs.GetInt("Player 2 Invert Y", 0) == 1;
        } else {
            PlayerPrefs.SetString("Player 2 Name", "Blue");
            PlayerPrefs.SetInt("Player 2 Handicap", 0);
            PlayerNames[1] = "Blue";
        }

        if (PlayerPrefs.HasKey("Player 3 Name")) {
            PlayerNames[2] = PlayerPrefs.GetString("Player 3 Name");
            Handicap[2] = PlayerPrefs.GetInt("Player 3 Handicap", 0);
            InvertX[2] = PlayerPrefs.GetInt("Player 3 Invert X", 0) == 1;
            InvertY[2] = PlayerPrefs.GetInt("Player 3 Invert Y", 0) == 1;
        } else {
            PlayerPrefs.SetString("Player 3 Name", "Yellow");
            PlayerPrefs.SetInt("Player 3 Handicap", 0);
            PlayerNames[2] = "Yellow";
        }

        if (PlayerPrefs.HasKey("Player 4 Name")) {
            PlayerNames[3] = PlayerPrefs.GetString("Player 4 Name");
            Handicap[3] = PlayerPrefs.GetInt("Player 4 Handicap", 0);
            InvertX[3] = PlayerPrefs.GetInt("Player 4 Invert X", 0) == 1;
            InvertY[3] = PlayerPrefs.GetInt("Player 4 Invert Y", 0) == 1;
        } else {
            PlayerPrefs.SetString("Player 4 Name", "Green");
            PlayerPrefs.SetInt("Player 4 Handicap", 0);
            PlayerNames[3] = "Green";
        }
    }

    /// <summary>
    /// For example, Length 1, PlayerCount 0 and Mode 1 give "9 Hole Two Player Match Play".
    /// </summary>
    public static string MultiplayerModeName => GetLengthString() + " " + GetPlayerCountString() + " " + GetModeName();
    /// <summary>
    /// Appends "Default Modifiers" when ModeSettings.DefaultCheck() returns true, otherwise the
    /// modifier name.
    /// </summary>
    public static string ModeAndModifier => MultiplayerModeName + " " + (ModeSettings.DefaultCheck() ? "Default Modifiers" : ModeSettings.ModifierName);

    public static string GetModeName() {
        switch (Mode) {
            case 0:
                return "Stroke Play";
            case 1:
                return "Match Play";
        }
        return "No Mode";
    }

    public static string GetPlayerCountString() {
        switch (PlayerCount) {
            case 0:
                return "Two Player";
            case 1:
                return "Three Player";
            case 2:
                return "Four Player";
        }
        return "No Players";
    }

    public static string GetLengthString() {
        switch (Length) {
            case 0:
                return "18 Hole";
            case 1:
                return "9 Hole";
            case 2:
                return "3 Hole";
            case 3:
                // Unlimited carries no hole count, which is why the menu's length label leaves it
                // without a plural.
                return "Unlimited";
        }
        return "No Holes";
    }
}
