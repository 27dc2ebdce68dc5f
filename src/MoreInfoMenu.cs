/*
 * Opens external links from UI buttons. While enabled, it keeps every Button beneath it, inactive
 * ones included, fitted and refitted on resolution change.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreInfoMenu : MonoBehaviour
{
    void OnEnable()
    {
        BestFit.ResolutionChange += BestFitText;
        BestFitText();
    }

    void OnDisable()
    {
        BestFit.ResolutionChange -= BestFitText;
    }

    public void FollowLink(string link)
    {
        Application.OpenURL(link);
    }

    public void BestFitText()
    {
        GetComponentsInChildren<Button>(true).BestFit();
    }
}
