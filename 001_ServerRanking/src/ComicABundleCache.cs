/*
 * Keeps comic asset bundles in two tiers: a dictionary of loaded AssetBundle objects keyed by
 * comic ID, and downloaded bundle files in one local directory. Lookups try memory first and then
 * load the file, promoting it into memory. Set writes the file and loads the same bytes into
 * memory in one step. Init must run before any member that touches the dictionary. A version file
 * in the same directory lists a hash per bundle file; CheckVersion compares a newly fetched list
 * with the stored one and evicts each comic whose hash changed, guarded by a static flag so it
 * runs once per process.
 */
using System.Collections.Generic;
using System;
using System.IO;

/// <summary>
/// comic キャッシュ
/// </summary>
public class ComicABundleCache
{
        #region Field
        /// <summary>
        /// Loaded bundles by comic ID, null until Init. Entries are unloaded before they are
        /// replaced or removed.
        /// </summary>
        Dictionary<int, UnityEngine.AssetBundle> mMemoryCache;
        #endregion

        #region  MemberMethod
        /// <summary>
        /// A capacity of 0 lets the dictionary grow on demand. The directory is created here so
        /// later reads and writes find it.
        /// </summary>
        public void Init( int capacity = 0 )
        {
                mMemoryCache = new Dictionary<int, UnityEngine.AssetBundle>( capacity );

                if (!Directory.Exists(LocalDir))
                {
                        Directory.CreateDirectory(LocalDir);
                }
        }

        /// <summary>
        /// Only unloads in-memory bundles; files on disk and the version flag stay as they are.
        /// </summary>
        public void Dispose()
        {
                ClearAllMemory();
        }

        public UnityEngine.AssetBundle this[int comicID]
        {
                get
                {
                        // On a miss, GetFromStorage loads the file and caches it, so a second
                        // lookup for the same ID is served from memory. Returns null when neither
                        // tier has the comic or the file fails to load.
                        var abundle = GetFromMemory( comicID );
                        if( abundle != null )
                        {
                                return abundle;
                        }
                        return GetFromStorage( comicID );
                }
        }

        public bool IsExist( int comicID )
        {
                // True as soon as the file exists, even if it would fail to load, so the indexer
                // can still return null after this returns true.
                return IsExistInMemory( comicID ) || IsExistInStorage( comicID );
        }

        public bool Set( int comicID, byte[] abundleData )
        {
                // False when the data is null, writing throws, or Unity cannot load the bytes; in
                // the last case the file has already been written and stays on disk.
                var retVal = SetToStorage( comicID, abundleData ); // ストレージのセットの中でメモリセットも行います
                return retVal;
        }

        // オンメモリのデータを削除する
        public void ClearAllMemory()
        {
                JALTAROLog.I("[ComicABundleCache] ClearAllMemory()");
                // Returns early when Init has not run yet, so Dispose can be called on an
                // uninitialised cache.
                if( mMemoryCache == null)
                {
                        return;
                }
                foreach( KeyValuePair<int, UnityEngine.AssetBundle> pair in mMemoryCache )
                {
                        // Unload(false) frees the bundle but leaves assets already loaded from it
                        // in place.
                        pair.Value.Unload( false ); // AssetBundle.Unload()
                }
                mMemoryCache.Clear();

                
                // パフォーマンス向上のためのGC呼び出し　Unityドキュメントにも記載あり
            GC.Collect(0);
        }

        // 指定したIDのデータを削除
        public void ClearMemory( int comicID )
        {
                JALTAROLog.I("[ComicABundleCache] ClearMemory() : comitID = " + comicID);
                // Unknown IDs are ignored. The dictionary must exist, so Init has to have run.
                if( mMemoryCache.ContainsKey( comicID ) )
                {
                        mMemoryCache[comicID].Unload( false ); // AssetBundle.Unload()
                        mMemoryCache.Remove( comicID );
                }
        }

        // DLしたファイルの削除
        public void DeleteFileInStorage( int comicID )
        {
                JALTAROLog.I("[ComicABundleCache] DeleteFileInStorage() : comitID = " + comicID);
                // Same path rule as GetFromStorage and SetToStorage. File.Delete raises no error
                // when the file is already gone.
                var filePath = GetFilePath( ComicData.GetABundleFileName( comicID ) );

                File.Delete( filePath );
        }
        #endregion

