/*
 * Builds one cell of the reward list from its data and plays a stamp animation. Init creates
 * sprites for three cases: an empty cell, an accessory, or another item. Stamp adds a hidden,
 * enlarged stamp, and Update animates it over AnimPeriod seconds. When the animation ends, Update
 * removes the reward icon and count label, except for accessories.
 */
using UnityEngine;

public class View_DungeonRewardListItem : MonoBehaviour
{
	private SeasonEvent5RewatdData mData;
	private UISprite mStamp;
	private UISprite mReward;
	private UISprite mLabel;
	private bool bStampAnim;
	/// <summary>
	/// Length in seconds of the stamp animation, measured by adding up Time.deltaTime.
	/// </summary>
	private const float AnimPeriod = 0.70000005f;
	private float mAnimCount;

	void OnDestroy()
	{
		mData = null;
		mStamp = null;
		mReward = null;
		mLabel = null;
	}

	public void Init(SeasonEvent5RewatdData data, int itemNum, int BaseDepth, JALTAROImage atlas, JALTAROImage iconhud, string spriteName)
	{
		mData = data;

		// An empty slot shows a stamp if stamped, or else a marker when unlockIndex > 0, over a
		// plain cell at +1.
		if (data.giftkind == GiftKind.INVALID) // 空
		{
			if (data.bStamped == true)
			{
				mStamp = Util.CreateSprite("Stamp", gameObject, atlas);
				Util.SetSpriteInfo(mStamp, "73", BaseDepth + 4, Vector3.zero, Vector3.one, false);
			}
			else if (data.unlockIndex > 0)
			{
				mReward = Util.CreateSprite("reward", gameObject, atlas);
				Util.SetSpriteInfo(mReward, "74", BaseDepth + 2, Vector3.zero, Vector3.one, false);
			}
			UISprite sprite = Util.CreateSprite("Cell", gameObject, atlas);
			Util.SetSpriteInfo(sprite, "57", BaseDepth + 1, Vector3.zero, Vector3.one, false);
		}
		else
		{
			bool b = false;
			// Accessories come from the event atlas and are scaled to 80 wide with no cell. Other
			// items come from the HUD atlas, scaled to 60.
			if (data.giftkind == GiftKind.ACCESSORIES && data.itemKind == 2) // 装飾品
			{
				b = true;
			}
			
			// A non-accessory with no sprite name gets neither icon nor cell, only a stamp if
			// stamped.
			if (b == true || spriteName != string.Empty)
			{
				if (b == true) // 装飾品
				{
					mReward = Util.CreateSprite("reward", gameObject, atlas);
					Util.SetSpriteInfo(mReward, spriteName, BaseDepth + 2, Vector3.zero, Vector3.one, false);
					// Example: a 160-wide sprite gives a rate of 0.5, so it is shown 80 wide.
					float rate = 80f / (float)mReward.atlas.GetSprite(mReward.spriteName).width;
					mReward.gameObject.transform.localScale = Vector3.one * rate;
				}
				else
				{
					// An item that is already stamped gets only the cell and stamp, with no icon
					// or count.
					if (data.bStamped == false)
					{
						mReward = Util.CreateSprite("reward", gameObject, iconhud);
						Util.SetSpriteInfo(mReward, spriteName, BaseDepth + 2, Vector3.zero, Vector3.one, false);
						float rate = 60f / (float)mReward.atlas.GetSprite(mReward.spriteName).width;
						mReward.gameObject.transform.localScale = Vector3.one * rate;
						
						// A count label appears only for more than one item.
						if (data.itemNum > 1)
						{
							mLabel = Util.CreateSprite("Label", gameObject, atlas);
							Util.SetSpriteInfo(mLabel, "58", BaseDepth + 3, new Vector3(0f, -22f, 0f), Vector3.one, false);
							
							UILabel numLabel = Util.CreateLabel("Num", mLabel.gameObject, SDGraphics.LoadFont());
							string str = string.Format(Localization.Get("SeasonEvent_Reward_Desc_Num"), data.itemNum);
							Util.SetLabelInfo(numLabel, str, BaseDepth + 4, Vector3.zero, 20, 0,0, UIWidget.Pivot.Center);
							numLabel.color = Color.white;
							numLabel.SetDimensions(40, 20);
						}
					}
					
					UISprite sprite = Util.CreateSprite("Cell", gameObject, atlas);
					Util.SetSpriteInfo(sprite, "57", BaseDepth + 1, Vector3.zero, Vector3.one, false);
				}
			}

			if (data.bStamped == true)
			{
				mStamp = Util.CreateSprite("Stamp", gameObject, atlas);
				Util.SetSpriteInfo(mStamp, (GetStampName()), BaseDepth + 4, Vector3.zero, Vector3.one, false);
			}
		}
	}

