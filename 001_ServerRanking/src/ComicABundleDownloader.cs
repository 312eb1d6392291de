/*
 * Fetches a comic's asset bundle for a caller, using ComicABundleCache first and downloading from
 * the CDN only on a miss. While the cache still needs a version check, it first fetches the
 * version file and hands it to the cache, which may evict changed comics. Each request ends by
 * calling didEnd with a bundle or null. IsRunning is true while a request is in progress. Only one
 * HTTP request handle is held at a time, and starting another disposes the previous one.
 */
using System;

/// <summary>
/// comicをDLする
/// </summary>
public class ComicABundleDownloader
{
        /// <summary>
        /// Fetched from GameMain on the first Exec and kept after Dispose.
        /// </summary>
        private ComicABundleCache cache;
        /// <summary>
        /// Handle of the current request; Dispose releases it.
        /// </summary>
        private HttpAsync httpAsync;

        // ダウンロード途中のデータ取得において、受信が途中で止まった場合にアプリがハングアップしないように時間制限を設ける
        private const int TimeOutDuration = 3000 * 5;

        #region MemberMethod
        public ComicABundleDownloader()
        {
                this.IsRunning = false;
        }

        /// <summary>
        /// Also called between steps of one request, so IsRunning briefly goes false before the
        /// next request sets it again.
        /// </summary>
        public void Dispose()
        {
                if( httpAsync != null )
                {
                        httpAsync.Dispose();
                        httpAsync = null;
                }
                IsRunning = false;
        }
        public bool IsRunning
        {
                get; private set;
        }
        
        // キャッシュに存在していない場合、ファイルを
        // DLしてキャッシュに保存する
        public void Exec( int comicID, Action<UnityEngine.AssetBundle> didEnd )
        {
                Exec( comicID, false, didEnd );
        }

        // ローカルのデータを削除して DLし、キャッシュに保存する
        public void ExecForce( int comicID , Action<UnityEngine.AssetBundle> didEnd )
        {
                Exec( comicID, true, didEnd );
        }

        /// <summary>
        /// IsRunning is set before any branch. Each path that calls didEnd clears it afterwards, so
        /// it still reads true inside the callback.
        /// </summary>
        public void Exec( int comicID, bool isForceDownload, Action<UnityEngine.AssetBundle> didEnd )
        {
                JALTAROLog.I(string.Format("[ComicABundleDownloader] Download Proc : ComicID = {0}, isForce = {1}", comicID, isForceDownload ) );
                IsRunning = true;

                if(cache == null )
                {
                        cache = GameMain.Instance.Graphics.ComicCache;
                }

                // ローカルのデータを削除
                if( isForceDownload )
                {
                        // Evicting both tiers makes ExecEx find nothing cached and download again.
                        cache.ClearMemory( comicID );
                        cache.DeleteFileInStorage( comicID );
                }

                // バージョン情報をチェック
                if( cache.IsNeedVersionCheck )
                {
                        JALTAROLog.I("[ComicABundleDownloader] DownloadImg : Need Version Check!!");
                        // If the version fetch fails, the comic itself is not requested and the
                        // cache still needs a check, so the next Exec retries it.
                        DownloadVersinoFile((bSuccess) =>
                        {
                                if( bSuccess )
                                {
                                        ExecEx( comicID, didEnd );
                                }
                                else
                                {
                                        didEnd( null );
                                        IsRunning = false;
                                }
                        } );
                }
                else
                {
                        ExecEx( comicID, didEnd );
                }
        }

        void ExecEx( int comicID, Action<UnityEngine.AssetBundle> didEnd )
        {
                // IsExist can be true for a file that fails to load, in which case didEnd receives
                // null here. On a hit, didEnd runs before Exec returns.
                if( cache.IsExist( comicID ) )
                {
                        JALTAROLog.I("[ComicABundleDownloader] Use Cache");
                        didEnd( cache[comicID] );
                        IsRunning = false;
                        return;
                }

                // Drops any previous request, including the finished version-file request when
                // reached from its callback.
                Dispose();
                IsRunning = true;
                var URL = ComicData.GetDownloadURL( baseURL, comicID );
                JALTAROLog.I("[ComicABundleDownloader] Exec() URL : " + URL );

                // The 15000 from TimeOutDuration is passed through as this request's time limit.
                httpAsync = Network.ConnectHttpGetForCDNAsync(URL, TimeOutDuration, (async) =>
                {
                        if( async == null ||
                            async.Result != HttpAsync.RESULT.SUCCESS ||
                            async.ResponseData == null)
                        {
                                didEnd(null);
                                IsRunning = false;
                                return;
                        }
                        
                        // Set's result is not checked: if it fails after writing the file, the
                        // indexer below falls back to loading that file, and returns null when
                        // neither works.
                        cache.Set( comicID, async.ResponseData );
                        didEnd( cache[comicID] );
                        IsRunning = false;
                } );
        }

        void DownloadVersinoFile( Action<bool> didEnd )
        {
                Dispose();

                IsRunning = true;
                // baseURL ends in a slash, so the version file name is appended directly.
                var URL = baseURL + ComicVersion.VersionFileName;
                JALTAROLog.I("[ComicABundleDownloader] Exec() URL : " + URL );

                httpAsync = Network.ConnectHttpGetForCDNAsync(URL, TimeOutDuration, (async) =>
                        {
                                if( async == null ||
                                    async.Result != HttpAsync.RESULT.SUCCESS ||
                                    async.ResponseData == null)
                                {
                                        // IsRunning is left for the caller's callback to clear.
                                        didEnd(false);
                                        return;
                                }
                                // CheckVersion logs its own errors, so a parse or write failure
                                // still reports true here. The cache's flag then stays unset, and
                                // the next Exec checks again.
                                cache.CheckVersion( async.ResponseData );
                                didEnd(true);
                        } );
        }
        #endregion

        #region プライベートプロパティ
        string baseURL
        {
                get
                {
                        return string.Format("https://{0}/{1}/{2}/DL/Comic/",
                                             SingletonMonoBehaviour<Network>.Instance.CDNServer_EdgeHostName,
                                             Def.OSDirName,
                                             Def.URLVersion);
                }
        }
        #endregion
}
