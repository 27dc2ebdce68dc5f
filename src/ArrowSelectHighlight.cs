/*
 * Sits on an arrow toggle ("< value >"). CenterObjects are the rects between its two arrows that
 * the menus fit their text into. OnMove steps the value as a click on the left or right arrow
 * does. The menus call OnMove every frame a stick is held past 0.6, so after each step further
 * moves are ignored while MoveDelay is pending, which makes a held stick step about four times a
 * second.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArrowSelectHighlight : MonoBehaviour
{
    [SerializeField] private Button _leftArrow;
    [SerializeField] private Button _rightArrow;
    [SerializeField] private List<RectTransform> _centerObjects = new List<RectTransform>();

    public List<RectTransform> CenterObjects { get { return _centerObjects; } }

    public void OnMove(bool left)
    {
        if (IsInvoking("MoveDelay"))
        {
            return;
        }

        // A disabled arrow does nothing, as a click on it would.
        Button arrow = left ? _leftArrow : _rightArrow;
        if (arrow.interactable)
        {
            arrow.onClick.Invoke();
        }

        Invoke("MoveDelay", 0.25f);
    }

    /// <summary>
    /// Empty; it only works as a timer while it is pending.
    /// </summary>
    private void MoveDelay()
    {

    }
}
