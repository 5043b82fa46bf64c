/*
 * The pointer as the battle reads it: the first touch on a touch screen, else the left mouse
 * button.
 */
using UnityEngine;

public static class RawInput
{
    /// <summary>
    /// Pressed down this frame.
    /// </summary>
    public static bool IsPressed()
    {
        if (Input.touchCount > 0)
            return Input.GetTouch(0).phase == TouchPhase.Began;
        return Input.GetMouseButtonDown(0);
    }

    /// <summary>
    /// Held down.
    /// </summary>
    public static bool IsPressing()
    {
        if (Input.touchCount > 0)
            return true;
        return Input.GetMouseButton(0);
    }

    public static Vector2 GetFingerPos()
    {
        if (Input.touchCount > 0)
            return Input.GetTouch(0).position;
        return Input.mousePosition;
    }
}
