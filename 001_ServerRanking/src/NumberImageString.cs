/*
 * Shows an integer as a row of digit sprites, one child sprite per digit. Init builds the sprites
 * from the atlas of the chosen theme and works out the largest value that fits. SetNum then splits
 * the value into digits from the ones place upward, hides leading zeros unless padding is on, and
 * lays the sprites out right to left according to the pivot. GetWidth gives the total visible
 * width, which SetNum divides by the shown digit count. SetColor and SetNum need Init to have
 * created the sprites first.
 */
using UnityEngine;

/// <summary>
/// 数字を表示(１Sprite)
/// </summary>
public class NumberImageString : MonoBehaviour
{
	[SerializeField] private int     mKeta      = 1;			//桁数
	[SerializeField] private int     mValue     = 0;			//数値
	[SerializeField] private float   mScale     = 1.0f;		//大きさ
	[SerializeField] [Range(0, 2)] private int     mTheme     = 0;			//画像テーマ
	[SerializeField] private int     mDepth     = 0;			//描画順
	[SerializeField] private bool    mZeroPadding = false;	//0埋めするか
	[SerializeField] private bool    mUseJelly  = false;		//もちもち対応をするか
	[SerializeField] private UIWidget.Pivot     mPivot     = UIWidget.Pivot.Center; //描画位置
	[SerializeField] private Color   mColor     = Color.white;  //描画色
	private UISprite[] mNum;									//数字スプライト
	private JellyNum[] mJelly;									//アニメーション用
	private int      mMaxNum;									//最大値

	//テーマごとのアトラス
	static Res.IMAGE[] atlastbl = new Res.IMAGE[]
	{
		Res.IMAGE.HUD,
		Res.IMAGE.HUD,
		Res.IMAGE.MAPHUD,
	};

	void Start()
	{
	}

	void Update()
	{
	}

	//初期化
	public void Init( int keta
	                , int num
	                , int depth
	                , float scale       = 1.0f
	                , UIWidget.Pivot pivot = UIWidget.Pivot.Center
	                , bool useJelly    = false
	                , bool zeroPadding = false
	                , int  theme       = 0 )
	{
		// The theme indexes atlastbl, and the Range attribute keeps the inspector value within
		// 0..2, the three entries of that table.
		JALTAROImage atlas = SDGraphics.LoadImage(atlastbl[theme]);

		//初期パラメータ
		mValue     = num;
		mDepth     = depth;
		mZeroPadding = zeroPadding;
		mTheme     = theme;
		mKeta      = keta;
		mScale     = scale;
		mUseJelly  = useJelly;
		mPivot     = pivot;
		mNum       = new UISprite[keta];
		mJelly     = new JellyNum[keta];

		//最大値
		mMaxNum = 1;

		//最初から生成されているものが残ることがあるので子供に同名のものがいたら消す
		UISprite[] child = gameObject.GetComponentsInChildren<UISprite>();
		// The old "Num" sprites are collected before any new one is created, so the fresh sprites
		// made below are never in this list; Unity's Destroy takes effect at the end of the frame.
		foreach( UISprite sp in child )
		{
			if( sp.name == "Num" )
			{
				Destroy(sp.gameObject);
			}
		}
		
		//桁数分生成
		for( int i = 0; i < keta; i++ )
		{
			mNum[i]		= Util.CreateSprite("Num", gameObject, atlas);
			Util.SetSpriteInfo(mNum[i] ,  "34", depth, Vector3.zero, new Vector3(scale, scale, 1.0f), false, UIWidget.Pivot.Center);
			//アニメーションをつける
			if( useJelly )
			{
				mJelly[i] = mNum[i].gameObject.AddComponent<JellyNum>();
				// With jelly on, the animation component starts at digit 0 with the same base
				// scale, and SetNum later drives it through ChangeNum instead of setting sprite
				// names.
				mJelly[i].SetNum(0);
				mJelly[i].SetBaseScale(scale);
			}
			// After the loop mMaxNum is 10 to the power keta, then one less: keta 3 gives 1000 - 1
			// = 999, the largest value SetNum will draw.
			mMaxNum *= 10;
		}
		mMaxNum--;

		//ナンバーセット
		SetNum(num);
	}

