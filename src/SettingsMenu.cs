using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    [SerializeField]
    private Text _currentMusic;
    [SerializeField]
    private GameObject _controllerToggle;
    [SerializeField]
    private Text _profileText;
    [SerializeField]
    private Button[] _profileButtons;
    [SerializeField]
    private Text _invertXText;
    [SerializeField]
    private Text _invertYText;
    [SerializeField]
    private Text _controllerText;
    [SerializeField]
    private GameObject _standaloneSettings;
    [SerializeField]
    private GameObject _standalonePreChange;
    [SerializeField]
    private GameObject _standalonePostChange;
    [SerializeField]
    private GameObject _revertButton;
    [SerializeField]
    private Text _resolutionText;
    [SerializeField]
    private Text _fullScreenText;
    [SerializeField]
    private Text _timerText;
    [SerializeField]
    private List<GameObject> _soundOn = new List<GameObject>();
    [SerializeField]
    private RectTransform[] _standardSettings;
    [SerializeField]
    private RectTransform _background;

    private List<string> _resolutions;
    private int _selectedResolution;
    private int _previousSelectedResolution;
    private bool _previousFullScreen;
    private int _profileSelected;
    private float _revertTimer = -5f;

    private void Awake()
    {
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            StartCoroutine(MacResolutionFix());
        }
    }

    private void Start()
    {
        if (gameObject.scene.name != "Menu")
        {
            ChangePromptType(0);
            SoundToggle(0);
            SetInvert();
        }

        if (_standaloneSettings)
        {
            _standaloneSettings.SetActive(Application.platform == RuntimePlatform.WindowsPlayer || Application.isEditor);
            if (_standaloneSettings.activeSelf)
            {
                List<Resolution> resolutions = Screen.resolutions.Distinct().ToList();
                Resolution currentResolution = new Resolution() { height = Screen.height, width = Screen.width };
                if (!resolutions.Any(res => res.width == currentResolution.width && res.height == currentResolution.height))
                {
                    resolutions.Add(currentResolution);
                }
                _resolutions = resolutions.OrderBy(res => res.width).ThenBy(res => res.height).Select(res => res.width + " x " + res.height).Distinct().ToList();
                ResetResolution();
            }
            else
            {
                foreach (RectTransform settingRect in _standardSettings)
                {
                    if (settingRect == _standardSettings.Last())
                    {
                        settingRect.anchorMin -= new Vector2(0f, 0.12f);
                        settingRect.anchorMax -= new Vector2(0f, 0.12f);
                    }
                    else
                    {
                        settingRect.anchorMin += new Vector2(0f, 0.12f);
                        settingRect.anchorMax += new Vector2(0f, 0.12f);
                    }
                    settingRect.sizeDelta = Vector2.zero;
                    settingRect.anchoredPosition = Vector2.zero;
                }
                if (_background)
                {
                    _background.anchorMin += new Vector2(0f, 0.12f);
                    _background.anchorMax -= new Vector2(0f, 0.12f);
                    _background.offsetMax = Vector2.one * 10f;
                    _background.offsetMin = Vector2.one * -10f;
                }
            }
        }

        BestFitText();
    }

    private IEnumerator MacResolutionFix()
    {
        if (!Screen.fullScreen)
        {
            yield break;
        }

        Resolution[] resolutions = Screen.resolutions;
        if (resolutions.Length > 0 && resolutions[resolutions.Length - 1].width > 2048)
        {
            Screen.fullScreen = false;
            yield return new WaitForEndOfFrame();
            Screen.fullScreen = true;
            yield return new WaitForEndOfFrame();
        }
    }

    private void OnEnable()
    {
        BestFit.ResolutionChange += BestFitText;
    }

    private void OnDisable()
    {
        BestFit.ResolutionChange -= BestFitText;
    }

    private void Update()
    {
        _controllerToggle.SetActive(GameSettings.Controller && !(SocialSystemToggle.AirConsole || SocialSystemToggle.XboxLive));
        if (KeepMusic.CurrentSong == 0 && _currentMusic.text != "Readers! Do You Read?")
        {
            _currentMusic.text = "Readers! Do You Read?";
        }
        else if (KeepMusic.CurrentSong == 1 && _currentMusic.text != "Unfoldment, Revealment, Evolution, Exposition, Integration, Arson")
        {
            _currentMusic.text = "Unfoldment, Revealment, Evolution, Exposition, Integration, Arson";
        }
        else if (KeepMusic.CurrentSong == 2 && _currentMusic.text != "Out of the Skies, Under the Earth")
        {
            _currentMusic.text = "Out of the Skies, Under the Earth";
        }

        if (_revertTimer >= 0)
        {
            _revertTimer -= Time.smoothDeltaTime;
            _timerText.text = "Keep changes? Resolution will automatically revert in " + Mathf.CeilToInt(_revertTimer);
        }
        else if (_revertTimer < 0 && _revertTimer > -1)
        {
            RevertResolutionSettings();
        }
    }

    public void SetProfile()
    {
        if (_profileText)
        {
            if (ModeSettings.Multiplayer)
            {
                _profileSelected = GameState.MultiPlaying;
            }
            ChangeProfile(0);
        }
        if (_standaloneSettings.activeSelf)
        {
            List<Resolution> resolutions = Screen.resolutions.Distinct().ToList();
            Resolution currentResolution = new Resolution() { height = Screen.height, width = Screen.width };
            if (!resolutions.Any(res => res.width == currentResolution.width && res.height == currentResolution.height))
            {
                resolutions.Add(currentResolution);
            }
            _resolutions = resolutions.OrderBy(res => res.width).ThenBy(res => res.height).Select(res => res.width + " x " + res.height).Distinct().ToList();
            ResetResolution();
        }
    }

    public void ChangeProfile(int change)
    {
        _profileSelected += change;
        if (_profileSelected > 3)
        {
            _profileSelected = 0;
        }
        if (_profileSelected < 0)
        {
            _profileSelected = 3;
        }
        if (ModeSettings.Multiplayer)
        {
            if (ProfileSystem.MultiPlayerProfiles[_profileSelected] != null)
            {
                _profileText.text = ProfileSystem.MultiPlayerProfiles[_profileSelected].Name;
            }
            else
            {
                _profileText.text = MultiplayerModeSettings.PlayerNames[_profileSelected];
            }
        }
        else
        {
            _profileText.text = ProfileSystem.SinglePlayerProfile.Name;
        }
        foreach (Button button in _profileButtons)
        {
            button.interactable = ModeSettings.Multiplayer;
        }
        SetInvert();
    }

    public void SoundToggle(int vol)
    {
        KeepMusic.Volume += vol;
        if (KeepMusic.Volume < 0)
        {
            KeepMusic.Volume = 0;
        }
        else if (KeepMusic.Volume > 10)
        {
            KeepMusic.Volume = 10;
        }
        PlayerPrefs.SetInt("Volume", KeepMusic.Volume);
        AudioListener.volume = KeepMusic.Volume * 0.1f;
        for (int i = 0; i < 10; i++)
        {
            _soundOn[i].SetActive(i < KeepMusic.Volume);
        }
    }

    public void SkipTrack()
    {
        KeepMusic.Stop();
    }

    public void ChangePromptType(int change)
    {
        GameSettings.ChangeControllerType(change);
        if (GameSettings.ControllerType == 0)
        {
            _controllerText.text = "Xbox 360";
        }
        else if (GameSettings.ControllerType == 1)
        {
            _controllerText.text = "DualShock 4";
        }
        else if (GameSettings.ControllerType == 2)
        {
            _controllerText.text = "Xbox One";
        }

        if (gameObject.scene.name == "Menu")
        {
            foreach (GameObject xbox360Prompt in GeneralMenuProperties.ButtonPrompts.Xbox360Prompts)
            {
                xbox360Prompt.SetActive(GameSettings.ControllerType == 0);
            }
            foreach (GameObject ps4Prompt in GeneralMenuProperties.ButtonPrompts.Ps4Prompts)
            {
                ps4Prompt.SetActive(GameSettings.ControllerType == 1);
            }
            foreach (GameObject xboxOnePrompt in GeneralMenuProperties.ButtonPrompts.XboxOnePrompts)
            {
                xboxOnePrompt.SetActive(GameSettings.ControllerType == 2);
            }
        }
    }

    public void SetResolutionText(int change)
    {
        if (_standaloneSettings.activeSelf)
        {
            _selectedResolution += change;
            if (_selectedResolution < 0)
            {
                _selectedResolution = _resolutions.Count - 1;
            }
            else if (_selectedResolution >= _resolutions.Count)
            {
                _selectedResolution = 0;
            }
            _resolutionText.text = _resolutions[_selectedResolution];
        }
    }

    public void SetFullScreenText()
    {
        if (_standaloneSettings.activeSelf)
        {
            _fullScreenText.text = string.IsNullOrEmpty(_fullScreenText.text) ? "✓" : string.Empty;
        }
    }

    public void ApplyResolution()
    {
        if (_standaloneSettings.activeSelf)
        {
            _previousSelectedResolution = _resolutions.IndexOf(Screen.width + " x " + Screen.height);
            _previousFullScreen = Screen.fullScreen;
            Screen.SetResolution(Int32.Parse(_resolutions[_selectedResolution].Split('x')[0]), Int32.Parse(_resolutions[_selectedResolution].Split('x')[1]), !string.IsNullOrEmpty(_fullScreenText.text));
            if (_previousSelectedResolution != _selectedResolution || _previousFullScreen == string.IsNullOrEmpty(_fullScreenText.text))
            {
                _revertTimer = 15;
                _standalonePreChange.SetActive(false);
                _standalonePostChange.SetActive(true);
                EventSystem.current.SetSelectedGameObject(_revertButton);
            }
        }
    }

    public void ResetResolution()
    {
        if (_standaloneSettings.activeSelf)
        {
            _selectedResolution = _resolutions.IndexOf(Screen.width + " x " + Screen.height);
            SetResolutionText(0);
            _fullScreenText.text = Screen.fullScreen ? "✓" : string.Empty;
        }
    }

    public void KeepResolutionSettings()
    {
        if (_standaloneSettings.activeSelf)
        {
            _revertTimer = -5f;
            _standalonePreChange.SetActive(true);
            _standalonePostChange.SetActive(false);
        }
    }

    public void RevertResolutionSettings()
    {
        if (_standaloneSettings.activeSelf)
        {
            _selectedResolution = _previousSelectedResolution;
            SetResolutionText(0);
            _fullScreenText.text = _previousFullScreen ? "✓" : string.Empty;
            Screen.SetResolution(Int32.Parse(_resolutions[_selectedResolution].Split('x')[0]), Int32.Parse(_resolutions[_selectedResolution].Split('x')[1]), _previousFullScreen);
            _revertTimer = -5f;
            _standalonePreChange.SetActive(true);
            _standalonePostChange.SetActive(false);
        }
    }

    public void InvertX()
    {
        if (ModeSettings.Multiplayer)
        {
            if (ProfileSystem.MultiPlayerProfiles[_profileSelected] != null)
            {
                ProfileSystem.MultiPlayerProfiles[_profileSelected].InvertX = !ProfileSystem.MultiPlayerProfiles[_profileSelected].InvertX;
            }
            else
            {
                MultiplayerModeSettings.InvertX[_profileSelected] = !MultiplayerModeSettings.InvertX[_profileSelected];
                PlayerPrefs.SetInt("Player " + (_profileSelected + 1) + " Invert X", MultiplayerModeSettings.InvertX[_profileSelected] ? 1 : 0);
            }
        }
        else
        {
            ProfileSystem.SinglePlayerProfile.InvertX = !ProfileSystem.SinglePlayerProfile.InvertX;
        }
        SetInvert();
    }

    public void InvertY()
    {
        if (ModeSettings.Multiplayer)
        {
            if (ProfileSystem.MultiPlayerProfiles[_profileSelected] != null)
            {
                ProfileSystem.MultiPlayerProfiles[_profileSelected].InvertY = !ProfileSystem.MultiPlayerProfiles[_profileSelected].InvertY;
            }
            else
            {
                MultiplayerModeSettings.InvertY[_profileSelected] = !MultiplayerModeSettings.InvertY[_profileSelected];
                PlayerPrefs.SetInt("Player " + (_profileSelected + 1) + " Invert Y", MultiplayerModeSettings.InvertY[_profileSelected] ? 1 : 0);
            }
        }
        else
        {
            ProfileSystem.SinglePlayerProfile.InvertY = !ProfileSystem.SinglePlayerProfile.InvertY;
        }
        SetInvert();
    }

    public void SetInvert()
    {
        if (ModeSettings.Multiplayer)
        {
            if (ProfileSystem.MultiPlayerProfiles[_profileSelected] != null)
            {
                _invertXText.text = ProfileSystem.MultiPlayerProfiles[_profileSelected].InvertX ? "✓" : string.Empty;
                _invertYText.text = ProfileSystem.MultiPlayerProfiles[_profileSelected].InvertY ? "✓" : string.Empty;
            }
            else
            {
                _invertXText.text = MultiplayerModeSettings.InvertX[_profileSelected] ? "✓" : string.Empty;
                _invertYText.text = MultiplayerModeSettings.InvertY[_profileSelected] ? "✓" : string.Empty;
            }
        }
        else
        {
            _invertXText.text = ProfileSystem.SinglePlayerProfile.InvertX ? "✓" : string.Empty;
            _invertYText.text = ProfileSystem.SinglePlayerProfile.InvertY ? "✓" : string.Empty;
        }
    }

    public void BestFitText()
    {
        List<RectTransform> bestFitRects;
        if (_profileText)
        {
            _profileText.ForceOneLine();
        }
        GetComponentsInChildren<RectTransform>(true)
            .Where(r => r.name == "Backdrop")
            .BestFit();


        bestFitRects = GetComponentsInChildren<Button>(true)
            .Where(n => n.name != "Toggle")
            .Select(t => t.GetComponent<RectTransform>())
            .ToList();
        bestFitRects.AddRange(GetComponentsInChildren<ArrowSelectHighlight>(true).SelectMany(r => r.CenterObjects).Where(t => t.GetComponentInChildren<Text>(true)).Select(t => t.GetComponent<RectTransform>()).ToList());
        bestFitRects.Add(_fullScreenText.transform.parent.parent.parent.GetComponentInChildren<Text>(true).GetComponent<RectTransform>());
        if (_invertXText)
        {
            bestFitRects.Add(_invertXText.transform.parent.parent.parent.GetComponentInChildren<Text>(true).GetComponent<RectTransform>());
        }
        if (_invertYText)
        {
            bestFitRects.Add(_invertYText.transform.parent.parent.parent.GetComponentInChildren<Text>(true).GetComponent<RectTransform>());
        }

        string currentText = _currentMusic.text;
        _currentMusic.text = "Unfoldment, Revealment, Evolution, Exposition, Integration, Arson";
        bestFitRects.BestFit();
        _currentMusic.text = currentText;
    }
}
