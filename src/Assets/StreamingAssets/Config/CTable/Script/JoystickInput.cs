/*
 * Maps logical JoyCode inputs to Unity input. Buttons map to a fixed JoystickButtonN KeyCode and
 * are read through Input directly. Directions have no KeyCode and are tracked in pressedAxisJoy
 * instead: each entry is 0 when idle, the frame count at which the press began while held, and -1
 * for one update after release. Init must run before any directional code is queried, or the
 * dictionary is null.
 */
using System.Collections.Generic;
using UnityEngine;

public class JoystickInput
{
    /// <summary>
    /// Holds one entry for each directional code; querying a code that has neither a KeyCode nor an
    /// entry here throws KeyNotFoundException.
    /// </summary>
    private static Dictionary<JoyCode, int> pressedAxisJoy;
    /// <summary>
    /// Raw axis values beyond ±0.7 count as pressed; anything in between releases both directions
    /// of that axis.
    /// </summary>
    private const float VALID_AXIS_VALUE = 0.7f;

    private static bool joy = false;
    private static bool joydown = false;

    public static void Init()
    {
        pressedAxisJoy = new Dictionary<JoyCode, int>();
        pressedAxisJoy.Add(JoyCode.Left, 0);
        pressedAxisJoy.Add(JoyCode.Right, 0);
        pressedAxisJoy.Add(JoyCode.Down, 0);
        pressedAxisJoy.Add(JoyCode.Up, 0);
        pressedAxisJoy.Add(JoyCode.LAxisLeft, 0);
        pressedAxisJoy.Add(JoyCode.LAxisRight, 0);
        pressedAxisJoy.Add(JoyCode.LAxisDown, 0);
        pressedAxisJoy.Add(JoyCode.LAxisUp, 0);
        pressedAxisJoy.Add(JoyCode.RAxisLeft, 0);
        pressedAxisJoy.Add(JoyCode.RAxisRight, 0);
        pressedAxisJoy.Add(JoyCode.RAxisDown, 0);
        pressedAxisJoy.Add(JoyCode.RAxisUp, 0);
    }

    /// <summary>
    /// Clears the per-frame flags that the axis update sets.
    /// </summary>
    public static void UpdateAxis()
    {
        joy = false;
        joydown = false;
    }

    /// <summary>
    /// Turns one raw axis into two directional states. Example: a value of -0.9 on frame 100 stores
    /// 100 for lessCode and sets joydown; on frame 101 the stored 100 only sets joy; back to 0 on
    /// frame 105 it stores -1, and on the next update 0.
    /// </summary>
    private static void UpdateAxis(string axisName, JoyCode lessCode, JoyCode greatCode)
    {
        float value = Input.GetAxisRaw(axisName);
        if (value < -VALID_AXIS_VALUE)
        {
            // Pushing the negative way releases the opposite direction first, so a jump straight
            // from one side to the other still reports an up for the side that was left.
            if (pressedAxisJoy[greatCode] > 0)
                pressedAxisJoy[greatCode] = -1;
            else
                pressedAxisJoy[greatCode] = 0;

            // A state of 0 or -1 means the press is new, so the current frame is recorded.
            if (pressedAxisJoy[lessCode] <= 0)
            {
                pressedAxisJoy[lessCode] = Time.frameCount;
                joydown = true;
            }
            else
            {
                joy = true;
            }
        }
        else
        {
            if (pressedAxisJoy[lessCode] > 0)
                pressedAxisJoy[lessCode] = -1;
            else
                pressedAxisJoy[lessCode] = 0;

            if (value > VALID_AXIS_VALUE)
            {
                if (pressedAxisJoy[greatCode] <= 0)
                {
                    pressedAxisJoy[greatCode] = Time.frameCount;
                    joydown = true;
                }
                else
                {
                    joy = true;
                }
            }
            else
            {
                // Inside the dead zone both directions release: a held one goes to -1 and one
                // already released goes to 0.
                if (pressedAxisJoy[greatCode] > 0)
                    pressedAxisJoy[greatCode] = -1;
                else
                    pressedAxisJoy[greatCode] = 0;
            }
        }
    }

    public static bool anyJoy
    {
        get { return joy || Input.anyKey; }
    }

    public static bool anyJoyDown
    {
        get { return joydown || Input.anyKeyDown; }
    }

    /// <summary>
    /// For an axis code this is true only on the frame the press was recorded, matching
    /// Input.GetKeyDown.
    /// </summary>
    public static bool GetJoyButtonDown(JoyCode joy)
    {
        KeyCode keyCode = GetKeyCodeByJoyCode(joy);
        if (keyCode == KeyCode.None)
            return pressedAxisJoy[joy] == Time.frameCount;
        else
            return Input.GetKeyDown(keyCode);
    }

    /// <summary>
    /// For an axis code this is true while the state is -1, set by the update that saw the release.
    /// </summary>
    public static bool GetJoyButtonUp(JoyCode joy)
    {
        KeyCode keyCode = GetKeyCodeByJoyCode(joy);
        if (keyCode == KeyCode.None)
            return pressedAxisJoy[joy] == -1;
        else
            return Input.GetKeyUp(keyCode);
    }

    /// <summary>
    /// Excludes the frame the press began, so with a press on frame 100 this is false on frame 100
    /// and true from frame 101.
    /// </summary>
    public static bool GetJoyButton(JoyCode joy)
    {
        KeyCode keyCode = GetKeyCodeByJoyCode(joy);
        if (keyCode == KeyCode.None)
            return pressedAxisJoy[joy] > 0 && pressedAxisJoy[joy] < Time.frameCount;
        else
            return Input.GetKey(keyCode);
    }

    /// <summary>
    /// Any code not listed returns KeyCode.None, which sends the Get methods to the axis table.
    /// </summary>
    private static KeyCode GetKeyCodeByJoyCode(JoyCode joy)
    {
        switch (joy)
        {
            case JoyCode.A:
                return KeyCode.JoystickButton0;
            case JoyCode.B:
                return KeyCode.JoystickButton1;
            case JoyCode.X:
                return KeyCode.JoystickButton3;
            case JoyCode.Y:
                return KeyCode.JoystickButton4;
            case JoyCode.LB:
                return KeyCode.JoystickButton6;
            case JoyCode.RB:
                return KeyCode.JoystickButton7;
            case JoyCode.LT:
                return KeyCode.JoystickButton8;
            case JoyCode.RT:
                return KeyCode.JoystickButton9;
            case JoyCode.LAxis:
                return KeyCode.JoystickButton13;
            case JoyCode.RAxis:
                return KeyCode.JoystickButton14;
            case JoyCode.Start:
                return KeyCode.JoystickButton10;
            case JoyCode.Back:
                return KeyCode.JoystickButton11;
            default:
                return KeyCode.None;
        }
    }
}
