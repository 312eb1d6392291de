/*
 * Animates a counter from srcNum to distNum over a full-screen dim layer. Make creates the object
 * and stores the numbers, and Start builds the widgets unless the two numbers are equal. Update
 * runs a numbered state machine that steps the shown number toward the target. Each step spawns a
 * temporary icon that floats up and fades when counting down, or drops in and brightens when
 * counting up, while a timer runs; the icon is then destroyed and the next step begins. Tapping
 * the dim layer jumps straight to the final value, and endAnimed turns true once counting is over.
 */
using System;
using UnityEngine;

public class SDUpDownDialog : MonoBehaviour
{
	protected GameMain mGame;

	protected float mAfterCloseWaitTimer;

	protected int mBaseDepth = 60;

	private int gamestate;

	protected float waittime;

	protected float duration;

	protected float lastTime;

	public int srcNum;

	public int distNum;

	protected int displayNum;

	protected bool animeReverce;

	public UISprite mFilter;

	public SsSprite mSheetAnime;

	public UILabel mLabel;

	public UISprite mFrame;

	public UISprite mIcon;

	public UISprite mUDIcon;

	public Vector3 mTgPos = default(Vector3);

	public float baseAngle;

	public float tgAngle;

	protected bool click;

	public bool endAnimed;

	public Color baseColor = default(Color);

	public Color tgColor = default(Color);

	public Vector3 basePos = default(Vector3);

	public Vector3 tgPos = default(Vector3);

	public static SDUpDownDialog Make(GameObject _parent, Vector3 _tgPos, int _src, int _dist)
	{
		GameObject gameObject = Util.CreateGameObject("SDUpDownDialog", _parent);
		SDUpDownDialog sDUpDownDialog = gameObject.AddComponent<SDUpDownDialog>();
		sDUpDownDialog.mTgPos = _tgPos;
		sDUpDownDialog.srcNum = _src;
		sDUpDownDialog.distNum = _dist;
		// When the numbers already match there is nothing to animate, so endAnimed starts true and
		// Start skips building widgets. Update still passes through states 0, 65536, 131072 and
		// 133120 without touching any widget, and then sets endAnimed again.
		sDUpDownDialog.endAnimed = (_src == _dist);
		return sDUpDownDialog;
	}

	public virtual void Start()
	{
		this.mGame = SingletonMonoBehaviour<GameMain>.Instance;
		if (!this.endAnimed)
		{
			this.BuildDialog();
		}
	}

