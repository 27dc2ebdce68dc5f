using Newtonsoft.Json.Linq;
using NDream.AirConsole;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AirConsoleSettings : MonoBehaviour
{

    public static List<int> PlayerDeviceIDs { get; private set; } = new List<int>();

    private static UnityEngine.Color _lastBack;
    private static int _lastPlayerCount;

    private void Start()
    {
        if (SocialSystemToggle.AirConsole)
        {
            AirConsole.instance.onDeviceStateChange += this.OnStateChange;
            NDream.AirConsole.AirConsole.instance.onAdShow += this.OnShowAd;
            // The game-end event is sent to the same handler as an ad, so sound is muted in both
            // cases until an ad completes.
            NDream.AirConsole.AirConsole.instance.onGameEnd += this.OnShowAd;
            NDream.AirConsole.AirConsole.instance.onAdComplete += this.OnCompleteAd;

            SceneManager.sceneLoaded += this.SceneLoaded;

            // Called once straight away so the player list and views match the devices already
            // connected before any state change fires.
            this.OnStateChange();

            // UpdateUI polls five times a second for colour and button changes, while
            // ChangeViewCheck resends every view every ten seconds in case a phone missed a
            // message.
            InvokeRepeating("UpdateUI", 0, 0.2f);
            InvokeRepeating("ChangeViewCheck", 0, 10);
        }
    }

    private void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // The play-screen extra text is cleared on each scene load so that a string from the
        // previous scene is not sent with "playing".
        GameUI.AirConsoleString = string.Empty;

        if (scene.name == "Menu")
        {
            ProfileUpdate();
        }
        ChangeView();
    }

    private void OnShowAd()
    {
        AudioListener.volume = 0;
    }

    private void OnCompleteAd(bool ad_was_shown)
    {
        // Volume is restored from the saved music setting at a tenth of its value, not to full.
        AudioListener.volume = KeepMusic.Volume * 0.1f;
    }

    private void OnStateChange(int device_id, JToken user_data)
    {
        this.OnStateChange();
    }

    private void OnStateChange()
    {
        if (!AirConsole.instance.IsAirConsoleUnityPluginReady())
        {
            // The plugin may not be ready yet at start; this retries once a second until it is,
            // since device IDs cannot be read before then.
            Invoke("OnStateChange", 1);
            return;
        }

        PlayerDeviceIDs = AirConsole.instance.GetControllerDeviceIds();

        if (SceneManager.GetActiveScene().name == "Menu")
        {
            AirConsole.instance.SetActivePlayers(0);
            // Resetting to zero before setting the real count makes sure the active-player list is
            // rebuilt from the current device IDs even when the count itself has not changed.
            AirConsole.instance.SetActivePlayers(PlayerDeviceIDs.Count);
        }
        else if (ModeSettings.Multiplayer)
        {
            if (GameState.Playing)
            {
                // Only the first PlayerCount + 2 multiplayer slots take part in the match, so the
                // loop bound matches the match roster rather than the whole profile array.
                for (int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
                {
                    if (!PlayerDeviceIDs.Contains(ProfileSystem.MultiPlayerProfiles[i].ProfileNumber))
                    {
                        // A player whose device has left is marked finished and given the score of
                        // 3 that counts as out, so the match can carry on without them.
                        GameState.HasGameOver[i] = true;
                        GameState.MultiScore[i] = 3;
                        // If the disconnected player was the one taking the turn, play must pass
                        // on at once, or the match would wait on a phone that is no longer there.
                        if (GameState.MultiPlaying == i)
                        {
                            GameState.MoveToNextPlayer();
                        }
                    }
                }
            }
            else if (ProfileSystem.MultiPlayerProfiles.All((Profile p) => { return p == null || p.Deleted; }))
            {
                SceneManager.LoadScene("Menu");
            }
        }
        else if (!PlayerDeviceIDs.Contains(ProfileSystem.SinglePlayerProfile.ProfileNumber))
        {
            SceneManager.LoadScene("Menu");
        }

        ProfileUpdate();

        if (SceneManager.GetActiveScene().name == "Menu")
        {
            GeneralMenuProperties.MultiModeMenu.ChangePlayerCount(0);
        }

        // Views are resent here only when the number of devices changes; the ten-second
        // ChangeViewCheck covers other drift.
        if(_lastPlayerCount != PlayerDeviceIDs.Count)
        {
            _lastPlayerCount = PlayerDeviceIDs.Count;
            ChangeView();
        }
    }

    public static void ProfileUpdate()
    {
        if (!SocialSystemToggle.AirConsole)
            return;

        ProfileSystem.UpdateAirConsoleProfiles();
    }

    void UpdateUI()
    {
        if (!SocialSystemToggle.AirConsole)
        {
            return;
        }

        if (AirConsole.instance.IsAirConsoleUnityPluginReady())
        {
            // The background colour is sent only when it changes, to avoid broadcasting it five
            // times a second.
            if (_lastBack != CameraSet.BackColor)
            {
                AirConsole.instance.Broadcast("background#" + UnityEngine.ColorUtility.ToHtmlStringRGB(CameraSet.BackColor));
                _lastBack = CameraSet.BackColor;
            }
            //Menu actions
            if (SceneManager.GetActiveScene().name == "Menu")
            {
                // Both play buttons need at least two connected devices.
                GeneralMenuProperties.MainMenu.PassAndPlayButton.interactable = AirConsole.instance.IsAirConsoleUnityPluginReady() && PlayerDeviceIDs.Count > 1;
                GeneralMenuProperties.MultiModeMenu.PlayButton.interactable = AirConsole.instance.IsAirConsoleUnityPluginReady() && PlayerDeviceIDs.Count > 1;
            }
        }
    }

    public void ChangeViewCheck()
    {
        if (!SocialSystemToggle.AirConsole)
        {
            return;
        }

        ChangeView();
    }

    public static void ChangeView()
    {
        if (!SocialSystemToggle.AirConsole)
        {
            return;
        }

        if (AirConsole.instance.IsAirConsoleUnityPluginReady())
        {
            PlayerDeviceIDs = AirConsole.instance.GetControllerDeviceIds();
            // With no controllers connected there is no phone to message, so nothing is sent.
            if (PlayerDeviceIDs.Count > 0)
            {
                //Menu actions
                if (SceneManager.GetActiveScene().name == "Menu")
                {
                    // When an input field is selected and usable, the controlling phone is given
                    // the text-entry menu instead of the plain one.
                    bool inputFieldShown = (EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.GetComponent<InputField>() && EventSystem.current.currentSelectedGameObject.GetComponent<InputField>().interactable && EventSystem.current.currentSelectedGameObject.activeInHierarchy);

                    if (ProfileSystem.SinglePlayerProfile != null)
                    {
                        AirConsole.instance.Message(ProfileSystem.SinglePlayerProfile.ProfileNumber, inputFieldShown ? "menuinput" : "menu");
                    }
                    foreach (Profile profile in ProfileSystem.Profiles)
                    {
                        if (!profile.Deleted)
                        {
                            if (ProfileSystem.MultiPlayerProfiles.Contains(profile) && ProfileSystem.SinglePlayerProfile != profile)
                            {
                                // Other players already in the multiplayer list are told whose
                                // menu they are waiting on; everyone else gets the "cap" screen.
                                AirConsole.instance.Message(profile.ProfileNumber, "menuwaiting " + ProfileSystem.SinglePlayerProfile.Name);
                            }
                            else if (ProfileSystem.SinglePlayerProfile != profile)
                            {
                                AirConsole.instance.Message(profile.ProfileNumber, "cap");
                            }
                        }
                    }
                }
                //Single player actions
                else if (!ModeSettings.Multiplayer)
                {
                    if (GameUI.QuitMenuActive)
                    {
                        AirConsole.instance.Message(ProfileSystem.SinglePlayerProfile.ProfileNumber, "menu");
                    }
                    else if (GameUI.ScorecardActive)
                    {
                        if (GameState.Playing)
                        {
                            AirConsole.instance.Message(ProfileSystem.SinglePlayerProfile.ProfileNumber, "scorecard");
                        }
                        else
                        {
                            AirConsole.instance.Message(ProfileSystem.SinglePlayerProfile.ProfileNumber, "endgame");
                        }
                    }
                    else
                    {
                        AirConsole.instance.Message(ProfileSystem.SinglePlayerProfile.ProfileNumber, "playing" + GameUI.AirConsoleString);
                    }
                    foreach (Profile profile in ProfileSystem.Profiles)
                    {
                        if (!profile.Deleted)
                        {
                            if (ProfileSystem.MultiPlayerProfiles.Contains(profile) && ProfileSystem.SinglePlayerProfile != profile)
                            {
                                AirConsole.instance.Message(profile.ProfileNumber, "gamewaiting " + ProfileSystem.SinglePlayerProfile.Name + " who is currently playing single player.");
                            }
                            else if (ProfileSystem.SinglePlayerProfile != profile)
                            {
                                AirConsole.instance.Message(profile.ProfileNumber, "cap");
                            }
                        }
                    }
                }
                //Multiplayer actions
                else
                {
                    if (GameUI.QuitMenuActive)
                    {
                        AirConsole.instance.Message(ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying].ProfileNumber, "menu");
                    }
                    else if (GameUI.ScorecardActive)
                    {
                        if (GameState.Playing)
                        {
                            AirConsole.instance.Message(ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying].ProfileNumber, "scorecard");
                        }
                        else
                        {
                            AirConsole.instance.Message(ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying].ProfileNumber, "endgame");
                        }
                    }
                    else
                    {
                        AirConsole.instance.Message(ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying].ProfileNumber, "playing" + GameUI.AirConsoleString);
                    }
                    if (GameState.Playing)
                    {
                        if (!string.IsNullOrEmpty(GameUI.AirConsoleString))
                        {
                            // The shot shown is the count for the current hole only, taken as
                            // total shots minus shots before this hole.
                            string colourShots = "Shot: " + (GameState.MultiShots[GameState.MultiPlaying] - GameState.MultiShotsBeforeCurrent[GameState.MultiPlaying]);
                            string colourHoles = "Hole: " + GameState.HoleNumber;
                            // Three is the score at which a player is out, so this counts the
                            // remaining chances down from 3.
                            string colourLosses = "Shots Until Loss: " + (3 - GameState.MultiScore[GameState.MultiPlaying]);
                            string colourName = ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying].Name;
                            string normalString = colourName + " (them!)<br><br>" + colourHoles + "<br><br>" + colourShots + "<br><br>" + colourLosses;

                            for (int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
                            {
                                if (i != GameState.MultiPlaying)
                                {
                                    string multiShots = "Shot: " + (GameState.MultiShots[i] - GameState.MultiShotsBeforeCurrent[i]);
                                    string multiHoles = "Hole: " + GameState.HoleNumber;
                                    string multiLosses = "Shots Until Loss: " + (3 - GameState.MultiScore[i]);
                                    if (GameState.MultiScore[i] >= 3)
                                    {
                                        multiLosses = "You're out!";
                                    }
                                    string multiName = ProfileSystem.MultiPlayerProfiles[i].Name;
                                    string otherString = multiName + " (you!)<br><br>" + multiHoles + "<br><br>" + multiShots + "<br><br>" + multiLosses;

                                    // Each waiting player gets the active player's status and
                                    // their own, joined by "; " so the phone can show both.
                                    AirConsole.instance.Message(ProfileSystem.MultiPlayerProfiles[i].ProfileNumber, "multiwaiting" + normalString + "; " + otherString);
                                }
                            }

                            //Other players who are not currently participating
                            for(int i = MultiplayerModeSettings.PlayerCount + 2; i < ProfileSystem.MultiPlayerProfiles.Length; i++)
                            {
                                if (ProfileSystem.MultiPlayerProfiles[i] != null)
                                {
                                    AirConsole.instance.Message(ProfileSystem.MultiPlayerProfiles[i].ProfileNumber, "gamewaiting current multiplayer match to finish.");
                                }
                            }

                            // The single-player owner who is not part of the match also gets the
                            // waiting screen.
                            if (!ProfileSystem.MultiPlayerProfiles.Contains(ProfileSystem.SinglePlayerProfile))
                            {
                                AirConsole.instance.Message(ProfileSystem.SinglePlayerProfile.ProfileNumber, "gamewaiting current multiplayer match to finish.");
                            }

                            foreach (Profile profile in ProfileSystem.Profiles)
                            {
                                if (!profile.Deleted)
                                {
                                    if (!ProfileSystem.MultiPlayerProfiles.Contains(profile) && ProfileSystem.SinglePlayerProfile != profile)
                                    {
                                        AirConsole.instance.Message(profile.ProfileNumber, "cap");
                                    }
                                }
                            }
                        }

                    }
                    else
                    {
                        foreach (Profile profile in ProfileSystem.Profiles)
                        {
                            if (!profile.Deleted)
                            {
                                // Between turns, the active player is left out here because they
                                // were already sent their own screen above.
                                if (ProfileSystem.MultiPlayerProfiles.Contains(profile) && ProfileSystem.SinglePlayerProfile != profile && profile != ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying])
                                {
                                    AirConsole.instance.Message(profile.ProfileNumber, "menuwaiting " + ProfileSystem.SinglePlayerProfile.Name);
                                }
                                else if (ProfileSystem.SinglePlayerProfile != profile && profile != ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying])
                                {
                                    AirConsole.instance.Message(profile.ProfileNumber, "cap");
                                }
                            }
                        }
                    }
                }
                // The colour is broadcast on every view change as well, so phones that missed the
                // earlier change still get it, and the stored value is updated to stop a second
                // send from UpdateUI.
                AirConsole.instance.Broadcast("background#" + UnityEngine.ColorUtility.ToHtmlStringRGB(CameraSet.BackColor));
                _lastBack = CameraSet.BackColor;
                for (int i = 0; i < ProfileSystem.MultiPlayerProfiles.Length; i++)
                {
                    if (ProfileSystem.MultiPlayerProfiles[i] != null)
                    {
                        // Each filled slot gets its own bar index only when more than one slot is
                        // filled; with one player no bar is shown.
                        AirConsole.instance.Message(ProfileSystem.MultiPlayerProfiles[i].ProfileNumber, ProfileSystem.MultiPlayerProfiles.Count((Profile p) => { return p != null; }) > 1 ? "mpbar" + i : "mpbarnone");
                    }
                }
                foreach (Profile profile in ProfileSystem.Profiles)
                {
                    if (!profile.Deleted)
                    {
                        // Any live profile not in the multiplayer list is told to hide the bar.
                        if (!ProfileSystem.MultiPlayerProfiles.Contains(profile))
                        {
                            AirConsole.instance.Message(profile.ProfileNumber, "mpbarnone");
                        }
                    }
                }
            }
        }
    }
}
