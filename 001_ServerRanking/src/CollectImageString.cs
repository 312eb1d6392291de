/*
 * Draws a "collected/target" counter from HUD sprites: up to three digits for each number with a
 * slash sprite between them. Init builds the digit and slash sprites and stores the scale, so it
 * must run before SetNum, which reads both. SetNum picks each digit's sprite, hides leading zeros
 * and places the digits around the slash at the origin: collected on the left, target on the
 * right.
 */
using UnityEngine;

public class CollectImageString : MonoBehaviour {

    private static float ImageWidth = 34f;
    /// <summary>
    /// Digits per number; places above the third are never shown.
    /// </summary>
    private static int Keta = 3;

    private UISprite[] mCollectNum;
    private UISprite[] mTargetNum;
    private UISprite mSlash;
    private float mScale;

    /// <summary>
    /// Indexed by decimal digit 0–9 to give that digit's sprite name.
    /// </summary>
    private static string[] numTbl = new string[] {
        "35", "26", "27", "28", "29", "30", "31", "32", "33", "34"
    };

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void Init(int targetNum, int collectNum,int depth, float scale) {
        JALTAROImage img = SDGraphics.LoadImage(Res.IMAGE.HUD);
        mScale = scale;
        mCollectNum = new UISprite[Keta];
        mTargetNum = new UISprite[Keta];

        for (int i = 0; i < Keta; i++) {
            mCollectNum[i] = Util.CreateSprite("Num", gameObject, img);
            Util.SetSpriteInfo(mCollectNum[i], "35", depth, Vector3.zero, new Vector3(scale, scale, 1f), false, UIWidget.Pivot.Center);
            mTargetNum[i] = Util.CreateSprite("Num", gameObject, img);
            Util.SetSpriteInfo(mTargetNum[i], "35", depth, Vector3.zero, new Vector3(scale, scale, 1f), false, UIWidget.Pivot.Center);
        }
        mSlash = Util.CreateSprite("Slash",gameObject, img);
        Util.SetSpriteInfo(mSlash, "24", depth, Vector3.zero, new Vector3(scale, scale, 1f), false, UIWidget.Pivot.Center);

        SetNum(targetNum, collectNum);
    }

    public void SetNum(int targetNum, int collectNum) {
        int tNum = targetNum;
        int keta = 0;
        for (int i = 0; i < Keta; i++) {
            // Index 0 is the ones place and always shows, so 0 still draws one digit; a higher
            // place shows only while the remaining quotient is non-zero.
            if (i != 0 && tNum == 0) {
                mTargetNum[i].enabled = false;
            } else {
                mTargetNum[i].enabled = true;
                keta++;
            }
            Util.SetSpriteImageName(mTargetNum[i], numTbl[tNum % 10], new Vector3(mScale, mScale, 1f), false);
            tNum /= 10;
        }
        // Target 25 at scale 1 gives keta 2 and work 63: ones at 63, tens at 29, hidden hundreds
        // at -5.
        float work = keta * ImageWidth * mScale - 5f * mScale;
        for (int i = 0; i < Keta; i++) {
            mTargetNum[i].transform.localPosition = new Vector3(work,0f,0f);
            work -= ImageWidth * mScale;
        }
        tNum = collectNum;
        keta = 0;
        for (int i = 0; i < Keta; i++) {
            if (i != 0 && tNum == 0) {
                mCollectNum[i].enabled = false;
            } else {
                mCollectNum[i].enabled = true;
                keta++;
            }
            Util.SetSpriteImageName(mCollectNum[i], numTbl[tNum % 10], new Vector3(mScale, mScale, 1f), false);
            tNum /= 10;
        }
        // Collected digits start at -29 × scale and step left, whatever their count.
        work = -ImageWidth * mScale + 5f * mScale;
        for (int i = 0; i < Keta; i++) {
            mCollectNum[i].transform.localPosition = new Vector3(work, 0f, 0f);
            work -= ImageWidth * mScale;
        }

    }
}
