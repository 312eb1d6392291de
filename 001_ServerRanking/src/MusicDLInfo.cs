/*
 * Holds one entry of the download list: file name, serial number, size, checksum, timeout,
 * compression and need flags, and the download progress state. An entry can be copied with the
 * copy constructor or SetData, compared with another by size, serial and checksum, and turned into
 * a download URL.
 */
using System;
using System.Text;

/**
 * @brief サーバに配置してある DL サイズ、チェックサムを持つリスト情報の 1 要素分
 */
public class MusicDLInfo
{
	// DL 中のデータ状態
	public enum STATS
	{
		/// <summary>
		/// Bit flags: ALL_COMP is DL|UNZIP, which is 3, so a finished entry has both bits set;
		/// ERROR and DL_WAIT use bits of their own.
		/// </summary>
		NON = 0,
		DL = ( 1 << 0 ),
		UNZIP = ( 1 << 1 ),
		DL_WAIT = ( 1 << 12 ),
		ALL_COMP = DL|UNZIP,
		ERROR = ( 1 << 8 ),
	};
	
	
	/**
	 * コンストラクタ
	 */
	public MusicDLInfo()
	{
		Name = string.Empty;
		SerialNo = 0;
		DataSize = 0;
		// Timeout starts at int.MaxValue rather than 0.
		Timeout = int.MaxValue;
		CheckSum = string.Empty;
		CompressFlag = 0;
		NeedDL = 0;
		DLDataStats = STATS.NON;
	}
	
	/**
	 * データコピー
	 */
	public MusicDLInfo( MusicDLInfo a_data )
	{
		SetData( a_data );
	}
	
	/***********************************************************************************************
	 * プロパティ
	 ***********************************************************************************************/
	/** 名前 */
	public string Name { get; set; }
	/** 連番 */
	public int SerialNo { get; set; }
	/** データサイズ */
	public int DataSize { get; set; }
	/** タイムアウト */
	public int Timeout { get; set; }
	/** チェックサム */
	public string CheckSum { get; set; }
	
	/** 圧縮フラグ */
	[MiniJSONAlias("Z")]
	public int CompressFlag { get; set; }
	/** DL かどうかの必要フラグ */
	[MiniJSONAlias("DL")]
	public int NeedDL { get; set; }
	
	// 各フィールド値のセットを行う
	public void SetData( MusicDLInfo a_data )
	{
		Name = a_data.Name;
		SerialNo = a_data.SerialNo;
		DataSize = a_data.DataSize;
		Timeout = a_data.Timeout;
		CheckSum = a_data.CheckSum;
		CompressFlag = a_data.CompressFlag;
		DLDataStats = a_data.DLDataStats;
		updateRequest = a_data.updateRequest;
		needUpdate = a_data.updateRequest;
		NeedDL = a_data.NeedDL;
		SetData();
	}
	
	// inner use ※MiniJSON が default constractor しか持たせてくれないのでのお
	public void SetData()
	{
	}

	// データの比較を行う
	public bool CompareData( MusicDLInfo a_data )
	{
		// Name, Timeout, CompressFlag, NeedDL and the state are not compared. Checksums match
		// ignoring letter case, so abc and ABC count as equal.
		if( DataSize != a_data.DataSize )
			return false;
		
		if( SerialNo != a_data.SerialNo )
			return false;
		
		if( string.Compare( CheckSum, a_data.CheckSum, StringComparison.OrdinalIgnoreCase ) != 0 )
			return false;
		
		return true;
	}
	
	// データ内の名前比較を行う
	public bool HasFilename(string a_name)
	{
		bool ret = false;
		
		if(Name == a_name)
			ret = true;
		
		return ret;
	}
	
	/**
	 * 引数で渡されたベース URL にダウンロード情報に沿った URL を返す.
	 * @return ファイル DL を行う URL
	 * @param _baseURL ベースとなる URL
	 */
	public string GetURL( string _baseURL )
	{
		// The parts are joined with nothing inserted between the base URL and the version, so any
		// slash there has to come from _baseURL.
		StringBuilder sb = new StringBuilder();
		sb.Append( _baseURL );
		sb.Append( Def.ResourceDLSrvURLVersion );
		sb.Append( "/DL/" );
		sb.Append( this.Name );
	
		return sb.ToString();
	}
	
	/**
	 * 自身が保持している情報を出力する.
	 */
	public void Dump()
	{
		string	s = string.Empty;
		s = string.Format("Name:{0}\nSerialNo:{1}\nDataSize:{2}\nCheckSum:{3}"
			,Name
			,SerialNo
			,DataSize
			,CheckSum
		);

		JALTAROLog.D( s );
	}
	
	/***********************************************************************************************
	 * メンバ変数
	 ***********************************************************************************************/
	/** DL のステータス */
	public STATS DLDataStats;
	
	public bool updateRequest = false;
	
	public bool needUpdate = false;
}