        #region StaticMemberMethod
        // ローカルのすべてデータを削除
        public static void DeleteAllFilesInStorage()
        {
                JALTAROLog.I("[ComicABundleCache] DeleteAllFilesInStorage()");
                // Nothing to delete when the directory was never created.
                if (!Directory.Exists(LocalDir))
                {
                        return;
                }
                var dirInfo = new DirectoryInfo( LocalDir );
                // GetFiles lists only the top level, so subdirectories are left alone.
                var fileInfos = dirInfo.GetFiles();
                foreach( var file in fileInfos )
                {
                        // Keeping the version file means the next CheckVersion still has a list to
                        // compare against. The in-memory dictionary and the version flag are not
                        // touched here.
                        if( file.Name != ComicVersion.VersionFileName )
                        {
                                file.Delete();
                        }
                }
        }
        #endregion

        #region PrivatePropertes
        static string LocalDir
        {
                get
                {
                        // Rebuilt on each access; every file this class reads or writes sits
                        // directly in this directory.
                        return Path.Combine(JALTAROUnity.getDataPath(false), "DL/comic");
                }
        }
    #endregion

    #region PrivateMemberMethod
        static string GetFilePath( string fileName )
        {
            return Path.Combine(LocalDir, fileName);
        }

        // ローカルからロード
        UnityEngine.AssetBundle GetFromStorage( int comicID )
        {
                var filePath = GetFilePath( ComicData.GetABundleFileName( comicID ) );
                if( !File.Exists( filePath ) )
                {
                        return null;
                }
                // LoadFromFile returns null on failure, which SetToMemory logs and skips; the
                // catch covers anything that throws.
                try
                {
                    var abundle = UnityEngine.AssetBundle.LoadFromFile(filePath);
                        SetToMemory( comicID, abundle );
                        return abundle;
                }
                catch(Exception e)
                {
                        JALTAROLog.E("[ComicABundleCache] GetFromStorage : ERROR \n" + e.Message);
                        return null;
                }
        }
        /// <summary>
        /// Checks only that the file exists, not that it can be loaded.
        /// </summary>
        public bool IsExistInStorage( int comicID )
        {
            var filePath = GetFilePath(ComicData.GetABundleFileName(comicID));
            return File.Exists(filePath);
        }

        // ローカルにセット
        bool SetToStorage(int comicID, byte[] abundleData)
        {
            // Null data is rejected before any file is touched.
            if (abundleData == null)
            {
                JALTAROLog.E("[ComicABundleCache] SetToStorage : null abundle : ID = " + comicID);
                return false;
            }
            var filePath = GetFilePath(ComicData.GetABundleFileName(comicID));
            try
            {
                // Recreated here so the write still works if the directory was removed after Init.
                if (!Directory.Exists(LocalDir))

                {
                    Directory.CreateDirectory(LocalDir);
                }

                // The file is written before loading, so a load failure still leaves it on disk,
                // where IsExistInStorage and the indexer will find it.
                File.WriteAllBytes(filePath, abundleData);
                    JALTAROLog.I(string.Format("[ComicABundleCache] SetToStorage : write file : ID = {0}, file size = {1}[B]", comicID, abundleData.Length ));
                // Loads from the same byte array rather than reopening the file just written.
                var abundle = UnityEngine.AssetBundle.LoadFromMemory(abundleData);
                if (abundle == null)
                    {
                            JALTAROLog.E("[ComicABundleCache] SetToStorage : ERROR AssetBundle.LoadFromMemory() : ID = " + comicID);
                            return false;
                    }
                        // Replaces, and unloads, any different bundle already held for this ID.
                        SetToMemory( comicID, abundle );
                        return true;
                }
                catch(Exception e)
                {
                        JALTAROLog.E("[ComicABundleCache] SetToStorage : ERROR \n" +e.Message );
                        return false;
                }
        }

        // オンメモリから取得
        UnityEngine.AssetBundle GetFromMemory(int comicID)
        {
                // Returns null for unknown IDs.
                if( !mMemoryCache.ContainsKey( comicID ) )
                {
                        return null;
                }
                return mMemoryCache[comicID];
        }

        public bool IsExistInMemory( int comicID )
        {
                return mMemoryCache.ContainsKey( comicID );
        }

        // オンメモリにセット
        void SetToMemory( int comicID, UnityEngine.AssetBundle abundle )
        {
                // Null bundles are logged and never stored, so every dictionary value is non-null,
                // which ClearAllMemory relies on when it calls Unload.
                if( abundle == null)
                {
                        JALTAROLog.E("[ComicABundleCache] SetToMemory : null abundle : ID = " + comicID );
                        return;
                }
                if( mMemoryCache.ContainsKey( comicID ) )
                {
                        // Keeping the same instance avoids unloading the very bundle being stored.
                        if( mMemoryCache[comicID] == abundle )
                        {
                                JALTAROLog.W("[ComicABundleCache] SetToMemory : same abundle instance : ID = " + comicID);
                                return;
                        }
                        // The old bundle is unloaded before the slot is overwritten, since after
                        // that this class holds no reference to it.
                        mMemoryCache[comicID].Unload( false );
                        mMemoryCache[comicID] = abundle;
                }
                else
                {
                        mMemoryCache.Add( comicID, abundle );
                }
                JALTAROLog.I(string.Format("[ComicABundleCache] SetToMemory : set abundle : ID = {0}, cache size = {1}", comicID, mMemoryCache.Count ));
        }
        #endregion