	/// <summary>
	/// The while loop lets one frame pass through several states. A case that sets next to true
	/// runs the following state at once, while a case that leaves it false waits for a later frame.
	/// </summary>
	public virtual void Update()
	{
		bool next = true;
		while (next)
		{
			next = false;
			switch (this.gamestate)
			{
			case 0:
				// BuildDialog ran in Start while displayNum was still 0, so the label text set
				// there is replaced within this same first Update.
				this.displayNum = this.srcNum;
				this.gamestate = 65536;
				next = true;
				break;
			case 65536:
			{
				UISprite uISprite = null;
				// Steps move by 10 while the gap is more than 10, then by 1, so the count never
				// overshoots. For example, 25 to 3 goes 25, 15, 5, 4, 3, and then the equal branch
				// ends the count.
				if (this.displayNum > this.distNum)
				{
					float num2 = Mathf.Abs((float)this.displayNum - (float)this.distNum);
					if (num2 > 10f)
					{
						this.displayNum -= 10;
					}
					else
					{
						this.displayNum--;
					}
					this.mLabel.text = string.Empty + this.displayNum;
					this.animeReverce = false;
					JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.HUD);
					uISprite = Util.CreateSprite("UDIcon", base.gameObject, image);
					// The moving icon starts at the fixed icon's position. mIcon must exist, and
					// BuildDialog creates it whenever the numbers differ.
					Util.SetSpriteInfo(uISprite, "132", this.mBaseDepth + 4, this.mIcon.transform.localPosition, Vector3.one, false, UIWidget.Pivot.Center);
					this.mUDIcon = uISprite;
					this.baseColor = new Color(1f, 1f, 1f, 1f);
					this.tgColor = new Color(1f, 1f, 1f, 0.5f);
					this.basePos = this.mIcon.transform.localPosition;
					this.tgPos = this.mIcon.transform.localPosition + new Vector3(0f, 150f, 0f);
					this.baseAngle = 0f;
					this.tgAngle = -60f;
					// A down step waits about 0.43 s, while an up step below waits about 0.14 s,
					// so counting up runs faster per step.
					this.SetTickWait(0.43333334f);
					this.gamestate = 69632;
				}
				else if (this.displayNum < this.distNum)
				{
					float num3 = Mathf.Abs((float)this.displayNum - (float)this.distNum);
					if (num3 > 10f)
					{
						this.displayNum += 10;
					}
					else
					{
						this.displayNum++;
					}
					JALTAROImage image2 = SDGraphics.LoadImage(Res.IMAGE.HUD);
					uISprite = Util.CreateSprite("UDIcon", base.gameObject, image2);
					Util.SetSpriteInfo(uISprite, "132", this.mBaseDepth + 4, this.mIcon.transform.localPosition, Vector3.one, false, UIWidget.Pivot.Center);
					this.mUDIcon = uISprite;
					this.baseColor = new Color(1f, 1f, 1f, 0.5f);
					this.tgColor = new Color(1f, 1f, 1f, 1f);
					this.basePos = this.mIcon.transform.localPosition + new Vector3(0f, 150f, 0f);
					this.tgPos = this.mIcon.transform.localPosition;
					this.baseAngle = -60f;
					this.tgAngle = 0f;
					this.animeReverce = true;
					this.mLabel.text = string.Empty + this.displayNum;
					float time = 0.14444445f;
					this.SetTickWait(time);
					this.gamestate = 69632;
				}
				else
				{
					this.gamestate = 131072;
				}
				next = true;
				break;
			}
			// Each frame the icon is interpolated from its base to its target position, colour and
			// z angle by the share of the wait already passed, capped at 1. Down steps rise 150
			// units, fade to half alpha and turn to -60 degrees, and up steps play the same motion
			// in reverse.
			case 69632:
				// A tap cancels the remaining steps: the current icon is removed and the label
				// jumps to distNum.
				if (this.click)
				{
					if (this.mUDIcon != null)
					{
						SDGraphics.SafeDestroy(this.mUDIcon.gameObject);
					}
					this.mLabel.text = string.Empty + this.distNum;
					this.gamestate = 131072;
					next = true;
					break;
				}
				if (this.mUDIcon != null)
				{
					float tickWaitProgress = this.GetTickWaitProgress();
					this.mUDIcon.transform.localPosition = this.basePos + (this.tgPos - this.basePos) * tickWaitProgress;
					this.mUDIcon.color = this.baseColor + (this.tgColor - this.baseColor) * tickWaitProgress;
					this.mUDIcon.transform.localEulerAngles = new Vector3(0f, 0f, this.baseAngle + (this.tgAngle - this.baseAngle) * tickWaitProgress);
				}
				// CheckTickWait adds this frame's deltaTime, so it is called exactly once per
				// frame in this state. When the wait has passed, the icon is removed and the loop
				// returns to 65536 for the next step in the same frame.
				if (this.CheckTickWait())
				{
					if (this.mUDIcon != null)
					{
						SDGraphics.SafeDestroy(this.mUDIcon.gameObject);
					}
					this.gamestate = 65536;
					next = true;
				}
				break;
			// With a zero wait, 133120 finishes on the first check once deltaTime has been added.
			// Because next keeps the loop running, that check happens in this same frame.
			case 131072:
				this.SetTickWait(0f);
				this.gamestate = 133120;
				next = true;
				break;
			case 133120:
				if (this.CheckTickWait())
				{
					this.endAnimed = true;
					// State 135168 has no case, so later Updates do nothing and the label keeps
					// showing distNum.
					this.gamestate = 135168;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Places the root at mTgPos and builds, from lowest to highest depth: a 3000x3000 half-black
	/// filter that takes taps, a 203x87 frame, the icon left of centre, and the number label to its
	/// right.
	/// </summary>
	public virtual void BuildDialog()
	{
		base.transform.localPosition = this.mTgPos;
		UIFont uIFont = SDGraphics.LoadFont();
		JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.HUD);
		UISprite uISprite = null;
		uISprite = Util.CreateSprite("Frame", base.gameObject, image);
		Util.SetSpriteInfo(uISprite, "184", this.mBaseDepth, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.width = 3000;
		uISprite.height = 3000;
		uISprite.color = new Color(0f, 0f, 0f, 0.5f);
		// The listener plus a box collider sized to the sprite make any tap on the dim layer call
		// OnClick. OnClick sets the skip flag that state 69632 reads.
		UIEventListener uIEventListener = uISprite.gameObject.AddComponent<UIEventListener>();
		uIEventListener.onClick = new UIEventListener.VoidDelegate(this.OnClick);
		BoxCollider boxCollider = uISprite.gameObject.AddComponent<BoxCollider>();
		boxCollider.center = new Vector3(0f, 0f, 0f);
		boxCollider.size = new Vector3((float)uISprite.width, (float)uISprite.height, 0f);
		this.mFilter = uISprite;
		uISprite = Util.CreateSprite("Frame", base.gameObject, image);
		Util.SetSpriteInfo(uISprite, "182", this.mBaseDepth + 2, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.width = 203;
		uISprite.height = 87;
		this.mFrame = uISprite;
		uISprite = Util.CreateSprite("Icon", base.gameObject, image);
		Util.SetSpriteInfo(uISprite, "132", this.mBaseDepth + 3, new Vector3(-41f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		this.mIcon = uISprite;
		UILabel uILabel = Util.CreateLabel("Cost", base.gameObject, uIFont);
		Util.SetLabelInfo(uILabel, string.Empty + this.displayNum, this.mBaseDepth + 4, new Vector3(50f, 0f, -1f), 28, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(uILabel);
		this.mLabel = uILabel;
	}

	/// <summary>
	/// Widgets already built keep their depths, and Update also uses this value for each step's
	/// icon. Call it before Start so the whole dialog uses the new depth.
	/// </summary>
	public void SetBaseDepth(int depth)
	{
		this.mBaseDepth = depth;
	}

	/// <summary>
	/// Adds a child object with the given animation, starts it playing with PlayCount 0, and places
	/// it at pos.
	/// </summary>
	public SsSprite CreateAnimation(string name, Res.ANIMATION_INDEX animeIndex, Vector3 pos)
	{
		GameObject gameObject = Util.CreateGameObject(name, base.gameObject);
		SsSprite ssSprite = gameObject.AddComponent<SsSprite>();
		ssSprite.Animation = SDGraphics.LoadAnimation(animeIndex);
		ssSprite.PlayCount = 0;
		ssSprite.Play();
		ssSprite.transform.localPosition = pos;
		return ssSprite;
	}

	/// <summary>
	/// Restarts the timer by setting duration to 0 and storing the wait length. CheckTickWait and
	/// GetTickWaitProgress both read these two fields.
	/// </summary>
	protected void SetTickWait(float _time)
	{
		this.duration = 0f;
		this.waittime = _time;
	}

	protected bool CheckTickWait()
	{
		this.duration += Time.deltaTime;
		return this.duration > this.waittime;
	}

	/// <summary>
	/// This does not advance the timer; it reads whatever CheckTickWait has added to duration so
	/// far. For example, 0.2 s into a 0.4 s wait gives 0.5, and any time past the wait gives 1.
	/// </summary>
	protected float GetTickWaitProgress()
	{
		float num = this.duration / this.waittime;
		if (num > 1f)
		{
			num = 1f;
		}
		return num;
	}

	protected void OnClick(GameObject go)
	{
		this.click = true;
	}
}
