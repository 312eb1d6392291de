/*
 * Plain starts load the animation asynchronously and play it once in OnAnimeStart when loading
 * finishes. The replacement path still uses the synchronous ChangeAnime.
 */
using UnityEngine;

public class OneShotAnime_AL : OneShotAnime
{
	protected override void AnimeStart( int[] replaceArray )
	{
		if ( replaceArray == null ) {
			SDGraphics.LoadAnimationAsync( this._animationIndex, false, OnAnimeStart );
		}
		else {
			this.ChangeAnime( this._animationIndex, replaceArray, false, 1, null );
		}
	}

	/// <summary>
	/// Runs as the async load callback and applies the same single play and DestroyAtEnd setting as
	/// the synchronous start.
	/// </summary>
	private void OnAnimeStart( SsAnimation anime ) {
		this._sprite.Animation = anime;
		this._sprite.DestroyAtEnd = this.mAutoDestroy;
		this._sprite.PlayCount = 1;		// 1 loop
		this._sprite.Play();
	}
}
