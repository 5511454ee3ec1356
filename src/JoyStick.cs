/*
 * Draws an on-screen joystick under finger 0 and broadcasts its direction. It subscribes to
 * InputHandler in Start. A touch down shows it at the touch, each move repositions the knob and
 * sends a normalized axis through OnAxisChange, and a release hides it and sends zero. Both images
 * follow the touch through anchorMin and anchorMax, set as fractions of the screen for the
 * background and of the knob's parent for the knob.
 */
using UnityEngine;

public class JoyStick : MonoBehaviour
{
    [SerializeField] private RectTransform foregroundJoystick = null;
    [SerializeField] [Range(0, 5)] private float maxRangeFromCentre;
    [SerializeField] [Range(0, 1)] private float maxScreenPos = (1 / 4);

    private RectTransform m_trans;

    public delegate void AxisChange(Vector2 axis);
    public static AxisChange OnAxisChange = null;

    public static JoyStick instance;

    Vector2 screenRes;
    Vector2 movementRect;

    Vector2 thumbstickAnchor;
    Vector2 foreGroundThumbstickAnchor;
    Vector2 touchStart;

    Vector2 realAxis = new Vector2();


    private void Awake()
    {
        instance = this;
    }


    // Use this for initialization
    void Start()
    {
        m_trans = GetComponent<RectTransform>();

        screenRes.x = Screen.width;
        screenRes.y = Screen.height;

        InputHandler.onTouchMove += UpdateJoystick;
        InputHandler.onTouchUp += DisableThumbstick;
        InputHandler.onTouchDown += EnableThumbstick;
        // Hidden right after subscribing. The touch-down handler shows it again, and the handlers
        // stay subscribed while it is inactive, until it is destroyed.
        gameObject.SetActive(false);

        // Half the parent's size, so a finger moved that many pixels from the start shifts the
        // knob anchor by 1 before clamping.
        movementRect = foregroundJoystick.parent.GetComponent<RectTransform>().rect.size * 0.5f;
    }
    private void OnDestroy()
    {
        InputHandler.onTouchMove -= UpdateJoystick;
        InputHandler.onTouchUp -= DisableThumbstick;
        InputHandler.onTouchDown -= EnableThumbstick;
    }

    public void ForceFoystickValue(Vector2 dir)
    {
        // Offsets touchStart by half of IcyUtils.ScaleVec(dir, screenRes). The next UpdateJoystick
        // then measures the finger from the moved start.
        touchStart -= IcyUtils.ScaleVec(dir, screenRes) * 0.5f;
    }

    private void UpdateJoystick(Vector2 startPos, Vector2 currentPos)
    {
        // The background is placed at touchStart from EnableThumbstick, not at the startPos passed
        // in.
        thumbstickAnchor.x = touchStart.x / screenRes.x;
        thumbstickAnchor.y = touchStart.y / screenRes.y;

        // A touch that started in the top maxScreenPos fraction of the screen hides the stick and
        // sends nothing. For example, with 0.25 on a 1000-pixel-high screen, starts above y 750
        // are ignored.
        if (thumbstickAnchor.y > (1f - maxScreenPos))
        {
            gameObject.SetActive(false);
            return;
        }

        // Example: a 200×200 parent gives movementRect 100×100. A finger 50 pixels right of the
        // start gives 0.5, which with maxRangeFromCentre 0.4 clamps to 0.4, an axis x of 1.0 and a
        // knob anchor x of 0.9.
        foreGroundThumbstickAnchor.x = (currentPos.x - touchStart.x) / movementRect.x;
        foreGroundThumbstickAnchor.y = (currentPos.y - touchStart.y) / movementRect.y;
        foreGroundThumbstickAnchor = Vector2.ClampMagnitude(foreGroundThumbstickAnchor, maxRangeFromCentre);

        // Dividing by maxRangeFromCentre scales the clamped offset to a length of at most 1, so
        // the range must be above 0.
        realAxis = (foreGroundThumbstickAnchor / maxRangeFromCentre);

        foreGroundThumbstickAnchor.x = foreGroundThumbstickAnchor.x + 0.5f;
        foreGroundThumbstickAnchor.y = foreGroundThumbstickAnchor.y + 0.5f;

        m_trans.anchorMin = thumbstickAnchor;
        m_trans.anchorMax = thumbstickAnchor;

        foregroundJoystick.anchorMin = foreGroundThumbstickAnchor;
        foregroundJoystick.anchorMax = foreGroundThumbstickAnchor;

        
        if (OnAxisChange != null)
        {
            OnAxisChange(realAxis);
        }
    }

    private void DisableThumbstick()
    {
        gameObject.SetActive(false);
        
        // Zero is broadcast on release, so listeners receive a neutral axis when the finger lifts.
        realAxis.x = 0;
        realAxis.y = 0;

        if (OnAxisChange != null)
        {
            OnAxisChange(realAxis);
        }
    }

    /// <summary>
    /// Shows the stick at the current finger 0 position with the knob centred. No axis is broadcast
    /// until the first move.
    /// </summary>
    private void EnableThumbstick()
    {
        gameObject.SetActive(true);

        touchStart = InputHandler.GetTouchPos();

        thumbstickAnchor.x = touchStart.x / screenRes.x;
        thumbstickAnchor.y = touchStart.y / screenRes.y;

        foreGroundThumbstickAnchor.x = 0.5f;
        foreGroundThumbstickAnchor.y = 0.5f;

        realAxis = foreGroundThumbstickAnchor / maxRangeFromCentre;

        m_trans.anchorMin = thumbstickAnchor;
        m_trans.anchorMax = thumbstickAnchor;

        foregroundJoystick.anchorMin = new Vector2(0.5f, 0.5f);
        foregroundJoystick.anchorMax = new Vector2(0.5f, 0.5f);
    }

}
