/*
 * Drives keyboard, gamepad and AirConsole navigation across the scene's menus. Awake caches each
 * menu component in static fields, and Start wires AirConsole messages and puts the menus into
 * their starting state. Update restores lost focus, guards input fields, tracks the last stick
 * direction and fades the menus in expo mode. Stick input in Update and d-pad messages in
 * OnMessage both record a direction in _lastInput and raise _inputChange. On the next Update,
 * ChangeSelected reads that flag before it is cleared and walks the navigation links away from any
 * inactive or non-interactable selection. The two fade coroutines share the idle timestamp, and
 * the _fadeOut and _fadeIn flags keep each to a single running copy.
 */
using System.Collections;
using NDream.AirConsole;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GeneralMenuProperties : MonoBehaviour
{
    /// <summary>
    /// _canvasAlpha fades the menus and carries the GraphicRaycaster that Start switches off in
    /// AirConsole mode; _titleAlpha is always set to 1 minus its alpha, so the title grows visible
    /// as the menus fade.
    /// </summary>
    [SerializeField] private CanvasGroup _canvasAlpha, _titleAlpha;

    /// <summary>
    /// Last selection the EventSystem reported in Update, after any correction by ChangeSelected;
    /// it is reselected whenever navigation input arrives.
    /// </summary>
    private GameObject _lastSelected;
    /// <summary>
    /// Expo-mode idle tracking: the last mouse position and the realtime second of the last mouse
    /// move, key press or stick push; 30 idle seconds start the fade-out.
    /// </summary>
    private Vector2 _lastMouse;
    private float _lastMouseMove;
    /// <summary>
    /// _fadeOut and _fadeIn keep Update from starting a second copy of a running fade coroutine;
    /// _inInput marks that an input field has been focused since _inputTime.
    /// </summary>
    private bool _fadeOut, _fadeIn, _inInput;
    /// <summary>
    /// Realtime when the current input field was first focused; stick navigation out of the field
    /// is ignored for the first half second after it.
    /// </summary>
    private float _inputTime;
    /// <summary>
    /// Hold the direction strings up, down, left or right. _lastDifferentInput keeps the most
    /// recent direction on the other axis, so up then left leaves left and up, and ChangeSelected
    /// falls back to it when the current axis has no usable target.
    /// </summary>
    private string _lastInput, _lastDifferentInput;
    /// <summary>
    /// Raised when a direction is recorded and read by ChangeSelected at the start of the next
    /// Update, just before Update clears it; while it is false a blocked selection is left alone.
    /// </summary>
    private bool _inputChange;

    public static GameObject ModBackPanel, ModBackButton;
    /// <summary>
    /// Filled in Awake; static so that ResetSettings and other classes can reach each menu without
    /// a reference to this component.
    /// </summary>
    public static MainMenu MainMenu;
    public static SingleModeMenu SingleModeMenu;
    public static MultiModeMenu MultiModeMenu;
    public static ModifierMenu ModifierMenu;
    public static HelpMenu HelpMenu;
    public static CreditsMenu CreditsMenu;
    public static ProfileSelectMenu ProfileSelectMenu;
    public static ProfileMenu ProfileMenu;
    public static SettingsMenu SettingsMenu;
    public static MoreInfoMenu MoreInfoMenu;
    public static MenuButtonPrompts ButtonPrompts;

    /// <summary>
    /// Runs before any Start in the scene, so these lookups are ready for Start and ResetSettings.
    /// FindObjectOfType searches only active objects and returns null when none matches, so a menu
    /// whose object starts inactive is left null here.
    /// </summary>
    private void Awake()
    {
        MainMenu = FindObjectOfType<MainMenu>();
        SingleModeMenu = FindObjectOfType<SingleModeMenu>();
        MultiModeMenu = FindObjectOfType<MultiModeMenu>();
        ModifierMenu = FindObjectOfType<ModifierMenu>();
        HelpMenu = FindObjectOfType<HelpMenu>();
        CreditsMenu = FindObjectOfType<CreditsMenu>();
        ProfileSelectMenu = FindObjectOfType<ProfileSelectMenu>();
        ProfileMenu = FindObjectOfType<ProfileMenu>();
        SettingsMenu = FindObjectOfType<SettingsMenu>();
        MoreInfoMenu = FindObjectOfType<MoreInfoMenu>();
        ButtonPrompts = FindObjectOfType<MenuButtonPrompts>();
    }

    /// <summary>
    /// Uses the static menu references filled in Awake, which Unity runs first for the same object.
    /// In AirConsole mode, pointer raycasts and built-in navigation are switched off so that
    /// selection is driven by this class. Pass-and-play then needs the plugin to be ready and at
    /// least two controller device ids.
    /// </summary>
    private void Start()
    {
        // If the AirConsole singleton is instantiated
        if (SocialSystemToggle.AirConsole)
        {
            // Subscribe to AirConsole messages
            AirConsole.instance.onMessage += OnMessage;

            // Button toggle
            MainMenu.PassAndPlayButton.interactable = AirConsole.instance.IsAirConsoleUnityPluginReady() &&
                                                      AirConsole.instance.GetControllerDeviceIds().Count > 1;

            // Set raycaster active state based on if we are in single-player/dual-device mode
            _canvasAlpha.gameObject.GetComponent<GraphicRaycaster>().enabled = false;

            // The event system should not send any Unity navigation events
            EventSystem.current.sendNavigationEvents = false;
        }

        // Changes all settings from previous playthroughs back to default values
        ResetSettings();

        // Sets the default help menu tips
        HelpMenu.ChangeHelpPage(1);

        // Sets the default initial modifier tool-tip
        ModifierMenu.HoverModHelp(0);

        // The exit button starts hidden, and prompt type 0 is passed to SettingsMenu as the
        // starting prompt style.
        MainMenu.ExitButton.SetActive(false);
        SettingsMenu.ChangePromptType(0);
    }

    /// <summary>
    /// This class subscribes only in Start, so re-enabling the object later does not resubscribe to
    /// messages.
    /// </summary>
    private void OnDisable()
    {
        // If AirConsole still exists on this client...
        if (SocialSystemToggle.AirConsole && AirConsole.instance)
            // Unsubscribe to AirConsole messages
            AirConsole.instance.onMessage -= OnMessage;
    }

    private void Update()
    {
        // ChangeSelected runs before _inputChange is cleared below, so it sees a flag raised by
        // the previous Update's direction tracking or by OnMessage since then.
        if (EventSystem.current.currentSelectedGameObject)
        {
            ChangeSelected();

            // Recorded after ChangeSelected so the remembered object is the one the walk settled
            // on.
            _lastSelected = EventSystem.current.currentSelectedGameObject;
        }

        // Cleared every frame so that one recorded direction allows one ChangeSelected pass.
        _inputChange = false;

        // If controller input
        if (((!Mathf.Approximately(Input.GetAxis("Horizontal"), 0)) ||
             (!Mathf.Approximately(Input.GetAxis("Vertical"), 0)) ||
             Input.GetButtonDown("Submit")) && !SocialSystemToggle.AirConsole || SocialSystemToggle.AirConsole)
            if (!EventSystem.current.alreadySelecting)
            {
                // The condition above is true every frame in AirConsole mode, and otherwise only
                // while a stick axis is off zero or Submit is pressed. Reselecting _lastSelected
                // brings focus back after it was lost, and alreadySelecting is checked because the
                // EventSystem refuses a new selection while one is in progress.
                EventSystem.current.SetSelectedGameObject(_lastSelected);

                // Default to the first button if not on the main menu
                if (!SocialSystemToggle.AirConsole && MainMenu.BaseObject.activeSelf &&
                    !_lastSelected.transform.IsChildOf(MainMenu.transform))
                {
                    // If the main menu is showing but the remembered selection is not under it,
                    // focus goes to the main menu's default button instead, and that button
                    // becomes the remembered one.
                    EventSystem.current.SetSelectedGameObject(GeneralMenuProperties.MainMenu.MainMenuSelected);
                    _lastSelected = EventSystem.current.currentSelectedGameObject;
                }
            }

        // Keyboard and gamepad handling only; AirConsole input arrives through OnMessage instead.
        if (!SocialSystemToggle.AirConsole && EventSystem.current.currentSelectedGameObject)
        {
            // If an input field is selected, make sure that we do not navigate away on accident
            if (EventSystem.current.currentSelectedGameObject.GetComponent<InputField>())
            {
                // Record when the field was first focused; the flag is cleared when the field is
                // left this way or anything else is selected.
                if (!_inInput)
                {
                    // The time is taken once per focus, not every frame, so the half-second grace
                    // below counts from when the field was entered.
                    _inInput = true;
                    _inputTime = Time.realtimeSinceStartup;
                }

                // Each branch lets the stick leave the field only when a neighbour exists in that
                // direction, the push reaches 0.6 and more than 0.5 s have passed. Left and right
                // also need the horizontal axis to dominate, and the vertical branches are reached
                // only when it does not. For example, Horizontal -0.7 with Vertical 0.3 takes the
                // left branch, while -0.5 with -0.9 takes the down branch.
                var inputNav = EventSystem.current.currentSelectedGameObject.GetComponent<InputField>().navigation;

                if (Input.GetAxis("Horizontal") <= -.6f &&
                    Mathf.Abs(Input.GetAxis("Horizontal")) > Mathf.Abs(Input.GetAxis("Vertical")))
                {
                    if (inputNav.selectOnLeft && Time.realtimeSinceStartup - _inputTime > .5f)
                    {
                        // Ends text editing on the field; clearing _inInput makes the next focus
                        // record a fresh time.
                        EventSystem.current.currentSelectedGameObject.GetComponent<InputField>().DeactivateInputField();
                        _inInput = false;
                    }
                }
                else if (Input.GetAxis("Horizontal") >= .6f &&
                         Mathf.Abs(Input.GetAxis("Horizontal")) > Mathf.Abs(Input.GetAxis("Vertical")))
                {
                    if (inputNav.selectOnRight && Time.realtimeSinceStartup - _inputTime > .5f)
                    {
                        EventSystem.current.currentSelectedGameObject.GetComponent<InputField>().DeactivateInputField();
                        _inInput = false;
                    }
                }
                else if (Input.GetAxis("Vertical") <= -.6f)
                {
                    if (inputNav.selectOnDown && Time.realtimeSinceStartup - _inputTime > .5f)
                    {
                        EventSystem.current.currentSelectedGameObject.GetComponent<InputField>().DeactivateInputField();
                        _inInput = false;
                    }
                }
                else if (Input.GetAxis("Vertical") >= .6f)
                {
                    if (inputNav.selectOnUp && Time.realtimeSinceStartup - _inputTime > .5f)
                    {
                        EventSystem.current.currentSelectedGameObject.GetComponent<InputField>().DeactivateInputField();
                        _inInput = false;
                    }
                }
            }
            else
            {
                // Selecting anything other than an input field also clears the flag, so returning
                // to a field restarts the grace period.
                _inInput = false;
            }

            // If the currently selected object is an arrow-toggle (like the Profile Select menu button highlighter), highlight accordingly
            if (EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>())
            {
                // Runs on every frame the stick is held past 0.6, with true for left and false for
                // right, the same arguments OnMessage passes for d-pad left and right.
                if (Input.GetAxis("Horizontal") <= -.6f &&
                    Mathf.Abs(Input.GetAxis("Horizontal")) > Mathf.Abs(Input.GetAxis("Vertical")))
                    EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>().OnMove(true);
                else if (Input.GetAxis("Horizontal") >= .6f &&
                         Mathf.Abs(Input.GetAxis("Horizontal")) > Mathf.Abs(Input.GetAxis("Vertical")))
                    EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>().OnMove(false);
            }

            // Calculate our last direction of input
            if (Input.GetAxis("Horizontal") <= -.6f &&
                Mathf.Abs(Input.GetAxis("Horizontal")) > Mathf.Abs(Input.GetAxis("Vertical")))
            {
                // Uses the same 0.6 threshold and axis priority as the input-field checks. The
                // previous direction is copied into _lastDifferentInput only when it was on the
                // other axis, so up, then right, then left leaves _lastInput as left and
                // _lastDifferentInput as up.
                if (_lastInput != "left" && _lastInput != "right")
                    _lastDifferentInput = _lastInput;

                _lastInput = "left";
                // Raised on every frame the stick is held, not only the first, so ChangeSelected
                // may act for as long as the push lasts.
                _inputChange = true;
            }
            else if (Input.GetAxis("Horizontal") >= .6f &&
                     Mathf.Abs(Input.GetAxis("Horizontal")) > Mathf.Abs(Input.GetAxis("Vertical")))
            {
                if (_lastInput != "left" && _lastInput != "right")
                    _lastDifferentInput = _lastInput;

                _lastInput = "right";
                _inputChange = true;
            }
            else if (Input.GetAxis("Vertical") <= -.6f)
            {
                if (_lastInput != "up" && _lastInput != "down")
                    _lastDifferentInput = _lastInput;

                _lastInput = "down";
                _inputChange = true;
            }
            else if (Input.GetAxis("Vertical") >= .6f)
            {
                if (_lastInput != "up" && _lastInput != "down")
                    _lastDifferentInput = _lastInput;

                _lastInput = "up";
                _inputChange = true;
            }
        }

        // If we are not using a controller, or...
        // If the option for using buttons is disabled...
        if (!GameSettings.Controller || SocialSystemToggle.AirConsole)
        {
            // Turn off the button prompts
            if (ButtonPrompts.BaseObject.activeSelf)
                ButtonPrompts.BaseObject.SetActive(false);
        }
        // If the option for using buttons is enabled...
        else if (!ButtonPrompts.BaseObject.activeSelf)
        {
            // Prompts follow GameSettings.Controller outside AirConsole, and activeSelf is checked
            // so SetActive is called only when the state actually changes.
            ButtonPrompts.BaseObject.SetActive(true);
        }

        // Determines when the menus fade due to mouse inactivity
        if (SocialSystemToggle.ExpoMode)
        {
            // In expo mode, mouse movement, any key press or a stick push beyond 0.2 counts as
            // activity and restamps _lastMouseMove.
            if (_lastMouse != (Vector2)Input.mousePosition)
            {
                _lastMouse = Input.mousePosition;
                _lastMouseMove = Time.realtimeSinceStartup;
            }

            if (Input.anyKeyDown || (Mathf.Abs(Input.GetAxis("Horizontal")) > .2f ||
                                     Mathf.Abs(Input.GetAxis("Vertical")) > .2f))
                _lastMouseMove = Time.realtimeSinceStartup;

            // After 30 idle seconds the fade-out starts once while the menus are still visible.
            // Any activity drops the idle time below 30, which ends the fade-out loop and starts
            // the fade-in in the branch below.
            if (Time.realtimeSinceStartup - _lastMouseMove >= 30 && _canvasAlpha.alpha > 0 && !_fadeOut)
            {
                _fadeOut = true;
                StartCoroutine(FadeMenu());
            }
            else if (Time.realtimeSinceStartup - _lastMouseMove < 30 && _canvasAlpha.alpha < 1 && !_fadeIn)
            {
                _fadeIn = true;
                StartCoroutine(FadeInMenu());
            }
        }
    }

    /// <summary>
    /// Moves the selection off an inactive or non-interactable object, and does nothing unless
    /// _inputChange is set. A usable link in the _lastInput direction is selected, while an
    /// unusable one is selected and then stepped past by recursing. Failing that, it tries the
    /// opposite link of the current object, then the opposite link of startingObj, and as a last
    /// resort recurses along _lastDifferentInput. Because that field is emptied first, a second
    /// failure leaves _lastInput empty, no case matches, and the recursion stops.
    /// </summary>
    private void ChangeSelected(GameObject startingObj = null)
    {
        // startingObj is the object selected at the first call, and each recursive call passes it
        // on so the fallback links are read from where the walk began, not from the object
        // reached.
        if (!startingObj)
            startingObj = EventSystem.current.currentSelectedGameObject;

        if (_inputChange)
            if (!EventSystem.current.currentSelectedGameObject.activeInHierarchy ||
                (EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>() &&
                 !EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().interactable))
            {
                // The links and the InputField are read from the blocked object before anything
                // moves.
                var nav = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().navigation;
                var previousInputField = EventSystem.current.currentSelectedGameObject.GetComponent<InputField>();

                switch (_lastInput)
                {
                    case "up":
                        // When the blocked object has neither vertical link, no branch runs and it
                        // stays selected. For example, from a disabled button whose up link is
                        // another disabled button, the walk selects that one, recurses, and goes
                        // on upward from it.
                        if (nav.selectOnUp || nav.selectOnDown)
                            if (nav.selectOnUp && nav.selectOnUp.gameObject.activeInHierarchy &&
                                nav.selectOnUp.interactable)
                                EventSystem.current.SetSelectedGameObject(nav.selectOnUp.gameObject);
                            else if (nav.selectOnUp)
                            {
                                EventSystem.current.SetSelectedGameObject(nav.selectOnUp.gameObject);
                                ChangeSelected(startingObj);
                            }
                            else if (nav.selectOnDown && nav.selectOnDown.gameObject.activeInHierarchy &&
                                     nav.selectOnDown.interactable)
                            {
                                EventSystem.current.SetSelectedGameObject(nav.selectOnDown.gameObject);
                                // Turning the direction around keeps any later recursion moving
                                // downward.
                                _lastInput = "down";

                                ChangeSelected(startingObj);
                            }
                            else
                            {
                                // Falls back to the neighbour below where the walk started; the
                                // break skips the axis change once that succeeds.
                                if (startingObj.GetComponent<Selectable>().navigation.selectOnDown)
                                    if (startingObj.GetComponent<Selectable>().navigation.selectOnDown.gameObject
                                        .activeInHierarchy)
                                        if (startingObj.GetComponent<Selectable>().navigation.selectOnDown.interactable)
                                        {
                                            EventSystem.current.SetSelectedGameObject(startingObj.GetComponent<Selectable>().navigation.selectOnDown.gameObject);
                                            _lastInput = "down";

                                            ChangeSelected(startingObj);

                                            break;
                                        }

                                // Last resort: retry along the other axis, so up failing after a
                                // left push tries left.
                                _lastInput = _lastDifferentInput;
                                _lastDifferentInput = string.Empty;
                                ChangeSelected(startingObj);
                            }

                        break;
                    // Mirror of the up case with up and down swapped.
                    case "down":
                        if (nav.selectOnUp || nav.selectOnDown)
                            if (nav.selectOnDown && nav.selectOnDown.gameObject.activeInHierarchy &&
                                nav.selectOnDown.interactable)
                                EventSystem.current.SetSelectedGameObject(nav.selectOnDown.gameObject);
                            else if (nav.selectOnDown)
                            {
                                EventSystem.current.SetSelectedGameObject(nav.selectOnDown.gameObject);
                                ChangeSelected(startingObj);
                            }
                            else if (nav.selectOnUp && nav.selectOnUp.gameObject.activeInHierarchy &&
                                     nav.selectOnUp.interactable)
                            {
                                EventSystem.current.SetSelectedGameObject(nav.selectOnUp.gameObject);
                                _lastInput = "up";

                                ChangeSelected(startingObj);
                            }
                            else
                            {
                                if (startingObj.GetComponent<Selectable>().navigation.selectOnUp)
                                    if (startingObj.GetComponent<Selectable>().navigation.selectOnUp.gameObject
                                        .activeInHierarchy)
                                        if (startingObj.GetComponent<Selectable>().navigation.selectOnUp.interactable)
                                        {
                                            EventSystem.current.SetSelectedGameObject(startingObj.GetComponent<Selectable>().navigation.selectOnUp.gameObject);
                                            _lastInput = "up";

                                            ChangeSelected(startingObj);

                                            break;
                                        }

                                _lastInput = _lastDifferentInput;
                                _lastDifferentInput = string.Empty;
                                ChangeSelected(startingObj);
                            }

                        break;
                    // Same pattern on the horizontal axis, trying left first, then right, then the
                    // right neighbour of startingObj.
                    case "left":
                        if (nav.selectOnLeft || nav.selectOnRight)
                            if (nav.selectOnLeft && nav.selectOnLeft.gameObject.activeInHierarchy &&
                                nav.selectOnLeft.interactable)
                                EventSystem.current.SetSelectedGameObject(nav.selectOnLeft.gameObject);
                            else if (nav.selectOnLeft)
                            {
                                EventSystem.current.SetSelectedGameObject(nav.selectOnLeft.gameObject);
                                ChangeSelected(startingObj);
                            }
                            else if (nav.selectOnRight && nav.selectOnRight.gameObject.activeInHierarchy &&
                                     nav.selectOnRight.interactable)
                            {
                                EventSystem.current.SetSelectedGameObject(nav.selectOnRight.gameObject);
                                _lastInput = "right";

                                ChangeSelected(startingObj);
                            }
                            else
                            {
                                if (startingObj.GetComponent<Selectable>().navigation.selectOnRight)
                                    if (startingObj.GetComponent<Selectable>().navigation.selectOnRight.gameObject
                                        .activeInHierarchy)
                                        if (startingObj.GetComponent<Selectable>().navigation.selectOnRight.interactable)
                                        {
                                            EventSystem.current.SetSelectedGameObject(startingObj.GetComponent<Selectable>().navigation.selectOnRight.gameObject);
                                            _lastInput = "right";

                                            ChangeSelected(startingObj);

                                            break;
                                        }

                                _lastInput = _lastDifferentInput;
                                _lastDifferentInput = string.Empty;
                                ChangeSelected(startingObj);
                            }

                        break;
                    // Mirror of the left case with left and right swapped.
                    case "right":
                        if (nav.selectOnLeft || nav.selectOnRight)
                            if (nav.selectOnRight && nav.selectOnRight.gameObject.activeInHierarchy &&
                                nav.selectOnRight.interactable)
                                EventSystem.current.SetSelectedGameObject(nav.selectOnRight.gameObject);
                            else if (nav.selectOnRight)
                            {
                                EventSystem.current.SetSelectedGameObject(nav.selectOnRight.gameObject);
                                ChangeSelected(startingObj);
                            }
                            else if (nav.selectOnLeft && nav.selectOnLeft.gameObject.activeInHierarchy &&
                                     nav.selectOnLeft.interactable)
                            {
                                EventSystem.current.SetSelectedGameObject(nav.selectOnLeft.gameObject);
                                _lastInput = "left";

                                ChangeSelected(startingObj);
                            }
                            else
                            {
                                if (startingObj.GetComponent<Selectable>().navigation.selectOnLeft)
                                    if (startingObj.GetComponent<Selectable>().navigation.selectOnLeft.gameObject
                                        .activeInHierarchy)
                                        if (startingObj.GetComponent<Selectable>().navigation.selectOnLeft.interactable)
                                        {
                                            EventSystem.current.SetSelectedGameObject(startingObj.GetComponent<Selectable>().navigation.selectOnLeft.gameObject);
                                            _lastInput = "left";

                                            ChangeSelected(startingObj);

                                            break;
                                        }

                                _lastInput = _lastDifferentInput;
                                _lastDifferentInput = string.Empty;
                                ChangeSelected(startingObj);
                            }

                        break;
                }

                // Comparing the InputField components before and after the walk catches moves
                // onto, off or between input fields, and the view changes only then.
                if (previousInputField != EventSystem.current.currentSelectedGameObject.GetComponent<InputField>())
                    AirConsoleSettings.ChangeView();
            }
    }

    /// <summary>
    /// Static so other code can call it, but it relies on the menu references cached in Awake, so
    /// it needs that Awake to have run.
    /// </summary>
    public static void ResetSettings()
    {
        SingleModeMenu.ChangeSeedText(0);
        ModifierMenu.ChangeText();
        MultiModeMenu.ChangePlayerCount(0);
        SettingsMenu.SoundToggle(0);
        MultiModeMenu.ChangeMPLength(0);
    }

    /// <summary>
    /// Fades the menu canvas out over the one second that begins at the 30-second idle mark,
    /// raising the title alpha by the same amount.
    /// </summary>
    private IEnumerator FadeMenu()
    {
        // Stop sending Unity navigation events since our EventSystem checking will be off
        EventSystem.current.sendNavigationEvents = false;

        while (_canvasAlpha.alpha > 0 && Time.realtimeSinceStartup - _lastMouseMove >= 30)
        {
            // Mathf.Lerp clamps its factor to 0..1, so 30.25 s after the last activity the canvas
            // alpha is 0.75 and the title 0.25, and at 31 s the canvas reaches 0. The loop also
            // ends as soon as activity returns, leaving the alpha where it was for FadeInMenu to
            // start from.
            _canvasAlpha.alpha = Mathf.Lerp(1, 0, (Time.realtimeSinceStartup - (_lastMouseMove + 30)));
            _titleAlpha.alpha = 1 - _canvasAlpha.alpha;
            yield return new WaitForEndOfFrame();
        }

        // Cleared however the loop ended, so Update can start another fade-out later.
        _fadeOut = false;
    }

    /// <summary>
    /// Brings the canvas back to full alpha from wherever it stopped, over one second timed from
    /// the activity that made Update start it.
    /// </summary>
    private IEnumerator FadeInMenu()
    {
        var startA = _canvasAlpha.alpha;
        var start = _lastMouseMove;

        while (_canvasAlpha.alpha < 1)
        {
            // start is captured once, so later activity does not stretch the fade. Starting from
            // 0.4 with that activity 0.5 s ago, the alpha is 0.7, and after 1 s Lerp returns
            // exactly 1 and the loop ends.
            _canvasAlpha.alpha = Mathf.Lerp(startA, 1, Time.realtimeSinceStartup - start);
            _titleAlpha.alpha = 1 - _canvasAlpha.alpha;
            yield return new WaitForEndOfFrame();
        }

        _fadeIn = false;
        // Turns Unity navigation back on after a fade-in, except in AirConsole mode.
        EventSystem.current.sendNavigationEvents = !SocialSystemToggle.AirConsole;
    }

    /// <summary>
    /// Handles AirConsole messages only from the single-player profile's device and only while
    /// something is selected; with no profile, the null-conditional comparison is false and every
    /// message is ignored. D-pad moves select the linked neighbour without checking it and raise
    /// _inputChange, so ChangeSelected steps past an unusable target on the next Update.
    /// </summary>
    private void OnMessage(int deviceId, JToken data)
    {
        if (deviceId == ProfileSystem.SinglePlayerProfile?.ProfileNumber &&
            EventSystem.current.currentSelectedGameObject)
        {
            var nav = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().navigation;

            // The payload is read as dpad-left, then pressed, then message.direction; only presses
            // move the selection.
            if (data["dpad-left"] != null)
            {
                if ((bool)data["dpad-left"]["pressed"])
                {
                    var previousInputField = EventSystem.current.currentSelectedGameObject.GetComponent<InputField>();

                    // Each direction updates _lastInput and _lastDifferentInput the same way
                    // Update does for the stick, and only when that navigation link exists.
                    switch ((string)data["dpad-left"]["message"]["direction"])
                    {
                        case "up":
                            if (nav.selectOnUp)
                            {
                                if (_lastInput != "up" && _lastInput != "down")
                                    _lastDifferentInput = _lastInput;

                                EventSystem.current.SetSelectedGameObject(nav.selectOnUp.gameObject);
                                _lastInput = "up";

                                _inputChange = true;
                            }

                            break;
                        case "down":
                            if (nav.selectOnDown)
                            {
                                if (_lastInput != "up" && _lastInput != "down")
                                    _lastDifferentInput = _lastInput;

                                EventSystem.current.SetSelectedGameObject(nav.selectOnDown.gameObject);
                                _lastInput = "down";

                                _inputChange = true;
                            }

                            break;
                        case "left":
                            // Arrow-toggle objects receive OnMove before the selection moves, with
                            // true for left and false for right, as in Update.
                            if (EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>() != null)
                                EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>().OnMove(true);

                            if (nav.selectOnLeft)
                            {
                                if (_lastInput != "left" && _lastInput != "right")
                                    _lastDifferentInput = _lastInput;

                                EventSystem.current.SetSelectedGameObject(nav.selectOnLeft.gameObject);
                                _lastInput = "left";

                                _inputChange = true;
                            }

                            break;
                        case "right":
                            if (EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>() != null)
                                EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>().OnMove(false);

                            if (nav.selectOnRight)
                            {
                                if (_lastInput != "left" && _lastInput != "right")
                                    _lastDifferentInput = _lastInput;

                                EventSystem.current.SetSelectedGameObject(nav.selectOnRight.gameObject);
                                _lastInput = "right";

                                _inputChange = true;
                            }

                            break;
                    }

                    // Same input-field check as at the end of ChangeSelected.
                    if (previousInputField != EventSystem.current.currentSelectedGameObject.GetComponent<InputField>())
                        AirConsoleSettings.ChangeView();
                }
            }
            else if (data["Select"] != null)
            {
                // Buttons that carry an ArrowSelectHighlight are excluded, so Select never clicks
                // them; they only receive OnMove calls.
                if (EventSystem.current.currentSelectedGameObject.GetComponent<Button>() &&
                    !EventSystem.current.currentSelectedGameObject.GetComponent<ArrowSelectHighlight>())
                    EventSystem.current.currentSelectedGameObject.GetComponent<Button>().onClick.Invoke();
            }
            else if (data["Back"] != null)
            {
                // Only sets the static flag on AndroidClose; nothing else happens here.
                AndroidClose.AirConsoleBack = true;
            }
            else if (data["NumberMinus"] != null)
            {
                // Number keys act on the seed box only while it is the selected object.
                if (EventSystem.current.currentSelectedGameObject == SingleModeMenu.SeedBox)
                    SingleModeMenu.MinusSeed();
            }
            else if (data["NumberBack"] != null)
            {
                // Drops the last character of the text shown in SetSeedText and writes the result
                // into the seed box field, so 123 becomes 12; an empty text is left unchanged.
                if (EventSystem.current.currentSelectedGameObject == SingleModeMenu.SeedBox &&
                    SingleModeMenu.SetSeedText.text.Length > 0)
                    SingleModeMenu.SeedBox.GetComponent<InputField>().text =
                        SingleModeMenu.SetSeedText.text.Remove(SingleModeMenu.SetSeedText.text.Length - 1, 1);
            }
            else
            {
                // Checks the keys Number0 to Number9 in order. In the seed box a lone 0 is cleared
                // before the digit is appended, so 0 then 7 gives 7 and 12 then 7 gives 127. Any
                // other selected input field has its whole text replaced by the digit, and the
                // loop stops once a digit has been written.
                for (var i = 0; i < 10; i++)
                    if (data["Number" + i] != null)
                    {
                        if (EventSystem.current.currentSelectedGameObject == SingleModeMenu.SeedBox)
                        {
                            if (SingleModeMenu.SeedBox.GetComponent<InputField>().text == "0")
                                SingleModeMenu.SeedBox.GetComponent<InputField>().text = string.Empty;

                            SingleModeMenu.SeedBox.GetComponent<InputField>().text += i;
                            break;
                        }
                        if (EventSystem.current.currentSelectedGameObject != null && 
                            EventSystem.current.currentSelectedGameObject.GetComponent<InputField>()) {
                            EventSystem.current.currentSelectedGameObject.GetComponent<InputField>().text = i.ToString();
                            break;
                        }
                    }
            }
        }
    }
}
