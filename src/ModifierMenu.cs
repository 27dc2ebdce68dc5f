/*
 * Backs the modifier menu: button callbacks edit the shared ModeSettings values and then call
 * ChangeText. ChangeText redraws every toggle label, writes the summary to the single-player and
 * multiplayer modifier texts, calls ChangeMode(0) on the single-player menu, and refits the text.
 * A daily seed (SeedType 2) resets the modifiers to defaults on every redraw. A help panel steps
 * through twelve entries, and the help font is fixed at the smallest size any entry needs. Unlike
 * the other menus, this one refits only when the resolution changes, not on enable.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ModifierMenu : MonoBehaviour
{
    [SerializeField] public Text _shapeText;
    [SerializeField] public Text _gravityText;
    [SerializeField] public Text[] _courseButtons;
    [SerializeField] public Text[] _ballButtons;
    [SerializeField] public Text _inverseButton;
    [SerializeField] public Text _randomText;
    [SerializeField] public GameObject _modHelp;
    [SerializeField] public Text _modHelpText;
    /// <summary>
    /// Index of the help entry last passed to DisplayModHelp; ChangeModHelp steps from it, and
    /// BestFitText restores it.
    /// </summary>
    int _lastModHelp;

    void OnEnable()
    {
        BestFit.ResolutionChange += BestFitText;
    }

    void OnDisable()
    {
        BestFit.ResolutionChange -= BestFitText;
    }

    public void ModBackSet(GameObject go)
    {
        GeneralMenuProperties.ModBackPanel = go;
    }

    public void ModBackButtonSet(GameObject go)
    {
        GeneralMenuProperties.ModBackButton = go;
    }

    public void ModBack()
    {
        // ModBackSet and ModBackButtonSet must have stored the panel and button before this runs,
        // because both are read from GeneralMenuProperties.
        GeneralMenuProperties.ModBackPanel.SetActive(true);
        EventSystem.current.SetSelectedGameObject(GeneralMenuProperties.ModBackButton);
        GeneralMenuProperties.SingleModeMenu.SetSinglePlayerMode();
        GeneralMenuProperties.SingleModeMenu.UpdateLeaderboard();
        GeneralMenuProperties.MultiModeMenu.UpdateStats();
    }

    public void ChangeBall(int change)
    {
        // Wraps over the values 0 to 2: for example, 2 + 1 = 3 becomes 0, and 0 - 1 = -1 becomes
        // 2.
        ModeSettings.BallShapeModifier += change;
        if (ModeSettings.BallShapeModifier < 0)
        {
            ModeSettings.BallShapeModifier = 2;
        }
        if (ModeSettings.BallShapeModifier > 2)
        {
            ModeSettings.BallShapeModifier = 0;
        }
        ChangeText();
    }

    public void ChangeGravity(int change)
    {
        // Gravity wraps over 0 and 1 in the same way.
        ModeSettings.GravityModifier += change;
        if (ModeSettings.GravityModifier < 0)
        {
            ModeSettings.GravityModifier = 1;
        }
        if (ModeSettings.GravityModifier > 1)
        {
            ModeSettings.GravityModifier = 0;
        }
        ChangeText();
    }

    public void ChangeCourse(int index)
    {
        ModeSettings.CourseModifiers[index] = !ModeSettings.CourseModifiers[index];
        // If the toggle turned off the last terrain flag, it is undone. For example, with only
        // Hilly on, clicking Hilly leaves it on.
        if (!ModeSettings.CourseModifiers[(int)CourseModifier.Flat_Lands] && !ModeSettings.CourseModifiers[(int)CourseModifier.Hilly] && !ModeSettings.CourseModifiers[(int)CourseModifier.Curves])
        {
            ModeSettings.CourseModifiers[index] = !ModeSettings.CourseModifiers[index];
        }
        ChangeText();
    }

    public void ChangeBallMods(int index)
    {
        ModeSettings.BallModifiers[index] = !ModeSettings.BallModifiers[index];

        // No Grow and inverted sizing exclude each other; turning it on clears the
        // inversion.
        if (ModeSettings.BallModifiers[(int)BallModifier.No_Grow])
        {
            ModeSettings.InverseSizing = false;
        }
        ChangeText();
    }

    public void ChangeToDefault()
    {
        ModeSettings.DefaultModifiers();
        ChangeText();
    }

    public void ChangeToRandom()
    {
        ModeSettings.RandomToggle();

        // Leaving random mode reapplies the rule that No Grow excludes inverted sizing.
        if (!ModeSettings.RandomModifiers && (ModeSettings.BallModifiers[(int)BallModifier.No_Grow]))
        {
            ModeSettings.InverseSizing = false;
        }

        ChangeText();
    }

    public void ChangeToInverse()
    {
        // No No Grow check is made here; ChangeText makes the inverse button non-interactable
        // while No Grow is on, outside random mode.
        ModeSettings.InverseToggle();
        ChangeText();
    }

    public void ChangeText()
    {
        // Under a daily seed, any edit is reset to defaults before it is drawn, so the menu always
        // shows the default set.
        if (ModeSettings.SeedType == 2)
        {
            ModeSettings.DefaultModifiers();
        }

        GeneralMenuProperties.SingleModeMenu.ModifierText.text = ModeSettings.ModifierName;

        // The summary written above is replaced by "Default" when DefaultCheck passes, so the list
        // text only shows for non-default sets.
        if (ModeSettings.DefaultCheck())
        {
            GeneralMenuProperties.SingleModeMenu.ModifierText.text = "Default";
        }

        // Random mode hides the concrete values behind question marks, although ModeSettings still
        // holds them.
        if (ModeSettings.RandomModifiers)
        {
            _randomText.text = "✓";
            _shapeText.text = "?????????";
            _gravityText.text = "?????????";
            foreach (Text courseModText in _courseButtons)
            {
                courseModText.text = "?";
            }
            foreach (Text ballModText in _ballButtons)
            {
                ballModText.text = "?";
            }
        }
        else
        {
            _randomText.text = string.Empty;
            _shapeText.text = System.Enum.GetName(typeof(BallShape), ModeSettings.BallShapeModifier);
            _gravityText.text = System.Enum.GetName(typeof(Gravity), ModeSettings.GravityModifier);
            // The label arrays are indexed straight into the ModeSettings lists, so neither array
            // may be longer than its list.
            for (int i = 0; i < _courseButtons.Length; i++)
            {
                _courseButtons[i].text = ModeSettings.CourseModifiers[i] ? "✓" : string.Empty;
            }
            for (int i = 0; i < _ballButtons.Length; i++)
            {
                _ballButtons[i].text = ModeSettings.BallModifiers[i] ? "✓" : string.Empty;
            }
        }

        _inverseButton.text = ModeSettings.InverseSizing ? "✓" : string.Empty;
        // Assumes the Button sits two levels above the label; inversion is locked while No
        // Grow is on, unless modifiers are random.
        _inverseButton.transform.parent.parent.GetComponent<Button>().interactable = !ModeSettings.BallModifiers[(int)BallModifier.No_Grow] || ModeSettings.RandomModifiers;
        GeneralMenuProperties.MultiModeMenu.MultiModifierText.text = GeneralMenuProperties.SingleModeMenu.ModifierText.text;

        GeneralMenuProperties.SingleModeMenu.ChangeMode(0);

        // The labels have just changed length, so the sizes are recomputed.
        BestFitText();
    }

    public void HoverModHelp(int mod)
    {
        DisplayModHelp(mod);
    }

    public void ChangeModHelp(int change)
    {
        // Wraps over the twelve help entries: 11 + 1 gives 0, and 0 - 1 gives 11.
        int mod = _lastModHelp + change;
        if (mod > 11)
        {
            mod = 0;
        }
        if (mod < 0)
        {
            mod = 11;
        }
        DisplayModHelp(mod);
    }

    public void DisplayModHelp(int mod)
    {
        // Values outside 0 to 11 change nothing on screen but are still stored in _lastModHelp.
        switch (mod)
        {
            case 0:
                _modHelp.SetActive(true);
                _modHelpText.text = "Ball Shape: The shape of the ball.";
                break;
            case 1:
                _modHelp.SetActive(true);
                _modHelpText.text = "Gravity: The gravity which you'll play in. Mars is 38% that of Earth.";
                break;
            case 2:
                _modHelp.SetActive(true);
                _modHelpText.text = "Flat Lands: Holes generated will have flat, blocky sections.";
                break;
            case 3:
                _modHelp.SetActive(true);
                _modHelpText.text = "Hilly: Holes generated will have sloped sections.";
                break;
            case 4:
                _modHelp.SetActive(true);
                _modHelpText.text = "Curves: Holes generated will have curved, rounded sections.";
                break;
            case 5:
                _modHelp.SetActive(true);
                _modHelpText.text = "Portal Walls: Hitting the walls at either side of the screen warps the ball to the other side of the screen (if there is no wall to hit on that side).";
                break;
            case 6:
                _modHelp.SetActive(true);
                _modHelpText.text = "Sticky Ball: The ball sticks to the first surface it touches after a shot.";
                break;
            case 7:
                _modHelp.SetActive(true);
                _modHelpText.text = "No Grow: The ball remains at the same size throughout, although modes will continue to act as if the ball has changed size.";
                break;
            case 8:
                _modHelp.SetActive(true);
                _modHelpText.text = "Invisiball: The ball is only visible upon hitting a surface or being in the hole.";
                break;
            case 9:
                _modHelp.SetActive(true);
                _modHelpText.text = "Default: No modifiers enabled.";
                break;
            case 10:
                _modHelp.SetActive(true);
                _modHelpText.text = "Random Modifiers: Selects a random set of modifiers every hole.";
                break;
            case 11:
                _modHelp.SetActive(true);
                _modHelpText.text = "Inverted Ball Size: Ball size changes are reversed, although modes will continue to act as if it isn't reversed.";
                break;
        }
        _lastModHelp = mod;
    }

    public void BestFitText()
    {
        GetComponentsInChildren<Button>(true).Where(b => b.transform.parent.parent == transform).ToList().BestFit();
        GetComponentsInChildren<RectTransform>(true).Where(r => r.transform.parent.parent == transform && r.name == "Backdrop").ToList().BestFit();
        // The center objects of every ArrowSelectHighlight are fitted as one group, except those
        // named "Help".
        GetComponentsInChildren<ArrowSelectHighlight>(true).SelectMany(r => r.CenterObjects.ToList()).Where(t => t.name != "Help").ToList().BestFit();
        GetComponentsInChildren<Text>(true).Where(b => b.transform.parent.parent.parent.parent == transform && b.alignment == TextAnchor.MiddleLeft).ToList().BestFit();
        GetComponentsInChildren<Button>(true).Where(b => b.transform.parent.parent.parent.parent == transform).ToList().BestFit();
        // Shows each of the twelve help entries in turn and keeps the smallest fitted size, so the
        // font stays the same when switching entries. 500 is used if every entry fits larger.
        int minSize = 500;
        int mod = _lastModHelp;
        for (int i = 0; i < 12; i++)
        {
            DisplayModHelp(i);
            int fontSize = _modHelpText.BestFit();
            if (fontSize < minSize)
            {
                minSize = fontSize;
            }
        }
        _modHelpText.fontSize = minSize;
        // Restores the entry shown before the loop; for indexes 0 to 11 this also leaves the help
        // panel active.
        DisplayModHelp(mod);
    }
}
