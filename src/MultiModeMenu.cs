/*
 * Drives the multiplayer setup screen. Arrow buttons step the mode, player count and round length
 * through wrapping index ranges stored in MultiplayerModeSettings, and each of four rows shows
 * either a guest or a profile. UpdatePlayers reads the edited name, handicap and invert fields
 * back into guest settings, which are saved to PlayerPrefs, or into the profile's handicap. It
 * then calls ChangePlayerCount(0), which re-renders every row from the stored values. Update
 * advances a shared stat index every two seconds so profile rows cycle through ten statistics, and
 * BestFitText resizes the text whenever BestFit raises a resolution change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MultiModeMenu : MonoBehaviour {
    [SerializeField] private Text _modeText;
    [SerializeField] private Text _multiModifierText;
    [SerializeField] private Text _playerText;
    [SerializeField] private Text _lengthText;

    [SerializeField] private GameObject _modeMPHelp;
    [SerializeField] private Text _modeMPHelpText;

    [SerializeField] private Button _playButton;
    public Text MultiModifierText => _multiModifierText;
    public Button PlayButton => _playButton;

    [SerializeField] private List<GameObject> _playerNames = new List<GameObject>();
    [SerializeField] private List<GameObject> _playerProfile = new List<GameObject>();
    [SerializeField] private List<GameObject> _playerGuest = new List<GameObject>();
    [SerializeField] private List<Text> _playerProfileTexts = new List<Text>();
    [SerializeField] private List<InputField> _playerNameTexts = new List<InputField>();
    [SerializeField] private List<InputField> _playerHandicapTexts = new List<InputField>();
    /// <summary>
    /// Holds the four stat labels at indices 0-3 followed by their four value texts at 4-7, so slot
    /// i's value sits at i + 4.
    /// </summary>
    [SerializeField] private List<Text> _playerStatTexts = new List<Text>();
    [SerializeField] private List<Text> _playerInvertXs = new List<Text>();
    [SerializeField] private List<Text> _playerInvertYs = new List<Text>();

    [SerializeField] private List<GameObject> _playerCountObjs;

    /// <summary>
    /// _statTimer accumulates smoothed frame time, and _statCount (kept in 0-9) picks which
    /// statistic UpdateStats shows.
    /// </summary>
    private float _statTimer;
    private int _statCount;

    /// <summary>
    /// Static, so the chosen mode index outlives this menu instance; ChangeMode keeps it at 0 or 1.
    /// </summary>
    private static int _lastSelected;

    // Use this for initialization
    private void Start() {
        // Steps of zero apply the current mode and player count to the labels without changing
        // them, which also fills the player rows.
        ChangeMode(0);
        ChangePlayerCount(0);
    }


    private void OnEnable() {
        // Paired with OnDisable so the event only calls back into an enabled menu.
        BestFit.ResolutionChange += BestFitText;
    }


    private void OnDisable() {
        BestFit.ResolutionChange -= BestFitText;
    }

    // Update is called once per frame
    private void Update() {
        _statTimer += Time.smoothDeltaTime;
        // Subtracting instead of zeroing keeps the leftover time, so a long frame doesn't stretch
        // the period; with ten statistics a full cycle takes about 20 seconds.
        if (_statTimer >= 2f) {
            _statTimer -= 2f;
            _statCount++;
            if (_statCount >= 10) _statCount -= 10;
            UpdateStats();
        }
    }


    public void LoadGame() {
        SceneManager.LoadScene("Main Scene");
    }

    public void SetMultiplayerMode() {
        ModeSettings.Mode = 6;
        ModeSettings.SeedType = 0;
        // Resetting both makes the stat rotation restart from the first statistic.
        _statTimer = 0;
        _statCount = 0;
        UpdatePlayers();
    }

    public void ChangeMode(int change) {
        // Wraps both ways: from 1 a step of +1 gives 0, and from 0 a step of -1 gives 1.
        _lastSelected += change;
        if (_lastSelected < 0) _lastSelected = 1;
        if (_lastSelected > 1) _lastSelected = 0;

        MultiplayerModeSettings.Mode = _lastSelected;
        switch (_lastSelected) {
            case 0:
                _modeText.text = "Stroke Play";
                break;
            case 1:
                _modeText.text = "Match Play";
                break;
        }
        // Any value above 1 shows the help for the mode just selected.
        DisplayMPModeHelp(2);
    }

    public void ChangePlayerCount(int change) {
        // PlayerCount is an offset from two players: 0 means two, 2 means four, and PlayerCount +
        // 2 rows are shown.
        MultiplayerModeSettings.PlayerCount += change;

        if (!SocialSystemToggle.AirConsole) {
            if (MultiplayerModeSettings.PlayerCount < 0) MultiplayerModeSettings.PlayerCount = 2;
            if (MultiplayerModeSettings.PlayerCount > 2) MultiplayerModeSettings.PlayerCount = 0;
        } else {
            // With AirConsole the top value is the count of non-null profiles minus two, clamped
            // to 0-2. For example, three profiles give a limit of 1: stepping below 0 lands on 1,
            // and stepping up from 1 to 2 is pulled back to 1 rather than wrapping.
            if (MultiplayerModeSettings.PlayerCount < 0) MultiplayerModeSettings.PlayerCount = Mathf.Max(0, Mathf.Min(2, ProfileSystem.MultiPlayerProfiles.Count(p => p != null) - 2));
            if (MultiplayerModeSettings.PlayerCount > 2) MultiplayerModeSettings.PlayerCount = 0;
            if (MultiplayerModeSettings.PlayerCount > Mathf.Max(0, Mathf.Min(2, ProfileSystem.MultiPlayerProfiles.Count(p => p != null) - 2))) MultiplayerModeSettings.PlayerCount = Mathf.Max(0, Mathf.Min(2, ProfileSystem.MultiPlayerProfiles.Count(p => p != null) - 2));
        }

        // The added "s" turns, for example, "Three Player" into "Three Players".
        _playerText.text = MultiplayerModeSettings.GetPlayerCountString() + "s";

        // Rows beyond the player count are hidden, but the invert checkmarks are still rewritten
        // for all four slots.
        for (int i = 0; i < 4; i++) {
            _playerNames[i].SetActive(i < MultiplayerModeSettings.PlayerCount + 2);
            if (i < MultiplayerModeSettings.PlayerCount + 2) {
                // A null profile is a guest, whose name and handicap come from the saved settings; a
                // signed-in player shows the profile's own handicap instead.
                if (ProfileSystem.MultiPlayerProfiles[i] == null) {
                    _playerProfileTexts[i].text = "Guest";
                    _playerGuest[i].SetActive(true);
                    _playerProfile[i].SetActive(false);
                    _playerNameTexts[i].text = MultiplayerModeSettings.PlayerNames[i];
                    _playerHandicapTexts[i].text = MultiplayerModeSettings.Handicap[i].ToString();
                } else {
                    _playerProfileTexts[i].text = ProfileSystem.MultiPlayerProfiles[i].Name;
                    _playerGuest[i].SetActive(false);
                    _playerProfile[i].SetActive(true);
                    _playerHandicapTexts[i].text = ProfileSystem.MultiPlayerProfiles[i].Handicap.ToString();
                }
            }

            // Rewriting the checkmarks from the stored flags replaces any toggle that
            // UpdatePlayers did not save, such as one on a profile slot.
            _playerInvertXs[i].text = MultiplayerModeSettings.InvertX[i] ? "✓" : string.Empty;
            _playerInvertYs[i].text = MultiplayerModeSettings.InvertY[i] ? "✓" : string.Empty;
        }

        UpdateStats();
        // Scheduled through Invoke with zero delay rather than called here, so the resize runs
        // after this call has set the new texts and active states.
        Invoke(nameof(BestFitText), 0);
    }

    public void UpdateStats() {
        for (int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++) {
            // A label and its value are filled together. An inactive label gets both texts
            // cleared, and BestFitText skips empty texts when sizing.
            if (_playerStatTexts[i].gameObject.activeInHierarchy) {
                switch (_statCount) {
                    case 0:
                        _playerStatTexts[i].text = "Total Rounds Played";
                        // Stats are read from the profile in slot i, so an active label must
                        // belong to a slot that holds a profile.
                        _playerStatTexts[i + 4].text = ProfileSystem.MultiPlayerProfiles[i].RoundsCompleted(StatType.Total).ToString();
                        break;
                    case 1:
                        _playerStatTexts[i].text = "Multiplayer Games Played";
                        _playerStatTexts[i + 4].text = ProfileSystem.MultiPlayerProfiles[i].RoundsCompleted(StatType.Mode).ToString();
                        break;
                    case 2:
                        _playerStatTexts[i].text = "Multiplayer Games Won";
                        _playerStatTexts[i + 4].text = ProfileSystem.MultiPlayerProfiles[i].RoundsWon(StatType.Total).ToString();
                        break;
                    case 3:
                        // Cases 3 and 4 build the label from the current multiplayer mode, for
                        // example "Match Play Games Won".
                        _playerStatTexts[i].text = MultiplayerModeSettings.GetModeName() + " Games Played";
                        _playerStatTexts[i + 4].text = ProfileSystem.MultiPlayerProfiles[i].RoundsCompleted(StatType.MultiMode).ToString();
                        break;
                    case 4:
                        _playerStatTexts[i].text = MultiplayerModeSettings.GetModeName() + " Games Won";
                        _playerStatTexts[i + 4].text = ProfileSystem.MultiPlayerProfiles[i].RoundsWon(StatType.MultiMode).ToString();
                        break;
                    case 5:
                        _playerStatTexts[i].text = "Total Holes Played";
                        _playerStatTexts[i + 4].text = ProfileSystem.MultiPlayerProfiles[i].HolesCompleted(StatType.Total).ToString();
                        break;
                    case 6:
                        _playerStatTexts[i].text = "Total Holes In One";
                        _playerStatTexts[i + 4].text = ProfileSystem.MultiPlayerProfiles[i].HolesInOne(StatType.Total).ToString();
                        break;
                    case 7:
                        _playerStatTexts[i].text = "Holes Played With Current Modifiers";
                        _playerStatTexts[i + 4].text = ProfileSystem.MultiPlayerProfiles[i].HolesCompleted(StatType.Modifier).ToString();
                        break;
                    case 8:
                        _playerStatTexts[i].text = "Holes In One With Current Modifiers";
                        _playerStatTexts[i + 4].text = ProfileSystem.MultiPlayerProfiles[i].HolesInOne(StatType.Modifier).ToString();
                        break;
                    case 9:
                        _playerStatTexts[i].text = "Total Shots Taken";
                        _playerStatTexts[i + 4].text = ProfileSystem.MultiPlayerProfiles[i].ShotsTaken(StatType.Total).ToString();
                        break;
                }
            } else {
                _playerStatTexts[i].text = string.Empty;
                _playerStatTexts[i + 4].text = string.Empty;
            }
        }
    }

    public void ChangeInvert(Text text) {
        // Flips only the checkmark text; UpdatePlayers then compares it with the stored flag to
        // decide what to save.
        text.text = string.IsNullOrEmpty(text.text) ? "✓" : string.Empty;
        UpdatePlayers();
    }

    public void UpdatePlayers() {
        for (int i = 0; i < _playerNameTexts.Count; i++) {
            if (_playerNames[i].activeInHierarchy) {
                // An empty field the user isn't typing in gets a colour guest name by slot, so
                // slot 2 becomes "Guest Yellow". Skipping focused fields lets the user clear the
                // box while editing.
                if (string.IsNullOrWhiteSpace(_playerNameTexts[i].text) && !_playerNameTexts[i].isFocused) _playerNameTexts[i].text = "Guest " + (i == 0 ? "Red" : i == 1 ? "Blue" : i == 2 ? "Yellow" : "Green");
                // Only guest names are saved, to both PlayerPrefs and the in-memory settings, and
                // only when they differ from the stored name.
                if (ProfileSystem.MultiPlayerProfiles[i] == null && _playerNameTexts[i].text != MultiplayerModeSettings.PlayerNames[i]) {
                    PlayerPrefs.SetString("Player " + (i + 1) + " Name", _playerNameTexts[i].text);
                    MultiplayerModeSettings.PlayerNames[i] = _playerNameTexts[i].text;
                }
            }
        }

        for (int i = 0; i < _playerHandicapTexts.Count; i++) {
            if (_playerHandicapTexts[i].gameObject.activeInHierarchy) {
                int tempHandicap = 0;
                if (ProfileSystem.MultiPlayerProfiles[i] != null) {
                    // A profile's handicap is set on the profile itself and isn't written to
                    // PlayerPrefs here. Text that fails to parse as an integer leaves the stored
                    // value unchanged and is overwritten by the re-render at the end.
                    if (_playerHandicapTexts[i].text != ProfileSystem.MultiPlayerProfiles[i].Handicap.ToString()) {
                        if (int.TryParse(_playerHandicapTexts[i].text, out tempHandicap)) {
                            ProfileSystem.MultiPlayerProfiles[i].Handicap = tempHandicap;
                        }
                    }
                } else if (_playerHandicapTexts[i].text != MultiplayerModeSettings.Handicap[i].ToString()) {
                    if (int.TryParse(_playerHandicapTexts[i].text, out tempHandicap)) {
                        MultiplayerModeSettings.Handicap[i] = tempHandicap;
                        PlayerPrefs.SetInt("Player " + (i + 1) + " Handicap", tempHandicap);
                    }
                }
            }
        }

        for (int i = 0; i < _playerInvertXs.Count; i++) {
            // Empty text means unchecked, so IsNullOrEmpty being equal to the stored flag means
            // display and setting disagree. For example, "✓" with InvertX false gives false ==
            // false, so the flag flips to true and is saved as 1.
            if (_playerInvertXs[i].gameObject.activeInHierarchy && ProfileSystem.MultiPlayerProfiles[i] == null && string.IsNullOrEmpty(_playerInvertXs[i].text) == MultiplayerModeSettings.InvertX[i]) {
                MultiplayerModeSettings.InvertX[i] = !MultiplayerModeSettings.InvertX[i];
                PlayerPrefs.SetInt("Player " + (i + 1) + " Invert X", MultiplayerModeSettings.InvertX[i] ? 1 : 0);
            }
        }

        for (int i = 0; i < _playerInvertYs.Count; i++) {
            if (_playerInvertYs[i].gameObject.activeInHierarchy && ProfileSystem.MultiPlayerProfiles[i] == null && string.IsNullOrEmpty(_playerInvertYs[i].text) == MultiplayerModeSettings.InvertY[i]) {
                MultiplayerModeSettings.InvertY[i] = !MultiplayerModeSettings.InvertY[i];
                PlayerPrefs.SetInt("Player " + (i + 1) + " Invert Y", MultiplayerModeSettings.InvertY[i] ? 1 : 0);
            }
        }

        // Re-rendering rewrites every field from the stored values, replacing rejected or unsaved
        // edits.
        ChangePlayerCount(0);
    }

    public void ChangeMPLength(int change) {
        MultiplayerModeSettings.Length += change;
        if (MultiplayerModeSettings.Length < 0) MultiplayerModeSettings.Length = 3;
        if (MultiplayerModeSettings.Length > 3) MultiplayerModeSettings.Length = 0;
        // Only Unlimited (3) stays singular; Length 1, for example, shows "9 Holes".
        _lengthText.text = MultiplayerModeSettings.GetLengthString() + (MultiplayerModeSettings.Length != 3 ? "s" : string.Empty);
    }


    public void DisplayMPModeHelp(int forceText = 2) {
        // 0 and 1 force that mode's help text, while anything above 1 means the selected mode. The
        // help panel is activated in every case.
        if (forceText > 1) forceText = _lastSelected;
        _modeMPHelp.SetActive(true);
        switch (forceText) {
            case 0:
                _modeMPHelpText.text = "Stroke Play: Every player starts nine grows away from losing. On each hole, the ball gets one size bigger for every shot taken that is higher than the best score on that hole.";
                break;
            case 1:
                _modeMPHelpText.text = "Match Play: Every player starts five grows away from losing. On each hole, the best scoring player(s) get one size smaller, wtih every other player getting one size bigger. If every player completes the hole in the same number of shots, there is no change in size for any player.";
                break;
        }
    }


    public void BestFitText() {
        // Gathers the rects of buttons and of objects named "Backdrop" whose grandparent is this
        // menu, plus each ArrowSelectHighlight's center objects, so they share one fitted size.
        var textObjects = GetComponentsInChildren<Button>(true).Where(b => b.transform.parent.parent == transform).Select(r => r.GetComponent<RectTransform>()).ToList();
        textObjects.AddRange(GetComponentsInChildren<RectTransform>(true).Where(r => r.transform.parent.parent == transform && r.name == "Backdrop").ToList());
        textObjects.AddRange(GetComponentsInChildren<ArrowSelectHighlight>(true).SelectMany(r => r.CenterObjects.ToList()));

        var lengthOldText = _lengthText.text;
        // The length label temporarily holds "Three Players" while the shared size is measured,
        // and is restored right after.
        _lengthText.text = "Three Players";
        var bestFitSize = textObjects.BestFit();

        _lengthText.text = lengthOldText;
        _multiModifierText.resizeTextMaxSize = bestFitSize;

        _playerProfileTexts.ForceOneLine().BestFit();
        // Stat labels (0-3) and values (4-7) are fitted separately, skipping empty ones. The extra
        // strings are the longest label UpdateStats can show and a five-digit value.
        _playerStatTexts.Where(p => !string.IsNullOrEmpty(p.text) && _playerStatTexts.IndexOf(p) < 4).BestFit(true, new List<string> { "Holes Played With Current Modifiers" });
        _playerStatTexts.Where(p => !string.IsNullOrEmpty(p.text) && _playerStatTexts.IndexOf(p) > 3).BestFit(true, new List<string> { "99999" });

        _playerHandicapTexts.BestFit();
        _playerInvertXs.Concat(_playerInvertYs).BestFit(false);


        // Fits each of the two help texts in turn and keeps the smaller size, so one font size
        // suits both; 500 is only the starting ceiling.
        int minSize = 500;
        for (int i = 0; i < 2; i++) {
            DisplayMPModeHelp(i);
            int newSize = _modeMPHelpText.BestFit();
            if (newSize < minSize) minSize = newSize;
        }
        _modeMPHelpText.fontSize = minSize;
        // Restores the selected mode's help after the measuring pass, which leaves the panel
        // active.
        DisplayMPModeHelp(2);
    }
}
