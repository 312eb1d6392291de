/*
 * Moves a player's game state between devices through a chain of server requests, and backs the
 * current state up to the server. Init subscribes handlers to Server events. Each public entry
 * point stores its caller's callback in a field and starts a request. The matching handler turns
 * the numeric result and the JSON or binary reply into an ErrorCode, sometimes starts the next
 * request, and then invokes and clears that callback. SetTransfer ends by uploading a backup so a
 * password can be issued. GetTransfer authenticates, downloads a backup into a file, deserializes
 * and validates it as TransferData, and RunForCurrentTransferData then swaps it into GameMain.
 * SetTransfer replies are reused for five minutes while UpdateCacheTime ticks, and the
 * save-progress flags are static, so all instances share them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;

/// <summary>
/// Only one SetTransfer and one GetTransfer can be pending per instance, because each entry point
/// refuses to start while its callback field is non-null.
/// </summary>
public class TransferPlayerData
{
	/// <summary>
	/// エラーコード.
	/// </summary>
	public enum ErrorCode : int
	{
		/// <summary>
		/// Negative values mean success; NONE_AND_USE_CACHE is reported when SetTransfer answers
		/// from its stored reply without contacting the server.
		/// </summary>
		NONE = -1,																//エラーなし
		NONE_AND_USE_CACHE = -2,												//エラーなし && キャッシュデータを使用
		NOT_FOUND_GAME_STATE_ON_SERVER = 1,										//サーバ上にゲームステートが存在しません
		VERSION_ERROR_DATVER_ON_SERVER_NEW = 2,									//datバージョンがサーバ上のステートのバージョンの方が新しいのでステート変更されません
		VERSION_ERROR_APPVER_ON_SERVER_NEW = 3,									//appバージョンがサーバ上のステートのバージョンの方が新しいのでステート変更されません
		CONNECT_ERROR_SET_TRANSFER_START = 1000,								//ゲームステート変更 通信開始エラー
		CONNECT_ERROR_SET_BACKUP_DATA_START = 1010,								//サーバへのゲームステートセーブ 通信開始エラー
		CONNECT_ERROR_GET_TRANSFER_START = 1020,								//ゲームステート取得 通信開始エラー
		CONNECT_ERROR_GET_TRANSFER_GAME_STATE_START = 1030,						//ゲームステートステート取得 通信開始エラー
		CONNECT_ERROR_GOT_TRANSFER_START = 1040,								//完了通知 通信開始エラー
		/// <summary>
		/// Codes 2000 to 2040 come from ToErrorCode whenever the server result for the matching API
		/// is nonzero.
		/// </summary>
		CONNECT_ERROR_SET_TRANSFER_COM = 2000,									//ゲームステート変更 通信成功はしたが、返ってきたのはError
		CONNECT_ERROR_SET_BACKUP_DATA_FOR_GENERATE_CODE_COM = 2010,				//サーバへのゲームステートセーブ 通信成功はしたが、返ってきたのはError
		CONNECT_ERROR_GET_TRANSFER_COM = 2020,									//ゲームステート取得 通信成功はしたが、返ってきたのはError
		CONNECT_ERROR_GET_BACKUP_DATA_COM = 2030,								//ゲームステートステート取得 通信成功はしたが、返ってきたのはError
		CONNECT_ERROR_GOT_TRANSFER_COM = 2040,									//完了通知 通信成功はしたが、返ってきたのはError
		CONNECT_ERROR_UPDATE_GET_TRANSER_START = 2050,
		TRANS_MODE_ERROR_DENY_STRADDLE_OS = 3000,								//移行モードチェック エラー OS間移行不可 モードで移行不可OS間の移行
		TRANS_MODE_ERROR_DENY_IOS_TO_ANDROID = 3010,							//移行モードチェック エラー AndroidへのOS間移行不可 モードでAndroidへの移行
		TRANS_MODE_ERROR_DENY_ANDROID_TO_IOS = 3020,							//移行モードチェック エラー iOSへのOS間移行不可 モードでiOSへの移行
		GENERATE_TRANSFER_PASSWORD_ERROR_NO_SUPPORTID = 4000,					//移行用パスワード生成 エラー パスワードを生成するプレイヤーがいない
		GENERATE_PASSWARD_ERROR_NO_HIVEID = 4010,								//移行用パスワード生成 エラー HiveID取得できていない状態
		GENERATE_PASSWARD_ERROR_INVALID_PASSWARD = 4020,						//移行用パスワードが正しくない
		ALREADY_TRANSFERED = 5000,												//GameStateTransfe 既に移行済み
		SAME_DEVICE = 5001,
		SETTRANSFER_UNKNOWNERROE = 5100,
		FORMAT_ERROR_SET_TRANSFER_RESPONSE = 9000,								//GameStateTransfe SetTransferレスポンスの形式がおかしい
		FORMAT_ERROR_GET_TRANSFER_RESPONSE = 9010,								//GameStateTransfe GetTransferレスポンスの形式がおかしい
		FILE_ERROR_EMPTY_TRANSFER_FILE_PATH = 9020,								//metaデータ一時保存用ファイルパス取得失敗
		FILE_ERROR_WRITE_TRANSFER_DAT = 9030,									//取得したゲームステートをファイルに書き込み失敗
		UNKONOWN = 9999,
	}

	/// <summary>
	/// エラー情報.
	/// </summary>
	public class ErrorInfo
	{

		#region Property.
		/// <summary>
		/// エラーコードを取得します.
		/// </summary>
		/// <value>The error code.</value>
		public ErrorCode mErrorCode{ get; private set; }
		
		/// <summary>
		/// エラーメッセージキーを取得します.
		/// </summary>
		/// <value>The error code.</value>
		public string mMessageKey{ get; private set; }

		/// <summary>
		/// ダイアログサイズを取得します.
		/// </summary>
		/// <value>The size of the dialog.</value>
		public DialogBase.DIALOG_SIZE DialogSize { get; private set; }
		#endregion
		
		/// <summary>
		/// Initializes a new instance of the <see cref="TransferPlayerData+ErrorInfo"/> class.
		/// </summary>
		/// <param name="errorCode">エラーコード.</param>
		/// <param name="messageKey">メッセージキー.</param>
		/// <param name="size">ダイアログサイズ.</param>
		public ErrorInfo(TransferPlayerData.ErrorCode errorCode, string messageKey, DialogBase.DIALOG_SIZE size  = DialogBase.DIALOG_SIZE.MEDIUM)
		{
			mErrorCode = errorCode;
			mMessageKey = messageKey;
			DialogSize = size;
		}
	}

	/// <summary>
	///	API種別
	/// </summary>
	public enum ApiType : int
	{
		/// <summary>
		/// Selects which connection-error code ToErrorCode returns for a nonzero server result.
		/// </summary>
		SetTransfer = 0,		// 移行設定
		GetBackupDataForGenerateCode,// 認証コードセーブデータ送信
		GetTransfer,			// 引継認証
		GetBackupData,			// 引継セーブデータ取得
		GotTransfer,			// 引継完了
	}

	#region SetTransfer
	/// <summary>
	/// Reply of the SetTransfer request, filled by MiniJSONSerializer.Populate in
	/// Server_OnSetTransferEvent; code holds a ResponseCodeType value.
	/// </summary>
	public class SetTransferResponseData
	{
		/// <summary>
		/// SetTransferのレスポンスコードタイプ
		/// </summary>
		public enum ResponseCodeType : int
		{
			NONE = -1,
			PASSWORD_ISSUE = 100,		// パスワード発行
			EXPIRATION_DATE_WITHIN = 101,// 有効期限内
			MIGRATED = 200,				// 移行済み（サーバー側でステートは上書きしない）海外

			DURING_MIGRATION_LIMIT_PERIOD = 201,	// 移行期限中
			ERROR = 400								// エラー
		}

		#region Property
		public int code
		{
			get;
			set;
		}

		public string pwd
		{
			get;
			set;
		}

		public string limittime
		{
			get;
			set;
		}

		public string title
		{
			get;
			set;
		}

		public string msg
		{
			get;
			set;
		}

		//Additional property.
		public bool IsAlreadyTransfered
		{
			get
			{
				// Code 200 makes Server_OnSetTransferEvent clear the local transfer code and
				// report ALREADY_TRANSFERED.
				return (int)ResponseCodeType.MIGRATED == code;
			}
		}

		public bool IsValidPassword
		{
			get
			{
				// Codes 100 and 101 are the only replies that go on to the backup upload; any
				// other code except 200 becomes FORMAT_ERROR_SET_TRANSFER_RESPONSE.
				return (int)ResponseCodeType.PASSWORD_ISSUE == code || (int)ResponseCodeType.EXPIRATION_DATE_WITHIN == code;
			}
		}

		/// <summary>
		/// 単パスワードキャッシュデータを必要としているかを取得.
		/// </summary>
		/// <returns><c>true</c> if need cache; otherwise, <c>false</c>.</returns>
		public bool GetIsNeedCache()
		{
			// Every code except 400 asks for caching, including NONE and unlisted values;
			// StartCacheTime reads this to decide the 300-second lifetime. Example: code 101 gives
			// true, 400 gives false.
			switch((ResponseCodeType)code)
			{
				case ResponseCodeType.ERROR:
					return false;
				default:
					break;
			}

			return true;
		}
		#endregion

		/// <summary>
		/// 文字列表現.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			// The password is printed as *** whenever present, so log lines built from this string
			// do not carry it; a null pwd prints as empty.
			return string.Format("code={0}, pwd={1}, limittime={2}, title={3}, msg={4}"
				, code, (null != pwd ? "***" : null), limittime, title, msg);
		}
	}
	#endregion

	#region GetTransfer
	/// <summary>
	/// Reply of the GetTransfer request; transferid is later passed to GetBackupData,
	/// UpdateGetTransferState and GotTransfer, and transferapp to GotTransfer.
	/// </summary>
	public class GetTransferResponseData
	{
		/// <summary>
		/// GetTransferの結果種別.
		/// </summary>
		public enum CodeType : int
		{
			NONE = -1,
			SUCCESS = 110,  // 引継成功
			MIGRATED = 210,  // 引継済み状態
			PASSWORD_ERROR = 211,  // 認証番号チェック
			EXPIRED = 212,  // 有効期限切れ
			SAME_DEVICE = 213,  // 同機種間の引き継ぎ
			OVER_LIMIT = 214,  // 回数オーバー
			DISALLOW_TERMINAL = 215,  // 取引先端末の判定NG(機種変更のみ許可の場合)
			VERSION_ERROR = 216,  // Andoroid→iOSバージョンエラー
			ERROR = 410,  // 上記以外のエラー
		}

	#region Property
		public int code
		{
			get;
			set;
		}

		public string transferid
		{
			get;
			set;
		}

		public string title
		{
			get;
			set;
		}

		public string msg
		{
			get;
			set;
		}

		public string transferapp
		{
			get;
			set;
		}

		//Addtional properity
		public string old_version_code
		{
			get;
			set;
		}

		public bool IsSuccess
		{
			get
			{
				// Only code 110 counts as success; Server_OnGetTransferEvent treats every other
				// code as a finished, unsuccessful authentication.
				return (int)CodeType.SUCCESS == code;
			}
		}

		public bool IsFromOldVersion
		{
			get
			{
				// True for any value other than the exact string "0", including null. It makes
				// UpdateGetTransferState skip its server call, and it is passed on to GotTransfer
				// and UpdateForFinishTransfer.
				return "0" != old_version_code;
			}
		}
		#endregion

		/// <summary>
		/// 文字列表現.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			return string.Format("code={0}, transferid={1}, title={2}, msg={3}, transferapp={4}"
				, code, transferid, title, msg, transferapp);
		}
	}
	#endregion

	/// <summary>
	/// 有効な移行モード
	/// </summary>
	private enum TransferMode : int
	{
		DENY_STRADDLE_OS = 0,
		ALL_ALLOW = 1,
		DENY_IOS_TO_ANDROID = 2,
		DENY_ANDROID_TO_IOS = 3,
	}

	/// <summary>
	/// エラーコードリスト.
	/// </summary>
	private static readonly ErrorInfo[]	mErrorMatrix =
	{
		new ErrorInfo(ErrorCode.NOT_FOUND_GAME_STATE_ON_SERVER					, "Transfer_Error_Desc1",				DialogBase.DIALOG_SIZE.MEDIUM ),//サーバ上にゲームステートが存在しません
		new ErrorInfo(ErrorCode.VERSION_ERROR_DATVER_ON_SERVER_NEW				, "Transfer_Error_Desc2",				DialogBase.DIALOG_SIZE.MEDIUM ),//datバージョンがサーバ上のステートのバージョンの方が新しいのでステート変更されません
		new ErrorInfo(ErrorCode.VERSION_ERROR_APPVER_ON_SERVER_NEW				, "Transfer_Error_Desc2",				DialogBase.DIALOG_SIZE.MEDIUM ),//appバージョンがサーバ上のステートのバージョンの方が新しいのでステート変更されません
		new ErrorInfo(ErrorCode.CONNECT_ERROR_SET_TRANSFER_START				, "Network_Error_Desc",					DialogBase.DIALOG_SIZE.MEDIUM ),//ゲームステート変更 通信開始エラー
		new ErrorInfo(ErrorCode.CONNECT_ERROR_GET_TRANSFER_START				, "Network_Error_Desc",					DialogBase.DIALOG_SIZE.MEDIUM ),//ゲームステート取得 通信開始エラー
		new ErrorInfo(ErrorCode.CONNECT_ERROR_GET_TRANSFER_GAME_STATE_START		, "Network_Error_Desc",					DialogBase.DIALOG_SIZE.MEDIUM ),//ゲームステートステート取得 通信開始エラー
		new ErrorInfo(ErrorCode.CONNECT_ERROR_GOT_TRANSFER_START				, "Network_Error_Desc",					DialogBase.DIALOG_SIZE.MEDIUM ),//完了通知 通信開始エラー
		new ErrorInfo(ErrorCode.CONNECT_ERROR_SET_TRANSFER_COM					, "Network_Error_Desc",					DialogBase.DIALOG_SIZE.MEDIUM ),//ゲームステート変更 通信成功はしたが、返ってきたのはError
		new ErrorInfo(ErrorCode.CONNECT_ERROR_SET_BACKUP_DATA_FOR_GENERATE_CODE_COM,"Network_Error_Desc"				,DialogBase.DIALOG_SIZE.MEDIUM ),//サーバへのゲームステートセーブ 通信成功はしたが、返ってきたのはError
		new ErrorInfo(ErrorCode.CONNECT_ERROR_GET_TRANSFER_COM					, "Network_Error_Desc",					DialogBase.DIALOG_SIZE.MEDIUM ),//ゲームステート取得 通信成功はしたが、返ってきたのはError
		new ErrorInfo(ErrorCode.CONNECT_ERROR_GET_BACKUP_DATA_COM				, "Network_Error_Desc",					DialogBase.DIALOG_SIZE.MEDIUM ),//ゲームステートステート取得 通信成功はしたが、返ってきたのはError
		new ErrorInfo(ErrorCode.CONNECT_ERROR_GOT_TRANSFER_COM					, "Network_Error_Desc",					DialogBase.DIALOG_SIZE.MEDIUM ),//完了通知 通信成功はしたが、返ってきたのはError
		new ErrorInfo(ErrorCode.CONNECT_ERROR_UPDATE_GET_TRANSER_START			, "Network_Error_Desc",					DialogBase.DIALOG_SIZE.MEDIUM ),// 引き継ぎ情報 取得
		
		new ErrorInfo(ErrorCode.ALREADY_TRANSFERED								, "Transger_Error_AlreadyTransfer",		DialogBase.DIALOG_SIZE.MEDIUM ),//GameStateTransfe 既に移行済み
		new ErrorInfo(ErrorCode.SAME_DEVICE										, "Transfer_SameDevice_Error",			DialogBase.DIALOG_SIZE.MEDIUM ),//GameStateTransfe 同じ端末への引き継ぎ
		new ErrorInfo(ErrorCode.SETTRANSFER_UNKNOWNERROE, "Transger_Error_UnkonownSetTransfer", DialogBase.DIALOG_SIZE.MEDIUM),// 引き継ぎ登録処理で不明なエラー
		new ErrorInfo(ErrorCode.TRANS_MODE_ERROR_DENY_STRADDLE_OS				, "Transfer_Error_Desc3",				DialogBase.DIALOG_SIZE.MEDIUM ),//移行モードチェック エラー OS間移行不可 モードで移行不可OS間の移行
		new ErrorInfo(ErrorCode.TRANS_MODE_ERROR_DENY_ANDROID_TO_IOS			, "Transfer_Error_Desc3",				DialogBase.DIALOG_SIZE.MEDIUM ),//移行モードチェック エラー iOSへのOS間移行不可 モードでiOSへの移行
		new ErrorInfo(ErrorCode.TRANS_MODE_ERROR_DENY_IOS_TO_ANDROID			, "Transfer_Error_Desc3",				DialogBase.DIALOG_SIZE.MEDIUM ),//移行モードチェック エラー AndroidへのOS間移行不可 モードでAndroidへの移行
		new ErrorInfo(ErrorCode.FORMAT_ERROR_SET_TRANSFER_RESPONSE				, "Transfer_Error_Unexpected",			DialogBase.DIALOG_SIZE.MEDIUM ),//GameStateTransfe SetTransferレスポンスの形式がおかしい
		new ErrorInfo(ErrorCode.FORMAT_ERROR_GET_TRANSFER_RESPONSE				, "Transfer_Error_Unexpected",			DialogBase.DIALOG_SIZE.MEDIUM ),//GameStateTransfe GetTransferレスポンスの形式がおかしい
		new ErrorInfo(ErrorCode.FILE_ERROR_EMPTY_TRANSFER_FILE_PATH				, "Transfer_Error_Unexpected",			DialogBase.DIALOG_SIZE.MEDIUM ),//metaデータ一時保存用ファイルパス取得失敗
		new ErrorInfo(ErrorCode.FILE_ERROR_WRITE_TRANSFER_DAT					, "Transfer_Error_Unexpected",			DialogBase.DIALOG_SIZE.MEDIUM ),//取得したゲームステートをファイルに書き込み失敗
	};

	/// <summary>
	/// エラー情報取得.
	/// </summary>
	/// <returns>The error matrix.</returns>
	/// <param name="errorCode">Error code.</param>
	public static ErrorInfo GetErrorInfo(ErrorCode errorCode)
	{
		// Linear scan of mErrorMatrix that returns the first entry with a matching code. Codes
		// with no entry give null, so callers must handle a missing message key. These include
		// NONE, NONE_AND_USE_CACHE, CONNECT_ERROR_SET_BACKUP_DATA_START, the 4000-range codes and
		// UNKONOWN.
		ErrorInfo info = null;
		for(int i = 0; i < mErrorMatrix.Length; ++i)
		{
			if(mErrorMatrix[i].mErrorCode == errorCode)
			{
				return mErrorMatrix[i];
			}
		}
	
		return info;
	}
	
	/// <summary>
	/// エラーコード取得.
	/// </summary>
	/// <returns>The error code.</returns>
	/// <param name="serverResult">Server result.</param>
	private static ErrorCode ToErrorCode(ApiType apiType, int serverResult)
	{
		// Any nonzero server result maps to the connection-error code of the given API, and zero
		// maps to NONE; the result value itself is not kept. Example: SetTransfer with result 3
		// gives CONNECT_ERROR_SET_TRANSFER_COM, and with result 0 gives NONE.
		switch(apiType)
		{
			case ApiType.SetTransfer:
				if(0 != serverResult)
				{
					return ErrorCode.CONNECT_ERROR_SET_TRANSFER_COM;
				}
				break;
			case  ApiType.GetTransfer:
				if(0 != serverResult)
				{
					return ErrorCode.CONNECT_ERROR_GET_TRANSFER_COM;
				}
				break;
			case ApiType.GotTransfer:
				if(0 != serverResult)
				{
					return ErrorCode.CONNECT_ERROR_GOT_TRANSFER_COM;
				}
				break;
			case ApiType.GetBackupDataForGenerateCode:
				if(0 != serverResult)
				{
					return ErrorCode.CONNECT_ERROR_SET_BACKUP_DATA_FOR_GENERATE_CODE_COM;
				}
				break;
			case ApiType.GetBackupData:
				if(0 != serverResult)
				{
					return ErrorCode.CONNECT_ERROR_GET_BACKUP_DATA_COM;
				}
				break;
		}
		return ErrorCode.NONE;
	}

	/// <summary>
	/// 移行直後の現在のゲームステートが保存されているか?
	/// </summary>
	private static bool mSaveGameStateDone = true;
	/// <summary>
	/// True from the moment SaveToServer starts a save until DidConnectSetBackupData handles the
	/// reply or a failure path sets mSaveGameStateDone back to true.
	/// </summary>
	public static bool IsServerSaving
	{
		get
		{
			return !mSaveGameStateDone;
		}
	}
	
	/// <summary>
	/// 移行直後の現在のゲームステート保存に失敗してないか?
	/// </summary>
	private static bool mSaveGameStateSuccess = false;
	/// <summary>
	/// Set only by DidConnectSetBackupData when the backup reply is 0, and reset to false at the
	/// start of each SaveToServer and SetBackupData call.
	/// </summary>
	public static bool IsServerSaveSuccess
	{
		get
		{
			return mSaveGameStateSuccess;
		}
	}

	/// <summary>
	/// 移行処理中にデータをサーバーにセーブする前の Checkを通過できたか？ 
	/// </summary>
	private static bool mSaveGameStateCheckSuccess = false;
	
	/// <summary>
	/// 処理中_ゲーム情報保存実行をするかのフラグ.
	/// </summary>
	private bool mSaveToServersRunning;
	
	/// <summary>.
	/// セーブチェック_終了のフラグ.
	/// </summary>
	private System.Action<bool> mDidEndIsCheckBackupDataEvent;
	
	/// <summary>
	/// サーバーにゲーム情報をセーブするのが終了したかのフラグ.
	/// </summary>
	private System.Action<int> mDidEndSaveGameStateEvent;
	
	/// <summary>
	/// 現在のキャッシュ用の一時保存データのファイルパス.
	/// </summary>
	private string _tempFilePath;

	#region time_params
	// キャッシュデータの保持秒数(5分).
	private float mSetTransferCacheTime;
	/// <summary>
	/// IsCacheResponseData treats a positive value, together with a stored GetTransferResData, as a
	/// usable GetTransfer cache.
	/// </summary>
	private float mGetTransferCacheTime;
	/// <summary>
	/// Five minutes in seconds, set as the starting value that UpdateCacheTime reduces by
	/// Time.deltaTime.
	/// </summary>
	private const float CacheLifetime = 60f * 5f;
	#endregion

	#region EventCallBackFlag.
	//移行設定の結果を待つコールバック
	private System.Action<ErrorCode> mDidEndOfSetTransfer;
	
	// 引継認証の結果を待つコールバック
	private System.Action<ErrorCode> mDidEndOfGetTransfer;
	
	// 引継完了の結果を待つコールバック
	private System.Action<ErrorCode> mDidEndOfGetTransferEnd;
	#endregion
	
	#region Property
	/// <summary>
	/// 引継ぎデータ
	/// 引継認証を成功した時にこの値がセットされる.
	/// </summary>
	public Player TransferData
	{
		get;
		private set;
	}
	
	/// <summary>
	/// 移行レスポンスデータを取得します.
	/// </summary>
	public SetTransferResponseData SetTransferResData
	{
		get;
		private set;
	}

	/// <summary>
	/// 引継認証 レスポンスデータ
	/// </summary>
	public GetTransferResponseData GetTransferResData
	{
		get;
		private set;
	}
	#endregion

	// -----------------------------------------------
	// API
	// -----------------------------------------------

	// ------------------------------------------------
	// 共通処理
	// ------------------------------------------------

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init()
	{
		// Each handler is added once per call, so calling Init twice without Dispose makes every
		// handler run twice per event. InitCacheTime also drops any cache timing left from before.
		Server.SetTransferEvent += new Action<int, Stream>(Server_OnSetTransferEvent);
		Server.GetTransferEvent += new Action<int, Stream>(Server_OnGetTransferEvent);
		Server.GetBackupDataEvent += new Action<int, Stream>(DidConnectGetBackupData);
		Server.GotTransferEvent += new Action<int>(Server_OnGotTransferEvent);
		Server.SaveGameStateCheckEvent += new Action<int>(DidConnectIsCheckBackupData);
		Server.SetBackupDataEvent += new Action<int>(DidConnectSetBackupData);

		InitCacheTime();
	}

	/// <summary>
	/// 破棄.
	/// </summary>
	public void Dispose()
	{
		// Removal works with new delegate objects because delegates compare equal by target and
		// method; each call removes one subscription made by Init.
		Server.SetTransferEvent -= new Action<int, Stream>(Server_OnSetTransferEvent);
		Server.GetTransferEvent -= new Action<int, Stream>(Server_OnGetTransferEvent);
		Server.GetBackupDataEvent -= new Action<int, Stream>(DidConnectGetBackupData);
		Server.GotTransferEvent -= new Action<int>(Server_OnGotTransferEvent);
		Server.SaveGameStateCheckEvent -= new Action<int>(DidConnectIsCheckBackupData);
		Server.SetBackupDataEvent -= new Action<int>(DidConnectSetBackupData);
	}

	/// <summary>
	/// キャッシュ用のデータを初期化.
	/// </summary>
	public void InitCacheTime()
	{
		// Zeroing both timers makes IsCacheResponseData return false until a new reply starts the
		// cache, although the stored response objects remain.
		mSetTransferCacheTime = 0;
		mGetTransferCacheTime = 0;
	}

	/// <summary>
	/// 取得したレスポンスデータ種別が必要とするキャッシュ秒数を加算する.
	/// </summary>
	private void StartCacheTime()
	{
		// Called only after the backup upload for password generation succeeds. Any reply code
		// other than 400 gets the full 300 seconds; otherwise caching is turned off.
		if (null != SetTransferResData && SetTransferResData.GetIsNeedCache())
		{
			mSetTransferCacheTime = CacheLifetime;
		}
		else
		{
			mSetTransferCacheTime = 0f;
		}
	}

	/// <summary>
	/// キャッシュデータの秒数を更新.
	/// </summary>
	public void UpdateCacheTime()
	{
		// Must be called every frame for the lifetime to run out, and both timers clamp at zero.
		// Example: at 60 frames per second, a 300-second timer reaches zero after about 18000
		// calls.
		mSetTransferCacheTime -= Time.deltaTime;
		if (mSetTransferCacheTime < 0.0f)
		{
			mSetTransferCacheTime = 0.0f;
		}

		mGetTransferCacheTime -= Time.deltaTime;
		if (mGetTransferCacheTime < 0.0f)
		{
			mGetTransferCacheTime = 0.0f;
		}
	}

	/// <summary>
	/// 通信を行わずキャッシュデータを使用できるか.
	/// </summary>
	private bool IsCacheResponseData(ApiType api)
	{
		// A positive timer alone is not enough, because the stored response must also exist; every
		// other API returns false.
		switch(api)
		{
			case ApiType.SetTransfer:
				if(0.0f < mSetTransferCacheTime && null != SetTransferResData)
				{
					return true;
				}
				break;
			case ApiType.GetTransfer:
				if(0.0f < mGetTransferCacheTime && null != GetTransferResData)
				{
					return true;
				}
				break;
		}
		return false;
	}

	// ------------------------------------------------
	//  SetTransfer
	// ------------------------------------------------	

	/// <summary>
	/// 移行設定の通信を行います.
	/// </summary>
	/// <returns>The transfer.</returns>
	/// <param name="didEnd">Did end.</param>
	public bool SetTransfer(Action<ErrorCode> didEnd)
	{
		// Returns false without calling didEnd when transfer is disabled or a SetTransfer reply is
		// still pending. In the true cases, didEnd is reported later, either from a coroutine or
		// from the reply handlers.
		JALTAROLog.I("[TransferPlayerData] SetTransfer");
		
		// 事前条件をチェック、引継データを生成、通信開始
		Player player = SingletonMonoBehaviour<GameMain>.Instance.mPlayer;
		
		if (!player.IsEnableTransfer)
		{
			JALTAROLog.W("[TransferPlayerData] SetTransfer : ERROR!! IsEnableTransfer == false");
			return false;
		}
		else if (null != mDidEndOfSetTransfer)
		{
			JALTAROLog.W("[TransferPlayerData] SetTransfer : ERROR!! now processing...");
			return false;
		}
		
		//引継ぎ済み
		if (Player.TransferSourceState.NotAssigned != player.NowTransferSourceState)
		{
			// This path and the cache path do not store didEnd, so they leave mDidEndOfSetTransfer
			// free for a later network request.
			SingletonMonoBehaviour<GameMain>.Instance.StartCoroutine(DidEndOfErrorCode(ErrorCode.ALREADY_TRANSFERED, didEnd));
			return true;  // 注意：ここは失敗をリターンしない
		}
		
		// 通信を行わずキャッシュデータを使用
		if (IsCacheResponseData(ApiType.SetTransfer))
		{
			// Reuses SetTransferResData from an earlier successful round within five minutes; the
			// caller reads the password from that property.
			SingletonMonoBehaviour<GameMain>.Instance.StartCoroutine(DidEndOfErrorCode(ErrorCode.NONE_AND_USE_CACHE, didEnd));
			return true;
		}
		
		// 通信処理開始
		if (Server.SetTransfer(GameMain.TransferMode))
		{
			// The callback is stored only after the request starts, so a failed start returns
			// false and leaves no pending state.
			mDidEndOfSetTransfer = didEnd;
			return true;
		}
		
		return false;
	}
	
	private System.Collections.IEnumerator DidEndOfErrorCode(ErrorCode resCode, System.Action<ErrorCode> didEnd)
	{
		// Waiting two frames makes the callback run after SetTransfer has returned, the same as it
		// would for a network reply.
		yield return null;
		yield return null;
		
		didEnd(resCode);
	}

	/// <summary>
	/// 移行設定通信が終了した時の処理.
	/// SetTransfer APIにて呼ばれます.
	/// </summary>
	/// <param name="result">Result.</param>
	/// <param name="resStream">Res stream.</param>
	private void Server_OnSetTransferEvent(int result, Stream resStream)
	{
		// A parsed 100 or 101 reply chains into SetBackupDataForGenerateCode, whose reply ends the
		// request. Every other outcome invokes and clears mDidEndOfSetTransfer here, which relies
		// on SetTransfer having stored it.
		JALTAROLog.D("[TransferPlayerData] Server_OnSetTransferEvent: " + Server.ResultString(result));
		
		ErrorCode errorCode = ToErrorCode(ApiType.SetTransfer, result);
		if (ErrorCode.NONE == errorCode)
		{
			try
			{
				using (StreamReader sr = new StreamReader(resStream, Encoding.UTF8))
				{
					string content = sr.ReadToEnd();
					JALTAROLog.D(string.Format("[TransferPlayerData] SetTransferData: length={0}", content.Length));
					
					SetTransferResponseData transferResData = new SetTransferResponseData();
					MiniJSONSerializer serializer = new MiniJSONSerializer(null);
					serializer.Populate(ref transferResData, content);
					SetTransferResData = transferResData;
					
					// props.
					JALTAROLog.D(SetTransferResData.ToString());
				}
				
				if (null != SetTransferResData.msg)
				{
					// Underscores in the server message become line breaks.
					SetTransferResData.msg = SetTransferResData.msg.Replace('_', '\n');
				}
				
				if (SetTransferResData.IsValidPassword)
				{
				}
				else if (SetTransferResData.IsAlreadyTransfered)
				{
					// Code 200 means the server already treats this account as transferred, so the
					// local transfer code is dropped before ALREADY_TRANSFERED is reported.
					SingletonMonoBehaviour<GameMain>.Instance.mPlayer.ClearTransferCode();					//移行コードクリア
					errorCode = ErrorCode.ALREADY_TRANSFERED;
					// 登録処理
					GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
					
					//処理がかぶらないように本来の状態で処理する
					if (game.mPlayer.NowTransferSourceState != Player.TransferSourceState.AlreadyTransfered)
					{
						// When the player is not yet in the AlreadyTransfered state, the callback
						// waits until entry and registration finish, whatever their result.
						// Otherwise control falls through to the common error report below, with
						// the same code.
						game.ConnectForGetEntryAndRegisterToJive(
							(bSuccess) =>
					         {
								mDidEndOfSetTransfer(errorCode);
								mDidEndOfSetTransfer = null;
							}
						);																						//サーバー側移行済みでエラー終了する前に課金情報をサーバに登録する
						return;
					}
				}
				else
				{
					// その他はエラー
					errorCode = ErrorCode.FORMAT_ERROR_SET_TRANSFER_RESPONSE;
				}
			}
			catch (Exception e)
			{
				JALTAROLog.W("[TransferPlayerData] SetTransferResponse format error.", e);
				// Clearing the response keeps IsCacheResponseData from reusing a reply that failed
				// to parse.
				SetTransferResData = null;
				errorCode = ErrorCode.FORMAT_ERROR_SET_TRANSFER_RESPONSE;
			}
		}
		
		if (ErrorCode.NONE != errorCode)
		{
			mDidEndOfSetTransfer(errorCode);
			mDidEndOfSetTransfer = null;
			return;
		}
		
		// 認証コードの生成に必要なゲームステート情報を送信
		bool status = SetBackupDataForGenerateCode();
		if (!status)
		{
			mDidEndOfSetTransfer(ErrorCode.CONNECT_ERROR_SET_BACKUP_DATA_START);
			mDidEndOfSetTransfer = null;
		}
	}
	
	/// <summary>
	/// 認証番号の発行に必要なゲームステートを送信.
	/// </summary>
	private bool SetBackupDataForGenerateCode()
	{
		JALTAROLog.I("[TransferPlayerData] SetBackupDataForGenerateCode");
		
		GameMain mGame = SingletonMonoBehaviour<GameMain>.Instance;
		Player player = mGame.mPlayer;
		
		// Repeats the checks already made by SetTransfer and the handler, so the upload happens
		// only while a usable password reply exists and the player has not been transferred.
		if (null == SetTransferResData
		    || !SetTransferResData.IsValidPassword
		    || Player.TransferSourceState.NotAssigned != player.NowTransferSourceState)		// 引継ぎ済み   本来事前にチェック済みだけど一応チェック
		{
			return false;
		}
		
		bool status = true;
		
		// Player data is written to disk first so the reader opened below sends the current state.
		mGame.SavePlayerData();
		mGame.SaveMetadata();	// サーバーに送信するメタデータはまだ作っていないのでセーブしておく
		try
		{
			using (JALTAROBinaryReader dataReader = new JALTARODataBinaryReader(Constants.PLAYER_FILE))
			{
				using (JALTAROBinaryReader metaReader = new JALTARODataBinaryReader(Constants.METADATA_FILE))
				{
					// 現在時点のゲームの全ステートを送信する（サーバーで上書きしない）
					status = SetBackupData(player, dataReader, metaReader, true,
						(result) =>
						{
							// On a 0 reply, the player is updated with pwd through
							// UpdateForGenerateTransferCode and saved, and the cache lifetime
							// starts. On any other reply, the response is dropped so the next
							// SetTransfer contacts the server again. Either way, the SetTransfer
							// callback ends here.
							JALTAROLog.D("[TransferPlayerData] SetBackupDataForGenerateCode : response = " + Server.ResultString(result));
							ErrorCode errorCode = ToErrorCode(ApiType.GetBackupDataForGenerateCode, result);
							if (ErrorCode.NONE == errorCode)
							{
								//パスワードを上書きで再生成　＆　認証情報セーブ処理
								mGame.mPlayer.UpdateForGenerateTransferCode(SetTransferResData.pwd);
								mGame.SavePlayerData();
								//レスポンスデータからキャッシュ時間を追加.
								StartCacheTime();
							}
							else
							{
								SetTransferResData = null;
							}

							mDidEndOfSetTransfer(errorCode);
							mDidEndOfSetTransfer = null;
						}
					);
				}
			}
		}
		catch (Exception e)
		{
			// An exception while opening the files or starting the upload returns false, which the
			// caller reports as CONNECT_ERROR_SET_BACKUP_DATA_START.
			JALTAROLog.W("[TransferPlayerData] Could not send player data to server.", e);
			status = false;
		}
		return status;
	}

	// ------------------------------------------------
	// GetTransfer
	// ------------------------------------------------
	/// <summary>
	/// 引継認証の通信を行います.
	/// 引継認証リクエスト結果はDidEvent関数に通知し、
	/// 引継認証APIのリクエスト結果はSavePlayerResponseData(プロパティ)に通知する.
	/// </summary>
	/// <param name="supportID">引継ぎ先(Toになる端末)プレイヤーのサポートID.</param>
	/// <param name="password">認証番号.</param>
	/// <param name="didEnd">Callback.</param>
	public bool GetTransfer(string supportID, string password, Action<ErrorCode> didEnd)
	{
		// Returns false only when another GetTransfer is pending; after it returns true, every
		// outcome, start failures included, arrives through didEnd. The chain runs entry and
		// registration, then Server.GetTransfer, Server_OnGetTransferEvent, GetBackUpData and
		// DidConnectGetBackupData.
		JALTAROLog.I("[TransferPlayerData] GetTransfer");
		
		// 事前条件をチェック、通信開始
		if (null != mDidEndOfGetTransfer)
		{
			return false;
		}
		
		// Stored before the entry step, so a second call made while entry runs is rejected.
		mDidEndOfGetTransfer = didEnd;
		
		SingletonMonoBehaviour<GameMain>.Instance.ConnectForGetEntryAndRegisterToJive((bSuccess) =>
		{
			//Toの処理を開始してもエントリー・登録処理が駄目だったらだめ。
			if(bSuccess == false) {
				// A failed entry or registration ends the request with the same code used when the
				// request itself cannot start.
				FinishConnectToGetTransfer(ErrorCode.CONNECT_ERROR_GET_TRANSFER_START);
			}else {
				// 通信処理開始
				if (Server.GetTransfer(supportID, password, GameMain.TransferMode)) {

				} else {
					// ロードに失敗したためリトライコードを通知する
					FinishConnectToGetTransfer(ErrorCode.CONNECT_ERROR_GET_TRANSFER_START);
				}
			}
		});
		return true;
	}
	
	/// <summary>
	/// 引継認証通信が終了した時の処理.
	/// GetTransfer APIにて呼ばれます.
	/// </summary>
	/// <param name="result">Result.</param>
	/// <param name="resStream">Res stream.</param>
	private void Server_OnGetTransferEvent(int result, Stream resStream)
	{
		JALTAROLog.I("[TransferPlayerData] Server_OnGetTransferEvent: " + Server.ResultString(result));
		
		// The whole JSON reply is logged at info level before parsing, unlike the SetTransfer
		// handler, which logs only its length.
		ErrorCode errorCode = ToErrorCode(ApiType.GetTransfer, result);
		if (ErrorCode.NONE != errorCode)
		{
			FinishConnectToGetTransfer(errorCode);
			return;
		}
		
		try
		{
			using (StreamReader sr = new StreamReader(resStream, Encoding.UTF8))
			{
				string content = sr.ReadToEnd();
				JALTAROLog.I(string.Format("[TransferPlayerData] GetTransferData: json={0}", content));
				
				GetTransferResponseData transferResData = new GetTransferResponseData();
				MiniJSONSerializer serializer = new MiniJSONSerializer(null);
				serializer.Populate(ref transferResData, content);
				GetTransferResData = transferResData;
				
				//debug props.
				JALTAROLog.D(GetTransferResData.ToString());
			}
			
			if (null != GetTransferResData.msg)
			{
				GetTransferResData.msg = GetTransferResData.msg.Replace('_', '\n');
			}

			if (GetTransferResData.IsSuccess)		// 取得成功
			{
				// Only a 110 reply goes on to the backup download; the return value of the log
				// call is ignored.
				LogTransfer(Server.TransferLogStateKind.GET_HIVEID);
			}
			else
			{
				// 同じ端末からの引き継ぎの場合のみ明示的にエラーを通知する
				FinishConnectToGetTransfer((int)GetTransferResponseData.CodeType.SAME_DEVICE == GetTransferResData.code ? ErrorCode.SAME_DEVICE : ErrorCode.NONE);
				return;
			}
		}
		catch (Exception e)
		{
			JALTAROLog.W("[TransferPlayerData] GetTransferResponse format error.", e);
			FinishConnectToGetTransfer(ErrorCode.FORMAT_ERROR_GET_TRANSFER_RESPONSE);
			return;
		}
		
		// Reached only after a 110 reply; a false return means the download request did not start.
		if (!GetBackUpData())
		{
			FinishConnectToGetTransfer(ErrorCode.CONNECT_ERROR_GET_TRANSFER_GAME_STATE_START);
		}
	}
	
	/// <summary>
	/// バックアップデータを取得.
	/// GetTransfer APIが成功した時この関数を呼び出します.
	/// </summary>
	private bool GetBackUpData()
	{
		JALTAROLog.I("[TransferPlayerData] GetBackUpData");
		
		if (null == GetTransferResData)
		{
			return false;
		}
		
		// The transferid from the authentication reply names the backup to download.
		return Server.GetBackupData(GetTransferResData.transferid, GameMain.TransferMode);
	}

	/// <summary>
	/// バックアップデータ取得通信が終了時の処理.
	/// </summary>
	/// <param name="result">Result.</param>
	/// <param name="resStream">Res stream.</param>
	private void DidConnectGetBackupData(int result, Stream resStream)
	{
		JALTAROLog.D("[TransferPlayerData] DidConnectGetBackupData: " + Server.ResultString(result));
		
		// エラー確認
		ErrorCode errorCode = ToErrorCode(ApiType.GetBackupData, result);
		// レスポンスからファイル作成
		if (ErrorCode.NONE == errorCode)
		{
			// The reply body is first written to the transfer file and then read back from that
			// file.
			errorCode = this.CreateTransferFileData(resStream);
		}
		// ファイルから引継データ(ゲームステート)取得
		if (ErrorCode.NONE == errorCode)
		{
			// TransferData keeps the deserialized player even when the validation below returns an
			// error, and RunForCurrentTransferData checks it only for null.
			TransferData = GetTransferFileData();
			if (null != TransferData)
			{
				// バージョンの確認
				errorCode = ValidTransferGameState(TransferData);
				
				// ログ出力
				LogTransfer(Server.TransferLogStateKind.GET_SAVEDATA);
			}
			else
			{
				// ファイルからビットバイナリの変換に失敗
				LogTransfer(Server.TransferLogStateKind.GET_SAVEDATA_NODATA);
				errorCode = ErrorCode.NOT_FOUND_GAME_STATE_ON_SERVER;
			}
		}
		// Every path, success or failure, ends the GetTransfer request here.
		FinishConnectToGetTransfer(errorCode);
	}
	
	/// <summary>
	/// 引継認証 通信完了時の処理.
	/// </summary>
	/// <param name="code">Code.</param>
	private void FinishConnectToGetTransfer(ErrorCode code)
	{
		// The null check makes a second finish for the same request do nothing. The field is
		// cleared only after the callback returns, so a GetTransfer call made from inside the
		// callback is still rejected.
		if (null != mDidEndOfGetTransfer)
		{
			mDidEndOfGetTransfer(code);
			mDidEndOfGetTransfer = null;
		}
	}
	
	/// <summary>
	/// 引継認証が成功した後連続で成功した合図を送る.
	/// </summary>
	/// <param name="didEndEvent">Callback.</param>
	public bool UpdateGetTransferState(Action<bool> didEndEvent)
	{
		JALTAROLog.I("[TransferPlayerData] UpdateGetTransferState");
		
		// Returns false without calling didEndEvent when no authentication reply is held.
		// Otherwise didEndEvent is either run by the skip coroutine or handed to
		// Server.UpdateGetTransferState.
		if (null == GetTransferResData)
		{
			return false;
		}
		//旧バージョンからのデータなら続けるだけ、サーバーに連続した通信は行わなくて良い
		if (GetTransferResData.IsFromOldVersion)
		{
			SingletonMonoBehaviour<GameMain>.Instance.StartCoroutine(SkipUpdateGetTransferState(didEndEvent));
			return true;
		}
		
		return Server.UpdateGetTransferState(GetTransferResData.transferid, GameMain.TransferMode, didEndEvent);
	}
	private static System.Collections.IEnumerator SkipUpdateGetTransferState(Action<bool> didEndEvent)
	{
		//処理が返ることになれさせるためにダミー１フレ後にOK
		yield return null;
		// Two frames, as in DidEndOfErrorCode, so the callback still arrives after the caller has
		// returned.
		yield return null;
		
		didEndEvent(true);
	}

	// ------------------------------------------------
	// GotTransfer
	// ------------------------------------------------
	/// <summary>
	/// 引継処理完了の通信を行います.
	/// </summary>
	/// <param name="isTransferred">交換成功・失敗フラグ   この関数を呼び出した後に登録失敗する場合はその旨を知らせる。</param>
	/// <param name="password">引継時のパスワード移行用認証そ</param>
	/// <param name="didEnd">引継完了時にログで使用するコールバック.</param>
	public bool GetTransferEnd(bool isTransferred, string password, Action<ErrorCode> didEnd)
	{
		JALTAROLog.I("[TransferPlayerData] GetTransferEnd");
		
		// GotTransfer reuses transferid, transferapp and the old-version flag from the
		// authentication reply, so it can run only after a GetTransfer reply has been parsed.
		if(null == GetTransferResData) {
			return false;
		}
		
		if(Server.GotTransfer(
			GetTransferResData.transferid, 
			isTransferred, 
			GetTransferResData.transferapp, 
			password, 
			SingletonMonoBehaviour<GameMain>.Instance.mPlayer.SupportID,
			GetTransferResData.IsFromOldVersion,
			GameMain.TransferMode
		))
		{
			// Only a started request stores the callback, so a false return leaves no pending
			// state.
			mDidEndOfGetTransferEnd = didEnd;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 引継完了通信が終了した時の処理.
	/// GotTransfer APIにて呼ばれます.
	/// </summary>
	/// <param name="result">Result.</param>
	private void Server_OnGotTransferEvent(int result)
	{
		JALTAROLog.D("[TransferPlayerData] Server_OnGotTransferEvent: " + Server.ResultString(result));
		
		ErrorCode errorCode = ToErrorCode(ApiType.GotTransfer, result);
		// The log entry is sent as OK or NG before the caller hears back, and a zero server result
		// is the only OK.
		LogTransfer(ErrorCode.NONE == errorCode ? Server.TransferLogStateKind.SEND_GOT_OK : Server.TransferLogStateKind.SEND_GOT_NG);
		if (null != mDidEndOfGetTransferEnd)
		{
			mDidEndOfGetTransferEnd(errorCode);
			mDidEndOfGetTransferEnd = null;
		}
	}
	
	/// <summary>
	/// 引継認証が成功した時のゲームステートのバージョンが正しいかをチェック
	/// </summary>
	/// <param name="transfer">Transfer.</param>
	private static ErrorCode ValidTransferGameState(Player transfer)
	{
		// Checks run in a fixed order, and the first failure wins: data version above 1560, app
		// version divided by 10 above 156, a state already marked as a transfer source, then the
		// platform pair against GameMain.TransferMode. Example: AppVersion 1570 gives 157 and is
		// rejected, while 1560 gives 156 and passes.
		ErrorCode errorCode = ErrorCode.NONE;
		//データのバージョンが新しすぎる場合は移行失敗.
		if (1560 < transfer.Version)
		{
			errorCode = ErrorCode.VERSION_ERROR_DATVER_ON_SERVER_NEW;
		}
		
		if (ErrorCode.NONE != errorCode)
		{
			return errorCode;
		}
		
		//アプリバージョンが新しすぎる場合は移行失敗.
		if (156 < transfer.AppVersion / 10)
		{
			errorCode = ErrorCode.VERSION_ERROR_APPVER_ON_SERVER_NEW;
		}

		if (ErrorCode.NONE != errorCode)
		{
			return errorCode;
		}

		// 既に引っ継いだゲームステートかどうか？
		if(Player.TransferSourceState.NotAssigned != transfer.NowTransferSourceState)
		{
			return ErrorCode.ALREADY_TRANSFERED;
		}
		
		// 移行に使用するプラットフォームが正しいか？
		string transable = GetRelationTransfer(transfer.AppName, SingletonMonoBehaviour<Network>.Instance.AppName);
		switch(GameMain.TransferMode)
		{
			case GameMain.TRANSFER_MODE.DENY_STRADDLE_OS:// OS間移行禁止は"0"から以外は許可しない
				if(!"0".Equals(transable) )			// ×
				{
					errorCode = ErrorCode.TRANS_MODE_ERROR_DENY_STRADDLE_OS;
				}
				break;
			case GameMain.TRANSFER_MODE.DENY_ANDROID_TO_IOS:// Android からiOS禁止は "1"からの移行を許可しない
				if("1".Equals(transable))					// × "1" iOS→Aは OK "2"android→anroidは OK
				{
					errorCode = ErrorCode.TRANS_MODE_ERROR_DENY_ANDROID_TO_IOS;
				}
				break;
			case GameMain.TRANSFER_MODE.DENY_IOS_TO_ANDROID:// iOSからAndroid禁止は "2"からの移行を許可しない
				if("2".Equals(transable))					// ×
				{
					errorCode = ErrorCode.TRANS_MODE_ERROR_DENY_IOS_TO_ANDROID;
				}
				break;
			// ALL_ALLOW and any other mode value accept every pair.
			default:   // all_allow						//　○
				break;
		}
		
		return errorCode;
	}
	
	private static string GetRelationTransfer(string fromAppName, string toAppName)
	{
		
		string ret = string.Empty;
		// Scans the rows of a three-column table and returns the third column of the first row
		// whose first two columns match exactly. The comparison is case-sensitive, and a null app
		// name never matches.
		for(int i = 0; i < Def.TRANSFER_MATRIX.GetLength(0); ++i)
		{
			string from = Def.TRANSFER_MATRIX[i, 0];
			string to = Def.TRANSFER_MATRIX[i, 1];
			
			if(from.Equals(fromAppName) && to.Equals(toAppName))
			{
				ret = Def.TRANSFER_MATRIX[i, 2];
				break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// 引継データ(ゲームステート)デシリアライズして返す.
	/// </summary>
	/// <returns>The transfer file data.</returns>
	public static Player GetTransferFileData()
	{
		// Static, and separate from the cached TransferFilePath, so it rebuilds the same path
		// itself. It picks the zipped reader, checked against the player file hash, when the file
		// is compressed. Any error is logged and null is returned, which DidConnectGetBackupData
		// reports as NOT_FOUND_GAME_STATE_ON_SERVER.
		Player tempPlayer = null;
		JALTAROBinaryReader reader = null;
		try
		{
			string dataHash = Constants.PLAYER_FILE_HASH;
			string path = System.IO.Path.Combine(JALTARODataBinaryReader.GetBasePath(), Constants.TRANSFER_FILE);
			bool isCompressed = BIJIOUtils.IsCompressedFile(path);
			
			if (isCompressed)
			{
				reader = new JALTAROZippedOneFileBinaryReader(path, dataHash);
			}
			else
			{
				reader = new JALTARODataBinaryReader(Constants.TRANSFER_FILE);
			}
			
			tempPlayer = Player.Deserialize(reader, true);
		}
		catch (Exception e)
		{
			JALTAROLog.W("GameStateTransfer:GetTransferFileData data error", e);
		}
		finally
		{
			if (null != reader)
			{
				// Errors from Close and Dispose are swallowed so they cannot replace an already
				// deserialized result.
				try
				{
					reader.Close();
					reader.Dispose();
				}
				catch (Exception)
				{
					//失敗しても気にしない
				}
				reader = null;
			}
		}
		
		return tempPlayer;
	}
	
	/// <summary>
	/// 一時ファイルのパス.
	/// </summary>
	private string TransferFilePath
	{
		get
		{
			// Built once per instance and cached, so later calls return the same string.
			if (null == _tempFilePath)
			{
				// データパス取得
				_tempFilePath = System.IO.Path.Combine(JALTARODataBinaryReader.GetBasePath(), Constants.TRANSFER_FILE);
				
				JALTAROLog.D("GameStateTransfer:TransferFilePath:" + _tempFilePath);
			}
			return _tempFilePath;
		}
	}
	
	/// <summary>
	/// 引継認証が成功した後、セーブデータ(ゲームステートバイナリ)を取得して、保存しておく.
	/// </summary>
	/// <returns>The transfer file data.</returns>
	private ErrorCode CreateTransferFileData(Stream resStream)
	{
		// An empty path stops before the file system is touched.
		if (string.IsNullOrEmpty(this.TransferFilePath))
		{
			JALTAROLog.E("GameStateTransfer:CreateTransferFileData: file path is empty");
			return ErrorCode.FILE_ERROR_EMPTY_TRANSFER_FILE_PATH;
		}

		try
		{
			JALTAROLog.I("GameStateTransfer:CreateTransferFileData: " + this.TransferFilePath);
			
			int readBytes = 0;
			const int bufLen = 4096;
			byte[] buf = new byte[bufLen];
			// FileMode.Create truncates any earlier transfer file, so a shorter reply leaves no
			// old bytes behind. The copy reads up to 4096 bytes at a time until Read returns 0;
			// for example, a 10000-byte body read in full chunks is written as 4096, 4096 and 1808
			// bytes.
			using (var fileStream = new System.IO.FileStream(this.TransferFilePath, FileMode.Create))
			{
				using (BinaryWriter writer = new BinaryWriter(fileStream))
				{
					while((readBytes = resStream.Read(buf, 0, buf.Length)) > 0)
					{
						JALTAROLog.D("GameStateTransfer:CreateTransferFileData:ReadBytes = " + readBytes);
						writer.Write(buf, 0, readBytes);
					}
				}
			}
		}
		catch (Exception e)
		{
			JALTAROLog.E("GameStateTransfer:CreateTransferFileData binary file write error.", e);
			return ErrorCode.FILE_ERROR_WRITE_TRANSFER_DAT;
		}
		return ErrorCode.NONE;
	}

	// ------------------------------------------------
	//  引継ぎ登録(Android/iOS用)
	// ------------------------------------------------	
	
	/// <summary>
	/// ゲームステートチェック通信を行います.
	/// </summary>
	/// <param name="player">Player data.</param>
	/// <param name="didEndEvent">Create data.</param>
	private bool Server_IsCheckSetBackupData(Player player, Action<bool> didEndEvent)
	{
		// サーバーに送信するキーバリュー
		System.Collections.Generic.Dictionary<string, object> args = null;
		// A null player sends null arguments instead of scores.
		if(player != null) {
			args = new System.Collections.Generic.Dictionary<string, object>{
				{"tscore", player.GetRankingTotalScore()},
				{"tstar", player.GetRankingTotalStar()},
			};
		}
		// Clearing the callback and the result before the request means a stale check result
		// cannot be read if this request fails to start.
		mDidEndIsCheckBackupDataEvent = null;
		mSaveGameStateCheckSuccess    = false;
		if (Server.SaveGameStateCheck(args))
		{
			mDidEndIsCheckBackupDataEvent = didEndEvent;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// この処理は、移行情報登録前にゲームステートセーブ(更新)チェック通信が行われたときに呼ばれる.
	/// </summary>
	/// <param name="result">Result.</param>
	private void DidConnectIsCheckBackupData(int result)
	{
		JALTAROLog.I("DidConnectIsCheckBackupData - " + GameMain.Server_Result(result));
		// Only a result of 0 counts as passing. The flag is written before the callback so
		// SaveToServerEx can read it right after its wait ends.
		bool isSuccess = 0 == result;
		mSaveGameStateCheckSuccess = isSuccess;
		if (null != mDidEndIsCheckBackupDataEvent)
		{
			mDidEndIsCheckBackupDataEvent(isSuccess);
			mDidEndIsCheckBackupDataEvent = null;
		}
	}

	/// <summary>
	/// 引き継ぎログを送信.
	/// </summary>
	/// <param name="didEndEvent">Callback.</param>
	public bool LogTransfer(Server.TransferLogStateKind state, Action<int> didEndEvent = null)
	{
		// The transfer mode is added to every log entry, and didEndEvent is passed through
		// unchanged.
		return Server.LogTransfer(state, GameMain.TransferMode, didEndEvent);
	}

	/// <summary>
	/// ゲームステートセーブ通信を行います.
	/// </summary>
	/// <param name="forceSave">Force save.</param>
	/// <param name="didEndEvent">Create data.</param>
	public void SaveToServer(bool forceSave, Action<bool> didEndEvent)
	{
		// Every call resets the shared flags first, including the calls rejected below.
		mSaveGameStateDone    = true;	// Done状態値を初期化
		mSaveGameStateSuccess = false;
		
		if (mSaveToServersRunning)
		{
			JALTAROLog.W("[TransferPlayerData] Cansel saveToServer : already playgin saveToServerCoroutine");
			didEndEvent(false);
			return;
		}
		
		Player player = SingletonMonoBehaviour<GameMain>.Instance.mPlayer;
		if (null == player)
		{
			didEndEvent(false);
			return;
		}
		
		// A player who is already a transfer source cannot overwrite the server backup. Unless the
		// state is AlreadyTransfered, entry and registration are still started, without waiting
		// for them, before false is reported.
		if (Player.TransferSourceState.NotAssigned != player.NowTransferSourceState)
		{
			JALTAROLog.W("[TransferPlayerData] Cansel saveToServerEx : already transfered or maybe");
			if (player.NowTransferSourceState != Player.TransferSourceState.AlreadyTransfered)
			{
				SingletonMonoBehaviour<GameMain>.Instance.ConnectForGetEntryAndRegisterToJive((bSuccess) => {});//サーバー側移行済みでエラー終了する前に課金情報をサーバに登録する
			}
			
			didEndEvent(false);
			return;
		}
		
		// Both flags are set back on each exit path of SaveToServerEx or by the reply handlers.
		mSaveGameStateDone = false;		// Done状態値セット
		mSaveToServersRunning = true;
		SingletonMonoBehaviour<GameMain>.Instance.StartCoroutine(SaveToServerEx(player, forceSave, didEndEvent));
	}
	
	/// <summary>
	/// ゲームステートセーブ実行
	/// </summary>
	/// <returns>The save to server.</returns>
	/// <param name="player">Player.</param>
	/// <param name="forceSave">Force save.</param>
	/// <param name="didEndEvent">Callback.</param>
	private System.Collections.IEnumerator SaveToServerEx(Player player, bool forceSave, Action<bool> didEndEvent)
	{
		// bEnd is shared by both wait loops; each callback only flips it, and the loops poll it
		// once per frame.
		bool bEnd = false;
		if (!forceSave)
		{
			//　引き継ぎ先になっていないか　登録時と取得時にチェック
			if (Server_IsCheckSetBackupData(player,
				(res) => 
				{
					bEnd = true;
				})
				) {
				
				while(false == bEnd) {
					yield return null;
				}
				
				// The check request started, so its result decides the outcome: a failing check
				// ends the save with false.
				if(false == mSaveGameStateCheckSuccess) {
					//通信成功時に失敗したらセーブ終了処理　通信失敗時は実行しない
					mSaveGameStateDone    = true;        // Done状態値セット
					mSaveToServersRunning = false;
					didEndEvent(false);
					yield break;
				}else {
					//成功時は処理が続く
				}
			}else {
				// 通信が開始できなかった
				mSaveGameStateDone    = true;        // Done状態値セット
				mSaveToServersRunning = false;
				didEndEvent(false);
				yield break;
			}
		}
		{
			// Entry and registration run for forced saves too, and their result is ignored.
			bEnd = false;
			GameMain game = SingletonMonoBehaviour<GameMain>.Instance;

			game.ConnectForGetEntryAndRegisterToJive((a) =>{
				bEnd = true;
			});

			while(false == bEnd) {
				yield return null;
			}
		}

		// 引継ぎ先になっていないか　通信終了後に引継ぎチェックをする（移行情報のエントリー中に引き継がれた可能性があるので）
		if (!player.IsEnableTransfer || Player.TransferSourceState.NotAssigned != player.NowTransferSourceState)
		{
			JALTAROLog.W("[TransferPlayerData] Cansel saveToServerEx : " + (player.IsEnableTransfer ? "is Enable Transfer = false" : "already transfered or maybe"));
			// セーブ失敗の場合
			mSaveGameStateDone    = true;        // Done状態値セット
			mSaveToServersRunning = false;
			didEndEvent(false);
			yield break;
		}

		// The upload reads the player and metadata files as they already are on disk; unlike
		// SetBackupDataForGenerateCode, this path does not save them first.
		try
		{
			using (JALTAROBinaryReader dataReader = new JALTARODataBinaryReader(Constants.PLAYER_FILE))
			{
				using(JALTAROBinaryReader metaReader = new JALTARODataBinaryReader(Constants.METADATA_FILE))
				{
					// ゲームステートセーブ通信を行います.
					if (!SetBackupData(player, dataReader, metaReader, forceSave, (result) =>
						{
							// The caller gets true only for a 0 reply. IsServerSaving turns false
							// only after this callback returns, when DidConnectSetBackupData sets
							// the flag.
							didEndEvent(0 == result);
					}))
					{
						// A failed start has already set mSaveGameStateDone inside SetBackupData.
						didEndEvent(false);
					}
				}
			}
		}
		catch (Exception e)
		{
			JALTAROLog.W("Could not send player data to server.", e);
			mSaveGameStateDone    = true;        // Done状態値セット
			didEndEvent(false);
		}
		// Cleared once the upload has been started or has failed; the reply itself is tracked by
		// mSaveGameStateDone instead.
		mSaveToServersRunning = false;
	}
	
	/// <summary>
	/// サーバーにゲームステートデータをセット.
	/// </summary>
	/// <param name="player">Player.</param>
	/// <param name="dataReader">Data reader.</param>
	/// <param name="metaReader">Meta reader.</param>
	/// <param name="IsForce">If set to <c>true</c> is force.</param>
	/// <param name="didEndEvent">Did end event.</param>
	private bool SetBackupData(Player player, JALTAROBinaryReader dataReader, JALTAROBinaryReader metaReader, bool IsForce, Action<int> didEndEvent)
	{
		// サーバーに送信する拡張キーバリュー
		System.Collections.Generic.Dictionary<string, object> args = null;
		// Adds location fields to the ranking totals that the check request also sends; a null
		// player sends null arguments.
		if(player != null) {
			args = new System.Collections.Generic.Dictionary<string, object>{
				{"tscore", player.GetRankingTotalScore()},
				{"tstar" , player.GetRankingTotalStar ()},
				{"lat"   , player.MPLat},
				{"lng"   , player.MPLng},
				{"mprad" , player.MPRad},
			};
		}
		mSaveGameStateSuccess = false;
		if (Server.SetBackupData(dataReader, metaReader, IsForce, args))	// ゲームステートセーブ
		{
			// Only one reply callback is kept, so starting another upload before the reply arrives
			// replaces it.
			mDidEndSaveGameStateEvent = didEndEvent;
			return true;
		}
		mSaveGameStateDone    = true;	// 画面がロックアウトされるため、Done状態値セット = true;
		return false;
	}
	
	/// <summary>
	/// ゲームステートセーブ通信結果_コールバック.
	/// </summary>
	/// <param name="result">Result.</param>
	private void DidConnectSetBackupData(int result)
	{
		JALTAROLog.D("DidConnectSetBackupData: " + GameMain.Server_Result(result));
		// Success is recorded before the callback and Done after it, so the callback still sees
		// IsServerSaving as true.
		mSaveGameStateSuccess = (0 == result);
		if (null != mDidEndSaveGameStateEvent)
		{
			mDidEndSaveGameStateEvent(result);
			mDidEndSaveGameStateEvent = null;
		}
		mSaveGameStateDone = true;			// ゲームステートセーブ完了.
	}

	// ------------------------------------------------
	// ------------------------------------------------

	/// <summary>
	/// 引継認証した端末のプレイヤーに引継ぐ.
	/// </summary>
	public bool  RunForCurrentTransferData()
	{
		// 引継認証できていない
		if(null == TransferData) 
		{
			// Requires a downloaded TransferData; whether it passed validation is not checked
			// here.
			return false;
		}
		
		GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
		// IsFromOldVersion is read from the TransferPlayerData held by GameMain, whose
		// GetTransferResData must be non-null.
		TransferPlayerData data = game.TransferDataControl;
		Player currPlayer = game.mPlayer;
		// debug props
		JALTAROLog.I(string.Format("[TransferPlayerData] Run:: transferData : guid = {0}, uuid = {1}, supportID = {2}, nickName = {3}, hiveID = {4}, initialHiveId = {5}"
		                , TransferData.GUID, TransferData.UUID, TransferData.SupportID, TransferData.NickName, TransferData.HiveId, TransferData.InitialHiveId));
		JALTAROLog.I(string.Format("[TransferPlayerData] Run:: before playerData : guid = {0}, uuid = {1}, supportID = {2}, nickName = {3}, hiveID = {4}, initialHiveId = {5}"
		                , currPlayer.GUID, currPlayer.UUID, currPlayer.SupportID, currPlayer.NickName, currPlayer.HiveId, currPlayer.InitialHiveId));
		                
		// 引継開始時にセットしたTransferIdと元々保持してたIdを引き継ぐ
		TransferData.UpdateForFinishTransfer(currPlayer.GUID, currPlayer.SupportID, currPlayer.UUID, game.UserProfile.name, game.UserProfile.uid, data.GetTransferResData.IsFromOldVersion);
		
		// 引継ぐ為に事前にデータ変換したセーブデータを適用
		game.mPlayer = TransferData;

		// UpdateForFinishTransfer runs before the swap, so the incoming state carries the current
		// device's GUID, support ID, UUID and profile data before it replaces mPlayer and is
		// saved.
		game.Save();
		
		// セグメント再登録
		game.mUsegManager.UpdateUserSegment();
		
		// クリア
		TransferData = null;
		
		// TransferData is cleared after the swap, so a second call returns false until another
		// download completes.
		return true;
	}
}
