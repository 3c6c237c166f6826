/*
 * Holds byte messages in first-in, first-out order. Push copies each message into its own new
 * array and also records its offset in a ring of m_size bytes, advancing m_tail and wrapping to 0
 * when the end of the ring is too short. Pop removes the front message and advances m_header,
 * resetting the offsets when the ring empties or the next message was wrapped. List changes happen
 * under a lock on m_queue.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One queued message: buffer holds its bytes, size is their count, and startidx is its ring
/// offset, not an index into buffer.
/// </summary>
public class stMsg
{
    public byte[] buffer;
    public int startidx;
    public int size;

    public stMsg()
    {
    }
};

public class CStreamQueue
{
    public List<stMsg> m_queue = new List<stMsg>();
    private int m_header;
    private int m_tail;
    private int m_size;
    private int m_initSize;
	
    public CStreamQueue()
    {
        m_header = 0;
        m_tail = 0;
        m_initSize = 0;
        m_size = 0;
    }

    public CStreamQueue(int bufferSize)
    {
    }

    private int getMemorySize()
    {
        return m_size;
    }

    public void Init(int bufferSize)
    {
        m_header = 0;
        m_tail = 0;
        m_initSize = bufferSize;
        m_size = bufferSize;
    }

    /// <summary>
    /// Recomputes the ring as if the queued messages were laid end to end from offset 0: header 0,
    /// tail at their total size, capacity set to size.
    /// </summary>
    private void Resize(int size)
    {
        byte[] newBuffer = new byte[size];
        int idx = 0;
        for(int i = 0; i < m_queue.Count; i++)
        {
            Array.Copy(m_queue[i].buffer, 0, newBuffer, idx, m_queue[i].size);
            idx = idx + m_queue[i].size;
        }

        m_header = 0;
        m_tail = idx;
        m_size = size;
    }

    private void AddSize(int size)
    {
        // Grows by at least the Init size, so a small request still adds a full step.
        if (size < m_initSize) size = m_initSize;
        Resize(m_size + size);
    }

    public void Clear()
    {
        lock (m_queue)
        {
            m_header = 0;
            m_tail = 0;
            m_queue.Clear();
        }
    }

    public bool Empty()
    {
        return m_queue.Count <= 0;
    }

    /// <summary>
    /// Example: with size 100, header 40 and tail 90, a 20-byte message fits; only 10 bytes remain
    /// at the end, but 40 are free at the front.
    /// </summary>
    private bool IsFull(int size)
    {
        if (m_tail == m_header && m_header != 0) return true;
        if (m_tail == m_size && m_header == 0) return true;
        if (m_tail >= m_header)
        {
            if (m_size - m_tail < size && m_header < size) return true;
        }
        else
        {
            if (m_header - m_tail < size) return true;
        }

        return false;
    }

    //压入数据,申请size大小头
    private byte[] Push(int size)
    {
        stMsg msg = new stMsg();

        //阀值检测
        if (m_tail >= m_header && m_size - m_tail < size)
        {
            // Example: with m_size 100, tail 90 and size 20, the message gets startidx 0 and tail
            // becomes 20.
            m_tail = 0;
        }

        msg.buffer = new byte[size];
        msg.startidx = m_tail;
        msg.size = size;
        m_tail += size;
        lock (m_queue)
        {
            m_queue.Add(msg);
        }
        return msg.buffer;
    }

    public void Push(byte[] pData, int size)
    {
        byte[] pBuffer = Push(size);
        if (pBuffer == null) return;

        // Copies the first size bytes of pData; a pData shorter than size makes Array.Copy throw.
        Array.Copy(pData, 0, pBuffer, 0, size);
    }

    private int GetSize()
    {
        return m_queue.Count;
    }

    public byte[] GetFront()
    {
        // Peeks without removing; on an empty queue the list indexer throws.
        return m_queue[0].buffer;
    }

    public enum enumError
    {
        eErrorOk,
        eErrorNoData,
        eErrorMsgSize,
    };

    /// <summary>
    /// Returns the enumError value as an int, with 0 meaning success. With eErrorMsgSize, the front
    /// message is still handed out in msg but stays queued.
    /// </summary>
    public int Pop(out stMsg msg,uint maxBufferSize = uint.MaxValue)
    {
        lock (m_queue)
        {
            if (m_queue.Count <= 0)
            {
                msg = null;
                return (int)enumError.eErrorNoData;
            }
            msg = m_queue[0];
            if (msg.size > maxBufferSize)
            {
                return (int)enumError.eErrorMsgSize;
            }
            lock (m_queue)
            {
                m_queue.Remove(msg);
            }
            m_header += msg.size;
            if (m_header == m_tail)
            {
                m_header = 0;
                m_tail = 0;
            }
            // If the next message was wrapped to the front, its startidx no longer follows header
            // (for example, header 100 against startidx 0), so header restarts at 0.
            if (m_queue.Count == 0 || m_header != m_queue[0].startidx)
            {
                m_header = 0;
            }
            return 0;
        }
    }


    private bool Pop()
    {
        stMsg msg = null;
        return Pop(out msg) != (int)enumError.eErrorOk;
    }
};
/// <summary>
/// Adds only constructors, both forwarding to CStreamQueue's.
/// </summary>
public class CSafeStreamQueue : CStreamQueue
{
    public CSafeStreamQueue(int bufferSize)
        : base(bufferSize)
    {
    }
    public CSafeStreamQueue()
    {
    }
}