	private string GetStampName()
	{
		string spriteName = "73";
		
		// Accessories use a different stamp sprite from all other gifts.
		if (mData.giftkind == GiftKind.ACCESSORIES && mData.itemKind == 2) // 装飾品
		{
			spriteName =  "72";
		}
		
		return spriteName;
	}

	public void Stamp(int itemNum, int BaseDepth, JALTAROImage atlas, JALTAROImage atlas_hud)
	{
		// Does nothing if a stamp already exists, so a slot stamped in Init never animates.
		if (mStamp == null)
		{
			mStamp = Util.CreateSprite("Stamp", gameObject, atlas);
			Util.SetSpriteInfo(mStamp, (GetStampName()), BaseDepth + 4, Vector3.zero, Vector3.one, false);
			mStamp.gameObject.transform.localScale = new Vector3(2f, 2f, 1f);
			mStamp.alpha = 0f;
			// Scale 2 and alpha 0 are starting values. On the next frame Update sets the scale to
			// 4.
			bStampAnim = true;
			mAnimCount = 0f;
		}
	}

	void Update ()
	{
		if (bStampAnim == true)
		{
			if (mStamp == null)
			{
				bStampAnim = false;
				return;
			}
			// At the end, the stamp settles at scale 1 and full alpha. The reward icon and label
			// are destroyed unless the item is an accessory.
			if (mAnimCount > AnimPeriod)
			{
				bStampAnim = false;
				mStamp.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				mStamp.alpha = 1f;
				if (mReward != null)
				{
					if (mData.giftkind == GiftKind.ACCESSORIES && mData.itemKind == 2) // 装飾品
					{
						// 装飾品は報酬画像を残す
					}
					else
					{
						SDGraphics.SafeDestroy(mReward.gameObject);
						mReward = null;
						if (mLabel != null)
						{
							SDGraphics.SafeDestroy(mLabel.gameObject);
							mLabel = null;
						}
					}
				}
			}
			else
			{
				// The scale shrinks from 4 to 1 over 0.3 s (2.5 at 0.15 s), grows to 2 by 0.55 s,
				// then shrinks back to 1 at 0.7 s.
				if (mAnimCount < 0.3f)
				{
					mStamp.gameObject.transform.localScale = new Vector3(4f - mAnimCount / 0.3f * 3f, 4f - mAnimCount / 0.3f * 3f, 1f);
				}
				else if (mAnimCount < 0.55f)
				{
					mStamp.gameObject.transform.localScale = new Vector3(1f + (mAnimCount - 0.3f) / 0.25f, 1f + (mAnimCount - 0.3f) / 0.25f, 1f);
				}
				else
				{
					mStamp.gameObject.transform.localScale = new Vector3(2f - (mAnimCount - 0.3f - 0.25f) / 0.15f, 2f - (mAnimCount - 0.3f - 0.25f) / 0.15f, 1f);
				}
				// Alpha reaches 1 at half the period, 0.35 s.
				mStamp.alpha = Mathf.Min(1f, mAnimCount / AnimPeriod * 2f);
				// The count advances after the values are applied, so the first frame uses 0.
				mAnimCount += Time.deltaTime;
			}
		}
	}
}
