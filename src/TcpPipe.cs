using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

//--------------------------------------------------------------
//-
//- Class:TcpPipe
//-
//- Notes: 与游戏服务器之间的一条TCP连接
//-        一条消息为一帧：2字节长度(小端) + UTF-8文本
//-        发送：长度 = 文本字节数
//-        接收：长度 = 文本字节数 * 2 (与 ServerSpeedTestor.CheckConnect 一致，收到后除以2)
//-
//--------------------------------------------------------------

/// <summary>
/// Connect() returns at once and connects on a background thread. SendMsg queues a frame that the
/// sender thread writes; SendImmediately writes on the calling thread, after anything still
/// queued, so the server sees the lines in the order they were sent. A receiver thread collects
/// whole messages, which CheckMsg hands out on the main thread.
/// networkNotif (ConnectSucceed, ConnectFail, DisConnect) is raised on the thread that polls the
/// pipe (Connected / CheckMsg), never on the pipe's own threads. After the link drops, Connected
/// stays true until every message received before the drop has been read, and DisConnect is
/// raised only then. A deliberate Disconnect() raises nothing.
/// </summary>
public class TcpPipe
{
    private const int ConnectTimeOutMS = 5000;
    private const int LengthSize = 2;

    public Action<NetworkType> networkNotif;

    private string mAddress;
    private int mPort;

    private TcpClient mTcpClient;
    private NetworkStream mStream;

    private volatile bool mConnecting = false;
    private volatile bool mLinkUp = false;
    private volatile bool mClosed = false;      // 主动断开后不再使用
    private volatile bool mLostPending = false; // 连接已断开,等消息读完后通知

    private readonly object mSendLock = new object();
    private readonly object mWriteLock = new object();
    private readonly object mRecvLock = new object();
    private readonly object mNotifLock = new object();

    private Queue<byte[]> mSendQueue = new Queue<byte[]>();
    private Queue<byte[]> mRecvQueue = new Queue<byte[]>();
    private Queue<NetworkType> mNotifQueue = new Queue<NetworkType>();

    public TcpPipe(string address, int port)
    {
        mAddress = address == null ? string.Empty : address.Trim();
        mPort = port;
    }

    /// <summary>
    /// True while the link is up, and after a drop until the messages received before it have
    /// been read. Pending connection notifications are handed to networkNotif here.
    /// </summary>
    public bool Connected
    {
        get
        {
            FlushNotif();
            if (mClosed)
                return false;
            if (mLinkUp)
                return true;
            lock (mRecvLock)
            {
                return mRecvQueue.Count > 0;
            }
        }
    }

    public void Connect()
    {
        if (mClosed || mConnecting || mLinkUp)
            return;

        mConnecting = true;
        Thread thread = new Thread(ConnectThread);
        thread.IsBackground = true;
        thread.Start();
    }

    public void Disconnect()
    {
        mClosed = true;
        mLinkUp = false;
        CloseSocket();

        lock (mSendLock)
        {
            mSendQueue.Clear();
            Monitor.PulseAll(mSendLock);
        }
        lock (mRecvLock)
        {
            mRecvQueue.Clear();
        }
        lock (mNotifLock)
        {
            mNotifQueue.Clear();
        }
        mLostPending = false;
    }

    public void SendMsg(string msg)
    {
        byte[] frame = BuildFrame(msg);
        if (frame == null)
            return;
        if (!mLinkUp)
        {
            Debug.Log("TcpPipe not connected, drop msg = " + msg);
            return;
        }

        NetworkManager.Instance.AddByte(frame);
        lock (mSendLock)
        {
            mSendQueue.Enqueue(frame);
            Monitor.PulseAll(mSendLock);
        }
    }

    public void SendImmediately(string msg)
    {
        byte[] frame = BuildFrame(msg);
        if (frame == null)
            return;
        if (!mLinkUp)
        {
            Debug.Log("TcpPipe not connected, drop msg = " + msg);
            return;
        }

        NetworkManager.Instance.AddByte(frame);
        lock (mWriteLock)
        {
            // 先写完队列里的消息,保证服务器收到的顺序与发送顺序一致(校验序号依赖顺序)
            WriteQueued();
            WriteFrame(frame);
        }
    }

    /// <summary>
    /// The next whole message received, or null when none is waiting.
    /// </summary>
    public string CheckMsg()
    {
        byte[] data = null;
        lock (mRecvLock)
        {
            if (mRecvQueue.Count > 0)
                data = mRecvQueue.Dequeue();
        }

        if (data == null)
        {
            FlushNotif();
            return null;
        }

        NetworkManager.Instance.AddByte(data);
        return Encoding.UTF8.GetString(data);
    }

    private byte[] BuildFrame(string msg)
    {
        if (msg == null)
            return null;

        byte[] data = Encoding.UTF8.GetBytes(msg);
        if (data.Length > ushort.MaxValue)
        {
            Debug.LogError("TcpPipe msg too long, length = " + data.Length);
            return null;
        }

        byte[] frame = new byte[data.Length + LengthSize];
        frame[0] = (byte)(data.Length & 0xff);
        frame[1] = (byte)((data.Length >> 8) & 0xff);
        Array.Copy(data, 0, frame, LengthSize, data.Length);
        return frame;
    }

