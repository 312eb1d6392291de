/*
 * Shows a floating score popup. Init clamps the score to 99999, picks a tint from the tile kind
 * and splits the score into decimal digits, building one digit sprite per digit when there is no
 * delay. Update then animates the object each frame by the public kind field. Every mode first
 * waits out the delay and builds the digits when it ends, then NORMAL rises, grows and fades,
 * while BOUND and BOUND2 bounce on their start height before fading out. Each mode destroys its
 * own GameObject when its timer runs out, and Init has to run before the first Update because it
 * loads the atlas and digit arrays.
 */
using UnityEngine;

/**
 * スコア獲得演出
 */
public class GetScoreEffect : MonoBehaviour
{
    private static int MAX_SCORE= 99999;
	/// <summary>
	/// Digit count of MAX_SCORE, here 5. It sizes mNum and num, so a clamped score always fits.
	/// </summary>
	private static int MAX_SCORE_RANK = MAX_SCORE.ToString().Length;
    /// <summary>
    /// Indexed by the tile kind passed to Init. Kinds past the last entry get plain white.
    /// </summary>
    private static Color[] ColorTbl =
    {
        new Color( 255.0f/255.0f, 45.0f /255.0f,  25.0f /255.0f,  255.0f/255.0f ),  // レッド
        new Color(  13.0f/255.0f, 134.0f/255.0f, 255.0f/255.0f,  255.0f/255.0f ),  // ブルー
        new Color(  18.0f/255.0f, 178.0f/255.0f,   0.0f/255.0f,  255.0f/255.0f ),  // グリーン
        new Color( 255.0f/255.0f, 217.0f/255.0f,   0.0f/255.0f,  255.0f/255.0f ),  // イエロー
        new Color( 255.0f/255.0f, 127.0f/255.0f,   0.0f/255.0f,  255.0f/255.0f ),  // オレンジ
        new Color( 188.0f/255.0f,  79.0f/255.0f, 255.0f/255.0f,  255.0f/255.0f ),  // パープル
        new Color( 255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f,  255.0f/255.0f ),  // サプライズ
    };

    public enum KIND
    {
        NORMAL = 0,
        BOUND,   // 上に上がって下に落ちていく
        BOUND2,  // BOUNDで拡大していく
    };

    /// <summary>
    /// Number of digits actually present in the score. It is 0 when the score is 0 or negative, and
    /// then no sprites are made and the effect only runs its timers.
    /// </summary>
    private int  mKeta;
    private Color mColor;
    private float mTime;
    private float mScale;
    private float mDelayTime = 0.0f;
    private Vector3 mPos;

    // 下に落ちてくアニメーション用
    private Vector3 mBoundBasePos;
    private float   mBoundFallSpeed;
    /// <summary>
    /// 0 while bouncing, 512 * 8 while waiting, and 1024 * 8 while fading out.
    /// </summary>
    private int     mBoundState;

    public float time{  get{ return mTime; } set{ mTime = value; } }
    public float scale{ get{ return mScale; } set{ mScale = value; } }

    public KIND kind;

    /// <summary>
    /// Element i holds digit i counted from the ones place. Entries stay null until the digits are
    /// built, after Init or when the delay ends.
    /// </summary>
    SimpleSprite[] mNum = new SimpleSprite[MAX_SCORE_RANK];

    private JALTAROImage atlas;
    int[] num;

    void Start()
    {
    }
	
