// Stands in for the chat and mail translation service (PlatformAPI.translate, gameconfig translate_url): a plain HTTP endpoint on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

/// <summary>
/// Answers GET /translate3.php?sc=text&amp;sf=from&amp;tf=to&amp;ch=channel&amp;t=millis&amp;sig=md5 as the client parses it:
/// {"translateMsg":…,"originalLang":…,"targetLang":…}. The stand-in has no dictionary: the text comes back marked with
/// the target language ("[tf] text"); an empty source language is reported as unknown ("auto"). The signature is
/// checked as the client makes it (MD5 of sf + tf + ch + t + key); a bad one, or a request without text or target,
/// gets 400.
/// </summary>
public static class TranslateService
{
    /// <summary>The key PlatformAPI.translate signs with.</summary>
    private const string Key = "YOUR_TRANSLATE_KEY";

    /// <summary>Listens on 127.0.0.1:port (0 = any free port) and returns the port.</summary>
    public static int Start(int port)
    {
        return Listen(port, "translate", Serve);
    }

    /// <summary>A plain HTTP listener on 127.0.0.1:port (0 = any free port), each connection served on the thread pool;
    /// returns the port. The voice stand-in listens the same way.</summary>
    internal static int Listen(int port, string name, Action<TcpClient> serve)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Thread accept = new Thread(() =>
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => serve(client));
            }
        });
        accept.IsBackground = true;
        accept.Name = name + " accept";
        accept.Start();
        int bound = ((IPEndPoint)listener.LocalEndpoint).Port;
        Console.WriteLine("[" + name + "] listening on 127.0.0.1:" + bound);
        return bound;
    }

    private static void Serve(TcpClient _client)
    {
        using (_client)
        using (NetworkStream stream = _client.GetStream())
        {
            try
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string request = reader.ReadLine() ?? "";
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }   // the headers
                string[] parts = request.Split(' ');
                int status;
                string body = parts.Length >= 2 && parts[0] == "GET" ? Answer(parts[1], out status) : Fail(out status);
                byte[] data = Encoding.UTF8.GetBytes(body);
                string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Bad Request") + "\r\nContent-Type: application/json; charset=utf-8\r\n"
                    + "Content-Length: " + data.Length + "\r\nConnection: close\r\n\r\n";
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                stream.Write(data, 0, data.Length);
            }
            catch (IOException) { }
        }
    }

    private static string Fail(out int _status)
    {
        _status = 400;
        return "{}";
    }

    private static string Answer(string _target, out int _status)
    {
        int q = _target.IndexOf('?');
        string path = q < 0 ? _target : _target.Substring(0, q);
        Dictionary<string, string> args = new Dictionary<string, string>();
        if (q >= 0)
        {
            foreach (string pair in _target.Substring(q + 1).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                    args[pair.Substring(0, eq)] = WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
        }
        string text, from, to, channel, time, sig;
        if (!path.EndsWith("/translate3.php") || !args.TryGetValue("sc", out text) || !args.TryGetValue("tf", out to) || to.Length == 0
            || !args.TryGetValue("t", out time) || !args.TryGetValue("sig", out sig))
            return Fail(out _status);
        args.TryGetValue("sf", out from);
        args.TryGetValue("ch", out channel);
        from = from ?? "";
        if (!string.Equals(sig, Md5(from + to + channel + time + Key), StringComparison.OrdinalIgnoreCase))
            return Fail(out _status);
        _status = 200;
        Dictionary<string, string> reply = new Dictionary<string, string>
        {
            { "translateMsg", "[" + to + "] " + text },
            { "originalLang", from.Length == 0 ? "auto" : from },
            { "targetLang", to },
        };
        return JsonSerializer.Serialize(reply);
    }

    private static string Md5(string _text)
    {
        using (MD5 md5 = MD5.Create())
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(_text)))
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
