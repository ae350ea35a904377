/*
 * Measures how quickly each candidate game server answers a small framed TCP exchange, and picks
 * the first one that succeeds. ServerSpeedTestor runs one blocking connect, send and receive on a
 * background thread and records only a result code. Its Update, called from the main loop, turns
 * that code or a five-second timeout into a single completion callback. NetPingManager builds the
 * candidate list from a server entry, starts one tester per address and writes the first
 * successful address back into the entry. NetPingManager.Update must be called each frame, because
 * it drives every tester and releases them once the run is over.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;


public class ServerSpeedTestor
{
    /// <summary>
    /// Seconds, compared against Time.time differences in Update. A tester still without a result
    /// after this long is torn down and reported as failed.
    /// </summary>
    private const float TimeOut = 5f;

    private TcpClient m_tcpClient;

    private System.Threading.Thread m_Thread;
    private string m_hostName;
    private int m_port;

    /// <summary>
    /// Hand-off from the worker thread to Update: -1 while pending, 0 after a full exchange, 1
    /// after any exception.
    /// </summary>
    private int m_Result = -1;

    private bool m_bTesting = false;
    private float m_startTestTime = float.NegativeInfinity;

    private Action<ServerSpeedTestor, float> actionComplete;
    public ServerSpeedTestor()
    {
    }

    /// <summary>
    /// Resets the result and start time before the thread starts, so a reused tester never reports
    /// the previous run's outcome. The callback receives either the elapsed game time or
    /// float.NegativeInfinity for failure or timeout.
    /// </summary>
    public void Test(string hostname, int port, Action<ServerSpeedTestor, float> _complete)
    {
        m_Result = -1;
        m_bTesting = true;
        m_startTestTime = Time.time;
        actionComplete = _complete;

        m_hostName = hostname;
        m_port = port;

        m_Thread = new System.Threading.Thread(CheckConnect);
        // A background thread does not keep the process alive if the tester is never disconnected.
        m_Thread.IsBackground = true;
        m_Thread.Start();
    }

    /// <summary>
    /// Closes the socket before stopping the worker through Utils.AbortThread. Update calls this on
    /// timeout, and NetPingManager calls it on every tester when a run ends.
    /// </summary>
    public void Disconnect()
    {
        if (m_tcpClient != null)
        {
            m_tcpClient.Close();
            m_tcpClient = null;
        }

        if (m_Thread != null)
        {
            Utils.AbortThread(m_Thread);
            m_Thread = null;
        }

        m_bTesting = false;
    }

    private void CheckConnect()
    {
        m_tcpClient = new TcpClient();
        try
        {
            m_tcpClient.Connect(m_hostName, m_port);

            Debug.Log(String.Format("{0}:{1}",m_hostName,"Connected..."));

            // Frame sent: a two-byte length from BitConverter in machine byte order, then the
            // UTF-8 payload. This 14-character ASCII string gives a 16-byte buffer.
            string sendString = "cPing abcdefgf";

            byte[] data = System.Text.Encoding.UTF8.GetBytes(sendString);
            byte[] dataSendBuffer = new byte[data.Length + 2];
            
            ushort len = (ushort)data.Length;
            byte[] lenSendBuffer = BitConverter.GetBytes(len);
            lenSendBuffer.CopyTo(dataSendBuffer, 0);
            Array.Copy(data, 0, dataSendBuffer, 2, data.Length);

            m_tcpClient.GetStream().Write(dataSendBuffer, 0, dataSendBuffer.Length);
                        
            byte[] recvLengthBuffer = new byte[2];
            ushort recvLength = 0;
            ushort dataSize = 2;
            // Read may return fewer bytes than asked for, so this loops until both header bytes
            // are in.
            while (recvLength < dataSize)
            {
                int recvCount = m_tcpClient.GetStream().Read(recvLengthBuffer, (int)recvLength, dataSize - (int)recvLength);
                recvLength += (ushort)recvCount;
            }
            
            UInt16 recvMessageLength = BitConverter.ToUInt16(recvLengthBuffer, 0);
            // The payload read is half the value in the header: a header of 20 leads to reading 10
            // bytes.
            recvMessageLength /= 2;
            byte[] datarecvBuffer = new byte[recvMessageLength];
            recvLength = 0;
            while (recvLength < recvMessageLength)
            {
                int recvCount = m_tcpClient.GetStream().Read(datarecvBuffer, (int)recvLength, recvMessageLength - (int)recvLength);
                recvLength += (ushort)recvCount;
            }

            Debug.Log(String.Format("{0}:{1}",m_hostName, System.Text.Encoding.UTF8.GetString(datarecvBuffer)));

            // Set only after the reply is fully read. Update polls this field instead of the
            // thread calling back, so callbacks run on whatever thread calls Update.
            m_Result = 0;
        }
        catch(System.Exception e)
        {
            m_Result = 1;
            Debug.Log("CheckConnect:" + e);
        }
    }

    public void Update()
    {
        if (m_bTesting)
        {
            // Elapsed game time since Test, so the reported cost follows frame boundaries and
            // includes connection setup.
            float costTime = Time.time - m_startTestTime;
            if (m_Result == 0)
            {
                Debug.Log(String.Format("{0}:{1}", m_hostName, "cost time:" + costTime));
                m_startTestTime = float.NegativeInfinity;
                m_bTesting = false;

                if (actionComplete != null)
                {
                    actionComplete(this, costTime);
                }
            }
            else if (m_Result == 1)
            {
                Debug.Log(String.Format("{0}:{1}", m_hostName, "cost time: connnectFailed"));
                m_bTesting = false;

                if (actionComplete != null)
                {
                    // A connection or read failure is reported with the same NegativeInfinity
                    // value as a timeout.
                    actionComplete(this, float.NegativeInfinity);
                }
            }
            else if (costTime > TimeOut)
            {
                Debug.Log(String.Format("{0}:{1}", m_hostName, "time out"));
                m_bTesting = false;

                // Disconnect also clears m_bTesting, so a result the worker writes later is
                // ignored, because Update checks m_bTesting first.
                Disconnect();

                if (actionComplete != null)
                {
                    actionComplete(this, float.NegativeInfinity);
                }
            }
        }
    }

    public string getHostName()
    {
        return m_hostName;
    }

    public int getHostPort()
    {
        return m_port;
    }
}

public class NetPingManager
{
    private static bool testing;
    private static bool done;
    public NetPingManager()
    {
    }
    private static List<ServerSpeedTestor> testList = null;
    /// <summary>
    /// Ignores calls while a run is active. testing stays true until Update sees done, so a new
    /// Test is refused between _complete firing and the next Update.
    /// </summary>
    public static void Test(ServerItemInfo serverItemInfo, Action _complete)
    {
        if (testing)
        {
            Debug.Log("testing return...");
            return;
        }

        done = false;
        testing = true;

        // A configured test address list replaces the entry's ip2 first, so it also enables
        // testing for entries that have none.
        if (!string.IsNullOrEmpty(GameConfigManager.getTestIP2()))
        {
            serverItemInfo.ip2 = GameConfigManager.getTestIP2();
        }

        // Without a secondary list no test runs: the flags are cleared at once and _complete is
        // called synchronously, leaving the suggested address unchanged.
        if (!string.IsNullOrEmpty(serverItemInfo.ip2))
        {
            testList = new List<ServerSpeedTestor>();
            List<string> ipList = new List<string>();
            ipList.Add(serverItemInfo.ip);
            if (!string.IsNullOrEmpty(serverItemInfo.ip2))
            {
                // ip2 holds '|'-separated entries that follow the primary ip. For example, ip2
                // "hostA*8001|hostB" gives three candidates.
                string[] ipList2 = serverItemInfo.ip2.Split('|');
                ipList.AddRange(new List<string>(ipList2));
            }

            Debug.Log(String.Format("ipList:{0}", String.Join(",", ipList.ToArray())));

            // Captured by every callback; it counts finished testers, whether they succeeded or
            // not.
            int completeCount = 0;

            for (int i = 0; i < ipList.Count; i++)
            {
                testList.Add(new ServerSpeedTestor());

                string ipStr = ipList[i];
                string ip = string.Empty;
                int port = 0;
                // An entry of the form host*port carries its own port. For example, "hostA*8001"
                // tests port 8001, while "hostB" uses serverItemInfo.port.
                if (ipStr.IndexOf("*") != -1)
                {
                    string[] strArr = ipStr.Split('*');
                    ip = strArr[0];
                    port = int.Parse(strArr[1]);
                }
                else
                {
                    ip = ipStr;
                    port = serverItemInfo.port;
                }
                

                // Callbacks come from ServerSpeedTestor.Update, driven by this class's Update, so
                // they run one at a time. The first success writes its address into the entry.
                // Failures finish the run only once every candidate has reported, and then no
                // suggested address is set.
                testList[i].Test(ip, port, (ServerSpeedTestor testor, float t) =>
                {
                    completeCount++;

                    if (!done)
                    {
                        if (t > float.NegativeInfinity)
                        {
                            done = true;
                            serverItemInfo.setSuggestIp(testor.getHostName(), testor.getHostPort());
                            _complete();
                        }
                        else
                        {
                            if (completeCount >= ipList.Count)
                            {
                                done = true;
                                _complete();
                            }
                        }
                    }
                });
            }
        }
        else
        {
            testing = false;
            done = true;
            _complete();
        }
    }

    /// <summary>
    /// Ticks every tester. Once a run is done, it disconnects all testers, including ones still in
    /// flight, and clears the flags so the next Test is accepted.
    /// </summary>
    public static void Update()
    {
        if (testing && testList != null)
        {
            for (int i = 0; i < testList.Count; i++)
            {
                testList[i].Update();
            }

            if (done)
            {
                testing = false;
                done = false;
                for (int i = 0; i < testList.Count; i++)
                {
                    testList[i].Disconnect();
                }

                testList = null;
            }
        }
    }
}