    void Update()
    {
        // The default label falls through to NORMAL, so an out-of-range kind animates like NORMAL.
        switch(kind)
        {
        default:
        case KIND.NORMAL:
            {
                // 遅延
                if( mDelayTime > 0.0f )
                {
                    // When the delay runs out, the digits are created and animation continues in
                    // the same frame. Until then the method returns without touching the
                    // transform.
                    mDelayTime -= Time.deltaTime;
                    if( mDelayTime <= 0.0f )
                    {
                        for( int i = 0; i < mKeta; i++ )
                        {
                            // Digits sit 20 units apart and are centred on the object, with the
                            // ones digit on the right. With 3 digits, i = 0, 1, 2 give x = 20, 0,
                            // -20. The sprite index is 74 plus the digit value.
                            mNum[i] = Util.CreateSimpleSprite( "Num", this.gameObject, atlas, 74 + num[i], UIWidget.Pivot.Center, new Vector3( 20.0f * (mKeta / 2.0f) - 10.0f - 20.0f * i, 0.0f, 0.0f ), Vector3.one );
                            mNum[i].Color = mColor;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
        
                // 透明度
                mTime -= Time.deltaTime;
                for( int i = 0; i < mKeta; i++ )
                {
                    // Alpha is the remaining time, going from 1 to 0 over one second while scale
                    // grows from 0.9 at 1 per second.
                    mNum[i].Color = new Color( mColor.r, mColor.g, mColor.b, mTime );
                }
 
                // 拡大
                mScale += Time.deltaTime;
                gameObject.transform.localScale = new Vector3( mScale, mScale, 1.0f );
 
                // 上に移動
                mPos.y += Time.deltaTime * 50.0f;
                gameObject.transform.localPosition = mPos;
        
                // 消える
                if( mTime <= 0.0f )
                {
                    Destroy( this.gameObject );
                }
            }
            break;

        // 上に上がって落ちるアニメーションを行うが．
        // 消えるときに即座に消えるのではなく，一定時間かけて消える
        case KIND.BOUND:
            {
                // 遅延
                if( mDelayTime > 0.0f )
                {
                    mDelayTime -= Time.deltaTime;
                    if( mDelayTime <= 0.0f )
                    {
                        for( int i = 0; i < mKeta; i++ )
                        {
                            mNum[i] = Util.CreateSimpleSprite( "Num", this.gameObject, atlas, 74 + num[i], UIWidget.Pivot.Center, new Vector3( 20.0f * (mKeta / 2.0f) - 10.0f - 20.0f * i, 0.0f, 0.0f ), Vector3.one );
                            mNum[i].Color = mColor;
                        }
                        // Bouncing starts from wherever mPos is when the delay ends, launching
                        // upward at 750 units per second.
                        mBoundBasePos = mPos;
                        mBoundFallSpeed = 750.0f;
                        mBoundState = 0;
                    }
                    else
                    {
                        return;
                    }
                }
        
                switch( mBoundState )
                {
                // 上に上がって，下に落ちてくる
                case 0:
                    {
                        // 拡大
                        gameObject.transform.localScale = new Vector3( mScale, mScale, 1.0f );
 
                        // 移動
                        mBoundFallSpeed -= 3000.0f * Time.deltaTime;
                        // Speed falls by 3000 per second, so the first rise peaks after about 0.25
                        // seconds. Leaving aside per-frame error, the landing speeds shrink by 3/4
                        // each time (750, 562.5, 421.9 and so on). After about ten landings the
                        // rebound drops to 50 or less, and the bounce stops.
                        mPos.y += Time.deltaTime * mBoundFallSpeed;
                        if( mPos.y < mBoundBasePos.y )
                        {
                            // Snapping back to the base height keeps the digits from ever sinking
                            // below their start position.
                            mPos.y = mBoundBasePos.y;
                            mBoundFallSpeed = - mBoundFallSpeed * (3.0f / 4.0f);
                            if( Mathf.Abs( mBoundFallSpeed ) <= 50.0f )
                            {
                                mBoundState = 512 * 8;
                                // The wait timer starts at 0, so the wait state passes straight on
                                // to the fade on its next frame.
                                mTime = 0.0f;
                            }
                        }
                        gameObject.transform.localPosition = mPos;
                    }
                    break;
 
                // 消えるまで，動かずに待機
                case 512 * 8:
                    {
                        mTime -= Time.deltaTime;
                        if( mTime <= 0.0f )
                        {
                            mBoundState = 1024 * 8;
                            mTime = 0.5f;
                        }
                    }
                    break;

                // 0.5秒かけて消える
                case 1024 * 8:
                    {
                        mTime -= Time.deltaTime;
                        for( int i = 0; i < mKeta; i++ )
                        {
                            // Dividing by 0.5 maps the half-second fade onto alpha 1 to 0.
                            mNum[i].Color = new Color( mColor.r, mColor.g, mColor.b, mTime / 0.5f );
                        }
                        if( mTime <= 0.0f )
                        {
                            Destroy( this.gameObject );
                        }
                    }
                    break;
                }
            }
            break;
 
         // 消えるときにスケールを大きくしながら消えていく．
         case KIND.BOUND2:
            {
                // 遅延
                if( mDelayTime > 0.0f )
                {
                    mDelayTime -= Time.deltaTime;
                    if( mDelayTime <= 0.0f )
                    {
                        for( int i = 0; i < mKeta; i++ )
                        {
                            // Same digit layout and bounce start as the other two modes.
                            mNum[i] = Util.CreateSimpleSprite( "Num", this.gameObject, atlas, 74 + num[i], UIWidget.Pivot.Center, new Vector3( 20.0f * (mKeta / 2.0f) - 10.0f - 20.0f * i, 0.0f, 0.0f ), Vector3.one );
                            mNum[i].Color = mColor;
                        }
                        mBoundBasePos = mPos;
                        mBoundFallSpeed = 750.0f;
                        mBoundState = 0;
                    }
                    else
                    {
                        return;
                    }
                }
         
                switch( mBoundState )
                {
                // 上に上がって，下に落ちてくる
                case 0:
                    {
                        // 拡大
                        gameObject.transform.localScale = new Vector3( mScale, mScale, 1.0f );
 
                        // 移動
                        mBoundFallSpeed -= 3000.0f * Time.deltaTime;
                        mPos.y += Time.deltaTime * mBoundFallSpeed;
                        if( mPos.y < mBoundBasePos.y )
                        {
                            mPos.y = mBoundBasePos.y;
                            mBoundFallSpeed = - mBoundFallSpeed * (3.0f / 4.0f);
                            if( Mathf.Abs( mBoundFallSpeed ) <= 50.0f )
                            {
                                mBoundState = 512 * 8;
                                // BOUND2 holds still for 0.1 seconds before its fade, unlike
                                // BOUND.
                                mTime = 0.1f;
                            }
                        }
                        gameObject.transform.localPosition = mPos;
                    }
                    break;

                // 消えるまで，動かずに待機
                case 512 * 8:
                    {
                        mTime -= Time.deltaTime;
                        if( mTime <= 0.0f )
                        {
                            mBoundState = 1024 * 8;
                            mTime = 1.0f;
                        }
                    }
                    break;

                // スケールを大きくしながら消えていく
                case 1024 * 8:
                    {
                        // 拡大
                        mScale += Time.deltaTime * 3.0f;
 
                        // 透明度
                        mTime -= Time.deltaTime;
                        for( int i = 0; i < mKeta; i++ )
                        {
                            mNum[i].Color = new Color( mColor.r, mColor.g, mColor.b, mTime );
                        }
 
                        gameObject.transform.localScale = new Vector3( mScale, mScale, 1.0f );
 
                        // 消える
                        if( mTime <= 0.0f )
                        {
                            Destroy( this.gameObject );
                        }
                    }
                    break;
                }
            }
            break;
        }
    }

    public void Init( int score, Def.TILE_KIND kind, float delay )
    {
        atlas = SDGraphics.LoadImage( Res.IMAGE.INGAME );

        // Larger scores are clamped, so the digit count never exceeds MAX_SCORE_RANK.
        if( score > MAX_SCORE )
        {
            score = MAX_SCORE;
        }

        if( kind >= (Def.TILE_KIND)ColorTbl.Length )
        {
            mColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        else
        {
            mColor = ColorTbl[(int)kind];
        }

        mKeta = 0;
        num = new int[MAX_SCORE_RANK];

        // Digits are stored from least significant upward: 1234 gives num = {4, 3, 2, 1} and mKeta
        // = 4.
        while( score > 0 )
        {
            num[mKeta] = score % 10;
            mKeta++;
            score /= 10;
        }

        // With a positive delay, the sprites are built later in Update instead, once mDelayTime
        // reaches 0.
        if( delay <= 0.0f )
        {
            for( int i = 0; i < mKeta; i++ )
            {
                mNum[i] = Util.CreateSimpleSprite( "Num", this.gameObject, atlas, 74 + num[i], UIWidget.Pivot.Center, new Vector3( 20.0f * (mKeta / 2.0f) - 10.0f - 20.0f * i, 0.0f, 0.0f ), Vector3.one );
                mNum[i].Color = mColor;

                if( delay > 0.0f )
                {
                    mNum[i].enabled = false;
                }
            }
        }

        mTime = 1.0f;
        mScale = 0.9f;
        mDelayTime = delay;
        // The start position is taken from the transform at call time, so the caller must place
        // the object before calling Init.
        mPos = transform.localPosition;
        mBoundBasePos = mPos;
        mBoundFallSpeed = 750.0f;
        mBoundState = 0;
    }
}
