/*
 * Keeps a single TCP connection in static fields guarded by locker. Connect starts a background
 * thread that connects and then becomes the receive thread, cutting the stream into
 * length-prefixed messages and queuing them; ClientSendCommand writes from the caller's thread.
 * connectSeq acts as a generation counter: Connect, Close and the loss handling in Update each
 * bump it, and a thread whose captured seq no longer matches discards its results instead of
 * changing state or queuing data. Threads only flag a loss; Update, on the main thread, first
 * drains the queue, then tears the connection down and calls CNetSys.OnDisconnect.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// 与服务器的 TCP 连接。
/// 分包格式(两个方向相同)：每条消息前加 4 字节小端长度 N，后跟 N 字节的命令(命令类 Pack() 之后的 mData：
/// cmd(1) gsKey(4) param(1) timestamp(4) 再接消息体)。
/// 收包线程把整条消息放进 CSafeStreamQueue，主线程在 GlobalBehaviour.Update 里调用 Update()
/// 逐条交给 CEventMgr.HandleCommond；连接意外断开时由 CNetSys.OnDisconnect 提示掉线。
/// </summary>
public static class NetClient
{
    public enum State
    {
        /// <summary>
        /// None means idle, either before any Connect, after Close, or after Update has handled a
        /// lost connection.
        /// </summary>
        None,
        Connecting,
        Connected,
        Failed,
    }

    /// <summary>单条消息的最大长度</summary>
    private const int MAX_MSG_SIZE = 1024 * 1024;

    private static readonly object locker = new object();
    private static TcpClient client;
    private static NetworkStream stream;
    private static Thread recvThread;
    private static CSafeStreamQueue recvQueue;
    /// <summary>
    /// volatile because the properties below read it without taking the lock, while other threads
    /// write it.
    /// </summary>
    private static volatile State state = State.None;
    /// <summary>收包线程发现连接断开(不是主动关闭)</summary>
    private static volatile bool lost;
    /// <summary>连接序号，用来丢弃旧连接线程的结果</summary>
    private static int connectSeq;

    public static State CurState
    {
        get { return state; }
    }

    public static bool IsConnecting
    {
        get { return state == State.Connecting; }
    }

    public static bool IsConnected
    {
        get { return state == State.Connected; }
    }

    /// <summary>
    /// 连接服务器(后台连接，之后看 CurState)。已有的连接先关闭
    /// </summary>
    public static void Connect(string ip, int port)
    {
        // Close bumps connectSeq, so a previous connect or receive thread can no longer publish
        // into the new connection.
        Close();
        int seq;
        TcpClient tcp = new TcpClient();
        // Turning off Nagle's algorithm sends small commands immediately instead of batching them.
        tcp.NoDelay = true;
        lock (locker)
        {
            seq = ++connectSeq;
            client = tcp;
            // Each connection gets its own queue, so messages from an older connection never reach
            // handlers after a reconnect.
            recvQueue = new CSafeStreamQueue();
            recvQueue.Init(64 * 1024);
            lost = false;
            state = State.Connecting;
        }
        Debug.LogFormat("连接服务器 {0}:{1}", ip, port);
        Thread thread = new Thread(() =>
        {
            try
            {
                // This blocking connect runs off the main thread; callers poll CurState or
                // IsConnecting instead of waiting on it.
                tcp.Connect(ip, port);
            }
            catch (Exception e)
            {
                Debug.LogWarningFormat("连接服务器失败 {0}:{1} {2}", ip, port, e.Message);
                lock (locker)
                {
                    // A failure is reported only if this is still the current generation;
                    // otherwise a newer Connect or Close already owns the state.
                    if (seq == connectSeq)
                    {
                        state = State.Failed;
                    }
                }
                return;
            }
            lock (locker)
            {
                // If Close or another Connect ran while this connect was in progress, the socket
                // is dropped and nothing is published.
                if (seq != connectSeq)
                {
                    tcp.Close();
                    return;
                }
                stream = tcp.GetStream();
                state = State.Connected;
            }
            Receive(tcp.GetStream(), seq);
        });
        thread.IsBackground = true;
        thread.Name = "NetClient";
        recvThread = thread;
        thread.Start();
    }

    /// <summary>
    /// 主动关闭连接(不算掉线)
    /// </summary>
    public static void Close()
    {
        lock (locker)
        {
            // Bumping the counter before closing the client means the receive thread's Read
            // failure sees a mismatch and returns without setting lost, which is why a deliberate
            // Close is not treated as a dropped connection.
            connectSeq++;
            if (client != null)
            {
                client.Close();
                client = null;
            }
            stream = null;
            recvThread = null;
            if (recvQueue != null)
            {
                recvQueue.Clear();
            }
            lost = false;
            state = State.None;
        }
    }

    private static bool ReadFull(NetworkStream ns, byte[] buffer, int size)
    {
        int read = 0;
        while (read < size)
        {
            // Read returns 0 when the peer has closed the connection; this is reported as false,
            // ending the receive loop.
            int n = ns.Read(buffer, read, size - read);
            if (n <= 0)
            {
                return false;
            }
            read += n;
        }
        return true;
    }

    /// <summary>
    /// 收包线程：按长度前缀切出整条消息放进队列
    /// </summary>
    private static void Receive(NetworkStream ns, int seq)
    {
        byte[] head = new byte[4];
        try
        {
            while (true)
            {
                if (!ReadFull(ns, head, 4))
                {
                    break;
                }
                // BitConverter uses the host's byte order, which matches the protocol's
                // little-endian prefix on little-endian hosts.
                int size = BitConverter.ToInt32(head, 0);
                // A length of 0, a negative value, or anything above 1048576 is treated as broken
                // framing; the loop ends, and the connection is flagged as lost.
                if (size <= 0 || size > MAX_MSG_SIZE)
                {
                    Debug.LogWarning("消息长度错误: " + size);
                    break;
                }
                byte[] body = new byte[size];
                if (!ReadFull(ns, body, size))
                {
                    break;
                }
                lock (locker)
                {
                    // The generation check and the push happen under one lock, so a stale thread
                    // can never push into a newer connection's queue.
                    if (seq != connectSeq)
                    {
                        return;
                    }
                    recvQueue.Push(body, size);
                }
            }
        }
        catch (Exception e)
        {
            lock (locker)
            {
                // An exception after Close or a reconnect is expected, so it returns silently
                // without logging.
                if (seq != connectSeq)
                {
                    return;
                }
            }
            Debug.LogWarning("接收数据出错: " + e.Message);
        }
        // Reached on end of stream, on a bad length, or on a read error; only the current
        // generation flags the loss.
        lock (locker)
        {
            if (seq == connectSeq)
            {
                lost = true;
            }
        }
    }

    /// <summary>
    /// 发送命令：Pack 后加长度前缀发出。isLog 为 false 时不记日志(移动、聊天等频繁消息)
    /// </summary>
    public static void ClientSendCommand<T>(T cmd, bool isLog = true) where T : stNullClientCmd
    {
        cmd.Pack();
        byte[] data = cmd.mData.ToArray();
        if (isLog)
        {
            Debug.Log("发送协议：" + cmd.gsCmd + "-" + cmd.gsParam + "-" + data.Length);
        }
        NetworkStream ns;
        lock (locker)
        {
            // The stream is taken only while Connected; during Connecting or after a loss, the
            // command is dropped with a warning.
            ns = state == State.Connected ? stream : null;
        }
        if (ns == null)
        {
            Debug.LogWarning("未连接服务器，丢弃协议：" + cmd.gsCmd + "-" + cmd.gsParam);
            return;
        }
        // For example, a 12-byte command becomes a 16-byte packet whose first four bytes hold 12.
        byte[] packet = new byte[4 + data.Length];
        BitConverter.GetBytes(data.Length).CopyTo(packet, 0);
        data.CopyTo(packet, 4);
        try
        {
            // The write happens outside the lock, so the lock is not held during a blocking send.
            ns.Write(packet, 0, packet.Length);
        }
        catch (Exception e)
        {
            Debug.LogWarning("发送数据出错: " + e.Message);
            lock (locker)
            {
                // A failed send only marks the loss; teardown and the disconnect notice happen on
                // the next Update.
                lost = true;
            }
        }
    }

    /// <summary>
    /// 主线程：把收到的消息逐条交给 CEventMgr，然后处理掉线
    /// </summary>
    public static void Update()
    {
        while (true)
        {
            stMsg msg;
            lock (locker)
            {
                // Only the pop is locked; the handler runs outside the lock, so the receive thread
                // can keep pushing while it runs.
                if (recvQueue == null || recvQueue.Pop(out msg) != (int)CStreamQueue.enumError.eErrorOk)
                {
                    break;
                }
            }
            try
            {
                // Each message's exceptions are caught separately, so one bad message does not
                // stop the rest of the queue being handled.
                CEventMgr.GetInstance.HandleCommond(msg.buffer);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        bool isLost = false;
        lock (locker)
        {
            // The queue has already been drained, so messages that arrived before the drop are
            // still handled before the disconnect notice.
            if (lost)
            {
                lost = false;
                isLost = true;
                // Bumping the generation makes the exiting receive thread's later lock checks
                // fail, so it cannot flag the loss again.
                connectSeq++;
                if (client != null)
                {
                    client.Close();
                    client = null;
                }
                stream = null;
                state = State.None;
            }
        }
        if (isLost)
        {
            Debug.LogWarning("与服务器的连接已断开");
            // Called after leaving the lock, so the disconnect handler can call Connect or Close
            // without holding the lock.
            CNetSys.GetInstance.OnDisconnect();
        }
    }
}
