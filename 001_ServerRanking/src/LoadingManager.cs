/*
 * Runs a full-screen loading transition on one textured quad. In and Out store the effect, choose
 * an ITransitionHandler for it and set a start state. Update then moves an angle between 0 and 90
 * degrees each frame and passes it to the handler's hooks. When a hook returns true, UpdateMesh
 * rewrites the quad's UVs, vertex colors and material from the handler. Some handlers also drive
 * NGUI objects placed on the manager's UI roots: a tips panel, a mask sprite or a touch-blocking
 * collider. Fade-in calls GameMain.FinishLoadingDisp as it starts and hides the quad at the end;
 * fade-out calls StartLoadingDisp at the end and leaves the quad showing.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// ロード画面.
/// </summary>
public class LoadingManager : SingletonMonoBehaviour<LoadingManager>
{
    /// <summary>
    /// エフェクトタイプ.
    /// </summary>
    public enum EFFECT
    {
        /// <summary>
        /// In and Out handle FADE in the same branch as any value not listed in their switches.
        /// </summary>
        FADE,           // フェード.
        WIPE,           // ワイプフェード.
        /// <summary>
        /// FADE_TIPS and FADE_TIPS_PUZZLE build their fade handlers with tips set to true, so tips
        /// are created on fade-out and deleted on fade-in.
        /// </summary>
        FADE_TIPS,      // フェードtips付.
        FADE_TIPS_PUZZLE,   //パズル中のフェードtips付き
        /// <summary>
        /// Uses StartupInHandler and StartupOutHandler, and MakeTips picks the STARTUP tips scene
        /// for it.
        /// </summary>
        STARTUP,        // 起動ローディング.
    };

    /// <summary>
    /// In and Out set this before they change the state, so it already holds the current effect
    /// when a handler's onInit calls MakeTips.
    /// </summary>
    private EFFECT mEffect;

    /// <summary>
    /// 状態.
    /// </summary>
    private enum STATE
    {
        INIT,       // 初期化.
        END,        // 使用終了.
        TIPS,       // Tips表示.
        WAIT,       // 待機.
        IN_S,       // フェードインスタート.
        IN,         // フェードイン実行中.
        IN_E,       // フェードイン終了.
        OUT_S,      // フェードアウトスタート.
        OUT,        // フェードアウト実行中.
        OUT_E,      // フェードアウト終了.
    };

    /// <summary>
    /// Changed only by Update, In and Out; IsFadeIn, IsFadeOut and IsFadeFinished read their
    /// answers from it.
    /// </summary>
    private STATE mState = STATE.INIT;
    /// <summary>
    /// Transition progress in degrees. Fade-in climbs from 0 and fade-out falls from 90, and Update
    /// clamps it at the end value.
    /// </summary>
    private float mAngle = 0.0f;
    /// <summary>
    /// Set when the angle reaches its end value. IsFadeFinished also needs the state to have left
    /// the IN and OUT groups.
    /// </summary>
    private bool mFadeFinished = false;

    private GameMain mGame;
    /** 表示に必要になるアトラス */
    private JALTAROImage mAtlas;

    private MeshFilter mMeshFilter = null;
    private MeshRenderer mMeshRenderer = null;
    private Mesh mMesh = null;
    private Material mMaterial = null;
    /// <summary>
    /// True when the last handler hook asked for a redraw; Update reads it at the end of the frame,
    /// calls UpdateMesh and clears it.
    /// </summary>
    private bool mModified = false;

    /// <summary>
    /// Degrees per second, copied from the handler when a transition starts.
    /// </summary>
    private float mFadeSpeed = 0.0f;
    /// <summary>
    /// Real time when the transition started; it is used to measure how long the sweep took.
    /// </summary>
    private float mFadeTime = 0.0f;
    /// <summary>
    /// Starts as the measured sweep time and then grows each frame until it reaches the handler's
    /// maxTime.
    /// </summary>
    private float mDelayTime = 0.0f;

    private TipsMaker mTips;    // Tips.
    private UISprite mMask;     // 光

    private ITransitionHandler mHandler;

    private const int MAX_QUAD = 1;
    /// <summary>
    /// MakeMask draws the mask sprite at this depth plus 100.
    /// </summary>
    private int mBaseDepth = 100;

    public LoadingManager()
    {
        // Registers the concrete type with the singleton base before Unity runs Awake.
        SingletonMonoBehaviour<LoadingManager>.SetSingletonType(typeof(LoadingManager));
    }

    /// <summary>
    /// UIRoot is created under the main camera in AwakeSingleton and holds the tips and the mask.
    /// StateUIRoot is looked up by name and holds the ghost collider.
    /// </summary>
    public UIPanel UIRoot { get; private set; }
    public UIPanel StateUIRoot { get; private set; }

    protected UISprite GhostCollider { get; private set; }

    /// <summary>
    /// ロード中に画面をタッチ出来ないようになるやつ
    /// </summary>
    public void MakeGhostCollider()
    {
        // An existing collider is destroyed first, so repeated calls leave only one.
        if (GhostCollider != null)
        {
            DestroyObject(this.GhostCollider.gameObject);
            this.GhostCollider = null;
        }

        JALTAROImage atlasTitle = SDGraphics.LoadImage(Res.IMAGE.FADE);
        UISprite collider = Util.CreateSprite("LoadingGhostClider", this.StateUIRoot.gameObject, atlasTitle);
        // Depth 9999 puts this sprite above the other widgets on StateUIRoot.
        Util.SetSpriteInfo(collider, "2", 9999, Vector3.zero, Vector3.one, false);
        collider.type = UIBasicSprite.Type.Sliced;
        // 3000 by 3000 is meant to cover the whole screen. An alpha of 0.01 keeps the sprite
        // barely visible, but the widget collider still catches every touch.
        collider.SetDimensions(3000, 3000);
        collider.color = new Color(0f, 0f, 0f, 0.01f);
        NGUITools.AddWidgetCollider(collider.gameObject);

        this.GhostCollider = collider;
    }

    /// <summary>
    /// GhostColliderを削除する
    /// </summary>
    public void DeleteGhostCollider()
    {
        // Does nothing when there is no collider, so it can be called more than once.
        if (GhostCollider != null)
        {
            DestroyObject(this.GhostCollider.gameObject);
            this.GhostCollider = null;
        }
    }
    
    /// <summary>
    /// singleton化コールバック.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// singleton化処理.
    /// </summary>
    private void AwakeSingleton()
    {
        // Start and Init use the atlas, renderer, mesh and material filled in here, so this setup
        // has to run before Start.
        mGame = GameMain.Instance;

        mAtlas = SDGraphics.LoadImage(Res.IMAGE.FADE);

        // 静的指定.
        gameObject.isStatic = true;

        // UI描画のレイヤーを指定.
        gameObject.layer = LayerMask.NameToLayer("UI");

        // Mesh表示用.
        mMeshFilter = gameObject.GetComponent<MeshFilter>();
        // The MeshFilter and MeshRenderer are reused if they already exist and added otherwise, so
        // there is never a second pair.
        if (mMeshFilter == null)
        {
            mMeshFilter = gameObject.AddComponent<MeshFilter>();
        }
        mMeshRenderer = gameObject.GetComponent<MeshRenderer>();
        if (mMeshRenderer == null)
        {
            mMeshRenderer = gameObject.AddComponent<MeshRenderer>();
        }

		mMeshRenderer.sortingLayerName = "Forward";
		// The quad gets order 9999 in the Forward sorting layer. UIRoot is given 9998 below.
		mMeshRenderer.sortingOrder = 9999;

		// This mesh and material belong to the manager and are destroyed in OnDestroy.
		mMesh		 = new Mesh();
		mMaterial	 = new Material(SDGraphics.DefaultShader);

        // UI描画用Rootの生成.
        GameObject camera3D = Camera.main.gameObject;
        // Camera.main returns null when no camera is tagged MainCamera, so a main camera must
        // exist at this point.
        UIRoot = Util.CreateGameObject("LoadingManagerUI", camera3D).AddComponent<UIPanel>();
        UIRoot.gameObject.layer = LayerMask.NameToLayer("UI");
        UIRoot.sortingOrder = 9998;

        // GameObject.Find returns null when no active object is named StateUIRoot, and the
        // GetComponent call would then throw.
        StateUIRoot = GameObject.Find("StateUIRoot").GetComponent<UIPanel>();

        // Update moves INIT to WAIT on the first frame.
        mState = STATE.INIT;
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    private void Init(float _z, float _scale)
    {
        // Zの移動分を考慮.
        float z = gameObject.transform.localPosition.z + _z;

        // Builds one quad. Vertices are 0 bottom-left, 1 bottom-right, 2 top-left and 3 top-right,
        // and they form triangles (2,1,0) and (2,3,1).
        Vector3[] vertices     = new Vector3[4];
        Vector2[] uv       = new Vector2[4];
        int[] triangles    = new int[6];
        Color32[] colors32 = new Color32[4];
        int idx      = 0;
        int quadCount   = 0;
        // The quad starts fully transparent. It only gets a visible color after a handler hook
        // asks for a redraw.
        Color32 color   = (Color32)Color.clear;

        // 画面サイズの正確な比率
        float uiRatio = Util.UIScreenRatio();
        // 長辺基準でサイズを指定
        float size = Def.LONG_SIDE_SCREEN_SIZE * _scale * uiRatio;

        // Screen.
        Vector2 sptPos = new Vector2(0f, 0f);
        // A square with this side length is centred on the origin. Start passes a scale of 1.25,
        // so the square is 25% larger than LONG_SIDE_SCREEN_SIZE scaled by the screen ratio.
        Vector2 sptSize = new Vector2(size, size);
        // All borders are zero, so the edges sit at plus or minus size/2.
        Vector4 sptHBorder = new Vector4(0, 0, 0, 0);
        float left = sptPos.x - sptSize.x / 2.0f + sptHBorder.x;
        float top = sptPos.y + sptSize.y / 2.0f + sptHBorder.y;
        float right = sptPos.x + sptSize.x / 2.0f - sptHBorder.z;
        float bottom = sptPos.y - sptSize.y / 2.0f - sptHBorder.w;
        vertices[quadCount * 4] = new Vector3(left, bottom, z);
        vertices[quadCount * 4 + 1] = new Vector3(right, bottom, z);
        vertices[quadCount * 4 + 2] = new Vector3(left, top, z);
        vertices[quadCount * 4 + 3] = new Vector3(right, top, z);

        triangles[quadCount * 6] = quadCount * 4 + 2;
        triangles[quadCount * 6 + 1] = quadCount * 4 + 1;
        triangles[quadCount * 6 + 2] = quadCount * 4;
        triangles[quadCount * 6 + 3] = quadCount * 4 + 2;
        triangles[quadCount * 6 + 4] = quadCount * 4 + 3;
        triangles[quadCount * 6 + 5] = quadCount * 4 + 1;

        // Atlas entry 0 is used only for the first build. Later, UpdateMesh switches the UVs to
        // the handler's spriteIndex.
        Vector2 imageOffset = mAtlas.GetOffset(idx);
        Vector2 imageSize   = mAtlas.GetSize(idx);
        left   = imageOffset.x;
        top    = imageOffset.y;
        right  = imageOffset.x + imageSize.x;
        bottom = imageOffset.y + imageSize.y;

        mMaterial.mainTexture      = mAtlas.Texture;
        // The offset is reset to zero and the scale to one, so the UVs alone choose the part of
        // the atlas that is shown.
        mMaterial.mainTextureOffset = new Vector2(0, 0);
        mMaterial.mainTextureScale  = new Vector2(1.0f, 1.0f);

        // The bottom vertices get v = offset.y and the top vertices get offset.y + size.y.
        // UpdateMesh uses the same mapping.
        uv[quadCount * 4] = new Vector2(left, top);
        uv[quadCount * 4 + 1] = new Vector2(right, top);
        uv[quadCount * 4 + 2] = new Vector2(left, bottom);
        uv[quadCount * 4 + 3] = new Vector2(right, bottom);

        colors32[quadCount * 4] = color;
        colors32[quadCount * 4 + 1] = color;
        colors32[quadCount * 4 + 2] = color;
        colors32[quadCount * 4 + 3] = color;

        mMesh.vertices = vertices;
        mMesh.uv = uv;
        mMesh.triangles = triangles;
        mMesh.colors32 = colors32;
        // Normals and bounds are worked out once here; UpdateMesh changes only the UVs and colors,
        // never the vertices.
        mMesh.RecalculateNormals();
        mMesh.RecalculateBounds();
        mMeshFilter.sharedMesh = mMesh;

        mMeshRenderer.sharedMaterial = mMaterial;
    }

    /// <summary>
    /// 再計算
    /// </summary>
    private void UpdateMesh()
    {
        // Mesh.uv and Mesh.colors32 return copies. That is why the edited arrays have to be
        // assigned back below.
        Vector2[] uv = mMesh.uv;
        Color32[] colors32 = mMesh.colors32;

        // マスクと基底場所
        int imgIndex = mHandler.spriteIndex;

        int quad = 0;
        Color32 color = (Color32)mHandler.color;

        float left, top, right, bottom;
        Vector2 offset = mAtlas.GetOffset(imgIndex);
        Vector2 size = mAtlas.GetSize(imgIndex);
        left = offset.x;
        top = offset.y;
        right = offset.x + size.x;
        bottom = offset.y + size.y;

        // The material is reset first so that the handler's onUpdate can then add its own shader
        // values on top.
        mMaterial.mainTexture = mAtlas.Texture;
        mMaterial.mainTextureOffset = new Vector2(0, 0);
        mMaterial.mainTextureScale = new Vector2(1.0f, 1.0f);
        // The handler gets the UV rectangle as (left, top, right, bottom). Wipe-style handlers
        // pass it on to the shader as _FadeUV.
        mHandler.onUpdate(ref mMaterial, new Vector4(left, top, right, bottom));

        uv[quad * 4] = new Vector2(left, top);
        uv[quad * 4 + 1] = new Vector2(right, top);
        uv[quad * 4 + 2] = new Vector2(left, bottom);
        uv[quad * 4 + 3] = new Vector2(right, bottom);

        colors32[quad * 4] = color;
        colors32[quad * 4 + 1] = color;
        colors32[quad * 4 + 2] = color;
        colors32[quad * 4 + 3] = color;

        mMesh.uv = uv;
        mMesh.colors32 = colors32;
        mMeshFilter.sharedMesh = mMesh;

        mMeshRenderer.sharedMaterial = mMaterial;
    }

    /// <summary>
    /// メッシュ表示フラグ
    /// </summary>
    private bool IsMeshEnabled
    {
        get { return mMeshRenderer.enabled; }
        set { mMeshRenderer.enabled = value; }
    }

    /// <summary>
    /// 開始
    /// </summary>
    private void Start()
    {
        // The quad is pushed 9.999 units along z from the object's local z and then hidden. OUT_S
        // shows it again.
        Init(-9.999f, 1.25f);
        mMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        mMeshRenderer.receiveShadows = false;
        mMeshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
        IsMeshEnabled = false;
    }

    /// <summary>
    /// 終了時コールバック.
    /// </summary>
    private void OnDestroy()
    {
        // Frees the mesh and material made in AwakeSingleton; they are not components, so Unity
        // does not destroy them with the object.
        SDGraphics.SafeDestroy(mMeshFilter.sharedMesh);
        SDGraphics.SafeDestroy(mMeshRenderer.sharedMaterial);
    }

    /// <summary>
    /// 更新.
    /// </summary>
    private void Update()
    {
        switch (mState)
        {
            // WAIT is the idle state. Only In or Out leave it.
            case STATE.INIT:
                mState = STATE.WAIT;
                break;

            // フェードイン.
            case STATE.IN_S:
                // The loading display is ended at the start of fade-in, not at its end.
                mGame.FinishLoadingDisp();

                mFadeFinished = false;
                mAngle = 0.0f;
                // IN_S does not turn the mesh on. It relies on the mesh still showing after the
                // previous Out.
                mModified = mHandler.onInit(ref mMaterial, mAngle);

                mFadeSpeed = mHandler.speed;
                mFadeTime = Time.realtimeSinceStartup;
                mState = STATE.IN;
                break;

            case STATE.IN:
                // The angle moves by speed times frame time. At 360 degrees per second, 90 degrees
                // takes 0.25 s; at 90, one second.
                mAngle += Time.deltaTime * mFadeSpeed;
                if (mAngle >= 90.0f)
                {
                    mAngle = 90.0f;
                    mFadeFinished = true;
                    // The measured sweep time becomes the starting point of the IN_E wait.
                    mDelayTime = Time.realtimeSinceStartup - mFadeTime;
                    mState = STATE.IN_E;
                }
                // onDo also runs on the frame that clamps the angle, so the handler sees the exact
                // end value of 90.
                mModified = mHandler.onDo(mAngle);
                break;

            case STATE.IN_E:
                // Every handler here returns a maxTime of 0, and the measured time is never
                // negative, so IN_E finishes on its first frame.
                if (mDelayTime < mHandler.maxTime)
                {
                    mDelayTime += Time.smoothDeltaTime;
                }
                else
                {
                    mModified = mHandler.onFin(ref mMaterial);
                    IsMeshEnabled = false;
                    // Fade-in ends in END, not WAIT; both states do nothing until In or Out is
                    // called again.
                    mState = STATE.END;
                }
                break;

            // フェードアウト.
            case STATE.OUT_S:
                // The quad is turned back on before onInit, so it shows whatever the handler sets
                // up.
                IsMeshEnabled = true;

                mFadeFinished = false;
                mAngle = 90.0f;
                mModified = mHandler.onInit(ref mMaterial, mAngle);

                mFadeSpeed = mHandler.speed;
                mFadeTime = Time.realtimeSinceStartup;
                mState = STATE.OUT;
                break;

            case STATE.OUT:
                // Mirror of IN: the angle falls from 90 to 0, and a lower speed makes the cover
                // slower, e.g. 240 degrees per second takes 0.375 s.
                mAngle -= Time.deltaTime * mFadeSpeed;
                if (mAngle <= 0.0f)
                {
                    mAngle = 0.0f;
                    mFadeFinished = true;
                    mDelayTime = Time.realtimeSinceStartup - mFadeTime;
                    mState = STATE.OUT_E;
                }
                mModified = mHandler.onDo(mAngle);
                break;

            case STATE.OUT_E:
                if (mDelayTime < mHandler.maxTime)
                {
                    mDelayTime += Time.smoothDeltaTime;
                }
                else
                {
                    mModified = mHandler.onFin(ref mMaterial);
                    // The loading display starts only after the fade-out has covered the screen.
                    // The quad stays on until the next fade-in hides it.
                    mGame.StartLoadingDisp();
                    mState = STATE.WAIT;
                }
                break;

            case STATE.END:
                // 何もしない.
                break;

            case STATE.WAIT:
                // 何もしない.
                break;

            default:
                break;
        }

        // At most one redraw happens per frame, after every hook for that frame has run.
        if (mModified)
        {
            UpdateMesh();
            mModified = false;
        }
    }

    /// <summary>
    /// その場でフェードインするか.
    /// </summary>
    public bool IsFadeIn
    {
        get
        {
            // True for the whole fade-in, including the IN_E frame after the angle has already
            // reached 90.
            switch (mState)
            {
                case STATE.IN_S:
                case STATE.IN:
                case STATE.IN_E:
                    return true;

                default:
                    break;
            }
            return false;
        }
    }

    /// <summary>
    /// その場でフェードアウトするか.
    /// </summary>
    public bool IsFadeOut
    {
        get
        {
            switch (mState)
            {
                case STATE.OUT_S:
                case STATE.OUT:
                case STATE.OUT_E:
                    return true;

                default:
                    break;
            }
            return false;
        }
    }

    /// <summary>
    /// フェードが終了しているか.
    /// </summary>
    public bool IsFadeFinished()
    {
        // False between an In or Out call and the end of that transition, even if an earlier
        // transition had finished.
        return mFadeFinished && !IsFadeIn && !IsFadeOut;
    }

    /// <summary>
    /// Tips削除.
    /// </summary>
    private void DeleteTips()
    {
        if (mTips != null)
        {
            DestroyObject(mTips.gameObject);
            mTips = null;
        }
    }

    /// <summary>
    /// Tips生成.
    /// </summary>
    private void MakeTips()
    {
        // Any earlier tips are removed first, so only one TipsMaker exists at a time.
        DeleteTips();
        // FADE_TIPS_PUZZLE maps to the PUZZLE scene and STARTUP to STARTUP. Every other effect
        // uses NORMAL.
        SDTips.TipsDispScene dispScene = SDTips.TipsDispScene.NORMAL;
        if (mEffect == EFFECT.FADE_TIPS_PUZZLE)
        {
            dispScene = SDTips.TipsDispScene.PUZZLE;
        }
        else if (mEffect == EFFECT.STARTUP)
        {
            dispScene = SDTips.TipsDispScene.STARTUP;
        }

        // The tips are placed under UIRoot and are destroyed with DeleteTips.
        mTips = TipsMaker.Make(UIRoot.gameObject, mGame.Tips.GetPlayTipsData(dispScene), mGame.Tips.GetPlayTipsCharacterData());
    }

    /// <summary>
    /// Tips.
    /// </summary>
    public void TipsSetTapGo()
    {
        // Does nothing when no tips are shown.
        if (mTips != null)
        {
            mTips.SetTapGo();
        }
    }

    /// <summary>
    /// マスクデータの削除.
    /// </summary>
    private void DeleteMask()
    {
        if (mMask != null)
        {
            DestroyObject(mMask.gameObject);
            mMask = null;
        }
    }

    /// <summary>
    /// マスクデータの生成.
    /// </summary>
    private void MakeMask()
    {
        // 削除してから作る.
        DeleteMask();

        // Uses sprite "2" from the FADE atlas at depth mBaseDepth + 100, which is 200 with the
        // default.
        UISprite sprite = Util.CreateSprite("Mask", UIRoot.gameObject, mAtlas);
        Util.SetSpriteInfo(sprite, "2", mBaseDepth + 100,
            Vector3.zero, Vector3.one, false);
        sprite.type            = UIBasicSprite.Type.Advanced;
        sprite.leftType        = UIBasicSprite.AdvancedType.Sliced;
        sprite.rightType       = UIBasicSprite.AdvancedType.Sliced;
        sprite.topType         = UIBasicSprite.AdvancedType.Sliced;
        sprite.bottomType      = UIBasicSprite.AdvancedType.Sliced;
        sprite.centerType      = UIBasicSprite.AdvancedType.Sliced;
        // Sized to the fade-screen constants and drawn in opaque white. The GDTegra3 handlers then
        // set its alpha through MaskColor.
        sprite.SetDimensions(Def.FADE_SCREEN_X, Def.FADE_SCREEN_Y);
        sprite.color           = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        mMask = sprite;
    }

    /// <summary>
    /// マスク色.
    /// </summary>
    public Color MaskColor
    {
        set
        {
            // Does nothing until MakeMask has created a mask.
            if (mMask != null)
            {
                mMask.color = value;
            }
        }
    }

    /// <summary>
    /// マスクの有効化.
    /// </summary>
    public bool MaskEnabled
    {
        set
        {
            // Does nothing until MakeMask has created a mask. Turning the mask off does not
            // destroy it.
            if (mMask != null)
            {
                NGUITools.SetActive(mMask.gameObject, value);
            }
        }
    }

    /// <summary>
    /// フェードイン開始.
    /// </summary>
    public void In(EFFECT effect, bool isInPuzzle = false)
    {
        // Calling In during a running transition swaps the handler and restarts from angle 0 on
        // the next Update.
        mEffect = effect;
        switch (effect)
        {
            case EFFECT.FADE_TIPS:
            case EFFECT.FADE_TIPS_PUZZLE:
                // When SDGraphics.IsGDTegra3 is true, the GDTegra3 handler fades a mask sprite
                // instead of the quad.
                if (SDGraphics.IsGDTegra3)
                {
                    mHandler = new GDTegra3FadeInHandler(true);
                }
                else
                {
                    mHandler = new FadeInHandler(true);
                }
                break;

            case EFFECT.WIPE:
                mHandler = new WipeInHandler();
                break;

            case EFFECT.STARTUP:
                mHandler = new StartupInHandler();
                break;

            case EFFECT.FADE:
            default:
                if (SDGraphics.IsGDTegra3)
                {
                    mHandler = new GDTegra3FadeInHandler(false);
                }
                else
                {
                    mHandler = new FadeInHandler(false);
                }
                break;
        }

        // Clearing the flag here makes IsFadeFinished false right away, before Update reaches
        // IN_S.
        mAngle = 0.0f;
        mFadeFinished = false;
        mState = STATE.IN_S;
    }

    /// <summary>
    /// フェードアウト開始.
    /// </summary>
    public void Out(EFFECT effect, bool isOutPuzzle = false)
    {
        // Like In, but the sweep starts at 90 and the matching out-handlers are used.
        mEffect = effect;
        switch (effect)
        {
            case EFFECT.FADE_TIPS:
            case EFFECT.FADE_TIPS_PUZZLE:
                if (SDGraphics.IsGDTegra3)
                {
                    mHandler = new GDTegra3FadeOutHandler(true);
                }
                else
                {
                    mHandler = new FadeOutHandler(true);
                }
                break;

            case EFFECT.WIPE:
                mHandler = new WipeOutHandler();
                break;

            case EFFECT.STARTUP:
                mHandler = new StartupOutHandler();
                break;

            case EFFECT.FADE:
            default:
                if (SDGraphics.IsGDTegra3)
                {
                    mHandler = new GDTegra3FadeOutHandler(false);
                }
                else
                {
                    mHandler = new FadeOutHandler(false);
                }
                break;
        }

        // Fade-out counts the angle down from 90 to 0.
        mAngle = 90.0f;
        mFadeFinished = false;
        mState = STATE.OUT_S;
    }

    /// <summary>
    /// 共通インターフェイス.
    /// </summary>
    private interface ITransitionHandler
    {
        /* 変化開始 */
        bool onInit(ref Material mat, float angle);
        /* 実行ループ */
        bool onDo(float angle);
        /* 変化終了 */
        bool onFin(ref Material mat);

        /// <summary>
        /// color is copied to all four vertex colors, spriteIndex chooses the atlas entry, speed is
        /// in degrees per second and maxTime is the extra wait in seconds. A true return from
        /// onInit, onDo or onFin schedules UpdateMesh for that frame.
        /// </summary>
        Color color { get; }
        int spriteIndex { get; }
        float speed { get; }
        float maxTime { get; }

        /// <summary>
        /// Called inside UpdateMesh after the material reset, with the UV rectangle of the chosen
        /// atlas entry.
        /// </summary>
        void onUpdate(ref Material mat, Vector4 uv);
    }

    /// <summary>
    /// フェードインタイプ.
    /// </summary>
    private class FadeInHandler : LoadingManager.ITransitionHandler
    {
        public FadeInHandler(bool tips)
        {
            // When true, onInit deletes any tips that are showing.
            this.tips = tips;
        }

        public Color color
        {
            get;
            private set;
        }

        public int spriteIndex
        {
            get { return 2; }
        }

        public float speed
        {
            get { return (360.0f); }
        }

        public float maxTime
        {
            get { return 0.0f; }
        }

        public bool onInit(ref Material mat, float angle)
        {
            // The quad starts as opaque white, so it covers the screen before it fades away.
            color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			mat.shader = SDGraphics.DefaultShader;

            if (tips)
            {
                LoadingManager.Instance.DeleteTips();
            }

            return (true);
        }

        public bool onDo(float angle)
        {
            // Alpha is 1 - sin(angle): 1 at 0 degrees, 0.5 at 30 and 0 at 90, so the cover
            // disappears as the angle rises.
            float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
            color = new Color(1.0f, 1.0f, 1.0f, 1.0f - sin);
            return (true);
        }

        public bool onFin(ref Material mat)
        {
            // No redraw is needed here, because Update hides the mesh right after onFin.
            return (false);
        }

        public void onUpdate(ref Material mat, Vector4 uv)
        {
            // Do nothing.
        }

        private bool tips;
    };

    /// <summary>
    /// フェードアウトタイプ.
    /// </summary>
    private class FadeOutHandler : LoadingManager.ITransitionHandler
    {
        public FadeOutHandler(bool tips)
        {
            // When true, onInit shows the tips and onDo leaves the quad transparent.
            this.tips = tips;
        }

        public Color color
        {
            get;
            private set;
        }

        public int spriteIndex
        {
            get { return 2; }
        }

        public float speed
        {
            get { return (240.0f); }
        }

        public float maxTime
        {
            get { return 0.0f; }
        }

        public bool onInit(ref Material mat, float angle)
        {
            // The quad starts fully transparent; the tips branch keeps it that way for the whole
            // sweep.
            color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			mat.shader = SDGraphics.DefaultShader;

            if (tips)
            {
                LoadingManager.Instance.MakeTips();
            }

            return (true);
        }

        public bool onDo(float angle)
        {
            if (tips)
            {
            }
            else
            {
                // As the angle falls from 90 to 0, alpha rises from 0 to 1 and the screen is
                // covered.
                float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
                color = new Color(1.0f, 1.0f, 1.0f, 1.0f - sin);
            }
            return (true);
        }

        public bool onFin(ref Material mat)
        {
            if (tips)
            {
                // With tips, the quad is set to transparent black. Returning true redraws it with
                // that color.
                color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            }
            return (true);
        }

        public void onUpdate(ref Material mat, Vector4 uv)
        {
            // Do nothing.
        }

        private bool tips;
    };

    /// <summary>
    /// フェードインタイプ.
    /// </summary>
    private class GDTegra3FadeInHandler : LoadingManager.ITransitionHandler
    {
        public GDTegra3FadeInHandler(bool tips)
        {
            this.tips = tips;
        }

        public Color color
        {
            get;
            private set;
        }

        public int spriteIndex
        {
            get { return 2; }
        }

        public float speed
        {
            get { return (360.0f); }
        }

        public float maxTime
        {
            get { return 0.0f; }
        }

        public bool onInit(ref Material mat, float angle)
        {
            color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

			mat.shader = SDGraphics.DefaultShader;

            if (tips)
            {
                LoadingManager.Instance.DeleteTips();
            }

            // Changes the mask only if GDTegra3FadeOutHandler created one earlier.
            LoadingManager.Instance.MaskColor = color;

            // Returns false so the quad keeps its last color, and the mask does the fade.
            return (false);
        }

        public bool onDo(float angle)
        {
            float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
            color = new Color(1.0f, 1.0f, 1.0f, 1.0f - sin);

            LoadingManager.Instance.MaskColor = color;

            return (false);
        }

        public bool onFin(ref Material mat)
        {
            // The mask made during fade-out is destroyed when the fade-in completes.
            LoadingManager.Instance.DeleteMask();
            return (false);
        }

        public void onUpdate(ref Material mat, Vector4 uv)
        {
            // Do nothing.
        }

        private bool tips;
    };

    /// <summary>
    /// フェードアウトタイプ.
    /// </summary>
    private class GDTegra3FadeOutHandler : LoadingManager.ITransitionHandler
    {
        public GDTegra3FadeOutHandler(bool tips)
        {
            this.tips = tips;
        }

        public Color color
        {
            get;
            private set;
        }

        public int spriteIndex
        {
            get { return 2; }
        }

        public float speed
        {
            get { return (240.0f); }
        }

        public float maxTime
        {
            get { return 0.0f; }
        }

        public bool onInit(ref Material mat, float angle)
        {
            color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			mat.shader = SDGraphics.DefaultShader;

            if (tips)
            {
                LoadingManager.Instance.MakeTips();
            }

            // The mask is created after the tips and starts transparent, then fades to opaque in
            // onDo.
            LoadingManager.Instance.MakeMask();
            LoadingManager.Instance.MaskColor = color;

            // The one true return redraws the quad with the transparent color, and later hooks
            // leave it alone.
            return (true);
        }

        public bool onDo(float angle)
        {
            if (tips)
            {
            }
            else
            {
                float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
                color = new Color(1.0f, 1.0f, 1.0f, 1.0f - sin);

                LoadingManager.Instance.MaskColor = color;
            }

            return (false);
        }

        public bool onFin(ref Material mat)
        {
            if (tips)
            {
                color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                // With tips, the mask is hidden but kept, so the tips stay visible.
                LoadingManager.Instance.MaskEnabled = false;
            }
            return (false);
        }

        public void onUpdate(ref Material mat, Vector4 uv)
        {
            // Do nothing.
        }

        private bool tips;
    };

    /// <summary>
    /// フェードインタイプ.
    /// </summary>
    private class WipeInHandler : LoadingManager.ITransitionHandler
    {
        public WipeInHandler()
        {
        }

        public Color color
        {
            get;
            private set;
        }

        public int spriteIndex
        {
            // Atlas entry 3 supplies the UV rectangle that the wipe shader receives as _FadeUV.
            get { return 3; }
        }

        public float speed
        {
            // 90 degrees per second, so the wipe takes one second.
            get { return (90.0f); }
        }

        public float maxTime
        {
            get { return 0.0f; }
        }

        public float angle
        {
            get;
            private set;
        }

        public bool onInit(ref Material mat, float angle)
        {
            color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            // The angle is stored so that onUpdate can pass it to the shader.
            this.angle = angle;
			mat.shader = SDGraphics.WipeShader;
            return (true);
        }

        public bool onDo(float angle)
        {
            this.angle = angle;
            // Returning true each frame makes UpdateMesh push the new angle to the shader every
            // frame.
            return (true);
        }

        public bool onFin(ref Material mat)
        {
            return (false);
        }

        public void onUpdate(ref Material mat, Vector4 uv)
        {
            // The wipe shader reads its progress from _Angle and the atlas rectangle from _FadeUV.
            mat.SetFloat("_Angle", angle);
            mat.SetVector("_FadeUV", uv);
        }
    };

    /// <summary>
    /// フェードアウトタイプ.
    /// </summary>
    private class WipeOutHandler : LoadingManager.ITransitionHandler
    {
        public WipeOutHandler()
        {
        }

        public Color color
        {
            get;
            private set;
        }

        public int spriteIndex
        {
            get { return 3; }
        }

        public float speed
        {
            // 60 degrees per second, so the wipe-out takes 1.5 s.
            get { return (60.0f); }
        }

        public float maxTime
        {
            get { return 0.0f; }
        }

        public float angle
        {
            get;
            private set;
        }

        public bool onInit(ref Material mat, float angle)
        {
            color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            this.angle = angle;
			mat.shader = SDGraphics.WipeShader;
            return (true);
        }

        public bool onDo(float angle)
        {
            this.angle = angle;
            return (true);
        }

        public bool onFin(ref Material mat)
        {
            return (false);
        }

        public void onUpdate(ref Material mat, Vector4 uv)
        {
            mat.SetFloat("_Angle", angle);
            mat.SetVector("_FadeUV", uv);
        }
    };

    /// <summary>
    /// フェードインタイプ.
    /// </summary>
    private class StartupInHandler : LoadingManager.ITransitionHandler
    {
        /// <summary>
        /// Fixed opaque vertex color for the startup wipe.
        /// </summary>
        private static readonly Color C = new Color(1.0f, 0.75f, 0.0f, 1.0f);

        public StartupInHandler()
        {
        }

        public Color color
        {
            get;
            private set;
        }

        public int spriteIndex
        {
            get { return 3; }
        }

        public float speed
        {
            // At 55 degrees per second the full sweep takes about 1.64 s.
            get { return (55.0f); }
        }

        public float maxTime
        {
            get { return 0.0f; }
        }

        public float angle
        {
            get;
            private set;
        }

        public bool onInit(ref Material mat, float angle)
        {
            // Touches are blocked during the startup reveal; onFin removes the collider.
            LoadingManager.Instance.MakeGhostCollider();
            color = StartupInHandler.C;
            // Angles below 84 are raised to 84. With speed 55 the shader is held at 84 for about
            // 1.53 s and then sweeps 84 to 90 in about 0.11 s.
            this.angle = Mathf.Max(84.0f, angle);
			mat.shader = SDGraphics.WipeShader;
            LoadingManager.Instance.DeleteTips();
            return (true);
        }

        public bool onDo(float angle)
        {
            this.angle = Mathf.Max(84.0f, angle);
            return (true);
        }

        public bool onFin(ref Material mat)
        {
            // Removes the collider that onInit created.
            LoadingManager.Instance.DeleteGhostCollider();
            return (false);
        }

        public void onUpdate(ref Material mat, Vector4 uv)
        {
            mat.SetFloat("_Angle", angle);
            mat.SetVector("_FadeUV", uv);
        }
    };

    /// <summary>
    /// フェードアウトタイプ.
    /// </summary>
    private class StartupOutHandler : LoadingManager.ITransitionHandler
    {
        /// <summary>
        /// The fade runs from C1 at 90 degrees to C2 at 0 degrees.
        /// </summary>
        private static readonly Color C1 = new Color(1.0f, (119.0f / 255.0f), (34.0f / 255.0f), 1.0f);
        private static readonly Color C2 = new Color((200.0f / 255.0f), (230.0f / 255.0f), (120.0f / 255.0f), 1.0f);

        public StartupOutHandler()
        {
        }

        public Color color
        {
            get;
            private set;
        }

        public int spriteIndex
        {
            get { return 2; }
        }

        public float speed
        {
            get { return (240.0f); }
        }

        public float maxTime
        {
            get { return 0.0f; }
        }

        public float angle
        {
            get;
            private set;
        }

        public bool onInit(ref Material mat, float angle)
        {
            color = StartupOutHandler.C1;
            this.angle = angle;
			mat.shader = SDGraphics.DefaultShader;
            // Tips are always created for this effect, whatever the tips flag would be elsewhere.
            LoadingManager.Instance.MakeTips();
            return (true);
        }

        public bool onDo(float angle)
        {
            float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
            // t = 1 - sin(angle): 0 at 90 gives C1, 0.5 at 30 gives the midpoint and 1 at 0 gives
            // C2.
            color = Color.Lerp(StartupOutHandler.C1, StartupOutHandler.C2, 1.0f - sin);
            this.angle = angle;
            return (true);
        }

        public bool onFin(ref Material mat)
        {
            // Returns true so the final color is drawn one last time.
            return (true);
        }

        public void onUpdate(ref Material mat, Vector4 uv)
        {
            // Do nothing.
        }
    };
}
