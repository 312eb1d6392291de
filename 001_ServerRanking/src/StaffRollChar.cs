/*
 * Drops a text character from its start position onto a ground line, bounces it twice until it
 * settles, then after a countdown plays explosion effects and destroys its own GameObject. Init
 * must run before the first Update, because Update moves the label that Init creates.
 */
using UnityEngine;

public class StaffRollChar : MonoBehaviour
{
	GameMain mGame;
	/// <summary>
	/// Init picks one of these six colours with colorIndex, so the index must lie in 0 to 5.
	/// </summary>
	static Color[] FONT_COLORS = { new Color(253f / 255f, 23f / 255f, 24f / 255f, 1.0f), new Color(0f / 255f, 66f / 255f, 207f / 255f, 1.0f), new Color(35f / 255f, 175 / 255f, 0f / 255f, 1.0f),
		new Color(218f / 255f, 178f / 255f, 9f / 255f, 1.0f), new Color(228f / 255f, 100f / 255f, 0f / 255f, 1.0f), new Color(137f / 255f, 35 / 255f, 173f / 255f, 1.0f)};
	UILabel mChar;
	float mGroundPos;
	int mBoundCount = 0;
	float mVy;
	float mTimer;
	bool mEffectCreate;
	static float GRAVITY = -20.0f;

	void Start()
	{
		mGame = GameMain.Instance;
	}

	void Update()
	{
		if (mBoundCount < 2)
		{
			mVy += GRAVITY * Time.deltaTime;
			Vector3 pos = mChar.transform.localPosition;
			// The velocity is added to y as a per-frame step, and gravity accumulates into it each
			// frame.
			pos.y += mVy;
			if (pos.y < mGroundPos)
			{
				pos.y = mGroundPos;
				// On landing, the velocity reverses at a fifth of its size (for example -5 becomes
				// +1), and the second landing stops all motion.
				mVy *= -0.2f;
				mBoundCount++;
			}

			mChar.transform.localPosition = pos;
		}

		mTimer -= Time.deltaTime;
		if (mTimer <= 0.0f)
		{
			if (mEffectCreate)
			{
				// Effects are parented to this object's parent so they outlive the Destroy below.
				Util.CreateOneShotAnime("effect", Res.ANIMATION_INDEX.EFFECT_STRIPE_EXPLOSION_H, gameObject.transform.parent.gameObject, mChar.transform.localPosition, Vector3.one, 0.0f, 0.0f);
				mGame.Sound.PlaySe(Res.SOUND_INDEX.SE_WAVE, 2, 0.5f);
			}

			Util.CreateOneShotAnime("effect", Res.ANIMATION_INDEX.EFFECT_EXPLOSION, gameObject.transform.parent.gameObject, mChar.transform.localPosition, Vector3.one, 0.0f, 0.0f);
			Destroy(gameObject);
		}
	}

	public void Init(string character, int fontSize, Vector3 startPos, float groundPos, UIFont font, int colorIndex, float killTimer, bool effectCreate)
	{
		mChar = Util.CreateLabel("Char", gameObject, font);
		Util.SetLabelInfo(mChar, character, 32, startPos, fontSize, 0, 0, UIWidget.Pivot.Center);
		mChar.color = FONT_COLORS[colorIndex];
		mChar.effectStyle = UILabel.Effect.Shadow;
		mChar.effectColor = new Color(0.0f, 0.0f, 0.0f, 0.4f);
		mChar.effectDistance = new Vector2(2.0f, 2.0f);
		mVy = Random.Range(-9.0f, -2.0f);
		mGroundPos = groundPos;
		mBoundCount = 0;
		mTimer = killTimer;
		mEffectCreate = effectCreate;
	}

	public bool IsMove()
	{
		// True once the second landing has happened and the character has stopped.
		if (mBoundCount >= 2) { return true; }
		return false;
	}
}
