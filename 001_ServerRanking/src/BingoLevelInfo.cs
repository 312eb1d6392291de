/*
 * Holds one bingo level's settings as settable properties, built either by a parameterless
 * constructor with fixed defaults or by a constructor taking most fields. ToString uses reflection
 * to list every public property as name=value pairs, so it picks up new properties without edits.
 */
using UnityEngine;
using System.Text;
using System.Reflection;

/// <summary>
/// BingoLevelInfo.json を扱うのに必要なデータを格納したクラス
/// </summary>
public class BingoLevelInfo : BaseEventData<BingoLevelInfo>
{
    /// <summary>
    /// ImageName is not assigned here and stays null, and AccessoryReward starts at -1 rather than
    /// 0.
    /// </summary>
    public BingoLevelInfo()
    {
        ID = 0;
        DrawNum = 0;
        StageNum = 0;
        BoxKind = string.Empty;
        BoxItemId = 0;
        BoxUnlock = string.Empty;
        BoxUnlockParam = 0;
        AccessoryMessage = string.Empty;
        AccessoryMessageImage = string.Empty;
        AccessoryDemo = string.Empty;
        AccessoryReward = -1;
        LimitTimesOrMoves = 0;
        NoticeStageNo = 0;
        AltPartnerId = 0;
        AltSkinId = 0;
    }

    /// <summary>
    /// StageNo fills StageNum. The Accessory properties are not parameters, so here their strings
    /// stay null and AccessoryReward stays 0, unlike the -1 and empty strings of the parameterless
    /// constructor.
    /// </summary>
    public BingoLevelInfo(int ID, int StageNo, string BoxKind, short BoxItemId, string BoxUnlock, int DrawNum, string ImageName, int BoxUnlockParam, int LimitTimesOrMoves, int NoticeStageNo, int AltPartnerId, int AltSkinId)
    {
        this.ID = ID;
        this.StageNum = StageNo;
        this.BoxKind = BoxKind;
        this.BoxItemId = BoxItemId;
        this.BoxUnlock = BoxUnlock;
        this.DrawNum = DrawNum;
        this.ImageName = ImageName;
        this.BoxUnlockParam = BoxUnlockParam;
        this.LimitTimesOrMoves = LimitTimesOrMoves;
        this.NoticeStageNo = NoticeStageNo;
        this.AltPartnerId = AltPartnerId;
        this.AltSkinId = AltSkinId;
    }


    /// <summary>
    /// ビンゴの通しID
    /// </summary>
    public int ID { get; set; }

    /// <summary>
    /// 進行度を進めるための＝「１」をカウントするための数値
    /// </summary>
    public int DrawNum { get; set; }

    /// <summary>
    /// 画像ファイル名
    /// </summary>
    public string ImageName { get; set; }
    
    /// <summary>
    /// 進行度に対応するステージ番号
    /// </summary>
    public int StageNum { get; set; }

    /// <summary>
    /// BOXの種類
    /// </summary>
    public string BoxKind { get; set; }

    /// <summary>
    /// BOXから排出リソースがあった場合の、リソースを取得するためのID
    /// </summary>
    public short BoxItemId { get; set; }

    /// <summary>
    /// box解放条件文字列の識別子
    /// </summary>
    public string BoxUnlock { get; set; }

    /// <summary>
    /// box解放条件のパラメータ
    /// 
    ///   BoxUnlockの値によって意味が変わります。
    /// </summary>
    public int BoxUnlockParam { get; set; }

    /// <summary>
    /// アクセサリーに対応するメッセージ
    /// </summary>
    public string AccessoryMessage { get; set; }

    /// <summary>
    /// アクセサリーに対応する画像のファイル名
    /// </summary>
    public string AccessoryMessageImage { get; set; }

    /// <summary>
    /// アクセサリーに対応するデモの名前
    /// </summary>
    public string AccessoryDemo { get; set; }
	
    /// <summary>
    /// アクセサリーに対応する報酬
    /// </summary>
    public int AccessoryReward { get; set; }

    /// <summary>
    /// 制限時間or制限手数
    /// </summary>
    public int LimitTimesOrMoves { get; set; }

    /// <summary>
    /// 出現確認ステージ番号
    /// </summary>
    public int NoticeStageNo { get; set; }

    /// <summary>
    /// 別の姿のパートナーID
    /// </summary>
    public int AltPartnerId { get; set; }

    /// <summary>
    /// 別の姿のスキンID
    /// </summary>
    public int AltSkinId { get; set; }
    
    /// <summary>
    /// Walks the public properties of the runtime type, inherited ones included, in the order
    /// reflection returns them. It joins them as comma-separated pairs, giving for example
    /// "[BingoLevelInfo: ID=3,DrawNum=1,...]".
    /// </summary>
    public override string ToString() {
        StringBuilder builder = new StringBuilder();
        var type = this.GetType();
        foreach (PropertyInfo property in type.GetProperties())
        {
            // The builder is empty only before the first pair, so a comma goes between pairs and
            // never in front of the first one.
            if (builder.Length > 0) builder.Append(',');
            builder.Append(property.Name);
            builder.Append('=');
            object value = property.GetValue(this, null);
            // Appending a null object adds nothing, so a null property shows as "Name=" with no
            // value.
            if (value == null) {
                builder.Append(value);
            } else {
                // Non-null values are written by the ToDump extension straight into the same
                // builder.
                value.ToDump(builder);
            }
        }
        return string.Format("[BingoLevelInfo: {0}]", builder.ToString());
    }
    
    }
