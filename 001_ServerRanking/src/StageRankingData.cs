/*
 * Represents one entry of a per-stage ranking: player identifiers, versions, score, clear time,
 * display name, save timestamp and rank position. An entry can be shallow-cloned, copied property
 * by property onto another instance, printed through reflection, and sorted so that higher scores
 * come first.
 */
using System;
using System.Text;
using System.Reflection;

/// <summary>
/// ステージ単位ランキングデータ
/// </summary>
[Serializable]
public class StageRankingData : ListItem, System.ICloneable, IComparable
{
	//---------------------------------------------------
	// クローンする

	object ICloneable.Clone()
	{
		return Clone();
	}

	public StageRankingData Clone()
	{
		return MemberwiseClone() as StageRankingData;
	}
	
	//---------------------------------------------------
	// デバッグ用

	public override String ToString()
	{
		StringBuilder sb = new StringBuilder();

		Type t = GetType();
		// Walks every public property, so the computed UpdateTime appears in the output along with
		// the stored fields.
		foreach(PropertyInfo p in t.GetProperties())
		{
			if (sb.Length > 0)
			{
				sb.Append(',');
			}

			sb.Append(p.Name);
			sb.Append('=');
			sb.Append(p.GetValue(this, null));
		}

		return String.Format("[StageRankingData: {0}]", sb.ToString() );
	}

	//---------------------------------------------------
	// 他のインスタンスにデータをコピー
	public void CopyTo(StageRankingData _obj)
	{
		if( _obj == null )
		{
			return;
		}

		Type ts = typeof(StageRankingData);
		Type td = GetType();
		foreach( PropertyInfo ps in td.GetProperties() )
		{
			PropertyInfo pt = ts.GetProperty( ps.Name );
			if ( pt == null )
				continue;
	
			pt.SetValue( _obj, ps.GetValue(this, null), null );
		}
	}

	//---------------------------------------------------
	// ソートの際の比較メソッド
	int IComparable.CompareTo(System.Object _obj)
	{
		return CompareTo(_obj as StageRankingData);
	}
	/// <summary>
	/// Subtracts this score from the other's, so a higher clrscore sorts earlier. Example: this 500
	/// against 800 gives 300, which places this after the other. A null or non-StageRankingData
	/// argument returns -1, which places this first.
	/// </summary>
	public int CompareTo(StageRankingData _obj)
	{
		if(_obj == null)
		{
			return -1;
		}

		return _obj.clrscore - clrscore;
	}

	/// <summary>
	/// Converts the Unix timestamp in time on every read. The property has no setter.
	/// </summary>
	public DateTime UpdateTime { get { return DateTimeUtil.UnixTimeStampToDateTime(time); } }
	
	public String	uuid			{ get; set; }		// uuid
	public String	hiveid			{ get; set; }		// hiveid
	public Int32	appver			{ get; set; }		// アプリバージョン番号
	public Int32	datver			{ get; set; }		// データバージョン番号
	public Int32	clrscore		{ get; set; }		// ハイスコア
	public Int32	clrtime			{ get; set; }		// クリアタイム
	public String	dispname		{ get; set; }		// 表示用のニックネーム
	public Int32	time			{ get; set; }		// データ保存日時
	public Int32	pos				{ get; set; }		// 順位
}
