/*
 * Runs the in-game HUD and menus through one scene instance. Other code calls its static members,
 * so Awake must have run first because every one of them goes through _instance. Score, shot, hole
 * and turn changes arrive through the Recalc, Holed and end-of-game methods, which rewrite texts,
 * start pop-up coroutines and hand over to the scorecard. Each frame Update ticks the timer mode,
 * shows or hides the zoom, scorecard and quit buttons, and records the last stick direction.
 * ChangeSelected then uses that direction to move the controller selection past inactive or
 * disabled widgets. With AirConsole on, phone messages replace mouse and stick input, and a status
 * string is rebuilt so the phones are refreshed whenever it changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using NDream.AirConsole;

public class GameUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static properties and methods below all read through it, so they fail if
    /// used before this component has woken.
    /// </summary>
    private static GameUI _instance;

    [SerializeField] private Text _scoreText;
    [SerializeField] private Text _shotText;
    [SerializeField] private Text _holeText;
    [SerializeField] private Text _leftText;

    [SerializeField] private GameObject _quitButton;
    [SerializeField] private GameObject _quitMenu;
    
    [SerializeField] private Button _restartButton;

    [SerializeField] private GameObject _settingsMenu;
    [SerializeField] private GameObject _settingsButton;

    [SerializeField] private GameObject _gameUI;
    [SerializeField] private AudioSource _gameOverSound;
    [SerializeField] private AudioSource _gameEndedSound;

    [SerializeField] private Image _multiBorder;

    [SerializeField] private GameObject _achievementPopUp;
    [SerializeField] private Text _achievementName;
    [SerializeField] private Text _achievementDescription;
    [SerializeField] private Image _achievementImage;
    [SerializeField] private Animation _popUp;

    [SerializeField] private GameObject _mpPopUp;
    [SerializeField] private Text _mpPopText;
    [SerializeField] private Image _mpPopBackground;
    [SerializeField] private Animation _mpPopUpAnim;
    /// <summary>
    /// Colours indexed by player number; the turn pop-up, the border fade and outside code through
    /// StaticMultiColours pick a player's colour by that index.
    /// </summary>
    [SerializeField] private List<Color> _multiColours = new List<Color>();

    public static List<Color> StaticMultiColours { get { return _instance._multiColours; } }
    
    [SerializeField] private GameObject _modPopUp;
    [SerializeField] private Text _modPopText;
    [SerializeField] private Animation _modPopUpAnim;

    [SerializeField] private GameObject _stuckPopUp;
    [SerializeField] private Animation _stuckPopUpAnim;

    [SerializeField] private GameObject _zoomButton;
    [SerializeField] private GameObject _scorecardButton;

    /// <summary>
    /// Widget given focus when the pause menu opens, so a controller user lands on a usable option.
    /// </summary>
    [SerializeField] private GameObject _quitSelected;

    [SerializeField] private GameObject _menuPrompt;
    [SerializeField] private GameObject _zoomPrompt;
    [SerializeField] private GameObject _scorecardPrompt;
    [SerializeField] private GameObject _quitPrompt;

    [SerializeField] private GameObject _zoomPromptText;
    [SerializeField] private GameObject _scorecardPromptText;
    [SerializeField] private GameObject _quitPromptText;

    [SerializeField] private GameObject _controllerPrompt;

    [SerializeField] private GameObject _topButtons;

    /// <summary>
    /// Three prompt sets, one per controller family; SetPromptType shows the set matching
    /// GameSettings.ControllerType and hides the other two.
    /// </summary>
    [SerializeField] private GameObject[] _xbox360Prompts;
    [SerializeField] private GameObject[] _xboxOnePrompts;
    [SerializeField] private GameObject[] _ps4Prompts;

    [SerializeField] private Scorecard _scorecard;

    /// <summary>
    /// These flags read live GameObject and scorecard state rather than cached values, so they are
    /// only valid while _instance exists.
    /// </summary>
    public static bool QuitMenuActive { get { return _instance._quitMenu.activeSelf; } }
    public static bool ScorecardActive { get { return _instance._scorecard.ScorecardActive; } }
    public static bool CanZoom { get { return _instance._zoomButton.activeSelf; } }
    public static bool ActiveMenu { get { return QuitMenuActive || ScorecardActive; } }

    [SerializeField] private GraphicRaycaster _graphicRaycaster;

    /// <summary>
    /// Last status text built for the AirConsole phones; Update compares a freshly built string
    /// against it and calls ChangeView only when the text differs, so unchanged frames send
    /// nothing.
    /// </summary>
    public static string AirConsoleString;

    /// <summary>
    /// Resets game state and sets the score line for the active mode before the first frame, so the
    /// HUD never shows stale text from an earlier scene.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        GameState.Initialize();

        _multiBorder.enabled = false;

        SetPromptType();

        _scoreText.text = "Score: +/-0";

        _modPopUp.SetActive(ModeSettings.RandomModifiers);

        // Mode 2 shows Score offset by one, so -1 reads as even. For example Score 0 shows "+1"
        // and Score -3 shows "-2".
        if (ModeSettings.Mode == 2)
        {
            if (GameState.Score == -1)
            {
                _scoreText.text = "Score: +/-0";
            }
            else if (GameState.Score > -1)
            {
                _scoreText.text = "Score: +" + (GameState.Score + 1);
            }
            else
            {
                _scoreText.text = "Score: " + (GameState.Score + 1);
            }
        }

        if (ModeSettings.Mode == 4)
        {
            _scoreText.text = "Growth: " + GameState.PowerCap + "%";
        }

        // On AirConsole the HUD texts are hidden because the same information is sent to the
        // phones through AirConsoleString instead.
        if (SocialSystemToggle.AirConsole)
        {
            _scoreText.gameObject.SetActive(false);
            _shotText.gameObject.SetActive(false);
            _holeText.gameObject.SetActive(false);
            _leftText.gameObject.SetActive(false);

            _scorecard.HideButtons();
        }

        // In multiplayer the score line shows the current player's name instead: the profile name
        // when slot 0 has a profile, else the typed player name.
        if (ModeSettings.Multiplayer)
        {
            _multiBorder.enabled = true;
            _scoreText.text = ProfileSystem.MultiPlayerProfiles[0]?.Name ?? MultiplayerModeSettings.PlayerNames[0];
            _scoreText.ForceOneLine().BestFit();
        }

        // Restart is disabled in mode 2; every other mode keeps it usable.
        _restartButton.interactable = !(ModeSettings.Mode == 2);
    }

    void Start()
    {
        // On AirConsole the raycaster and EventSystem navigation are switched off, so pointer and
        // built-in stick navigation cannot move the selection; only OnMessage and Update drive it.
        if (SocialSystemToggle.AirConsole)
		{
            AirConsole.instance.onMessage += OnMessage;
            _graphicRaycaster.enabled = false;
            EventSystem.current.sendNavigationEvents = false;
        }
    }

    void OnDisable()
    {
        if (SocialSystemToggle.AirConsole)
        {
            // The instance check skips the removal when the AirConsole object has already been
            // destroyed, as can happen while a scene is torn down.
            if (AirConsole.instance)
            {
                AirConsole.instance.onMessage -= OnMessage;
            }
        }
    }
    /// <summary>
    /// Shared by every running ChangeMPColor fade; starting a new fade resets it to zero.
    /// </summary>
    float _colorTimer;
    void Update()
    {
        //Timer mode text ticking
        if (ModeSettings.Mode == 3)
        {
            if (GameState.Playing)
            {
                // Counts down in seconds. Once it drops below zero, 15 seconds are added and the
                // score rises by one grow. For example 0.01 minus a 0.02 frame gives -0.01, then
                // 14.99 with one more grow.
                GameState.TimerModeTimer -= Time.smoothDeltaTime;
                _scoreText.text = "Growth: " + Mathf.CeilToInt(GameState.TimerModeTimer);
                if (GameState.TimerModeTimer < 0)
                {
                    GameState.TimerModeTimer += 15;
                    GameState.Score++;
                    GameState.ScoreRecalc();
                    BallProperties.NewSize();
                }
            }
        }

        // The zoom button stands for the whole top group here. All three buttons hide while a
        // menu, the scorecard or a new-hole move is active. They return only when the ball is
        // ready to be hit and none of those hold. The quit button hides only for the scorecard,
        // since the quit menu hides it itself.
        if (_zoomButton.activeSelf)
        {
            if (QuitMenuActive || ScorecardActive || HoleCreation.NewHoleMove)
            {
                _zoomButton.SetActive(false);
                _scorecardButton.SetActive(false);
                if (ScorecardActive)
                {
                    _quitButton.SetActive(false);
                }
            }
        }
        else if (!_zoomButton.activeSelf && !QuitMenuActive && !ScorecardActive && BallProperties.ReadyForHit && !HoleCreation.NewHoleMove)
        {
            _zoomButton.SetActive(true);
            _scorecardButton.SetActive(true);
            _quitButton.SetActive(true);
        }
        

        if (EventSystem.current.currentSelectedGameObject)
        {
            _lastSelected = EventSystem.current.currentSelectedGameObject;
        }

        // ChangeSelected reads _inputChange before it is cleared below. It therefore acts on the
        // direction recorded in the previous frame or by an AirConsole message since then. After
        // any correction the new selection is remembered.
        if (EventSystem.current.currentSelectedGameObject)
        {
            ChangeSelected();

            _lastSelected = EventSystem.current.currentSelectedGameObject;
        }

        //Check which input has happened last
        _inputChange = false;
        if (!SocialSystemToggle.AirConsole)
        {
            if (EventSystem.current.currentSelectedGameObject)
            {
                if (EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>())
                {
                    // A stick push of at least 0.6 that leans more sideways than vertical counts
                    // as left or right. This fires OnMove on every frame the stick is held past
                    // the threshold.
                    if(Input.GetAxis("Horizontal") <= -.6f && Mathf.Abs(Input.GetAxis("Horizontal")) > Mathf.Abs(Input.GetAxis("Vertical")))
                    {
                        EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>().OnMove(true);
                    }
                    else if (Input.GetAxis("Horizontal") >= .6f && Mathf.Abs(Input.GetAxis("Horizontal")) > Mathf.Abs(Input.GetAxis("Vertical")))
                    {
                        EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>().OnMove(false);
                    }
                }

                if (Input.GetAxis("Horizontal") <= -.6f && Mathf.Abs(Input.GetAxis("Horizontal")) > Mathf.Abs(Input.GetAxis("Vertical")))
                {
                    // _lastDifferentInput keeps the most recent direction on the other axis. For
                    // example, after "left", pressing down stores "left" there and "down" in
                    // _lastInput. ChangeSelected falls back to it when the current axis leads
                    // nowhere usable.
                    if (_lastInput != "left" && _lastInput != "right")
                    {
                        _lastDifferentInput = _lastInput;
                    }

                    _lastInput = "left";
                    _inputChange = true;
                }
                else if (Input.GetAxis("Horizontal") >= .6f && Mathf.Abs(Input.GetAxis("Horizontal")) > Mathf.Abs(Input.GetAxis("Vertical")))
                {
                    if (_lastInput != "left" && _lastInput != "right")
                    {
                        _lastDifferentInput = _lastInput;
                    }

                    _lastInput = "right";
                    _inputChange = true;
                }
                else if (Input.GetAxis("Vertical") <= -.6f)
                {
                    if (_lastInput != "up" && _lastInput != "down")
                    {
                        _lastDifferentInput = _lastInput;
                    }

                    _lastInput = "down";
                    _inputChange = true;
                }
                else if (Input.GetAxis("Vertical") >= .6f)
                {
                    if (_lastInput != "up" && _lastInput != "down")
                    {
                        _lastDifferentInput = _lastInput;
                    }

                    _lastInput = "up";
                    _inputChange = true;
                }
            }
        }

       
        //Change selected if menu option is not selected and refresh currently selected
        if (((!Mathf.Approximately(Input.GetAxis("Horizontal"), 0f) || !Mathf.Approximately(Input.GetAxis("Vertical"), 0f) || Input.GetButtonDown("Submit")) && !SocialSystemToggle.AirConsole) || SocialSystemToggle.AirConsole)
        {
            if (!EventSystem.current.alreadySelecting)
            {
                EventSystem.current.SetSelectedGameObject(_lastSelected);
            }
        }

        //Remove controller UI and change options if using mouse
        if (!GameSettings.Controller)
        {
            if (EventSystem.current.currentSelectedGameObject)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }

            if (_controllerPrompt.activeSelf)
            {
                _controllerPrompt.SetActive(false);
            }

            if (_menuPrompt.activeSelf)
            {
                _menuPrompt.SetActive(false);
            }

            if (!_topButtons.activeSelf)
            {
                _topButtons.SetActive(true);
            }
        }
        else if (QuitMenuActive || ScorecardActive)
        {
            _controllerPrompt.SetActive(false);
            _menuPrompt.SetActive(!SocialSystemToggle.AirConsole);
            _topButtons.SetActive(false);
        }
        else
        {
            _controllerPrompt.SetActive(!SocialSystemToggle.AirConsole);
            _menuPrompt.SetActive(false);
            _topButtons.SetActive(false);
        }

		if (SocialSystemToggle.AirConsole)
		{
            if (!ModeSettings.Multiplayer)
            {
                // Solo status lists hole, shot, shots left and score joined by "<br>". It is
                // rebuilt every frame, but ChangeView runs only when the text changed.
                if (AirConsoleString != _holeText.text + "<br>" + _shotText.text + "<br>" + _leftText.text + "<br>" + _scoreText.text)
                {
                    AirConsoleString = _holeText.text + "<br>" + _shotText.text+ "<br>" + _leftText.text + "<br>" + _scoreText.text;
                    AirConsoleSettings.ChangeView();
                }
            }
            else
            {
                if (GameState.Playing)
                {
                    // Multiplayer status leads with the current player's name instead of the
                    // score, and is only refreshed while play is running.
                    if (AirConsoleString != (ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying]?.Name ?? MultiplayerModeSettings.PlayerNames[GameState.MultiPlaying]) + "<br>" + _holeText.text + "<br>" + _shotText.text + "<br>" + _leftText.text)
                    {
                        AirConsoleString = (ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying]?.Name ?? MultiplayerModeSettings.PlayerNames[GameState.MultiPlaying]) + "<br>" + _holeText.text + "<br>" + _shotText.text + "<br>" + _leftText.text;
                        AirConsoleSettings.ChangeView();
                    }
                }
            }
		}
    }

    /// <summary>
    /// Shot count for the current hole is total shots minus shots before the hole. For example 7
    /// and 4 give "Shot: 3". Losses left are 3 minus score, so score 1 shows 2, labelled Shots
    /// below mode 3 and Grows from mode 3 up.
    /// </summary>
    public static void ScoreRecalcUI(int currentShots, int totalBeforeCurrent, int holeNumber, int score)
    {
        _instance._shotText.text = "Shot: " + (currentShots - totalBeforeCurrent);

        _instance._holeText.text = "Hole: " + holeNumber;

        _instance._leftText.text = (ModeSettings.Mode < 3 ? "Shots" : "Grows") + " Until Loss: " + (3 - score);
    }

    /// <summary>
    /// Multiplayer version of ScoreRecalcUI that reads the lists at the current player's index. It
    /// also writes that player's name into the score line.
    /// </summary>
    public static void MultiRecalcUI(List<int> multiShots, List<int> multiShotsBeforeCurrent, int multiPlaying, int holeNumber, int score)
    {
        _instance._shotText.text = "Shot: " + (multiShots[multiPlaying] - multiShotsBeforeCurrent[multiPlaying]);

        _instance._holeText.text = "Hole: " + holeNumber;

        _instance._leftText.text = "Shots Until Loss: " + (3 - score);

        _instance._scoreText.text = ProfileSystem.MultiPlayerProfiles[multiPlaying]?.Name ?? MultiplayerModeSettings.PlayerNames[multiPlaying];
        _instance._scoreText.ForceOneLine().BestFit();

        // The turn pop-up and border fade run only while at least one shot remains, so score 3 (0
        // left) shows neither.
        if (score <= 2)
        {
            _instance.StartCoroutine(_instance.ShowMPPopUp(multiPlaying));
            _instance.StartCoroutine(_instance.ChangeMPColor(multiPlaying));
        }
    }

    public static void HoledUI()
    {
        // Multiplayer keeps the player name in the score line, so hole results do not overwrite
        // it.
        if (ModeSettings.Multiplayer)
        {
            return;
        }

        if (ModeSettings.Mode < 3)
        {
            if (GameState.Score == 0)
            {
                _instance._scoreText.text = "Score: +/-0";
            }
            else if (GameState.Score > 0)
            {
                _instance._scoreText.text = "Score: +" + GameState.Score;
            }
            else
            {
                _instance._scoreText.text = "Score: " + GameState.Score;
            }
        }
        else if (ModeSettings.Mode == 5)
        {
            // Mode 5 scores each hole against par: 4 shots on a par 3 shows "+1", 3 shows "+/-0",
            // 2 shows "-1".
            if (GameState.CurrentShots - GameState.Par == 0)
            {
                _instance._scoreText.text = "Score: +/-0";
            }
            else if (GameState.CurrentShots - GameState.Par > 0)
            {
                _instance._scoreText.text = "Score: +" + (GameState.CurrentShots - GameState.Par);
            }
            else
            {
                _instance._scoreText.text = "Score: " + (GameState.CurrentShots - GameState.Par);
            }
        }
    }

    /// <summary>
    /// Hides the HUD, switches the scorecard to its solo layout, closes any open menus, then shows
    /// the game-over state. The scorecard layout must be set before SoloGameOver fills it.
    /// </summary>
    public static void GameOverUI()
    {
        _instance._gameOverSound.Play();
        _instance._gameUI.SetActive(false);
        _instance._scorecard.Solo();
        HideMenus();
        _instance._scorecard.SoloGameOver();

        if (SocialSystemToggle.AirConsole)
        {
            AirConsoleSettings.ChangeView();
        }
    }

    /// <summary>
    /// Same sequence as GameOverUI but with the end sound and the scorecard's completed-game view.
    /// </summary>
    public static void GameFinishUI()
    {
        _instance._gameEndedSound.Play();
        _instance._gameUI.SetActive(false);
        _instance._scorecard.Solo();
        HideMenus();
        _instance._scorecard.SoloGameEnd();

        if (SocialSystemToggle.AirConsole)
        {
            AirConsoleSettings.ChangeView();
        }
    }

    public static void MultiFinishUI()
    {
        _instance._gameEndedSound.Play();
        _instance._gameUI.SetActive(false);
        _instance._scorecard.Multi();
        HideMenus();
        _instance._scorecard.MultiGameEnd();

        // On AirConsole, control passes to the first profile slot not marked deleted, scanning
        // PlayerCount + 2 slots. For example, with PlayerCount 2 and slots 0 and 1 deleted,
        // MultiPlaying becomes 2. If every slot is deleted the counter reaches PlayerCount + 2 and
        // the game returns to the menu.
        if (SocialSystemToggle.AirConsole)
        {
            GameState.MultiPlaying = 0;
            for(int i=0; i<MultiplayerModeSettings.PlayerCount + 2; i++)
            {
                if(ProfileSystem.MultiPlayerProfiles[i].Deleted)
                {
                    GameState.MultiPlaying++;
                }
                else
                {
                    break;
                }
            }
            if(GameState.MultiPlaying == MultiplayerModeSettings.PlayerCount + 2)
            {
                _instance.QuitToMenu();
            }
            AirConsoleSettings.ChangeView();
        }
    }

    //Toggles between different camera zooms
    public void ToggleZoom()
    {
        CameraSet.CameraZoom();
    }

    public void ToggleScorecard()
    {
        _scorecard.ToggleScorecard();
    }

    /// <summary>
    /// LoadScene is requested first, but the current scene and GameState stay readable for the rest
    /// of this call. The ad rules below can therefore still inspect the finished round.
    /// </summary>
    public void QuitToMenu()
    {
        SceneManager.LoadScene("Menu");

        if (SocialSystemToggle.AirConsole)
        {
            // Each mode has its own threshold for showing an AirConsole ad. Most require play to
            // have stopped past hole 12. Mode 1 needs hole 9 and mode 5 hole 18. Mode 2 counts
            // recorded hole scores instead. Mode 6 multiplies holes by PlayerCount + 1, so hole 5
            // with PlayerCount 2 gives 15 and shows an ad.
            switch (ModeSettings.Mode)
            {
                case 0:
                    if (GameState.HoleNumber > 12 && !GameState.Playing)
                    {
                        AirConsole.instance.ShowAd();
                    }
                    break;
                case 1:
                    if (GameState.HoleNumber == 9 && !GameState.Playing)
                    {
                        AirConsole.instance.ShowAd();
                    }
                    break;
                case 2:
                    if (GameState.HoleScores.Count > 12)
                    {
                        AirConsole.instance.ShowAd();
                    }
                    break;
                case 3:
                    if (GameState.HoleNumber > 12 && !GameState.Playing)
                    {
                        AirConsole.instance.ShowAd();
                    }
                    break;
                case 4:
                    if (GameState.HoleNumber > 12 && !GameState.Playing)
                    {
                        AirConsole.instance.ShowAd();
                    }
                    break;
                case 5:
                    if (GameState.HoleNumber == 18 && !GameState.Playing)
                    {
                        AirConsole.instance.ShowAd();
                    }
                    break;
                case 6:
                    if (GameState.HoleNumber * (MultiplayerModeSettings.PlayerCount + 1) > 12 && !GameState.Playing)
                    {
                        AirConsole.instance.ShowAd();
                    }
                    break;
            }
            
            
        }
    }

    /// <summary>
    /// Code throughout this class treats the AwardPopUp clip as rising from 0 to 1, holding from 1
    /// to 3 and falling from 3 to 4. A repeat during the hold restarts the hold at 1. A repeat
    /// while falling mirrors into the rise, so 3.7 becomes 0.3 and the pop-up grows back from where
    /// it was.
    /// </summary>
    IEnumerator ShowMPPopUp(int id)
    {
        if (_mpPopUpAnim["AwardPopUp"].time > 0)
        {
            if (_mpPopUpAnim["AwardPopUp"].time > 1 && _mpPopUpAnim["AwardPopUp"].time < 3)
            {
                _mpPopUpAnim["AwardPopUp"].time = 1;
            }
            else if (_mpPopUpAnim["AwardPopUp"].time > 3)
            {
                _mpPopUpAnim["AwardPopUp"].time = 4 - _mpPopUpAnim["AwardPopUp"].time;
            }
        }
        else
        {
            _mpPopUpAnim["AwardPopUp"].time = 0;
        }

        if (GameState.Playing)
        {
            // The background takes the colour of the player whose turn is current, not of id. The
            // text turns white on backgrounds with grayscale at most 0.6 and black on lighter
            // ones.
            _mpPopBackground.color = _multiColours[GameState.MultiPlaying];
            _mpPopText.color = _mpPopBackground.color.grayscale <= .6 ? Color.white : Color.black;
            _mpPopText.text = (ProfileSystem.MultiPlayerProfiles[id]?.Name ?? MultiplayerModeSettings.PlayerNames[id]) + "'s turn";

            _mpPopUpAnim.Play("AwardPopUp");
        }

        yield return null;
    }

    /// <summary>
    /// A black border snaps straight to the player's colour and waits one frame. The border then
    /// fades from its current colour over about one second, because Lerp stops at full blend once
    /// the timer passes 1. The loop ends as soon as the turn moves to another player.
    /// </summary>
    IEnumerator ChangeMPColor(int id)
    {
        if (_multiBorder.color == Color.black)
        {
            _multiBorder.color = _multiColours[id];

            yield return null;
        }

        Color startColor = _multiBorder.color;
        _colorTimer = 0;

        while (GameState.MultiPlaying == id)
        {
            _colorTimer += Time.smoothDeltaTime;
            _multiBorder.color = Color.Lerp(startColor, _multiColours[id], _colorTimer);

            yield return new WaitForEndOfFrame();
        }
    }

    public static void DisplayRandom()
    {
        _instance.StartCoroutine(_instance.ShowModPopUp());
    }

    /// <summary>
    /// The first call only fills the empty text without animating. Later calls play the clip and
    /// swap the name half a second in, so the old name shows at the start of the clip and the new
    /// one from then on.
    /// </summary>
    IEnumerator ShowModPopUp()
    {
        if (GameState.Playing)
        {
            if (_modPopText.text.Length == 0)
            {
                ChangeRandomModText();
            }
            else
            {
                _modPopUpAnim.Play("ModPopUp");
                
                Invoke(nameof(ChangeRandomModText), .5f);
            }
        }

        yield return null;
    }

    /// <summary>
    /// An empty modifier name is shown as "Default" so the pop-up is never blank. This also keeps
    /// the text non-empty, so later pop-ups animate.
    /// </summary>
    void ChangeRandomModText()
    {
        _modPopText.text = ModeSettings.GetHoleModifierName();
        if (_modPopText.text.Length == 0)
        {
            _modPopText.text = "Default";
        }
    }

    public static void StuckPopUp()
    {
        _instance.StartCoroutine(_instance.ShowStuckPopUp());
    }

    /// <summary>
    /// Uses the same rewind rules as ShowMPPopUp, on the stuck pop-up's clip, and plays only while
    /// the game is running.
    /// </summary>
    IEnumerator ShowStuckPopUp()
    {
        if (_stuckPopUpAnim["AwardPopUp"].time > 0)
        {
            if (_stuckPopUpAnim["AwardPopUp"].time > 1 && _stuckPopUpAnim["AwardPopUp"].time < 3)
            {
                _stuckPopUpAnim["AwardPopUp"].time = 1;
            }
            else if (_stuckPopUpAnim["AwardPopUp"].time > 3)
            {
                _stuckPopUpAnim["AwardPopUp"].time = 4 - _stuckPopUpAnim["AwardPopUp"].time;
            }
        }
        else
        {
            _stuckPopUpAnim["AwardPopUp"].time = 0;
        }

        if (GameState.Playing)
        {
            _stuckPopUpAnim.Play("AwardPopUp");
        }

        yield return null;
    }

    /// <summary>
    /// Shows a newly granted award. Unlike the other pop-ups it also plays once play has stopped,
    /// since awards are granted as a round ends.
    /// </summary>
    public static void AwardPopUp(string name, string description, Sprite image)
    {
        _instance._achievementName.text = name;
        _instance._achievementDescription.text = description;
        _instance._achievementImage.sprite = image;
        _instance.StartCoroutine(_instance.ShowAwardPopUp());
    }

    /// <summary>
    /// Unlike the other pop-ups it activates its object first. It uses the same rewind rules on the
    /// clip before playing.
    /// </summary>
    IEnumerator ShowAwardPopUp()
    {
        _achievementPopUp.SetActive(true);

        if (_popUp["AwardPopUp"].time > 0)
        {
            if (_popUp["AwardPopUp"].time > 1 && _popUp["AwardPopUp"].time < 3)
            {
                _popUp["AwardPopUp"].time = 1;
            }
            else if (_popUp["AwardPopUp"].time > 3)
            {
                _popUp["AwardPopUp"].time = 4 - _popUp["AwardPopUp"].time;
            }
        }
        else
        {
            _popUp["AwardPopUp"].time = 0;
        }

        _popUp.Play("AwardPopUp");

        yield return null;
    }

    /// <summary>
    /// Jumps the clip to its falling part. During the rise, time t mirrors to 4 - t, so 0.4 becomes
    /// 3.6 and the pop-up shrinks from its current size. During the hold it jumps to 3. Anything
    /// later jumps to 4, the end.
    /// </summary>
    public void EndPopUp(Animation endPopUp)
    {
        if (endPopUp["AwardPopUp"].time <= 1)
        {
            endPopUp["AwardPopUp"].time = 4 - endPopUp["AwardPopUp"].time;
        }
        else if (endPopUp["AwardPopUp"].time > 1 && endPopUp["AwardPopUp"].time < 3)
        {
            endPopUp["AwardPopUp"].time = 3;
        }
        else
        {
            endPopUp["AwardPopUp"].time = 4;
        }
    }

    /// <summary>
    /// ControllerType 0 shows the 360 prompts, 1 the PS4 prompts and 2 the One prompts. Any other
    /// value hides all three sets.
    /// </summary>
    public void SetPromptType()
    {
        foreach (var prompt in _xbox360Prompts)
        {
            prompt.SetActive(GameSettings.ControllerType == 0);
        }

        foreach (var prompt in _ps4Prompts)
        {
            prompt.SetActive(GameSettings.ControllerType == 1);
        }

        foreach (var prompt in _xboxOnePrompts)
        {
            prompt.SetActive(GameSettings.ControllerType == 2);
        }
    }

    /// <summary>
    /// Closes the scorecard first so only one menu is open, then shows the pause menu. Clearing the
    /// selection before setting it makes the new focus take effect even if that object was already
    /// selected.
    /// </summary>
    public static void ShowPause()
    {
        if (!QuitMenuActive)
        {
            HideScorecard();
            _instance._quitMenu.SetActive(true);
            _instance._quitButton.SetActive(false);
            _instance._scorecard.ShowMenuSelectPrompt();
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(_instance._quitSelected);
        }
    }

    /// <summary>
    /// Opens the scorecard only if closed and focuses its middle widget; the selection is cleared
    /// first for the same reason as in ShowPause.
    /// </summary>
    public static void ShowScorecard()
    {
        if (!ScorecardActive)
        {
            _instance.ToggleScorecard();
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(_instance._scorecard.MidSelected);
        }
    }

    public static void ActivateUI(bool active)
    {
        _instance._zoomButton.SetActive(active);
        _instance._zoomPrompt.SetActive(active);
        _instance._zoomPromptText.SetActive(active);
        _instance._scorecardButton.SetActive(active);
        _instance._scorecardPrompt.SetActive(active);
        _instance._scorecardPromptText.SetActive(active);
    }

    /// <summary>
    /// Closes one layer per call: an open settings panel goes first and focus returns to its
    /// button, otherwise the pause menu itself closes and the quit button returns.
    /// </summary>
    public static void HideMenu()
    {
        if (QuitMenuActive)
        {
            if (_instance._settingsMenu.activeSelf)
            {
                _instance._settingsMenu.SetActive(false);
                EventSystem.current.SetSelectedGameObject(null);
                EventSystem.current.SetSelectedGameObject(_instance._settingsButton);
            }
            else
            {
                _instance._quitMenu.SetActive(false);
                _instance._quitButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only hides during play, so the scorecard shown at game over or game end stays up.
    /// </summary>
    public static void HideScorecard()
    {
        if (ScorecardActive && GameState.Playing)
        {
            _instance._scorecard.Hide();
        }
    }

    /// <summary>
    /// HideMenu closes one layer per call, so two calls shut both the settings panel and the pause
    /// menu when both are open.
    /// </summary>
    public static void HideMenus()
    {
        HideMenu();
        HideMenu();
        HideScorecard();
    }

    public static void SetScoreText(string text)
    {
        _instance._scoreText.text = text;
    }

    /// <summary>
    /// Selection and direction memory shared by Update, ChangeSelected and OnMessage. _inputChange
    /// marks that a new direction was recorded and is consumed on the next Update.
    /// </summary>
    GameObject _lastSelected;
    string _lastInput;
    string _lastDifferentInput;
    bool _inputChange = false;
    /// <summary>
    /// Acts only after a directional input, and only when the current selection is inactive or not
    /// interactable. It then walks along the pressed direction's navigation links, recursing until
    /// a usable widget is selected. The selected object must carry a Selectable.
    /// </summary>
    void ChangeSelected(GameObject startingObj = null)
    {
        if (!startingObj)
        {
            startingObj = EventSystem.current.currentSelectedGameObject;
        }

        if (_inputChange)
        {
            if (!EventSystem.current.currentSelectedGameObject.activeInHierarchy || (EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>() && !EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().interactable))
            {
                Navigation navigation = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().navigation;
                switch (_lastInput)
                {
                    case "up":
                        // Walking continues through unusable neighbours in the same direction.
                        // With no link that way, it turns to the opposite link and switches
                        // direction. If that fails, it tries the opposite link of the widget where
                        // the walk began.
                        if (navigation.selectOnUp || navigation.selectOnDown)
                        {
                            if (navigation.selectOnUp && navigation.selectOnUp.gameObject.activeInHierarchy && navigation.selectOnUp.interactable)
                            {
                                EventSystem.current.SetSelectedGameObject(navigation.selectOnUp.gameObject);
                            }
                            else if (navigation.selectOnUp)
                            {
                                EventSystem.current.SetSelectedGameObject(navigation.selectOnUp.gameObject);
                                ChangeSelected(startingObj);
                            }
                            else if (navigation.selectOnDown && navigation.selectOnDown.gameObject.activeInHierarchy && navigation.selectOnDown.interactable)
                            {
                                EventSystem.current.SetSelectedGameObject(navigation.selectOnDown.gameObject);
                                _lastInput = "down";
                                ChangeSelected(startingObj);
                            }
                            else
                            {
                                if (startingObj.GetComponent<Selectable>().navigation.selectOnDown)
                                {
                                    if (startingObj.GetComponent<Selectable>().navigation.selectOnDown.gameObject.activeInHierarchy)
                                    {
                                        if (startingObj.GetComponent<Selectable>().navigation.selectOnDown.interactable)
                                        {
                                            EventSystem.current.SetSelectedGameObject(startingObj.GetComponent<Selectable>().navigation.selectOnDown.gameObject);
                                            _lastInput = "down";
                                            ChangeSelected(startingObj);
                                            break;
                                        }
                                    }
                                }
                                // As a last resort it retries with the direction saved from the
                                // other axis. That saved value is cleared, so a second failure
                                // reaches the switch with an empty direction, matches no case and
                                // stops.
                                _lastInput = _lastDifferentInput;
                                _lastDifferentInput = string.Empty;
                                ChangeSelected(startingObj);
                            }
                        }
                        break;
                    // Mirror of the "up" case with up and down swapped.
                    case "down":
                        if (navigation.selectOnUp || navigation.selectOnDown)
                        {
                            if (navigation.selectOnDown && navigation.selectOnDown.gameObject.activeInHierarchy && navigation.selectOnDown.interactable)
                            {
                                EventSystem.current.SetSelectedGameObject(navigation.selectOnDown.gameObject);
                            }
                            else if (navigation.selectOnDown)
                            {
                                EventSystem.current.SetSelectedGameObject(navigation.selectOnDown.gameObject);
                                ChangeSelected(startingObj);
                            }
                            else if (navigation.selectOnUp && navigation.selectOnUp.gameObject.activeInHierarchy && navigation.selectOnUp.interactable)
                            {
                                EventSystem.current.SetSelectedGameObject(navigation.selectOnUp.gameObject);
                                _lastInput = "up";
                                ChangeSelected(startingObj);
                            }
                            else
                            {
                                if (startingObj.GetComponent<Selectable>().navigation.selectOnUp)
                                {
                                    if (startingObj.GetComponent<Selectable>().navigation.selectOnUp.gameObject.activeInHierarchy)
                                    {
                                        if (startingObj.GetComponent<Selectable>().navigation.selectOnUp.interactable)
                                        {
                                            EventSystem.current.SetSelectedGameObject(startingObj.GetComponent<Selectable>().navigation.selectOnUp.gameObject);
                                            _lastInput = "up";
                                            ChangeSelected(startingObj);
                                            break;
                                        }
                                    }
                                }
                                _lastInput = _lastDifferentInput;
                                _lastDifferentInput = string.Empty;
                                ChangeSelected(startingObj);
                            }
                        }
                        break;
                    // Same walk as the vertical cases, along left and right links.
                    case "left":
                        if (navigation.selectOnLeft || navigation.selectOnRight)
                        {
                            if (navigation.selectOnLeft && navigation.selectOnLeft.gameObject.activeInHierarchy && navigation.selectOnLeft.interactable)
                            {
                                EventSystem.current.SetSelectedGameObject(navigation.selectOnLeft.gameObject);
                            }
                            else if (navigation.selectOnLeft)
                            {
                                EventSystem.current.SetSelectedGameObject(navigation.selectOnLeft.gameObject);
                                ChangeSelected(startingObj);
                            }
                            else if (navigation.selectOnRight && navigation.selectOnRight.gameObject.activeInHierarchy && navigation.selectOnRight.interactable)
                            {
                                EventSystem.current.SetSelectedGameObject(navigation.selectOnRight.gameObject);
                                _lastInput = "right";
                                ChangeSelected(startingObj);
                            }
                            else
                            {
                                if (startingObj.GetComponent<Selectable>().navigation.selectOnRight)
                                {
                                    if (startingObj.GetComponent<Selectable>().navigation.selectOnRight.gameObject.activeInHierarchy)
                                    {
                                        if (startingObj.GetComponent<Selectable>().navigation.selectOnRight.interactable)
                                        {
                                            EventSystem.current.SetSelectedGameObject(startingObj.GetComponent<Selectable>().navigation.selectOnRight.gameObject);
                                            _lastInput = "right";
                                            ChangeSelected(startingObj);
                                            break;
                                        }
                                    }
                                }
                                _lastInput = _lastDifferentInput;
                                _lastDifferentInput = string.Empty;
                                ChangeSelected(startingObj);
                            }
                        }
                        break;
                    // Mirror of the "left" case with left and right swapped.
                    case "right":
                        if (navigation.selectOnLeft || navigation.selectOnRight)
                        {
                            if (navigation.selectOnRight && navigation.selectOnRight.gameObject.activeInHierarchy && navigation.selectOnRight.interactable)
                            {
                                EventSystem.current.SetSelectedGameObject(navigation.selectOnRight.gameObject);
                            }
                            else if (navigation.selectOnRight)
                            {
                                EventSystem.current.SetSelectedGameObject(navigation.selectOnRight.gameObject);
                                ChangeSelected(startingObj);
                            }
                            else if (navigation.selectOnLeft && navigation.selectOnLeft.gameObject.activeInHierarchy && navigation.selectOnLeft.interactable)
                            {
                                EventSystem.current.SetSelectedGameObject(navigation.selectOnLeft.gameObject);
                                _lastInput = "left";
                                ChangeSelected(startingObj);
                            }
                            else
                            {
                                if (startingObj.GetComponent<Selectable>().navigation.selectOnLeft)
                                {
                                    if (startingObj.GetComponent<Selectable>().navigation.selectOnLeft.gameObject.activeInHierarchy)
                                    {
                                        if (startingObj.GetComponent<Selectable>().navigation.selectOnLeft.interactable)
                                        {
                                            EventSystem.current.SetSelectedGameObject(startingObj.GetComponent<Selectable>().navigation.selectOnLeft.gameObject);
                                            _lastInput = "left";
                                            ChangeSelected(startingObj);
                                            break;
                                        }
                                    }
                                }
                                _lastInput = _lastDifferentInput;
                                _lastDifferentInput = string.Empty;
                                ChangeSelected(startingObj);
                            }
                        }
                        break;
                }
            }
        }
    }

	/// <summary>
	/// Input from any phone other than the one whose profile is active (the solo profile, or the
	/// player whose turn it is) is ignored. Nothing happens unless something is already selected.
	/// </summary>
	void OnMessage(int deviceId, Newtonsoft.Json.Linq.JToken data)
    {
        if((ModeSettings.Multiplayer == false && deviceId == ProfileSystem.SinglePlayerProfile?.ProfileNumber) || (ModeSettings.Multiplayer == true && deviceId == ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying]?.ProfileNumber))
		{
			if (EventSystem.current.currentSelectedGameObject)
			{
                Navigation navigation = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().navigation;
                if (data["dpad-left"] != null)
                {
                    if ((bool)data["dpad-left"]["pressed"])
                    {
                        // D-pad moves follow the navigation link directly, even to an unusable
                        // widget. Setting _inputChange lets the next Update's ChangeSelected walk
                        // past it. Left and right first nudge an ArrowSelectHighlight control, as
                        // the stick does in Update.
                        switch ((string)data["dpad-left"]["message"]["direction"])
                        {
                            case "up":
                                if (navigation.selectOnUp)
                                {
                                    if (_lastInput != "up" && _lastInput != "down")
                                    {
                                        _lastDifferentInput = _lastInput;
                                    }
                                    EventSystem.current.SetSelectedGameObject(navigation.selectOnUp.gameObject);
                                    _lastInput = "up";
                                    _inputChange = true;
                                }
                                break;
                            case "down":
                                if (navigation.selectOnDown)
                                {
                                    if (_lastInput != "up" && _lastInput != "down")
                                    {
                                        _lastDifferentInput = _lastInput;
                                    }
                                    EventSystem.current.SetSelectedGameObject(navigation.selectOnDown.gameObject);
                                    _lastInput = "down";
                                    _inputChange = true;
                                }
                                break;
                            case "left":
                                if (EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>())
                                {
                                    EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>().OnMove(true);
                                }

                                if (navigation.selectOnLeft)
                                {
                                    if (_lastInput != "left" && _lastInput != "right")
                                    {
                                        _lastDifferentInput = _lastInput;
                                    }
                                    EventSystem.current.SetSelectedGameObject(navigation.selectOnLeft.gameObject);
                                    _lastInput = "left";
                                    _inputChange = true;
                                }
                                break;
                            case "right":
                                if (EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>())
                                {
                                    EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>().OnMove(false);
                                }

                                if (navigation.selectOnRight)
                                {
                                    if (_lastInput != "left" && _lastInput != "right")
                                    {
                                        _lastDifferentInput = _lastInput;
                                    }
                                    EventSystem.current.SetSelectedGameObject(navigation.selectOnRight.gameObject);
                                    _lastInput = "right";
                                    _inputChange = true;
                                }
                                break;
                        }
                    }
                }
                else if(data["Select"] != null)
                {
                    // Select clicks only plain buttons. Widgets with ArrowSelectHighlight are
                    // changed with left and right instead. The phone view is refreshed after the
                    // click.
                    if (EventSystem.current.currentSelectedGameObject.GetComponent<Button>() && !EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>())
                    {
                        EventSystem.current.currentSelectedGameObject.GetComponent<Button>().onClick.Invoke();
                        AirConsoleSettings.ChangeView();
                    }
                }
                else if(data["Back"] != null)
                {
                    if (QuitMenuActive)
                    {
                        HideMenu();
                        AirConsoleSettings.ChangeView();
                    }
                }
                else if(data["Close"] != null)
                {
                    ToggleScorecard();
                    AirConsoleSettings.ChangeView();
                }
                else if(data["Again"] != null)
                {
                    // Again restarts when playing solo or when more than one phone is registered;
                    // a multiplayer session with a single phone goes back to the menu instead.
                    if (!ModeSettings.Multiplayer || AirConsoleSettings.PlayerDeviceIDs.Count > 1)
                    {
                        _scorecard.Restart();
                    }
                    else
                    {
                        QuitToMenu();
                    }
                }
                else if(data["Menu"] != null)
                {
                    QuitToMenu();
                }
			}
		}
    }
}
