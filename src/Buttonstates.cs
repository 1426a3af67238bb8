/*
 * Tracks whether four on-screen UIButtons are held. Each button's corner offsets are projected
 * through GUICam into a screen rectangle, and each touch is tested against it. State lives in
 * static bools, so other scripts read it without a reference. Each frame, every touch is passed to
 * ButtonDown for every button, with the current value going in and the new or unchanged value
 * coming out.
 */
using UnityEngine;

public class Buttonstates : MonoBehaviour {

public UIButton GoButton;
public UIButton StopButton;
public UIButton LeanLeftButton;
public UIButton LeanRightButton;
/// <summary>
/// These are static, so they are shared by every instance and read by class name.
/// </summary>
public static bool GoButtonDown = false;
public static bool StopButtonDown;
public static bool LeanLeftButtonDown;
public static bool LeanRightButtonDown;
public Camera GUICam;

    private Rect CalculateScreenRect(UIButton button)
    {
        // TopLeft and BottomRight are world-space offsets from the button's position. Screen y
        // grows upward, so topLeft.y is the larger value.
        Vector2 topLeft = GUICam.WorldToScreenPoint(button.transform.position + button.TopLeft);
        Vector2 bottomRight = GUICam.WorldToScreenPoint(button.transform.position + button.BottomRight);

        float height = topLeft.y - bottomRight.y;

        // The rect is built from its bottom-left corner. For example, topLeft (100,300) and
        // bottomRight (200,250) give height 50 and Rect(100,250,100,50).
        return new Rect(topLeft.x, topLeft.y - height, bottomRight.x - topLeft.x, height); 
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            // Each touch receives the state left by the previous one, so a touch that is elsewhere
            // leaves a press made by another finger in place.
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                ButtonDown(GoButton, touch, GoButtonDown, out GoButtonDown);
                ButtonDown(StopButton, touch, StopButtonDown, out StopButtonDown);
                ButtonDown(LeanLeftButton, touch, LeanLeftButtonDown, out LeanLeftButtonDown);
                ButtonDown(LeanRightButton, touch, LeanRightButtonDown, out LeanRightButtonDown);
            }
        }
    }

    /// <summary>
    /// Mouse version of ButtonDown: a left press inside sets true, a release inside sets false, and
    /// anything else keeps OldValue.
    /// </summary>
    private void MouseDown(UIButton button, bool OldValue, out bool ButtonState)
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (CalculateScreenRect(button).Contains(Input.mousePosition))
            {
                ButtonState = true;
                Debug.Log(button.gameObject.name + ButtonState);
                return;
            }
        }

        else if (Input.GetMouseButtonUp(0))
        {
            if (CalculateScreenRect(button).Contains(Input.mousePosition))
            {
                ButtonState = false;
                Debug.Log(button.gameObject.name + ButtonState);
                return;
            }
        }

        ButtonState = OldValue;
    }

    /// <summary>
    /// A touch that begins inside the button presses it; one that ends or is cancelled inside it,
    /// or slides off it, lets it go.
    /// </summary>
    private void ButtonDown(UIButton button, Touch touch, bool OldValue, out bool ButtonState)
    {
        if (touch.phase == TouchPhase.Began)
        {
            Debug.Log(CalculateScreenRect(button) + " - contains " + Input.mousePosition);
            if (CalculateScreenRect(button).Contains(touch.position))
            {
                ButtonState = true;
                return;
            }
        }

        else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            if (CalculateScreenRect(button).Contains(touch.position))
            {
                ButtonState = false;
                return;
            }
        }

        else if (touch.phase == TouchPhase.Moved)
        {
            // Release happens only when the previous position (position minus delta) was inside
            // and the current one is outside. Sliding onto a button does not press it.
            if (CalculateScreenRect(button).Contains(touch.position - touch.deltaPosition) && !CalculateScreenRect(button).Contains(touch.position))
            {
                ButtonState = false;
                return;
            }
        }

        ButtonState = OldValue;
    }

}
