/*
 * Holds one friend's profile in memory, with reflection-based copy and print helpers and a binary
 * format for the save stream. Serialize and Deserialize walk the fields in the same fixed order,
 * but the icon travels outside the stream: it is saved as PNG to a per-UUID file under the temp
 * icons folder and loaded back from that file by UUID, so UUID must be read before the icon. The
 * leading int of each record is the writer's version and decides on load whether the trailing
 * score fields exist.
 */
using System;
using System.Reflection;
using System.Text;

/// <summary>
/// ゲーム上で使用するフレンドの
/// メモリ上で管理する情報クラス
/// </summary>
public class MyFriend : ICloneable, IComparable {
    /// <summary>
    /// フレンドアイコンのデータ保存パス
    /// </summary>
    private const string ICON_PATH_FORMAT = "{0}.dat";

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MyFriend() {
        // Version, Gender and Attr are not part of the stream, so a deserialized friend keeps this
        // Version value, a null Gender and an Attr of 0.
        this.Version = 1560;
        this.LastHeartSendTime = DateTimeUtil.UnitTimeEpoch;
        this.LastRoadBlockRequestTime = DateTimeUtil.UnitTimeEpoch;
    }

    /// <summary>
    /// Cloneインターフェースの実装
    /// </summary>
    /// <returns>自分自身のシャローコピー</returns>
    object ICloneable.Clone() {
        return this.Clone();
    }

    /// <summary>
    /// 型付きのClone
    /// </summary>
    /// <returns>自分自身のシャローコピー</returns>
    public MyFriend Clone() {
        // The copy is shallow, so it shares the same Icon texture object as the original.
        return base.MemberwiseClone() as MyFriend;
    }

    /// <summary>
    /// IComparableインターフェースの実装
    /// </summary>
    /// <param name="_obj">比較対象のオブジェクト</param>
    /// <returns>比較結果の数値</returns>
    int IComparable.CompareTo(object _obj) {
        // An argument that is not a MyFriend becomes null through the as cast and so yields
        // int.MaxValue.
        return this.CompareTo(_obj as MyFriend);
    }

    /// <summary>
    /// 型付きのCompareTo
    /// </summary>
    /// <param name="_obj">比較対象のオブジェクト</param>
    /// <returns>比較結果の数値</returns>
    public int CompareTo(MyFriend _obj) {
        // 比較参照がnullならば最も比較結果が大きくなるよう最大値を返す
        if (_obj == null) {
            // A null peer ranks below this instance, so in an ascending sort null entries come
            // first.
            return int.MaxValue;
        }

        // 更新時間で比較を行う
        return this.UpdateTimeEpoch - _obj.UpdateTimeEpoch;
    }

    /// <summary>
    /// ToString
    /// </summary>
    /// <returns>文字列化結果</returns>
    public override string ToString() {
        // このクラスの型情報を取得
        var type = this.GetType();

        // プロパティ情報を取得
        var properties = type.GetProperties();

        var args = new StringBuilder();
        // Every public property is read and appended as Name=Value, separated by commas, including
        // computed ones such as UpdateTime and IconFilePath; a null value appends nothing after
        // the equals sign.
        foreach (var property in properties) {
            if (args.Length > 0) {
                args.Append(',');
            }
            args.Append(property.Name);
            args.Append('=');
            args.Append(property.GetValue(this, null));
        }

        return string.Format("[MyFriend: {0}]", args);
    }

    public void CopyTo(MyFriend _obj) {
        if (_obj == null) {
            return;
        }

        // このクラスの型情報を取得
        var myType = typeof(MyFriend);
        // Values are read through the runtime type but written through MyFriend's own definitions,
        // so a property that exists only on a subclass finds no target and is skipped.
        var type = this.GetType();

        // プロパティ情報を取得
        var properties = type.GetProperties();

        // 各プロパティに対して値をコピーする
        foreach (var property in properties) {
            var targetProperty = myType.GetProperty(property.Name);
            // Read-only properties such as UpdateTime and IconFilePath have no setter and are
            // skipped; reference values such as Icon are assigned, not duplicated.
            if (targetProperty == null || !targetProperty.CanWrite) {
                continue;
            }

            targetProperty.SetValue(_obj, property.GetValue(this, null), null);
        }
    }

