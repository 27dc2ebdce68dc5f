/*
 * Keeps one persistent object that decides which online services the build talks to, signs the
 * player in, and sends scores and achievements to whichever service is switched on. Awake sets up
 * the chosen backends. Update keeps the stored Google Play or Game Center sign-in choice in step
 * with the real state and saves PlayerPrefs about once a minute. The static SendScore and
 * SendAward calls pick one backend in a fixed order and read its ids from serialized lists,
 * indexed by ModeSettings.Mode or by award id. When Kartridge reports an auth token, the stored
 * personal bests are resubmitted mode by mode.
 */
using System.Collections.Generic;
using System.Linq;
using Kongregate;
using UnityEngine;

public class SocialSystemToggle : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. Every static property and send method reads through it, so that
    /// Awake must have run before any of them is used.
    /// </summary>
    private static SocialSystemToggle _instance;

    /// <summary>
    /// Mirrors the stored "Play Log In" preference: 1 means sign in automatically at launch, 0
    /// means the player was signed out.
    /// </summary>
    private int _playIn;
    /// <summary>
    /// Seconds of smoothed frame time since the last PlayerPrefs.Save, reset after each save.
    /// </summary>
    private float _saveTimer;

    /// <summary>
    /// Static and not serialized, so it is set from outside. It is the last backend SendScore
    /// checks, after all the others.
    /// </summary>
    public static bool XboxLive;

    [SerializeField] private bool _gameJolt;
    [SerializeField] private bool _kartridge;
    [SerializeField] private bool _googlePlay;
    [SerializeField] private bool _airConsole;
    [SerializeField] private bool _expoMode;
    [SerializeField] private int _kartId;

    /// <summary>
    /// Game Jolt leaderboard ids are indexed by ModeSettings.Mode, and trophy ids on the next line
    /// are indexed by award id.
    /// </summary>
    [SerializeField] private List<int> _joltLBs = new List<int>();
    [SerializeField] private List<int> _joltAchieves = new List<int>();
    /// <summary>
    /// Kartridge stat names: the first indices follow the mode, index 6 is mode 0 with random
    /// modifiers, and 7 and 8 are awards -1 and 1.
    /// </summary>
    [SerializeField] private List<string> _kartStats = new List<string>();

    [SerializeField] private List<string> _playLBs = new List<string>();
    [SerializeField] private List<string> _playAchieves = new List<string>();

    [SerializeField] private List<string> _gcLBs = new List<string>();
    [SerializeField] private List<string> _gcAchieves = new List<string>();

    [SerializeField] private List<string> _xboxStats = new List<string>();

    public static bool GameJolt     { get { return _instance._gameJolt; } }
    public static bool Kartridge    { get { return _instance._kartridge; } }
    public static bool GooglePlay   { get { return _instance._googlePlay; } }
    public static bool AirConsole   { get { return _instance._airConsole; } }
    public static bool ExpoMode     { get { return _instance._expoMode; } }

    /// <summary>
    /// Not serialized but taken from the running platform, so it is true only in the iPhone player.
    /// </summary>
    public static bool GameCenter { get { return Application.platform == RuntimePlatform.IPhonePlayer; } }

    public static int PlayIn { get { return _instance._playIn; } }
    public static List<string> PlayLeaderboards { get { return _instance._playLBs; } }

    private void Awake()
    {
        if (_instance)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(this);

        if (_googlePlay)
        {
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
            GooglePlayGames.PlayGamesPlatform.Activate();

            // A missing key reads as 1, so a first launch tries to sign in. After the player signs
            // out, Update stores 0 and later launches skip Authenticate.
            _playIn = PlayerPrefs.GetInt("Play Log In", 1);
            if (!PlayerPrefs.HasKey("Play Log In")) _playIn = 1;
            if (_playIn == 1) Social.localUser.Authenticate(success => Debug.Log(success ? "Authentication successful" : "Authentication failed"));
        }

        if (GameCenter)
        {
            // Game Center shares the Google Play key and flow, because both go through Unity's
            // platform-neutral Social.localUser.
            _playIn = PlayerPrefs.GetInt("Play Log In", 1);
            if (!PlayerPrefs.HasKey("Play Log In")) _playIn = 1;
            if (_playIn == 1) Social.localUser.Authenticate(success => Debug.Log(success ? "Authentication successful" : "Authentication failed"));
        }

        // These backends live on child objects that are only switched on when their flag is set.
        // Find expects children with exactly these names.
        if (_gameJolt) transform.Find("GameJoltAPI").gameObject.SetActive(true);
        if (_airConsole) transform.Find("AirConsole").gameObject.SetActive(true);

        if (!_kartridge) return;
        
        // If the game was not started through Kartridge, this asks Kartridge to relaunch it and
        // the current process quits.
        if (KartridgeBindings.KongregateAPI_RestartWithKartridgeIfNeeded(0u))
        {
            Debug.Log("Re-launching via Kartridge");
            Application.Quit();
        }

        if (!KartridgeBindings.KongregateAPI_Initialize(null))
            Debug.Log("Could not initialize API, is Kartridge running?");

        // Registered even when Initialize failed. Kartridge events arrive through
        // OnKongregateEvent.
        KartridgeBindings.KongregateAPI_SetEventListener(OnKongregateEvent);
    }

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        // Writes the preference only when it differs from the real sign-in state. Example: the
        // player signs out while _playIn is 1, so it becomes 0 and is stored.
        if (_googlePlay || GameCenter)
        {
            if (Social.localUser.authenticated && _playIn == 0)
            {
                _playIn = 1;
                PlayerPrefs.SetInt("Play Log In", _playIn);
            }
            else if (!Social.localUser.authenticated && _playIn == 1)
            {
                _playIn = 0;
                PlayerPrefs.SetInt("Play Log In", _playIn);
            }
        }
        else if (_kartridge)
        {
            // The Kartridge API is pumped each frame, but only when neither Google Play nor Game
            // Center is active.
            KartridgeBindings.KongregateAPI_Update();
        }

        _saveTimer += Time.smoothDeltaTime;

        // Flushes PlayerPrefs about every 60 seconds, except under AirConsole or while
        // ProfileSystem has an Xbox Live user.
        if (_saveTimer >= 60f && !AirConsole && ProfileSystem.XboxLiveUser == null)
        {
            _saveTimer = 0;
            PlayerPrefs.Save();
            Debug.Log("Profile Data Saved");
        }
    }

    void OnDestroy()
    {
        // The _instance check stops duplicates destroyed in Awake from shutting down the API that
        // the surviving object started.
        if (_instance == this && _kartridge)
        {
            Debug.Log("Shutting down the Kongregate API");
            KartridgeBindings.KongregateAPI_Shutdown();
        }
    }

    public static void SendScore(int score)
    {
        // Reaches at most one backend, tried in the order Game Jolt, Google Play, Game Center,
        // Kartridge, Xbox Live. The leaderboard follows the current ModeSettings.Mode.
        if (GameJolt)
            JoltSendScore(score);
        else if (GooglePlay)
            PlaySendScore(score);
        else if (GameCenter)
            GameCenterSendScore(score);
        else if (Kartridge)
            KartSendScore(score);
        else if (XboxLive)
            XboxSendScore(score);
    }

    private static void JoltSendScore(int score)
    {
        // A signed-in Game Jolt user posts under their account. Otherwise a score named Guest is
        // posted, except in mode 2, which posts nothing.
        if (global::GameJolt.API.Core.MonoSingleton<global::GameJolt.API.GameJoltAPI>.Instance.CurrentUser != null)
            global::GameJolt.API.Scores.Add(score, score.ToString(), _instance._joltLBs[ModeSettings.Mode], string.Empty, (success) => { Debug.Log($"Score Add {(success ? "Leaderboard Successful" : "Leaderboard Failed")}."); });
        else if (ModeSettings.Mode != 2)
            global::GameJolt.API.Scores.Add(score, score.ToString(), "Guest", _instance._joltLBs[ModeSettings.Mode], string.Empty, (success) => { Debug.Log($"Score Add {(success ? "Leaderboard Successful" : "Leaderboard Failed")}."); });
    }

    private static void KartSendScore(int score)
    {
        // Runs with default modifiers post to their mode's stat, and mode 0 with random modifiers
        // posts to index 6. Any other mix posts nothing.
        if (ModeSettings.DefaultCheck())
            KartridgeBindings.KongregateStats_Submit(_instance._kartStats[ModeSettings.Mode], score);
        else if (ModeSettings.Mode == 0 && ModeSettings.RandomModifiers)
            KartridgeBindings.KongregateStats_Submit(_instance._kartStats[6], score);
    }

    private static void PlaySendScore(int score)
    {
        // Skipped entirely while the player is signed out.
        if (Social.localUser.authenticated)
            Social.ReportScore(score, _instance._playLBs[ModeSettings.Mode], success => { Debug.Log(success ? "Leaderboard Successful" : "Leaderboard Failed"); });
    }

    private static void GameCenterSendScore(int score)
    {
        if (Social.localUser.authenticated)
            Social.ReportScore(score, _instance._gcLBs[ModeSettings.Mode], success => { Debug.Log(success ? "Leaderboard Successful" : "Leaderboard Failed"); });
    }

    private static void XboxSendScore(int score)
    {
    }

    /// <summary>
    /// Award achievements
    /// </summary>
    public static void SendAward(int id)
    {
        // Uses the same backend order as SendScore, but without Xbox Live. The id indexes each
        // backend's achievement list.
        if (GameJolt)
            JoltSendAward(id);
        else if (GooglePlay)
            PlaySendAward(id);
        else if (GameCenter)
            GameCenterSendAward(id);
        else if (Kartridge)
            KartSendAward(id);
    }

    private static void JoltSendAward(int id)
    {
        // The trophy is fetched first and unlocked only if Game Jolt returned it and it is still
        // locked, so a repeated award sends no unlock.
        global::GameJolt.API.Trophies.Get(_instance._joltAchieves[id], trophy =>
        {
            if (trophy != null && !trophy.Unlocked)
                global::GameJolt.API.Trophies.Unlock(_instance._joltAchieves[id], success => { Debug.Log(success ? "Award Successful" : "Award Failed"); });
        });
    }

    private static void PlaySendAward(int id)
    {
        // Progress 100 marks the achievement as fully completed in Unity's Social API.
        if (Social.localUser.authenticated)
            Social.ReportProgress(_instance._playAchieves[id], 100, success => { Debug.Log(success ? "Award Successful" : "Award Failed"); });
    }

    private static void GameCenterSendAward(int id)
    {
        if (Social.localUser.authenticated)
            Social.ReportProgress(_instance._gcAchieves[id], 100, success => { Debug.Log(success ? "Award Successful" : "Award Failed"); });
    }

    private static void KartSendAward(int id)
    {
        // Only ids -1 and 1 map to Kartridge stats 7 and 8, each submitted with value 1. Any other
        // id is ignored.
        if (id == -1)
            KartridgeBindings.KongregateStats_Submit(_instance._kartStats[7], 1);
        else if (id == 1)
            KartridgeBindings.KongregateStats_Submit(_instance._kartStats[8], 1);
    }

    /// <summary>
    /// The attribute lets native code call this static method back under AOT compilation such as
    /// IL2CPP.
    /// </summary>
    [MonoPInvokeCallback(typeof(KartridgeBindings.KongregateEventListener))]
    private static void OnKongregateEvent(string name, string payload)
    {
        Debug.Log("[Event:" + name + "] - " + payload);

        // Each pass sets the mode and default modifiers before calling PersonalBest() on every
        // profile, then sends through SendScore, which picks the first enabled backend.
        if (name == "auth_token")
        {
            // Get Personal Bests for each mode and submit them to Kong
            ModeSettings.Mode = 0;
            ModeSettings.DefaultModifiers();
            // Zero bests are dropped. The lowest remaining best is sent for modes 0, 1 and 5 and
            // for the random pass, the highest for modes 2 to 4. Example: bests 0, 42 and 37 give
            // 37 here and 42 in mode 2. If all are zero, nothing is sent.
            int score = ProfileSystem.Profiles.Select(p => p.PersonalBest()).Any(p => p > 0) ? ProfileSystem.Profiles.Select(p => p.PersonalBest()).Where(p => p > 0).Min() : 0;
            if (score > 0)
                SendScore(score);

            ModeSettings.Mode = 1;
            ModeSettings.DefaultModifiers();
            score = ProfileSystem.Profiles.Select(p => p.PersonalBest()).Any(p => p > 0) ? ProfileSystem.Profiles.Select(p => p.PersonalBest()).Where(p => p > 0).Min() : 0;
            if (score > 0)
                SendScore(score);

            ModeSettings.Mode = 2;
            ModeSettings.DefaultModifiers();
            score = ProfileSystem.Profiles.Select(p => p.PersonalBest()).Any(p => p > 0) ? ProfileSystem.Profiles.Select(p => p.PersonalBest()).Where(p => p > 0).Max() : 0;
            if (score > 0)
                SendScore(score);

            ModeSettings.Mode = 3;
            ModeSettings.DefaultModifiers();
            score = ProfileSystem.Profiles.Select(p => p.PersonalBest()).Any(p => p > 0) ? ProfileSystem.Profiles.Select(p => p.PersonalBest()).Where(p => p > 0).Max() : 0;
            if (score > 0)
                SendScore(score);

            ModeSettings.Mode = 4;
            ModeSettings.DefaultModifiers();
            score = ProfileSystem.Profiles.Select(p => p.PersonalBest()).Any(p => p > 0) ? ProfileSystem.Profiles.Select(p => p.PersonalBest()).Where(p => p > 0).Max() : 0;
            if (score > 0)
                SendScore(score);

            ModeSettings.Mode = 5;
            ModeSettings.DefaultModifiers();
            score = ProfileSystem.Profiles.Select(p => p.PersonalBest()).Any(p => p > 0) ? ProfileSystem.Profiles.Select(p => p.PersonalBest()).Where(p => p > 0).Min() : 0;
            if (score > 0)
                SendScore(score);

            ModeSettings.Mode = 0;
            // Mode 0 again with RandomModifiers set, for the separate random-modifier stat that
            // KartSendScore sends to index 6.
            ModeSettings.RandomModifiers = true;
            score = ProfileSystem.Profiles.Select(p => p.PersonalBest()).Any(p => p > 0) ? ProfileSystem.Profiles.Select(p => p.PersonalBest()).Where(p => p > 0).Min() : 0;
            if (score > 0)
                SendScore(score);

            // Leaves mode 0 with default modifiers instead of the random setting from the last
            // pass.
            ModeSettings.Mode = 0;
            ModeSettings.DefaultModifiers();
            // Check achievements and submit them to Kong
            if (ProfileSystem.Profiles.Any(p => p.Achievements[1])) SendAward(1);
        }
    }

    public static void InitializeXboxSaveSystem()
    {

    }

    public static void SaveXboxData(string key, string value)
    {

    }

    public static string LoadXboxData(string key)
    {

        return string.Empty;
    }
}
