/*
 * Lists the non-deleted profiles on pages of buttons, each page as long as _profileButtons, and
 * acts on a click according to the access point last given to SetUpProfiles. Access point 0 opens
 * ProfileMenu on that profile, 1 sets the single-player profile, and 2 to 5 fill multiplayer seats
 * 0 to 3. Outside AirConsole, the slot after the last profile becomes Create New, which opens
 * ProfileMenu in create mode from any access point, and seats also get a Guest button.
 * BackToPrevious closes the list and reopens the screen stored for the access point.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ProfileSelectMenu : MonoBehaviour
{
    #region Fields
    
    /// <summary>
    /// Static, so the page stays the same between openings while the list opened reaches it.
    /// </summary>
    private static int _currentPageNumber = 0;
    /// <summary>
    /// Also indexes _backOpenObjects and _backSelectObjects, so both need an entry for each access
    /// point used.
    /// </summary>
    private int _accessPoint;
    
    /// <summary>
    /// Its length is the page size and must be above zero, because the page bound divides by it.
    /// </summary>
    [SerializeField] private GameObject[] _profileButtons;
    /// <summary>
    /// Shown only when the list fills at least one whole page.
    /// </summary>
    [SerializeField] private GameObject[] _pageObjects;

    [SerializeField] private GameObject _backObject;
    [SerializeField] private GameObject _guestObject;

    [SerializeField] private Text _pageNumber;
    
    [SerializeField] private GameObject[] _backOpenObjects;
    [SerializeField] private GameObject[] _backSelectObjects;
    #endregion

    #region MonoBehaviour
    
    private void OnEnable()
    {
        BestFit.ResolutionChange += BestFitText;

        BestFitText();
    }

    private void OnDisable()
    {
        BestFit.ResolutionChange -= BestFitText;
    }

    #endregion

    #region Profile Methods
    
    public void ChangePage(int change)
    {
        // The last page holds the slot at index Count, kept for "Create New", or without it under
        // AirConsole the last profile. With 4 buttons and 7 profiles, 7/4 = 1 gives pages 0 and 1.
        var validProfiles = ProfileSystem.Profiles.Where(p => !p.Deleted).ToList();
        // Wraps both ways: from page 0 a change of -1 goes to the last page, and past the last
        // page the list returns to 0. The bound counts every non-deleted profile, before
        // SetUpProfiles removes the other seats' profiles.
        _currentPageNumber += change;
        if (_currentPageNumber > (validProfiles.Count - (SocialSystemToggle.AirConsole ? 1 : 0)) / _profileButtons.Length)
        {
            _currentPageNumber = 0;
        }

        if (_currentPageNumber < 0)
        {
            _currentPageNumber = (validProfiles.Count - (SocialSystemToggle.AirConsole ? 1 : 0)) / _profileButtons.Length;
        }
        
        _pageNumber.text = "Page " + (_currentPageNumber + 1);
        
        // Redraws with the stored access point, so SetUpProfiles must have run once before paging.
        SetUpProfiles(_accessPoint);
    }

    public void SetUpProfiles(int accessPoint)
    {
        _accessPoint = accessPoint;
        
        var validProfiles = ProfileSystem.Profiles.Where(p => !p.Deleted).ToList();
        // For a seat, profiles held by the other seats are removed while this seat's own profile
        // stays listed, and null entries are skipped; access point 3, for example, keeps
        // MultiPlayerProfiles[1].
        if (_accessPoint >= 2)
        {
            foreach (Profile profile in ProfileSystem.MultiPlayerProfiles)
            {
                if (profile != null && profile != ProfileSystem.MultiPlayerProfiles[accessPoint - 2])
                {
                    validProfiles.Remove(profile);
                }
            }
        }

        // A shorter list, such as a seat's, may end before the page left open; it opens on the first.
        if (_currentPageNumber > (validProfiles.Count - (SocialSystemToggle.AirConsole ? 1 : 0)) / _profileButtons.Length)
        {
            _currentPageNumber = 0;
            _pageNumber.text = "Page 1";
        }

        foreach (GameObject page in _pageObjects)
        {
            // With 4 buttons, 3 profiles fit on one page with Create New in the fourth slot; at 4
            // profiles Create New moves to a second page and the page controls appear.
            page.SetActive(validProfiles.Count >= _profileButtons.Length);
        }

        // count indexes validProfiles, and count minus the page start gives the button slot, from
        // 0 to length - 1.
        for (int count = _currentPageNumber * _profileButtons.Length; count < (_currentPageNumber + 1) * _profileButtons.Length; count++)
        {
            // Outside AirConsole, index Count is the Create New slot, so only later slots are
            // hidden; under AirConsole there is no such slot, so hiding starts at Count.
            if (count > validProfiles.Count && !SocialSystemToggle.AirConsole || 
                count >= validProfiles.Count && SocialSystemToggle.AirConsole)
            {
                _profileButtons[count - _currentPageNumber * _profileButtons.Length].SetActive(false);
            }
            else if (count == validProfiles.Count && !SocialSystemToggle.AirConsole)
            {
                _profileButtons[count - _currentPageNumber * _profileButtons.Length].SetActive(true);
                _profileButtons[count - _currentPageNumber * _profileButtons.Length].GetComponentInChildren<Text>().text = "Create New";
                // Buttons are reused across pages and calls, so old listeners are removed first;
                // otherwise one click would run several selections.
                _profileButtons[count - _currentPageNumber * _profileButtons.Length].GetComponent<Button>().onClick.RemoveAllListeners();

                // Copied into a local so the listener keeps this button rather than evaluating
                // count when clicked.
                GameObject button = _profileButtons[count - _currentPageNumber * _profileButtons.Length];
                _profileButtons[count - _currentPageNumber * _profileButtons.Length].GetComponent<Button>().onClick
                    .AddListener(() => ProfileSelected(-2, button));
            }
            else
            {
                _profileButtons[count - _currentPageNumber * _profileButtons.Length].SetActive(true);
                _profileButtons[count - _currentPageNumber * _profileButtons.Length].GetComponentInChildren<Text>().text = validProfiles[count].Name;
                
                // Locals for the same reason: the lambda must capture this slot's values, not
                // count after the loop has ended.
                int number = validProfiles[count].ProfileNumber;
                _profileButtons[count - _currentPageNumber * _profileButtons.Length].GetComponent<Button>().onClick
                    .RemoveAllListeners();
                
                GameObject button = _profileButtons[count - _currentPageNumber * _profileButtons.Length];
                _profileButtons[count - _currentPageNumber * _profileButtons.Length].GetComponent<Button>().onClick
                    .AddListener(() => ProfileSelected(number, button));
            }
        }

        // Seats outside AirConsole get Guest, spanning 0.195 to 0.495, beside Back at 0.505 to
        // 0.805; Guest selects profile -1 for the seat and then returns.
        if (_accessPoint > 1 && !SocialSystemToggle.AirConsole)
        {
            (_backObject.transform as RectTransform).anchorMin = new Vector2(0.505f, 0);
            (_backObject.transform as RectTransform).anchorMax = new Vector2(0.805f, 0.1f);
            (_backObject.transform as RectTransform).anchoredPosition = Vector2.zero;
            (_backObject.transform as RectTransform).sizeDelta = Vector2.zero;
            _guestObject.SetActive(true);
            
            (_guestObject.transform as RectTransform).anchorMin = new Vector2(0.195f, 0);
            (_guestObject.transform as RectTransform).anchorMax = new Vector2(0.495f, 0.1f);
            (_guestObject.transform as RectTransform).anchoredPosition = Vector2.zero;
            (_guestObject.transform as RectTransform).sizeDelta = Vector2.zero;
            _guestObject.GetComponent<Button>().onClick.RemoveAllListeners();
            _guestObject.GetComponent<Button>().onClick.AddListener(() => ProfileSelected(-1, _guestObject));
            _guestObject.GetComponent<Button>().onClick.AddListener(() => BackToPrevious());
        }
        else
        {
            (_backObject.transform as RectTransform).anchorMin = new Vector2(0.35f, 0);
            (_backObject.transform as RectTransform).anchorMax = new Vector2(0.65f, 0.1f);
            (_backObject.transform as RectTransform).anchoredPosition = Vector2.zero;
            (_backObject.transform as RectTransform).sizeDelta = Vector2.zero;
            _guestObject.SetActive(false);
        }
        
        BestFitText();
    }

    /// <summary>
    /// -2 comes only from Create New and opens ProfileMenu in create mode whatever the access
    /// point. -1 comes from Guest and is accepted only for seats; access points 0 and 1 ignore it.
    /// </summary>
    private void ProfileSelected(int profileNumber, GameObject button)
    {
        if (profileNumber == -2)
        {
            GeneralMenuProperties.ProfileMenu.DisplayProfile(profileNumber, button);
            return;
        }

        switch (_accessPoint)
        {
            case 0:
                if (profileNumber >= 0)
                {
                    GeneralMenuProperties.ProfileMenu.DisplayProfile(profileNumber, button);
                    GeneralMenuProperties.ProfileMenu.BestFitText();
                }

                break;
            case 1:
                if (profileNumber >= 0)
                {
                    ProfileSystem.SetSinglePlayerProfile(profileNumber);
                    BackToPrevious();
                }

                break;
            case 2:
            case 3:
            case 4:
            case 5:
                if (profileNumber >= -1)
                {
                    ProfileSystem.SetMultiPlayerProfile(_accessPoint - 2, profileNumber);
                    BackToPrevious();
                    GeneralMenuProperties.MultiModeMenu.ChangePlayerCount(0);
                }

                break;
        }
    }

    /// <summary>
    /// Hides this list, reopens and selects the objects stored for the access point, and refits the
    /// screen returned to: the main menu for 0, the single-player menu for 1, and the multiplayer
    /// menu otherwise.
    /// </summary>
    public void BackToPrevious()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        _backOpenObjects[_accessPoint].SetActive(true);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(_backSelectObjects[_accessPoint]);

        if (_accessPoint == 0)
        {
            GeneralMenuProperties.MainMenu.BestFitText();
        }
        else if (_accessPoint == 1)
        {
            GeneralMenuProperties.SingleModeMenu.BestFitText();
        }
        else
        {
            GeneralMenuProperties.MultiModeMenu.BestFitText();
        }
    }

    #endregion

    #region BestFit Methods
    
    public void BestFitText()
    {
        // The list holds every non-deleted name plus Create New whatever the page, so the buttons
        // get one size across all pages.
        List<string> bestFitList =
            ProfileSystem.Profiles.Where(p => !p.Deleted).Select(p => p.Name).ToList();
        bestFitList.Add("Create New");
        _profileButtons.ForceOneLine().BestFit(false, bestFitList);
        // The page number's maximum text size comes from the buttons outside _profileButtons.
        _pageNumber.resizeTextMaxSize = GetComponentsInChildren<Button>(true).Where(b => !_profileButtons.Contains(b.gameObject)).BestFit(true, null);
    }
    
    #endregion
}
