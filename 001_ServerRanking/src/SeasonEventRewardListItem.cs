/*
 * Builds and animates one reward cell of the season event strip. Init stacks sprites over a cell
 * background by depth: the reward image at +2, a quantity plate at +3 with its text at +4, and a
 * stamp at +4, plus a position label under the cell. Stamp adds a stamp sprite only when none
 * exists and starts an animation that Update advances each frame. When the animation ends, the
 * reward image (except a partner accessory) and the quantity plate are destroyed, so only the
 * stamp remains.
 */
using UnityEngine;

public class SeasonEventRewardListItem : MonoBehaviour
{
	public void Init(SeasonEventRewatdData data, int bingoNum, int BaseDepth, JALTAROImage atlas, JALTAROImage atlas_hud)
	{
		var hud = atlas_hud;
		this.data = data;
		cell = Util.CreateSprite("Cell", gameObject, atlas);
		Util.SetSpriteInfo(cell
		  , "116"
		  , BaseDepth + 1
		  , Vector3.zero
		  , Vector3.one
		  , false
		  , UIWidget.Pivot.Center
		);

		// A reward with no gift kind shows a stamp once it is stamped, or the sheet sprite when it
		// has an unlock index; otherwise it shows only the background.
		if (data.giftkind == GiftKind.NONE)
		{
			if (data.bStamped)
			{
				stamp = Util.CreateSprite("Stamp", gameObject, atlas);
				Util.SetSpriteInfo(stamp
				  , "118"
				  , BaseDepth + 4
				  , Vector3.zero
				  , Vector3.one
				  , false
				  , UIWidget.Pivot.Center
				);
			}
			else if (data.unlockIndex > 0)
			{
				// イベント奉納ボード専用モノ
				reward = Util.CreateSprite("reward", gameObject, atlas);
				Util.SetSpriteInfo(reward
				  , "135"
				  , BaseDepth + 2
				  , Vector3.zero
				  , Vector3.one
				  , false
				  , UIWidget.Pivot.Center
				);
			}
		}
		else
		{
			bool bPartner = false;
			string imageName = string.Empty;
			// Defaults to the HUD atlas; another atlas is loaded into hud only when GetItemImage
			// returns a different image id.
			var imageId = Res.IMAGE.HUD;
			GameMain gMain = SingletonMonoBehaviour<GameMain>.Instance;
			if (gMain.Gift.IsPartner((int)data.giftkind, data.itemKind))
			{
				bPartner = true;
			}
			else
			{
				gMain.Gift.GetItemImage((int)data.giftkind, data.itemKind, data.itemId, out imageName, out imageId);
				if (imageId != Res.IMAGE.HUD)
				{
					hud = SDGraphics.LoadImage(imageId);
				}
			}

			// A partner gift always gets a sprite; any other gift needs an image name back from
			// GetItemImage. A non-partner gift that is already stamped gets no icon.
			if (bPartner || imageName != string.Empty)
			{
				if (bPartner)
				{
					// 専用モノ
					reward = Util.CreateSprite("reward", gameObject, atlas);
					imageName = "119";      // よわたん
					// Partner index 1 selects sprite 120; any other index keeps 119.
					if (data.partnerIndex == 1)  // たろう
					{
						imageName = "120";
					}
					Util.SetSpriteInfo(reward
					  , imageName
					  , BaseDepth + 2
					  , Vector3.zero
					  , Vector3.one
					  , false
					  , UIWidget.Pivot.Center
					);
				}
				else if (data.bStamped == false)
				{
					// 専用モノ以外
					reward = Util.CreateSprite("reward", gameObject, hud);
					Util.SetSpriteInfo(reward
					  , imageName
					  , BaseDepth + 2
					  , Vector3.zero
					  , Vector3.one
					  , false
					  , UIWidget.Pivot.Center
					);

					// Scales the icon to 60 units wide, the normal cell width, so a sprite 120
					// wide gets 0.5.
					var rate = 60.0f / (float)(reward.atlas.GetSprite(reward.spriteName).width);
					reward.gameObject.transform.localScale = Vector3.one * rate;

					// The quantity plate appears only for counts above one.
					if (data.itemNum > 1)
					{
						label = Util.CreateSprite("Label", gameObject, atlas);
						Util.SetSpriteInfo(label
						  , "137"
						  , BaseDepth + 3
						  , new Vector3(0, -22f, 0)
						  , Vector3.one
						  , false
						  , UIWidget.Pivot.Center
						);
						UILabel number = Util.CreateLabel("Num", label.gameObject, SDGraphics.LoadFont());
						string sNum = string.Format(Localization.Get("SeasonEvent_Reward_Desc_Num"), data.itemNum);
						if ((data.giftkind == GiftKind.ITEM) && (data.itemKind == 7))    // 無限ハートのみ特殊文言対応
						{
							sNum = string.Format(Localization.Get("SeasonEvent_Reward_Desc_Num_InfinityHeart"), data.itemNum);
						}
						Util.SetLabelInfo(number, sNum, BaseDepth + 4
						  , Vector3.zero, 20, 0, 0, UIWidget.Pivot.Center);
						number.color = Color.white;
						number.SetDimensions(40, 20);
					}
				}
			}

			if (data.bStamped)
			{
				stamp = Util.CreateSprite("Stamp", gameObject, atlas);
				Util.SetSpriteInfo(stamp
				  , "118"
				  , BaseDepth + 4
				  , Vector3.zero
				  , Vector3.one
				  , false
				  , UIWidget.Pivot.Center
				);
			}
		}

		UILabel count = Util.CreateLabel("BingoNum", cell.gameObject, SDGraphics.LoadFont());
		// A cell whose number is a multiple of five, such as 5 or 10, shows that number; every
		// other cell shows a dot in a larger font.
		if ((bingoNum % 5) == 0)
		{
			Util.SetLabelInfo(count, string.Empty + bingoNum, BaseDepth + 3, new Vector3(0, -45.0f, 0)
			, 18, 0, 0, UIWidget.Pivot.Center);
		}
		else
		{
			Util.SetLabelInfo(count, "・", BaseDepth + 3, new Vector3(0, -45.0f, 0)
			, 30, 0, 0, UIWidget.Pivot.Center);
		}
		count.SetDimensions(32, 32);
	}

