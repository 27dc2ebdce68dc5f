/*
 * An InputField whose directional moves select the neighbouring Selectable in that direction
 * instead of running the base move handling; other input keeps the InputField behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CustomInputField : InputField
{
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

    private void Navigate(AxisEventData eventData, Selectable sel)
    {
        // Setting selectedObject makes the event system select that object; with no neighbour, the
        // current selection stays.
        if (sel != null)
        {
            eventData.selectedObject = sel.gameObject;
        }
    }
}
