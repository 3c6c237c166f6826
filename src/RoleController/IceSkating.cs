/*
 * Holds the skating speed in one shared instance. MoveForward and MoveBack change the speed each
 * frame scaled by Time.deltaTime. Update moves the character controller along its facing and
 * applies friction. SendTask reports each new corner to the server. Changing Skating resets the
 * speed and the last corner so each session starts from rest.
 */
using UnityEngine;

/// <summary>
/// 滑冰活动：W加速、S减速，松开后靠惯性滑行；经过弯道时通知服务器
/// </summary>
public class IceSkating
{
    /// <summary>最大滑行速度</summary>
    const float MAX_SPEED = 12f;
    /// <summary>按W时的加速度</summary>
    const float ACCELERATION = 4f;
    /// <summary>冰面摩擦造成的减速度</summary>
    const float FRICTION = 0.8f;

    static IceSkating instance;
    public static IceSkating GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new IceSkating();
            }
            return instance;
        }
    }

    static bool skating;
    /// <summary>
    /// 是否正在滑冰（由服务器的 eSetUserData_skate 设置）
    /// </summary>
    public static bool Skating
    {
        get
        {
            return skating;
        }
        set
        {
            // Only a real change resets, so setting the same value again keeps the current speed.
            if (skating != value)
            {
                GetInstance.moveSpeed = 0;
                GetInstance.lastCorner = -1;
            }
            skating = value;
        }
    }

    /// <summary>
    /// 当前滑行速度
    /// </summary>
    public float moveSpeed;

    int lastCorner = -1;

    /// <summary>
    /// 是否在滑冰场（滑冰中）
    /// </summary>
    public static bool IsInMapIceSkatingRink()
    {
        return Skating;
    }

    /// <summary>
    /// 向前加速
    /// </summary>
    public void MoveForward()
    {
        // Example: at 60 frames per second each call adds about 0.067, so holding W from rest
        // reaches 12 after 3 seconds.
        moveSpeed = Mathf.Min(moveSpeed + ACCELERATION * Time.deltaTime, MAX_SPEED);
    }

    /// <summary>
    /// 减速（acceleration 为负的加速度）
    /// </summary>
    public void MoveBack(float acceleration)
    {
        moveSpeed = Mathf.Max(moveSpeed + acceleration * Time.deltaTime, 0);
    }

    /// <summary>
    /// 每帧按当前速度沿朝向滑行，并受摩擦减速
    /// </summary>
    public void Update(CharacterController cc, Transform transform)
    {
        if (moveSpeed <= 0)
        {
            return;
        }
        cc.Move(transform.forward * moveSpeed * Time.deltaTime);
        // Friction alone brings a glide from full speed to a stop in 15 seconds, covering about 90
        // units.
        moveSpeed = Mathf.Max(moveSpeed - FRICTION * Time.deltaTime, 0);
    }

    /// <summary>
    /// 经过第 index 个弯道：通知服务器
    /// </summary>
    public void SendTask(int index)
    {
        // Staying at the same corner sends only one command; the value goes back to -1 whenever
        // skating is switched on or off.
        if (index == lastCorner)
        {
            return;
        }
        lastCorner = index;
        NetClient.ClientSendCommand(new QuestClientCmd.stRequestQuestClientCmd { target = "IceSkating", offset = (byte)index });
    }
}
