/*
 * Shows a booster count by swapping a digit image into the idle SpriteStudio clip on the same
 * object. UpdateDisplay stores the count and forces the idle clip to replay. PlayAnime turns the
 * count into an image number, and ChangeAnime looks that number up in the event image to rebuild
 * the part's UVs and vertex quad before restarting the clip.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UISsSprite))]
public class MissionMansionUseBooster : MonoBehaviour
{
	private UISsSprite mSprite;
	[SerializeField]
	private SsAnimation mIdleAnime;

	private int mNum;


	private const int START_SPRITE_NUMBER = 309;
	/// <summary>
	/// The count is the index into this table: 0 maps to "319", and 1 to 9 map to "310" through
	/// "318"; PlayAnime clamps counts above 9.
	/// </summary>
	static string[] numtbl = new string[]
	{
		"319",
		"310", "311", "312", "313", "314", "315", "316", "317", "318"
	};
	/// <summary>
	/// The map is static, so all instances share it; PlayAnime rewrites its entry just before
	/// ChangeAnime reads it in the same call.
	/// </summary>
	static readonly Dictionary<string, string> changeImage_normal = new Dictionary<string, string>
	{
		{ "change000","0" }
	};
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

	public void UpdateDisplay(int _num)
	{
		this.mNum = _num;
		// The replay is forced because the idle clip is usually already set, and ChangeAnime would
		// otherwise return without applying the new number.
		PlayAnime(mIdleAnime, 0, true);
	}

	/// <summary>
	/// 指定アニメ再生
	/// </summary>
	/// <param name="_anime">再生するアニメーション</param>
	public void PlayAnime(SsAnimation _anime, int _playcount, bool _force = false, System.Action _finishcb = null)
	{
		int numtblindex = mNum;
		// Counts past the end of the table use the last entry, so a count of 12 uses index 9; a
		// negative count would be out of range.
		if (numtblindex >= numtbl.Length)
		{
			numtblindex = numtbl.Length - 1;
		}
		changeImage_normal["change000"] = numtbl[numtblindex];
		ChangeAnime(_anime, changeImage_normal, _force, _playcount, _finishcb);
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

					// int.Parse succeeds because every value placed in the map comes from numtbl.
					int imgno = int.Parse(filename);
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

					// The pixel size minus padding defines the quad; for example, 40x40 with
					// padding (2,2,2,2) and origin (20,20) gives left -18, right 18, top 18,
					// bottom -18.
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

		// Cleanup runs after the part edits; then the clip is assigned, refreshed and played, with
		// PlayCount set after Play.
		CleanupAnimation();

		// アニメーション再生
		_sprite.Animation = anime;
		_sprite.UpdateAlways();
		_sprite.Play();
		_sprite.PlayCount = playCount;
		// The handler is replaced on each started clip, while the early returns above leave the
		// previous handler in place.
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
		// Reverts each part's changed material, clears every material slot so the old frame stops
		// showing, then detaches the animation.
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
