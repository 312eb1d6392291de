/*
 * Builds one cell of a horizontal reward strip from a SeasonEvent3RewatdData entry, and can later
 * play a stamp animation over that cell. Init decides which child sprites to create from the gift
 * kind, the stamped state and the sprite name, and layers them by offsets from BaseDepth. Stamp
 * adds a hidden stamp sprite and raises the animation flag. Update then drives the stamp's scale
 * and alpha each frame and, once it finishes, removes the reward icon and count label unless the
 * entry is an accessory of item kind 2. Init must run first, because GetStampName and Update read
 * the stored data.
 */
using System;
using UnityEngine;

/// <summary>
/// TreasureReward上部スクロールリストアイテム
/// </summary>
public class View_TreasuewRewardListItem : MonoBehaviour
{
    /// <summary>
    /// Set by Init and read by GetStampName and Update, so neither works before Init has run.
    /// </summary>
    SeasonEvent3RewatdData mData;
    UISprite mStamp;
    UISprite mReward;
    UISprite mLabel;

    /// <summary>
    /// Raised by Stamp and cleared by Update when the animation ends or the stamp sprite is gone;
    /// mAnimCount holds the seconds elapsed in the animation.
    /// </summary>
    bool bStampAnim;
    float mAnimCount;

    /// <summary>
    /// 終了
    /// </summary>
    void OnDestroy()
    {
        mData = null;
        mStamp = null;
        mReward = null;
        mLabel = null;
    }

    public void Init(SeasonEvent3RewatdData data, int itemNum, int BaseDepth, JALTAROImage atlas, JALTAROImage atlas_hud, string spriteName)
    {
        JALTAROImage atlasHud = atlas_hud;

        mData = data;

        // Depth offsets from BaseDepth stack the pieces: cell base +1, reward +2, count badge +3,
        // stamp and count text +4, so a stamp always draws over the icon.
        if (data.giftkind == GiftKind.NONE)//リワードマスはハンコに塗り替え
        {
            if (data.bStamped)
            {
                mStamp = Util.CreateSprite("Stamp", this.gameObject, atlas);
                Util.SetSpriteInfo(mStamp, "193", BaseDepth + 4, Vector3.zero, Vector3.one, false);
            }
            else
            {
                // An unstamped plain cell shows a reward sprite only when unlockIndex is above
                // zero; zero or below leaves just the cell base.
                if (data.unlockIndex > 0)
                {
                    mReward = Util.CreateSprite("reward", this.gameObject, atlas);
                    Util.SetSpriteInfo(mReward, "194", BaseDepth + 2, Vector3.zero, Vector3.one, false);
                }
            }
            //セルベース
            UISprite cellbase = Util.CreateSprite("Cell", this.gameObject, atlas);
            Util.SetSpriteInfo(cellbase, "189", BaseDepth + 1, Vector3.zero, Vector3.one, false);
        }
        else
        {
            bool isAcce = false;
            if (data.giftkind == GiftKind.ACCESSORIES && data.itemKind == 2)    //アクセサリー
            {
                isAcce = true;
            }
            else if (data.giftkind == GiftKind.MEDAL)    //メダル
            {
                // Medal icons come from the animation HUD image instead of the atlas_hud argument.
                atlasHud = SDGraphics.LoadImage(Res.IMAGE.ANIMATIONHUD);
            }

            // Accessories of item kind 2 are drawn even without a sprite name. Other gifts need a
            // non-empty spriteName, or they get no icon and no cell base, only the stamp below if
            // stamped.
            if (isAcce || spriteName != string.Empty)
            {
                if (isAcce)
                {
                    mReward = Util.CreateSprite("reward", this.gameObject, atlas);
                    Util.SetSpriteInfo(mReward, spriteName, BaseDepth + 2, Vector3.zero, Vector3.one, false);
                    // Scales the icon so that its sprite width becomes 80 units; for example, a
                    // sprite 160 wide gets scale 0.5.
                    float scale = 80f / (float)mReward.atlas.GetSprite(mReward.spriteName).width;
                    mReward.gameObject.transform.localScale = Vector3.one * scale;
                }
                else
                {
                    if (!data.bStamped)
                    {
                        mReward = Util.CreateSprite("reward", this.gameObject, atlasHud);
                        Util.SetSpriteInfo(mReward, spriteName, BaseDepth + 2, Vector3.zero, Vector3.one, false);
                        // Same fit, but to 60 units for HUD icons: a sprite 120 wide gets scale
                        // 0.5.
                        float scale = 60f / (float)mReward.atlas.GetSprite(mReward.spriteName).width;
                        mReward.gameObject.transform.localScale = Vector3.one * scale;

                        // The count badge appears only when there is more than one item, and its
                        // text fills a localized format with data.itemNum.
                        if (data.itemNum > 1)
                        {
                            mLabel = Util.CreateSprite("Label", gameObject, atlas);
                            Util.SetSpriteInfo(mLabel, "190", BaseDepth + 3, new Vector3(0, -22f, 0), Vector3.one, false);

                            UILabel lab = Util.CreateLabel("Num", mLabel.gameObject, SDGraphics.LoadFont());
                            string labtxt = string.Format(Localization.Get("SeasonEvent_Reward_Desc_Num"), data.itemNum);
                            Util.SetLabelInfo(lab, labtxt, BaseDepth + 4, Vector3.zero, 20, 0, 0, UIWidget.Pivot.Center);
                            lab.color = Color.white;
                            lab.SetDimensions(40, 20);
                        }
                    }
                    //セルベース
                    UISprite cellbase = Util.CreateSprite("Cell", this.gameObject, atlas);
                    Util.SetSpriteInfo(cellbase, "189", BaseDepth + 1, Vector3.zero, Vector3.one, false);
                }
            }
            // Entries already stamped get their stamp at once, at full size and opacity, without
            // the animation that Stamp plays.
            if (data.bStamped)
            {
                mStamp = Util.CreateSprite("Stamp", this.gameObject, atlas);
                Util.SetSpriteInfo(mStamp, GetStampName(), BaseDepth + 4, Vector3.zero, Vector3.one, false);
            }
        }
    }

