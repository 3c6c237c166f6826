/// <summary>
/// 手柄按键：方向键、左右摇杆的四个方向（由轴值换算成按键），以及各个按钮
/// </summary>
public enum JoyCode
{
    /// <summary>
    /// Values follow declaration order from zero, so inserting or reordering members shifts every
    /// later number.
    /// </summary>
    Left,
    Right,
    Down,
    Up,
    LAxisLeft,
    LAxisRight,
    LAxisDown,
    LAxisUp,
    RAxisLeft,
    RAxisRight,
    RAxisDown,
    RAxisUp,
    A,
    B,
    X,
    Y,
    LB,
    RB,
    LT,
    RT,
    LAxis,      // 左摇杆按下
    RAxis,      // 右摇杆按下
    Start,
    Back,
}
