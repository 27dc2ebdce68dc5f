/*
 * Switches a UI Text between white and black depending on how light a reference colour is, fading
 * between them unless the text is hidden or was transparent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TextColorAdjust : MonoBehaviour {
    private Color _belowColor = Color.white;
    private Color _aboveColor = Color.black;

    [SerializeField] private bool _checkBack;
    [SerializeField] private float _mark;

    private Text _thisText;

    public void CheckColor(Color back, Color front, Color old)
    {
        if (!_thisText)
            _thisText = GetComponent<Text>();

        // At or below _mark the text turns white, above it black. Example: with _mark 0.5, a
        // grayscale of 0.3 gives white.
        var checkColor = _checkBack ? back : front;

        if (checkColor.grayscale <= _mark)
        {
            if (_thisText.color != _belowColor)
                ChangeColor(old, _belowColor);
        }
        else
        {
            if (_thisText.color != _aboveColor)
                ChangeColor(old, _aboveColor);
        }
    }

    private void ChangeColor(Color oldColor, Color newColor)
    {
        // A fade still running would go on writing its own colour.
        StopAllCoroutines();
        // Coroutines cannot run on an inactive object, so hidden or transparent text switches at
        // once.
        if (Mathf.Approximately(oldColor.a, 0) || !_thisText.IsActive())
            _thisText.color = newColor;
        else
            StartCoroutine(LerpColor(_thisText.color, newColor));
    }

    private IEnumerator LerpColor(Color oldColor, Color newColor)
    {
        float timer = 0f;

        while (timer < 1.1f)
        {
            // Half speed makes the fade last about two seconds. Lerp clamps past 1, so the last
            // tenth holds the target.
            timer += Time.smoothDeltaTime * 0.5f;
            _thisText.color = Color.Lerp(oldColor, newColor, timer);
            yield return new WaitForEndOfFrame();
        }
        
        yield return null;
    }
}