    /// <summary>
    /// Accessories of item kind 2 use one stamp sprite and every other entry uses another.
    /// </summary>
    string GetStampName()
    {
        if (mData.giftkind == GiftKind.ACCESSORIES && mData.itemKind == 2)
        {
            return "192";
        }

        return "193";
    }

    public void Stamp(int itemNum, int BaseDepth, JALTAROImage atlas, JALTAROImage atlas_hud)
    {
        // Does nothing if a stamp already exists, so entries stamped in Init, or a repeated call,
        // never restart the animation.
        if (mStamp == null)
        {
            mStamp = Util.CreateSprite("Stamp", this.gameObject, atlas);
            Util.SetSpriteInfo(mStamp, GetStampName(), BaseDepth + 4, Vector3.zero, Vector3.one, false);
            // The stamp starts invisible at double size; on the next frame Update takes over and
            // sets the scale from mAnimCount.
            mStamp.gameObject.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
            mStamp.alpha = 0.00f;

            bStampAnim = true;
            mAnimCount = 0.0f;
        }
    }

    void Update()
    {
        if (bStampAnim)
        {
            if (mStamp == null)
            {
                bStampAnim = false;
                return;
            }

            // The animation runs until more than 0.7 seconds of frame time have accumulated. On
            // its final frame it snaps to scale 1 and full alpha.
            if (mAnimCount > 0.7f)
            {
                bStampAnim = false;

                mStamp.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                mStamp.alpha = 1.00f;

                // Accessories of item kind 2 keep their icon under the stamp; for every other
                // entry the reward icon and count label are destroyed.
                if (mReward != null)
                {
                    //最後のアクセサリ以外全部消す
                    if (!(mData.giftkind == GiftKind.ACCESSORIES && mData.itemKind == 2))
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
                //拡大アニメ
                if (mAnimCount < 0.3f)
                {
                    // The scale moves through three phases: 4 down to 1 over 0 to 0.3 s, 1 up to 2
                    // over 0.3 to 0.55 s, then 2 back to 1 over 0.55 to 0.7 s. At 0.15 s, for
                    // example, it is 4 − 0.5 × 3 = 2.5.
                    mStamp.gameObject.transform.localScale = new Vector3(4.0f - mAnimCount / 0.3f * 3.0f, 4.0f - mAnimCount / 0.3f * 3.0f, 1.0f);
                }
                //縮小アニメ
                else if (mAnimCount < 0.55f)
                {
                    // At 0.425 s the scale is 1 + 0.125 / 0.25 = 1.5.
                    mStamp.gameObject.transform.localScale = new Vector3(1.0f + (mAnimCount - 0.3f) / 0.25f, 1.0f + (mAnimCount - 0.3f) / 0.25f, 1.0f);
                }
                else
                {
                    mStamp.gameObject.transform.localScale = new Vector3(2.0f - (mAnimCount - 0.3f - 0.25f) / 0.15f, 2.0f - (mAnimCount - 0.3f - 0.25f) / 0.15f, 1.0f);
                }

                // Alpha rises twice as fast as the timeline and is fully opaque from 0.35 s, being
                // 0.5 at 0.175 s. Time is added after drawing, so the first frame uses 0.
                mStamp.alpha = Math.Min(1.0f, mAnimCount / 0.7f * 2.0f);
                mAnimCount += Time.deltaTime;
            }
        }
    }
}
