/*
 * Builds a random golf course across the screen and animates the switch from one course to the
 * next. Awake seeds UnityEngine.Random from ModeSettings. SetupHole lays out pieces from left to
 * right: flats, slopes, curves and one cup with a flag. It also extends a persistent background of
 * sprite masks, then sets NewHoleMove. While that flag is set, Update calls ColorChange every
 * frame, which advances _lerpTimer and calls MovePrevious. MovePrevious slides the old layout out
 * and the new one in, then swaps them once the timer passes 1.1. Other code asks for a new hole
 * through the static CreateHole flag, which the next Update consumes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

//
// Holds the data for the hole, moving between holes and custom background placement.
//
public class HoleCreation : MonoBehaviour
{
    //
    // Hole pieces available to be chosen from the pool.
    //
    [SerializeField] private GameObject _ground;
    /// <summary>
    /// The three ball prefabs are hidden in Awake; AdjustBall hands one of them to BallProperties
    /// according to the chosen ball shape.
    /// </summary>
    [SerializeField] private Ball _ballCircle;
    [SerializeField] private Ball _ballSquare;
    [SerializeField] private Ball _ballEgg;
    [SerializeField] private GameObject _flat;
    [SerializeField] private GameObject _slope;
    [SerializeField] private GameObject _lowCurve;
    [SerializeField] private GameObject _highCurve;
    [SerializeField] private GameObject _flatMask;
    [SerializeField] private GameObject _curveHillMask;
    [SerializeField] private GameObject _pointHillMask;
    [SerializeField] private GameObject _hole;
    [SerializeField] private GameObject _flag;
    [SerializeField] private List<TextColorAdjust> _uiText;

    /// <summary>
    /// Bottom-left corner of the course: x -10.75 is the left screen edge, and every piece rests
    /// its bottom on y -4.5.
    /// </summary>
    private readonly Vector2 _start = new Vector2(-10.75f, -4.5f);
    /// <summary>
    /// Top-right corner of the last placed piece; x drives the generation loop, and y minus
    /// _start.y is the current ground height. After SetupHole it holds the new layout's right edge,
    /// which the next SetupHole copies into _farX.
    /// </summary>
    private Vector2 _currentEdge;
    /// <summary>
    /// Right edge of the background masks; it persists across holes and is pulled back 5.5 to match
    /// the background slide.
    /// </summary>
    private Vector2 _backEdge;

    /// <summary>
    /// Alpha 0 marks that no hole has been shown yet; ColorChange and MovePrevious test _oldFront.a
    /// to skip the animation for the first hole.
    /// </summary>
    private Color _oldBack = new Color(0, 0, 0, 0);
    private Color _newBack = new Color(0, 0, 0, 0);
    private Color _oldFront = new Color(0, 0, 0, 0);
    private Color _newFront = new Color(0, 0, 0, 0);

    /// <summary>
    /// Reset to 0 by SetupHole and advanced in ColorChange; a value above 1.1 ends a transition.
    /// </summary>
    private float _lerpTimer;
    private GameObject _newHole;

    /// <summary>
    /// Right edge of the previous layout, used as the distance the old hole travels out and the new
    /// hole travels in.
    /// </summary>
    private float _farX;
    /// <summary>
    /// Where the ball is placed once the new hole has slid in, set while the first flat piece is
    /// built.
    /// </summary>
    private Vector2 _ballPosition;

    private GameObject _currentHole;
	private GameObject _background;
	private int _backgroundType;
    /// <summary>
    /// Static so that CreateHole can set it without an instance; Update reacts to it on the next
    /// frame.
    /// </summary>
    private static bool _createNewHole;

    //
    // Check if the hole is to be moved.
    //
    public static bool NewHoleMove { get; private set; }

    private void Awake()
    {
        // Statics outlive scene loads, so a request left over from an earlier scene is cleared
        // here.
        _createNewHole = false;
		
        // The Menu scene leaves the random state as it is.
        if (gameObject.scene.name != "Menu")
        {
            // Seed type 0 outside mode 2 records the seed in use into ModeSettings.Seed.
            if (ModeSettings.SeedType == 0 && ModeSettings.Mode != 2)
            {
                ModeSettings.Seed = UnityEngine.Random.seed;
                UnityEngine.Random.seed = ModeSettings.Seed;
            }
            else if (ModeSettings.SeedType == 1)
            {
                UnityEngine.Random.seed = ModeSettings.Seed;
            }
            else if (ModeSettings.SeedType == 2)
            {
                // Joins month, day, year and mode as digits, so the same calendar day and mode
                // produce the same string and therefore the same sequence.
                string temp = DateTime.Now.Date.Month + DateTime.Now.Date.Day.ToString() + DateTime.Now.Date.Year + ModeSettings.Mode;
                UnityEngine.Random.seed = int.Parse(temp);
                // Reseeds with a number drawn from that first seed, so the final seed spans the
                // whole int range rather than the digit string itself.
                UnityEngine.Random.seed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
                ModeSettings.Seed = 0;
            }
            else if (ModeSettings.SeedType == 0 && ModeSettings.Mode == 2)
            {
                // In mode 2 with seed type 0, a non-zero EndlessSeed in the profile resumes the
                // stored sequence; 0 means nothing is stored.
                ModeSettings.Seed = 0;
                if (ProfileSystem.SinglePlayerProfile.EndlessSeed != 0)
                {
                    UnityEngine.Random.seed = ProfileSystem.SinglePlayerProfile.EndlessSeed;
                }
            }
            else
            {
                ModeSettings.Seed = 0;
            }
        }
        
        _ballCircle.gameObject.SetActive(false);
        _ballSquare.gameObject.SetActive(false);
        _ballEgg.gameObject.SetActive(false);
    }

    //
    // Setup game.
    //
    private void Start()
    {
        // BallProperties.CurrentBall must be set before SetupHole, which reads and hides it.
        AdjustBall();

        if (gameObject.scene.name == "Menu")
        {
            // In the Menu scene a new course is generated every 8 seconds; InvokeRepeating finds
            // SetupHole by its name string, so renaming the method breaks this call.
            InvokeRepeating("SetupHole", 0, 8.0f);
        }
        else
        {
            SetupHole();
        }
    }

    private void Update()
    {
        //
        // Game states.
        //     
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Only in the Windows editor: Insert reloads the scene, Delete calls GameState.Holed,
            // and P saves a screenshot named with the UTC file time.
            if (Input.GetKeyDown(KeyCode.Insert))
            {
                SceneManager.LoadScene(gameObject.scene.name);
            }

            if (Input.GetKeyDown(KeyCode.Delete))
            {
                GameState.Holed();
            }

            if (Input.GetKeyDown(KeyCode.P))
            {
                ScreenCapture.CaptureScreenshot("Screen" + DateTime.Now.ToFileTimeUtc() + ".png");
            }
        }

        //
        // Lerp the holes when moving offset.
        //
        if (NewHoleMove)
        {
            // Runs every frame until ColorChange clears NewHoleMove after the timer passes 1.1.
            ColorChange();
        }
        
        if (_createNewHole)
        {
            // Generation is deferred to this instance's Update, so CreateHole can be called from
            // anywhere.
            SetupHole();
        }
    }

    /// <summary>
    /// Only sets the request flag; the hole is built on the next Update, and SetupHole clears the
    /// flag.
    /// </summary>
    public static void CreateHole()
    {
        _createNewHole = true;
    }

    //
    // Add an item to the list of UI text.
    //
    public void AddUiText(TextColorAdjust text)
    {
        _uiText.Add(text);
    }

    //
    // Move the previously used hole out of view and move the new hole into view.
    //
    public void MovePrevious()
    {
        // Skipped for the first hole, when there is no previous color set. As the timer goes from
        // 0 to 1, the old hole moves from 0 to -(10.75 + _farX); Vector2.Lerp clamps, so it stays
        // there afterwards.
        if (!Mathf.Approximately(_oldFront.a, 0f) && _currentHole)
        {
            _currentHole.transform.position = Vector2.Lerp(Vector2.zero, new Vector2(-(10.75f + _farX), 0), _lerpTimer);

            if (_background)
            {
                // The background slides 5.5 to the left during each transition, the same distance
                // the background build extends past the screen.
                _background.transform.position = Vector2.Lerp(Vector2.zero, new Vector2(-5.5f, 0f), _lerpTimer);
            }
            
            if (_lerpTimer > 1.1f)
            {
                _currentHole.SetActive(false);
            }
        }

        // The check _currentHole != _newHole makes this swap run once per transition. It turns
        // colliders back on and puts the ball on its spawn point. It then destroys the old layout
        // and makes the new one current.
        if (_lerpTimer > 1.1f && _currentHole != _newHole)
        {
            foreach (BoxCollider2D child in _newHole.GetComponentsInChildren<BoxCollider2D>())
            {
                child.enabled = true;
            }
            
            foreach (PolygonCollider2D child in _newHole.GetComponentsInChildren<PolygonCollider2D>())
            {
                child.enabled = true;
            }

            AdjustBall();

            BallProperties.CurrentBall.gameObject.SetActive(true);
            BallProperties.CurrentBall.transform.position = _ballPosition;
            Destroy(_currentHole);
            _currentHole = _newHole;
			
			if (_background)
			{
                //
                // This repositions the background masks to be ahead of the previously used masks.
                //
                if (_background.transform.position.x < 0f)
                {
                    foreach (SpriteMask child in _background.GetComponentsInChildren<SpriteMask>())
                    {
                        // The parent is reset to zero and each mask is moved 5.5 left locally, so
                        // world positions stay where the slide left them and the next slide starts
                        // from 0 again.
                        _background.transform.position = Vector2.zero;
                        child.transform.localPosition += new Vector3(-5.5f, 0f, 0f);
                    }
                }
            }
		}

        if (_newHole)
        {
            // The new hole moves from 10.75 + _farX, just off the right edge, to 0. This overrides
            // the Translate done in SetupHole.
            _newHole.transform.position = Vector2.Lerp(new Vector2(10.75f + _farX, 0), Vector2.zero, _lerpTimer);
            // Needs a child at the path "Hole/Empty Hole" with a BoxCollider2D in the cup prefab;
            // its bounds are refreshed every frame of the slide.
            BallProperties.HoleBounds = _newHole.transform.Find("Hole/Empty Hole").GetComponent<BoxCollider2D>().bounds;
        }
    }

    //
    // Generate the hole.
    //
    private void SetupHole()
    {
        if (gameObject.scene.name != "Menu" && ModeSettings.SeedType == 0 && ModeSettings.Mode == 2 && GameState.Playing)
        {
            // In mode 2 with seed type 0, each hole generated during play writes the current seed
            // to the profile and reseeds with it. Awake reads that value back on the next load.
            ProfileSystem.SinglePlayerProfile.EndlessSeed = UnityEngine.Random.seed;
            UnityEngine.Random.seed = ProfileSystem.SinglePlayerProfile.EndlessSeed;
        }
        
        _createNewHole = false;
        // The ball stays hidden for the whole transition; MovePrevious turns it back on.
        BallProperties.CurrentBall.gameObject.SetActive(false);
        
        if (gameObject.scene.name == "Menu")
        {
            if (ModeSettings.RandomModifiers)
            {
                ModeSettings.SelectRandomModifiers();
            }
        }
        else
        {
            if (ModeSettings.RandomModifiers)
            {
                ModeSettings.SelectRandomModifiers();
                AdjustBall();
                GameUI.DisplayRandom();
            }

            BallProperties.NewSize();
        }
        
        if (_currentHole)
        {
            // The flag, pole and cup of the outgoing hole are retagged. FindGameObjectWithTag
            // further down must then return the newly built flag. These tags must exist while a
            // current hole is present.
            GameObject.FindGameObjectWithTag("Flag").tag = "PreviousFlag";
            GameObject.FindGameObjectWithTag("FlagPole").tag = "PreviousFlag";
            GameObject.FindGameObjectWithTag("Hole").tag = "PreviousFlag";
            _currentHole.tag = "OldHole";
        }

        // Taken before _currentEdge is reset; on the first call _currentEdge is still (0,0), so
        // _farX is 0.
        _farX = _currentEdge.x;
        bool createdHole = false;
        int previousHole = 0;
        // Empty parent for every piece of the new layout, so it can be moved, recolored and
        // destroyed as one object.
        _newHole = new GameObject();
        _currentEdge = _start;
        _newHole.name = "Hole";

        //
        // Create each item until reaching the edge of the game screen.
        //
        while (_currentEdge.x < 10.75f)
        {
            // After the remapping below, the roll means: 0 a plain flat (or the cup), 1 a flat
            // with a slope, 2 a flat with a mirrored slope, 3 a high curve, 4 a low curve. With
            // all three modifiers on, the count is 5 and all five values occur.
            int hole = UnityEngine.Random.Range(0, 100);
            int pieceTypeCount = 0;

            if (ModeSettings.CourseModifiers[(int)CourseModifier.Flat_Lands])
            {
                pieceTypeCount += 1;
            }

            if (ModeSettings.CourseModifiers[(int)CourseModifier.Hilly])
            {
                pieceTypeCount += 2;
            }

            if (ModeSettings.CourseModifiers[(int)CourseModifier.Curves])
            {
                pieceTypeCount += 2;
            }

            // Piece type is picked by reducing a 0..99 roll modulo the count of piece types the
            // enabled course modifiers allow, then shifting it past disabled types; with no
            // modifier enabled pieceTypeCount stays 0 and the modulo throws DivideByZeroException.
            hole %= pieceTypeCount;

            if (!ModeSettings.CourseModifiers[(int)CourseModifier.Flat_Lands])
            {
                // Without Flat Lands the value 0 (which places the cup early) can never come out,
                // so the cup only appears once the edge passes 6.1.
                hole += 1;
            }

            // Without Hilly the slope values 1 and 2 are skipped, so a non-zero roll lands on
            // 3 or above and always becomes a curve.
            if (!ModeSettings.CourseModifiers[(int)CourseModifier.Hilly] && hole > 0)
            {
                hole += 2;
            }

            //
            // Create the hole piece with its flag.
            //
            if ((hole == 0 && _currentEdge.x > 0) || _currentEdge.x > 6.1f)
            {
                if (!createdHole)
                {
                    GameObject temp = Instantiate(_hole, new Vector3(0, 0, 0), _flat.transform.rotation);

                    // The height is random between 2.2 and the current ground height. When the
                    // ground is lower than 2.2, Random.Range returns a value between the two in
                    // either order.
                    temp.transform.localScale = new Vector3(2.2f, UnityEngine.Random.Range(2.2f, _currentEdge.y - _start.y), 1);

                    if (temp.transform.localScale.y < 1f)
                    {
                        // Heights below 1 are mirrored about 1, for example 0.8 becomes 1.2.
                        temp.transform.localScale = new Vector3(2.2f, 1f + (1f - temp.transform.localScale.y), 1);
                    }

                    // Every piece is placed by its center: the edge plus half the width, and
                    // _start.y plus half the height, so its bottom sits on the course floor.
                    temp.transform.position = new Vector3(_currentEdge.x + temp.transform.localScale.x * 0.5f, _start.y + temp.transform.localScale.y * 0.5f, 0);

                    temp.name = "Hole";
                    // Advances by the cup's width of 2.2 minus 0.001, so neighbouring pieces
                    // overlap slightly.
                    _currentEdge = new Vector2(_currentEdge.x + 2.199f, _start.y + temp.transform.localScale.y);

                    createdHole = true;
                    hole = 0;
                    temp.transform.SetParent(_newHole.transform);

                    GameObject flag = Instantiate(_flag, temp.transform.position, _flat.transform.rotation);
                    flag.transform.SetParent(temp.transform);
                    flag.name = "Flag";
                    previousHole = hole;
                    // previousHole is already 0 here, because the end-of-loop assignment is
                    // skipped.
                    continue;
                }
            }

            //
            // 2 out of 3 are flat pieces.
            //
            if (hole <= 2 || Mathf.Approximately(_currentEdge.x, -10.75f))
            {
                GameObject temp = Instantiate(_flat, new Vector3(0, 0, 0), _flat.transform.rotation);
                
                if (previousHole == 1)
                {
                    // After a slope, the height is kept between 1 and the current height, so the
                    // ground does not rise above the slope's base.
                    temp.transform.localScale = new Vector3(UnityEngine.Random.Range(1f, 3f), UnityEngine.Random.Range(1f, _currentEdge.y - _start.y), 1);
                }
                else if (previousHole >= 2)
                {
                    // After a mirrored slope or a curve, the range runs from h to 4-h, where h is
                    // the current height. For h = 1.5 that is 1.5 to 2.5. For h = 5 it is 5 to -1,
                    // which can give a negative value that is handled below.
                    temp.transform.localScale = new Vector3(UnityEngine.Random.Range(1f, 3f), UnityEngine.Random.Range(_currentEdge.y - _start.y, 4 - (_currentEdge.y - _start.y)), 1);
                }
                else
                {
                    temp.transform.localScale = new Vector3(UnityEngine.Random.Range(1f, 3f), UnityEngine.Random.Range(1f, 4f), 1);
                }

                if (temp.transform.localScale.y < 0f)
                {
                    // A negative height is turned positive by dropping its sign.
                    temp.transform.localScale = new Vector3(temp.transform.localScale.x, -temp.transform.localScale.y, 1);
                }

                temp.transform.position = new Vector3(_currentEdge.x + temp.transform.localScale.x * 0.5f, _start.y + temp.transform.localScale.y * 0.5f, 0);

                temp.name = "Flat";

                
                if (Mathf.Approximately(_currentEdge.x, -10.75f))
                {
                    // Setting 0 keeps a slope off the starting flat.
                    hole = 0;

                    // Do this so the ball spawns 1/2 to 1/4 away from the edge of the screen and uses the same position as the previous hole.
                    if (temp.transform.localScale.x < 1.5f || temp.transform.localScale.y < 2)
                    {
                        temp.transform.localScale = new Vector3(UnityEngine.Random.Range(1.5f, 3f), UnityEngine.Random.Range(2f, 4.5f), 1f);
                        temp.transform.position = new Vector3(_currentEdge.x + temp.transform.localScale.x * 0.5f, _start.y + temp.transform.localScale.y * 0.5f, 0);
                    }
                    // The ball spawns a quarter of its own height above the top face, while
                    // StartPosition sits exactly on the top face.
                    _ballPosition = new Vector2(temp.transform.position.x, temp.transform.position.y + temp.transform.localScale.y * 0.5f + BallProperties.CurrentBall.transform.localScale.y * 0.25f);
                    BallProperties.StartPosition = new Vector2(temp.transform.position.x, temp.transform.position.y + temp.transform.localScale.y * 0.5f);

                    if (ModeSettings.Multiplayer)
                    {
                        if (gameObject.scene.name != "Menu")
                        {
                            // In multiplayer outside the menu, the per-player position and
                            // rotation lists are rebuilt with PlayerCount + 2 entries. Each entry
                            // holds the start position and the current ball rotation.
                            BallProperties.MultiPos.Clear();
                            BallProperties.MultiRotation.Clear();
                            BallProperties.MultiStickyPos.Clear();
                            BallProperties.MultiStickyRotation.Clear();

                            AdjustBall();

                            for (int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
                            {
                                BallProperties.MultiPos.Add(BallProperties.StartPosition);
                                BallProperties.MultiRotation.Add(BallProperties.CurrentBall.transform.eulerAngles);
                                BallProperties.MultiStickyPos.Add(BallProperties.StartPosition);
                                BallProperties.MultiStickyRotation.Add(BallProperties.CurrentBall.transform.eulerAngles);
                            }
                        }
                    }
                }

                temp.transform.SetParent(_newHole.transform);

                // The edge before this flat, kept so a slope after a slope can be limited by the
                // earlier height.
                Vector2 lastFlat = _currentEdge;
                // Advances by the flat's width minus the 0.001 overlap; the new height is the
                // flat's top.
                _currentEdge = new Vector2(_currentEdge.x + temp.transform.localScale.x - 0.001f, _start.y + temp.transform.localScale.y);

                if (hole != 0)
                {
                    GameObject temp2 = Instantiate(_slope, new Vector3(0, 0, 0), _slope.transform.rotation);

                    if (previousHole == 1)
                    {
                        // After a slope, the height range ends at the earlier height minus this
                        // flat's height, which can be negative. In that case the sign is dropped
                        // below.
                        temp2.transform.localScale = new Vector3(UnityEngine.Random.Range(1f, temp.transform.localScale.x), UnityEngine.Random.Range(0.5f, lastFlat.y - _currentEdge.y), 1f);
                    }
                    else
                    {
                        temp2.transform.localScale = new Vector3(UnityEngine.Random.Range(1f, temp.transform.localScale.x), UnityEngine.Random.Range(0.5f, 3f), 1);
                    }

                    if (temp2.transform.localScale.y < 0f)
                    {
                        temp2.transform.localScale = new Vector3(temp2.transform.localScale.x, -temp2.transform.localScale.y, 1);
                    }

                    // The slope's left edge lines up with the flat's left edge, and its bottom
                    // sits on the flat's top; its width is at most the flat's width.
                    temp2.transform.position = new Vector3(_currentEdge.x - temp.transform.localScale.x + temp2.transform.localScale.x * 0.5f + 0.001f, _currentEdge.y + temp2.transform.localScale.y * 0.5f - 0.001f, 0);
                    if (hole == 2)
                    {
                        // A negative x scale mirrors the slope. The scale is now negative, so the
                        // position works out to the flat's right edge minus half the slope's
                        // width, and the two right edges line up.
                        temp2.transform.localScale = new Vector3(temp2.transform.localScale.x * -1, temp2.transform.localScale.y, 1);
                        temp2.transform.position = new Vector3(_currentEdge.x - temp2.transform.localScale.x * -0.5f + 0.001f, _currentEdge.y + temp2.transform.localScale.y * 0.5f - 0.001f, 0);
                    }

                    temp2.name = "Slope";

                    if (hole == 2)
                    {
                        // Only a mirrored slope raises the edge height, and only by half the
                        // slope's height, for the next piece's height rule.
                        _currentEdge = new Vector2(_currentEdge.x - 0.001f, _currentEdge.y + temp2.transform.localScale.y * 0.5f);
                    }

                    temp2.transform.SetParent(_newHole.transform);
                }
            }
            //
            // 1 out of 3 created using this, split between high/low curve.
            //
            else if (hole > 2)
            {
                // A roll of 3 picks the high curve and 4 the low one.
                GameObject temp = Instantiate(hole == 3 ? _highCurve : _lowCurve, new Vector3(0, 0, 0), _flat.transform.rotation);

                // The height runs from 1 to the current ground height; when the ground is below 1,
                // the value falls between the two.
                temp.transform.localScale = new Vector3(UnityEngine.Random.Range(1f, 3f), UnityEngine.Random.Range(1f, _currentEdge.y - _start.y), 1);

                if (temp.transform.localScale.y < 0f)
                {
                    temp.transform.localScale = new Vector3(temp.transform.localScale.x, -temp.transform.localScale.y, 1);
                }

                temp.name = "Curve";

                // The low curve advances the edge by 0.965 of its width and the high curve by
                // 0.9825, each placed at half that distance. Following pieces then start where the
                // curve's shape ends.
                if (hole == 4)
                {
                    temp.transform.position = new Vector3(_currentEdge.x + temp.transform.localScale.x * 0.4825f, _start.y + temp.transform.localScale.y * 0.5f, 0);
                    _currentEdge = new Vector2(_currentEdge.x + temp.transform.localScale.x * 0.965f - 0.001f, _start.y + temp.transform.localScale.y);
                }
                else
                {
                    temp.transform.position = new Vector3(_currentEdge.x + temp.transform.localScale.x * 0.49125f, _start.y + temp.transform.localScale.y * 0.5f, 0);
                    _currentEdge = new Vector2(_currentEdge.x + temp.transform.localScale.x * 0.9825f - 0.001f, _start.y + temp.transform.localScale.y);
                }

                if (previousHole == 4)
                {
                    // After a low curve, the piece and the edge move right by 1.25% of this
                    // curve's width.
                    temp.transform.position += new Vector3(temp.transform.localScale.x * 0.0125f, 0, 0);
                    _currentEdge += new Vector2(temp.transform.localScale.x * 0.0125f, 0);
                }

                temp.transform.SetParent(_newHole.transform);
            }
            
            previousHole = hole;
        }

        // For example, a front of (0.2, 0.6, 0.5) gives a back of (0.8, 0.35, 0.5): red inverted,
        // green lowered by 0.25, blue unchanged.
        Color tempFront = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
        Color tempBack = new Color(1f - tempFront.r, tempFront.g - 0.25f, tempFront.b);

        if (tempFront.g < 0.25f)
        {
            // When green is below 0.25 it is raised instead and blue is lowered, for example (0.4,
            // 0.1, 0.7) gives (0.6, 0.35, 0.45).
            tempBack = new Color(1f - tempFront.r, tempFront.g + 0.25f, tempFront.b - 0.25f);
        }

        _newFront = tempFront;
        _newBack = tempBack;

        foreach (SpriteRenderer render in _newHole.GetComponentsInChildren<SpriteRenderer>())
        {
            // Sprites on layer 12 start at the old front color, so ColorChange can fade them to
            // the new one.
            if (render.gameObject.layer == 12)
            {
                render.color = _oldFront;
            }
        }

        // Colliders on both layouts stay off during the slide; MovePrevious turns on the new
        // hole's colliders at the swap.
        foreach (BoxCollider2D child in _newHole.GetComponentsInChildren<BoxCollider2D>())
        {
            child.enabled = false;
        }

        foreach (PolygonCollider2D child in _newHole.GetComponentsInChildren<PolygonCollider2D>())
        {
            child.enabled = false;
        }

        if (_currentHole)
        {
            foreach (BoxCollider2D child in _currentHole.GetComponentsInChildren<BoxCollider2D>())
            {
                child.enabled = false;
            }

            foreach (PolygonCollider2D child in _currentHole.GetComponentsInChildren<PolygonCollider2D>())
            {
                child.enabled = false;
            }
        }

        _ground.GetComponent<SpriteRenderer>().color = _oldFront;
        CameraSet.SetBackground(_oldBack);
        // The flag gets the inverse of the new background color; it is the new flag because the
        // old ones were retagged above.
        GameObject.FindGameObjectWithTag("Flag").GetComponent<SpriteRenderer>().color = new Color(1 - _newBack.r, 1 - _newBack.g, 1 - _newBack.b);
        GameObject.FindGameObjectWithTag("FlagPole").GetComponent<SpriteRenderer>().color = Color.white;

        _lerpTimer = 0;

        // Each UI text gets the new background, the new front and the old front to adjust its
        // color.
        foreach (TextColorAdjust text in _uiText)
        {
            text.CheckColor(_newBack, _newFront, _oldFront);
        }

        NewHoleMove = true;
        // This offset is temporary; MovePrevious sets the absolute position on its first call.
        _newHole.transform.Translate(_farX - _start.x, 0, 0);

        // This controls the placement of the background pieces.
        float wide = _background ? 16.25f : 10.75f;

        if (!_background)
        {
            // Built once: a 50 by 100 black sprite at z 1 with alpha 0.125 (1 - 0.875), visible
            // only inside the masks, with its collider removed.
            _background = new GameObject();
            _background.name = "Background";
            _backEdge = _start - new Vector2(5, 0);

            GameObject temp = Instantiate(_flat, new Vector3(0, 0, 0), _flat.transform.rotation);
            temp.transform.localScale = new Vector3(50f, 100, 0);
            temp.transform.position = new Vector3(0, 0, 1);
            temp.GetComponent<SpriteRenderer>().color = Color.black - new Color(0, 0, 0, 0.875f);
            temp.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
            temp.name = "Background";
            temp.transform.SetParent(_background.transform);
            Destroy(temp.GetComponent<Collider2D>());
            // The mask style (0 flat, 1 curved hill, 2 pointed hill) is chosen once for the
            // lifetime of the background object.
            _backgroundType = UnityEngine.Random.Range(0, 99) % 3;
        }

        int count = 0;
        // Stops after placing exactly one piece past the target: the first iteration that starts
        // at or beyond wide increments count to 1 and still places a piece.
        while (_backEdge.x < wide || count < 1)
        {
            Vector2 backPrevious = _backEdge;

            if (_backEdge.x >= wide)
            {
                count++;
            }

            switch (_backgroundType)
            {
                case 0:

                    GameObject temp = Instantiate(_flatMask, new Vector3(0, 0, 0), _flatMask.transform.rotation);

                    // Flat masks are narrow (0.25 to 0.75) and tall (3.75 to 7.5), placed side by
                    // side with the 0.001 overlap.
                    temp.transform.localScale = new Vector3(UnityEngine.Random.Range(.25f, .75f), UnityEngine.Random.Range(3.75f, 7.5f), 1);

                    temp.transform.position = new Vector3(_backEdge.x + temp.transform.localScale.x * 0.5f, _start.y + temp.transform.localScale.y * 0.5f, 1f);

                    temp.name = "Flat";

                    temp.transform.SetParent(_background.transform);

                    _backEdge = new Vector2(_backEdge.x + temp.transform.localScale.x - 0.001f, _start.y + temp.transform.localScale.y);


                    break;
                case 1:

                    GameObject temp2 = Instantiate(_curveHillMask, new Vector3(0, 0, 0), _curveHillMask.transform.rotation);

                    temp2.transform.localScale = new Vector3(UnityEngine.Random.Range(10f, 20f), UnityEngine.Random.Range(7.5f, 12.5f), 1);

                    temp2.transform.position = new Vector3(_backEdge.x + temp2.transform.localScale.x * 0.125f, _start.y + temp2.transform.localScale.y * 0.5f, 1f);

                    temp2.name = "Curve Hill";
                    temp2.transform.SetParent(_background.transform);

                    // Curved hills advance by only a quarter of their 10 to 20 width, so they
                    // overlap heavily.
                    _backEdge = new Vector2(_backEdge.x + temp2.transform.localScale.x * 0.25f, _start.y + temp2.transform.localScale.y);
                    break;
                case 2:
                    GameObject temp3 = Instantiate(_pointHillMask, new Vector3(0, 0, 0), _pointHillMask.transform.rotation);

                    temp3.transform.localScale = new Vector3(UnityEngine.Random.Range(3.75f, 7.5f), UnityEngine.Random.Range(3f, 9f), 1);

                    temp3.transform.position = new Vector3(_backEdge.x + temp3.transform.localScale.x * 0.25f, _start.y + temp3.transform.localScale.y * 0.5f, 1f);

                    temp3.name = "Curve Hill";
                    temp3.transform.SetParent(_background.transform);

                    // Pointed hills advance by an eighth of their width.
                    _backEdge = new Vector2(_backEdge.x + temp3.transform.localScale.x * 0.125f, _start.y + temp3.transform.localScale.y);
                    break;
            }
        }

        //Destroy old parts of background.
        foreach (SpriteMask mask in _background.GetComponentsInChildren<SpriteMask>())
        {
            // Masks past -17.5 have slid off the left and are removed.
            if (mask.transform.position.x < -17.5f)
            {
                Destroy(mask.gameObject);
            }
        }

        if (_backEdge.x >= 16.25f)
        {
            // Pulls the edge back by the same 5.5 that MovePrevious shifts the masks, keeping the
            // edge aligned with their new positions.
            _backEdge = new Vector2(_backEdge.x - 5.5f, _backEdge.y);
        }
    }

    //
    // Change the hole colors and move every hole to the previous.
    //
    private void ColorChange()
    {
        // Grows by 0.5 per second, so the timer passes 1.1 after about 2.2 seconds.
        _lerpTimer += Time.smoothDeltaTime * 0.5f;

        if (Mathf.Approximately(_oldFront.a, 0))
        {
            // For the first hole there is nothing to fade from, so the timer jumps past 1.1 and
            // the new colors are applied at once.
            _lerpTimer = 1.11f;

            if (_newHole)
            {
                foreach (SpriteRenderer render in _newHole.GetComponentsInChildren<SpriteRenderer>())
                {
                    if (render.gameObject.layer == 12)
                    {
                        render.color = _newFront;
                    }
                }
            }

            _ground.GetComponent<SpriteRenderer>().color = _newFront;
            CameraSet.SetBackground(_newBack);
        }

        // Called after the timer update, so the positions and the swap use this frame's value.
        MovePrevious();

        if (_lerpTimer <= 1.1f)
        {
            if (_newHole)
            {
                foreach (SpriteRenderer render in _newHole.GetComponentsInChildren<SpriteRenderer>())
                {
                    if (render.gameObject.layer == 12)
                    {
                        // Color.Lerp clamps the timer, so colors hold at the new values between
                        // 1.0 and 1.1.
                        render.color = Color.Lerp(_oldFront, _newFront, _lerpTimer);
                    }
                }
            }

            _ground.GetComponent<SpriteRenderer>().color = Color.Lerp(_oldFront, _newFront, _lerpTimer);
            CameraSet.SetBackground(Color.Lerp(_oldBack, _newBack, _lerpTimer));
        }
        else
        {
            NewHoleMove = false;
            // The new colors become the starting point of the next transition; their alpha is 1,
            // so later holes animate.
            _oldFront = _newFront;
            _oldBack = _newBack;

            if (gameObject.scene.name != "Menu")
            {
                GameUI.ActivateUI(true);
            }
        }
    }

    /// <summary>
    /// The square ball is turned 45 degrees and the egg is set to zero rotation; the circle keeps
    /// whatever rotation it had.
    /// </summary>
    private void AdjustBall()
    {
        if (ModeSettings.BallShapeModifier == (int)BallShape.Square)
        {
            BallProperties.SetBall(_ballSquare);
        }
        else if (ModeSettings.BallShapeModifier == (int)BallShape.Egg)
        {
            BallProperties.SetBall(_ballEgg);
        }
        else
        {
            BallProperties.SetBall(_ballCircle);
        }

        if (ModeSettings.BallShapeModifier == (int)BallShape.Square)
        {
            BallProperties.CurrentBall.transform.eulerAngles = new Vector3(0, 0, 45);
        }
        else if (ModeSettings.BallShapeModifier == (int)BallShape.Egg)
        {
            BallProperties.CurrentBall.transform.eulerAngles = Vector3.zero;
        }
    }
}
