/*
 * Base MonoBehaviour for a game state. Start finds a UI root by name, creates a child root named
 * after the runtime type, and starts the LoadGameState coroutine; Unload starts UnloadGameState.
 * Subclasses override those coroutines and call LoadGameStateFinished or UnloadGameStateFinished,
 * which the two polling methods report. The class also runs full-screen fade coroutines. GrayOut,
 * GrayIn and their second variants share one sprite and two flags, so starting one direction stops
 * a fade running in the other. CameraFlash uses a separate white sprite and ignores those flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameState : MonoBehaviour
{
        /// <summary>
        /// Set in Start from GameMain.Instance.
        /// </summary>
        public GameMain mGame = null;

        /// <summary>
        /// Parent of every overlay sprite this class creates, so the fade and flash coroutines need
        /// Start to have run first.
        /// </summary>
        public GameObject mRoot = null;
        private UISprite mGrayScreen = null;
        private UISprite mWhiteScreen = null;
        /// <summary>
        /// Target alpha of GrayOut2 and starting alpha of GrayIn2, against 0.5 for GrayOut and
        /// GrayIn.
        /// </summary>
        private static float GRAY_OUT2_ALPHA = 0.8f;

        /// <summary>
        /// Static, so one value is shared by all states; nothing in this class reads or writes it.
        /// </summary>
        public static bool isLoading = false;   //!< ゲームシーンを読み込み中か？

        //ロードが終了したらtrue、 初期化の終了に使う
        private bool mLoadFinished = false;
        /// <summary>
        /// Reset by Unload and set by UnloadGameStateFinished.
        /// </summary>
        private bool mUnloadFinished = false;

        /// <summary>
        /// Each fade sets its own flag and clears the opposite one. A running loop rechecks its
        /// flag after every frame and stops once it is cleared.
        /// </summary>
        private bool mGrayOutFuncEnable;
        private bool mGrayInFuncEnable;

        #region MemberMethod

        /// <summary>
        /// Found by name in Start; GameObject.Find returns null when no active object has that
        /// name.
        /// </summary>
        public GameObject StateUIRoot { get; private set; } 

        //! ルートになるStateUIRoot以下のオブジェクトの名前を返す
        //! サブクラスでオーバーライドしたい場合は使用
        protected virtual string GetParentGameObjectName()
        {
                return "StateUIRoot";
        }

        /// <summary>
        /// The order matters: mGame and mRoot are set before the coroutine starts, so a
        /// LoadGameState override can use them.
        /// </summary>
        public virtual void Start()
        {
                mGame = GameMain.Instance;
                StateUIRoot = GameObject.Find(GetParentGameObjectName());

                // A subclass named TitleState, for example, gets a root called "TitleStateRoot".
                mRoot = Util.CreateGameObject(GetType().Name.ToString() + "Root", StateUIRoot);

                // Reset before the coroutine starts, so isLoadFinished reads false until the
                // subclass reports completion.
                mLoadFinished = false;

                this.StartCoroutine("LoadGameState");
        }

        // シーン遷移時にGameMain.CurrentStateから外されたときに呼ばれる
        public virtual void Unload()
        {
                mUnloadFinished = false;
                this.StartCoroutine("UnloadGameState");
        }

        public virtual void Update()
        {
        }

        // 画面全体のGrayOut
        public IEnumerator GrayOut()
        {
                // Created on first use at depth 49 and fully transparent. A sprite destroyed by
                // GrayIn compares equal to null, so the next call recreates it.
                if (mGrayScreen == null)
                {
                        var obj = SDGraphics.LoadImage(Res.IMAGE.FADE);
                        mGrayScreen = Util.CreateSprite("GrayScreen", mRoot, obj);
                        Util.SetSpriteInfo(mGrayScreen, "1", 49, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
                        mGrayScreen.type = UIBasicSprite.Type.Advanced;
                        mGrayScreen.leftType = mGrayScreen.rightType = mGrayScreen.topType = mGrayScreen.bottomType = mGrayScreen.centerType = UIBasicSprite.AdvancedType.Sliced;

                        mGrayScreen.SetDimensions(Def.FADE_SCREEN_X, Def.FADE_SCREEN_Y);
                        mGrayScreen.color = new Color(1.0f, 1.0f, 1.0f, 0);
                }

                // 両方のフラグを立てているとInを抜けることがあるので下のifで対策
                if (mGrayInFuncEnable)
                {
                        mGrayInFuncEnable = false;
                }
                // Alpha restarts at 0 whatever the sprite shows, so calling this over an existing
                // gray drops it back before ramping up.
                mGrayOutFuncEnable = true;

                // Steps of 0.06 reach 0.48 after eight frames, and the ninth step to 0.54 is
                // clamped to 0.5, so the fade takes about nine frames.
                float alpha = 0.0f;
                while (alpha < 0.5f)
                {
                        alpha += 0.06f;
                        if (alpha > 0.5f)
                        {
                                alpha = 0.5f;
                        }
                        mGrayScreen.color = new Color(1.0f, 1.0f, 1.0f, alpha);
                        yield return 0;
                        // Checked after the frame wait, so a GrayIn started meanwhile stops this
                        // loop and takes over the same sprite.
                        if (mGrayOutFuncEnable == false)
                        {
                                yield break;
                        }
                }
        }

        // 画面全体のGrayIn
        public IEnumerator GrayIn()
        {
                // Built only when no gray sprite exists. It then starts at 0.5 so the fade-in has
                // something to clear, and uses depth 19 instead of 49.
                if (mGrayScreen == null)
                {
                        var obj = SDGraphics.LoadImage(Res.IMAGE.FADE);
                        mGrayScreen = Util.CreateSprite("GrayScreen", mRoot, obj);
                        Util.SetSpriteInfo(mGrayScreen, "1", 19, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
                        mGrayScreen.type = UIBasicSprite.Type.Advanced;
                        mGrayScreen.leftType = mGrayScreen.rightType = mGrayScreen.topType = mGrayScreen.bottomType = mGrayScreen.centerType = UIBasicSprite.AdvancedType.Sliced;

                        mGrayScreen.SetDimensions(Def.FADE_SCREEN_X, Def.FADE_SCREEN_Y);
                        mGrayScreen.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                }

                // 両方のフラグを立てているとInを抜けることがあるので下のifで対策
                if (mGrayOutFuncEnable)
                {
                        mGrayOutFuncEnable = false;
                }

                mGrayInFuncEnable = true;

                // From 0.5, eight steps leave about 0.02, and the ninth is clamped to 0, so the
                // fade takes about nine frames.
                float alpha = 0.5f;
                while (alpha > 0.0f)
                {
                        alpha -= 0.06f;
                        if (alpha < 0.0f)
                        {
                                alpha = 0.0f;
                        }
                        mGrayScreen.color = new Color(1.0f, 1.0f, 1.0f, alpha);
                        yield return 0;
                        if (mGrayInFuncEnable == false)
                        {
                                yield break;
                        }
                }

                // Reached only when the loop ran to the end; if a GrayOut interrupted it, the
                // sprite is kept for that fade. Destroy takes effect at the end of the frame.
                Destroy(mGrayScreen.gameObject);
        }

        // 画面全体のGrayOut 第二段階は暗くなる具合を少し抑えて同じことをする
        public IEnumerator GrayOut2()
        {
                if (mGrayScreen == null)
                {
                        var obj = SDGraphics.LoadImage(Res.IMAGE.FADE);
                        mGrayScreen = Util.CreateSprite("GrayScreen", mRoot, obj);
                        Util.SetSpriteInfo(mGrayScreen, "1", 49, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
                        mGrayScreen.type = UIBasicSprite.Type.Advanced;
                        mGrayScreen.leftType = mGrayScreen.rightType = mGrayScreen.topType = mGrayScreen.bottomType = mGrayScreen.centerType = UIBasicSprite.AdvancedType.Sliced;

                        mGrayScreen.SetDimensions(Def.FADE_SCREEN_X, Def.FADE_SCREEN_Y);
                        mGrayScreen.color = new Color(1.0f, 1.0f, 1.0f, 0);
                }

                // 両方のフラグを立てているとInを抜けることがあるので下のifで対策
                if (mGrayInFuncEnable)
                {
                        mGrayInFuncEnable = false;
                }
                mGrayOutFuncEnable = true;

                float alpha = 0.0f;
                // Steps of 0.06 reach about 0.78 after thirteen frames, and the fourteenth is
                // clamped to 0.8.
                while (alpha < GRAY_OUT2_ALPHA)
                {
                        alpha += 0.06f;
                        if (alpha > GRAY_OUT2_ALPHA)
                        {
                                alpha = GRAY_OUT2_ALPHA;
                        }
                        mGrayScreen.color = new Color(1.0f, 1.0f, 1.0f, alpha);
                        yield return 0;
                        if (mGrayOutFuncEnable == false)
                        {
                                yield break;
                        }
                }
        }

        // 画面全体のGrayIn 第二段階は暗くなる具合を少し抑えて同じことをする
        public IEnumerator GrayIn2()
        {
                if (mGrayScreen == null)
                {
                        var obj = SDGraphics.LoadImage(Res.IMAGE.FADE);
                        mGrayScreen = Util.CreateSprite("GrayScreen", mRoot, obj);
                        Util.SetSpriteInfo(mGrayScreen, "1", 19, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
                        mGrayScreen.type = UIBasicSprite.Type.Advanced;
                        mGrayScreen.leftType = mGrayScreen.rightType = mGrayScreen.topType = mGrayScreen.bottomType = mGrayScreen.centerType = UIBasicSprite.AdvancedType.Sliced;

                        mGrayScreen.SetDimensions(Def.FADE_SCREEN_X, Def.FADE_SCREEN_Y);
                        // Starts at GRAY_OUT2_ALPHA to match where GrayOut2 ends.
                        mGrayScreen.color = new Color(1.0f, 1.0f, 1.0f, GRAY_OUT2_ALPHA);
                }

                // 両方のフラグを立てているとInを抜けることがあるので下のifで対策
                if (mGrayOutFuncEnable)
                {
                        mGrayOutFuncEnable = false;
                }

                mGrayInFuncEnable = true;

                float alpha = GRAY_OUT2_ALPHA;
                // From 0.8, thirteen steps leave about 0.02, and the fourteenth clamps to 0, so
                // the fade takes about fourteen frames.
                while (alpha > 0.0f)
                {
                        alpha -= 0.06f;
                        if (alpha < 0.0f)
                        {
                                alpha = 0.0f;
                        }
                        mGrayScreen.color = new Color(1.0f, 1.0f, 1.0f, alpha);
                        yield return 0;
                        if (mGrayInFuncEnable == false)
                        {
                                yield break;
                        }
                }

                Destroy(mGrayScreen.gameObject);
        }

        public IEnumerator CameraFlash()
        {
                // Depth 100 and full white; alpha restarts at 1.0 even when the sprite already
                // exists.
                if (mWhiteScreen == null)
                {
                        var obj = SDGraphics.LoadImage(Res.IMAGE.FADE);
                        mWhiteScreen = Util.CreateSprite("WhiteScreen", mRoot, obj);
                        Util.SetSpriteInfo(mWhiteScreen, "2", 100, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);

                        mWhiteScreen.type = UIBasicSprite.Type.Advanced;
                        mWhiteScreen.leftType = mWhiteScreen.rightType = mWhiteScreen.topType = mWhiteScreen.bottomType = mWhiteScreen.centerType = UIBasicSprite.AdvancedType.Sliced;

                        mWhiteScreen.SetDimensions(Def.FADE_SCREEN_X, Def.FADE_SCREEN_Y);
                        mWhiteScreen.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                }

                float alpha = 1.0f;
                while (alpha > 0.0f)
                {
                        // Scaled by frame time rather than a fixed step, so the flash fades in
                        // about one second whatever the frame rate.
                        alpha -= Time.deltaTime * 1.0f;
                        if (alpha < 0.0f)
                        {
                                alpha = 0.0f;
                        }
                        mWhiteScreen.color = new Color(1.0f, 1.0f, 1.0f, alpha);
                        yield return 0;
                }

                // Always destroyed at the end, because no flag can stop this loop early.
                Destroy(mWhiteScreen.gameObject);
        }

        #region 直接使用禁止
        /// <summary>
        /// The base version only waits one frame and never calls LoadGameStateFinished, so
        /// isLoadFinished stays false unless an override calls it.
        /// </summary>
        public virtual IEnumerator LoadGameState()
        {
                yield return 0;
        }

        /// <summary>
        /// Same for unloading: isUnloadFinished stays false unless an override calls
        /// UnloadGameStateFinished.
        /// </summary>
        public virtual IEnumerator UnloadGameState()
        {
                yield return 0;
        }
        #endregion

        #region サブクラスではオーバーライド禁止
        /// <summary>
        /// Non-virtual on purpose of the region: overrides of the load and unload coroutines call
        /// these to signal completion, and callers poll the two methods below.
        /// </summary>
        public void LoadGameStateFinished()
        {
                mLoadFinished = true;
        }

        public void UnloadGameStateFinished()
        {
                mUnloadFinished = true;
        }

        public bool isLoadFinished()
        {
                return mLoadFinished;
        }

        public bool isUnloadFinished()
        {
                return mUnloadFinished;
        }
        #endregion

        #endregion
}
