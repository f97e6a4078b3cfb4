// Small working replacement of the EasyTouch plugin's static API: the touch events, raised by EasyTouchRunner from the engine stand-in's mouse input.
using System;
using UnityEngine;

public static class EasyTouch
{
    public enum GestureType { Tap, Drag, Swipe, None }

    public enum SwipeDirection { None, Left, Right, Up, Down, UpLeft, UpRight, DownLeft, DownRight }

    public delegate void TouchStartHandler(Gesture gesture);
    public delegate void SwipeHandler(Gesture gesture);
    public delegate void DragHandler(Gesture gesture);
    public delegate void DragEndHandler(Gesture gesture);

    static TouchStartHandler touchStart;
    static SwipeHandler swipe;
    static DragHandler drag;
    static DragEndHandler dragEnd;

    public static event TouchStartHandler On_TouchStart
    {
        add { touchStart += value; EasyTouchRunner.Ensure(); }
        remove { touchStart -= value; }
    }

    public static event SwipeHandler On_Swipe
    {
        add { swipe += value; EasyTouchRunner.Ensure(); }
        remove { swipe -= value; }
    }

    public static event DragHandler On_Drag
    {
        add { drag += value; EasyTouchRunner.Ensure(); }
        remove { drag -= value; }
    }

    public static event DragEndHandler On_DragEnd
    {
        add { dragEnd += value; EasyTouchRunner.Ensure(); }
        remove { dragEnd -= value; }
    }

    internal static void RaiseTouchStart(Gesture g) => Raise(touchStart, h => h(g));
    internal static void RaiseSwipe(Gesture g) => Raise(swipe, h => h(g));
    internal static void RaiseDrag(Gesture g) => Raise(drag, h => h(g));
    internal static void RaiseDragEnd(Gesture g) => Raise(dragEnd, h => h(g));

    // Calls each handler on its own, so one that throws does not stop the others.
    static void Raise<T>(T handlers, Action<T> call) where T : Delegate
    {
        if (handlers == null)
            return;
        foreach (Delegate d in handlers.GetInvocationList())
        {
            try
            {
                call((T)d);
            }
            catch (Exception e)
            {
                // The exception is only logged and the next handler still runs; EasyTouch invokes
                // the event delegate directly, so there a throw skips the later handlers.
                Debug.LogException(e);
            }
        }
    }
}
