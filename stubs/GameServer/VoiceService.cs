// Stands in for the voice message server (AssetLoader.UpLoad and DownLoadVoice, gameconfig voice_ip): a plain HTTP endpoint on 127.0.0.1.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

/// <summary>
/// POST /upload.php with a multipart/form-data body whose field "voice" holds the recording: the bytes are kept under a
/// new name, which is the answer (plain text). GET /{name} answers the bytes kept under that name, 404 when none are.
/// A post without a voice field gets 400. Recordings live as long as the process.
/// </summary>
public static class VoiceService
{
    private static readonly ConcurrentDictionary<string, byte[]> sVoices = new ConcurrentDictionary<string, byte[]>();

    /// <summary>Listens on 127.0.0.1:port (0 = any free port) and returns the port.</summary>
    public static int Start(int port)
    {
        return TranslateService.Listen(port, "voice", Serve);
    }

    private static void Serve(TcpClient _client)
    {
        using (_client)
        using (NetworkStream stream = _client.GetStream())
        {
            try
            {
                string[] head = ReadHead(stream).Split(new[] { "\r\n" }, StringSplitOptions.None);
                string[] request = head[0].Split(' ');
                string type = "";
                int length = 0;
                foreach (string h in head)
                {
                    int colon = h.IndexOf(':');
                    if (colon < 0) continue;
                    string name = h.Substring(0, colon).Trim().ToLowerInvariant(), value = h.Substring(colon + 1).Trim();
                    if (name == "content-type") type = value;
                    else if (name == "content-length") int.TryParse(value, out length);
                }
                byte[] body = new byte[length];
                for (int read = 0, n; read < length; read += n)
                    if ((n = stream.Read(body, read, length - read)) == 0) throw new IOException("body cut short");

                string path = request.Length >= 2 ? request[1].Split('?')[0] : "";
                byte[] answer = null;
                int status = 404;
                if (request[0] == "POST" && path == "/upload.php")
                {
                    byte[] voice = VoicePart(type, body);
                    status = voice == null ? 400 : 200;
                    if (voice != null)
                    {
                        string name = Guid.NewGuid().ToString("N");   // no '_' or space: GameSpeaker's queue and the chat line split on them
                        sVoices[name] = voice;
                        answer = Encoding.ASCII.GetBytes(name);
                    }
                }
                else if (request[0] == "GET" && sVoices.TryGetValue(path.TrimStart('/'), out answer))
                    status = 200;
                answer = answer ?? new byte[0];
                string reply = "HTTP/1.1 " + status + (status == 200 ? " OK" : status == 400 ? " Bad Request" : " Not Found")
                    + "\r\nContent-Type: " + (request[0] == "POST" ? "text/plain" : "application/octet-stream")
                    + "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n";
                byte[] replyBytes = Encoding.ASCII.GetBytes(reply);
                stream.Write(replyBytes, 0, replyBytes.Length);
                stream.Write(answer, 0, answer.Length);
            }
            catch (IOException) { }
        }
    }

    /// <summary>The request line and headers, up to the blank line (read byte by byte, so the body stays in the stream).</summary>
    private static string ReadHead(Stream _stream)
    {
        StringBuilder sb = new StringBuilder();
        for (int b; !sb.ToString().EndsWith("\r\n\r\n") && (b = _stream.ReadByte()) >= 0;)
            sb.Append((char)b);
        return sb.ToString().TrimEnd();
    }

    /// <summary>The content of the multipart field named "voice", or null.</summary>
    private static byte[] VoicePart(string _contentType, byte[] _body)
    {
        Match m = Regex.Match(_contentType, "boundary=\"?([^\";]+)\"?");
        if (!m.Success) return null;
        string text = Encoding.Latin1.GetString(_body);   // one char per byte, so indexes are byte offsets
        string delimiter = "--" + m.Groups[1].Value;
        for (int at = text.IndexOf(delimiter, StringComparison.Ordinal); at >= 0;)
        {
            int start = at + delimiter.Length;
            int next = text.IndexOf("\r\n" + delimiter, start, StringComparison.Ordinal);
            if (next < 0) break;
            int split = text.IndexOf("\r\n\r\n", start, StringComparison.Ordinal);
            if (split >= 0 && split < next && Regex.IsMatch(text.Substring(start, split - start), "name=\"?voice\"?(;|\\s|$)"))
            {
                byte[] part = new byte[next - split - 4];
                Buffer.BlockCopy(_body, split + 4, part, 0, part.Length);
                return part;
            }
            at = next + 2;
        }
        return null;
    }
}
