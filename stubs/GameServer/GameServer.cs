// The game-server stand-in: the TCP listener, one session per connection, the framing and the per-line checksum check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GameServerStandIn;

/// <summary>
/// Serves the game's text protocol on 127.0.0.1. Frames as the client's TcpPipe reads and writes them: a 2-byte
/// little-endian length, then UTF-8 text; from the client the length is the byte count, to the client it is the byte
/// count * 2. Each request line ends with " " + checksum (NetworkManager.CalcSerial); the serial starts at 1 per
/// connection, starts over at 1 with the login request, and advances by one per line. A line with a bad checksum or
/// serial is logged and dropped. The "cPing" probe (NetPingManager) carries no checksum and is answered with "sPing".
/// Requests are handled one at a time, under the world's lock, by the table in Handlers.
/// </summary>
public class GameServer
{
    private readonly World mWorld;
    private readonly Handlers mHandlers;
    private readonly List<Session> mSessions = new List<Session>();
    private TcpListener mListener;
    private volatile bool mRunning;

    /// <summary>assetsPath: the game's Assets/ folder (its StreamingAssets/Config tables seed the world), or the
    /// Config folder itself.</summary>
    public GameServer(string assetsPath)
    {
        mWorld = new World(new Config(ConfigFolder(assetsPath)));
        mHandlers = new Handlers(mWorld);
    }

    /// <summary>Listens on 127.0.0.1:port (0 = any free port) and returns the port.</summary>
    public int Start(int port)
    {
        mListener = new TcpListener(IPAddress.Loopback, port);
        mListener.Start();
        mRunning = true;
        Thread accept = new Thread(AcceptLoop);
        accept.IsBackground = true;
        accept.Name = "GameServer accept";
        accept.Start();
        int bound = ((IPEndPoint)mListener.LocalEndpoint).Port;
        Log("listening on 127.0.0.1:" + bound);
        return bound;
    }

    /// <summary>Stops listening and closes every connection.</summary>
    public void Stop()
    {
        mRunning = false;
        if (mListener != null)
            mListener.Stop();
        List<Session> all;
        lock (mSessions)
        {
            all = new List<Session>(mSessions);
        }
        foreach (Session s in all)
            s.Close();
    }

    /// <summary>dotnet run --project stubs/GameServer -- [port] [assets folder]</summary>
    public static int Main(string[] args)
    {
        int port = 7000;
        if (args.Length > 0 && !int.TryParse(args[0], out port))
        {
            Console.WriteLine("usage: GameServer [port] [assets folder]");
            return 2;
        }
        string assets = args.Length > 1 ? args[1] : FindAssets();
        GameServer server = new GameServer(assets);
        server.Start(port);
        try { TranslateService.Start(port + 1); }   // gameconfig translate_url
        catch (SocketException e) { Log("translation stand-in not started: " + e.Message); }
        try { VoiceService.Start(port + 2); }   // gameconfig voice_ip
        catch (SocketException e) { Log("voice stand-in not started: " + e.Message); }
        ManualResetEvent stop = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        stop.WaitOne();
        server.Stop();
        return 0;
    }

    internal static void Log(string text)
    {
        Console.WriteLine("[server] " + text);
    }

    /// <summary>The checksum NetworkManager.CalcSerial appends: letters and digits summed, then ^ serial ^ 919929937.</summary>
    internal static int CalcSerial(string text, int serial)
    {
        int ret = 0;
        foreach (char c in text)
        {
            if (c >= 'a' && c <= 'z')
                ret += c - 'a';
            else if (c >= 'A' && c <= 'Z')
                ret += 'Z' - c;
            else if (c >= '0' && c <= '9')
                ret += c - '0';
        }
        return ret ^ serial ^ 919929937;
    }

    private static string ConfigFolder(string assetsPath)
    {
        string path = assetsPath ?? FindAssets();
        string config = Path.Combine(path, "StreamingAssets", "Config");
        return Directory.Exists(config) ? config : path;
    }

