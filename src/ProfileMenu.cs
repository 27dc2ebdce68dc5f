/*
 * Shows one profile's name, invert settings, awardments and statistics, and either edits an
 * existing profile or gathers the settings for a new one. DisplayProfile must run first: it looks
 * the profile up by number, and when none matches, _profile stays null and the menu runs in create
 * mode. In that mode the name and invert marks live only in UI text until SaveOnExit hands them to
 * ProfileSystem.CreateProfile. SetUpAwardments cycles through eleven pages: the first five show
 * six awardments each, and the rest fill seven stat rows through SetStat. While enabled,
 * BestFitText reruns on every BestFit.ResolutionChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ProfileMenu : MonoBehaviour
{
    #region Fields
    
    /// <summary>
    /// Runs from 1 to 11; static, so every ProfileMenu shares it, though DisplayProfile resets it
    /// to 1 on each opening.
    /// </summary>
    private static int _currentPageNumber = 1;
    /// <summary>
    /// Null means create mode; the methods that read it then use UI text, locked awardments or zero
    /// statistics instead.
    /// </summary>
    private Profile _profile;
    
    /// <summary>
    /// Six slots each, matched by index with _awardmentName and _awardmentDescription; slot i shows
    /// awardment (page - 1) * 6 + i.
    /// </summary>
    [SerializeField]
    private List<Image> _awardmentImage = new List<Image>();
    [SerializeField]
    private List<Text> _awardmentName = new List<Text>();
    [SerializeField]
    private List<Text> _awardmentDescription = new List<Text>();
    /// <summary>
    /// The stat lists need seven entries each: row 0 holds the Total figures and rows 1 to 6 the
    /// page's categories.
    /// </summary>
    [SerializeField]
    private List<Text> _statHeaders = new List<Text>();
    [SerializeField]
    private List<Text> _statRounds = new List<Text>();
    [SerializeField]
    private List<Text> _statHolesPlayed = new List<Text>();
    [SerializeField]
    private List<Text> _statShotsTaken = new List<Text>();
    [SerializeField]
    private List<Text> _statHolesInOne = new List<Text>();
    [SerializeField]
    private List<Text> _statRoundsWon = new List<Text>();

    [SerializeField]
    private Text _profileName = null;
    [SerializeField]
    private GameObject _editNameButton = null;
    [SerializeField]
    private InputField _profileNameInput = null;
    [SerializeField]
    private GameObject _deleteButton = null;
    [SerializeField]
    private GameObject _deleteConfirmObjs = null;
    [SerializeField]
    private Text _invertXText = null;
    [SerializeField]
    private Text _invertYText = null;
    [SerializeField]
    private GameObject _awardmentBase = null;
    [SerializeField]
    private GameObject _statBase = null;
    [SerializeField]
    private Text _pageNumber = null;
    [SerializeField]
    private Button _saveButton = null;
    [SerializeField]
    private Button _cancelButton = null;
    
    /// <summary>
    /// The object that opened this menu; SelectOnExit gives the selection back to it.
    /// </summary>
    private GameObject _exitSelected;
    /// <summary>
    /// Set in create mode from the full Profiles count plus one, deleted entries included, and used
    /// for the default name.
    /// </summary>
    private int _newNumber;
    #endregion

    #region MonoBehaviour
    
    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so a hidden menu is not refitted and no handler
        // stays attached to the static event.
        BestFit.ResolutionChange += BestFitText;
    }

    private void OnDisable()
    {
        BestFit.ResolutionChange -= BestFitText;
    }

    #endregion

    #region Profile Methods
    
    public void DisplayProfile(int profileNumber, GameObject exitSelected)
    {
        // Hides the selection list's panel and shows this one; clearing the selection before
        // choosing the save button makes it take a fresh selection even if it already held one.
        GeneralMenuProperties.ProfileSelectMenu.transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(0).gameObject.SetActive(true);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(_saveButton.gameObject);
        
        _exitSelected = exitSelected;
        // Under AirConsole the name cannot be edited and the profile cannot be deleted, so both
        // buttons are hidden.
        _editNameButton.SetActive(!SocialSystemToggle.AirConsole);
        _profileNameInput.gameObject.SetActive(false);
        _deleteButton.SetActive(!SocialSystemToggle.AirConsole);
        _deleteConfirmObjs.SetActive(false);
        
        _currentPageNumber = 1;
        
        // A number that no profile has leaves _profile null and takes the create branch below.
        _profile = ProfileSystem.Profiles.FirstOrDefault(p => p.ProfileNumber == profileNumber);
        if (_profile != null)
        {
            _profileName.text = _profile.Name;
            _profileNameInput.text = _profile.Name;

            (_saveButton.transform as RectTransform).anchorMin = new Vector2(0.35f, 0f);
            (_saveButton.transform as RectTransform).anchorMax = new Vector2(0.65f, 0.1f);
            (_saveButton.transform as RectTransform).anchoredPosition = Vector2.zero;
            (_saveButton.transform as RectTransform).sizeDelta = Vector2.zero;
            
            // Edit mode uses one centred button, anchored from 0.35 to 0.65 of the width and
            // labelled Back; a changed name still applies through SaveOnExit.
            _saveButton.GetComponentInChildren<Text>().text = "Back";
            _cancelButton.gameObject.SetActive(false);
        }
        else
        {
            // With five entries in Profiles, the default name is Profile 6.
            _newNumber = ProfileSystem.Profiles.Count + 1;
            _profileName.text = "Profile " + _newNumber;
            _profileNameInput.text = "Profile " + _newNumber;
            // A new profile starts with no invert marks.
            _invertXText.text = string.Empty;
            _invertYText.text = string.Empty;

            (_cancelButton.transform as RectTransform).anchorMin = new Vector2(0.505f, 0f);
            (_cancelButton.transform as RectTransform).anchorMax = new Vector2(0.805f, 0.1f);
            (_cancelButton.transform as RectTransform).anchoredPosition = Vector2.zero;
            (_cancelButton.transform as RectTransform).sizeDelta = Vector2.zero;
            
            // Create mode places Create and Cancel side by side: Create spans 0.195 to 0.495 and
            // Cancel spans 0.505 to 0.805, leaving a 0.01 gap.
            _cancelButton.gameObject.SetActive(true);
            
            (_saveButton.transform as RectTransform).anchorMin = new Vector2(0.195f, 0f);
            (_saveButton.transform as RectTransform).anchorMax = new Vector2(0.495f, 0.1f);
            (_saveButton.transform as RectTransform).anchoredPosition = Vector2.zero;
            (_saveButton.transform as RectTransform).sizeDelta = Vector2.zero;
            
            _saveButton.GetComponentInChildren<Text>().text = "Create";
        }
        
        // With the page just reset to 1, a change of 0 draws page 1; ChangeInvertGraphic only
        // redraws in edit mode, so the cleared marks of create mode stay.
        SetUpAwardments(0);
        ChangeInvertGraphic();
        BestFitText();
    }

    /// <summary>
    /// SaveOnExit reads the label, not the input field, so an edit only counts once this has copied
    /// it across.
    /// </summary>
    public void ChangeName()
    {
        _profileName.text = _profileNameInput.text;
    }

    public void SaveOnExit()
    {
        if (_profile != null)
        {
            // A blank or whitespace name is ignored and the old name kept; an unchanged name is
            // not written again.
            if (_profile.Name != _profileName.text && !string.IsNullOrWhiteSpace(_profileName.text))
            {
                _profile.Name = _profileName.text;
            }
        }
        else
        {
            // A blank name falls back to Profile plus _newNumber, and each invert flag is true
            // exactly when its check mark text is non-empty.
            ProfileSystem.CreateProfile(
                !string.IsNullOrWhiteSpace(_profileName.text) ? _profileName.text : "Profile " + _newNumber,
                !string.IsNullOrEmpty(_invertXText.text), !string.IsNullOrEmpty(_invertYText.text));
        }
    }

    #region Awardments & Stats

    /// <summary>
    /// change moves the page and wraps past either end: from page 11 a change of 1 gives 12, which
    /// becomes 1; from page 1 a change of -1 gives 0, which becomes 11.
    /// </summary>
    public void SetUpAwardments(int change)
    {
        _currentPageNumber += change;
        if (_currentPageNumber > 11)
        {
            _currentPageNumber = 1;
        }

        if (_currentPageNumber < 1)
        {
            _currentPageNumber = 11;
        }

        _pageNumber.text = "Page " + _currentPageNumber;
        // Pages 1 to 5 show awardments and hide the stat panel; pages 6 to 11 do the reverse.
        if (_currentPageNumber <= 5)
        {
            _awardmentBase.SetActive(true);
            _statBase.SetActive(false);
            
            // Page 3, for example, covers awardments 12 to 17 and writes them to slots 0 to 5, so
            // the profile's Achievements and the AwardmentTracking arrays need at least 30
            // entries.
            for (int count = (_currentPageNumber - 1) * 6; count < _currentPageNumber * 6; count++)
            {
                // Create mode has no achievements to read, so every slot shows its locked image
                // and text.
                if (_profile != null && _profile.Achievements[count])
                {
                    _awardmentImage[count - (_currentPageNumber - 1) * 6].sprite =
                        AwardmentTracking.UnlockedImage[count];
                    _awardmentName[count - (_currentPageNumber - 1) * 6].text = AwardmentTracking.UnlockedName[count];
                    _awardmentDescription[count - (_currentPageNumber - 1) * 6].text =
                        AwardmentTracking.UnlockedDescription[count];
                }
                else
                {
                    _awardmentImage[count - (_currentPageNumber - 1) * 6].sprite =
                        AwardmentTracking.LockedImage[count];
                    _awardmentName[count - (_currentPageNumber - 1) * 6].text = AwardmentTracking.LockedName[count];
                    _awardmentDescription[count - (_currentPageNumber - 1) * 6].text =
                        AwardmentTracking.LockedDescription[count];
                }
            }
        }
        else
        {
            _awardmentBase.SetActive(false);
            _statBase.SetActive(true);
            
            // Row 0 is the Total on every stat page; the switch fills rows 1 to 6 and passes each
            // row's key string to the profile's counters.
            SetStat(0, "Total", StatType.Total);
            switch (_currentPageNumber)
            {
                case 6:
                    SetStat(1, "Random Seed", StatType.Custom, "Random Seed");
                    SetStat(2, "Set Seed", StatType.Custom, "Set Seed");
                    SetStat(3, "No Modifiers", StatType.Custom, "Default Modifiers");
                    SetStat(4, "Round Ball", StatType.Custom, "Round Ball Used");
                    SetStat(5, "Earth Gravity", StatType.Custom, "Earth Gravity Used");
                    SetStat(6, "Default Hole Generation", StatType.Custom, "Flat Hilly Curves Generation Used");
                    break;
                case 7:
                    SetStat(1, "18 Hole", StatType.Custom, "18 Hole Mode");
                    SetStat(2, "9 Hole", StatType.Custom, "9 Hole Mode");
                    SetStat(3, "Endless", StatType.Custom, "Endless Mode");
                    SetStat(4, "Timed Grow", StatType.Custom, "Timed Grow Mode");
                    SetStat(5, "Power Grow", StatType.Custom, "Power Grow Mode");
                    SetStat(6, "Hole Grow", StatType.Custom, "Hole Grow Mode");
                    break;
                case 8:
                    SetStat(1, "All Daily Seeds", StatType.Custom, "Daily Seed");
                    SetStat(2, "18 Hole Daily Seeds", StatType.Custom, "18 Hole Daily Seed");
                    SetStat(3, "9 Hole Daily Seeds", StatType.Custom, "9 Hole Daily Seed");
                    SetStat(4, "Timed Grow Daily Seeds", StatType.Custom, "Timed Grow Daily Seed");
                    SetStat(5, "Power Grow Daily Seeds", StatType.Custom, "Power Grow Daily Seed");
                    SetStat(6, "Hole Grow Daily Seeds", StatType.Custom, "Hole Grow Daily Seed");
                    break;
                case 9:
                    SetStat(1, "Multiplayer", StatType.Custom, "Multiplayer Mode");
                    SetStat(2, "Stroke Play", StatType.Custom, "Stroke Play");
                    SetStat(3, "Match Play", StatType.Custom, "Match Play");
                    SetStat(4, "Egg Ball", StatType.Custom, "Egg Ball Used");
                    SetStat(5, "Square Ball", StatType.Custom, "Square Ball Used");
                    SetStat(6, "Mars Gravity", StatType.Custom, "Mars Gravity Used");
                    break;
                case 10:
                    SetStat(1, "Random Modifiers", StatType.Custom, "Random Modifier");
                    SetStat(2, "Inverted Ball Size", StatType.Custom, "Inverted Ball Size Active");
                    SetStat(3, "Portal Walls", StatType.Custom, "Portal Walls Active");
                    SetStat(4, "Sticky Ball", StatType.Custom, "Sticky Ball Active");
                    SetStat(5, "No Grow", StatType.Custom, "No Grow Active");
                    SetStat(6, "Invisiball", StatType.Custom, "Invisiball Active");
                    break;
                case 11:
                    SetStat(1, "Flat Lands", StatType.Custom, "Flat Generation Used");
                    SetStat(2, "Hilly", StatType.Custom, "Hilly Generation Used");
                    SetStat(3, "Curves", StatType.Custom, "Curves Generation Used");
                    SetStat(4, "Flat & Hilly", StatType.Custom, "Flat Hilly Generation Used");
                    SetStat(5, "Flat & Curves", StatType.Custom, "Flat Curves Generation Used");
                    SetStat(6, "Hilly & Curves", StatType.Custom, "Hilly Curves Generation Used");
                    break;
            }
        }
    }

    /// <summary>
    /// Fills one stat row: each column asks the profile for its count under statType and setString,
    /// or shows 0 in create mode. On pages 7 and 8 the rounds-won column reads N/A for every row,
    /// the Total row included.
    /// </summary>
    private void SetStat(int statNumber, string headerText, StatType statType, string setString = null)
    {
        _statHeaders[statNumber].text = headerText;
        
        _statRounds[statNumber].text = _profile != null ? 
            _profile.RoundsCompleted(statType, setString).ToString() : "0";
        if (_currentPageNumber != 7 && _currentPageNumber != 8)
        {
            _statRoundsWon[statNumber].text = _profile != null ? 
                _profile.RoundsWon(statType, setString).ToString() : "0";
        }
        else
        {
            _statRoundsWon[statNumber].text = "N/A";
        }
        _statHolesPlayed[statNumber].text = _profile != null ? 
            _profile.HolesCompleted(statType, setString).ToString() : "0";
        _statShotsTaken[statNumber].text = _profile != null ? 
            _profile.ShotsTaken(statType, setString).ToString() : "0";
        _statHolesInOne[statNumber].text = _profile != null ? 
            _profile.HolesInOne(statType, setString).ToString() : "0";
    }
    
    #endregion

    /// <summary>
    /// In edit mode the flag is flipped on the profile and redrawn; in create mode only the check
    /// mark text flips, and SaveOnExit later reads it as the flag.
    /// </summary>
    public void ChangeInvertX()
    {
        if (_profile != null)
        {
            _profile.InvertX = !_profile.InvertX;
            ChangeInvertGraphic();
        }
        else
        {
            _invertXText.text = string.IsNullOrEmpty(_invertXText.text) ? "✓" : string.Empty;
        }
    }

    public void ChangeInvertY()
    {
        if (_profile != null)
        {
            _profile.InvertY = !_profile.InvertY;
            ChangeInvertGraphic();
        }
        else
        {
            _invertYText.text = string.IsNullOrEmpty(_invertYText.text) ? "✓" : string.Empty;
        }
    }

    /// <summary>
    /// Does nothing in create mode, where the check mark text itself holds the setting.
    /// </summary>
    public void ChangeInvertGraphic()
    {
        if (_profile != null)
        {
            _invertXText.text = _profile.InvertX ? "✓" : string.Empty;
            _invertYText.text = _profile.InvertY ? "✓" : string.Empty;
        }
    }

    /// <summary>
    /// In create mode this does nothing.
    /// </summary>
    public void DeleteSave()
    {
        if (_profile != null)
        {
            ProfileSystem.DeleteProfile(_profile.ProfileNumber);
        }
    }
    
    /// <summary>
    /// Returns the selection to the object passed to DisplayProfile, clearing it first as
    /// DisplayProfile does.
    /// </summary>
    public void SelectOnExit()
    {
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(_exitSelected);
    }

    #endregion

    #region BestFit Methods
    
    /// <summary>
    /// Computes one font size from every button, inactive ones included, and applies it to each
    /// Text named Text and as the input field's maximum size. Awardment names and descriptions are
    /// fitted against the unlocked strings, and the stat panel against the header Power Grow Daily
    /// Seeds.
    /// </summary>
    public void BestFitText()
    {
        int bestFit = GetComponentsInChildren<Button>(true).BestFit(true, null);
        GetComponentsInChildren<Text>(true).Where(t => t.name == "Text").ToList().ForEach(t => t.fontSize = bestFit);
        _profileNameInput.GetComponentInChildren<Text>(true).resizeTextMaxSize = bestFit;
        
        GetComponentsInChildren<Text>(true).Where(t => t.name == "Name").ToList()
            .BestFit(true, AwardmentTracking.UnlockedName);
        GetComponentsInChildren<Text>(true).Where(t => t.name == "Description").ToList()
            .BestFit(true, AwardmentTracking.UnlockedDescription);
        _statBase.BestFit(true, new List<string>{"Power Grow Daily Seeds"});
    }
    
    #endregion
}
