/// <summary>
/// A do-nothing offer wall: Init only clears the open flag, OpenOffer always reports failure, and
/// close and pause handling have no effect, so IsOfferWallOpend always stays false.
/// </summary>
public class JALTAROOfferWallNone
{
	public JALTAROOfferWallNone()
	{
	}
	
	//============================================================
	// Toolkit
	//============================================================
	
	public void HandleApplicationPause( bool pauseStatus )
	{
	}
	
	
	public bool IsOfferWallOpend{
		private set;
		get;
	}
	
	//============================================================
	// Offer Wall
	//============================================================
	
	public bool Init()
	{
		IsOfferWallOpend = false;
		return true;
	}
	
	public bool OpenOffer()
	{
		return false;
	}
	
	public void CloseOffer()
	{
		OnOfferWallClosed("close");
	}
	
	// オファーウォールの終了
	public void OnOfferWallClosed( string result )
	{
	}
	
	//============================================================
}
