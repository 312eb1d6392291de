/*
 * Shows a number with a colored bounce animation and then removes it. Init picks the color by tile
 * kind and either builds the sprites at once or waits out the given delay. Update then drives
 * mBoundState through its stages: 0 bounces until the bounce dies down, 4096 waits for mTime to
 * run out (it is set to 0, so this lasts one frame), and 8192 fades every sprite over half a
 * second and destroys the object.
 */
using System;
using UnityEngine;

public class GetMoveNumEffect : MonoBehaviour
{
	private UISprite mSprite;

	private UISprite mPlusSprite;

	private UISprite mNum1Sprite;

	private UISprite mNum10Sprite;

	private Color mColor;

	private float mTime;

	private float mScale;

	private float mDelayTime;

	private Vector3 mPos;

	private Vector3 mBoundBasePos;

	private float mBoundFallSpeed;

	private int mBoundState;

	private int mMove;

	private JALTAROImage atlas;

	public GetMoveNumEffect()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
		// While the delay runs nothing is shown. When it expires, the sprites are built and the
		// bounce starts from mPos.
		if(this.mDelayTime > 0f) {
			this.mDelayTime -= Time.deltaTime;

			if (this.mDelayTime <= 0f)
			{
				this.CreateImage();
				this.mBoundBasePos = this.mPos;
				this.mBoundFallSpeed = 750f;
				this.mBoundState = 0;
			}
			else
			{
				return;
			}
		}

		switch(this.mBoundState) {
		case 0:
			{
				base.gameObject.transform.localScale = new Vector3(this.mScale, this.mScale, 1f);
				// Speed starts at 750 upward and loses 3000 per second, so the first rise lasts
				// 0.25 s. On each landing the speed is reversed at 3/4: 750, 562.5, 421.9 and so
				// on. The bounce stops once that speed is 50 or less, after about ten landings.
				this.mBoundFallSpeed -= 3000f * Time.deltaTime;
				this.mPos.y += Time.deltaTime * this.mBoundFallSpeed;

				if (this.mPos.y < this.mBoundBasePos.y)
				{
					this.mPos.y = this.mBoundBasePos.y;
					this.mBoundFallSpeed = -this.mBoundFallSpeed * 3f / 4f;

					if (Mathf.Abs(this.mBoundFallSpeed) <= 50f)
					{
						this.mBoundState = 4096;
						this.mTime = 0f;
					}
				}

				base.gameObject.transform.localPosition = this.mPos;
				break;
			}

		case 4096:
			{
				this.mTime -= Time.deltaTime;

				if (this.mTime <= 0f)
				{
					this.mBoundState = 8192;
					this.mTime = 0.5f;
				}
				break;
			}

		case 8192:
			{
				this.mTime -= Time.deltaTime;

				// Alpha falls from 1 to 0 as mTime runs from 0.5 down to 0.
				this.mSprite.color = new Color(this.mColor.r, this.mColor.g, this.mColor.b, this.mTime / 0.5f);
				this.mPlusSprite.color = new Color(this.mColor.r, this.mColor.g, this.mColor.b, this.mTime / 0.5f);
				this.mNum1Sprite.color = new Color(this.mColor.r, this.mColor.g, this.mColor.b, this.mTime / 0.5f);

				if (this.mNum10Sprite != null)
				{
					this.mNum10Sprite.color = new Color(this.mColor.r, this.mColor.g, this.mColor.b, this.mTime / 0.5f);
				}

				if(this.mTime <= 0f) {
					UnityEngine.Object.Destroy(base.gameObject);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Must be called before Update runs, since the color, delay and base position all come from
	/// here.
	/// </summary>
	public void Init(int move, Def.TILE_KIND kind, float delay)
	{
		this.atlas = SDGraphics.LoadImage(Res.IMAGE.INGAME);

		// Tile kinds beyond the table fall back to white.
		if ((int)kind >= ColorTbl.Length)
		{
			this.mColor = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			this.mColor = ColorTbl[(int)kind];
		}

		this.mMove = move;

		// With no delay the sprites are built at once and the bounce starts from the current
		// position, which mPos also gets below. For a positive delay the bounce starts in Update.
		if (delay <= 0f)
		{
			this.CreateImage();
			this.mBoundBasePos = base.transform.localPosition;
			this.mBoundFallSpeed = 750f;
			this.mBoundState = 0;
		}

		this.mTime = 1f;
		this.mScale = 0.9f;

		this.mDelayTime = delay;

		this.mPos = base.transform.localPosition;
	}

	private void CreateImage()
	{
		float num = 25f;

		// Sprites are laid out from right to left. For example, move 12 puts mSprite at 37.5, the
		// units digit at 0, the tens digit at -25 and mPlusSprite at -50; move 5 gives 25, -12.5
		// and -37.5.
		if (this.mMove >= 10)
		{
			num = 25f + 12.5f;
		}

		this.mSprite = Util.CreateSprite("Num", base.gameObject, atlas);
		Util.SetSpriteInfo(this.mSprite, "568", 50, new Vector3(num, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		this.mSprite.color = this.mColor;

		num += -37.5f;

		this.mNum1Sprite = Util.CreateSprite("Num", base.gameObject, atlas);
		// Digit sprites are named 558 plus the digit. For example, move 12 uses "560" for the
		// units and "559" for the tens.
		Util.SetSpriteInfo(this.mNum1Sprite, "" + (558 + this.mMove % 10), 50, new Vector3(num, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		this.mNum1Sprite.color = this.mColor;

		num += -25f;

		if (this.mMove >= 10)
		{
			this.mNum10Sprite = Util.CreateSprite("Num", base.gameObject, atlas);
			Util.SetSpriteInfo(this.mNum10Sprite, "" + (558 + this.mMove / 10), 50, new Vector3(num, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			this.mNum10Sprite.color = this.mColor;

			num += -25f;
		}

		this.mPlusSprite = Util.CreateSprite("Num", base.gameObject, atlas);
		Util.SetSpriteInfo(this.mPlusSprite, "557", 50, new Vector3(num, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		this.mPlusSprite.color = this.mColor;
	}

	# region 定数
	private static Color[] ColorTbl = new Color[] {
		new Color(1f, 0.1764706f, 0.09803922f, 1f),
		new Color(0.050980393f, 0.5254902f, 1f, 1f),
		new Color(0.07058824f, 0.69803923f, 0f, 1f),
		new Color(1f, 0.8509804f, 0f, 1f),
		new Color(1f, 0.49803922f, 0f, 1f),
		new Color(0.7372549f, 0.30980393f, 1f, 1f),
		new Color(1f, 1f, 1f, 1f)
	};
	#endregion
}
