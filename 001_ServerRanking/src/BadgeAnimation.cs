/*
 * Retextures a SpriteStudio animation before playing it. ChangeAnime rewrites the UVs and quad
 * vertices of each named non-root part to point at an atlas image, then hands the animation to the
 * sprite and plays it. Sound triggers subscribe to a part's user-data key event, so key strings
 * found in the stored dictionary play sound effects.
 */
using System.Collections.Generic;
using UnityEngine;

public class BadgeAnimation : ScUISpriteObject
{
	private Dictionary<string, Res.SOUND_INDEX> mSoundTriggerDict;
	public override void Awake ()
	{
		base.Awake ();
		_sprite.UpdateCollider = false;
		_sprite.PlayAtStart = false;
		return;
	}

	public override void OnDestroy ()
	{
		base.OnDestroy ();
		return;
	}

	public override void Start ()
	{
		return;
	}

	public override void Update ()
	{
		base.Update ();
		return;
	}

	public override bool ChangeAnime (Res.ANIMATION_INDEX index)
	{
		return false;
	}

	/// <summary>
	/// Returns false only when atlas is null, and a null animation clears the sprite and still
	/// counts as success. Map values are atlas image indexes written as decimal strings, which are
	/// parsed with int.Parse.
	/// </summary>
	public virtual bool ChangeAnime (SsAnimation animation, JALTAROImage atlas
	                                 , Dictionary<string, string> changeImageDict
	                                 , int playCount = 1
	                                 , UISsSprite.AnimationCallback callBackFunc = null)
	{
		if (atlas == null) {
			return false;
		}
		if (animation == null) {
			_sprite.Animation = null;
			return true;
		}

		// The root part is skipped, and parts missing from the map keep their existing UVs and
		// vertices.
		SsPartRes[] parts = animation.PartList;
		for (int i = 0; i < parts.Length; ++i) {
			if (parts [i].IsRoot == true) {
				continue;
			}
			string imageIndexStr;
			if (changeImageDict.TryGetValue (parts [i].Name, out imageIndexStr) == true) {
				int imageIndex = int.Parse (imageIndexStr);
				ChangeParts (atlas, parts [i], imageIndex);
			}
		}
		
		// Parts are patched before the animation is assigned, and the play count and finish
		// callback are set before Play starts it.
		CleanupAnimation ();
		_sprite.Animation = animation;

		_sprite.UpdateAlways ();
		_sprite.PlayCount = playCount;
		_sprite.AnimationFinished = callBackFunc;
		_sprite.Play ();

		return true;
	}

	/// <summary>
	/// UVs come from the image's normalized offset and size, and vertices come from its pixel size
	/// minus the trimmed padding.
	/// </summary>
	private void ChangeParts (JALTAROImage atlas, SsPartRes part, int imageIndex)
	{
		Vector2 uv;
		Vector2 size;
		uv = atlas.GetOffset (imageIndex);
		size = atlas.GetSize (imageIndex);
		float bottomLeftU = uv.x;
		float bottomLeftV = uv.y;
		float topRightU = uv.x + size.x;
		float topRightV = uv.y + size.y;
		// Corner order is top-left, top-right, bottom-right, bottom-left, and OrgVertices below
		// uses the same order, so each UV pairs with its vertex.
		part.UVs = new Vector2[] {
			new Vector2 (bottomLeftU, topRightV),
			new Vector2 (topRightU, topRightV),
			new Vector2 (topRightU, bottomLeftV),
			new Vector2 (bottomLeftU, bottomLeftV)
		};

		// パーツの頂点を変更
		Vector4 padding = atlas.GetPixelPadding (imageIndex); // 左、下、右、上端のサイズを取得

		size = atlas.GetPixelSize (imageIndex);
		// Example: a 100x60 image with padding (10,5,10,5) gives origin (40,25), trimmed size
		// 80x50, so x runs -40..40 and y runs -25..25.
		uv = new Vector2 (size.x / 2.0f, size.y / 2.0f);
		uv.x -= padding.x;
		uv.y -= padding.y;

		size.x -= (padding.x + padding.z);
		size.y -= (padding.y + padding.w);
		// The origin stays at the untrimmed image centre, so uneven padding shifts the quad: width
		// 100 with left padding 20 and right padding 0 gives x from -30 to 50.
		float x0 = -uv.x;
		float y0 = -(size.y - uv.y);
		float x1 = size.x - uv.x;
		float y1 = uv.y;
		float z = 0.0f;
		part.OrgVertices = new Vector3[] {
			new Vector3 (x0, y1, z),
			new Vector3 (x1, y1, z),
			new Vector3 (x1, y0, z),
			new Vector3 (x0, y0, z)
		};
	}

	//	音のタイミング制御は
	//	static public void ShowQuestInfomation (QUEST_COMPLETE_STATUS clearStatus, List<int> achivementList = null, bool haveNextQuest = true)
	//	を見ると書き方が分かる
	public void RemoveSoundTrigger (string partName)
	{
		// The dictionary is cleared even when the part is not found, which silences any part still
		// subscribed.
		mSoundTriggerDict = null;
		UISsPart part = _sprite.GetPart (partName);
		if (part == null) {
			return;
		}
		part.OnUserDataKey -= OnUserDataKey;
		return;
	}

	/// <summary>
	/// One dictionary serves every subscribed part, so a later call replaces it for parts hooked
	/// earlier as well.
	/// </summary>
	public void AddSoundTrigger (string partName, Dictionary<string, Res.SOUND_INDEX> dict)
	{
		// 取得したい UserData キーを指定する場合にはこの処理が必要
		mSoundTriggerDict = dict;
		UISsPart part = _sprite.GetPart (partName);
		if (part == null) {
			return;
		}
		part.OnUserDataKey += OnUserDataKey;
		return;
	}

	public void OnUserDataKey (UISsPart part, SsAttrValueInterface val)
	{
		SsUserDataKeyValue v = val as SsUserDataKeyValue;
		Res.SOUND_INDEX	se;
		if (mSoundTriggerDict != null && mSoundTriggerDict.TryGetValue (v.String, out se) == true) {
			SingletonMonoBehaviour<GameMain>.Instance.Sound.PlaySe (se);
		}
		return;
	}
}