    /// <summary>Env GAME_ASSETS, else the first folder above the program or the working folder holding
    /// Assets/StreamingAssets (as the engine stand-in finds Application.dataPath).</summary>
    private static string FindAssets()
    {
        string env = Environment.GetEnvironmentVariable("GAME_ASSETS");
        if (!string.IsNullOrEmpty(env))
            return env;
        foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                string assets = Path.Combine(d.FullName, "Assets");
                if (Directory.Exists(Path.Combine(assets, "StreamingAssets")))
                    return assets;
            }
        }
        return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
    }

    private void AcceptLoop()
    {
        while (mRunning)
        {
            TcpClient client;
            try
            {
                client = mListener.AcceptTcpClient();
            }
            catch (Exception)
            {
                return;  // stopped
            }
            Session session = new Session(client, this);
            lock (mSessions)
            {
                mSessions.Add(session);
            }
            Thread read = new Thread(session.ReadLoop);
            read.IsBackground = true;
            read.Name = "GameServer session " + session.number;
            read.Start();
        }
    }

    internal void OnLine(Session _session, string _line)
    {
        // The probe of NetPingManager: no checksum, no serial; it waits for one frame back.
        if (_line == "cPing" || _line.StartsWith("cPing ", StringComparison.Ordinal))
        {
            _session.Send("sPing" + _line.Substring(5));
            return;
        }

        int cut = _line.LastIndexOf(' ');
        int sum;
        if (cut <= 0 || !int.TryParse(_line.Substring(cut + 1), out sum))
        {
            Log(_session + " no checksum, dropped: " + _line);
            return;
        }
        string msg = _line.Substring(0, cut);
        string tag = msg.Split(' ')[0];

        // The login request starts the serial over at 1 (MsgManager.SendAccountReq / SendPkLoginReq).
        if (tag == "cAccount" || tag == "cPkLogin")
            _session.serial = 1;
        int expected = CalcSerial(msg, _session.serial);
        // Every line the client sends uses up one serial, accepted or not; like the client, it stays at 0 there.
        if (_session.serial != 0)
            _session.serial++;
        if (sum != expected)
        {
            Log(_session + " bad checksum or serial, dropped: " + _line);
            return;
        }
        mHandlers.Handle(_session, msg);
    }

    internal void OnClosed(Session _session)
    {
        lock (mSessions)
        {
            mSessions.Remove(_session);
        }
        lock (mWorld)
        {
            mWorld.Disconnect(_session);
        }
    }
}

namespace GameServerStandIn
{
    /// <summary>One client connection: reads frames on its own thread, writes frames under a lock.</summary>
    internal class Session
    {
        private static int sCount;

        public readonly int number;
        /// <summary>The serial the next request line must carry.</summary>
        public int serial = 1;
        /// <summary>Set by the login request.</summary>
        public Account account;
        /// <summary>True once the role has been put on a map (sEnterMap sent) on this connection.</summary>
        public bool inMap;

        private readonly TcpClient mClient;
        private readonly NetworkStream mStream;
        private readonly GameServer mServer;
        private readonly object mWriteLock = new object();
        private volatile bool mClosed;

        public Session(TcpClient _client, GameServer _server)
        {
            number = Interlocked.Increment(ref sCount);
            mClient = _client;
            mClient.NoDelay = true;
            mStream = _client.GetStream();
            mServer = _server;
        }

        public Role role
        {
            get { return account == null ? null : account.role; }
        }

        /// <summary>The server's own address and port, as this connection reached it.</summary>
        public IPEndPoint local
        {
            get { return (IPEndPoint)mClient.Client.LocalEndPoint; }
        }

        public override string ToString()
        {
            return "#" + number + (account == null ? "" : " account " + account.id);
        }

        /// <summary>Frames one line as the client reads it: length = byte count * 2, little-endian.</summary>
        public void Send(string _line)
        {
            byte[] data = Encoding.UTF8.GetBytes(_line);
            if (data.Length * 2 > ushort.MaxValue)
            {
                GameServer.Log(this + " line too long, not sent: " + _line.Substring(0, 60) + "…");
                return;
            }
            byte[] frame = new byte[data.Length + 2];
            frame[0] = (byte)((data.Length * 2) & 0xff);
            frame[1] = (byte)(((data.Length * 2) >> 8) & 0xff);
            Array.Copy(data, 0, frame, 2, data.Length);
            lock (mWriteLock)
            {
                if (mClosed)
                    return;
                try
                {
                    mStream.Write(frame, 0, frame.Length);
                }
                catch (Exception e)
                {
                    GameServer.Log(this + " send failed: " + e.Message);
                    Close();
                }
            }
        }

        public void Close()
        {
            mClosed = true;
            try
            {
                mClient.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Reads frames (length = byte count) until the connection ends.</summary>
        public void ReadLoop()
        {
            GameServer.Log(this + " connected");
            byte[] head = new byte[2];
            try
            {
                while (!mClosed && ReadFull(head, 2))
                {
                    int length = head[0] | (head[1] << 8);
                    byte[] data = new byte[length];
                    if (!ReadFull(data, length))
                        break;
                    string line = Encoding.UTF8.GetString(data);
                    try
                    {
                        mServer.OnLine(this, line);
                    }
                    catch (Exception e)
                    {
                        GameServer.Log(this + " failed on: " + line + "\n" + e);
                    }
                }
            }
            catch (Exception e)
            {
                if (!mClosed)
                    GameServer.Log(this + " read failed: " + e.Message);
            }
            Close();
            GameServer.Log(this + " closed");
            mServer.OnClosed(this);
        }

        private bool ReadFull(byte[] _buffer, int _count)
        {
            int offset = 0;
            while (offset < _count)
            {
                int read = mStream.Read(_buffer, offset, _count - offset);
                if (read <= 0)
                    return false;
                offset += read;
            }
            return true;
        }
    }
}
