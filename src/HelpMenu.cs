/*
 * Runs a six-page help panel. ChangeHelpPage steps a wrapping page index, shows only the matching
 * page object and sets its title. While page 1 is current, Update keeps one of five control
 * diagrams active, chosen by controller settings, the AirConsole toggle and touch support.
 * BestFitText is subscribed to BestFit.ResolutionChange only while the component is enabled.
 * Because _helpPage starts at 0, Update does nothing until ChangeHelpPage first moves it into the
 * range 1 to 6.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HelpMenu : MonoBehaviour {
    [SerializeField]
    private Text _helpPageNumber;

    [SerializeField]
    public List<GameObject> _helpPages = new List<GameObject> { };

    [SerializeField]
    public List<GameObject> _helpControls = new List<GameObject> { };

    /// <summary>
    /// Current page, 1-based; stays within 1 to 6 after any ChangeHelpPage call.
    /// </summary>
    private int _helpPage;

    private void OnEnable() {
        BestFit.ResolutionChange += BestFitText;
    }

    private void OnDisable() {
        BestFit.ResolutionChange -= BestFitText;
    }

    private void Update() {
        if (_helpPage == 1) {
            if (GameSettings.Controller) {
                if (SocialSystemToggle.AirConsole) {
                    // Each branch checks only its own target's activeSelf, so the five SetActive
                    // calls run once per mode change, not every frame; _helpControls needs at
                    // least five entries: 0 touch, 1 controller type 0, 2 controller type 1, 3
                    // non-touch fallback, 4 AirConsole.
                    if (!_helpControls[4].activeSelf) {
                        _helpControls[0].SetActive(false);
                        _helpControls[1].SetActive(false);
                        _helpControls[2].SetActive(false);
                        _helpControls[3].SetActive(false);
                        _helpControls[4].SetActive(true);
                    }
                } else if (GameSettings.ControllerType == 0) {
                    if (!_helpControls[1].activeSelf) {
                        _helpControls[0].SetActive(false);
                        _helpControls[1].SetActive(true);
                        _helpControls[2].SetActive(false);
                        _helpControls[3].SetActive(false);
                        _helpControls[4].SetActive(false);
                    }
                } else if (GameSettings.ControllerType == 1) {
                    if (!_helpControls[2].activeSelf) {
                        _helpControls[0].SetActive(false);
                        _helpControls[1].SetActive(false);
                        _helpControls[2].SetActive(true);
                        _helpControls[3].SetActive(false);
                        _helpControls[4].SetActive(false);
                    }
                }
            } else {
                // WebGL is excluded even when touch is supported, so browsers get diagram 3.
                if (Input.touchSupported && (Application.platform != RuntimePlatform.WebGLPlayer)) {
                    if (!_helpControls[0].activeSelf) {
                        _helpControls[0].SetActive(true);
                        _helpControls[1].SetActive(false);
                        _helpControls[2].SetActive(false);
                        _helpControls[3].SetActive(false);
                        _helpControls[4].SetActive(false);
                    }
                } else {
                    if (!_helpControls[3].activeSelf) {
                        _helpControls[0].SetActive(false);
                        _helpControls[1].SetActive(false);
                        _helpControls[2].SetActive(false);
                        _helpControls[3].SetActive(true);
                        _helpControls[4].SetActive(false);
                    }
                }
            }
        }
    }

    public void ChangeHelpPage(int change) {
        _helpPage += change;
        // Wraps by one step: from 6 with +1, 7 becomes 1; from 1 with -1, 0 becomes 6; larger
        // steps do not keep their remainder, e.g. 5 with +3 gives 1.
        if (_helpPage > 6) {
            _helpPage = 1;
        }
        if (_helpPage < 1) {
            _helpPage = 6;
        }
        foreach (GameObject page in _helpPages) {
            page.SetActive(false);
        }
        // _helpPages needs at least six entries, indexed by page minus one.
        _helpPages[_helpPage - 1].SetActive(true);

        switch (_helpPage) {
            case 1:
                _helpPageNumber.text = "Controls";
                break;
            case 2:
                _helpPageNumber.text = "Single Player Modes 1";
                break;
            case 3:
                _helpPageNumber.text = "Single Player Modes 2";
                break;
            case 4:
                _helpPageNumber.text = "Multiplayer Modes";
                break;
            case 5:
                _helpPageNumber.text = "Modifiers 1";
                break;
            case 6:
                _helpPageNumber.text = "Modifiers 2";
                break;
        }
    }

    public void BestFitText() {
        List<RectTransform> helpRTs = (from r in GetComponentsInChildren<Button>(true)
                                       select r.GetComponent<RectTransform>()).ToList();
        // Unlike the Button query, this skips inactive ArrowSelectHighlight objects.
        helpRTs.AddRange(GetComponentsInChildren<ArrowSelectHighlight>()
                         .SelectMany(r => r.CenterObjects));

        // The fit is computed with the longest title in place, so every page title fits; the
        // current title is restored afterwards.
        string oldText = _helpPageNumber.text;
        // largest length for help pages
        _helpPageNumber.text = "Single Player Modes 2";
        helpRTs.BestFit();
        _helpPageNumber.text = oldText;

        // Controls and pages are fitted as one combined sequence.
        _helpControls.Concat(_helpPages).BestFit();
    }
}
