using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Records every message sent to the server, one line each, in sendmsg.txt under the persistent
/// data path. It exists only while MainGame.logSendMsg is set; Instance is null otherwise.
/// </summary>
public class LogSendMsg
{
    private static LogSendMsg mInstance;

    public static LogSendMsg Instance
    {
        get
        {
            if (MainGame.Instance == null || !MainGame.Instance.logSendMsg)
                return null;
            if (mInstance == null)
                mInstance = new LogSendMsg();
            return mInstance;
        }
    }

    private string mPath;

    private LogSendMsg()
    {
        mPath = Path.Combine(Application.persistentDataPath, "sendmsg.txt");
    }

    public void LogMsg(string _msg)
    {
        try
        {
            File.AppendAllText(mPath, DateTime.Now.ToString("HH:mm:ss.fff") + " " + _msg + Environment.NewLine);
        }
        catch (IOException e)
        {
            Debug.LogWarning("LogSendMsg: " + e.Message);
        }
    }
}
