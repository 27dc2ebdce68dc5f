/*
 * Builds the golf scorecard panel for solo and multiplayer rounds, either mid-round from the
 * scorecard button or when a round ends. Solo and Multi first destroy every object tagged
 * "Scorecard". They then place fresh copies of one number template under the parent of
 * _totalPosition, laying the cells out as a grid by setting anchors in normalized coordinates from
 * each hole's column and each row. ToggleScorecard, SoloGameOver, SoloGameEnd and MultiGameEnd set
 * the heading text and the selected button, and they are the ones that leave the panel showing.
 * All data is read from the static GameState, ModeSettings, MultiplayerModeSettings and
 * ProfileSystem, and an end-of-round multiplayer card also adds wins to player profiles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using NDream.AirConsole;
using GooglePlayGames;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

/// <summary>
/// Holds inspector-assigned references to the scorecard's UI; the score cells themselves are
/// created at runtime and found again only through their "Scorecard" tag.
/// </summary>
public class Scorecard : MonoBehaviour
{
    // Component variables
    [SerializeField] private GameObject _gameEndScreen;
    [SerializeField] private Text _gameEndText;
    [SerializeField] private Text _seedText;
    [SerializeField] private Text _modeText;
    [SerializeField] private Text _bestScoreText;
    [SerializeField] private Text _finalScoreText;
    [SerializeField] private GameObject _shareButton;
    [SerializeField] private GameObject _buttons;
    [SerializeField] private GameObject _closeButton;
    [SerializeField] private GameObject _scoreCardNumber;
    [SerializeField] private RectTransform _totalPosition;
    /// <summary>
    /// Reads the panel's own active flag, so it reports what ToggleScorecard and the game-end
    /// methods last set, whatever the state of its parents.
    /// </summary>
    public bool ScorecardActive { get { return _gameEndScreen.activeSelf; } }
    [SerializeField] private GameObject _leaderboardButton;
    [SerializeField] private GameObject _menuSelectPrompt;
    [SerializeField] private GameObject _endSelected;
    [SerializeField] private GameObject _midSelected;
    [SerializeField] private GameObject _singleScorecardText;
    [SerializeField] private GameObject _multiScorecardText;
    [SerializeField] private GameObject _mpPopUp;
    [SerializeField] private GameObject _modPopUp;
    [SerializeField] private GameObject _stuckPopUp;
    /// <summary>
    /// The button that ToggleScorecard selects when the mid-round card opens.
    /// </summary>
    public GameObject MidSelected { get { return _midSelected; } }

    // Multiplayer Scorecard Variables
    [SerializeField] private List<GameObject> _playerTitles = new List<GameObject>();
    /// <summary>
    /// Parallel to _playerTitles; Multi walks every index of _playerTitles into this list, so it
    /// must be at least as long.
    /// </summary>
    [SerializeField] private List<Image> _playerBackdrops = new List<Image>();

    private void Start()
    {
        // The code treats PlayerCount + 2 as the number of players throughout, so a PlayerCount of
        // 0 fills two titles.
        for (int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
        {
            // A slot with a profile shows that profile's name; a null profile or null name falls
            // back to PlayerNames. In solo play every title is blanked.
            _playerTitles[i].GetComponent<Text>().text = ModeSettings.Multiplayer ? ProfileSystem.MultiPlayerProfiles[i]?.Name ?? MultiplayerModeSettings.PlayerNames[i] : string.Empty;
            
            _playerTitles.ForceOneLine();
        }
    }

    /// <summary>
    /// Set the best scorecard fit when the screen size changes.
    /// </summary>
    private void OnEnable()
    {
        // Each enable adds one handler and each disable removes it, so toggling the object never
        // stacks duplicate refits.
        BestFit.ResolutionChange += BestFitText;
    }

    /// <summary>
    /// Remove the eventlistener for resolution change when exiting the scene.
    /// Prevents runtime errors.
    /// </summary>
    private void OnDisable()
    {
        BestFit.ResolutionChange -= BestFitText;
    }

    /// <summary>
    /// Check if the scorecard buttons need to be disabled or re-enabled.
    /// </summary>
    private void Update()
    {
        // Runs only on AirConsole multiplayer once play has stopped and the card is showing, and
        // it is checked every frame because the device list can change while the card is open.
        if (SocialSystemToggle.AirConsole && ModeSettings.Multiplayer && !GameState.Playing && _gameEndScreen.activeSelf)
        {
            // The end button stays usable only while PlayerDeviceIDs holds more than one entry;
            // this also overrides the disabled state MultiGameEnd leaves on the same button.
            _endSelected.GetComponent<Button>().interactable = AirConsoleSettings.PlayerDeviceIDs.Count > 1;
        }
    }

    /// <summary>
    /// Toggles on and off the scorecard, tidying up the leftover game data
    /// and deciding whether it should be the mid-game or end-game scorecard.
    /// </summary>
    public void ToggleScorecard()
    {
        // The heading is set before branching, so it changes even when the call only closes the
        // card or when play has stopped and nothing else happens.
        _gameEndText.text = "Current scores";

        // Only acts while GameState.Playing; after the round is over this method leaves the panel
        // as it is.
        if (GameState.Playing && _gameEndScreen.activeSelf)
        {
            _gameEndScreen.SetActive(false);
            // ReadyForHit goes back to true on close so play can carry on.
            BallProperties.ReadyForHit = true;
        }
        else if (GameState.Playing && !_gameEndScreen.activeSelf)
        {
            // Both builders are called with midRound true, which swaps the game buttons for the
            // close button and adds a column for the hole in progress.
            if (ModeSettings.Multiplayer)
            {
                Multi(true);
            }
            else
            {
                Solo(true);
            }

            // Solo and Multi both finish with the panel inactive, so it has to be switched on here
            // afterwards.
            _gameEndScreen.SetActive(true);
            EventSystem.current.SetSelectedGameObject(_midSelected);
        }
    }

    /// <summary>
    /// Sets the text that appears on 'game over' scorecards.
    /// </summary>
    public void SoloGameOver()
    {
        _gameEndText.text = "Game over!";

        // With "No Mode" the best and final score lines keep whatever text they already had.
        if (ModeSettings.ModeAndModifier != "No Mode")
        {
            // A personal best is shown only for SeedType 0; other seed types clear the line.
            if (ModeSettings.SeedType == 0)
            {
                int bestScore = ProfileSystem.SinglePlayerProfile.PersonalBest();
                // A best of zero or less clears the line instead of showing "Best Score: 0".
                if (bestScore > 0)
                {
                    _bestScoreText.text = $"Best Score: {bestScore}";
                }
                else
                {
                    _bestScoreText.text = string.Empty;
                }
            }
            else
            {
                _bestScoreText.text = string.Empty;
            }

            // Modes 2 and above, except 5, report the last hole reached, e.g. HoleNumber 7 gives
            // "Final Score: 6"; modes 0, 1 and 5 leave the final score text untouched here.
            if (ModeSettings.Mode >= 2 && ModeSettings.Mode != 5)
            {
                _finalScoreText.text = $"Final Score: {GameState.HoleNumber - 1}";
            }
        }

        _gameEndScreen.SetActive(true);
        EventSystem.current.SetSelectedGameObject(_endSelected);
        // The score lines were set after Solo fitted the card, so they are fitted again.
        BestFitText();
    }

    /// <summary>
    /// Sets the text that appears on 'round finished' scorecards.
    /// </summary>
    public void SoloGameEnd()
    {
        // Unlike SoloGameOver, the best score is printed even when it is zero, and the final score
        // is the round's total shots.
        _gameEndText.text = "Round finished!";

        if (ModeSettings.ModeAndModifier != "No Mode")
        {
            if (ModeSettings.SeedType == 0)
            {
                _bestScoreText.text = $"Best Score: {ProfileSystem.SinglePlayerProfile.PersonalBest()}";
            }
            else
            {
                _bestScoreText.text = string.Empty;
            }

            // CurrentShots is the running total of all shots in the round.
            _finalScoreText.text = $"Final Score: {GameState.CurrentShots}";
        }

        _gameEndScreen.SetActive(true);
        EventSystem.current.SetSelectedGameObject(_endSelected);
        // The score lines were set after Solo fitted the card, so they are fitted again.
        BestFitText();
    }

    /// <summary>
    /// Sets the text of the scorecard, when the game has ended, to a message saying the game has finished.
    /// </summary>
    public void MultiGameEnd()
    {
        // Unlike the solo endings, this neither calls Multi nor refits text, so the multiplayer
        // cells must already be built.
        _gameEndText.text = "Round finished!";
        _gameEndScreen.SetActive(true);

        EventSystem.current.SetSelectedGameObject(_endSelected);

        // Needs _endSelected to carry a Selectable whose navigation has a selectOnRight target,
        // since both are dereferenced below.
        if (SocialSystemToggle.AirConsole)
        {
            // The navigation is copied before the button is changed, so the right-hand target is
            // read from the end button itself.
            Navigation nav = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().navigation;
            Selectable temp = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
            // The end button is made usable only while the selection is cleared, then disabled, so
            // it ends up neither selected nor interactable and focus moves to its right-hand
            // neighbour; Update may enable it again on a later frame.
            temp.interactable = true;
            EventSystem.current.SetSelectedGameObject(null);
            temp.interactable = false;
            EventSystem.current.SetSelectedGameObject(nav.selectOnRight.gameObject);
        }
    }

    /// <summary>
    /// Hides the leaderboard button, adds and removes game buttons and then fetches the required score or ranking data to create the single player scorecard.
    /// </summary>
    public void Solo(bool midRound = false)
    {
        // Deactivate the leaderboard button on all scorecards
        _leaderboardButton.SetActive(false);
        
        // Setting leaderboard button correct button navigation
        Navigation leaderboardButtonNav = _leaderboardButton.GetComponent<Button>().navigation;
        // The leaderboard button's right arrow leads to whichever button the current card selects,
        // the mid-round or the end one.
        leaderboardButtonNav.selectOnRight = midRound ? _midSelected.GetComponent<Button>() : _endSelected.GetComponent<Button>();
        _leaderboardButton.GetComponent<Button>().navigation = leaderboardButtonNav;

        // Google Play Leaderboards
        if (SocialSystemToggle.GooglePlay && Social.localUser.authenticated && ModeSettings.SeedType == 0 && ModeSettings.DefaultCheck())
        {
            _leaderboardButton.SetActive(true);
        }

        // If the 'Scorecard' button has been pressed, adjust the UI accordingly.
        if (midRound)
        {
            // Mid-round, the game buttons give way to a close button and AwardmentCheck is told
            // the card was opened for the solo profile.
            _buttons.SetActive(false);
            _closeButton.SetActive(true);

            AwardmentCheck.ScorecardShow(ProfileSystem.SinglePlayerProfile);
        }
        else
        {
            // At round end any leftover pop-ups are closed and the game buttons return.
            _stuckPopUp.SetActive(false);
            _modPopUp.SetActive(false);
            _buttons.SetActive(true);
            _closeButton.SetActive(false);
        }

        // FindGameObjectsWithTag only returns active objects, so the panel is switched on just
        // long enough to find the old cells, then switched off again.
        _gameEndScreen.SetActive(true);

        // Remove previous score data.
        GameObject[] oldScoreData = GameObject.FindGameObjectsWithTag("Scorecard");
        foreach (GameObject score in oldScoreData)
        {
            // Destroy takes effect at the end of the frame, so the old cells disappear on the same
            // frame the new ones are added.
            Destroy(score);
        }

        _gameEndScreen.SetActive(false);

        // Number of leading holes left off the card so that everything fits in 18 columns.
        int cropNum = 0;

        // Show the seed, or for challenge seeds the date of the challenge that was played.
        if (ModeSettings.Mode != 2)
        {
            // SeedType 0 or 1 prints the seed; higher seed types print the mode name followed by
            // the start day, the abbreviated month name in the current culture, and the year.
            if (ModeSettings.SeedType < 2)
            {
                _seedText.text = $"Seed: {ModeSettings.Seed}";
            }
            else
            {
                _seedText.text = ModeSettings.ModeName;
                
                string month = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(
                    GameState.StartDate.Month);
                _seedText.text += $" Daily: {GameState.StartDate.Day} {month} {GameState.StartDate.Year}";
            }
        }

        // Add mode modifier string to the mode type, if applicable. Update string on scorecard to show the correct mode and modifier.
        _modeText.text = (ModeSettings.DefaultCheck() ? string.Empty : ModeSettings.ModifierName + " ") + ModeSettings.ModeName;

        // Check if the number of holes played is greater than 18, then crop any holes that can't fit onto the scorecard.
        if (GameState.HoleScores.Count > 18)
        {
            // For example 20 recorded holes give cropNum 2, so the card starts at the third
            // recorded hole.
            cropNum = GameState.HoleScores.Count - 18;
        }

        // Mid-round the hole in progress takes one more column, e.g. 18 recorded holes give
        // cropNum 1: 17 recorded columns plus the current one.
        if (midRound && GameState.HoleScores.Count > 17)
        {
            cropNum++;
        }

        _singleScorecardText.SetActive(true);

        // Create new score data by instantiating and adjusting objects on the canvas.
        for (int i = cropNum; i < GameState.HoleScores.Count; i++)
        {
            // Instantiate the text objects. Par is determined by mode.
            GameObject holeNumber = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
            // Column c spans x from 0.08 + 0.045c to 0.04 further, e.g. column 3 covers 0.215 to
            // 0.255; the hole number row is y 0.6 to 0.8, with score and par rows below at 0.4 and
            // 0.2.
            holeNumber.GetComponent<RectTransform>().anchorMin = new Vector2(0.08f + ((i - cropNum) * 0.045f), 0.6f);
            holeNumber.GetComponent<RectTransform>().anchorMax = holeNumber.GetComponent<RectTransform>().anchorMin + new Vector2(0.04f, 0.2f);
            // Zeroing the offset and size makes each cell fill its anchor box exactly, so the
            // layout depends only on the anchors.
            holeNumber.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            holeNumber.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            // At round end with HoleNumber 9 and 9 scores, i = 0 gives hole 1. Mid-round
            // HoleNumber already counts the unfinished hole, hence the extra -1: HoleNumber 5 with
            // 4 scores also gives 1.
            holeNumber.GetComponent<Text>().text = ((GameState.HoleNumber - GameState.HoleScores.Count + (i + 1)) + (midRound ? -1 : 0)).ToString();
            holeNumber.name = "Hole Number";
            holeNumber.tag = "Scorecard";

            GameObject holeScore = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
            holeScore.GetComponent<RectTransform>().anchorMin = new Vector2(0.08f + ((i - cropNum) * 0.045f), 0.4f);
            holeScore.GetComponent<RectTransform>().anchorMax = holeScore.GetComponent<RectTransform>().anchorMin + new Vector2(0.04f, 0.2f);
            holeScore.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            holeScore.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            // A stored score of 0 is shown as "X".
            holeScore.GetComponent<Text>().text = GameState.HoleScores[i] == 0 ? "X" : GameState.HoleScores[i].ToString();
            holeScore.name = "Score for Hole";
            holeScore.tag = "Scorecard";

            GameObject holePar = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
            holePar.GetComponent<RectTransform>().anchorMin = new Vector2(0.08f + ((i - cropNum) * 0.045f), 0.2f);
            holePar.GetComponent<RectTransform>().anchorMax = holePar.GetComponent<RectTransform>().anchorMin + new Vector2(0.04f, 0.2f);
            holePar.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            holePar.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            // Par is 2 per hole in mode 2 and 3 in every other mode.
            holePar.GetComponent<Text>().text = ModeSettings.Mode == 2 ? "2" : "3";
            holePar.name = "Par for Hole";
            holePar.tag = "Scorecard";
        }

        // The in-progress hole sits in the column right after the recorded ones.
        if (midRound)
        {
            GameObject holeNumber = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
            holeNumber.GetComponent<RectTransform>().anchorMin = new Vector2(0.08f + ((GameState.HoleScores.Count - cropNum) * 0.045f), 0.6f);
            holeNumber.GetComponent<RectTransform>().anchorMax = holeNumber.GetComponent<RectTransform>().anchorMin + new Vector2(0.04f, 0.2f);
            holeNumber.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            holeNumber.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            holeNumber.GetComponent<Text>().text = GameState.HoleNumber.ToString();
            holeNumber.name = "Hole Number";
            holeNumber.tag = "Scorecard";

            GameObject holeScore = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
            holeScore.GetComponent<RectTransform>().anchorMin = new Vector2(0.08f + ((GameState.HoleScores.Count - cropNum) * 0.045f), 0.4f);
            holeScore.GetComponent<RectTransform>().anchorMax = holeScore.GetComponent<RectTransform>().anchorMin + new Vector2(0.04f, 0.2f);
            holeScore.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            holeScore.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            // Shots taken on the current hole only, e.g. 14 in total with 11 before this hole
            // shows 3.
            holeScore.GetComponent<Text>().text = (GameState.CurrentShots - GameState.TotalBeforeCurrent).ToString();
            holeScore.name = "Score for Hole";
            holeScore.tag = "Scorecard";

            GameObject holePar = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
            holePar.GetComponent<RectTransform>().anchorMin = new Vector2(0.08f + ((GameState.HoleScores.Count - cropNum) * 0.045f), 0.2f);
            holePar.GetComponent<RectTransform>().anchorMax = holePar.GetComponent<RectTransform>().anchorMin + new Vector2(0.04f, 0.2f);
            holePar.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            holePar.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            holePar.GetComponent<Text>().text = ModeSettings.Mode == 2 ? "2" : "3";
            holePar.name = "Par for Hole";
            holePar.tag = "Scorecard";
        }

        // Move total position.
        _totalPosition.anchorMin = new Vector2(0.08f + (((GameState.HoleScores.Count - cropNum) + (midRound ? 1 : 0)) * 0.045f), 0.6f);
        _totalPosition.anchorMax = _totalPosition.anchorMin + new Vector2(0.075f, 0.2f);
        _totalPosition.anchoredPosition = Vector2.zero;
        _totalPosition.sizeDelta = Vector2.zero;

        // Display the total score.
        GameObject scoreTotal = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
        scoreTotal.GetComponent<RectTransform>().anchorMin = new Vector2(0.08f + (((GameState.HoleScores.Count - cropNum) + (midRound ? 1 : 0)) * 0.045f), 0.4f);
        scoreTotal.GetComponent<RectTransform>().anchorMax = scoreTotal.GetComponent<RectTransform>().anchorMin + new Vector2(0.075f, 0.2f);
        scoreTotal.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        scoreTotal.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        // Includes shots on an unfinished hole, matching the extra mid-round column.
        scoreTotal.GetComponent<Text>().text = GameState.CurrentShots.ToString();
        scoreTotal.name = "Score Total";
        scoreTotal.tag = "Scorecard";

        // Display the par total.
        GameObject parTotal = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
        parTotal.GetComponent<RectTransform>().anchorMin = new Vector2(0.08f + (((GameState.HoleScores.Count - cropNum) + (midRound ? 1 : 0)) * 0.045f), 0.2f);
        parTotal.GetComponent<RectTransform>().anchorMax = parTotal.GetComponent<RectTransform>().anchorMin + new Vector2(0.075f, 0.2f);
        parTotal.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        parTotal.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        // Par times HoleNumber, so cropped holes and the current hole are counted too, e.g. mode 2
        // at hole 6 gives 12.
        parTotal.GetComponent<Text>().text = ((ModeSettings.Mode == 2 ? 2 : 3) * GameState.HoleNumber).ToString();
        parTotal.name = "Par Total";
        parTotal.tag = "Scorecard";

        _menuSelectPrompt.SetActive(true);

        // Make all text no bigger than it needs to be for reasons like longer usernames.
        BestFitText();
    }

    /// <summary>
    /// Adds new score data for multiplayer matches.
    /// </summary>
    public void Multi(bool midRound = false)
    {
        _gameEndScreen.SetActive(true);

        _leaderboardButton.SetActive(false);
        // Sharing is not offered on multiplayer cards.
        _shareButton.SetActive(false);

        _multiScorecardText.SetActive(true);

        if (midRound)
        {
            _buttons.SetActive(false);
            _closeButton.SetActive(true);

            // Passes the profile at index GameState.MultiPlaying.
            AwardmentCheck.ScorecardShow(ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying]);
        }
        else
        {
            _mpPopUp.SetActive(false);
            _modPopUp.SetActive(false);
            _stuckPopUp.SetActive(false);
            _buttons.SetActive(true);
            _closeButton.SetActive(false);
        }

        // As in Solo, the panel is switched on only so the tagged cells can be found, and it ends
        // inactive.
        _gameEndScreen.SetActive(true);

        // Remove previous score data.
        GameObject[] oldScoreData = GameObject.FindGameObjectsWithTag("Scorecard");
        foreach (GameObject score in oldScoreData)
        {
            Destroy(score);
        }

        _gameEndScreen.SetActive(false);

        // The mode line reads length, optional modifier, player-count text and mode name, each
        // separated by a space.
        string modeType = MultiplayerModeSettings.GetLengthString() + " ";

        // Add mode modifier string to the mode type, if applicable.
        if (!ModeSettings.DefaultCheck())
        {
            modeType += ModeSettings.ModifierName + " ";
        }

        // Update string on scorecard to show the correct mode and modifier.
        _modeText.text = modeType + MultiplayerModeSettings.GetPlayerCountString() + " " + MultiplayerModeSettings.GetModeName();

        // Hide unused scorecard UI elements that are intended for players that aren't playing this mode.
        for (int i = 0; i < _playerTitles.Count; i++)
        {
            // Slots up to the player count are shown and coloured from StaticMultiColours at the
            // same index; the rest hide both title and backdrop.
            if (i < MultiplayerModeSettings.PlayerCount + 2)
            {
                _playerTitles[i].SetActive(true);
                _playerBackdrops[i].color = GameUI.StaticMultiColours[i];
            }
            else
            {
                _playerTitles[i].SetActive(false);
                _playerBackdrops[i].gameObject.SetActive(false);
            }
        }

        // HoleScores holds one entry per player per hole in player order, so integer division
        // gives whole holes, e.g. 12 entries for 3 players give 4 holes.
        int totalHoles = GameState.HoleScores.Count / (MultiplayerModeSettings.PlayerCount + 2);
        int cropNum = 0;

        // Check if the number of holes played is greater than 18, then crop any holes that can't fit onto the scorecard.
        if ((GameState.HoleScores.Count / (MultiplayerModeSettings.PlayerCount + 2)) > 18)
        {
            cropNum = (GameState.HoleScores.Count / (MultiplayerModeSettings.PlayerCount + 2)) - 18;
        }

        // Unlike Solo, the mid-round crop depends on HoleNumber, not on the count of recorded
        // holes.
        if (midRound && GameState.HoleNumber > 18)
        {
            cropNum++;
        }

        // Create new score data by instantiating and adjusting objects on the canvas.
        for (int i = cropNum; i < totalHoles; i++)
        {
            GameObject holeNumber = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
            // Multiplayer columns start at x 0.1025 and step 0.04 with width 0.0375; hole numbers
            // sit in the top row at y 0.8.
            holeNumber.GetComponent<RectTransform>().anchorMin = new Vector2(0.1025f + ((i - cropNum) * 0.04f), 0.8f);
            holeNumber.GetComponent<RectTransform>().anchorMax = holeNumber.GetComponent<RectTransform>().anchorMin + new Vector2(0.0375f, 0.2f);
            holeNumber.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            holeNumber.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            // Labels count from the first hole of the round, so after cropping two holes the first
            // column reads 3.
            holeNumber.GetComponent<Text>().text = (i + 1).ToString();
            holeNumber.name = "Hole Number";
            holeNumber.tag = "Scorecard";
        }

        // Fill in the current scores and update the players' scores after each hole.
        for (int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
        {
            // Titles are refreshed here as in Start, in case profiles changed since the scene
            // began.
            _playerTitles[i].GetComponent<Text>().text = ModeSettings.Multiplayer ? ProfileSystem.MultiPlayerProfiles[i]?.Name ?? MultiplayerModeSettings.PlayerNames[i] : string.Empty;
            
            _playerTitles.ForceOneLine();
        }

        // Mode 0 shows shot counts with a running total per player; other modes show per-hole
        // standings and have no total column.
        if (MultiplayerModeSettings.Mode == 0)
        {
            // Starting at cropNum times the player count skips whole cropped holes. Entry i goes
            // to column i / players - cropNum and row i % players, which sits at y 0.6 - 0.2 ×
            // row; e.g. with 3 players, i = 7 lands in column 2 at y 0.4.
            for (int i = cropNum * (MultiplayerModeSettings.PlayerCount + 2); i < GameState.HoleScores.Count; i++)
            {
                GameObject score = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
                score.GetComponent<RectTransform>().anchorMin = new Vector2(0.1025f + (((i / (MultiplayerModeSettings.PlayerCount + 2)) - cropNum) * 0.04f), 0.6f - (0.2f * (i % (MultiplayerModeSettings.PlayerCount + 2))));
                score.GetComponent<RectTransform>().anchorMax = score.GetComponent<RectTransform>().anchorMin + new Vector2(0.0375f, 0.2f);
                score.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                score.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                // A stored 0 leaves the cell blank.
                score.GetComponent<Text>().text = GameState.HoleScores[i] == 0 ? string.Empty : GameState.HoleScores[i].ToString();
                score.name = "Score for Hole";
                score.tag = "Scorecard";
            }

            if (midRound)
            {
                GameObject holeNumber = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
                // The current hole column is HoleNumber - cropNum - 1, the zero-based position of
                // the current hole on the card.
                holeNumber.GetComponent<RectTransform>().anchorMin = new Vector2(0.1025f + ((GameState.HoleNumber - cropNum - 1) * 0.04f), 0.8f);
                holeNumber.GetComponent<RectTransform>().anchorMax = holeNumber.GetComponent<RectTransform>().anchorMin + new Vector2(0.0375f, 0.2f);
                holeNumber.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                holeNumber.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                holeNumber.GetComponent<Text>().text = GameState.HoleNumber.ToString();
                holeNumber.name = "Hole Number";
                holeNumber.tag = "Scorecard";

                for (int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
                {
                    GameObject score = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
                    score.GetComponent<RectTransform>().anchorMin = new Vector2(0.1025f + ((GameState.HoleNumber - cropNum - 1) * 0.04f), 0.6f - (0.2f * i));
                    score.GetComponent<RectTransform>().anchorMax = score.GetComponent<RectTransform>().anchorMin + new Vector2(0.0375f, 0.2f);
                    score.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                    score.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                    // Players with HasGameOver set get a blank cell; the others show shots on this
                    // hole only.
                    score.GetComponent<Text>().text = GameState.HasGameOver[i] ? string.Empty : ((GameState.MultiShots[i]) - GameState.MultiShotsBeforeCurrent[i]).ToString();
                    score.name = "Score for Hole";
                    score.tag = "Scorecard";
                }
            }

            // The lowest shot total of the players still in leads, and every player tied on it
            // gets the label.
            int winner = GameState.MultiShots.Where((shots, i) => GameState.MultiScore[i] < 3).DefaultIfEmpty().Min();

            // Update total score and display the winner.
            for (int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
            {
                // Update the total scores.
                GameObject total = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
                // The totals share one column after the last hole, one further mid-round.
                total.GetComponent<RectTransform>().anchorMin = new Vector2(0.1025f + (((totalHoles - cropNum) + (midRound ? 1 : 0)) * 0.04f), 0.6f - (i * 0.2f));
                total.GetComponent<RectTransform>().anchorMax = total.GetComponent<RectTransform>().anchorMin + new Vector2(0.075f, 0.2f);
                total.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                total.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                // Players whose MultiScore is 3 or more get a blank total and can never be
                // labelled.
                total.GetComponent<Text>().text = GameState.MultiScore[i] >= 3 ? string.Empty : GameState.MultiShots[i].ToString();
                total.name = "Score Total";
                total.tag = "Scorecard";

                if (GameState.MultiScore[i] < 3 && GameState.MultiShots[i] == winner)
                {
                    GameObject winnerObj = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
                    // Starting at 0.18 puts the label 0.0775 right of the total column, just past
                    // the total's 0.075 width.
                    winnerObj.GetComponent<RectTransform>().anchorMin = new Vector2(0.1800f + ((totalHoles - cropNum + (midRound ? 1 : 0)) * 0.04f), 0.6f - (i * 0.2f));
                    winnerObj.GetComponent<RectTransform>().anchorMax = winnerObj.GetComponent<RectTransform>().anchorMin + new Vector2(0.075f, 0.2f);
                    winnerObj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                    winnerObj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                    winnerObj.GetComponent<Text>().text = midRound ? "Leading!" : "Winner!";
                    winnerObj.name = "Winner";

                    // Each end-of-round call adds a win to every labelled player who has a
                    // profile, so running Multi(false) twice for one round counts the wins twice.
                    if (!midRound && ProfileSystem.MultiPlayerProfiles[i] != null)
                    {
                        ProfileSystem.MultiPlayerProfiles[i].UpdateRoundsWon();
                    }

                    winnerObj.tag = "Scorecard";
                }
            }

            // Move total position.
            _totalPosition.anchorMin = new Vector2(0.1025f + (((totalHoles - cropNum) + (midRound ? 1 : 0)) * 0.04f), 0.8f);
            _totalPosition.anchorMax = _totalPosition.anchorMin + new Vector2(0.075f, 0.2f);
            _totalPosition.anchoredPosition = Vector2.zero;
            _totalPosition.sizeDelta = Vector2.zero;
        }
        else
        {
            // Cells use the same column and row layout as mode 0.
            for (int i = cropNum * (MultiplayerModeSettings.PlayerCount + 2); i < GameState.HoleScores.Count; i++)
            {
                GameObject score = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
                score.GetComponent<RectTransform>().anchorMin = new Vector2(0.1025f + (((i / (MultiplayerModeSettings.PlayerCount + 2)) - cropNum) * 0.04f), 0.6f - (0.2f * (i % (MultiplayerModeSettings.PlayerCount + 2))));
                score.GetComponent<RectTransform>().anchorMax = score.GetComponent<RectTransform>().anchorMin + new Vector2(0.0375f, 0.2f);
                score.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                score.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

                // Two is added to the stored value: a positive result n shows as n followed by
                // "D", a negative one shows its size followed by "U", and zero shows "AS". For
                // example a stored 1 gives "3D" and a stored -5 gives "3U".
                if (GameState.HoleScores[i] + 2 > 0)
                {
                    score.GetComponent<Text>().text = (GameState.HoleScores[i] + 2) + "D";
                }
                else if (GameState.HoleScores[i] + 2 < 0)
                {
                    score.GetComponent<Text>().text = ((GameState.HoleScores[i] + 2) * -1) + "U";
                }
                else
                {
                    score.GetComponent<Text>().text = "AS";
                }

                // Checked after the text is set, so any stored value above 3 overrides it with a
                // blank cell.
                if (GameState.HoleScores[i] > 3)
                {
                    score.GetComponent<Text>().text = string.Empty;
                }

                score.name = "Score for Hole";
                score.tag = "Scorecard";
            }

            if (midRound)
            {
                GameObject holeNumber = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
                holeNumber.GetComponent<RectTransform>().anchorMin = new Vector2(0.1025f + ((GameState.HoleNumber - cropNum - 1) * 0.04f), 0.8f);
                holeNumber.GetComponent<RectTransform>().anchorMax = holeNumber.GetComponent<RectTransform>().anchorMin + new Vector2(0.0375f, 0.2f);
                holeNumber.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                holeNumber.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                holeNumber.GetComponent<Text>().text = GameState.HoleNumber.ToString();
                holeNumber.name = "Hole Number";
                holeNumber.tag = "Scorecard";

                for (int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
                {
                    GameObject score = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
                    score.GetComponent<RectTransform>().anchorMin = new Vector2(0.1025f + ((GameState.HoleNumber - cropNum - 1) * 0.04f), 0.6f - (0.2f * i));
                    score.GetComponent<RectTransform>().anchorMax = score.GetComponent<RectTransform>().anchorMin + new Vector2(0.0375f, 0.2f);
                    score.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                    score.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                    // Players still in the round get "-" on the unfinished hole.
                    score.GetComponent<Text>().text = GameState.HasGameOver[i] ? string.Empty : "-";
                    score.name = "Score for Hole";
                    score.tag = "Scorecard";
                }
            }

            // Takes the minimum over every player, including those with MultiScore 3 or more, so
            // if that minimum is 3 or above nobody is labelled.
            int winner = GameState.MultiScore.Min();

            // Update total score and display the winner.
            for (int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
            {
                if (GameState.MultiScore[i] < 3 && GameState.MultiScore[i] == winner)
                {
                    GameObject winnerObj = Instantiate(_scoreCardNumber, _totalPosition.transform.parent, false);
                    // With no totals in these modes the label takes the total column itself.
                    winnerObj.GetComponent<RectTransform>().anchorMin = new Vector2(0.1025f + (((totalHoles - cropNum) + (midRound ? 1 : 0)) * 0.04f), 0.6f - (i * 0.2f));
                    winnerObj.GetComponent<RectTransform>().anchorMax = winnerObj.GetComponent<RectTransform>().anchorMin + new Vector2(0.075f, 0.2f);
                    winnerObj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                    winnerObj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                    winnerObj.GetComponent<Text>().text = midRound ? "Leading!" : "Winner!";
                    winnerObj.name = "Winner";

                    if (!midRound && ProfileSystem.MultiPlayerProfiles[i] != null)
                    {
                        ProfileSystem.MultiPlayerProfiles[i].UpdateRoundsWon();
                    }
                    
                    winnerObj.tag = "Scorecard";
                }
            }

            // The total heading is hidden for these modes.
            _totalPosition.gameObject.SetActive(false);
        }

        _menuSelectPrompt.SetActive(true);

        // Make all text no bigger than it needs to be for reasons like longer usernames.
        BestFitText();
    }

    /// <summary>
    /// Hide the buttons when suspending a match to go back to the main menu.
    /// </summary>
    public void HideButtons()
    {
        // Both objects need a CanvasGroup. Setting alpha to 0 hides them but leaves them active.
        _closeButton.GetComponent<CanvasGroup>().alpha = 0;
        _buttons.GetComponent<CanvasGroup>().alpha = 0;
    }

    /// <summary>
    /// Show the prompt to go back to the main menu.
    /// </summary>
    public void ShowMenuSelectPrompt()
    {
        _menuSelectPrompt.SetActive(true);
    }
    
    /// <summary>
    /// Hides the end game scorecard.
    /// </summary>
    public void Hide()
    {
        _gameEndScreen.SetActive(false);
    }

    /// <summary>
    /// Resets the scene on "Play Again".
    /// </summary>
    public void Restart()
    {
        // LoadScene completes on the next frame, so the checks below still read the finished
        // round's values.
        SceneManager.LoadScene(gameObject.scene.name);

        if (SocialSystemToggle.AirConsole)
        {
            // Decides whether to show an AirConsole ad from how far the round got, with a
            // threshold that depends on the mode.
            switch (ModeSettings.Mode)
            {
                case 0:
                    // Modes 0, 3 and 4 show an ad after passing hole 12.
                    if (GameState.HoleNumber > 12)
                    {
                        AirConsole.instance.ShowAd();
                    }
                    break;
                case 1:
                    // Mode 1 shows one only when exactly on hole 9, and mode 5 only on hole 18.
                    if (GameState.HoleNumber == 9)
                    {
                        AirConsole.instance.ShowAd();
                    }
                    break;
                case 2:
                    // Mode 2 counts recorded holes rather than HoleNumber.
                    if (GameState.HoleScores.Count > 12)
                    {
                        AirConsole.instance.ShowAd();
                    }
                    break;
                case 3:
                    if (GameState.HoleNumber > 12)
                    {
                        AirConsole.instance.ShowAd();
                    }
                    break;
                case 4:
                    if (GameState.HoleNumber > 12)
                    {
                        AirConsole.instance.ShowAd();
                    }
                    break;
                case 5:
                    if (GameState.HoleNumber == 18)
                    {
                        AirConsole.instance.ShowAd();
                    }
                    break;
                case 6:
                    // Hole number times PlayerCount + 1, e.g. PlayerCount 1 at hole 7 gives 14,
                    // which is more than 12, so an ad is shown.
                    if ((GameState.HoleNumber * (MultiplayerModeSettings.PlayerCount + 1)) > 12)
                    {
                        AirConsole.instance.ShowAd();
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Loads Google Play leaderboard for the current mode.
    /// </summary>
    public void ShowLeaderboard()
    {
        if (SocialSystemToggle.GooglePlay && Social.localUser.authenticated)
        {
            // PlayLeaderboards is indexed by mode number and needs an entry for each mode that can
            // reach this call.
            PlayGamesPlatform.Instance.ShowLeaderboardUI(SocialSystemToggle.PlayLeaderboards[ModeSettings.Mode]);
        }
    }

    /// <summary>
    /// Call the BestFit script to ensure that all text on the scorecard fits in the available space.
    /// </summary>
    public void BestFitText()
    {
        // Fits every cell created under the same parent as the total label, then fits the seed,
        // best and final score lines together as one group.
        _totalPosition.transform.parent.BestFit(true);

        new Text[] { _bestScoreText, _finalScoreText, _seedText }.BestFit(true);
    }
}
