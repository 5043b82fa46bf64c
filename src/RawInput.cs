/*
 * The pointer as the battle reads it: the first touch on a touch screen, else the mouse (button
 * "Fire1"). The pressed state is sampled once per frame so a new press shows for one frame.
 */
using UnityEngine;

public static class RawInput
{
    static int msFrame = -1;
    static bool msDown;
    static bool msWasDown;

    static void Sample()
    {
        if (msFrame == Time.frameCount)
            return;
        msFrame = Time.frameCount;
        msWasDown = msDown;
        msDown = Input.touchCount > 0 || Input.GetButton("Fire1");
    }

    /// <summary>
    /// Pressed down this frame.
    /// </summary>
    public static bool IsPressed()
    {
        Sample();
        return msDown && !msWasDown;
    }

    /// <summary>
    /// Held down.
    /// </summary>
    public static bool IsPressing()
    {
        Sample();
        return msDown;
    }

    public static Vector2 GetFingerPos()
    {
        if (Input.touchCount > 0)
            return Input.GetTouch(0).position;
        return Input.mousePosition;
    }
}
