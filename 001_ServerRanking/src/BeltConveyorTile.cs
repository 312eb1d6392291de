using UnityEngine;

/// <summary>
/// ベルトゲージパーツ情報.
/// </summary>
public class BeltConveyorTile
{
	/// <summary>
	/// 向き.
	/// </summary>
	public Def.DIR		mDir;
	/// <summary>
	/// 位置.
	/// </summary>
	public IntVector2	mPos;
	/// <summary>
	/// 穴位置.
	/// </summary>
	public BeltConveyorTile		mWarp;

	public ChangePartsSprite	mSprite;

	public System.Nullable<Res.ANIMATION_INDEX> mAnimIndex;

	/// <summary>
	/// mWarp starts null; LinkWarp sets it on the source tile of a warp pair.
	/// </summary>
	public BeltConveyorTile( Def.DIR dir, IntVector2 pos ){
		mDir = dir;
		mPos = pos;
	}
};
