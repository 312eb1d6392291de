/*
 * Switches a wall sprite between a paused idle animation and a playing hit animation, depending on
 * whether the tile at row cy-1 of its column is cotton candy. Init must run first, and until then
 * Update does nothing.
 */
using UnityEngine;

public class BaloonOutPlace : MonoBehaviour {

	private PuzzleManager puzzleManager;

	private SsSprite mSprite;

	private int cx;
	private int cy;

	private bool isAnim;

	public void Init(PuzzleManager _pm, int cx, int cy) {
		mSprite = Util.CreateGameObject("BaloonOutPlace", this.gameObject).AddComponent<SsSprite>();

		SsAnimation	anim = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.BALOONWALL_IDLE);
		mSprite.Animation = anim;
		mSprite.ResetAnimationStatus();
		mSprite.AnimFrame = 0.0f;
		mSprite.PlayAtStart = false;
		mSprite.PlayCount = 0;
		mSprite.Pause();

		puzzleManager = _pm;
		this.cx = cx;
		this.cy = cy;
	}

	void Update() {
		if (puzzleManager == null)
			return;

		PuzzleTile t = puzzleManager.GetCandy(cx, cy-1);

		// Animations reload only when the state changes, so a cotton-candy tile that stays in
		// place does not restart the hit animation every frame.
		if (isAnim) {
			if (t == null || t.isCottonCandy == false) {
				isAnim = false;

				SsAnimation	anim = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.BALOONWALL_IDLE);
				mSprite.Animation = anim;
				mSprite.ResetAnimationStatus();
				mSprite.AnimFrame = 0.0f;
				mSprite.PlayAtStart = false;
				mSprite.PlayCount = 0;
				mSprite.Pause();
			}
		}else {
			if (t != null && t.isCottonCandy) {
				isAnim = true;

				SsAnimation	anim = SDGraphics.LoadAnimation(Res.ANIMATION_INDEX.BALOONWALL_HIT);
				mSprite.Animation = anim;
				mSprite.ResetAnimationStatus();
				mSprite.AnimFrame = 0.0f;
				mSprite.PlayAtStart = false;
				mSprite.PlayCount = 0;
				mSprite.Play();
			}
		}
	}
}
