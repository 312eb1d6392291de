/*
 * Shows an integer as a row of digit sprites, one per digit place, optionally animated through
 * MPJellyNum components. Init creates the sprites and sets the cap. SetNum then writes digits from
 * the least significant place upward and lays out the visible ones according to the pivot.
 */
using UnityEngine;

public class MPWPTNumberImageString : MonoBehaviour
{
	private UISprite[] mNum;
	private MPJellyNum[] mJelly;
	private int mKeta;
	private bool mZeroPadding;
	private float mScale;
	private bool mUseJelly;
	private UIWidget.Pivot mPivot;
	private int mMaxNum;
	private int mTheme;
	/// <summary>
	/// Digit sprite names by theme row and digit column; only one row exists, so GetNumSpriteName
	/// falls back to row 0 for any other theme.
	/// </summary>
	private static readonly string[,] numTbl = new string[,]
	{
		{
			"83",
			"84",
			"85",
			"86",
			"87",
			"88",
			"89",
			"90",
			"91",
			"92"
		}
	};
	private void Start()
	{
	}
	private void Update()
	{
	}
	public void Init(JALTAROImage _atlas, int keta, int num, int depth, float scale, UIWidget.Pivot pivot, bool useJelly, bool zeroPadding = false, int theme = 0)
	{
		JALTAROImage atlas = _atlas;
		this.mZeroPadding = zeroPadding;
		this.mTheme = theme;
		this.mKeta = keta;
		this.mScale = scale;
		this.mUseJelly = useJelly;
		this.mPivot = pivot;
		this.mNum = new UISprite[keta];
		this.mJelly = new MPJellyNum[keta];
		// Ends as 10^keta - 1: three places give a cap of 999.
		this.mMaxNum = 1;
		for (int i = 0; i < keta; i++)
		{
			this.mNum[i] = Util.CreateSprite("Num", base.gameObject, atlas);
			Util.SetSpriteInfo(this.mNum[i], "92", depth, Vector3.zero, new Vector3(scale, scale, 1f), false, UIWidget.Pivot.Center);
			if (useJelly)
			{
				this.mJelly[i] = this.mNum[i].gameObject.AddComponent<MPJellyNum>();
				this.mJelly[i].SetNum(0);
				this.mJelly[i].SetBaseScale(scale);
			}
			this.mMaxNum *= 10;
		}
		this.mMaxNum--;
		this.SetNum(num);
	}
	private string GetNumSpriteName(int numBuf)
	{
		int digit = numBuf % 10;
		int themeCount = MPWPTNumberImageString.numTbl.GetLength(0);
		int theme = this.mTheme;
		if (theme < 0 || theme >= themeCount)
		{
			theme = 0;
		}
		return MPWPTNumberImageString.numTbl[theme, digit];
	}
	private float GetNumImageWidth(UISprite sprite)
	{
		int theme = this.mTheme;
		if (theme == 1)
		{
			return 92f;
		}
		return 39f;
	}
	public void SetNum(int num)
	{
		int value = num;
		// Values above the cap are clamped: 1234 with three places shows 999.
		if (value > this.mMaxNum)
		{
			value = this.mMaxNum;
		}
		int digitCount = 0;
		for (int i = 0; i < this.mKeta; i++)
		{
			// Place 0 always shows. Higher places hide once the remaining value is 0, unless zero
			// padding is on: 42 with four places shows two sprites.
			if (i != 0 && value == 0 && !this.mZeroPadding)
			{
				this.mNum[i].enabled = false;
			}
			else
			{
				this.mNum[i].enabled = true;
				digitCount++;
			}
			if (this.mUseJelly)
			{
				this.mJelly[i].ChangeNum(value % 10);
			}
			else
			{
				Util.SetSpriteImageName(this.mNum[i], this.GetNumSpriteName(value % 10), new Vector3(this.mScale, this.mScale, 1f), false);
			}
			value /= 10;
		}
		float posX;
		// Place 0 is always visible, so digitCount is at least 1 here.
		float digitWidth = this.GetWidth() / (float)digitCount;
		switch (this.mPivot)
		{
		case UIWidget.Pivot.Center:
			posX = (float)digitCount * digitWidth / 2f - digitWidth / 2f;
			break;
		case UIWidget.Pivot.Left:
			posX = (float)digitCount * digitWidth + digitWidth / 2f;
			break;
		case UIWidget.Pivot.Right:
			posX = -digitWidth / 2f;
			break;
		default:
			posX = (float)digitCount * digitWidth / 2f - digitWidth / 2f;
			break;
		}
		// Place 0 goes at the starting X and each higher place one digit width further left. With
		// a centre pivot, two digits and width 39, the places sit at 19.5 and -19.5.
		for (int j = 0; j < this.mKeta; j++)
		{
			this.mNum[j].transform.localPosition = new Vector3(posX, 0f, 0f);
			posX -= digitWidth;
		}
	}
	public void SetColor(Color col)
	{
		for (int i = 0; i < this.mKeta; i++)
		{
			this.mNum[i].color = col;
		}
	}
	/// <summary>
	/// Only enabled sprites count, at 39 each (92 for theme 1) times the scale.
	/// </summary>
	public float GetWidth()
	{
		float width = 0f;
		for (int i = 0; i < this.mKeta; i++)
		{
			if (this.mNum[i].enabled)
			{
				width += this.GetNumImageWidth(this.mNum[i]) * this.mScale;
			}
		}
		return width;
	}
}
