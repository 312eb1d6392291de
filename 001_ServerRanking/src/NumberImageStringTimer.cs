/*
 * Shows a whole number as a row of digit sprites, one sprite per digit position. Init builds the
 * sprites, optionally adds a JellyNum to each, and ends by calling SetNum, so Init must run before
 * any other method. SetNum caps the value, hides leading zeros unless zero padding is on, and sets
 * each digit through its JellyNum or by sprite name from the digit table. It then lays the sprites
 * out right to left around the pivot. SetEnable and GetWidth both rely on the enabled state SetNum
 * leaves behind.
 */
using UnityEngine;


public class NumberImageStringTimer : MonoBehaviour
{

	/// <summary>
	/// Unscaled width of one digit sprite. Each layout step and GetWidth use ImageWidth*mScale.
	/// </summary>
	static float ImageWidth = 30;
	UISprite[] mNum;
	JellyNum[] mJelly;

	/// <summary>
	/// Number of digit sprites. Init also derives mMaxNum from it.
	/// </summary>
	int mKeta;
	bool	mZeroPadding;
	float	mScale;
	UIWidget.Pivot	mPivot;
	int		mMaxNum;
	/// <summary>
	/// Last value passed to SetNum after capping at mMaxNum. SetEnable redraws from it.
	/// </summary>
	public int	CurrentNum;
	

	// タイマー用のテーブル
	string[] numTimerStringTbl = new string[10]{ "323","314","315","316","317","318","319","320","321","322" };

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
			
	}

	public void Init( int keta,int num,int depth,float scale ,UIWidget.Pivot pivot	,bool useJelly, bool zeroPadding=false)
	{
		JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.INGAME );
		mZeroPadding = zeroPadding;
		mKeta = keta;
		mScale = scale;
		mPivot = pivot;
		mNum = new UISprite[keta];
		mJelly = new JellyNum[keta];
		mMaxNum = 1;
		for( int i = 0;i < keta;i++ )
		{
			mNum[i] = Util.CreateSprite("TNum", gameObject, atlas );
			Util.SetSpriteInfo(mNum[i], "323", depth, Vector3.zero, new Vector3(scale,scale,1.0f), false, UIWidget.Pivot.Center );
			if( useJelly )
			{
				mJelly[i] = mNum[i].gameObject.AddComponent<JellyNum>();
				mJelly[i].SetBaseScale( scale );
				mJelly[i].SetNumNameTable( numTimerStringTbl );
			}
			mMaxNum *= 10;
		}
		// For keta 3 the loop reaches 1000, and this leaves 999, the largest value SetNum will
		// show.
		mMaxNum--;

		// Must come last, because SetNum reads mNum, mJelly, mScale and mPivot set above.
		SetNum(num);
	}

	public void SetNum( int num )
	{
		int num2 = num;

		if( num2 > mMaxNum )
			num2 = mMaxNum;
		
		CurrentNum = num2;

		int keta = 0;

		for( int i = 0;i < mKeta;i++ )
		{
			// A digit above the ones place is hidden once the remaining value is 0. So 52 on four
			// digits shows 2 and 5 and hides the top two, while 0 still shows a single 0 because
			// index 0 is always shown.
			if( i != 0 && num2 == 0 && mZeroPadding == false )
			{
				mNum[i].enabled = false;
			}
			else
			{
				mNum[i].enabled = true;
				keta++;
			}
			// Each digit's Jelly receives the digit value when Init ran with useJelly true;
			// otherwise the sprite name is set directly.
			if( mJelly[i] != null )
			{
				mJelly[i].ChangeNum( num2%10,1.5f ,true,true);
			}
			else
			{
				mNum[i].spriteName = numTimerStringTbl[num2%10];
			}
			num2 /= 10;
		}
		float StartPosX;
		float size = ImageWidth*mScale;
		switch( mPivot )
		{
		// With 2 shown digits at scale 1, size is 30 and StartPosX is 2*30/2 - 15 = 15. The ones
		// digit then sits at 15 and the tens at -15, centred on 0. The Right case puts the ones
		// digit's right edge at 0.
		case UIWidget.Pivot.Center:
			StartPosX = keta*size/2f - size/2f;
			break;

		case UIWidget.Pivot.Left:
			StartPosX = keta*size + size/2f;
			break;

		case UIWidget.Pivot.Right:
			StartPosX =  -size/2f;
			break;
		default:
			StartPosX = keta*size/2f - size/2f;
			break;
		}
		// mNum[0] holds the ones digit and is placed first, with each higher digit one step to the
		// left. Hidden digits are positioned too, but keta counts only shown ones, so the pivot
		// applies to the visible digits.
		for( int i = 0;i < mKeta;i++ )
		{
			mNum[i].transform.localPosition = new Vector3(StartPosX, -5 ,0.0f);
			StartPosX -= size;
		}
	}

	public void SetColor( Color col )
	{
		for( int i = 0;i < mKeta;i++ )
		{
			mNum[i].color = col;
		}
	}
	/**
	 * @brief 画像のサイズを取得
	 */
	public float	GetWidth()
	{
		// Counts only enabled sprites, so after SetNum(52) on four digits at scale 1 this returns
		// 60.
		float size = 0;
		for( int i = 0;i < mKeta;i++ )
		{
			if ( mNum[i].enabled == true)
			{
				size += ImageWidth*mScale;
			}
		}
		return size;
	}

	public void	SetPosition( Vector3 a_pos )
	{
		this.transform.localPosition = a_pos;
	}

	//--------------------------------------------------
	//! @brief アニメ再生中か？（UI中はFalseのまま）
	//--------------------------------------------------
	public bool IsNoAnimation()
	{
		// Returns false as soon as any digit's JellyNum reports it is not in its none state.
		if( mJelly.Length > 0 )
		{
			for( int i = 0;i < mKeta;i++ )
			{
				if( mJelly[i].IsInNoneState() == false )
				{
					return false;
				}
			}
			return true;
		}
		return true;
	}


	//---------------------------------------------------------
	//! @brief	OBJECTのenableを切り替える（Jellyも切り替える）
	//---------------------------------------------------------
	public void SetEnable( bool a_flg )
	{
		// For true, visibility is worked out here and SetNum then redraws from CurrentNum with the
		// same leading-zero rule. For false, every sprite is hidden and this component disabled.
		// Each digit's JellyNum is called, so Init needs useJelly true.
		int num2 = CurrentNum;
		int keta = 0;
		for( int i = 0;i < mKeta;i++ )
		{
			if( a_flg == true )
			{
				if( i != 0 && num2 == 0 && mZeroPadding == false )
				{
					mNum[i].enabled = false;
				}
				else
				{
					mNum[i].enabled = true;
					keta++;
				}
				num2 /= 10;
			}
			else
			{
				mNum[i].enabled = false;
			}
			mJelly[i].SetEnable( a_flg );
		}
		if( a_flg == true )
		{
			SetNum( CurrentNum );
		}

		this.enabled = a_flg;
	}
}