    private void ConnectThread()
    {
        TcpClient client = new TcpClient();
        bool ok = false;
        try
        {
            IAsyncResult ar = client.BeginConnect(mAddress, mPort, null, null);
            if (ar.AsyncWaitHandle.WaitOne(ConnectTimeOutMS))
            {
                client.EndConnect(ar);
                ok = client.Connected;
            }
        }
        catch (Exception e)
        {
            Debug.Log("TcpPipe connect " + mAddress + ":" + mPort + " failed: " + e.Message);
            ok = false;
        }

        if (!ok || mClosed)
        {
            client.Close();
            mConnecting = false;
            if (!mClosed)
                PushNotif(NetworkType.ConnectFail);
            return;
        }

        client.NoDelay = true;
        mTcpClient = client;
        mStream = client.GetStream();
        mLinkUp = true;
        mConnecting = false;
        // 先通知连接成功,再启动收发线程,断线通知总在其后
        PushNotif(NetworkType.ConnectSucceed);

        Thread recv = new Thread(RecvThread);
        recv.IsBackground = true;
        recv.Start();

        Thread send = new Thread(SendThread);
        send.IsBackground = true;
        send.Start();
    }

    private void RecvThread()
    {
        NetworkStream stream = mStream;
        byte[] lenBuffer = new byte[LengthSize];
        try
        {
            while (!mClosed)
            {
                if (!ReadFull(stream, lenBuffer, LengthSize))
                    break;

                // 服务器写入的长度是字节数的两倍
                int length = (lenBuffer[0] | (lenBuffer[1] << 8)) / 2;
                byte[] data = new byte[length];
                if (length > 0 && !ReadFull(stream, data, length))
                    break;

                lock (mRecvLock)
                {
                    mRecvQueue.Enqueue(data);
                }
            }
        }
        catch (Exception e)
        {
            if (!mClosed)
                Debug.Log("TcpPipe receive failed: " + e.Message);
        }

        OnLinkLost();
    }

    private static bool ReadFull(NetworkStream _stream, byte[] _buffer, int _count)
    {
        int offset = 0;
        while (offset < _count)
        {
            int read = _stream.Read(_buffer, offset, _count - offset);
            if (read <= 0)
                return false;
            offset += read;
        }
        return true;
    }

    private void SendThread()
    {
        try
        {
            while (!mClosed && mLinkUp)
            {
                lock (mSendLock)
                {
                    while (mSendQueue.Count == 0 && !mClosed && mLinkUp)
                    {
                        Monitor.Wait(mSendLock);
                    }
                }

                lock (mWriteLock)
                {
                    WriteQueued();
                }
            }
        }
        catch (Exception e)
        {
            if (!mClosed)
                Debug.Log("TcpPipe send failed: " + e.Message);
            OnLinkLost();
        }
    }

    /// <summary>
    /// Writes every queued frame. The caller holds mWriteLock.
    /// </summary>
    private void WriteQueued()
    {
        while (true)
        {
            byte[] frame = null;
            lock (mSendLock)
            {
                if (mSendQueue.Count > 0)
                    frame = mSendQueue.Dequeue();
            }
            if (frame == null)
                return;
            WriteFrame(frame);
        }
    }

    private void WriteFrame(byte[] _frame)
    {
        NetworkStream stream = mStream;
        if (stream == null || mClosed)
            return;
        stream.Write(_frame, 0, _frame.Length);
        stream.Flush();
    }

    private void OnLinkLost()
    {
        bool wasUp;
        lock (mNotifLock)
        {
            wasUp = mLinkUp;
            mLinkUp = false;
            if (wasUp && !mClosed)
                mLostPending = true;
        }

        lock (mSendLock)
        {
            mSendQueue.Clear();
            Monitor.PulseAll(mSendLock);
        }

        if (wasUp)
            CloseSocket();
    }

    private void CloseSocket()
    {
        try
        {
            if (mStream != null)
                mStream.Close();
            if (mTcpClient != null)
                mTcpClient.Close();
        }
        catch (Exception)
        {
        }
    }

    private void PushNotif(NetworkType _type)
    {
        lock (mNotifLock)
        {
            mNotifQueue.Enqueue(_type);
        }
    }

    /// <summary>
    /// Hands pending notifications to networkNotif on the calling thread. DisConnect waits until
    /// the messages received before the drop have been read.
    /// </summary>
    private void FlushNotif()
    {
        while (true)
        {
            NetworkType type;
            lock (mNotifLock)
            {
                if (mNotifQueue.Count > 0)
                {
                    type = mNotifQueue.Dequeue();
                }
                else if (mLostPending && !mClosed)
                {
                    lock (mRecvLock)
                    {
                        if (mRecvQueue.Count > 0)
                            return;
                    }
                    mLostPending = false;
                    type = NetworkType.DisConnect;
                }
                else
                {
                    return;
                }
            }

            if (networkNotif != null)
                networkNotif(type);
        }
    }
}
