using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's log. debugerMask selects which kinds are written (bit 0 logs, bit 1 warnings,
/// bit 2 errors; -1 writes all). With OpenWrite(true) every written line is also appended to
/// log.txt in the folder given to InitLogText.
/// </summary>
public class Debuger
{
    public const int logMask = 1;
    public const int warningMask = 2;
    public const int errorMask = 4;

    public static int debugerMask = -1;

    private static string mLogPath;
    private static StreamWriter mWriter;
    private static bool mbOpenWrite;

    /// <summary>
    /// True when plain logs are written; callers pass it to Log to log only then.
    /// </summary>
    public static bool EnableLog
    {
        get { return (debugerMask & logMask) != 0; }
    }

    public static void InitLogText(string _folder)
    {
        mLogPath = string.IsNullOrEmpty(_folder) ? null : Path.Combine(_folder, "log.txt");
    }

    public static void OpenWrite(bool _open)
    {
        mbOpenWrite = _open;
        if (!_open)
        {
            DisposeLog();
        }
    }

    public static void DisposeLog()
    {
        if (mWriter != null)
        {
            mWriter.Dispose();
            mWriter = null;
        }
    }

    public static void Log(string _msg)
    {
        if ((debugerMask & logMask) == 0)
            return;
        Debug.Log(_msg);
        Write("LOG", _msg);
    }

    /// <summary>
    /// The color is how the editor console would tint the line; the text is logged unchanged.
    /// </summary>
    public static void Log(string _msg, Color _color)
    {
        Log(_msg);
    }

    /// <summary>
    /// Logs only when _enable is set.
    /// </summary>
    public static void Log(string _msg, bool _enable)
    {
        if (_enable)
        {
            Log(_msg);
        }
    }

    public static void LogWarning(string _msg)
    {
        if ((debugerMask & warningMask) == 0)
            return;
        Debug.LogWarning(_msg);
        Write("WARNING", _msg);
    }

    public static void LogError(string _msg, params object[] _args)
    {
        if ((debugerMask & errorMask) == 0)
            return;
        // The message is a format string for the arguments, as string.Format takes them.
        string msg = _msg;
        if (_args != null && _args.Length > 0)
        {
            try
            {
                msg = string.Format(_msg, _args);
            }
            catch (FormatException)
            {
                msg = _msg;
            }
        }
        Debug.LogError(msg);
        Write("ERROR", msg);
    }

    private static void Write(string _kind, string _msg)
    {
        if (!mbOpenWrite || string.IsNullOrEmpty(mLogPath))
            return;
        try
        {
            if (mWriter == null)
            {
                mWriter = new StreamWriter(mLogPath, true);
                mWriter.AutoFlush = true;
            }
            mWriter.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + _kind + "] " + _msg);
        }
        catch (IOException)
        {
            mWriter = null;
        }
    }
}
