/*
 * Holds the shared declarations for Ss image loading: result codes, the callback that reports a
 * loaded animation, and the IResolver contract whose coroutines prepare an SsImageFile for saving
 * or loading. The log helpers pass messages to JALTAROLog.I and drop any error it throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class JALTAROSs {
    public const int SUCCESS = 0;
    public const int FAILED = -1;

    /// <summary>
    /// ロードデータ返却コールバック.
    /// </summary>
    public delegate void Callback(int result, string path, SsAnimation animRes);

    /// <summary>
    /// ロードイメージ解決。
    /// ロードする解像度等はここで実装してよい。
    /// </summary>
    public interface IResolver {
        MonoBehaviour Owner { get; }        
        IEnumerator ResolveToSave(SsImageFile imgFile);
        IEnumerator ResolveToLoad(SsImageFile imgFile, string[] shaderNames);
    }

    #region -- Log
    internal static void log(string _log)
    {
        JALTAROSs.log(_log, null);
    }

    internal static void log(string _log, Exception _ex)
    {
        try {
            JALTAROLog.I(_log, _ex);
        } catch(Exception) {
        }
    }

    internal static void dbg(string _log)
    {
        JALTAROSs.dbg(_log, null);
    }

    internal static void dbg(string _log, Exception _ex)
    {
    }


    internal static void ps(int level, string _log)
    {
    }

    internal static void pe(int level, string _log)
    {
    }
    #endregion
}