	public void Stamp(int bingoNum, int BaseDepth, JALTAROImage atlas, JALTAROImage atlas_hud)
	{
		// A cell already stamped, whether in Init or by an earlier call, is left alone, so the
		// animation plays at most once per cell.
		if (stamp == null)
		{
			stamp = Util.CreateSprite("Stamp", gameObject, atlas);
			Util.SetSpriteInfo(stamp
			  , "118"
			  , BaseDepth + 4
			  , Vector3.zero
			  , Vector3.one
			  , false
			  , UIWidget.Pivot.Center
			);
			// These start values last only until the first Update frame, which sets scale 4 with
			// alpha 0.
			stamp.gameObject.transform.localScale = new Vector3(2f, 2f, 1.0f);
			stamp.alpha = 0f;

			// スタンプ演出を行うのでフラグ切替
			bStampAnim = true;
			AnimCount = 0f;
		}
	}

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
		// AnimCount is read before it is advanced, so the first frame draws at time 0. Phase 1 (0
		// to 0.3 s) shrinks the scale from 4 to 1, phase 2 (up to 0.55 s) grows it back to 2, and
		// phase 3 (up to 0.7 s) shrinks it to 1. Alpha is AnimCount / 0.7 * 2 capped at 1, so the
		// stamp is fully opaque at 0.35 s.
		if (bStampAnim)
		{
			// The animation stops if the stamp object is gone.
			if (stamp == null)
			{
				bStampAnim = false;
			}
			else
			{
				// Ends on the first frame past 0.7 s, snapping to scale 1 and full alpha.
				if (cStampAnimationTime < AnimCount)
				{
					bStampAnim = false;
					stamp.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					stamp.alpha = 1f;

					if (reward != null)
					{
						// A partner accessory image stays under the stamp; any other reward image
						// is removed.
						if ((data.giftkind != GiftKind.ACCESSORIES) || (data.itemKind != 2))
						{
							SDGraphics.SafeDestroy(reward.gameObject);
							reward = null;
						}
					}

					if (label != null)
					{
						SDGraphics.SafeDestroy(label.gameObject);
						label = null;
					}
				}
				else
				{
					if (AnimCount < cPhase1OfAnimationTime)
					{
						stamp.gameObject.transform.localScale = new Vector3(
						  cStampAnimationStartSize - ((AnimCount / cPhase1OfAnimationTime) * 3f)
						  , cStampAnimationStartSize - ((AnimCount / cPhase1OfAnimationTime) * 3f)
						  , 1.0f);
					}
					else if (AnimCount < cPhase1And2OfAnimationTime)
					{
						stamp.gameObject.transform.localScale = new Vector3(
						  1f + ((AnimCount - cPhase1OfAnimationTime) / cPhase2OfAnimationTime)
						  , 1f + ((AnimCount - cPhase1OfAnimationTime) / cPhase2OfAnimationTime)
						  , 1.0f);
					}
					else
					{
						stamp.gameObject.transform.localScale = new Vector3(
						cStampAnimationLastSize - ((AnimCount - cPhase1OfAnimationTime - cPhase2OfAnimationTime) / cPhase3OfAnimationTime)
						, cStampAnimationLastSize - ((AnimCount - cPhase1OfAnimationTime - cPhase2OfAnimationTime) / cPhase3OfAnimationTime)
						  , 1.0f);
					}
					stamp.alpha = System.Math.Min(1.0f, (AnimCount / cStampAnimationTime) * 2.0f);
					AnimCount += Time.deltaTime;
				}
			}
		}
	}

	private UISprite cell;
	private UISprite stamp;
	private UISprite reward;
	private UISprite label;

	// true：只今アニメーション中
	private bool bStampAnim = false;

	private float AnimCount = 0f;

	private SeasonEventRewatdData data;

	#region consts
	private const float cPhase1OfAnimationTime = 0.3f;
	private const float cPhase2OfAnimationTime = 0.25f;
	private const float cPhase3OfAnimationTime = 0.15f;
	private const float cPhase1And2OfAnimationTime = cPhase1OfAnimationTime + cPhase2OfAnimationTime;
	private const float cStampAnimationTime = cPhase1And2OfAnimationTime + cPhase3OfAnimationTime;
	private const float cStampAnimationStartSize = 4f;
	private const float cStampAnimationLastSize = 2f;
	#endregion
}
