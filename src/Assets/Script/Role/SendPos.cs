/*
 * Holds, in FIFO order, the static x/z positions sent to the server and not yet confirmed.
 * Positions are queued on send and dequeued in the same order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 已发送给服务器、还未被服务器确认的坐标（x,z）
/// </summary>
public static class SendPos
{
    static Queue<Vector2> queue = new Queue<Vector2>();

    public static int Count
    {
        get
        {
            return queue.Count;
        }
    }

    public static void Enqueue(Vector2 pos)
    {
        queue.Enqueue(pos);
    }

    /// <summary>
    /// Throws on an empty queue (standard Queue behaviour); check Count first.
    /// </summary>
    public static Vector2 Dequeue()
    {
        return queue.Dequeue();
    }

    public static void Clear()
    {
        queue.Clear();
    }
}
