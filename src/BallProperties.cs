/*
 * Drives the one active golf ball. It turns mouse, touch, gamepad or AirConsole input into an aim
 * direction and a power, applies the shot as a physics force, then watches the ball until it
 * rests. At rest it decides between a holed ball, the next player's turn or another stroke. One
 * scene instance is kept in _instance so the static SetBall can wire the ball's renderer,
 * rigidbody and colliders into it, and SetBall must run before Update or FixedUpdate use those
 * fields. Static fields such as ReadyForHit, CurrentBall, HoleBounds and the multiplayer lists are
 * shared with other game code. Several methods with empty bodies are scheduled with Invoke and
 * tested with IsInvoking, so each one works only as a short timer that gates stopping, flashing,
 * portal wrapping and menu toggling.
 */
using System.Collections.Generic;
using System.Linq;
using NDream.AirConsole;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

/// <summary>
/// Unity component that keeps the ball-control state; its serialized scene references are reached
/// by the static members through _instance.
/// </summary>
public class BallProperties : MonoBehaviour
{
    #region Variables and Structure Declaration

    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one used; SetBall reads it for every
    /// ball outside the Menu scene, so Awake must have run first.
    /// </summary>
    private static BallProperties _instance;
    public static Vector2 StartPosition;
    /// <summary>
    /// Indexed by GameState.MultiPlaying. Awake creates the list empty, so other code must add one
    /// entry per player before the first multiplayer stroke ends, or the indexed write in Update
    /// throws.
    /// </summary>
    public static List<Vector3> MultiPos;
    public static List<Vector3> MultiRotation;
    /// <summary>
    /// The ball that every input and physics check acts on; it is replaced through SetBall.
    /// </summary>
    public static Ball CurrentBall;
    public static Vector2 StickyPos;
    public static Vector3 StickyRot;
    public static List<Vector2> MultiStickyPos;
    public static List<Vector3> MultiStickyRotation;
    /// <summary>
    /// Rectangle passed to Physics2D.OverlapArea with _ballLayer. A resting ball that overlaps it
    /// counts as holed, and a moving ball inside it is made visible under Invisiball.
    /// </summary>
    public static Bounds HoleBounds;

    [SerializeField] private LayerMask _ballLayer;

    /// <summary>
    /// Ground-only mask. A resting ball off this layer is woken instead of ending the stroke unless
    /// Sticky Ball is on, and the roll-off stop in FixedUpdate requires contact with it.
    /// </summary>
    [SerializeField] private LayerMask _groundLayer;

    /// <summary>
    /// Used by the stuck test: a slow ball overlapping this mask adds time to _hitTimer, otherwise
    /// to _rollTimer.
    /// </summary>
    [SerializeField] private LayerMask _groundAndWallLayer;

    /// <summary>
    /// Shown by DrawArrow in place of the ball's own arrow while _offScreenArrow is active.
    /// </summary>
    [SerializeField] private GameObject _offScreenAimArrow;

    /// <summary>
    /// Marker kept on the top edge of the camera view, at the ball's x, while the moving ball is
    /// above the view.
    /// </summary>
    [SerializeField] private GameObject _offScreenArrow;

    [SerializeField] private Text _shotPower;

    [SerializeField] private AudioSource _ballHitSound;

    [SerializeField] private AudioSource _ballHoledSound;

    [SerializeField] private AudioSource _shotReadySound;

    /// <summary>
    /// On every shot each wall's layer is switched to PortalWall, Ground or Wall depending on the
    /// modifiers; during the flash it goes back to Wall when Portal Walls is on.
    /// </summary>
    [SerializeField] private List<GameObject> _walls;

    /// <summary>
    /// Found as Canvas/RotateAround under the ball in SetBall; it is rotated to the aim angle and
    /// stretched along x by the shot power.
    /// </summary>
    private GameObject _aimArrow;

    private SpriteRenderer _ballRenderer;

    private Rigidbody2D _ballRigidbody;

    private Collider2D _ballCollider;
    /// <summary>
    /// Child collider named Overlap Collider, used to test whether anything other than the ball and
    /// its own children touches the ball.
    /// </summary>
    private Collider2D _ballOverlapCollider;

    /// <summary>
    /// Static so other code can read it. It is true while the ball rests and accepts a shot, and
    /// false from HitBall until the rest handling in Update sets it back.
    /// </summary>
    public static bool ReadyForHit = true;

    /// <summary>
    /// Full-power drag length in pixels, a quarter of the screen diagonal; e.g. 1920x1080 gives
    /// sqrt(1920² + 1080²) ≈ 2203, so a drag of about 551 pixels is 100%.
    /// </summary>
    private float _maxAmount;

    /// <summary>
    /// Screen position where the mouse or touch drag began. Vector2.zero means no drag is in
    /// progress, so a press on the exact bottom-left pixel reads the same as no drag.
    /// </summary>
    private Vector2 _dragStart;

    private Vector2 _dragStop;

    /// <summary>
    /// Seconds a slow ball has spent against ground or wall; above 1.5, FixedUpdate treats the ball
    /// as stuck and puts it back.
    /// </summary>
    private float _hitTimer;

    /// <summary>
    /// Seconds a slow ball has spent clear of ground and wall; above 0.2 the ball is stopped if its
    /// collider still touches ground.
    /// </summary>
    private float _rollTimer;

    /// <summary>
    /// Power (0 to 1) of the latest shot; it is used by the growth-cap deduction when the ball
    /// comes to rest.
    /// </summary>
    private float _lastShotPower;

