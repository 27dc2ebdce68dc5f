/*
 * A Button whose directional moves select the neighbour in that direction. Submit is skipped when
 * the button has an ArrowSelectHighlight and GameSettings.Controller is true; otherwise it clicks
 * as usual.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CustomButton : Button
{
    /// <summary>
    /// Only the selection changes, with no base move handling; a direction with no neighbour leaves
    /// the selection as it is.
    /// </summary>
    public override void OnMove(AxisEventData eventData)
    {
        switch (eventData.moveDir)
        {
            case MoveDirection.Right:
                Navigate(eventData, this.FindSelectableOnRight());
                break;

            case MoveDirection.Up:
                Navigate(eventData, this.FindSelectableOnUp());
                break;

            case MoveDirection.Left:
                Navigate(eventData, this.FindSelectableOnLeft());
                break;

            case MoveDirection.Down:
                Navigate(eventData, this.FindSelectableOnDown());
                break;
        }
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        if (!GetComponent<ArrowSelectHighlight>() || GameSettings.Controller == false)
        {
            base.OnSubmit(eventData);
        }
    }

    private void Navigate(AxisEventData eventData, Selectable sel)
    {
        if (sel != null)
        {
            eventData.selectedObject = sel.gameObject;
        }
    }
}
