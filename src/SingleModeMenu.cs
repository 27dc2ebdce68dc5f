/*
 * Drives the single-player setup menu. It lets the player cycle through six game modes and three
 * seed types, checks a typed seed, shows help text for the selected mode and a leaderboard of
 * profile bests, and sizes text to fit the screen. The mode and seed choices live in static
 * fields, so they survive the menu being rebuilt, and are copied into ModeSettings, which LoadGame
 * relies on when it loads the main scene. ChangeMode is the hub: Start, SetSinglePlayerMode and
 * every ChangeSeedText branch call it with zero to recheck the current mode, and it then refreshes
 * the help text, the leaderboard and the text sizing. Update polls the profile name every frame
 * and, while the seed type is 1, reparses the seed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SingleModeMenu : MonoBehaviour
{
    public GameObject SeedBox { get => _seedBox; }
    public Text SetSeedText { get => _setSeedText; }
    /// <summary>
    /// Mode index, wrapped into 0 to 5 by ChangeMode.
    /// </summary>
    private static int _lastModeSelected;
    /// <summary>
    /// Seed type index, wrapped into 0 to 2 by ChangeSeedText; 0 shows "Random", 1 "Set" and 2
    /// "Daily".
    /// </summary>
    private static int _lastSeedSelected;
    [SerializeField] private Text _modeText;
    [SerializeField] private Text _modifierText;
    public Text ModifierText { get => _modifierText; }
    [SerializeField] private Text _seedText;
    [SerializeField] private Text _setSeedText;
    [SerializeField] private Button _playButton;
    [SerializeField] private GameObject _seedBox;
    [SerializeField] private GameObject _seedMinus;
    [SerializeField] private Button _modifierButton;
    [SerializeField] private GameObject _seedWarningObject;
    [SerializeField] private Text _seedWarning;
    [SerializeField] private GameObject[] _leaderboardObjects;
    [SerializeField] private GameObject _modeHelp;
    [SerializeField] private Text _modeHelpText;
    [SerializeField] private Text _profileText;
    [SerializeField] private GameObject _wpInput;
    [SerializeField] private Text _wpText;

    private void Start()
    {
        // A zero step rechecks the stored mode and moves it to 0 if that mode is not allowed under
        // the current settings.
        ChangeMode(0);
    }

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, so text is only refitted on a resolution
        // change while the menu is enabled.
        BestFit.ResolutionChange += BestFitText;
    }

    private void OnDisable()
    {
        BestFit.ResolutionChange -= BestFitText;
    }

    private void Update()
    {
        // The label is written only when the profile name differs, which avoids assigning text
        // every frame.
        if (ProfileSystem.SinglePlayerProfile?.Name != _profileText.text)
        {
            _profileText.text = ProfileSystem.SinglePlayerProfile?.Name;
        }

        // While seed type 1 is selected, the seed is rechecked every frame. Otherwise the play
        // button is enabled again, because only UpdateSeed disables it.
        if (_lastSeedSelected == 1)
        {
            UpdateSeed();
        }
        else if (_playButton.interactable == false)
        {
            _playButton.interactable = true;
        }
        // On WebGL, _wpInput is shown only while an InputField has focus and the seed box is
        // visible. It is hidden when focus moves elsewhere or nothing is selected.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            if (EventSystem.current.currentSelectedGameObject)
            {
                if (EventSystem.current.currentSelectedGameObject.GetComponent<InputField>() && _seedBox.activeSelf && !_wpInput.activeSelf)
                {
                    _wpInput.SetActive(true);
                }
                else if (!EventSystem.current.currentSelectedGameObject.GetComponent<InputField>() || !_seedBox.activeSelf)
                {
                    if (_wpInput.activeSelf)
                    {
                        _wpInput.SetActive(false);
                    }
                }
            }
            else if (_wpInput.activeSelf)
            {
                _wpInput.SetActive(false);
            }
        }
    }

    public void SetSinglePlayerMode()
    {
        // Restores the static selections into ModeSettings, then rechecks the mode and refreshes
        // the leaderboard and text sizing.
        ModeSettings.Mode = _lastModeSelected;
        ModeSettings.SeedType = _lastSeedSelected;
        ChangeMode(0);
        UpdateLeaderboard();
        BestFitText();
    }

    public void LoadGame()
    {
        // Only the mode is copied here; ChangeSeedText has already written the seed type.
        ModeSettings.Mode = _lastModeSelected;
        SceneManager.LoadScene("Main Scene");
    }

    public void ChangeMode(int change)
    {
        // change is the step: +1 or -1 from the arrows, or 0 to recheck. The result wraps, so -1
        // from 0 gives 5 and 6 gives 0.
        _lastModeSelected += change;
        if (_lastModeSelected < 0)
        {
            _lastModeSelected = 5;
        }
        if (_lastModeSelected > 5)
        {
            _lastModeSelected = 0;
        }
        // With a zero step, a blocked mode recurses with -mode, which lands on 0. For example,
        // blocked mode 5 gives ChangeMode(-5), which sets the mode to 0. With a nonzero step,
        // skipping continues the same way: +1 from mode 1 with Endless blocked goes on to 3.
        if (change == 0) change = -_lastModeSelected;
        if (_lastModeSelected == 2)
        {
            // Endless is skipped unless the seed type is 0 and DefaultCheck returns true.
            if (ModeSettings.SeedType > 0 || ModeSettings.DefaultCheck() == false)
            {
                ChangeMode(change);
                return;
            }
        }
        // Hole Grow is skipped while No Grow or RandomModifiers is set.
        if (_lastModeSelected == 5)
        {
            if (ModeSettings.BallModifiers[(int)BallModifier.No_Grow] || ModeSettings.RandomModifiers)
            {
                ChangeMode(change);
                return;
            }
        }
        // ModeSettings.Mode is written only while the first child is active. The switch below
        // reads ModeSettings.Mode, so otherwise the label shows the old mode.
        if (transform.GetChild(0).gameObject.activeSelf)
        {
            ModeSettings.Mode = _lastModeSelected;
        }
        switch (ModeSettings.Mode)
        {
            case 0:
                _modeText.text = "18 Hole";
                break;
            case 1: //9 Hole
                _modeText.text = "9 Hole";
                break;
            case 2: //Endless
                _modeText.text = "Endless";
                break;
            case 3: //Timed Grow
                _modeText.text = "Timed Grow";
                break;
            case 4: //Power Grow
                _modeText.text = "Power Grow";
                break;
            case 5: //Hole Grow
                _modeText.text = "Hole Grow";
                break;
        }
        DisplayModeHelp();
        UpdateLeaderboard();
        BestFitText();
    }

    public void ChangeSeedText(int change)
    {
        // The warning is cleared first, because a seed type other than 1 does not call UpdateSeed
        // and would leave it stale.
        _seedWarningObject.SetActive(false);
        _seedWarning.text = string.Empty;
        _lastSeedSelected += change;
        if (_lastSeedSelected < 0)
        {
            _lastSeedSelected = 2;
        }
        if (_lastSeedSelected > 2)
        {
            _lastSeedSelected = 0;
        }
        ModeSettings.SeedType = _lastSeedSelected;
        switch (ModeSettings.SeedType)
        {
            case 0:
                _seedText.text = "Random";
                _seedBox.SetActive(false);
                _seedMinus.SetActive(false);
                ChangeMode(0);
                _modifierButton.interactable = true;
                return;
            case 1:
                _seedText.text = "Set";
                _seedBox.SetActive(true);
                // Fills both the input box and _setSeedText with the stored seed, so the next
                // UpdateSeed parses the same value.
                _seedBox.GetComponent<InputField>().text = ModeSettings.Seed.ToString();
                _seedMinus.SetActive(true);
                _setSeedText.text = ModeSettings.Seed.ToString();
                ChangeMode(0);
                _modifierButton.interactable = true;
                return;
            case 2:
                _seedText.text = "Daily";
                _seedBox.SetActive(false);
                _seedMinus.SetActive(false);
                // Daily refreshes the modifier text and locks the modifier button before the mode
                // is rechecked.
                GeneralMenuProperties.ModifierMenu.ChangeText();
                ChangeMode(0);
                _modifierButton.interactable = false;
                return;
        }
    }

    public void UpdateLeaderboard()
    {
        // Every entry is hidden first, so a non-random seed or a hidden menu shows an empty board.
        foreach (GameObject leaderboardObject in _leaderboardObjects)
        {
            leaderboardObject.SetActive(false);
        }
        if (ModeSettings.SeedType == 0 && transform.GetChild(0).gameObject.activeInHierarchy)
        {
            // A best score stored in PlayerPrefs is moved into profile 0 and its key deleted, so
            // each ModeAndModifier key is moved at most once.
            if (PlayerPrefs.HasKey("Best Score " + ModeSettings.ModeAndModifier))
            {
                ProfileSystem.Profiles[0].SetPersonalBest(PlayerPrefs.GetInt("Best Score " + ModeSettings.ModeAndModifier));
                PlayerPrefs.DeleteKey("Best Score " + ModeSettings.ModeAndModifier);
            }
            // Keeps profiles that are not deleted and whose personal best is nonzero.
            var leaderboardEntries = ProfileSystem.Profiles.Where(p => p.Deleted == false).ToDictionary(p => p, p => p.PersonalBest())
                .Where(p => p.Value != 0).ToDictionary(p => p.Key, p => p.Value);
            var sortedEntries = new List<KeyValuePair<Profile, int>>();
            // Modes 0, 1 and 5 rank lower scores first, and the other modes rank higher scores
            // first. Ties are ordered by profile name.
            if (ModeSettings.Mode < 2 || ModeSettings.Mode == 5)
            {
                sortedEntries = leaderboardEntries.OrderBy(p => p.Value).ThenBy(p => p.Key.Name).ToList();
            } else
            {
                sortedEntries = leaderboardEntries.OrderByDescending(p => p.Value).ThenBy(p => p.Key.Name).ToList();
            }
            for (int i = 0; i < _leaderboardObjects.Length; i++)
            {
                // Slots beyond the number of entries stay hidden.
                if (i >= sortedEntries.Count)
                {
                    _leaderboardObjects[i].SetActive(false);
                    continue;
                }
                _leaderboardObjects[i].SetActive(true);
                _leaderboardObjects[i].transform.Find("Image/Name").GetComponent<Text>().text = sortedEntries[i].Key.Name;
                _leaderboardObjects[i].transform.Find("Image/Score").GetComponent<Text>().text = sortedEntries[i].Value.ToString();
            }
            _leaderboardObjects.ForceOneLine().BestFit();
        }
    }

    public void UpdateSeed()
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            _wpText.text = _setSeedText.text;
        }
        // An empty field or a lone "-" is treated as no seed, because a minus sign alone cannot be
        // parsed yet.
        if (_setSeedText.text.Length > 0 && _setSeedText.text != "-")
        {
            // Parsing fails for text that is not a number or is outside the int range. Play is
            // then disabled until the text is valid.
            if (int.TryParse(_setSeedText.text, out int seed))
            {
                ModeSettings.Seed = seed;
                _playButton.interactable = true;
                _seedWarningObject.SetActive(false);
                _seedWarning.text = string.Empty;
            }
            else
            {
                _playButton.interactable = false;
                _seedWarningObject.SetActive(true);
                _seedWarning.text = "Seed invalid (must be above -2147483649 and below 2147483648)";
            }
        }
        else
        {
            _playButton.interactable = false;
            _seedWarningObject.SetActive(true);
            _seedWarning.text = "No seed provided";
        }
    }

    public void MinusSeed()
    {
        // Only a positive seed is negated, so zero and negative seeds stay as they are.
        // ChangeSeedText(0) then rewrites the input box with the new value.
        if (ModeSettings.Seed > 0)
        {
            ModeSettings.Seed *= -1;
            ChangeSeedText(0);
        }
    }

    public void DisplayModeHelp(int forceText = 6)
    {
        // Any value above 5, including the default 6, shows help for the current selection. Values
        // 0 to 5 force that mode's text. A negative value matches no case and changes nothing.
        if (forceText > 5)
        {
            forceText = _lastModeSelected;
        }
        switch (forceText)
        {
            case 0:
                _modeHelp.SetActive(true);
                _modeHelpText.text = "18 Hole: An 18 hole round. The ball gets a size bigger after every shot and two sizes smaller after being holed. The game ends once the round is completed or when the ball is too big to fit in the hole.";
                return;
            case 1:
                _modeHelp.SetActive(true);
                _modeHelpText.text = "9 Hole: A 9 hole round. The ball gets a size bigger after every shot and two sizes smaller after being holed. The game ends once the round is completed or when the ball is too big to fit in the hole.";
                return;
            case 2:
                _modeHelp.SetActive(true);
                _modeHelpText.text = "Endless: An infinite round. Progress is saved between sessions. The ball gets a size bigger after every shot and a size smaller after being holed. The game ends once the ball is too big to fit in the hole.";
                return;
            case 3:
                _modeHelp.SetActive(true);
                _modeHelpText.text = "Timed Grow: An unlimited round. The ball grows a size every 15 seconds, with 7.5 seconds added to the current timer after being holed. The game ends once the ball is too big to fit in the hole.";
                return;
            case 4:
                _modeHelp.SetActive(true);
                _modeHelpText.text = "Power Grow: An unlimited round. The ball grows a size for every 300% of power used, with 30% added after being holed. The game ends once the ball is too big to fit in the hole.";
                return;
            case 5:
                _modeHelp.SetActive(true);
                _modeHelpText.text = "Hole Grow: An 18 hole round. The ball starts nine grows away from being too big to fit in the hole and gets bigger every two holes. The round ends after the 18 hole round has been completed.";
                return;
        }
    }

    public void BestFitText()
    {
        _profileText.ForceOneLine();
        // Buttons, rects named "Backdrop" and the arrow-highlight center objects are fitted as one
        // group. BestFit returns one shared size, which is then used for the seed box text and the
        // label maximum sizes.
        var selections = GetComponentsInChildren<Button>(true).Select(r => r.GetComponent<RectTransform>()).ToList();
        selections.AddRange(GetComponentsInChildren<RectTransform>().Where(r => r.name == "Backdrop").ToList());
        selections.AddRange(GetComponentsInChildren<ArrowSelectHighlight>().SelectMany(r => r.CenterObjects.ToList()));
        var resize = selections.BestFit();
        _seedBox.GetComponentInChildren<Text>(true).fontSize = resize;
        _modifierText.resizeTextMaxSize = resize;
        _profileText.resizeTextMaxSize = resize;
        _leaderboardObjects.ForceOneLine().BestFit();
        // Each of the six help texts is fitted in turn, starting from a cap of 500, and the
        // smallest size is kept. This keeps the help font size the same whichever mode is shown.
        var fontSize = 500;
        for (var i = 0; i < 6; i++)
        {
            DisplayModeHelp(i);
            var newSize = _modeHelpText.BestFit();
            if (newSize < fontSize) fontSize = newSize;
        }
        _modeHelpText.fontSize = fontSize;
        // Restores the current mode's help text after the loop has forced the help text through
        // modes 0 to 5.
        DisplayModeHelp();
    }
}