        #region バージョンチェックについて
        /// <summary>
        /// Static, so one successful check covers every instance for the rest of the process. It
        /// stays false until CheckVersion finishes without error, and ClearVersion resets it.
        /// </summary>
        static bool isCheckedVersion = false;
        public bool IsNeedVersionCheck
        {
                get { return isCheckedVersion == false; }
        }

        public void ClearVersion()
        {
            // With the stored list gone, the next CheckVersion has nothing to compare and only
            // writes the new list, evicting nothing.
            var filePath = Path.Combine(LocalDir, ComicVersion.VersionFileName);
            File.Delete( filePath );
                isCheckedVersion = false;
        }

        public void CheckVersion( byte[] versionData)
        {
                JALTAROLog.I("[ComicABundleCache] CheckVersion");
                string filePath = Path.Combine(LocalDir, ComicVersion.VersionFileName);
        try
            {
                        if (!Directory.Exists(LocalDir))
                        {
                                Directory.CreateDirectory(LocalDir);
                        }
                        // 現在のバージョン情報と新しいバージョン情報を追加されたファイルと変更されたファイルに分ける
                        if( File.Exists( filePath ))
                        {
                                // Only reached when a stored list exists; on a first run no comics
                                // are evicted and the new list is just written.
                                List<ComicVersion> oldVersionData = null;
                                // The stored file and the fresh bytes go through the same reader,
                                // so both lists are parsed in one format.
                                using (var fileIn = new BinaryReader(File.OpenRead(filePath)))
                                using (var readIn = new JALTAROBinaryReader(fileIn))
                                {
                                        oldVersionData = ComicVersion.ReadFrom( readIn );
                                }

                                List<ComicVersion> newVersionData = null;
                                using (var fileIn = new BinaryReader(new MemoryStream(versionData)))
                                using (var readIn = new JALTAROBinaryReader(fileIn))
                                {
                                        newVersionData = ComicVersion.ReadFrom( readIn );
                                }

                                // Evicts changed comics before the old list is overwritten below,
                                // because the old list comes from the file about to be replaced.
                                CheckVersion( oldVersionData, newVersionData );
                        }
                        // The fetched list becomes the baseline for the next comparison.
                        File.WriteAllBytes(filePath, versionData);
                        JALTAROLog.I("[ComicABundleCache] CheckVersion : Write old Version file");
                }
                catch(Exception e)
                {
                        JALTAROLog.E("[ComicABundleCache] CheckVersion : ERROR \n" + e.Message);
                        // On any error the flag stays false, so IsNeedVersionCheck keeps asking
                        // for another check.
                        return;
                }
                isCheckedVersion = true;
        }

        // oldListの中でnewと値の違うものはバージョンが違うとみなし削除
        void CheckVersion( List<ComicVersion> oldList , List<ComicVersion> newList )
        {
                // A null list skips the comparison; the caller still writes the new file.
                if( oldList == null || newList == null )
                {
                        return;
                }
                JALTAROLog.I(string.Format("[ComicABundleCache] CheckVersion : old num = {0}, new num = {1}", oldList.Count, newList.Count ));
                // Only old entries are walked. For example, old {a:1, b:2} and new {a:1, b:3, c:4}
                // evict only b's comic: a matches, and c is never looked at. An old entry missing
                // from the new list is also kept.
                for( int i = oldList.Count - 1; i >= 0; i-- )
                {
                        var fileName = oldList[i].FileName;
                        var newVersion = newList.Find( (j) => j.FileName == fileName );
                        if(newVersion == null || oldList[i].HashValue == newVersion.HashValue )
                        {
                                continue;
                        }

                        // IDs of zero or below derived from the file name are skipped.
                        var comicID = ComicData.FileNameToComicID( fileName );
                        if( comicID <= 0 )
                        {
                                continue;
                        }
                        // Memory is cleared before the file is deleted, so the loaded bundle is
                        // unloaded and the next lookup finds nothing and downloads again.
                        ClearMemory( comicID );
                        DeleteFileInStorage( comicID );
                }
        }
        #endregion
}
