/*
 * Plays a booster announcement animation whose icon and text parts are swapped for images from the
 * localized UI atlas, chosen by booster kind. Start loads the atlas, picks the two atlas indices
 * and calls ChangeAnime. ChangeAnime loads the animation, remaps the parts named "itemImage" and
 * "itemText" through ChangeParts, and plays it. mAnimationFinished is cleared in Awake and read
 * when ChangeAnime runs, so a callback must be assigned after Awake and before Start.
 */
using UnityEngine;

public class BeforePlayBoosterEffect :  ScUISpriteObject {

	
	public JALTAROImage Atlas;
	public Def.BOOSTER_KIND mBoosterKind;
    protected int mIconImageIndex;
    protected int mTextImageIndex;
    public UISsSprite.AnimationCallback mAnimationFinished;



	public BeforePlayBoosterEffect()
	{
	}
    public override void Awake()
    {
        base.Awake();
        _sprite.UpdateCollider = false;
        // Autoplay is off, so playback only starts from ChangeAnime once Start has chosen the
        // images.
        _sprite.PlayAtStart = false;
        mAnimationFinished = null;
    }
    public override void OnDestroy()
    {
		base.OnDestroy();
    }
	
	public override void Start() {
        Atlas = SDGraphics.LoadImage(Res.IMAGE.LOCALIZEUI);
		
		// Kinds other than these three leave both indices at whatever they held before, which is 0
		// for a fresh int field.
		switch(mBoosterKind)
		{
        case Def.BOOSTER_KIND.WAVE:
			mIconImageIndex = 5;
			mTextImageIndex = 2;
			break;
        case Def.BOOSTER_KIND.BOMB:
			mIconImageIndex = 6;
			mTextImageIndex = 3;
			break;
        case Def.BOOSTER_KIND.RAINBOW:
			mIconImageIndex = 7;
			mTextImageIndex = 4;
			break;
		}
		
		
		ChangeAnime(Res.ANIMATION_INDEX.TEXT_BOOSTER, true, true, 1, mAnimationFinished);
	}
    //変更
    public override bool ChangeAnime(Res.ANIMATION_INDEX index) {
        return this.ChangeAnime(index, true, true, 1, mAnimationFinished);
    }

    // アニメーションの変更
    public virtual bool ChangeAnime(Res.ANIMATION_INDEX index, bool changeImageparts, bool force, int playCount, UISsSprite.AnimationCallback callBackFunc)
    {
        // Without an atlas no part can be remapped, so the sprite is left untouched and false is
        // returned.
        if (Atlas == null)
        {
            return false;
        }

        SsAnimation ssa = SDGraphics.LoadAnimation(index);
        // A missing animation clears the sprite's animation but still reports success.
        if (ssa == null)
        {
            _sprite.Animation = null;
            return true;
        }

        if (changeImageparts)
        {
            SsPartRes[] parts = ssa.PartList;
            for (int i = 0; i < parts.Length; i++)
            {
                // The root part carries no image, so only child parts are matched by name.
                if (parts[i].IsRoot)
                    continue;
                if (parts[i].Name == "itemImage")
                {
                    this.ChangeParts(parts[i], mIconImageIndex);
                }
                if (parts[i].Name == "itemText")
                {
                    this.ChangeParts(parts[i], mTextImageIndex);
                }
            }
        }

        CleanupAnimation();
        _sprite.Animation = ssa;
        _sprite.UpdateAlways();


        _sprite.PlayCount = playCount;
        _sprite.AnimationFinished = mAnimationFinished;
        _sprite.Play();

        return true;
    }
    /**
     * 画像の切り替え
     */
    private void ChangeParts(SsPartRes part, int imageIndex) {
        UnityEngine.Vector2 origin;
        UnityEngine.Vector2 size;

        // テクスチャUV
        origin = Atlas.GetOffset(imageIndex);
        size = Atlas.GetSize(imageIndex);
        float us = origin.x;
        float vs = origin.y;
        float ue = origin.x + size.x;
        float ve = origin.y + size.y;

        // Corners run top-left, top-right, bottom-right, bottom-left, the same order as
        // OrgVertices below, so each UV lands on its matching vertex.
        part.UVs = new UnityEngine.Vector2[4] {
			new UnityEngine.Vector2(us,ve),
			new UnityEngine.Vector2(ue,ve),
			new UnityEngine.Vector2(ue,vs),
			new UnityEngine.Vector2(us,vs)
		};

        // 座標補正値
        UnityEngine.Vector4 pad = Atlas.GetPixelPadding(imageIndex);

        // トリムされていない画像全体のピクセルサイズ、中心座標
        size = Atlas.GetPixelSize(imageIndex);

        // Vertices sit around the untrimmed image's center, shifted by the padding. Example: pixel
        // size 100x60, pad (10,5,20,15) gives origin (40,25), size (70,40), so x runs -40..30 and
        // y runs -15..25.
        origin = new UnityEngine.Vector2((float)(size.x / 2f), (float)(size.y / 2f));
        // Padding trims the quad edges: pad.x trims the left, pad.y the top, pad.z the right and
        // pad.w the bottom.
        origin.x -= pad.x;
        origin.y -= pad.y;
        size.x -= (pad.x + pad.z);
        size.y -= (pad.y + pad.w);

        // 座標系の変換
        float xs = -origin.x;
        float ys = -(size.y - origin.y);
        float xe = (size.x - origin.x);
        float ye = origin.y;
        float z = 0.0f;

        part.OrgVertices = new UnityEngine.Vector3[4] {
			new UnityEngine.Vector3(xs, ye, z),
			new UnityEngine.Vector3(xe, ye, z),
			new UnityEngine.Vector3(xe, ys, z),
			new UnityEngine.Vector3(xs, ys, z)
		};
    }
}
