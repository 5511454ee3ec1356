/*
 * Turns Unity touch input into static callbacks that other scripts subscribe to. Each Update first
 * fires any callbacks registered for the current finger count when a new finger lands. It then
 * follows only the touch with fingerId 0, reporting its begin, end or cancel, movement and
 * persistence through the static actions. The static getters return what the latest Update stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputHandler : MonoBehaviour
{
    private static Vector2 touchStart = new Vector2();
    public static InputHandler instance = null;

    public static System.Action onTouchDown;
    public static System.Action onTouchUp;
    public static System.Action onTouchPersist;
    public static System.Action onDoubleTap;
    public static System.Action<Vector2, Vector2> onTouchMove;
    public static System.Action<Vector2> onTouchMoveDelta;

    private static Touch touchZero;

    private static bool found = false;

    static Dictionary<int, System.Action> onTouchNDown = new Dictionary<int, System.Action>();

    private Touch testTouch;
    private float currentTouchStart = 0;
    private float lastTouchStart = 0;
    public float doubleTapTime;


    private void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            // Checks the last touch in the list. When a second finger lands, touchCount is 2, so
            // callbacks added with OnTouchNDown(2, ...) run.
            if (Input.GetTouch(Input.touchCount - 1).phase == TouchPhase.Began)
            {
                if (onTouchNDown.ContainsKey(Input.touchCount))
                    onTouchNDown[Input.touchCount]();
            }
        }

        found = false;
        for (int i = 0; i < Input.touchCount; ++i)
        {
            testTouch = Input.GetTouch(i);

            if (testTouch.fingerId == 0)
            {
                touchZero = testTouch;
                found = true;
                break;
            }
        }

        // Without finger 0 nothing more runs; IsTouching then reports false and touchZero keeps
        // the previous touch.
        if (!found) return;

        if (touchZero.phase == TouchPhase.Began)
        {
            if (onTouchDown != null)
                onTouchDown();

            lastTouchStart = currentTouchStart;
            currentTouchStart = Time.time;

            // With doubleTapTime 0.3, touches beginning at 1.0 s and 1.2 s are 0.2 s apart, so
            // onDoubleTap fires, after onTouchDown.
            if ((currentTouchStart - lastTouchStart) < doubleTapTime)
            {
                if (onDoubleTap != null)
                    onDoubleTap();
            }

            touchStart = touchZero.position;
        }
        else if (touchZero.phase == TouchPhase.Canceled || touchZero.phase == TouchPhase.Ended)
        {
            if (onTouchUp != null)
                onTouchUp();
        }
        else
        {
            if (touchZero.phase == TouchPhase.Moved)
            {
                if (onTouchMove != null)
                    onTouchMove(touchStart, touchZero.position);

                if (onTouchMoveDelta != null)
                    onTouchMoveDelta(touchZero.deltaPosition);
            }

            // Persist fires for both Moved and Stationary phases, after the move callbacks.
            if (onTouchPersist != null)
                onTouchPersist();
        }
    }

    public static bool IsTouching()
    {
        return found;
    }

    public static Touch GetTouchInfo()
    {
        return touchZero;
    }

    public static Vector2 GetTouchPos()
    {
        return touchZero.position;
    }

    /// <summary>
    /// Handlers for the same finger count are chained with +=, and nothing here removes them.
    /// </summary>
    public static void OnTouchNDown(int n, System.Action func)
    {
        if (!onTouchNDown.ContainsKey(n))
        {
            onTouchNDown.Add(n, func);
        }
        else
        {
            onTouchNDown[n] += func;
        }
    }
}