    public void Serialize(JALTAROBinaryWriter data, int reqVersion)
    {
        // The version written is the caller's reqVersion rather than the Version property, and
        // Deserialize compares it against 1060.
        data.WriteInt(reqVersion);
        data.WriteUTF(UUID);
        data.WriteUTF(Name);
        data.WriteUTF(HiveId);
        data.WriteInt(Level);
        data.WriteInt(Experience);
        
        data.WriteUTF(Fbid);
        data.WriteUTF(FbName);
        data.WriteUTF(Gcid);
        data.WriteUTF(GcName);
        data.WriteUTF(Gpid);
        data.WriteUTF(GpName);

        data.WriteInt(UpdateTimeEpoch);
        data.WriteDateTime(IconModified);
        // The icon goes to its own file at IconFilePath instead of the stream; a failed write is
        // only logged, so the stream stays in step and still holds IconModified.
        if (Icon != null) {
            try {
                using (JALTAROBinaryWriter iconWriter = new JALTAROFileBinaryWriter(this.IconFilePath, Encoding.UTF8, false, true)) {
                    iconWriter.WriteAll(Icon.EncodeToPNG());
                }
            } catch (Exception e) {
                JALTAROLog.W("MyFriend save icon failed: " + this.ToString(), e);
            }
        }
        // These two stamps follow IconModified directly, which matches the read order in
        // Deserialize.
        data.WriteDateTime(LastHeartSendTime);
        data.WriteDateTime(LastRoadBlockRequestTime);

        data.WriteLong(this.TotalScore);
        data.WriteLong(this.TotalStars);
    }

    public static MyFriend Deserialize(JALTAROBinaryReader data, int reqVersion)
    {
        var obj = new MyFriend();
        // dVer is the version written at the head of the record; the reqVersion argument is not
        // consulted.
        int dVer = data.ReadInt();

        obj.UUID = data.ReadUTF();

        obj.Name = data.ReadUTF();
        obj.HiveId = data.ReadUTF();
        obj.Level = data.ReadInt();
        obj.Experience = data.ReadInt();

        obj.Fbid = data.ReadUTF();
        obj.FbName = data.ReadUTF();
        obj.Gcid = data.ReadUTF();
        obj.GcName = data.ReadUTF();
        obj.Gpid = data.ReadUTF();
        obj.GpName = data.ReadUTF();

        obj.UpdateTimeEpoch = data.ReadInt();
        obj.IconModified = data.ReadDateTime();

        UnityEngine.Texture2D tex = null;
        try {
            tex = new UnityEngine.Texture2D(1, 1, UnityEngine.TextureFormat.ARGB4444, false);
            bool isRead = false;
            // The path is built from the UUID read above, and LoadImage replaces the 1x1
            // placeholder size with the size of the decoded image.
            using (JALTAROBinaryReader iconReader = new JALTAROFileBinaryReader(obj.IconFilePath)) {
                JALTAROLog.D(string.Format("icon({0}): {1}", obj.Name, iconReader.Path));
                isRead = tex.LoadImage(iconReader.ReadAll());
            }
            if (isRead) {
                obj.Icon = tex;
            } else {
                obj.Icon = null;
                obj.IconModified = DateTimeUtil.UnitTimeEpoch;
                if (tex != null) {
                    tex = null;
                }
            }
        } catch (Exception e) {
            // Any exception while opening or reading the file, such as a missing file, is logged
            // and handled the same way as a failed decode.
            JALTAROLog.W("MyFriend load icon failed: " + obj.ToString(), e);
            obj.Icon = null;
            obj.IconModified = DateTimeUtil.UnitTimeEpoch;
            if (tex != null) {
                tex = null;
            }
        }

        obj.LastHeartSendTime = data.ReadDateTime();
        obj.LastRoadBlockRequestTime = data.ReadDateTime();

        // Records of version 1060 or later carry two trailing longs; older records end after the
        // road-block time, and both totals default to 0.
        if (dVer >= 1060) {
            obj.TotalScore = data.ReadLong();
            obj.TotalStars = data.ReadLong();
        } else {
            obj.TotalScore = 0;
            obj.TotalStars = 0;
        }

        return obj;
    }

