/*
 * Extends the one-shot animation with a play count, which Init stores before calling the base
 * Init. AnimeStart applies that count to the sprite directly, or passes it to ChangeAnime when
 * parts are replaced. An optional parent GameObject can be shown, hidden or queried, and the
 * reference is cleared on destroy.
 */
using UnityEngine;

public class LoopAnime : OneShotAnime {
	private int mPlayCount;
	
	public GameObject ParentGO{get;set;}	
	
	// Use this for initialization
	protected override void Awake() {
		base.Awake();
	}
	
	// Update is called once per frame
	protected void Update() {
		base.Update();
	}
	
	protected override void OnDestroy() {
		ParentGO = null;
		base.OnDestroy();
	}
	
	/// <summary>
	/// Short form with no part replacement, no atlas and a play count of 0.
	/// </summary>
	public void Init(Res.ANIMATION_INDEX index, Vector3 pos, Vector3 scale, float rotateDeg, float delay, bool autoDestroy) {
		Init(index, null, null, pos, scale, rotateDeg, delay, autoDestroy, 0);
	}
	
	public void Init(Res.ANIMATION_INDEX index, int[] replaceArray, JALTAROImage atlas, Vector3 pos, Vector3 scale, float rotateDeg, float delay, bool autoDestroy, int playCount = 0) {
		mPlayCount = playCount;
		base.Init(index, replaceArray, atlas, pos, scale, rotateDeg, delay, autoDestroy);
	}
	
	protected override void AnimeStart(int[] replaceArray) {
		if(replaceArray == null) {
			_sprite.Animation = SDGraphics.LoadAnimation(_animationIndex);
			_sprite.DestroyAtEnd = mAutoDestroy;
			_sprite.PlayCount = mPlayCount;
			_sprite.Play();
		}
		else {
			// With part replacement the play count is passed to ChangeAnime, which also applies
			// auto-destroy.
			ChangeAnime(_animationIndex, replaceArray, false, mPlayCount, null);
		}
	}
	
	public void SetEnable(bool a_flg) {
		if(ParentGO != null) {
			ParentGO.SetActive(a_flg);
		}
	}
	
	/// <summary>
	/// Returns false when no parent is set, otherwise the parent's own activeSelf flag rather than
	/// its state in the hierarchy.
	/// </summary>
	public bool IsEnable() {
		if(ParentGO != null) {
			return ParentGO.activeSelf;
		}
		return false;
	}
}
