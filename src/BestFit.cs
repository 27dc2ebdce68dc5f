/*
 * Holds the font size bounds that BestFitExtensions reads from the nearest BestFit above a Text,
 * and raises ResolutionChange when the screen size changes, so the menus that subscribe refit
 * their text. Update only runs while the component is active, so each scene needs an active one.
 */
using System;
using UnityEngine;

public class BestFit : MonoBehaviour
{
    public int MinFontSize = 1;
    public int MaxFontSize = 300;

    public static event Action ResolutionChange;

    /// <summary>
    /// Static, so with several BestFit components only the first to see a new size raises the
    /// event. Both start at 0, so the first Update also raises it once.
    /// </summary>
    private static int _screenWidth;
    private static int _screenHeight;

    private void Update()
    {
        if (Screen.width != _screenWidth || Screen.height != _screenHeight)
        {
            _screenWidth = Screen.width;
            _screenHeight = Screen.height;

            ResolutionChange?.Invoke();
        }
    }
}
