/*
 * Sends and receives game messages over a single TcpPipe connection held by a lazily created
 * singleton. Outgoing messages are serialized, logged and sent with a checksum that mixes the text
 * with a running message counter, so InitSerialNum must be called right after each connection.
 * Connection events from the pipe are only queued. Update, called each frame, first hands every
 * waiting incoming message to MsgManager and then raises the queued events. The static Connect,
 * Login and EnterGame helpers send a request and attach a handler that removes itself after the
 * matching event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Message;

//--------------------------------------------------------------
//-
//- Class:NetworkManager
//-
//- Notes: 主要用于收发消息总管理
//-
//--------------------------------------------------------------

class NetworkManager 
{
    public enum NetWorkUpdateType
    {
        CheckLogin_Disconnect,     
    }

    internal delegate void NetWorkUpdateEvent();
    
    public const int ReconnectMaxCount = 3;

    private static NetworkManager mInstance;
    public static NetworkManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new NetworkManager();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Raised only from Update, with events queued by NetworkNotif.
    /// </summary>
    public Action<NetworkType> networkNotif;    
    Queue<NetworkType> networkmsg = new Queue<NetworkType>();
       
    public TcpPipe pipe;
    public int netCount = 0;
    public ulong sendHeartIndex = 0;
    public ulong ackHeartIndex = 0;
    /// <summary>
    /// Running counter folded into CalcSerial. It starts at 1 and advances after each send, but
    /// stays where it is once it is zero.
    /// </summary>
    private int  n_MsgCount = 1;
    private string m_KeyInfo = string.Empty;
    protected bool mbCheckLoginDisconnect;


    public NetworkManager()
    {
    }

    /// <summary>
    /// Adds the array length to netCount; a null array adds nothing.
    /// </summary>
    public void AddByte(byte[] _byte)
    {
        if (_byte != null)
        {
            netCount = netCount + _byte.Length;            
        }
    }

    public bool Connected
    {
        get 
        { 
            if(pipe != null)
                return pipe.Connected;
            return false;
        }             
    }

    private void SecurityPrefetch(string ip)
    {
    }

    /// <summary>
    /// Resets the heartbeat counters and replaces any connected pipe with a new one for the given
    /// address. It returns true whatever happens; the outcome arrives later as a NetworkType event.
    /// </summary>
    public bool ConncetToServer(string address, int port)
    {
        sendHeartIndex = 0;
        ackHeartIndex = 0;
        if (pipe != null && pipe.Connected)
        {
            pipe.Disconnect();         
        }

        //网络检查处理
        pipe = new TcpPipe(address, port);
        pipe.networkNotif = NetworkNotif;        
        if (!pipe.Connected)
        {
            pipe.Connect();
        }

        return true;

    }

    /// <summary>
    /// Drops queued connection events even when the pipe is already closed, so a stale event is not
    /// raised on the next Update.
    /// </summary>
    public void DisconnectToServer()
    {
        if (pipe == null) return;

        networkmsg.Clear();
        if (!pipe.Connected) return;

        pipe.Disconnect();
    }

    public void SendMsgToServer<T>(T msgObj) where T : CSNetMsgBaseReq
    {
        if (pipe != null)
        {
            string msg = msgObj.Serialize();
            Debuger.Log("SendMsgToServer msg = " + msg, Color.cyan);            
			if(LogSendMsg.Instance != null)
				LogSendMsg.Instance.LogMsg(msg);
			// Wire format is the serialized text, a space, and the checksum of that text. The
			// checksum uses the current counter, which is advanced only after sending.
			string str = msg + " " + CalcSerial(msg);
			pipe.SendMsg(str);
			if(n_MsgCount != 0)
				n_MsgCount++;
        }
       
    }

    /// <summary>
    /// Same framing and counter handling as SendMsgToServer, but it is passed to
    /// pipe.SendImmediately instead of pipe.SendMsg.
    /// </summary>
    public void SendMsgImmediately<T>(T msgObj) where T : CSNetMsgBaseReq
    {
        if (pipe != null)
        {
            string msg = msgObj.Serialize();
            Debuger.Log("SendMsgToServer msg = " + msg, Color.cyan);
            if (LogSendMsg.Instance != null)
                LogSendMsg.Instance.LogMsg(msg);
            string str = msg + " " + CalcSerial(msg);

            pipe.SendImmediately(str);
            if (n_MsgCount != 0)
                n_MsgCount++;
        }

    }

	//规定协议必须在连接到服务器后从1开始,必须在Connected后调
	public void InitSerialNum()
    {
		n_MsgCount = 1;
    }

	/// <summary>
	/// Sums letter and digit values: 'a'..'z' count 0..25, 'A'..'Z' count 25..0, '0'..'9' count
	/// their value, and other characters count nothing. The sum is then XORed with the counter and
	/// a fixed constant. For example, "ab" with counter 1 sums to 1, 1^1 is 0, and only the
	/// constant is left.
	/// </summary>
	private int CalcSerial(string str)
	{
		int ret = 0;
		for(int j = 0; j < str.Length; j++)
		{
			if(str[j] >='a' && str[j] <='z')
				ret = ret + str[j] - 'a';
			else if(str[j] >='A' && str[j] <='Z')
				ret = ret + 'Z' - str[j];
			else if(str[j] >='0' && str[j] <='9')
				ret = ret + str[j] - '0';
		}
		return ret ^ (int)n_MsgCount ^ 919929937;
	}

    /// <summary>
    /// Raw-string variant with no serialization or logging, but the same checksum and counter step.
    /// </summary>
    public void SendMsgToServer(string msg)
    {
        if (pipe != null)
        {
		    pipe.SendMsg(msg + " " + CalcSerial(msg));
			if(n_MsgCount != 0)
				n_MsgCount++;
		}

    }

    
    /// <summary>
    /// Only CheckLogin_Disconnect is handled, and it copies add into mbCheckLoginDisconnect.
    /// </summary>
    public void UpdateCheckEvent(NetWorkUpdateType type, bool add)
    {
        switch (type)
        {           
            case NetWorkUpdateType.CheckLogin_Disconnect:
            {
                mbCheckLoginDisconnect = add;
            }
            break;
        }
      
    }
      
    /// <summary>
    /// Drains every message the pipe has ready before raising events, so event handlers see state
    /// after this frame's messages.
    /// </summary>
    public void Update()
    {
        if (pipe != null && pipe.Connected)
        {
            string msg = pipe.CheckMsg();
            while (msg != null)
            {                
                MsgManager.Instance.ProcessMsg(msg);
                msg = pipe.CheckMsg();
            }
        }
        
        while (networkmsg.Count > 0)
        {
            NetworkType tmptype = networkmsg.Dequeue();
            if (networkNotif != null)
            {               
                networkNotif(tmptype);
            }
        }
       
    }

    public string GetLoginKey()
    {
        return m_KeyInfo;
    }

    /// <summary>
    /// Only enqueues; delivery waits for Update.
    /// </summary>
    void  NetworkNotif(NetworkType _networktype)
    {

        networkmsg.Enqueue(_networktype);

    }

    /// <summary>
    /// Connects to the address chosen in the current server entry, which NetPingManager may have
    /// set. Subscribing after the connect call still catches the result, because events are
    /// delivered only from Update. The handler ignores other event types and removes itself on the
    /// first ConnectFail or ConnectSucceed.
    /// </summary>
    public static void Connect(Action<NetworkType> _complete = null)
    {
        ServerItemInfo serverItemInfo = PlatformAPI.Instance.currentServer;

        Instance.ConncetToServer(serverItemInfo.getSuggestIp(), serverItemInfo.getSuggestPort());

        Action<NetworkType> connectNotif = null;

        connectNotif = (NetworkType _eventType) =>
        {
            if(_eventType == NetworkType.ConnectFail || _eventType == NetworkType.ConnectSucceed)
            {
                Instance.networkNotif -= connectNotif;

                if (_complete != null)
                {
                    _complete(_eventType);
                }
            }
        };

        Instance.networkNotif += connectNotif;
    }

    /// <summary>
    /// Same as Connect, but to an explicit address and port.
    /// </summary>
    public static void ConnectPkServer(string _ip, int _port, Action<NetworkType> _complete = null)
    {

        Instance.ConncetToServer(_ip, _port);

        Action<NetworkType> connectNotif = null;

        connectNotif = (NetworkType _eventType) =>
        {
            if (_eventType == NetworkType.ConnectFail || _eventType == NetworkType.ConnectSucceed)
            {
                Instance.networkNotif -= connectNotif;

                if (_complete != null)
                {
                    _complete(_eventType);
                }
            }
        };

        Instance.networkNotif += connectNotif;
    }

    /// <summary>
    /// Sends the account request first and then subscribes. The handler runs once on the next
    /// loginSuccess and then unsubscribes.
    /// </summary>
    public static void Login(Action _complete = null)
    {

        Action loginNotif = null;

        MsgManager.Instance.SendAccountReq(PlatformAPI.Instance.accountInfo);

        loginNotif = () =>
        {
            MsgManager.Instance.loginSuccess -= loginNotif;

            if (_complete != null)
            {
                _complete();
            }
        };

        MsgManager.Instance.loginSuccess += loginNotif;

    }

    /// <summary>
    /// Requests the user load for MyTeamInfo.Instance.id through SendMsgToServer. _complete runs
    /// once, on the next enterGameSuccess.
    /// </summary>
    public static void EnterGame(Action _complete = null)
    {
        LoadUserReq loadUserReq = new LoadUserReq();
        loadUserReq.idAcconut = MyTeamInfo.Instance.id;
        Instance.SendMsgToServer<LoadUserReq>(loadUserReq);

        Action enterGameNotif = null;

        enterGameNotif = () =>
        {
            MsgManager.Instance.enterGameSuccess -= enterGameNotif;
            if (_complete != null)
            {
                _complete();
            }
        };

        MsgManager.Instance.enterGameSuccess += enterGameNotif;
    }
}
