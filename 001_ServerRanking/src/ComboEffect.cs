/*
 * A combo counter popup that polls PuzzleManager.mCombo every frame and redraws a centred "combo"
 * title with up to three digit sprites. Each rise above 1 restarts a swell animation with a random
 * tilt and a particle burst. While the combo holds, the effect scales up with its size. When the
 * combo drops to 0, the last value stays on screen for 1.5 seconds before it hides. Init must
 * supply the manager before the first Update.
 */
using System;
using UnityEngine;

public class ComboEffect : MonoBehaviour
{
	private enum STATE
	{
		HIDE,
		UP,
		STAY,
		FIX
	}

	private enum CORNER
	{
		TL,
		TR,
		BR,
		BL
	}

	private PuzzleManager mManager;

	private UISprite mTitle;

	/// <summary>
	/// Holds the digit sprites with the least significant digit first; three of them cover the
	/// clamp to 999.
	/// </summary>
	private UISprite[] mNum = new UISprite[3];

	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.HIDE);

	private int mNumBuf;

	private float mSizeProgression;

	private float mAngle;

	private float mFixStayTimer;

	/// <summary>
	/// Matches the 36-unit digit spacing used when the sprites are first built in Start.
	/// </summary>
	private static int NUM_WIDTH = 36;

	private static readonly string[] NumNameTbl = new string[10] { "115", "106", "107", "108", "109", "110", "111", "112", "113", "114" };

	private const float PS_FIRE_ANGLE_BASE = 200f;

	private ParticleSystem mPS;

	private float mPSAngle;

	private GameObject[] mAnchors;

	private void Awake()
	{
		GameObject particle = SDGraphics.GetParticle("Particles/ComboParticle2");
		particle.transform.parent = base.transform;
		particle.layer = base.gameObject.layer;
		particle.transform.localScale = Vector3.one;
		mPS = particle.GetComponent<ParticleSystem>();
		mPS.Stop();
	}

	public void Init(PuzzleManager _pm)
	{
		mManager = _pm;
	}

	public void SetAnchors(GameObject t, GameObject b, GameObject tl, GameObject tr, GameObject bl, GameObject br)
	{
		// Stores the corner objects indexed in CORNER order: TL, TR, BR, BL.
		int num = Enum.GetValues(typeof(CORNER)).Length;
		mAnchors = new GameObject[num];
		mAnchors[0] = tl;
		mAnchors[1] = tr;
		mAnchors[2] = br;
		mAnchors[3] = bl;
	}

	private void Start()
	{
		int depth = 49;
		JALTAROImage atlas = SDGraphics.LoadImage(Res.IMAGE.INGAME);
		mTitle = Util.CreateSprite("Combo", base.gameObject, atlas);
		Util.SetSpriteInfo(mTitle, "105", depth + 1, new Vector3(-80f, 0f, 0f), Vector3.one, false);
		mTitle.autoResizeBoxCollider = false;
		for (int i = 0; i < 3; i++)
		{
			mNum[i] = Util.CreateSprite("Num" + i, base.gameObject, atlas);
			Util.SetSpriteInfo(mNum[i], "115", depth + 1, new Vector3(92 - 36 * i, 0f, 0f), Vector3.one, false);
			mNum[i].autoResizeBoxCollider = false;
		}
		// Seeds the buffer with a value unlikely to equal the first combo, so the first Update
		// redraws the number.
		mNumBuf = 999;
	}

	private void Update()
	{
		switch (mState.GetStatus())
		{
		case STATE.HIDE:
			break;
		case STATE.UP:
		{
			// Runs at 720 per second, so the 0 to 360 swell lasts half a second. The first half
			// peaks at a scale of 1.5 and the second half at 1.1.
			mSizeProgression += Time.deltaTime * 720f;
			if (mSizeProgression > 360f)
			{
				mSizeProgression = 360f;
				mState.Change(STATE.STAY);
			}
			float num = 0.5f;
			if (mSizeProgression > 180f)
			{
				num = 0.1f;
			}
			float num2 = Mathf.Sin(mSizeProgression % 180f * ((float)Math.PI / 180f)) * num;
			base.transform.localScale = new Vector3(1f + num2, 1f + num2, 1f);
			break;
		}
		case STATE.STAY:
			if (mManager.mCombo == 0)
			{
				mFixStayTimer = 1.5f;
				mState.Change(STATE.FIX);
			}
			else
			{
				// Grows 4% per combo and caps at double size; for example, a combo of 10 gives a
				// scale of 1.4, and 25 or more gives 2.0.
				float num3 = Mathf.Clamp01(0.04f * (float)mManager.mCombo);
				base.transform.localScale = new Vector3(1f + num3, 1f + num3, 1f);
			}
			break;
		case STATE.FIX:
			mFixStayTimer -= Time.deltaTime;
			if (mFixStayTimer < 0f)
			{
				mState.Change(STATE.HIDE);
			}
			break;
		}
		mState.Update();
		// Changes are ignored during FIX so the final combo stays shown. After HIDE, a combo of 0
		// differs from the buffer, and ChangeNumber(0) hides every sprite.
		if (mState.GetStatus() != STATE.FIX && mNumBuf != mManager.mCombo)
		{
			mNumBuf = mManager.mCombo;
			ChangeNumber(mNumBuf);
			if (mNumBuf > 1)
			{
				mSizeProgression = 0f;
				// The integer overload of Random.Range excludes its maximum, so the tilt is from
				// -20 to 19 degrees.
				mAngle = UnityEngine.Random.Range(-20, 20);
				base.transform.localRotation = Quaternion.Euler(0f, 0f, mAngle);
				// Emits two particles per combo, capped at 16.
				mPS.Emit(Mathf.Clamp(mNumBuf, 0, 8) * 2);
				mState.Change(STATE.UP);
			}
		}
	}

	private void ChangeNumber(int num)
	{
		if (num > 999)
		{
			num = 999;
		}
		int num2 = num;
		int num3 = 0;
		int num4 = mTitle.width;
		// Peels digits from the lowest one; for example, 12 puts "2" into mNum[0] and "1" into
		// mNum[1], and the width grows by 72.
		for (; num2 > 0; num2 /= 10)
		{
			Util.SetSpriteImageName(mNum[num3], NumNameTbl[num2 % 10], Vector3.one, false);
			num3++;
			num4 += NUM_WIDTH;
		}
		// Centres the whole row on x = 0. The title goes at the left edge and the digits fill in
		// from the right edge, so mNum[0] sits rightmost.
		int num5 = -num4 / 2;
		int num6 = num5 + num4;
		mTitle.transform.localPosition = new Vector3(num5 + mTitle.width / 2, 0f, 0f);
		mTitle.enabled = false;
		mNum[0].enabled = false;
		mNum[1].enabled = false;
		mNum[2].enabled = false;
		// A combo of 0 or 1 leaves every sprite hidden.
		if (num > 1)
		{
			for (int i = 0; i < num3; i++)
			{
				mNum[i].enabled = true;
				mNum[i].transform.localPosition = new Vector3(num6 - NUM_WIDTH / 2, 0f, 0f);
				num6 -= NUM_WIDTH;
			}
			if (num3 > 0)
			{
				mTitle.enabled = true;
			}
		}
	}
}
