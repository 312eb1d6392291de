/*
 * Drives the quest-board character's SpriteStudio animation through the UISsSprite on the same
 * object. UpdateDisplay stores the character data and the cleared flag, mirrors the object when
 * the data asks for it, and starts the wait clip. A tap plays the talk or clear clip with a play
 * count of 1, then hands back to the wait clip. Every clip change goes through PlayAnime, which
 * picks the clip from the character's animeTable, and then ChangeAnime, which rewrites the listed
 * parts, clears the old animation and starts the new one. UpdateDisplay must run before PlayAnime
 * or a tap, because both read mCharacterData.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエストボードのキャラクター
/// UISsSpriteに番号を指定してアニメーションさせる
/// </summary>
public class MissionMansionOwner : MonoBehaviour
{
	/// <summary>
	/// Maps part names to image numbers, but only the keys matter here, since ChangeAnime in this
	/// class never reads the values.
	/// </summary>
	static readonly Dictionary<string, string> changeImage_normal = new Dictionary<string, string>
	{
		{ "change000","0" },
		{ "tap","0" },
		{ "change001","0" }
	};

	private UISsSprite mSprite;

	/// <summary>
	/// 自身のSprite
	/// </summary>
	public UISsSprite _sprite
	{
		// Fetches the component once and caches it; Unity's null check also re-fetches it if the
		// cached component was destroyed.
		get
		{
			if (mSprite == null)
			{
				mSprite = GetComponent<UISsSprite>();
			}
			return mSprite;
		}
	}

	private MissionMansionCharacterData.CharacterData mCharacterData;

	private bool mCleared;

	/// <summary>
	/// タップ方のアニメキーを取得
	/// </summary>
	/// <returns></returns>
	public MissionMansionCharacterData.CharacterData.ANIMEKIND GetAnimeKindTap()
	{
		return mCleared ? MissionMansionCharacterData.CharacterData.ANIMEKIND.CLEAR : MissionMansionCharacterData.CharacterData.ANIMEKIND.TALK;
	}

	/// <summary>
	/// Idle待機方のアニメキーを取得
	/// </summary>
	public MissionMansionCharacterData.CharacterData.ANIMEKIND GetAnimeKindWait()
	{
		return mCleared ? MissionMansionCharacterData.CharacterData.ANIMEKIND.CLEAR_WAIT : MissionMansionCharacterData.CharacterData.ANIMEKIND.WAIT;
	}

	// The character data has no sad clip, so an angry reaction plays the wait clip once.
	public MissionMansionCharacterData.CharacterData.ANIMEKIND GetAnimeKindSad()
	{
		return GetAnimeKindWait();
	}
	public int GetLoopnumSad() { return 1; }
	public int GetLoopnum2() { return 1; }

	/// <summary>
	/// 表示更新
	/// </summary>
	/// <param name="_mCharacterData">キャラクターデータ</param>
	/// <param name="_cleard">クリア済みか</param>
	public void UpdateDisplay(MissionMansionCharacterData.CharacterData _mCharacterData, bool _cleard)
	{
		bool isForce = false;
		// Forcing is needed when the character is new or its ID changed, because ChangeAnime
		// otherwise skips a clip that is already set.
		if (mCharacterData == null || mCharacterData.ID != _mCharacterData.ID)
		{
			//キャラ変わった
			isForce = true;
		}

		mCharacterData = _mCharacterData;
		mCleared = _cleard;

		// A 180-degree Y rotation mirrors the character horizontally; otherwise the rotation is
		// reset.
		this.transform.localEulerAngles = mCharacterData.flip ? new Vector3(0, 180, 0) : Vector3.zero;

		PlayAnime(this.GetAnimeKindWait(), 0, isForce);
	}

	//-- private - methodsection -----------------------------------

	/// <summary>
	/// タップされた時
	/// </summary>
	void DidTap()
	{
		PlayAnime(GetAnimeKindTap(), 1);

		// ChangeAnime here never touches AnimationFinished, so this handler stays attached after
		// the tap. Later finishes only ask for the wait clip again, which ChangeAnime skips while
		// that clip is already current.
		_sprite.AnimationFinished = (anime) =>
		{
			PlayAnime(GetAnimeKindWait(), 0);
		};
	}

	public void PlayAnime(MissionMansionCharacterData.CharacterData.ANIMEKIND _animekind, int _playcount, bool _force = false)
	{
		// The enum's int value indexes animeTable, so the table needs an entry for each kind in
		// use.
		ChangeAnime(mCharacterData.animeTable[(int)_animekind], changeImage_normal, _force, _playcount);
	}

	/// <summary>
	/// アニメーション変更.
	/// ※Animationの切り替え毎に、そのAnimationでのFrame0でのポーズ状態の書き換え
	/// </summary>
	/// <param name="_anime">再生するアニメーション</param>
	/// <returns></returns>
	private bool ChangeAnime(SsAnimation _anime, Dictionary<string, string> changeParts, bool force, int playCount)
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
					// 変形無効をUV反映すると正常に表示されない為、行わないように変更

					//変形無効
					Vector2 offset;
					Vector2 size;

					offset = Vector2.zero;
					size = Vector2.zero;
					// With offset and size both zero, all four UV corners are (0, 0).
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
					Vector4 padding;

					padding = Vector4.zero;

					size = Vector2.zero;

					//調整後原点
					offset = new Vector2(parts[listIndex].OriginX, parts[listIndex].OriginY);
					//左下からのpixel指定から、原点を中心にして描画される為、調整が必要
					offset.x += padding.x;
					offset.y += padding.y;
					size.x -= padding.x + padding.z;
					size.y -= padding.y + padding.w;

					// With size and padding zero, left and right both equal -OriginX and top and
					// bottom both equal OriginY, so the part's quad has no area.
					left = -offset.x;
					bottom = -(size.y - offset.y);
					right = size.x - offset.x;
					top = offset.y;
					z2 = 0.0f;

					parts[listIndex].OrgVertices = new Vector3[]
					{
						new Vector3(left, top, z2),
						new Vector3(right, top, z2),
						new Vector3(right, bottom, z2),
						new Vector3(left , bottom, z2),
					};
				}
			}
		}

		// Cleanup reverts the changed materials and clears the old animation first; the new clip
		// is assigned next, and PlayCount is set after Play.
		CleanupAnimation();
		_sprite.Animation = null;
		// アニメーション再生
		_sprite.Animation = anime;
		_sprite.UpdateAlways();
		_sprite.Play();
		_sprite.PlayCount = playCount;

		// 変更有り
		return true;
	}

	/// <summary>
	/// 継承先でアニメーション変更処理、内部更新前処理した際は、アニメーション、更新DATAを切断するように更新処理
	/// </summary>
	protected virtual void CleanupAnimation()
	{
		// Reverts each part's changed material, empties every material slot so the last frame
		// stops showing, then detaches the animation; subclasses can override this.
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
