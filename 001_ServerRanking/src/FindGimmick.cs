/*
 * Runs a hidden-object gimmick that covers a rectangle of puzzle tiles and is collected once every
 * covered attribute tile has been crushed. Init picks the image, rotation and scale from the tile
 * data and records which covered cells hold an attribute. OnAttributeCrush removes crushed cells
 * and, when the last one goes, switches the state to COLLECT. Update then steps through COLLECT,
 * ROTATE and COLLECT_END before raising OnAllCollect and destroying the object. mTimer and
 * mBrokenWaitTime are shared between OnAttributeCrush and Update so collection waits for the
 * longest pending break delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FindGimmick : MonoBehaviour {
    private SimpleSprite mSprite;
    private IntVector2 mSize;
    private int mRotateDeg;
    private float mAngle;
    private float mKillTimer;
    public Def.TILE_KIND mKind;
    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.STAY);
    /// <summary>
    /// Grid cells still to be crushed; filled by Init and emptied by OnAttributeCrush.
    /// </summary>
    private List<IntVector2> mRemainTiles = new List<IntVector2>();
    private int mImageName;
    private Vector2 imageScale = new Vector2();  // 拡大用保存変数
    private bool mStopGrayOutFunc;  // GrayOutFunc強制停止用フラグ
    private float mBrokenWaitTime = 0; // 破壊待ち時間
    private float mTimer; // 破壊待ち用のタイマー


    public enum STATE {
        STAY = 0,
        COLLECT,
        ROTATE,
        COLLECT_END,
    };

    public delegate void AllCollectDelegate(FindGimmick gimmick,Vector3 position,Vector2 scale,Quaternion rotate,int overWriteImage);
    /// <summary>
    /// Defaults to an empty lambda, so Update can raise it when nothing has subscribed.
    /// </summary>
    public AllCollectDelegate OnAllCollect = ((FindGimmick gimmick, Vector3 position,Vector2 scale,Quaternion rotate,int overWriteImage) => {});

	void Start () {
	}
	
	void Update () {
        // The timer only runs once a break delay has been set, and it measures time since the last
        // delay reset.
        if (mBrokenWaitTime > 0) {
            mTimer += Time.deltaTime;    //待ち用タイマー加算
        }
        switch (mState.GetStatus()) {
        case STATE.STAY:
            break;
        case STATE.COLLECT:
            if (mState.IsChanged()) {
                // Waits out whatever break delay is left plus 0.05s, e.g. delay 0.5 and 0.2
                // elapsed gives 0.35; an already expired delay still waits 0.05.
                mKillTimer = mBrokenWaitTime - mTimer;        // 破壊待ち時間- 現在の経過時間
                if (mKillTimer > 0) {
                    mKillTimer += 0.05F;
                } else {
                    mKillTimer = 0.05F;
                }
            }
            mKillTimer -= Time.deltaTime;
            if (mKillTimer <= 0) {
                mState.Change(STATE.ROTATE);
            }
            break;
        case STATE.ROTATE:
        {
            // 手前に持ってくる
            Vector3 pos = mSprite.transform.localPosition;
            // The first frame after entering ROTATE brings the sprite to z -5 and resets the turn.
            if (mState.IsChanged()) {
                mSprite.transform.localPosition = new Vector3(pos.x, pos.y, -5.0F);
                mAngle = 0;
                mKillTimer = 0.3F;
            } else {
                // 回転開始
                mAngle += Time.deltaTime * 360;
                mKillTimer -= Time.deltaTime;
                if (mAngle >= 90) {
                    mAngle = 90;
                    mState.Change(STATE.COLLECT_END);
                }
                // Keeps at least 0.2s for COLLECT_END to count down.
                if (mKillTimer < 0.2F) {
                    mKillTimer = 0.2F;
                }

                float val = Mathf.Sin(mAngle * Mathf.Deg2Rad);
                // As sin rises from 0 to 1 the sprite turns from mRotateDeg back to upright, e.g.
                // mRotateDeg 90 at 30 degrees gives sin 0.5 and a 45-degree tilt.
                mSprite.transform.localRotation = Quaternion.Euler(0,0,mRotateDeg * (1-val));
                val = Mathf.Sin((mAngle * 2) * Mathf.Deg2Rad);
            }
        }
        break;
        case STATE.COLLECT_END:
            if (mState.IsChanged()) {
                if (mKillTimer < 0.2F) {
                    mKillTimer = 0.2F;
                }
            } else {
                mKillTimer -= Time.deltaTime;
                if (mKillTimer <= 0) {
                    // Passes the world position, scale, rotation and image id so the listener can
                    // show the collected gimmick.
                    OnAllCollect(this,mSprite.transform.position,mSprite.transform.localScale,mSprite.transform.localRotation,mImageName);
                    Destroy(this.gameObject);
                    // Returning skips mState.Update on an object that is being destroyed.
                    return;
                }
            }
            break;
        default:
            break;
        }
        mState.Update();
	}

    public void Init(TileInfo data,int tileX,int tileY,PuzzleManager _pm) {
        float tileSize = 80;
        float sizeRaito = 1.00f;    // 画像サイズ調整用
        JALTAROImage image = SDGraphics.LoadImage(Res.IMAGE.INGAME);

        // 画像指定がなかったらサイズから画像を決定する
        if ( data.FindImageName <= 0 ) {
            mImageName = 0;
            if (data.FindSizeX == data.FindSizeY ) {
                // 正方形
                if (data.FindSizeX <= 3) {
                    mImageName = 441;      // 宝箱
                } else {
                    mImageName = 442;      // 宝箱
                }
            } else if (data.FindSizeX == data.FindSizeY * 2 || data.FindSizeX * 2 == data.FindSizeY)   {
                // 1.0:2.0
                int max = Mathf.Min(data.FindSizeX, data.FindSizeY );
                if (max <= 2) {
                    mImageName = 444;      // 鍵付き金庫
                } else {
                    mImageName = 445;      // 鍵付き金庫
                }
                // Non-square images are shrunk slightly by sizeRaito.
                sizeRaito = 0.94f;

            } else {
                mImageName = 446;          // 鍵付き金庫
                sizeRaito = 0.97f;
            }

        } else {
            mImageName = data.FindImageName;
        }
        
        mSprite = Util.CreateSimpleSprite("FindGimmick",this.gameObject,image,mImageName,UIWidget.Pivot.Center,Vector3.zero,Vector3.one);

        switch ((Def.DIR)data.FindRotate) {
        case Def.DIR.LEFT:
            mRotateDeg = 270;
            break;
        case Def.DIR.DOWN:
            mRotateDeg = 180;
            break;
        case Def.DIR.RIGHT:
            mRotateDeg = 90;
            break;
        case Def.DIR.UP:
            mRotateDeg = 0;
            break;
        default:
            // With no valid direction, square or tall shapes stay upright and wide shapes turn 90
            // degrees.
            if (data.FindSizeX == data.FindSizeY || data.FindSizeY > data.FindSizeX) {
                mRotateDeg = 0;
            } else {
                mRotateDeg = 90;
            }
            break;
        }

        if (data.FindType == Def.TILE_KIND.FIND0 || data.FindType == Def.TILE_KIND.FIND1 || data.FindType == Def.TILE_KIND.FIND2 || data.FindType == Def.TILE_KIND.FIND3) {
            mKind = data.FindType;
        } else {
            mKind = Def.TILE_KIND.FIND0;
        }

        mSize = new IntVector2(data.FindSizeX,data.FindSizeY);
        Vector2 baseSize = image.GetPixelSize(mImageName);
        float scaleX,scaleY;
        // At 90 or 270 degrees the image's x axis lies along the grid's y axis, so the tile counts
        // swap; e.g. a 2x1 area with an 80x160 image gives scale 1 by 1.
        if (mRotateDeg == 90 || mRotateDeg == 270) {
            scaleX = tileSize * mSize.y / baseSize.x;
            scaleY = tileSize * mSize.x / baseSize.y;
        } else {
            scaleX = tileSize * mSize.x / baseSize.x;
            scaleY = tileSize * mSize.y / baseSize.y;
        }

        // 画像サイズ調整
        scaleX *= sizeRaito;
        scaleY *= sizeRaito;

        // 拡大用に保存
        imageScale.x = scaleX;
        imageScale.y = scaleY;

        mSprite.transform.localScale = new Vector3(scaleX,scaleY,1);
        mSprite.transform.localRotation = Quaternion.Euler(0,0,mRotateDeg);
        // Centres the sprite over the block, whose first tile is at local 0, e.g. 3 tiles wide
        // gives an offset of one pitch.
        float x = mSize.x * Def.TILE_PITCH_H / 2f - Def.TILE_PITCH_H / 2f;
        float y = mSize.y * Def.TILE_PITCH_V / 2f - Def.TILE_PITCH_V / 2f;
        mSprite.transform.localPosition = new Vector3(x,y,0);

        for(int cntx=0;cntx<mSize.x;cntx++) {
            for(int cnty=0;cnty<mSize.y;cnty++) {
                TileGimmick tile = _pm.GetAttribute(tileX + cntx,tileY + cnty,-1);
                // Only cells with an attribute are recorded; if there are none, CollectStartCheck
                // is true at once but no crush will ever start COLLECT.
                if(tile != null) {
                    mRemainTiles.Add(new IntVector2(tileX + cntx,tileY + cnty));
                }
            }
        }
    }

    public bool OnAttributeCrush(IntVector2 tilePos, float _breakWaitTime) {
        if (_breakWaitTime > 0.0F) {
            float current = mTimer;
            // Extends the wait only if the new delay outlasts what remains, e.g. delay 1.0 with
            // 0.8 elapsed leaves 0.2, so a new 0.5 restarts the wait at 0.5.
            if (_breakWaitTime > mBrokenWaitTime - current) {
                mBrokenWaitTime = _breakWaitTime;       // マイナスの値が入っている可能性があるので、入れ直す
                mTimer = 0.0F;                          // タイマーをリセットする
            }
        }
        int max = mRemainTiles.Count;
        bool isCrush = false;
        // Walks backwards so RemoveAt does not shift entries that have not yet been checked.
        for(int cnt=max-1;cnt>=0;cnt--) {
            if (mRemainTiles[cnt].x == tilePos.x && mRemainTiles[cnt].y == tilePos.y) {
                mRemainTiles.RemoveAt(cnt);
                isCrush = true;

                if (mRemainTiles.Count == 0) {
                    // 簡単にするために、最後の一個になった時点でシーケンスを始めてしまう
                    mState.Change(STATE.COLLECT);
                    return isCrush;
                }
            }
        }
        return isCrush;
    }

    public bool CollectStartCheck() {
        // Becomes true once OnAttributeCrush has removed every recorded cell.
        return (mRemainTiles.Count == 0);
    }

    // タイル当ててるときにハイライト有効化用関数
    public void SetHilightActivate(bool enable) {
        // The shared flag decides which fade survives; the other coroutine quits on its next frame
        // when it sees the flag.
        if (enable) {
            mStopGrayOutFunc = true;
            StartCoroutine(GrayInFunc());
        }
        else {
            mStopGrayOutFunc = false;
            StartCoroutine(GrayOutFunc(0.3f));
        }
    }

    // ハイライト時間経過で元に戻すやつ
    public IEnumerator GrayOutFunc(float decrease = 0.1f) {
        float alpha = 1F;
        // With a step of 0.3 alpha goes 1, 0.7, 0.4, 0.1, then is clamped to 0 for one last frame
        // before the loop ends.
        while (alpha > 0 - decrease) {
            if (alpha < 0.0f ) alpha = 0.0f;            // 0から-に飛ばないように
            mSprite.Color = new Color(1,1,1,alpha);
            if (mStopGrayOutFunc) {                     // ハイライト等しているときに強制終了する場合
                yield break;
            }
            yield return 0;
            alpha -= decrease;
        }
        yield return 0;
    }

    // 見えた時用ハイライト用アニメ
    public IEnumerator GrayInFunc(float increase = 0.05f) {
        // Fades up from the current alpha, so a fade-out cut short resumes smoothly.
        Color col = mSprite.Color;
        float alpha = col.a;
        while (alpha < 1 + increase) {
            if (alpha > 1.0f)        alpha = 1.0f;      // alphaが1より大きくならないように
            mSprite.Color = new Color(1, 1, 1, alpha);

            if (mStopGrayOutFunc == false) {            // ハイライト等しているときに強制終了する場合
                yield break;
            }
            yield return 0;
            alpha += increase;          // 1.1以上にならないように終了条件を指示しているので、+=してもだいじょぶ
        }
        yield return 0;
    }

    public void CreateScoreEffect(float delay,int score, PuzzleManager _pm) {
        // A score of zero or less creates no effect and adds no score.
        if (score <= 0) {
            return;
        }

        GameObject obj = (GameObject)Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.GETSCOREEFFECT));
        Util.SetGameObject(obj, "Score",_pm.mRoot);
        GetScoreEffect effect = obj.GetComponent<GetScoreEffect>();
        // Uses the gimmick's local position on the assumption that it shares a parent space with
        // _pm.mRoot, and z -2 draws the effect in front.
        effect.transform.localPosition = new Vector3(
            this.gameObject.transform.localPosition.x,
            this.gameObject.transform.localPosition.y,
            -2f);
        effect.Init(score,mKind,delay);
        // The score is added immediately, even though the effect may only show after the delay.
        _pm.AddScore(score);
    }
}
