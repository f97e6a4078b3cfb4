/*
 * Adds touch tracking to BaseFinger: start time, previous position, tap count, phase and gesture
 * types.
 */
using UnityEngine;
using OBTAVEL;

public class Finger : BaseFinger
{
    public float startTimeAction;
    public Vector2 oldPosition;
    public int tapCount;
    public TouchPhase phase;
    public EasyTouch.GestureType gesture;
    public EasyTouch.SwipeDirection oldSwipeType;
}