    /// <summary>
    /// Counts back-to-back portal wraps whose overshoot past the edge grew; above 5, FixedUpdate
    /// stops the ball.
    /// </summary>
    private int _portalRollCount;

    /// <summary>
    /// Overshoot past the portal edge at the previous outward wrap, compared against the next wrap.
    /// </summary>
    private float _portalPreviousGap;

    /// <summary>
    /// Latest AirConsole stick vector. OnMessage writes it and AirConsoleShot reads it every frame;
    /// it is zeroed when the stick is released, when a shot is taken and when the ball rests.
    /// </summary>
    private Vector2 _airConsoleAxis;

    #endregion

    /// <summary>
    /// (Unity Function) Awake is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        _instance = this;

        // Reset here because a static value keeps its state across scene loads.
        ReadyForHit = true;

        // Multi positions and Rotations initialisation
        MultiPos = new List<Vector3>();
        // Fresh lists on every load; no entries are added here.
        MultiRotation = new List<Vector3>();

        // Multi Sticky Positions and Rotations initialisation
        MultiStickyPos = new List<Vector2>();
        MultiStickyRotation = new List<Vector3>();
    }

    /// <summary>
    /// (Unity Function) Called on the frame when a script is enabled just before any of the Update methods are called
    /// the first time.
    /// </summary>
    private void Start()
    {
        // Subscribes only when AirConsole is the input source; OnDisable removes this handler.
        if (SocialSystemToggle.AirConsole)
        {
            AirConsole.instance.onMessage += OnMessage;
        }
    }

    /// <summary>
    /// (Unity Function) This function is called when the behaviour becomes disabled or inactive.
    /// </summary>
    private void OnDisable()
    {
        // Skips unsubscribing when the AirConsole instance no longer exists, as can happen while
        // scenes are torn down.
        if (!SocialSystemToggle.AirConsole || !AirConsole.instance)
            return;

        AirConsole.instance.onMessage -= OnMessage;
    }

    /// <summary>
    /// (Unity function) Frame-rate independent update, called after physics objects move
    /// </summary>
    private void FixedUpdate()
    {
        // Recomputed every physics step, so a resized window or rotated device changes what full
        // power means at once.
        var screenDimension = new Vector2(Screen.width, Screen.height);
        _maxAmount = Mathf.Sqrt(screenDimension.x * screenDimension.x + screenDimension.y * screenDimension.y) * 0.25f;

        {
            // A ball that has been slow against ground or wall for more than 1.5 seconds is put
            // back and the stuck popup is shown.
            if (_hitTimer > 1.5f)
                ResetPosition();
        }
        // Stop Ball rolling off map
        if (_rollTimer > 0.2f && !IsInvoking("JustHit") && _ballCollider.IsTouchingLayers(_groundLayer))
        {
            // Reached after 0.2 seconds of slow rolling clear of ground and wall, outside the
            // 0.25-second JustHit window after a shot, while the collider still touches ground.
            CurrentBall.StopBall();
            _rollTimer = 0;
        }

        // More than five wraps in a row with a growing overshoot means the ball keeps creeping
        // along the edge, so it is halted.
        if (_portalRollCount > 5)
        {
            CurrentBall.StopBall();
        }
    }

    /// <summary>
    /// Sets control of the ball.
    /// </summary>
    public static void SetBall(Ball newBall)
    {
        // Assigned before the instance check, so static readers see the new ball even when no
        // instance exists yet.
        CurrentBall = newBall;
        
        if(_instance)
        {
            // Caches the components that every per-frame check uses; the ball needs a
            // SpriteRenderer, a Rigidbody2D, a Collider2D and a child named Overlap Collider.
            _instance._ballRenderer = CurrentBall.GetComponent<SpriteRenderer>();
            _instance._ballRigidbody = CurrentBall.GetComponent<Rigidbody2D>();
            _instance._ballCollider = CurrentBall.GetComponent<Collider2D>();
            _instance._ballOverlapCollider = CurrentBall.transform.Find("Overlap Collider").GetComponent<Collider2D>();
        }

        // The Menu scene ball gets no aim arrow; every other ball needs a Canvas/RotateAround
        // child and an existing _instance.
        if (CurrentBall.gameObject.scene.name != "Menu")
        {
            _instance._aimArrow = CurrentBall.transform.Find("Canvas/RotateAround").gameObject;
        }
    }

    /// <summary>
    /// Triggers the Ball method to create a new size if there are no size in play.
    /// </summary>
    public static void NewSize()
    {
        CurrentBall.NewSize();
    }

    /// <summary>
    /// Resets ball to its last position
    /// </summary>
    private void ResetPosition()
    {
        // Called from FixedUpdate once _hitTimer passes 1.5. Clearing the timers stops it from
        // firing again on the next step, and ReadyForHit lets the player shoot from the restored
        // spot.
        CurrentBall.ResetPosition();
        ResetTimers();
        ReadyForHit = true;

        GameUI.StuckPopUp();
    }

    /// <summary>
    /// (Unity function) Update is called once per frame
    /// </summary>
    private void Update()
    {

        // Check to see if the game is playing, and also if the Quit menu is on
        if (GameState.Playing)
        {
            // Stops input to the ball is an input menku is being called
            if (!SocialSystemToggle.AirConsole)
            {
                // KEYBOARD INPUT
                if (Input.GetButtonDown("Cancel"))
                {
                    // MenuDelay has an empty body and is scheduled for 0.04 seconds as a debounce.
                    // While it is pending, further Cancel, Pause and Scorecard presses are
                    // ignored, so one press cannot close a menu and reopen it.
                    if (GameUI.QuitMenuActive && !IsInvoking("MenuDelay")) // If the quit menu is present when escape key is pressed, remove the quit menu and start the game again
                    {
                        GameUI.HideMenu();

                        Invoke("MenuDelay", 0.04f);
                    }
                    else if(GameUI.ScorecardActive && !IsInvoking("MenuDelay")) // If the scorecard is present when escape key is pressed, remove the scorecard and start the game again
                    {
                        GameUI.HideScorecard();

                        Invoke("MenuDelay", 0.04f);
                    }
                    else if (!GameSettings.Controller && !GameUI.QuitMenuActive) // If the quit menu isn't present when escape key is pressed, stop the game and bring the quit menu in
                        GameUI.ShowPause();
                }
                else if (Input.GetButtonDown("Pause"))
                {
                    if (GameUI.QuitMenuActive && !IsInvoking("MenuDelay")) // If the quit menu is present when escape key is pressed, remove the quit menu and start the game again
                    {
                        GameUI.HideMenu();

                        // A second HideMenu runs when the first one leaves QuitMenuActive still
                        // true.
                        if (GameUI.QuitMenuActive)
                            GameUI.HideMenu();

                        Invoke("MenuDelay", 0.04f);
                    }
                    else if (!IsInvoking("MenuDelay")) // If the quit menu isn't present when escape key is pressed, stop the game and bring the quit menu in
                    {
                        // Pause opens the pause menu whatever the controller setting is, unlike
                        // Cancel.
                        GameUI.ShowPause();
                        Invoke("MenuDelay", 0.04f);
                    }
                }
                else if (Input.GetButtonDown("Zoom") && GameUI.CanZoom) // Toggles camera zoom
                {
                    CameraSet.CameraZoom();
                }
                else if (Input.GetButtonDown("Scorecard"))
                {
                    if (GameUI.ScorecardActive && !IsInvoking("MenuDelay")) // If the scorecard is present when the scorecard key is pressed, remove the scorecard and start the game again
                    {
                        GameUI.HideScorecard();

                        Invoke("MenuDelay", 0.04f);
                    }
                    else if (!IsInvoking("MenuDelay")) // If the scorecard isn't present when the scorecard key is pressed, bring the scorecard in
                    {
                        GameUI.ShowScorecard();
                        Invoke("MenuDelay", 0.04f);
                    }
                }
            }
        }

        // GRAPHICS

        if (IsInvoking("GreenFlash")) // If the player has made a stroke, invokes the green flash which makes the ball go bright green
        {
            // During the 0.1 seconds GreenFlash is pending after the ball rests, walls go back to
            // the Wall layer under Portal Walls, replacing the PortalWall layer HitBall set.
            if (ModeSettings.CourseModifiers[(int)CourseModifier.Portal_Walls]) // 5 of hearts changes walls
            {
                _walls.ForEach(wall => wall.layer = LayerMask.NameToLayer("Wall"));
            }

            // Inverts the background colour so the ball stands out; e.g. a background of (0.2,
            // 0.6, 0.1) gives a ball of (0.8, 0.4, 0.9).
            _ballRenderer.color = new Color(1f - CameraSet.BackColor.r, 1f - CameraSet.BackColor.g, 1f - CameraSet.BackColor.b);
        }
        else
        {
            // Set every frame outside the flash, so alpha is back to 1 before the hidden-ball
            // check below.
            _ballRenderer.color = Color.white; // Set colour to default

            // Under Invisiball the ball is transparent except while the Ball's visible timer
            // is running.
            if (ModeSettings.BallModifiers[(int)BallModifier.Invisiball] && !CurrentBall.InvokingVisible()) // If 8 of clubs is activated, set ball opacity to 0
            {
                if (!Mathf.Approximately(_ballRenderer.color.a, 0f))
                {
                    _ballRenderer.color = new Color(1, 1, 1, 0);
                }
            }
        }

        // Ball shooting code
        if (ReadyForHit && GameState.Playing && !HoleCreation.NewHoleMove)
        {
            // Stops bug where ball not registering as 'touching' map.
            if (!_ballRigidbody.IsSleeping() && !IsInvoking("GreenFlash"))
            {
                // Runs while the ball is awake but ReadyForHit is true. If the rigidbody touches a
                // layer but the overlap collider finds nothing except the ball and its children,
                // the ball is stopped. With Sticky Ball any layer counts; otherwise only the
                // Ground layer.
                if ((ModeSettings.BallModifiers[(int)BallModifier.Sticky_Ball] ? _ballRigidbody.IsTouchingLayers() : _ballRigidbody.IsTouchingLayers(1 << LayerMask.NameToLayer("Ground")))) // If Ace of clubs isn't active
                {
                    // At most five contacts are collected; unused slots stay null, and the count
                    // filters them out.
                    var colliders = new Collider2D[5];
                    _ballOverlapCollider.OverlapCollider(new ContactFilter2D(), colliders);
                    if (colliders.Count(c => c != null && !c.transform.IsChildOf(_ballRigidbody.transform) && c.transform != _ballRigidbody.transform) == 0)
                    {
                        CurrentBall.StopBall();
                    }
                }
            }

            if (ModeSettings.CourseModifiers[(int)CourseModifier.Portal_Walls] && !IsInvoking("GreenFlash") && !IsInvoking("Portal")) // 5 of hearts check every frame if the ball hits the portal wall
            {
                // Wraps when the collider crosses x = ±10.75 or touches the PortalWall layer. It is
                // skipped while GreenFlash is pending and during the 0.04-second Portal window, so
                // one crossing wraps once.
                if(_ballCollider.bounds.max.x >= 10.75f || _ballCollider.bounds.min.x <= -10.75f || _ballRigidbody.IsTouchingLayers(1 << LayerMask.NameToLayer("PortalWall")))
                {
                    // Wakes a resting ball so that the wrap and the velocity flip act on a live
                    // body.
                    _ballRigidbody.WakeUp();
                    HitPortal();
                }
            }

            // Sets screen touch position or controller joystick position to what the player wants the trajectory of the ball to be
            if (SocialSystemToggle.AirConsole)
            {
                // AirConsole aim comes from _airConsoleAxis alone; the shot itself is fired from
                // OnMessage.
                AirConsoleShot(false);
            }
            else if (Input.GetMouseButtonDown(0))
            {
                // The first frame of a press only records the start; the drag is measured from the
                // next frame on.
                _dragStart = Input.mousePosition;
            }
            else if ((Input.GetMouseButtonDown(1) || Input.touchSupported && Input.touchCount > 2) && _dragStart != Vector2.zero && !GameUI.ActiveMenu) // Right mouse button or pinch is pressed
            {
                // A right click, or three or more touches, cancels the drag in progress.
                _dragStart = Vector2.zero;
            }
            else if (Input.GetMouseButton(0) && !Input.GetMouseButton(1) && Input.touchCount <= 1 && !GameUI.ActiveMenu)
            {
                // Starts tracking again if the drag was cancelled or reset while the button is
                // still held.
                if (_dragStart == Vector2.zero)
                    _dragStart = Input.mousePosition;

                MouseShot(false);
            }
            else if (Input.GetMouseButtonUp(0) && _dragStart != Vector2.zero && !GameUI.ActiveMenu)
            {
                // Release fires from the recorded start; a cancelled drag, whose start is zero,
                // fires nothing.
                MouseShot(true);
            }
            else if (Input.GetButtonUp("Aim Button") && !GameUI.ActiveMenu)
            {
                // Stick aim is fired when Aim Button is released, and previewed on every other
                // frame while no menu is open.
                ControllerShot(true);
            }
            else if (!GameUI.ActiveMenu)
            {
                ControllerShot(false);
            }
            else
            {
                // With a menu open, any aim preview is removed.
                HideShotUI();
            }
        }

        // Shows ball off screen
        if (!ReadyForHit)
        {
            // The ball counts as off screen once its centre, lowered by a quarter of its scale, is
            // above the camera's top edge (orthographic size above the camera's y).
            if ((CurrentBall.transform.position.y - CurrentBall.transform.localScale.x * 0.25f) >
                CameraSet.Camera.transform.position.y + CameraSet.Camera.orthographicSize)
            {
                if (!_offScreenArrow.activeSelf)
                {
                    _offScreenArrow.SetActive(true);
                }

                // Pinned 0.15 units below the top edge, at the ball's x.
                _offScreenArrow.transform.position = new Vector2(CurrentBall.transform.position.x,
                    CameraSet.Camera.transform.position.y + CameraSet.Camera.orthographicSize - 0.15f);
            }
            else if (_offScreenArrow.activeSelf)
            {
                _offScreenArrow.SetActive(false);
            }

            // FreezeAll also counts as rest, so a ball frozen elsewhere ends the stroke without
            // going to sleep.
            if (_ballRigidbody.IsSleeping() || _ballRigidbody.constraints == RigidbodyConstraints2D.FreezeAll)
            {
                // Nothing is decided during the 0.25 seconds after a shot while JustHit is
                // pending.
                if (!IsInvoking("JustHit"))
                {
                    // Stops invoke repetition if the amount of tiles are low
                    if (!_ballCollider.IsTouchingLayers(_groundLayer) && !ModeSettings.BallModifiers[(int)BallModifier.Sticky_Ball]) // If Ace of clubs isn't active
                    {
                        // Waking the ball and returning skips the rest of Update for this frame,
                        // so a ball resting off ground is checked again until physics moves it or
                        // it lands.
                        _ballRigidbody.WakeUp();
                        return;
                    }

                    ReadyForHit = true;

                    // Holed when any _ballLayer collider overlaps the hole rectangle.
                    // GameState.Holed then takes over, and no turn change, stroke count or flash
                    // happens here.
                    if (Physics2D.OverlapArea(HoleBounds.min, HoleBounds.max, _ballLayer) !=
                        null) // Checking if the ball is in the hole overlap
                    {
                        _ballHoledSound.Play();
                        GameState.Holed();
                    }
                    else
                    {
                        // The saved position is lowered by a quarter of the ball's y scale; e.g. a
                        // ball at y = 3 with scale 0.8 is stored at y = 2.8.
                        if (ModeSettings.Multiplayer)
                        {
                            // If so check if multi play, stop movement, save position and rotation and pass over to next player
                            MultiPos[GameState.MultiPlaying] = CurrentBall.transform.position -
                                                               new Vector3(0,
                                                                   CurrentBall.transform.localScale.y * 0.25f, 0);
                            MultiRotation[GameState.MultiPlaying] = CurrentBall.transform.eulerAngles;

                            if (ModeSettings.BallModifiers[(int)BallModifier.Sticky_Ball])
                            {
                                // With Sticky Ball the turn change is delayed 0.1 seconds
                                // through MultiStickyGap; GreenFlash is still scheduled below as
                                // well.
                                Invoke("MultiStickyGap", 0.1f);
                            }
                            else
                            {
                                GameState.MoveToNextPlayer();
                            }
                        }
                        else
                        {
                            // In single player a stroke is counted when the ball comes to rest,
                            // not when it is hit.
                            GameState.CurrentShots++;// Adds to the amount of strokes taken
                            GameState.ScoreRecalc(); // Recalculates score text

                            // Score has been edited
                            NewSize();

                            GameUI.ActivateUI(true); // Enables UI accessibilty for moment, locks it when the ball has stopped moving
                        }

                        _shotReadySound.Play();

                        // Clears any held AirConsole stick so the next turn does not begin with an
                        // old aim.
                        _airConsoleAxis = Vector2.zero;

                        // GreenFlash has an empty body; the 0.1 seconds it stays pending is the
                        // flash window that the graphics block and the shooting checks read.
                        Invoke("GreenFlash", 0.1f);
                    }

                    // Special Modifier - King of diamonds, changes cap on ball growth
                    if (ModeSettings.Mode == 4) // Growth Challenge
                    {
                        // The cap falls by the last shot's power in percent. E.g. a cap of 50
                        // after a 0.7 shot drops to -20, then wraps to 280 and adds a point and a
                        // new size. This also runs when the ball was holed.
                        GameState.PowerCap -= _lastShotPower * 100;

                        if (GameState.PowerCap <= 0)
                        {
                            GameState.PowerCap += 300;
                            GameState.Score++;
                            GameState.ScoreRecalc();
                            NewSize();
                        }

                        // CeilToInt rounds upward, so a cap of 279.2 shows as 280%.
                        GameUI.SetScoreText("Growth: " + Mathf.CeilToInt(GameState.PowerCap) + "%");
                    }

                    // Clearing the timers keeps the stuck and roll checks from carrying over into
                    // the next stroke.
                    ResetTimers();
                }
            }
            else
            {
                // Checks if ball is stuck
                if (_ballRigidbody.velocity.magnitude < 0.3f) // If the ball's speed is very slow
                {
                    // The test circle's radius is 0.2 times the ball's x scale; a slow ball
                    // overlapping ground or wall in it counts as stuck time, a slow ball clear of
                    // both counts as roll time.
                    if (Physics2D.OverlapCircle(CurrentBall.transform.position,
                        CurrentBall.transform.localScale.x * 0.2f, _groundAndWallLayer))
                        // And touching a map block or wall
                    {
                        _hitTimer += Time.smoothDeltaTime; // Add to hit timer
                    }
                    else
                    {
                        _rollTimer += Time.smoothDeltaTime; // Add to roll timer
                    }
                }
                else
                {
                    // Ball is still moving

                    _rollTimer = 0;
                }

                // Force the hide of the ball if the ball is within the hole's area
                if (ModeSettings.BallModifiers[(int)BallModifier.Invisiball] && Physics2D.OverlapArea(HoleBounds.min, HoleBounds.max, _ballLayer))
                {
                    // Under Invisiball, a ball crossing the hole area is made visible.
                    CurrentBall.TriggerVisibleHit();
                }

                // 5 of hearts check if ball hits portal wall
                if (ModeSettings.CourseModifiers[(int)CourseModifier.Portal_Walls] && !IsInvoking("Portal")) // 5 of hearts
                {
                    // Unlike the check for a resting ball, a moving ball wraps on the x limits
                    // alone, not on contact with mask 13.
                    if (_ballCollider.bounds.max.x >= 10.75f || _ballCollider.bounds.min.x <= -10.75f)
                    {
                        HitPortal();
                    }
                }
            }
        }
    }

    /// <summary>
    /// If the player is using a mouse.
    /// </summary>
    private void MouseShot(bool isRelease)
    {
        // Power is drag length over _maxAmount, with no cap until CalcShot. The direction is start
        // minus current, so the ball goes opposite to the drag.
        _dragStop = Input.mousePosition;

        var dragDistance = Vector2.Distance(_dragStart, _dragStop);

        var dragAmount = dragDistance / _maxAmount;

        // Projects the drag out to the point where a 100% drag in the same direction would end;
        // e.g. start (500, 300), current (600, 300) and _maxAmount 400 give dragAmount 0.25 and
        // stopPosition (900, 300).
        var stopPosition = _dragStart + (_dragStop - _dragStart) * (1f / dragAmount);

        // If a full drag would leave the screen, power is scaled up so that reaching the screen
        // edge counts as full. Each crossed edge gives the ratio of the projected reach to the
        // room left, and the largest result wins.
        if (stopPosition.x < 0 || stopPosition.y < 0 || stopPosition.x > Screen.width ||
            stopPosition.y > Screen.height)
        {
            var edgeDragAmount = dragAmount;

            if (stopPosition.x < 0)
            {
                // Left edge example: start x 200 and stop x -200 give edgeRatio = (200 + 200) / 200 =
                // 2, so a 0.3 drag becomes 0.6, because 120 of the 200 available pixels were used.
                var edgeRatio = (_dragStart.x - stopPosition.x) / _dragStart.x;

                if (dragAmount * edgeRatio > edgeDragAmount) edgeDragAmount = dragAmount * edgeRatio;
            }

            if (stopPosition.y < 0)
            {
                var edgeRatio = (_dragStart.y - stopPosition.y) / _dragStart.y;

                if (dragAmount * edgeRatio > edgeDragAmount) edgeDragAmount = dragAmount * edgeRatio;
            }

            if (stopPosition.x > Screen.width)
            {
                // Simplifies to (stop.x - start.x) / (Screen.width - start.x), the same ratio
                // measured toward the right edge.
                var edgeRatio = (Screen.width - _dragStart.x - (Screen.width - stopPosition.x)) /
                            (Screen.width - _dragStart.x);

                if (dragAmount * edgeRatio > edgeDragAmount) edgeDragAmount = dragAmount * edgeRatio;
            }

            if (stopPosition.y > Screen.height)
            {
                var edgeRatio = (Screen.height - _dragStart.y - (Screen.height - stopPosition.y)) /
                            (Screen.height - _dragStart.y);

                if (dragAmount * edgeRatio > edgeDragAmount) edgeDragAmount = dragAmount * edgeRatio;
            }

            if (edgeDragAmount > dragAmount) dragAmount = edgeDragAmount;
        }

        var diff = _dragStart - _dragStop;

        CalcShot(diff, dragAmount, isRelease);
    }

    /// <summary>
    /// If the player is using a controller.
    /// </summary>
    private void ControllerShot(bool isRelease)
    {
        // Negating the horizontal axis sends the ball opposite to the stick sideways but along it
        // vertically, before the invert settings apply. Power is the sum of both axis magnitudes,
        // so a diagonal (0.7, 0.7) gives 1.4, which CalcShot caps at 1.
        var controllerHorizontalAxis = -Input.GetAxis("Aim Stick H");
        var controllerVerticalAxis = Input.GetAxis("Aim Stick V");

        var dragAmount = Mathf.Abs(controllerHorizontalAxis) + Mathf.Abs(controllerVerticalAxis);

        CalcShot(new Vector2(controllerHorizontalAxis, controllerVerticalAxis), dragAmount, isRelease);
    }

    /// <summary>
    /// If the player is using the AirConsole app.
    /// </summary>
    private void AirConsoleShot(bool isRelease)
    {
        // Same mapping as the gamepad, using the stick vector received in OnMessage.
        var airConsoleHorizontalAxis = -_airConsoleAxis.x;
        var airConsoleVerticalAxis = _airConsoleAxis.y;

        var dragAmount = Mathf.Abs(airConsoleHorizontalAxis) + Mathf.Abs(airConsoleVerticalAxis);

        CalcShot(new Vector2(airConsoleHorizontalAxis, airConsoleVerticalAxis), dragAmount, isRelease);
    }

    /// <summary>
    /// Calculates where the ball is being hit.
    /// </summary>
    private void CalcShot(Vector2 diff, float dragAmount, bool isRelease)
    {
        // At 0.1 or below nothing is aimed or fired: a release with a tiny drag is dropped, and a
        // held one hides the preview.
        if (dragAmount > 0.1f)
        {
            if (dragAmount > 1) // Checks if drag amount is more than 100%, if so it changes it back to 100%
                dragAmount = 1;

            // In multiplayer, the active player's saved profile decides inversion when present;
            // otherwise the per-slot multiplayer setting at the same index decides it.
            if (ModeSettings.Multiplayer) // Chceks if the game is in multiplayer mode
            {
                // Check for invert X and Y
                if (ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying] != null
                        ? ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying].InvertX
                        : MultiplayerModeSettings.InvertX[GameState.MultiPlaying])
                    diff = new Vector2(-diff.x, diff.y);

                if (ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying] != null
                        ? ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying].InvertY
                        : MultiplayerModeSettings.InvertY[GameState.MultiPlaying])
                    diff = new Vector2(diff.x, -diff.y);
            }
            else
            {
                // Checks for invert X and Y
                if (ProfileSystem.SinglePlayerProfile.InvertX)
                    diff = new Vector2(-diff.x, diff.y);

                if (ProfileSystem.SinglePlayerProfile.InvertY)
                    diff = new Vector2(diff.x, -diff.y);
            }

            // Atan2 returns radians from -π to π; e.g. diff (1, 1) gives π/4, a 45 degree shot.
            var angle = Mathf.Atan2(diff.y, diff.x);

            if (isRelease) // Release button to take the shot
            {
                // Rotating Vector3.right by the angle gives a unit direction, so the force depends
                // on power alone.
                var dragAngle = Quaternion.AngleAxis(Mathf.Rad2Deg * angle, Vector3.forward) * Vector3.right;

                _lastShotPower = dragAmount;

                HitBall(dragAmount, dragAngle);
            }
            else // When you're holding the button, put the arrow on the ball
            {
                // The arrow needs only the z angle in degrees.
                var dragAngle = new Vector3(0, 0, Mathf.Rad2Deg * angle);

                DrawArrow(dragAmount, dragAngle);
            }
        }

        if (!isRelease && dragAmount <= 0.1f)
        {
            HideShotUI();
        }
    }

    /// <summary>
    /// Hits the ball into a direction.
    /// </summary>
    private void HitBall(float dragAmount, Vector3 dragAngle)
    {
        _ballRigidbody.constraints =
            RigidbodyConstraints2D.None; // Put the ball Rigiodbody settings back to default if it's hit in the rare possibility it was put to sleep

        _ballRigidbody.WakeUp();

        // Changes all walls between ground and wall, So immediately when it's checked the next frame, it won't trigger a prompt success
        _walls.ForEach(wall =>
            wall.layer = LayerMask.NameToLayer(
                ModeSettings.CourseModifiers[(int)CourseModifier.Portal_Walls] ? "PortalWall" : ModeSettings.BallModifiers[(int)BallModifier.Sticky_Ball] ? "Ground" : "Wall"));

        // Opening any menu after the shot is prevented by hiding them here and by disabling the UI
        // below.
        GameUI.HideMenus();

        _aimArrow.SetActive(false);

        _offScreenAimArrow.SetActive(false);

        _shotPower.text = string.Empty;

        CameraSet.ResetZoom(); // Reset camera zoom

        GameUI.ActivateUI(false); // Disable menu UI

        // The force is direction times power times 400, so a full-power shot pushes with 400 along
        // its direction.
        _ballRigidbody.AddForce(dragAngle * dragAmount * 400);

        // From here the rest handling in Update owns the stroke; the 0.25 seconds JustHit stays
        // pending keep it from ending the stroke before the ball moves.
        ReadyForHit = false;

        Invoke("JustHit", 0.25f);

        CurrentBall.TriggerStickyDelay();

        ResetTimers();

        _dragStart = Vector2.zero;

        _airConsoleAxis = Vector2.zero;

        // Puts drag to zero so it doesn't automatically take shot without player input if first stroke is made by clicking the game (anti-instant stroke if it were to be clicking pause or going back to the game).
        if (!SocialSystemToggle.AirConsole && Input.GetMouseButton(0))
            _dragStart = Input.mousePosition;

        _ballHitSound.Play();

        // Update stats
        if (ModeSettings.Multiplayer)
        {
            // Updates multiplayer profiles Shots Taken stats
            if(ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying] != null)
            ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying].UpdateShotsTaken();
        }
        else
        {
            // Updates single player's profile Shots Taken stat
            ProfileSystem.SinglePlayerProfile.UpdateShotsTaken();
        }

        // Endless mode copies the stroke count into the profile on every shot. CurrentShots is
        // raised only at rest, so the value stored is the count before this stroke.
        if (ModeSettings.Mode == 2) // Endless Mode
        {
            ProfileSystem.SinglePlayerProfile.EndlessScore = GameState.CurrentShots;
        }
    }

    /// <summary>
    /// Draws and set the arrow that the player will be shooting at.
    /// </summary>
    private void DrawArrow(float dragAmount, Vector3 dragAngle)
    {
        // Checks if ball is offscreen
        if (!_offScreenArrow.activeSelf)
        {
            // The on-ball arrow is used unless the ball is off the top of the screen. Scale x
            // equals power, so a 0.5 drag draws a half-length arrow, and the power text rounds to
            // whole percent, e.g. 0.456 shows 46%.
            _aimArrow.SetActive(true);
            _aimArrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, dragAngle.z));
            _aimArrow.transform.localScale = new Vector3(dragAmount, 1f, 1f);
        }
        else
        {
            _offScreenAimArrow.SetActive(true);

            _offScreenAimArrow.transform.localPosition = Vector2.zero; // Move the offscreen aim arrow to under the ball
            _offScreenAimArrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, dragAngle.z));
            _offScreenAimArrow.transform.localScale = new Vector3(dragAmount, 1f, 1f);
        }

        // Sets the shot display
        _shotPower.text = "Shot Power: " + Mathf.RoundToInt(dragAmount * 100) + "%";
    }

    /// <summary>
    /// Hides the shot UI.
    /// </summary>
    private void HideShotUI()
    {
        // Changes the UI only while an arrow is showing, so calling it on every idle frame does
        // little work.
        if (_aimArrow.activeSelf || _offScreenAimArrow.activeSelf)
        {
            _aimArrow.SetActive(false);

            _offScreenAimArrow.SetActive(false);

            _shotPower.text = string.Empty;
        }
    }

    /// <summary>
    /// Resets the ball timers.
    /// </summary>
    private void ResetTimers()
    {
        // Also clears the portal creep tracking, so it restarts with each stroke or reset.
        _hitTimer = 0;
        _rollTimer = 0;
        _portalRollCount = 0;
        _portalPreviousGap = 0;
    }

    #region Invokes

    /// <summary>
    /// Passes the turn to the next player after a short gap and flashes the ball.
    /// </summary>
    private void MultiStickyGap()
    {
        // Runs 0.1 seconds after a sticky ball rests in multiplayer.
        GameState.MoveToNextPlayer();

        Invoke("GreenFlash", 0.1f);
    }

    /// <summary>
    /// Ball is transported to the other side of the map due to the 5 of hearts boon.
    /// </summary>
    private void HitPortal(float yIncrease = 0f)
    {
        // Overshoot past the edge that was crossed; e.g. max x 11.0 gives 0.25, while min x -11.1
        // gives -0.35, so the left side yields a negative value.
        var gap = _ballCollider.bounds.max.x >= 10.75f ? _ballCollider.bounds.max.x - 10.75f : _ballCollider.bounds.min.x + 10.75f; // Finds the distance between ball and portal wall

        var position = Vector2.zero;

        // First choice is the opposite edge, inset by half the collider width so the ball sits
        // just inside; e.g. a ball at x 10.9 with width 0.4 goes to x -10.55.
        if (CurrentBall.transform.position.x > 0) // Right side
            position = new Vector2(-(10.75f - _ballCollider.bounds.size.x * 0.5f), CurrentBall.transform.position.y + yIncrease);
        else
            position = new Vector2(10.75f - _ballCollider.bounds.size.x * 0.5f, CurrentBall.transform.position.y + yIncrease);

        // The ball is moved only if the far-edge spot overlaps no collider on layer 12.
        if (!PortalOverlapCheck(position)) // No wall directly where the ball can be teleported to
        {
            CurrentBall.transform.position = position;
        }
        else
        {
            // When the far edge is blocked, the near-edge spot is only tested: the ball is not
            // moved to it, and its horizontal velocity is flipped below so it bounces back.
            if (CurrentBall.transform.position.x > 0) // Right side
                position = new Vector2(10.75f - _ballCollider.bounds.size.x * 0.5f, CurrentBall.transform.position.y + yIncrease);
            else
                position = new Vector2(-(10.75f - _ballCollider.bounds.size.x * 0.5f), CurrentBall.transform.position.y + yIncrease);

            // An open near-edge spot, or a raise of more than 20 units, ends the search.
            if (!PortalOverlapCheck(position) || yIncrease > 20f)
            {
                if (ModeSettings.BallModifiers[(int)BallModifier.Invisiball]) // 8 of clubs teleporatation trigger visible
                    CurrentBall.TriggerVisibleHit();

                // Usually the ball bounce perfectly up and down, this adds the check if ball is rolling perfectly from the floor or not
                if ((CurrentBall.transform.position.x < 0 && _ballRigidbody.velocity.x < 0) || CurrentBall.transform.position.x > 0 && _ballRigidbody.velocity.x > 0) // Always have the ball bounce left or right
                {
                    // If the gap is bigger, add to the roll count since the ball isn't bouncing perfectly
                    if (gap > _portalPreviousGap)
                        _portalRollCount++;
                    else
                        _portalRollCount = 0;

                    // Stored only on bounces where the ball was moving outward, and compared at
                    // the next such bounce.
                    _portalPreviousGap = gap;

                    _ballRigidbody.velocity = new Vector2(-_ballRigidbody.velocity.x, _ballRigidbody.velocity.y);
                }

                // Under Sticky Ball the ball sticks on the edge line of the side it is on.
                if (ModeSettings.BallModifiers[(int)BallModifier.Sticky_Ball])
                    CurrentBall.Stick(new Vector2(CurrentBall.transform.position.x > 0 ? 10.75f : -10.75f,
                        CurrentBall.transform.position.y));
            }
            else
            {
                // Each retry raises y by a tenth of the ball height; with a height of 0.5 that is
                // 0.05, so up to about 400 nested calls can run before the 20-unit limit ends the
                // search. The return skips scheduling Portal at this level, because the innermost
                // call schedules it.
                HitPortal(yIncrease + _ballCollider.bounds.size.y * 0.1f);
                return;
            }
        }

        // Portal has an empty body; while it is pending for 0.04 seconds, Update does not wrap the
        // ball again before it clears the edge.
        Invoke("Portal", 0.04f);
    }

    private bool PortalOverlapCheck(Vector2 position)
    {
        // Moves the ball to the candidate for a moment, counts overlapping colliders on layer 12,
        // and puts the ball back before returning.
        var oldPos = CurrentBall.transform.position;
        CurrentBall.transform.position = position;

        // At most five overlaps are read; unused slots stay null.
        var colliders = new Collider2D[5];
        _ballCollider.OverlapCollider(new ContactFilter2D(), colliders);
        var count = colliders.Count(c => c != null && c.gameObject.layer == 12);

        CurrentBall.transform.position = oldPos;

        return count > 0;
    }

    /// <summary>
    /// Flash ball green.
    /// </summary>
    private void GreenFlash()
    {

    }

    /// <summary>
    /// Allows ball to be hit again and resets power.
    /// </summary>
    private void JustHit()
    {


    }

    /// <summary>
    /// Allows the ball to hit the other side of the screen after the boon.
    /// </summary>
    private void Portal()
    {

    }

    /// <summary>
    /// Controller delay from switching menus.
    /// </summary>
    private void MenuDelay()
    {


    }

    #endregion

    #region AirConsole

    /// <summary>
    /// Triggers when there's a message on AirConsole.
    /// </summary>
    private void OnMessage(int deviceId, JToken data)
    {
        // If controller is controlling the player
        if (((!ModeSettings.Multiplayer && deviceId == ProfileSystem.SinglePlayerProfile?.ProfileNumber) ||
             (ModeSettings.Multiplayer &&
              deviceId == ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying]?.ProfileNumber)))
        {
            // AirConsole Zoom
            if (data["Zoom"] != null)
            {
                // Only the device whose profile number matches the active player reaches here.
                // Zoom is refused while the ball moves or a new hole is moving in.
                if (ReadyForHit && !HoleCreation.NewHoleMove)
                    CameraSet.CameraZoom();
            }
            // AirConsole Quit
            else if (data["Quit"] != null)
            {
                // Quit opens the pause menu at any time and switches the controller view.
                GameUI.ShowPause();

                AirConsoleSettings.ChangeView();
            }
            // AirConsole Scorecard
            else if (data["Scorecard"] != null)
            {
                if (ReadyForHit && !HoleCreation.NewHoleMove)
                {
                    // The scorecard is shown only while the ball is ready to hit and no new hole
                    // is moving in.
                    GameUI.ShowScorecard();

                    AirConsoleSettings.ChangeView();
                }
            }
            // AirConsole Shoot
            else if (data["Shoot"] != null)
            {
                if (ReadyForHit && GameState.Playing && !HoleCreation.NewHoleMove)
                {
                    // Fires with the stick vector received last; CalcShot drops the shot if the
                    // two axis magnitudes sum to 0.1 or less.
                    AirConsoleShot(true);
                }
            }
            // AirConsole Joystick Movement
            else if (data["joystick-left"] != null)
            {
                if (!(bool)data["joystick-left"]["pressed"])
                    _airConsoleAxis = Vector2.zero;
                else if (data["joystick-left"]["message"] != null)
                {
                    // A missing x or y field defaults to 0, so a message with only x aims
                    // horizontally.
                    float x = 0f;
                    float y = 0f;

                    // Joystick Left X-Axis
                    if (data["joystick-left"]["message"]["x"] != null)
                        x = (float)data["joystick-left"]["message"]["x"];

                    // Joystick Left Y-Axis
                    if (data["joystick-left"]["message"]["y"] != null)
                        y = (float)data["joystick-left"]["message"]["y"];

                    // Stored for the next frame, where AirConsoleShot previews it and a later
                    // Shoot message fires it.
                    _airConsoleAxis = new Vector2(x, y);
                }
            }
        }
    }
    #endregion
}
