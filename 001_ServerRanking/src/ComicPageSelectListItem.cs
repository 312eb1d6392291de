/// <summary>
/// ComicPageSelectListItemクラス
/// </summary>
public class ComicPageSelectListItem : ListItem
{
	#region statusEnum

	public enum Status
	{
		Lock,
		Active,
	}

	#endregion

	#region Field

	public int pageNum;
	public int komaNum;
	public int komaNumFull;
	public bool newflag;
	public bool selectflag;
	public Status status;

	#endregion

	#region MemberMethod

	/// <summary>
	/// Defaults to a locked page 1 with komaNum 0 of komaNumFull 1; newflag and selectflag keep the
	/// default false.
	/// </summary>
	public ComicPageSelectListItem()
	{
		pageNum = 1;
		komaNum = 0;
		komaNumFull = 1;
		status = Status.Lock;
	}

	/// <summary>
	/// Copies each argument, in order: page, komaNum, komaNumFull, status, then the two flags.
	/// </summary>
	public ComicPageSelectListItem( int _pnum , int _knum , int _knumfull , Status _st , bool _newflag , bool _selectflag )
	{
		pageNum = _pnum;
		komaNum = _knum;
		komaNumFull = _knumfull;
		status = _st;
		newflag = _newflag;
		selectflag = _selectflag;
	}

	#endregion
}
