/*
 * Describes one music download failure: an error code, the place where it happened, and a title
 * and message for display. Codes sit in blocks of a thousand per category, and SetMessage and
 * GetAfterAction both decide by the block a code falls in. SetMessage fills any empty title or
 * message from localized text carrying a place-and-code number. GetAfterAction maps the code to
 * retry, return or quit. CopyTo copies public members onto another instance by reflection.
 */
using System;
using System.Reflection;

/**
 * @brief 楽曲ダウンロード用のエラー情報
 */
public class MusicDLErrorInfo
{
	public enum PLACE
	{
		GAMESTATELOADING = 0,
		MUSICDLMANAGER_MAIN = 100,
		MUSICDLMANAGER_THREADMAIN,
		MUSICDLMANAGER_ONRESPONSECALLBACK,
		MUSICDLMANAGER_ONREADCALLBACK,
		MUSICDLMANAGER_ONTIMEOUTCALLBACK,
		MUSICDLMANAGER_ONGETRESOURCEDOWNLOAD,
		MUSICDLMANAGER_ONRESOURCECALLBACK,
		MUSICDLMANAGER_UNZIPASSETS,
		MUSICDLMANAGER_VALIDATECONTENTS,
	};

    // データ通信エラーコード
    public enum ERROR_CODE
    {
		NO_ERROR = 0,
		/// <summary>
		/// Each category owns a block of a thousand whose *_ERROR_MAX value marks its end. Members
		/// without a value take the next number, so CONNECTION_TIMEOUT is 1001 and NO_DLLIST is
		/// 6001.
		/// </summary>
		CONNECTION = 1000,
		CONNECTION_TIMEOUT,
		CONNECTION_TIMEOUT_FATAL,
		CONNECTION_CANCELED,
		CONNECTION_TIMEOUT_BACK,
		CONNECTION_ERROR_MAX = 1999,
		SERVER_ACCESS = 2000,
		SERVER_ACCESS_ERROR_MAX = 2999,
		MEMORY_ACCESS = 3000,
		MEMORY_ACCESS_ERROR_MAX = 3999,
		OUT_OF_MEMORY = 4000,
		OUT_OF_MEMORY_ERROR_MAX = 4999,
		ASSET_LOAD = 5000,
		ASSET_LOAD_ERROR_MAX = 5999,
		OTHER = 6000,
		NO_DLLIST,
		NO_DLMANAGER,
		OTHER_ERROR_MAX = 6999,
		UNZIP_FAILED = 7000,
		ZIP_ERROR_MAX = 7999,
		VALID_UNKNOWN = 8000,
		VALID_NOTFOUND,
		VALID_SIZE_MISMATCH,
		VALID_CHECKSUM_ERROR,
		VALID_EXTRACTERROR,
		VALID_NOSIGNATURE,
		VALID_ERROR_MAX = 8999,
		MAX_ERROR_CODE = 9000,
	};
	
	// エラー発生後のアクション
	public enum AFTER_ACTION
	{
		RETRY = 0,			// リトライ可能
		STOP_RETURN,		// 戻る手続きをする
		APPLICATION_QUIT,	// アプリケーションを終了させる
	};

	public MusicDLErrorInfo( MusicDLInfo a_data, ERROR_CODE a_code, PLACE _place, string a_title, string a_message )
	{
		// ErrorCode is set before SetMessage because the default texts are chosen by code. Name
		// and SerialNo come from the download entry only when one is given; otherwise they stay
		// null and 0.
		ErrorCode = a_code;
		SetMessage( _place, a_title, a_message );
		if( a_data != null )
		{
			Name = a_data.Name;
			SerialNo = a_data.SerialNo;
		}
	}

	public MusicDLErrorInfo( MusicDLInfo a_data, ERROR_CODE a_code, PLACE a_place, string a_title, System.Exception a_e ) 
		: this( a_data, a_code, a_place, string.Empty, string.Empty )
	{
		// The chained constructor has already filled the default texts. This second SetMessage
		// replaces them with a_title and, only when GameMain.USE_RESOURCEDL_ERROR_DETAIL is set,
		// the exception message, and it refills the defaults wherever those come out empty.
		SetMessage( a_place, a_title, GameMain.USE_RESOURCEDL_ERROR_DETAIL ? a_e.Message : string.Empty );
	}
	
	public string GetMessage()
	{
		return ErrorMessage;
	}
	
	/**
 	 * エラーコードがアセットを吐かせるもの化を返す
	 */
	public bool IsAssetLoadError()
	{
		bool ret = false;
		
		// Inclusive range, 5000 to 5999.
		if( ERROR_CODE.ASSET_LOAD <= ErrorCode && ErrorCode <= ERROR_CODE.ASSET_LOAD_ERROR_MAX ) 
			ret = true;
		
		return ret;
	}
	
	/**
	 * エラーコード種別から取るべきアクションを取得する
	 */
	public AFTER_ACTION GetAfterAction()
	{
		// RETRY stays the result for NO_ERROR, the other connection codes, server access, asset
		// load, and codes from 9000 up.
		AFTER_ACTION ret = AFTER_ACTION.RETRY;
		
		// 通信タイムアウトは即終了する
		if( ErrorCode == ERROR_CODE.CONNECTION_TIMEOUT_FATAL )
			ret = AFTER_ACTION.APPLICATION_QUIT;
		// DL を戻れる状態なら「戻る」を選ぶ
		else if( ErrorCode == ERROR_CODE.CONNECTION_TIMEOUT_BACK )
			ret = AFTER_ACTION.STOP_RETURN;
		// メモリ状態に関わるものはリトライして動くものじゃないので戻してあげる
		else if( ERROR_CODE.MEMORY_ACCESS <= ErrorCode && ErrorCode < ERROR_CODE.OUT_OF_MEMORY )
			ret = AFTER_ACTION.STOP_RETURN;
		else if( ERROR_CODE.OUT_OF_MEMORY <= ErrorCode && ErrorCode < ERROR_CODE.ASSET_LOAD )
			ret = AFTER_ACTION.STOP_RETURN;
		// その他、解凍、検証に関わるエラーは「戻る」に戻す
		else if( ERROR_CODE.OTHER <= ErrorCode && ErrorCode < ERROR_CODE.MAX_ERROR_CODE )
			ret = AFTER_ACTION.STOP_RETURN;
		
		return ret;
	}
	
