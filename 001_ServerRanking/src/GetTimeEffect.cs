/*
 * Shows one fixed sprite from the in-game atlas as a timed popup. Init builds the sprite and hides
 * it when a delay is given. Update reveals it once the delay has run out, then lifts it 50 units
 * per second, grows it from 0.9 scale and fades it over one second before destroying its
 * GameObject.
 */
using UnityEngine;

/**
 * タイム獲得演出
 */
public class GetTimeEffect : MonoBehaviour
{
    private UISprite mSprite;
    private Color mColor;
    private float mTime;
    private float mScale;
    private float mDelayTime = 0.0f;
    private Vector3 mPos;

    void Start()
    {
    }
	
    void Update()
    {
        // 遅延
        if( mDelayTime > 0.0f )
        {
            // The sprite is shown in the same frame the delay ends, and animation starts at once.
            mDelayTime -= Time.deltaTime;
            if( mDelayTime <= 0.0f )
            {
                mSprite.enabled = true;
            }
            else
            {
                return;
            }
        }

        // 透明度
        mTime -= Time.deltaTime;
        // Alpha equals the remaining time, so it runs from 1 to 0 over one second.
        mSprite.color = new Color( mColor.r, mColor.g, mColor.b, mTime );

        // 拡大
        mScale += Time.deltaTime;
        gameObject.transform.localScale = new Vector3( mScale, mScale, 1.0f );

        // 上に移動
        mPos.y += Time.deltaTime * 50.0f;
        gameObject.transform.localPosition = mPos;

        if( mTime <= 0.0f )
        {
            Destroy( this.gameObject );
        }
    }

    public void Init( int time, Def.TILE_KIND kind, float delay )
    {
        JALTAROImage atlas = SDGraphics.LoadImage( Res.IMAGE.INGAME );

        mColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        mSprite = Util.CreateSprite( "Num", this.gameObject, atlas);
        Util.SetSpriteInfo( mSprite, "295", 50, new Vector3( 0.0f, 0.0f, 0.0f ), Vector3.one, false, UIWidget.Pivot.Center );
        mSprite.color = mColor;

        if( delay > 0.0f )
        {
            mSprite.enabled = false;
        }

        mTime = 1.0f;
        mScale = 0.9f;
        mDelayTime = delay;
        // The rise starts from the position set before Init.
        mPos = transform.localPosition;
    }
}
