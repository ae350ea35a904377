/*
 * Opens a TcpClient with a time limit by running the blocking constructor on a background thread
 * and waiting up to the given milliseconds. The worker reports through the shared hasConnected and
 * tcpClient fields, and Connect returns null on timeout or failure.
 */
using System;
using System.Threading;
using System.Net.Sockets;

internal class SocketBuilder
{
    int port;

    string hostName;

    bool hasConnected;

    TcpClient tcpClient;

    public SocketBuilder()
    {

    }

    ///  <summary>
    ///  连接服务器
    ///  </summary>
    ///  <param name="_hostname">IP地址或域名</param>
    ///  <param name="_port">端口</param>
    ///  <param name="_timeoutMS">超时时间（单位毫秒）</param>
    ///  <returns>如果为空则是连接失败</returns>
    public TcpClient Connect(string _hostname, int _port, int _timeoutMS)
    {
        hostName = _hostname.Trim();
        port = _port;
        hasConnected = false;
        Thread thread = new Thread(StartConnect);
        thread.IsBackground = true;
        thread.Start ();
        // Join returns early if the worker finishes sooner, otherwise after _timeoutMS, and the
        // flag then decides the result.
        thread.Join(_timeoutMS);

        if (!hasConnected)
        {
            Utils.AbortThread(thread);
            return null;
        }

        return tcpClient;
    }

    private void StartConnect()
    {
        try
        {
            // The constructor resolves the host and connects before returning; any exception is
            // swallowed and leaves hasConnected false, so Connect returns null.
            tcpClient = new TcpClient(hostName, port);
            hasConnected = true;
        }
        catch
        {
            hasConnected = false;
        }
    }
}
