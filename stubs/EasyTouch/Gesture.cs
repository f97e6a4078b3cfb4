// Small working replacement of EasyTouch's Gesture: what the handlers read about one touch event.
using UnityEngine;

public class Gesture
{
    public GameObject pickedObject;
    public GameObject pickedUIElement;
    public EasyTouch.SwipeDirection swipe;

    // The move this event reports, in screen pixels (the frame's move for drag and swipe).
    internal Vector2 swipeVector;

    public float GetSwipeOrDragAngle()
    {
        return Mathf.Atan2(swipeVector.y, swipeVector.x) * Mathf.Rad2Deg;
    }

    // No UI picking in this stand-in.
    public bool IsOverUIElement()
    {
        return false;
    }
}