    /// <summary>
    /// 更新時間
    /// </summary>
    /// <returns>UpdateTimeEpochを変換したDateTime型の値</returns>
    public DateTime UpdateTime {
        get {
            // The stored Unix seconds are converted on every access; nothing is cached.
            return DateTimeUtil.UnixTimeStampToDateTime(this.UpdateTimeEpoch);
        }
    }

    /// <summary>
    /// アイコン画像ベースパス
    /// </summary>
    /// <returns>アイコン画像を配置するディレクトリパス</returns>
    public static string IconBasePath {
        get {
            // 一時領域のパスと専用のベースフォルダから
            return System.IO.Path.Combine(JALTAROUnity.getTempPath(), "icons");
        }
    }

    /// <summary>
    /// アイコンファイルパス
    /// </summary>
    /// <returns>アイコン画像を配置する際に使用するファイルパス</returns>
    public string IconFilePath {
        get {
            // ベースパスに自分のUUIDと専用のフォーマットからファイル名を作成して結合して返す
            return System.IO.Path.Combine(IconBasePath, string.Format(ICON_PATH_FORMAT, UUID));
        }
    }

    /// <summary>
    /// バージョン
    /// </summary>
    public int Version { get; set; }

    /// <summary>
    /// フレンドコード
    /// </summary>
    [MiniJSONAlias("uuid")]
    public string UUID { get; set; }

    /// <summary>
    /// フレンド名
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// フレンド性別区分
    /// </summary>
    public string Gender { get; set; }

    /// <summary>
    /// HIVEID
    /// </summary>
    [MiniJSONAlias("hiveid")]
    public string HiveId { get; set; }

    /// <summary>
    /// フレンドレベル
    /// </summary>
    [MiniJSONAlias("lvl")]
    public int Level { get; set; }

    /// <summary>
    /// フレンド経験値
    /// </summary>
    [MiniJSONAlias("xp")]
    public int Experience { get; set; }

    /// <summary>
    /// FBID
    /// </summary>
    [MiniJSONAlias("fbid")]
    public string Fbid { get; set; }

    /// <summary>
    /// FBユーザー名
    /// </summary>
    public string FbName { get; set; }

    /// <summary>
    /// GCID
    /// </summary>
    [MiniJSONAlias("gcid")]
    public string Gcid { get; set; }

    /// <summary>
    /// GCユーザー名
    /// </summary>
    public string GcName { get; set; }

    /// <summary>
    /// GPID
    /// </summary>
    [MiniJSONAlias("gpid")]
    public string Gpid { get; set; }

    /// <summary>
    /// GPユーザー名
    /// </summary>
    public string GpName { get; set; }

    /// <summary>
    /// 更新時間（UNIX時間）
    /// </summary>
    [MiniJSONAlias("time")]
    public int UpdateTimeEpoch { get; set; }

    /// <summary>
    /// フレンドアイコン画像
    /// </summary>
    public UnityEngine.Texture2D Icon { get; set; }

    /// <summary>
    /// フレンドアイコン更新時刻
    /// </summary>
    public DateTime IconModified { get; set; }

    // ハート送信日情報
    public DateTime LastHeartSendTime { get; set; }

    // 災害レスキュー申請日情報
    public DateTime LastRoadBlockRequestTime { get; set; }

    /// <summary>
    /// フレンドの累計プレイヤーEXP
    /// </summary>
    [MiniJSONAlias("tscore")]
    public long TotalScore {get;set;}

    /// <summary>
    /// フレンドの累計獲得スター数
    /// </summary>
    [MiniJSONAlias("tstar")]
    public long TotalStars { get; set; }

    // Server attribute value; only copied along with the other fields.
    public int Attr { get; set; }
}
