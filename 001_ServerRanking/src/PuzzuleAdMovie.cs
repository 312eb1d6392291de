/*
 * Keeps a per-game flag that decides whether the self-revive ad movie may pop up. The constructor
 * clears the flag. SetLastGameInheritingInfo sets it when the player's OneMoreHeart record says an
 * ad was watched in the last play, and it consumes that marker. SetDisped sets it once the movie
 * has been shown. IsDisp returns the inverse of the flag, so it stays false for the life of this
 * instance.
 */
using UnityEngine;

// ＣＰＦＰ：自己蘇生動画 スクリプト
//------------------------------------------------------------------------------
/** 
@brief	スクリプト
*/
//==============================================================================
public class PuzzuleAdMovie
{
	//------------------------------------------------------------------------------
	//!< メンバ変数 private:
	bool	mNoAdMovieThisGame	= false;			// 自己蘇生については、その日は出ないように

	//------------------------------------------------------------------------------
	// コンストラクタ
	//------------------------------------------------------------------------------
	public	PuzzuleAdMovie()
	{
		mNoAdMovieThisGame	= false;
	}


    //------------------------------------------------------------------------------
    //!< プレイヤーの引継ぎ情報を処理する
    //------------------------------------------------------------------------------
    public void	SetLastGameInheritingInfo()
	{
		if(SingletonMonoBehaviour<GameMain>.Instance.mPlayer.OneMoreHeart.mLastPlayWatch == true)
		{
			// The marker is cleared as it is read, so a later call finds it false and leaves the
			// flag unchanged.
			SingletonMonoBehaviour<GameMain>.Instance.mPlayer.OneMoreHeart.mLastPlayWatch = false;
			// 当日はポップしない
			mNoAdMovieThisGame	= true;
		}

		return;
	}
	/// <summary>
	/// 表示するかしないか
	/// </summary>
	/// <returns></returns>
	public bool	IsDisp()
	{
		return !mNoAdMovieThisGame;
	}
	//------------------------------------------------------------------------------
	//!< 表示済みにセットする
	//------------------------------------------------------------------------------
	public void	SetDisped()
	{
		mNoAdMovieThisGame	= true;
	}
}
