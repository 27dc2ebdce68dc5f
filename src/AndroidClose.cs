/*
 * The menu's back action. A phone's Back sets AirConsoleBack; that, or Cancel, goes one level back
 * by clicking the Back button of the open panel, so it does exactly what that button does
 * (BackToPrevious, ModBack, the profile panel's save or cancel, or closing a panel to the main
 * menu). A panel's Back button is active in the hierarchy only while its panel is open, so the
 * first active and interactable entry of _backButtons is the open panel's. Where two can be active
 * at once, the one listed first wins: the profile panel's cancel button comes before its
 * save/Back button, so a new profile is cancelled rather than created. With no Back button
 * active, as on the main menu, it closes the game, as the main menu's "Exit" prompt says.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AndroidClose : MonoBehaviour
{
    /// <summary>
    /// Set by GeneralMenuProperties when a phone sends Back; cleared here once handled.
    /// </summary>
    public static bool AirConsoleBack;

    [SerializeField] private List<Button> _backButtons = new List<Button>();

    private void Update()
    {
        if (Input.GetButtonDown("Cancel") || AirConsoleBack)
        {
            AirConsoleBack = false;

            foreach (Button backButton in _backButtons)
            {
                if (backButton.gameObject.activeInHierarchy && backButton.interactable)
                {
                    backButton.onClick.Invoke();
                    return;
                }
            }

            GeneralMenuProperties.MainMenu.CloseGame();
        }
    }
}
