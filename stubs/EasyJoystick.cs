// Stand-in for the EasyJoystick touch joystick: Move and Release, which the host calls for a touch,
// raise its two static events with the joystick object's name and the axis.
using System;
using UnityEngine;

public class MovingJoystick
{
    public string joystickName;
    public Vector2 joystickAxis;
}

public class EasyJoystick : MonoBehaviour
{
    public static event Action<MovingJoystick> On_JoystickMove, On_JoystickMoveEnd;
    public void Move(Vector2 axis) => On_JoystickMove?.Invoke(new MovingJoystick { joystickName = name, joystickAxis = axis });
    public void Release() => On_JoystickMoveEnd?.Invoke(new MovingJoystick { joystickName = name });
}