	// Editor:初期化
	public void Init(int num = -1, int _depth = -1)
	{
		// -1 means keep the serialized value, so the inspector fields drive the rebuild; the color
		// is applied afterwards because the main Init never touches sprite colors.
		Init(mKeta, (num == -1)? mValue : num, (_depth == -1)? mDepth : _depth,mScale, mPivot, mUseJelly, mZeroPadding, mTheme);
		SetColor(mColor);
	}

	//テーマごとの数字描画名前取得
	static string[,] numTbl = new string[,]
	{
		{"35","26","27","28","29","30","31","32","33","34"},
		{"251","252","345","253","346","254","255","347","348","349"},
		{"82","83","84","85","86","87","88","89","90","91"},
	};
	private string GetNumSpriteName(int numBuf)
	{
		//1桁ずつ切る
		int kuriage = numBuf % 10;

		// A theme outside the table's rows falls back to row 0; the column is the ones digit of
		// the argument.
		int lenx = numTbl.GetLength(0);
		int idx = mTheme;
		if( idx < 0 || idx >= lenx ) idx = 0;
		return numTbl[idx,kuriage];
	}

	//数字の幅
	private float GetNumImageWidth( UISprite sprite )
	{
		// Per-digit width in unscaled units is chosen only by theme, and the sprite argument is
		// not consulted; any other theme uses 34.
		switch( mTheme )
		{
		default:
		case 0: return 34;
		case 1: return 92;
		case 2: return 34;
		}
	}

	/// セット
	public void SetNum( int num )
	{
		mValue = num;

		int numBuf = num;

		//最大値を越えているなら
		if( numBuf > mMaxNum )
		{
			numBuf = mMaxNum;
		}

		int count = 0;
		//数字
		for( int i = 0; i < mKeta; i++ )
		{
			//0だった場合は省略
			if ((i != 0) && (numBuf == 0) && (!mZeroPadding))
			{
				mNum[i].enabled = false;
			}
			else
			{
				mNum[i].enabled = true;
				count++;
			}

			if( mUseJelly )
			{
				mJelly[i].ChangeNum(numBuf % 10);
			}
			else
			{
				// Hidden digits still get a sprite name, digit 0 once the remaining value is used
				// up.
				Util.SetSpriteImageName(mNum[i], GetNumSpriteName(numBuf % 10), new Vector3(mScale, mScale, 1.0f), false);
			}

			//１桁ずらす
			numBuf /= 10;
		}

		//描画位置計算
		//数字横幅(中央揃えでも左揃えでも関係ないように一度計算)
		float posx;
		// With theme 0 and scale 1, two shown digits give width 68 and numw 34.
		float numw = (GetWidth() / count);	
		switch( mPivot )
		{
		case UIWidget.Pivot.Center:
			// Centre trace for count 2, numw 34: posx = 34 - 17 = 17, so the ones digit sits at 17
			// and the tens at -17, symmetric about the origin.
			posx = count * numw / 2 - numw / 2;
		break;

		//左揃え
		case UIWidget.Pivot.Left:
			// For count 2 and numw 34 this starts the ones digit at 68 + 17 = 85.
			posx = count * numw + numw / 2;
		break;

		//右揃え
		case UIWidget.Pivot.Right:
			// The ones digit is centred half a width left of the origin, so the last digit's right
			// edge lands at x 0.
			posx = - numw / 2;
		break;
	
		default:
			posx = count * numw / 2 - numw / 2;
		break;
		}

		//位置セット
		for( int i = 0; i < mKeta; i++ )
		{
			// Index 0 (ones) is placed first and each higher digit one width further left; hidden
			// digits receive positions too.
			mNum[i].transform.localPosition = new Vector3(posx, 0, 0);
			posx -= numw;
		}
	}

	//色セット
	public void SetColor( Color col )
	{
		mColor = col;
		for( int i = 0; i < mKeta; i++ )
		{
			mNum[i].color = col;
		}
	}

	/// 数字グラフィックサイズ取得
	public float GetWidth()
	{
		float width = 0;
		for( int i = 0; i < mKeta; i++ )
		{
			if( mNum[i].enabled == true )
			{
				// Only enabled digits add width, so the result follows the digit count that SetNum
				// has just shown.
				width += GetNumImageWidth(mNum[i]) * mScale;
			}
		}

		return width;
	}
}
