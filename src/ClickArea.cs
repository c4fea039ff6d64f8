/*
 * Raises a CLICK event with the pointer's screen position whenever this UI object is pressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickArea : MonoBehaviour, IPointerDownHandler {

    public void OnPointerDown (PointerEventData data)
    {
        BGEventHandler.Instance.TriggerEvent (this, Event.CLICK, data.position);
    }

}
