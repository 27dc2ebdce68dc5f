/*
 * Shows controller button prompts on the menus and keeps them matched to the current screen. Each
 * frame without a controller, it clears the selection if a Button is selected. With a controller,
 * and unless SocialSystemToggle.AirConsole is set, the back prompt reads "Exit" while the main
 * menu's BaseObject is active and "Back" otherwise. On Windows Store and WebGL players, the quit
 * prompt is also hidden on the main menu and shown elsewhere. While enabled, the component follows
 * BestFit.ResolutionChange and fits its texts once on enable.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuButtonPrompts : MonoBehaviour
{
    [SerializeField] private Text _backPrompt;
    [SerializeField] private GameObject[] _xbox360Prompts;
    [SerializeField] private GameObject[] _xboxOnePrompts;
    [SerializeField] private GameObject[] _ps4Prompts;
    [SerializeField] private GameObject _quitPrompt;

    public GameObject[] Xbox360Prompts => _xbox360Prompts;
    public GameObject[] XboxOnePrompts => _xboxOnePrompts;
    public GameObject[] Ps4Prompts => _ps4Prompts;

    public GameObject BaseObject { get; private set; }

    void Awake()
    {
        // The prefab needs at least one child, since GetChild(0) throws on a childless transform.
        BaseObject = transform.GetChild(0).gameObject;
    }

    void OnEnable()
    {
        BestFit.ResolutionChange += BestFitText;
        // Fitting right after subscribing sizes the text for the current resolution without
        // waiting for the next change event.
        BestFitText();
    }

    void OnDisable()
    {
        // Unsubscribing keeps the event from calling this component while it is disabled.
        BestFit.ResolutionChange -= BestFitText;
    }

    void Update()
    {
        if (!GameSettings.Controller)
        {
            // The first test guards against no selection; only Button selections are cleared, so a
            // selected non-Button object keeps focus.
            if (EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.GetComponent<Button>())
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
        else if (!SocialSystemToggle.AirConsole)
        {
            if (GeneralMenuProperties.MainMenu.BaseObject.activeSelf)
            {
                // Only on these platforms is the quit prompt hidden on the main menu, and each
                // toggle happens only on a state change.
                if (Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WebGLPlayer)
                {
                    if (_quitPrompt.activeSelf)
                    {
                        _quitPrompt.SetActive(false);
                    }
                }

                _backPrompt.text = "Exit";
            }
            else
            {
                if (Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WebGLPlayer)
                {
                    if (!_quitPrompt.activeSelf)
                    {
                        _quitPrompt.SetActive(true);
                    }
                }

                _backPrompt.text = "Back";
            }
        }
    }

    void BestFitText()
    {
        // Only Text components exactly three levels below this object are fitted together,
        // inactive ones included.
        GetComponentsInChildren<Text>(true).Where(t => t.transform.parent.parent.parent == transform).BestFit();
    }
}
