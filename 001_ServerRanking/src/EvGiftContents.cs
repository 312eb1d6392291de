using UnityEngine;

/// <summary>
/// Values are explicit, so declaration order does not matter. GIFT is 0, the default value.
/// </summary>
public enum GiftSource {  
  SUPPORT = 1,        	// この品を送った主体は「サポートメッセージ」
  GIFT = 0,           	// この品を送った主体は「プレゼントボード」
  CAMPAIGN = 2,       	// この品を送った主体は「キャンペーンシステム」
  REWARD = 3,         	// この品を送った主体は「リワードキャンペーン」
  LOCAL = 90,         	// この報酬はライフ送りが表示ないローカルで生成されたもの
  RANKREWARD = 91,      // この報酬は階位報酬
  FREND = 4,
}

// ギフト種別
public enum GiftKind {
  NONE = 0,           // 該当なし
  XP,                 // XP
  MC,                 // マネーカード
  SC,                 // クリスタル
  ITEM,               // アイテム（オマケを含む）
  ACCESSORIES,        // アクセサリ
  STAGE_OPEN,         // ステージ開放
  USER_SUPPORT,       // ユーザーサポート依頼
  ACHIEVEMENT,        // アチーブゲットセットサポート
  MEDAL,              // メダル
  CCCOOKIE,           // ちーず
  MESSAGECARD,        // メッセージカード
  SHEET, INVALID = NONE,
}

// ギフトアイテム種類
public enum GiftItemKind {
  /// <summary>
  /// NONE is 0, so an unassigned field reads as an unknown item.
  /// </summary>
  NONE             = 0,  // 不明なアイテム
  HEART            = 1,  // ハート
  BOOSTERS         = 2,  // 各種ブースター(チーズ焼き足りない以外)
  ROADBLOCK_REQ    = 3,  // 交通安全ちゃんのロードブロック解除券
  ROADBLOCK_RES    = 4,  // クインビーのロードブロック解除券
  OTHERITEMS       = 5,  // それ以外に飴ちゃんから送られてくるアイテム
  MAX_HEART_UP     = 6,  // ハート上限アップ
  INFINITE_HEART   = 7,  // 無限ハート
}

// ギフトアクセサリ種類
public enum GiftAccessoryKind {
  NONE        = 0,    // アクセサリを含まない
  ACCESSORY   = 1,    // 7ピースのおまけアクセサリ
  PARTNER     = 2,    // パートナー
  UISKIN      = 3,    // UIスキン
  WALLPAPER   = 4,    // 壁紙アイテム(7枚セットではない)
  WALLPAPER_PIECE = 5,// 壁紙7枚セット
  SPECIALCOMIC = 6,
}