	/**
	 * エラー メッセージを作成する.
	 */
	public void SetMessage(PLACE a_place, string a_title, string a_message)
	{
		ErrorTitle = a_title;
		ErrorMessage = a_message;

		// The place number is padded to three digits and the code appended as text, so place 107
		// with code 7000 shows as 1077000, and GAMESTATELOADING with CONNECTION shows as 0001000.
		string sPlace = ((int)a_place).ToString("D3");

        if ((ERROR_CODE.CONNECTION <= ErrorCode && ErrorCode < ERROR_CODE.SERVER_ACCESS))
        {
			// Defaults replace only empty strings, so a null title or message stays null. A code
			// outside 1000 to 8999 gets no default at all.
			if( ErrorTitle == string.Empty )
				ErrorTitle = Localization.Get("ResourceDL_ErrorConnect_Title");
            if (ErrorMessage == string.Empty)
                ErrorMessage = string.Format(Localization.Get("ResourceDL_ErrorConnect"), sPlace+(int)ErrorCode);
        }
        else if ((ERROR_CODE.SERVER_ACCESS <= ErrorCode && ErrorCode < ERROR_CODE.MEMORY_ACCESS))
        {
			if( ErrorTitle == string.Empty )
				ErrorTitle = Localization.Get("ResourceDL_ErrorServerAccess_Title");
            if (ErrorMessage == string.Empty)
                ErrorMessage = string.Format(Localization.Get("ResourceDL_ErrorServerAccess"), sPlace+(int)ErrorCode);
        }
		else if( ( ERROR_CODE.MEMORY_ACCESS <= ErrorCode && ErrorCode < ERROR_CODE.OUT_OF_MEMORY ) )
		{
			if( ErrorTitle == string.Empty )
				ErrorTitle = Localization.Get("ResourceDL_ErrorMemoryAccess_Title");
			if( ErrorMessage == string.Empty )
				ErrorMessage = string.Format( Localization.Get("ResourceDL_ErrorMemoryAccess"), sPlace+(int)ErrorCode );
		}
		else if( ( ERROR_CODE.OUT_OF_MEMORY <= ErrorCode && ErrorCode < ERROR_CODE.ASSET_LOAD ) )
		{
			if( ErrorTitle == string.Empty )
				ErrorTitle = Localization.Get("ResourceDL_ErrorOutOfMemory_Title");
			if( ErrorMessage == string.Empty )
				ErrorMessage = string.Format( Localization.Get("ResourceDL_ErrorOutOfMemory"), sPlace+(int)ErrorCode );
		}
		else if((ERROR_CODE.ASSET_LOAD <= ErrorCode && ErrorCode < ERROR_CODE.OTHER))
        {
			if( ErrorTitle == string.Empty )
				ErrorTitle = Localization.Get("ResourceDL_ErrorDataLoad_Title");
            if (ErrorMessage == string.Empty)
                ErrorMessage = string.Format(Localization.Get("ResourceDL_ErrorDataLoad"), sPlace+(int)ErrorCode);
        }
        else if (ERROR_CODE.OTHER <= ErrorCode && ErrorCode < ERROR_CODE.MAX_ERROR_CODE)
        {
			if( ErrorTitle == string.Empty )
				ErrorTitle = Localization.Get("ResourceDL_ErrorOther_Title");
            if (ErrorMessage == string.Empty)
                ErrorMessage = string.Format(Localization.Get("ResourceDL_ErrorOther"), sPlace+(int)ErrorCode);
        }
	}
	
	/**
	 * 所有しているプロパティの値を指定されたオブジェクトの値にコピーする.
	 * @param 設定先のオブジェクト.
	 * @warning リフレクションを使用しているので低速
	 */
	public void CopyTo( MusicDLErrorInfo _obj )
	{
		if( _obj == null )
			return;
		
		// Copies public properties and public fields.
		Type objType = typeof(MusicDLErrorInfo);
		Type dataType = this.GetType();
		
		PropertyInfo[] dataInfos = dataType.GetProperties();
		foreach( PropertyInfo info in dataInfos )
		{
			// コピー先に指定のプロパティが無い場合は処理しない
			PropertyInfo findInfo = objType.GetProperty( info.Name );
			if( findInfo == null )
				continue;
				
			findInfo.SetValue( _obj, info.GetValue( this, null ), null );
		}
		
		FieldInfo[] fieldInfos = dataType.GetFields();
		foreach( FieldInfo info in fieldInfos )
		{
			// コピー先に指定のフィールドが無い場合は処理しない
			FieldInfo findField = objType.GetField( info.Name );
			if( findField == null )
				continue;
				
			findField.SetValue( _obj, info.GetValue( this ) );
		}
	}
	
	/***********************************************************************************************
	 * メンバ変数
	 ***********************************************************************************************/
	public ERROR_CODE ErrorCode;
	public Res.IMAGE ImageIndex;
	public Res.ANIMATION_INDEX AnimationIndex;
	public string Name;
	public int SerialNo;

	public string ErrorTitle;
	
	/** エラーメッセージ */
	public string ErrorMessage;
}
