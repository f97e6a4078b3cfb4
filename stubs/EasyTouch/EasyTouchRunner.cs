// Small working replacement of EasyTouch's per-frame input reading: turns the stand-in's mouse into EasyTouch touch, drag and swipe events.
using UnityEngine;

internal sealed class EasyTouchRunner : MonoBehaviour
{
    // Pixels the pointer must move from the press point before the touch counts as a drag/swipe
    // (the plugin's default stationary tolerance).
    const float MoveThreshold = 15f;

    static EasyTouchRunner instance;

    bool pressed;
    bool moving;
    Vector2 startPosition;
    Vector2 lastPosition;
    GameObject pressedObject;

    // Creates the runner on the first subscription, and again if the engine was reset since.
    internal static void Ensure()
    {
        if (instance != null)
            return;
        GameObject go = new GameObject("EasyTouch");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<EasyTouchRunner>();
    }

    void Update()
    {
        Vector2 position = Input.mousePosition;

        if (Input.GetMouseButtonDown(0))
        {
            pressed = true;
            moving = false;
            startPosition = position;
            lastPosition = position;
            pressedObject = Pick(position);
            EasyTouch.RaiseTouchStart(MakeGesture(pressedObject, Vector2.zero));
            return;
        }

        if (pressed && Input.GetMouseButton(0))
        {
            Vector2 delta = position - lastPosition;
            lastPosition = position;
            if (!moving && Length(position - startPosition) > MoveThreshold)
                moving = true;
            if (moving)
            {
                // Drag follows the object pressed; swipe is raised every held frame, with a zero
                // move (direction None, angle 0) while the pointer rests.
                if (delta.x != 0 || delta.y != 0)
                    EasyTouch.RaiseDrag(MakeGesture(pressedObject, delta));
                EasyTouch.RaiseSwipe(MakeGesture(Pick(position), delta));
            }
        }

        if (pressed && !Input.GetMouseButton(0))
        {
            pressed = false;
            if (moving)
                EasyTouch.RaiseDragEnd(MakeGesture(pressedObject, position - startPosition));
            moving = false;
            pressedObject = null;
        }
    }

    static Gesture MakeGesture(GameObject picked, Vector2 move)
    {
        return new Gesture { pickedObject = picked, swipe = Direction(move), swipeVector = move };
    }

    static float Length(Vector2 v)
    {
        return System.MathF.Sqrt(v.x * v.x + v.y * v.y);
    }

    // One of eight 45-degree sectors around the move's angle; None for no move.
    static EasyTouch.SwipeDirection Direction(Vector2 move)
    {
        if (move.x == 0 && move.y == 0)
            return EasyTouch.SwipeDirection.None;
        float angle = Mathf.Atan2(move.y, move.x) * Mathf.Rad2Deg;
        int sector = (int)System.MathF.Round(angle / 45f);
        switch (sector)
        {
            case 0: return EasyTouch.SwipeDirection.Right;
            case 1: return EasyTouch.SwipeDirection.UpRight;
            case 2: return EasyTouch.SwipeDirection.Up;
            case 3: return EasyTouch.SwipeDirection.UpLeft;
            case -1: return EasyTouch.SwipeDirection.DownRight;
            case -2: return EasyTouch.SwipeDirection.Down;
            case -3: return EasyTouch.SwipeDirection.DownLeft;
            default: return EasyTouch.SwipeDirection.Left;
        }
    }

    // The object under the pointer: 2D colliders first (the game's objects use them), then 3D.
    static GameObject Pick(Vector2 screen)
    {
        Camera camera = Camera.main;
        if (camera == null)
            return null;
        Vector2 world = camera.ScreenToWorldPoint(screen);
        RaycastHit2D hit2D = Physics2D.Raycast(world, Vector2.zero);
        if (hit2D.collider != null)
            return hit2D.collider.gameObject;
        RaycastHit hit;
        if (Physics.Raycast(camera.ScreenPointToRay(screen), out hit))
            return hit.collider.gameObject;
        return null;
    }
}
