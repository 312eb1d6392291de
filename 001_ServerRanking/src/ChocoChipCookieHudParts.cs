/*
 * HUD counter panel. Init parks it at the out position and builds its frame and number. SetState
 * sets the target and slides the panel to the base position the first time collect is true, and
 * Update counts the shown number toward the target.
 */
using UnityEngine;

public class ChocoChipCookieHudParts : MonoBehaviour {
	//ナンバー
	private NumberImageString mNum;
	private int mNumBuf;
	private int mTargetNum;
	//停止位置
	private Vector3 mBasePos;
	private Vector3 mOutPos;
	private const float outDistance = 160f;
	//表示待ち
	private bool bBeApperring = false;
	private const float cWaiteTimeMax = 5.0f;
	//対象の物がコレクトされているか
	private bool collectCookie = false;

	/// <summary>
	/// 初期化.
	/// </summary>
	void Start () {

	}
	public void Init( Vector3 basePos , Vector3 outPos , int baseDepth ){
		mBasePos = basePos;
		mOutPos = outPos;

		transform.localPosition = mOutPos;

		JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.PUZZLEHUD );

		UISprite frame = Util.CreateSprite( "Board" , gameObject , atlas );
		Util.SetSpriteInfo( frame , "4" , baseDepth+3 ,  Vector3.zero , new Vector3(0.9f,0.9f,1) ,  false , UIWidget.Pivot.Center );

		mNum = Util.CreateGameObject("ChocoTipNum", gameObject ).AddComponent<NumberImageString>();
		mNum.Init( 3  , 0 ,  baseDepth+4 , 0.7f , UIWidget.Pivot.Center , true , false , 0 );
		mNum.SetColor(Def.DEFAULT_MESSAGE_COLOR);
		mNum.transform.localPosition = new Vector3( 23, 0 , 0 );
	}

	/// <summary>
	/// 数字の滑らかなインクリメント処理.
	/// </summary>
	void Update () {
		// Counts up one per frame, so 5 to 8 takes three frames. A lower target is reached at
		// once: 9 toward 3 steps to 10, which clamps to 3.
		if( mNumBuf != mTargetNum )
		{
			mNumBuf++;
			if( mNumBuf > mTargetNum ){
				mNumBuf = mTargetNum;
			}
			mNum.SetNum( mNumBuf );
		}
	}

	/// <summary>
	/// 数値セット.
	/// </summary>
	/// <param name="num">Number.</param>
	public void SetState( int num , bool collect ){
		mTargetNum = num;
		collectCookie = collect;

		// bBeApperring latches, so the slide-in runs once; later calls only change the target.
		if (!bBeApperring) {
			if (collectCookie) {
				TweenUtil.MoveTo (gameObject, mBasePos, iTween.EaseType.easeOutBack, iTween.LoopType.none, 0.5f);
				bBeApperring = true;
			}
		}
	}

	/// <summary>
	/// ワールド座標で表示停止位置を返す.
	/// </summary>
	/// <returns>The world base position.</returns>
	public Vector3 GetWorldBasePos(){
		// Converts the parent-local base position to world space, or returns zero without a
		// parent.
		if( transform.parent != null )
		{
			return transform.parent.TransformPoint( mBasePos );
		}
		return Vector3.zero;
	}
}
