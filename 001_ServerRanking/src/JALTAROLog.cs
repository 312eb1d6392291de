/*
 * Process-wide logger that forwards messages to the Unity console when their level is within the
 * configured threshold. A single lazily created instance holds the threshold, and one static lock
 * guards both its creation and the level. The static shortcuts E, W, I, D and V each pass their
 * level to Output on that instance.
 */
using System;
using System.Text;
using UnityEngine;

public class JALTAROLog
{
    public enum Level
    {
        ERROR = 0,
        WARNING = 1,
        INFO = 2,
        DEBUG = 3,
        VERBOSE = 4,
    }
    private static object mInstanceLock = new object();
    private static JALTAROLog mInstance;
    private Level mLogLevel;

    private JALTAROLog()
    {
        // The default threshold is ERROR, so only E output appears until LogLevel is raised.
        mLogLevel = Level.ERROR;
    }

    public static JALTAROLog Instance
    {
        get
        {
            lock (mInstanceLock)
            {
                if (mInstance == null)
                {
                    mInstance = new JALTAROLog();
                }
                return mInstance;
            }
        }
    }

    public Level LogLevel
    {
        get
        {
            lock (mInstanceLock)
            {
                return mLogLevel;
            }
        }
        set
        {
            lock (mInstanceLock)
            {
                mLogLevel = value;
            }
        }
    }

    public static bool IsEanbled(Level level)
    {
        bool eanble = false;
        // Instance takes the same lock again; C# locks are reentrant on one thread, so this does
        // not block.
        lock (mInstanceLock)
        {
            eanble = level <= JALTAROLog.Instance.LogLevel;
        }
        return eanble;
    }

    public void Output(Level level, System.Object msg, Exception e)
    {
        // Checked before any string work, so a disabled level never calls msg.ToString.
        if (!IsEanbled(level))
            return;

        // Layout: message text (empty for null), then the exception message and stack trace on
        // their own lines.
        StringBuilder sb = new StringBuilder(msg == null ? string.Empty : msg.ToString());
        if (e != null)
        {
            sb.AppendLine(string.Empty);
            sb.Append(e.Message);
            sb.AppendLine(string.Empty);
            sb.Append(e.StackTrace);
        }

        switch (level)
        {
            case Level.ERROR:
                Debug.LogError(sb);
                break;
            case Level.WARNING:
                Debug.LogWarning(sb);
                break;
            case Level.INFO:
                Debug.Log(sb);
                break;
            case Level.DEBUG:
            // DEBUG and VERBOSE go to Debug.Log like INFO; only the level check sets them apart.
            case Level.VERBOSE:
            default:
                Debug.Log(sb);
                break;
        }
    }

    public static void E(System.Object msg)
    {
        E(msg, null);
    }

    public static void E(System.Object msg, Exception e)
    {
        JALTAROLog.Instance.Output(Level.ERROR, msg, e);
    }

    public static void W(System.Object msg)
    {
        W(msg, null);
    }

    public static void W(System.Object msg, Exception e)
    {
        JALTAROLog.Instance.Output(Level.WARNING, msg, e);
    }

    public static void I(System.Object msg)
    {
        I(msg, null);
    }

    public static void I(System.Object msg, Exception e)
    {
        JALTAROLog.Instance.Output(Level.INFO, msg, e);
    }

    public static void D(System.Object msg)
    {
        D(msg, null);
    }

    public static void D(System.Object msg, Exception e)
    {
        JALTAROLog.Instance.Output(Level.DEBUG, msg, e);
    }

    public static void V(System.Object msg)
    {
        V(msg, null);
    }

    public static void V(System.Object msg, Exception e)
    {
        JALTAROLog.Instance.Output(Level.VERBOSE, msg, e);
    }

}
