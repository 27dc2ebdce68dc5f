/*
 * Drives the main menu: Awake arranges the base buttons and the play-in panel according to whether
 * Google Play or Game Center is switched on, and Update keeps that panel's visibility in step with
 * those toggles afterwards. While enabled, the menu subscribes to BestFit.ResolutionChange and
 * refits its button text. Social actions first check the toggles, then either open the platform UI
 * or start authentication.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{


    [SerializeField] GameObject _mainMenuSelected;
    [SerializeField] GameObject _exitButton;
    [SerializeField] Button _passAndPlayButton;
    [SerializeField] GameObject _playIn;
    /// <summary>
    /// Awake reads indices 0 to 3 always and index 4 when a social platform is on, so the array
    /// must hold at least that many buttons.
    /// </summary>
    [SerializeField] GameObject[] _baseButtons;


    public GameObject MainMenuSelected { get { return _mainMenuSelected; } }
    public Button PassAndPlayButton { get { return _passAndPlayButton; } }
    public GameObject ExitButton { get { return _exitButton; } }
    public GameObject BaseObject { get; private set; }



    void Awake()
	{
        // The first child becomes BaseObject, so the prefab's child order matters.
        BaseObject = transform.GetChild( 0 ).gameObject;

        // With a social platform on, every base button moves down by 0.125 in anchor space to make
        // room for the play-in panel: button 0 goes from y 0.5–0.6 to 0.375–0.475.
        _baseButtons[0].transform.GetComponent<RectTransform>().anchorMin = !SocialSystemToggle.GooglePlay && !SocialSystemToggle.GameCenter ? new Vector2( .505f, .5f ) : new Vector2( .505f, .375f );
        _baseButtons[0].transform.GetComponent<RectTransform>().anchorMax = !SocialSystemToggle.GooglePlay && !SocialSystemToggle.GameCenter ? new Vector2( .825f,  .6f ) : new Vector2( .825f, .475f );
        _baseButtons[1].transform.GetComponent<RectTransform>().anchorMin = !SocialSystemToggle.GooglePlay && !SocialSystemToggle.GameCenter ? new Vector2( .505f, .375f ) : new Vector2( .505f, .25f );
        _baseButtons[1].transform.GetComponent<RectTransform>().anchorMax = !SocialSystemToggle.GooglePlay && !SocialSystemToggle.GameCenter ? new Vector2( .825f, .475f ) : new Vector2( .825f, .35f );


        _baseButtons[2].transform.GetComponent<RectTransform>().anchorMin = !SocialSystemToggle.GooglePlay && !SocialSystemToggle.GameCenter ? new Vector2( .34f,  .25f ) : new Vector2( .34f, .125f );
        _baseButtons[2].transform.GetComponent<RectTransform>().anchorMax = !SocialSystemToggle.GooglePlay && !SocialSystemToggle.GameCenter ? new Vector2( .66f,  .35f ) : new Vector2( .66f, .225f );

        _baseButtons[3].transform.GetComponent<RectTransform>().anchorMin = !SocialSystemToggle.GooglePlay && !SocialSystemToggle.GameCenter ? new Vector2( .175f, .375f ) : new Vector2( .175f, .25f );
        _baseButtons[3].transform.GetComponent<RectTransform>().anchorMax = !SocialSystemToggle.GooglePlay && !SocialSystemToggle.GameCenter ? new Vector2( .495f, .475f ) : new Vector2( .495f, .35f );

        
        if ( SocialSystemToggle.GooglePlay || SocialSystemToggle.GameCenter )
        {
            // Navigation is a struct, so the copy is edited and then assigned back; without that
            // assignment the change would be lost. The play-in panel needs at least two children.
            var nav = _baseButtons[0].GetComponent<Button>().navigation;
            nav.selectOnLeft = _playIn.transform.GetChild(1).GetComponent<Button>();
            _baseButtons[0].GetComponent<Button>().navigation = nav;

            nav = _baseButtons[4].GetComponent<Button>().navigation;
            nav.selectOnRight = _playIn.transform.GetChild( 0 ).GetComponent<Button>();
            _baseButtons[4].GetComponent<Button>().navigation = nav;
        }

        _playIn.SetActive(SocialSystemToggle.GooglePlay || SocialSystemToggle.GameCenter);
    }


    /// <summary>
    /// Runs after OnEnable's first fit, so text is fitted twice on the first activation.
    /// </summary>
    void Start()
    {
        BestFitText();
    }

    void OnEnable()
    {
        BestFit.ResolutionChange += BestFitText;

        BestFitText();
    }


    void OnDisable()
    {
        // Unsubscribing keeps a disabled menu from refitting on resolution changes.
        BestFit.ResolutionChange -= BestFitText;
    }


    void Update()
    {
        // The toggles are polled each frame and SetActive is called only when the panel's state
        // differs.
        if (SocialSystemToggle.GooglePlay || SocialSystemToggle.GameCenter)
        {
            if (!_playIn.activeSelf)
            {
                _playIn.SetActive(true);

            }
        }
        else if (_playIn.activeSelf)
        {
            _playIn.SetActive(false);

        }
    }



    #region FUNCTIONS
    /// <summary>
    /// Stores the object exposed through MainMenuSelected.
    /// </summary>
    public void SetSelected( GameObject selected )
    {
        _mainMenuSelected = selected;
    }


    public void CloseGame()
    {
        Application.Quit();
    }


    public void SocialLogIn()
    {
        if (SocialSystemToggle.GooglePlay || SocialSystemToggle.GameCenter)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                Debug.Log(success ? "Authentication successful" : "Authentication failed");
            });
        }
    }


    public void SocialAchievements()
    {
        if (SocialSystemToggle.GooglePlay || SocialSystemToggle.GameCenter)
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowAchievementsUI();
            }
            else
            {
                // Only starts authentication; the achievements UI is not opened afterwards, so the
                // player must press again.
                SocialLogIn();
            }
        }
    }


    public void SocialLeaderboards()
    {
        if (SocialSystemToggle.GooglePlay || SocialSystemToggle.GameCenter)
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowLeaderboardUI();
            }
            else
            {
                SocialLogIn();
            }
        }
    }
	

    public void BestFitText()
    {
		// Passing true includes buttons on inactive children, so hidden panels are fitted as well.
		GetComponentsInChildren<Button>( true ).BestFit( true, null );
    }
	#endregion //FUNCTIONS
    
}
