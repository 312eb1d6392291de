/*
 * Animates the final-window character by playing one of five clips on the UISsSprite of the same
 * object. PlayAnime builds a fresh part-name map from the two stored image-number strings and
 * passes it, with the chosen clip, to ChangeAnime. ChangeAnime looks each number up in the event
 * image to set the part's UVs and vertex quad, then clears the old animation, starts the new one
 * and wires the optional finish callback. SetCharacterSprite only stores the strings, so they take
 * effect on the next clip change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 最終ウィンドウのキャラクター
/// UISsSpriteに番号を指定してアニメーションさせる
/// </summary>
public class MissionMansionOwnerWindow : MonoBehaviour
{
	/// <summary>
	/// アニメタイプ
	/// </summary>
	public enum ANIMEKIND
	{
		CLOSE = 0,
		OPEN,
		OPEN_IDLE,
		COMPLETE,
		COMPLETE_IDLE,
		/// <summary>
		/// NUM is a count rather than a clip; it sizes animeTable so that each kind's value is its
		/// index.
		/// </summary>
		NUM
	}

	/// <summary>
	/// アニメ
	/// </summary>
	[SerializeField]
	private SsAnimation[] animeTable = new SsAnimation[(int)ANIMEKIND.NUM];
	/// <summary>
	/// IDからIMG名へのテーブル
	/// </summary>
	[SerializeField]
	private string mInnnerSpriteNormal;
	/// <summary>
	/// PlayAnime maps change000 to the normal string and change001 to this complete string.
	/// </summary>
	[SerializeField]
	private string mInnnerSpriteComplete;

	private UISsSprite mSprite;

	/// <summary>
	/// 自身のSprite
	/// </summary>
	public UISsSprite _sprite
	{
		get
		{
			if (mSprite == null)
			{
				mSprite = GetComponent<UISsSprite>();
			}
			return mSprite;
		}
	}

	/// <summary>
	/// キャラクター設定
	/// </summary>
	/// <param name="_normal"></param>
	/// <param name="_comp"></param>
	public void SetCharacterSprite(string _normal, string _comp)
	{
		mInnnerSpriteNormal = _normal;
		mInnnerSpriteComplete = _comp;
	}
	/// <summary>
	/// 指定アニメ再生
	/// </summary>
	/// <param name="_animekind">再生するアニメのキー</param>
	public void PlayAnime(ANIMEKIND _animekind, int _playcount, bool _force = false, System.Action _finishcb = null)
	{
		// The map is rebuilt on each call so the current strings are used. Each string is parsed
		// with int.Parse in ChangeAnime, so both must hold integers whenever a matching part
		// exists.
		Dictionary<string, string> changeImage_normal = new Dictionary<string, string>();
		changeImage_normal["change000"] = mInnnerSpriteNormal;
		changeImage_normal["change001"] = mInnnerSpriteComplete;

		ChangeAnime(animeTable[(int)_animekind], changeImage_normal, _force, _playcount, _finishcb);
	}

	//-- private - methodsection -----------------------------------
	/// <summary>
	/// アニメーション変更.
	/// </summary>
	/// <param name="_anime">再生するアニメーション</param>
	/// <returns></returns>
	private bool ChangeAnime(SsAnimation _anime, Dictionary<string, string> changeParts, bool force, int playCount, System.Action _finishcb)
	{
		if (!force && _sprite.Animation == _anime)
		{
			// 変更がないので何もしない
			return false;
		}

		SsAnimation anime = _anime;
		if (anime == null)
		{
			// 実質非表示
			_sprite.Animation = null;
			return true;
		}

		JALTAROImage img = SDGraphics.LoadImage(Res.IMAGE.EVENT);
		if (changeParts != null)
		{
			SsPartRes[] parts = anime.PartList;
			for (int listIndex = 0; listIndex < parts.Length; ++listIndex)
			{
				if (parts[listIndex].IsRoot == true)
				{
					continue;
				}

				string filename;
				if (changeParts.TryGetValue(parts[listIndex].Name, out filename))
				{
					//変形無効
					Vector2 offset;
					Vector2 size;

					int imgno = int.Parse(filename);
					// Example: offset (0.25, 0.5) and size (0.125, 0.25) give the UV corners
					// (0.25, 0.75), (0.375, 0.75), (0.375, 0.5) and (0.25, 0.5).
					offset = img.GetOffset(imgno);
					size = img.GetSize(imgno);
					float x = offset.x;
					float y = offset.y;
					float z = offset.x + size.x;
					float w = offset.y + size.y;
					parts[listIndex].UVs = new Vector2[]
					{
						new Vector2(x, w),
						new Vector2(z, w),
						new Vector2(z, y),
						new Vector2(x, y),
					};


					//座標修正
					float left, bottom, right, top;
					float z2;
					Vector4 padding = img.GetPixelPadding(imgno);

					size = img.GetPixelSize(imgno);

					//調整後原点
					offset = new Vector2(parts[listIndex].OriginX, parts[listIndex].OriginY);
					//左下からのpixel指定から、原点を中心にして描画される為、調整が必要
					offset.x -= padding.x;
					offset.y -= padding.y;
					size.x -= padding.x + padding.z;
					size.y -= padding.y + padding.w;
					

					left = -offset.x;
					bottom = -(size.y - offset.y);
					right = size.x - offset.x;
					top = offset.y;
					z2 = 0.0f;
					

					parts[listIndex].OrgVertices = new Vector3[]
					{
						new Vector3(left , top, z2),
						new Vector3(right, top, z2),
						new Vector3(right, bottom, z2),
						new Vector3(left , bottom, z2),
					};
				}
			}
		}

		CleanupAnimation();

		// アニメーション再生
		_sprite.Animation = anime;
		_sprite.UpdateAlways();
		_sprite.Play();
		_sprite.PlayCount = playCount;
		// Each started clip replaces the finish handler, and a null callback leaves a handler that
		// does nothing. The early returns above keep the previous handler in place.
		_sprite.AnimationFinished = (UISsSprite a) =>
		{
			if (_finishcb != null)
			{
				_finishcb();
			}
		};

		// 変更有り
		return true;
	}

	/// <summary>
	/// 継承先でアニメーション変更処理、内部更新前処理した際は、アニメーション、更新DATAを切断するように更新処理
	/// </summary>
	protected virtual void CleanupAnimation()
	{
		var parts = _sprite.GetParts();
		if (parts != null)
		{
			for (int loop = 0; loop < parts.Length; ++loop)
			{
				parts[loop].RevertChangedMaterial();
			}
		}

		// アニメーションがない場合、前フレームの表示を非表示にする為の処理
		if (_sprite._materials != null)
		{
			for (int loop = 0; loop < _sprite._materials.Length; ++loop)
			{
				_sprite._materials[loop] = null;
			}
		}

		_sprite.Animation = null;
	}
}
