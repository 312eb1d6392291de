/*
 * Holds the player's option and account block: purchase totals, sound settings, SNS IDs, sale
 * display history, invite times, the friend map and info-page history, with a binary form for the
 * save data. Because the constructor is protected, instances come only from CreateForNewPlayer or
 * Deserialize. Serialize always writes the newest layout, stamping 1560 as both versions.
 * Deserialize reads the stored version and uses it to decide which later fields exist, filling
 * defaults for those that are absent. The sound-enable properties read and write PlayerPrefs
 * directly, while the private flag and volume fields are only carried through the stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ゲームのオプション設定を管理するクラス
/// (プレイヤーセーブデータの1ブロック  ＋  起動時情報に保持される)
/// </summary>
public class Options : IOptions, ICloneable {
    /// <summary>
    /// データバージョン
    /// </summary>
    public short Version;

    /// <summary>
    /// アプリバージョン
    /// </summary>
    public short AppVersion;

    /// <summary>
    /// BGM音量
    /// </summary>
    private float _BGMVolume;

    /// <summary>
    /// SE音量
    /// </summary>
    private float _SEVolume;

    public bool ServerAlreadeyFirstSavedFlag;

    public bool ServerForceSaveRequestByBackup;

    /// <summary>
    /// フレンド一覧
    /// </summary>
    public IDictionary<string, MyFriend> Friends;

    /// <summary>
    /// BGM有効指定
    /// </summary>
    private bool _BGMEnable = true;

    /// <summary>
    /// SE有効指定
    /// </summary>
    private bool _SEEnable = true;

    /// <summary>
    /// バイブレーション有効指定
    /// </summary>
    public bool UseVibe = true;

    public bool UseNotification = true;

    // フレンド、SNSから最後にデータを取得した日時
    public DateTime LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
    /// <summary>
    /// These four stamps are written and read in the order friend, social, friend icon, my icon,
    /// which is not their declaration order.
    /// </summary>
    public DateTime LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
    public DateTime LastGetFriendIconTime = DateTimeUtil.UnitTimeEpoch;
    public DateTime LastGetMyIconTime = DateTimeUtil.UnitTimeEpoch;

    // 読んだお知らせのID
    public List<int> OldInfoPageIds = new List<int>();

    // お知らせIDを何件まで記録しておくか
    private readonly int OLD_INFOPAGE_ID_MAX_COUNT = 100;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    protected Options() {
    }

    /// <summary>
    /// ゲーム初回起動日時
    /// </summary>
    public DateTime GameStartTime { get; set; }

    /// <summary>
    /// 初回課金日
    /// </summary>
    public DateTime FirstPurchasedTime { get; set; }

    /// <summary>
    /// 最終課金日
    /// </summary>
    public DateTime LastPurchasedTime { get; set; }

    /// <summary>
    /// 課金回数
    /// </summary>
    public long PurchaseCount { get; set; }

    /// <summary>
    /// 総獲得のマスターカレンシー量
    /// </summary>
    public long TotalMasterCurrency { get; set; }

    /// <summary>
    /// 総獲得のセカンダリカレンシー量
    /// </summary>
    public long TotalSecondaryCurrency { get; set; }

    /// <summary>
    /// BGM有効指定
    /// </summary>
    public static bool IsBGMEnabled {
        get {
            // A missing key reads as 1, so BGM is enabled until a value has been stored.
            return UnityEngine.PlayerPrefs.GetInt("BGMEnable", 1) == 1;
        }
        set {
            try {
                // A PlayerPrefs write failure is swallowed and leaves the stored value unchanged.
                UnityEngine.PlayerPrefs.SetInt("BGMEnable", value ? 1 : 0);
            } catch {
                // 無視する
            }
        }
    }

    /// <summary>
    /// BGM有効指定
    /// </summary>
    public bool BGMEnable {
        get {
            // This only passes through to the shared PlayerPrefs key, so every Options instance,
            // clones included, sees the same value and _BGMEnable is never consulted.
            return IsBGMEnabled;
        }
        set {
            IsBGMEnabled = value;
        }
    }

    /// <summary>
    /// SE有効指定
    /// </summary>
    public static bool IsSEEnabled {
        get {
            // As with BGM, a missing key means SE is enabled.
            return UnityEngine.PlayerPrefs.GetInt("SEEnable", 1) == 1;
        }
        set {
            try {
                UnityEngine.PlayerPrefs.SetInt("SEEnable", value ? 1 : 0);
            } catch {
                // 無視する
            }
        }
    }

    /// <summary>
    /// SE有効指定
    /// </summary>
    public bool SEEnable {
        get {
            // Like BGMEnable, this goes straight to PlayerPrefs and ignores _SEEnable.
            return IsSEEnabled;
        }
        set {
            IsSEEnabled = value;
        }
    }

    /// <summary>
    /// 自分のfbID
    /// </summary>
    public string Fbid { get; set; }

    /// <summary>
    /// 自分のfb表示名
    /// </summary>
    public string FbName { get; set; }

    /// <summary>
    /// [GameCenter(iOS)]自分のGCID
    /// </summary>
    public string Gcid { get; set; }

    /// <summary>
    /// [GameCenter(iOS)]自分のGC表示名
    /// </summary>
    public string GcName { get; set; }

    /// <summary>
    /// [GooglePlay by Google(Android)]自分のGCID
    /// </summary>
    public string Gpid { get; set; }

    /// <summary>
    /// [GooglePlay by Google(Android)]自分のGC表示名
    /// </summary>
    public string GpName { get; set; }

    /// <summary>
    /// 自分のTwitter ID
    /// </summary>
    public string Twid { get; set; }
    public string TwName { get; set; }

    public string Gpgsid { get; set; }
    public string GpgsName { get; set; }

    /// <summary>
    /// 性別
    /// </summary>
    public string Gender { get; set; }

    /// <summary>
    /// 強制ダイアログ表示用キャンペーン開始ID
    /// </summary>
    public List<int> ForceDispedCampeignSales { get; set; }

    /// <summary>
    /// 強制ダイアログ表示用スポットライトセール開始ID
    /// </summary>
    public List<int> ForceDispedSpotLightSales { get; set; }
    /// <summary>
    /// 強制ダイアログ表示用宝石セール開始ID
    /// </summary>
    public List<int> ForceDispedGemSales { get; set; }

    /// <summary>
    /// 最後に招待した時間
    /// </summary>
    public Dictionary<string,DateTime> LastInviteTime { get; private set; }

    // 最後に強制表示を起動した時間
    public int LastForceDispUnixTime { get; set; }

    /// <summary>
    /// Cloneインターフェースの実装
    /// </summary>
    /// <returns>自分自身のシャローコピー</returns>
    public object Clone() {
        // The copy is shallow: Friends, the sale ID lists, LastInviteTime and OldInfoPageIds are
        // shared with the original.
        return this.MemberwiseClone();
    }

    /// <summary>
    /// 内部データの初期化処理
    /// </summary>
    private void InitWork() {
    }

    /// <summary>
    /// 新規プレイヤー用にデータを作成する
    /// </summary>
    public static Options CreateForNewPlayer() {
        // Sets both the private sound fields and the public properties, and assigning BGMEnable
        // and SEEnable writes true to PlayerPrefs as a side effect. UseVibe starts false here even
        // though the field initializer is true, and GameStartTime takes local time.
        return new Options() {
            Version = 1560,
            AppVersion = 1560,
            GameStartTime = DateTime.Now,
            FirstPurchasedTime = DateTimeUtil.UnitTimeEpoch,
            LastPurchasedTime = DateTimeUtil.UnitTimeEpoch,
            PurchaseCount = 0,
            TotalMasterCurrency = 0,
            TotalSecondaryCurrency = 0,
            _BGMEnable = true,
            _BGMVolume = Constants.DEF_BGM_VOL,
            _SEEnable = true,
            _SEVolume = Constants.DEF_SE_VOL,
            BGMEnable = true,
            SEEnable = true,
            Fbid = string.Empty,
            FbName = string.Empty,
            Gcid = string.Empty,
            GcName = string.Empty,
            Gpid = string.Empty,
            GpName = string.Empty,
            Twid = string.Empty,
            TwName = string.Empty,
            Gpgsid = string.Empty,
            GpgsName = string.Empty,
            Gender = string.Empty,
            ServerAlreadeyFirstSavedFlag = false,
            ServerForceSaveRequestByBackup = false,
            UseVibe = false,
            UseNotification = true,
            ForceDispedCampeignSales = new List<int>(),
            ForceDispedSpotLightSales = new List<int>(),
            ForceDispedGemSales = new List<int>(),
            LastInviteTime = new Dictionary<string, DateTime>(),
            Friends = new ThreadSafeDictionary<string, MyFriend>(),
            LastGetFriendTime = DateTimeUtil.UnitTimeEpoch,
            LastGetSocialTime = DateTimeUtil.UnitTimeEpoch,
            LastGetFriendIconTime = DateTimeUtil.UnitTimeEpoch,
            LastGetMyIconTime = DateTimeUtil.UnitTimeEpoch,
            OldInfoPageIds = new List<int>(),
            LastForceDispUnixTime = 0,
        };
    }

    private static string ToSS(object o) {
        // Turns a null string read from the stream into string.Empty, so the SNS and gender fields
        // are never null after loading.
        if (o == null) {
            return string.Empty;
        }
        return o.ToString();
    }

    public void Serialize(JALTAROBinaryWriter data, DateTime? reduceInviteTime=null)
    {
        // Both version shorts are the constant 1560 rather than Version and AppVersion, so a
        // loaded older record is saved back in the current layout.
        data.WriteShort(1560);
        data.WriteShort(1560);
        data.WriteDateTime(GameStartTime);
        data.WriteDateTime(FirstPurchasedTime);
        data.WriteDateTime(LastPurchasedTime);
        data.WriteLong(PurchaseCount);
        data.WriteLong(TotalMasterCurrency);
        data.WriteLong(TotalSecondaryCurrency);
        // The private flags and volumes are saved here even though the public enable properties
        // live in PlayerPrefs.
        data.WriteBool(_BGMEnable);
        data.WriteFloat(_BGMVolume);
        data.WriteBool(_SEEnable);
        data.WriteFloat(_SEVolume);
        data.WriteUTF(Fbid);
        data.WriteUTF(FbName);
        data.WriteUTF(Gcid);
        data.WriteUTF(GcName);
        data.WriteUTF(Gpid);
        data.WriteUTF(GpName);
        data.WriteUTF(Twid);
        data.WriteUTF(TwName);
        data.WriteUTF(Gpgsid);
        data.WriteUTF(GpgsName);
        data.WriteUTF(Gender);
        data.WriteBool(ServerAlreadeyFirstSavedFlag);
        data.WriteBool(ServerForceSaveRequestByBackup);
        data.WriteBool(UseVibe);
        data.WriteBool(UseNotification);

        int campeignCount = 0;
        if (ForceDispedCampeignSales != null) {
            campeignCount = ForceDispedCampeignSales.Count;
        }
        // A null list is written as a count of 0, which Deserialize reads back as an empty list.
        data.WriteInt(campeignCount);
        for (int i = 0; i < campeignCount; ++i) {
            data.WriteInt(ForceDispedCampeignSales[i]);
        }

        int spotLightCount = 0;
        if (ForceDispedSpotLightSales != null) {
            spotLightCount = ForceDispedSpotLightSales.Count;
        }
        data.WriteInt(spotLightCount);
        for (int i = 0; i < spotLightCount; ++i) {
            data.WriteInt(ForceDispedSpotLightSales[i]);
        }

        int gamSaleCount = 0;
        if (ForceDispedGemSales != null) {
            gamSaleCount = ForceDispedGemSales.Count;
        }
        // The gem list follows the spotlight list here, but Deserialize reads it only for versions
        // 1370 and up.
        data.WriteInt(gamSaleCount);
        for (int i = 0; i < gamSaleCount; ++i) {
            data.WriteInt(ForceDispedGemSales[i]);
        }

        // Pruning runs before the count is taken, so expired invite entries are removed from this
        // instance itself, not only from the output.
        if (reduceInviteTime != null) {
            this.ReduceInviteTime(reduceInviteTime.Value);
        }
        // A null dictionary and an empty one both produce a single 0 count.
        if (LastInviteTime==null || LastInviteTime.Count < 1) {
            data.WriteInt(0);
        } else {
            int inviteCount = LastInviteTime.Count;
            data.WriteInt(inviteCount);
            foreach (var item in LastInviteTime)
            {
                data.WriteUTF(item.Key);
                data.WriteDateTime(item.Value);
            }
        }

        // フレンド
        var friendList = System.Linq.Enumerable.ToArray(Friends.Values);
        // The count and the loop use the same array snapshot, so they always agree. Each friend
        // record carries its own version 1560 and saves that friend's icon file as a side effect.
        data.WriteInt(friendList.Length);
        for (var i = 0; i < friendList.Length; ++i) {
            var friend = friendList[i];
            friend.Serialize(data, 1560);
        }

        // フレンド、SNSから最後にデータを取得した日時
        data.WriteDateTime(LastGetFriendTime);
        data.WriteDateTime(LastGetSocialTime);
        data.WriteDateTime(LastGetFriendIconTime);
        data.WriteDateTime(LastGetMyIconTime);

        // 読んだお知らせのID
        data.WriteInt(OldInfoPageIds.Count);
        for (int i = 0; i < OldInfoPageIds.Count; ++i) {
            data.WriteInt(OldInfoPageIds[i]);
        }

        // This is the last field of the record, and Deserialize reads it only for versions 1510
        // and up.
        data.WriteInt(LastForceDispUnixTime);
    }

    public static Options Deserialize(JALTAROBinaryReader data)
    {
        var obj = new Options();
        // Every later gate compares against this stored version. For example, a record at 1120
        // reads LastPurchasedTime, the Twitter fields and the Gpgs fields, but skips the sale
        // lists, invites, friends, info IDs and the final stamp.
        obj.Version = data.ReadShort();
        obj.AppVersion = data.ReadShort();
        obj.GameStartTime = data.ReadDateTime();
        obj.FirstPurchasedTime = data.ReadDateTime();
        if (obj.Version >= 1030) {
            obj.LastPurchasedTime = data.ReadDateTime();
        } else {
            // Records below 1030 carry no last-purchase date, so the first purchase date is
            // reused.
            obj.LastPurchasedTime = obj.FirstPurchasedTime;
        }
        obj.PurchaseCount = data.ReadLong();
        obj.TotalMasterCurrency = data.ReadLong();
        obj.TotalSecondaryCurrency = data.ReadLong();
        obj._BGMEnable = data.ReadBool();
        obj._BGMVolume = data.ReadFloat();
        // From 1120 on, the stream values stay only in the private fields; older records push the
        // saved flag into PlayerPrefs through BGMEnable.
        if (obj.Version >= 1120) {
        } else {
            obj.BGMEnable = obj._BGMEnable;
        }

        obj._SEEnable = data.ReadBool();
        obj._SEVolume = data.ReadFloat();
        if (obj.Version >= 1120) {
        } else {
            obj.SEEnable = obj._SEEnable;
        }
        obj.Fbid = ToSS(data.ReadUTF());
        obj.FbName = ToSS(data.ReadUTF());
        obj.Gcid = ToSS(data.ReadUTF());
        obj.GcName = ToSS(data.ReadUTF());
        obj.Gpid = ToSS(data.ReadUTF());
        obj.GpName = ToSS(data.ReadUTF());

        if (obj.Version >= 1110) {
            obj.Twid = ToSS(data.ReadUTF());
            obj.TwName = ToSS(data.ReadUTF());
        } else {
            obj.Twid = string.Empty;
            obj.TwName = string.Empty;
        }

        if (obj.Version >= 1120) {
            obj.Gpgsid = ToSS(data.ReadUTF());
            obj.GpgsName = ToSS(data.ReadUTF());
        } else {
            // Records below 1120 have no Gpgs fields, so the ID is taken from Gcid and the name
            // from GpName.
            obj.Gpgsid = obj.Gcid;
            obj.GpgsName = obj.GpName;
        }

        obj.Gender = ToSS(data.ReadUTF());
        obj.ServerAlreadeyFirstSavedFlag = data.ReadBool();
        obj.ServerForceSaveRequestByBackup = data.ReadBool();
        obj.UseVibe = data.ReadBool();
        obj.UseNotification = data.ReadBool();
        // The campaign and spotlight lists exist from 1330; the gem list and everything through
        // the fetch stamps exist from 1370.
        if (obj.Version >= 1330) {
            obj.ForceDispedCampeignSales = new List<int>();
            var campeignCount = data.ReadInt();
            for (int i = 0; i < campeignCount; ++i) {
                obj.ForceDispedCampeignSales.Add(data.ReadInt());
            }

            obj.ForceDispedSpotLightSales = new List<int>();
            var spotLightCount = data.ReadInt();
            for (int i = 0; i < spotLightCount; ++i) {
                obj.ForceDispedSpotLightSales.Add(data.ReadInt());
            }
        } else {
            obj.ForceDispedCampeignSales = new List<int>();
            obj.ForceDispedSpotLightSales = new List<int>();
        }

        if (obj.Version >= 1370) {
            obj.ForceDispedGemSales = new List<int>();
            var gemSaleCount = data.ReadInt();
            for (int i = 0; i < gemSaleCount; ++i) {
                obj.ForceDispedGemSales.Add(data.ReadInt());
            }
        } else {
            obj.ForceDispedGemSales = new List<int>();
        }

        if (obj.Version >= 1370) {
            // 招待相手のUUIDごとの招待時間
            obj.LastInviteTime = new Dictionary<string, DateTime>();
            var inviteCount = data.ReadInt();
            for (int i = 0; i < inviteCount; ++i) {
                var uuid = data.ReadUTF();
                var invDate = data.ReadDateTime();
                // An entry with an empty UUID is still read so the stream stays aligned, then
                // dropped; a repeated UUID keeps the last date.
                if (string.IsNullOrEmpty(uuid)) {
                    continue;
                }
                obj.LastInviteTime[uuid] = invDate;
            }

            // フレンド
            var friendListCount = data.ReadInt();
            obj.Friends = new ThreadSafeDictionary<string, MyFriend>();
            for (var i = 0; i < friendListCount; ++i) {
                // Each friend record is read in full before its UUID is checked, so skipping a
                // friend without a UUID does not misalign the stream; a duplicate UUID keeps the
                // later friend.
                var friend = MyFriend.Deserialize(data, 1560);
                if (!string.IsNullOrEmpty(friend.UUID)) {
                    obj.Friends[friend.UUID] = friend;
                }
            }

            // フレンド、SNSから最後にデータを取得した日時
            obj.LastGetFriendTime = data.ReadDateTime();
            obj.LastGetSocialTime = data.ReadDateTime();
            obj.LastGetFriendIconTime = data.ReadDateTime();
            obj.LastGetMyIconTime = data.ReadDateTime();
        } else {
            obj.LastInviteTime = new Dictionary<string, DateTime>();
            obj.Friends = new ThreadSafeDictionary<string, MyFriend>();
            obj.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;
            obj.LastGetSocialTime = DateTimeUtil.UnitTimeEpoch;
            obj.LastGetFriendIconTime = DateTimeUtil.UnitTimeEpoch;
            obj.LastGetMyIconTime = DateTimeUtil.UnitTimeEpoch;
        }

        // The stored friend-fetch time is replaced by the epoch on every load, whichever branch
        // ran.
        obj.LastGetFriendTime = DateTimeUtil.UnitTimeEpoch;

        // 読んだお知らせのID
        if (obj.Version >= 1410) {
            obj.OldInfoPageIds = new List<int>();
            var idCount = data.ReadInt();
            for (int i = 0; i < idCount; ++i) {
                obj.OldInfoPageIds.Add(data.ReadInt());
            }
        } else {
            obj.OldInfoPageIds = new List<int>();
        }

        if (obj.Version >= 1510) {
            obj.LastForceDispUnixTime = data.ReadInt();
        } else {
            obj.LastForceDispUnixTime = 0;
        }

        return obj;
    }

    // 招待者の古い招待時間情報不要分を削除する
    private void ReduceInviteTime(DateTime nowTime) {
        // なにもないなら何もしない
        if (LastInviteTime==null || LastInviteTime.Count < 1) {
            return;
        }

        // 削除対象を探す
        List<string> deleteTarget = new List<string>();
        // Doomed keys are collected first and removed in a second loop, because removing from a
        // Dictionary while enumerating its keys throws.
        foreach (var uuid in LastInviteTime.Keys)
        {
            var older = LastInviteTime[uuid];
            var days = DateTimeUtil.BetweenDays0(older,nowTime);
            var range = Constants.INVITE_COOLDOWN_INTERVAL + 2;
            // Entries beyond the cooldown plus two days are dropped; for example, with a cooldown
            // of 7 the range is 9, so a BetweenDays0 result of 10 is removed and 9 is kept.
            if (days > range) {
                deleteTarget.Add(uuid);
            }
        }

        // 削除を実行
        foreach (var delUUID in deleteTarget)
        {
            LastInviteTime.Remove(delUUID);
        }
    }

    /// <summary>
    /// フレンド情報を初期化
    /// </summary>
    public void ResetFriends() {
        // Equivalent to clearing the friends and deleting the icon folder.
        this.ResetFriends(true);
    }

    /// <summary>
    /// フレンド情報を初期化
    /// </summary>
    /// <param name="clearIcons">アイコンを削除</param>
    public void ResetFriends(bool clearIcons) {
        // Only the in-memory map is cleared; the saved data changes at the next Serialize.
        Friends.Clear();

        if (clearIcons) {
            var iconBasePath = MyFriend.IconBasePath;
            if (System.IO.Directory.Exists(iconBasePath)) {
                try {
                    // Deletes the whole icons folder recursively, including files of friends not
                    // in the map; any IO error is ignored and the folder may remain.
                    System.IO.Directory.Delete(iconBasePath, true);
                } catch {
                    // 何もしない
                }
            }
        }
    }

    public bool IsOldInfoPage(int infoID) {
        // A linear search over a list that AddInfoPageId keeps to about a hundred entries.
        return OldInfoPageIds.Contains(infoID);
    }

    public void AddInfoPageId(int infoID) {
        // Trimming happens before adding, so the list tops out at 101 entries: at 101 the oldest
        // ID is removed and the new one added, back to 101. Duplicates are not checked, so one ID
        // can fill several slots.
        if (OldInfoPageIds.Count > OLD_INFOPAGE_ID_MAX_COUNT) {
            OldInfoPageIds.RemoveAt(0);
        }
        OldInfoPageIds.Add(infoID);
    }

    /// <summary>
    /// オプション内容でnewopenした時の違和感チェック（テスト用）
    /// </summary>
    [System.Diagnostics.Conditional("_USE_DEBUG_DIALOG")]
    public void DebugSaveDataCheck() {
    }
}
