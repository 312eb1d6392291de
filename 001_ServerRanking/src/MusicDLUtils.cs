using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

using System;
using System.IO;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class MusicDLUtils
{
    [Conditional("TEST_RESOURCEDL")]
    public static void dbg1(string a_text)
    {
        JALTAROLog.D(string.Format("#############\nLoading log:{0}\n#############", a_text));
    }

    [Conditional("TEST_RESOURCEDL")]
    public static void dbg2(string a_text)
    {
        try
        {
            string date = DateTime.Now.ToString();
            Debug.Log(string.Format("@@@@@@ MusicDL({0}): {1}", date, a_text));    // for debug
        }
        catch
        { 
        }
    }

    [Conditional("TEST_RESOURCEDL")]
    public static void err(string a_text, Exception a_e)
    {
        try
        {
            string date = DateTime.Now.ToString();
            Debug.LogError(string.Format("ERROR!!!(Time:{0}): {1}\n{2}", date, a_text, a_e));    // for debug
        }
        catch
        { 
        }
    }

    public static bool IsDelRecordDLFile()
    {
        return true;
    }

    /// <summary>
    /// 指定したパスのファイルを削除する
    /// </summary>
    /// <param name="a_path"></param>
    public static void DeleteDLFile(string a_path)
    {
        if (!IsDelRecordDLFile())
        {
            return;
        }

        try
        {
            if (File.Exists(a_path))
            {
                File.Delete(a_path);
            }
        }
        catch
        {
        }
    }


    /// <summary>
    /// 指定したフォルダ以下のファイルを全て削除
    /// </summary>
    /// <param name="a_path"></param>
    public static void DeleteDLFileRecursively(string a_path, Boolean deleteOwn)
    {
        if (!IsDelRecordDLFile())
        {
            return;
        }

        try
        {
            // 空なら終了
            if (!Directory.Exists(a_path))
            {
                return;
            }

            // フォルダの中身のファイルを全て削除する(Readonly属性除去)
            foreach (string fi in Directory.GetFiles(a_path))
            {
                try
                {
                    File.SetAttributes(fi, FileAttributes.Normal);
                    File.Delete(fi);
                }
                catch (Exception )
                {
                }
            }

            // フォルダの中のサブフォルダへ行き、ファイルを削除する
            foreach (string di in Directory.GetDirectories(a_path))
            {
                DeleteDLFileRecursively(di, deleteOwn);
            }

            // 最後にフォルダ削除
            if (deleteOwn)
            {
                for (int retryCnt = 0; retryCnt < 10; ++retryCnt)
                {
                    try
                    {
                        lock (FS_LOCK)
                        {
                            if (Directory.Exists(a_path))
                            {
                                Directory.Delete(a_path, false);
                            }
                        }
                        break;
                    }
                    catch (Exception)
                    {
                        // Force the GC
                        GC.Collect();
                    }
                    // Sleep
                    System.Threading.Thread.Sleep(100);
                }
            }

        }
        catch
        { 
        }
    }

    static int GetAndroidSDKLevel()
    {
        int retVer = 0;
        try {
            var playerClass = AndroidJNI.FindClass("android.os.Build$VERSION");
            var playerVersion = AndroidJNI.GetStaticFieldID(playerClass, "SDK_INT", "I");
            retVer = AndroidJNI.GetStaticIntField(playerClass, playerVersion);
        }catch
        {
        }
        
        return retVer;
    }



    /// <summary>
    /// ダウンロード後のデータの削除
    /// </summary>
    public enum DEL_TYPE
    {
        DLFilelist	    = 10,
        AllDLFile	    = 11,
        LocalDLFilelist = 12,
    }

    public static String DLDebugButtonIndex = "260";
    public static void DeleteDLFile(DEL_TYPE a_type)
    {
        switch (a_type)
        {
            case DEL_TYPE.DLFilelist:
                {
                    
                    string path = Path.Combine(JALTAROUnity.getDataPath(false), Constants.RESOURCEDL_SERVERFILE);
                    DeleteDLFile(path);
                }
                break;
            case DEL_TYPE.LocalDLFilelist:
                {
                    
                    string path = Path.Combine(JALTAROUnity.getDataPath(false), Constants.RESOURCEDL_LOCALFILE);
                    DeleteDLFile(path);
                }
                break;
          case DEL_TYPE.AllDLFile:
                {

                    string path = JALTAROUnity.getResourceDLPath();

                    bool deleteOwn = true;
                    // API Level 17 (Android 4.2) 以降
                    if (GetAndroidSDKLevel() >= 17)
                    {
                        deleteOwn = false;
                    }
                    DeleteDLFileRecursively(path, deleteOwn);
                }
                break;

        }
    }


    // DL関連のデバッグフラグ
    private static readonly object FS_LOCK = new object();

    // サーバリストファイル・ローカルリストファイルがない場合
    private static bool sDebugDLFileListToNull = false;
    public static void SetDebugDLFileListToNull(bool a_flg)
    {
    }

    public static bool IsDebugDLFileListToNull()
    {
        return false;
    }

    //  サーバリストファイルがない場合
    private static bool sDebugLocalDLFileListToNull = false;
    public static void SetDebugLocalDLFileListToNull(bool a_flg)
    {
    }
    public static bool IsDebugLocalDLFileListToNull()
    {
        return false;
    }


    // ダウンロードリクエスト上限主張のシミュレーション
    private static bool sDebugPostCountToMAX = false;
    public static void SetDebugPostCountToMAX(bool a_flg)
    {
    }
    public static bool IsDebugPostCountToMAX()
    {
        return false;
    }

    // ダウンロードリクエストエラー
    private static bool sDebugPostRequestError1 = false;
    public static void SetDebugPostRequestError1(bool a_flg)
    {
    }
    public static bool IsDebugPostRequestError1()
    {
        return false;
    }

    private static bool sDebugPostRequestError2 = false;
    public static void SetDebugPostRequestError2(bool a_flg)
    {
    }
    public static bool IsDebugPostRequestError2()
    {
        return false;
    }

    // ローカルファイル操作失敗
    private static bool sDebugPostEventFileOpenError = false;
    public static void SetDebugPostEventFileOpenError(bool a_flg)
    {
    }
    public static bool IsDebugPostEventFileOpenError()
    {
        return false;
    }

    private static bool sDebugPostEventFileWriteError = false;
    public static void SetDebugPostEventFileWriteError(bool a_flg)
    {
    }
    public static bool IsDebugPostEventFileWriteError()
    {
        return false;
    }

    // ネットワーク接続エラー
    private static bool sDebugNotInDLListError = false;
    public static void SetDebugNotInDLListError(bool a_flg)
    {
    }
    public static bool IsDebugNotInDLListError()
    {
        return false;
    }

    // ダウンロードスレッド中 キャンセルエラー
    private static bool sDebugThreadCancelError = false;
    public static void SetDebugThreadCancelError(bool a_flg)
    {
    }
    public static bool IsDebugThreadCancelError()
    {
        return false;
    }

    private static int sDebugThreadAsyncResult = -1;
    public static bool IsDebugThreadAsyncResult()
    {
        return false;
    }
    public static void SetDebugThreadAsyncResult(int a_flg)
    {
    }
    public static int GetDebugThreadAsyncResult(int a_result)
    {
        return a_result;
    }

    private static bool sDebugThreadNoResponseError = false;
    public static void SetDebugThreadNoResponseError(bool a_flg)
    {
    }
    public static bool IsDebugThreadNoResponseError()
    {
        return false;
    }

    private static bool sDebugThreadHTTPError = false;
    public static void SetDebugThreadHTTPError(bool a_flg)
    {
    }
    public static bool IsDebugThreadHTTPError()
    {
        return false;
    }

    // ハンドラエラー
    private static bool sDebugResponseHandlerError = false;
    public static void SetDebugResponseHandlerError(bool a_flg)
    {
    }
    public static bool IsDebugResponseHandlerError()
    {
        return false;
    }

    // ダウンロードリスト中ダウンロードエラーシミュレーション
    // 画像 WWWエラー
    private static bool sDebugLoadImagesWWWError = false;
    public static void SetDebugLoadImagesWWWError(bool a_flg)
    {
    }
    public static bool IsDebugLoadImagesWWWError()
    {
        return false;
    }
    // AssetBundleにデータなしエラー
    private static bool sDebugLoadImagesNoBundleError = false;
    public static void SetDebugLoadImagesNoBundleError(bool a_flg)
    {
    }
    public static bool IsDebugLoadImagesNoBundleError()
    {
        return false;
    }
    private static bool sDebugLoadImagesNoGameObjectError = false;
    public static void SetDebugLoadImagesNoGameObjectError(bool a_flg)
    {
    }
    public static bool IsDebugLoadImagesNoGameObjectError()
    {
        return false;
    }


    // アニメーション WWWエラー
    private static bool sDebugLoadAnimationsWWWError = false;
    public static void SetDebugLoadAnimationsWWWError(bool a_flg)
    {
    }
    public static bool IsDebugLoadAnimationsWWWError()
    {
        return false;
    }
    // AssetBundleにデータなしエラー
    private static bool sDebugLoadAnimationsNoBundleError = false;
    public static void SetDebugLoadAnimationsNoBundleError(bool a_flg)
    {
    }
    public static bool IsDebugLoadAnimationsNoBundleError()
    {
        return false;
    }
    private static bool sDebugLoadAnimationsNoGameObjectError = false;
    public static void SetDebugLoadAnimationsNoGameObjectError(bool a_flg)
    {
    }
    public static bool IsDebugLoadAnimationsNoGameObjectError()
    {
        return false;
    }


    // コンパニオンアニメーション WWWエラー
    private static bool sDebugLoadCompanionAnimationsWWWError = false;
    public static void SetDebugLoadCompanionAnimationsWWWError(bool a_flg)
    {
    }
    public static bool IsDebugLoadCompanionAnimationsWWWError()
    {
        return false;
    }
    // AssetBundleにデータなしエラー
    private static bool sDebugLoadCompanionAnimationsNoBundleError = false;
    public static void SetDebugLoadCompanionAnimationsNoBundleError(bool a_flg)
    {
    }
    public static bool IsDebugLoadCompanionAnimationsNoBundleError()
    {
        return false;
    }
    private static bool sDebugLoadCompanionAnimationsNoGameObjectError = false;
    public static void SetDebugLoadCompanionAnimationsNoGameObjectError(bool a_flg)
    {
    }
    public static bool IsDebugLoadCompanionAnimationsNoGameObjectError()
    {
        return false;
    }


    // コンパニオンデータ WWWエラー
    private static bool sDebugLoadCompanionDatasWWWError = false;
    public static void SetDebugLoadCompanionDatasWWWError(bool a_flg)
    {
    }
    public static bool IsDebugLoadCompanionDatasWWWError()
    {
        return false;
    }
    // AssetBundleにデータなしエラー
    private static bool sDebugLoadCompanionDatasNoBundleError = false;
    public static void SetDebugLoadCompanionDatasNoBundleError(bool a_flg)
    {
    }
    public static bool IsDebugLoadCompanionDatasNoBundleError()
    {
        return false;
    }
    private static bool sDebugLoadCompanionDatasNoGameObjectError = false;
    public static void SetDebugLoadCompanionDatasNoGameObjectError(bool a_flg)
    {
    }
    public static bool IsDebugLoadCompanionDatasNoGameObjectError()
    {
        return false;
    }


    // サウンド WWWエラー
    private static bool sDebugLoadSoundWWWError = false;
    public static void SetDebugLoadSoundWWWError(bool a_flg)
    {
    }
    public static bool IsDebugLoadSoundWWWError()
    {
        return false;
    }
    // AssetBundleにデータなしエラー
    private static bool sDebugLoadSoundNoBundleError = false;
    public static void SetDebugLoadSoundNoBundleError(bool a_flg)
    {
    }
    public static bool IsDebugLoadSoundNoBundleError()
    {
        return false;
    }
    private static bool sDebugLoadSoundNoGameObjectError = false;
    public static void SetDebugLoadSoundNoGameObjectError(bool a_flg)
    {
    }
    public static bool IsDebugLoadSoundNoGameObjectError()
    {
        return false;
    }

}
