/*
 * Plays the bingo ball-draw animation with the drawn number and the difficulty swapped in as atlas
 * images. It plays a lottery sound when the root part passes a user-data key, and it can disable a
 * skip button at a set frame. ChangeAnime fills the part-to-image map, patches part UVs and
 * vertices, starts playback and registers the sound trigger. Update then scans keys every frame
 * through CheckUserDataKey, which records the keys that have fired so each one plays at most once
 * per registration.
 */
using System.Collections.Generic;
using UnityEngine;

public class BingoEventAnimation : ScUISpriteObject
{
	/// <summary>
	/// Index d holds the atlas image name for digit d, so a digit value indexes it directly.
	/// </summary>
	private static readonly string[] numberImageName = new string[10] {
		"73",
		"74",
		"75",
		"76",
		"77",
		"78",
		"79",
		"80",
		"81",
		"82",
	};

	private GameMain mGame;

	private string mSoundTriggerPartName;
	/// <summary>
	/// RefKeyIndex values of user keys that have already fired; AddSoundTrigger replaces it with an
	/// empty list.
	/// </summary>
	private List<int> mSoundTriggerFinishKey = new List<int>();
	private Dictionary<string, Res.SOUND_INDEX> mSoundTriggerDict;

	private UIImageButton	mSkipButton = null;
	private float			mSkipFrame = 0.0f;

	public override void Awake ()
	{
		base.Awake ();
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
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
		CheckUserDataKey(SsKeyAttr.User);

		// Once the animation reaches the stored frame, the reference is dropped so the button is
		// disabled only once per SetSkipButton call.
		if( mSkipButton != null && mSkipFrame <= _sprite.AnimFrame ){
			mSkipButton.GetComponent<JellyImageButton>().SetButtonEnable( false );
			mSkipButton = null;
		}
		return;
	}

	public void SetSkipButton( UIImageButton skipButton, float skipFrame ){
		mSkipButton = skipButton;
		mSkipFrame = skipFrame;
		return;
	}

	public override bool ChangeAnime (Res.ANIMATION_INDEX index)
	{
		return false;
	}

	/// <summary>
	/// Reused across calls; keys are part names and values are atlas image names that are parsed as
	/// ints.
	/// </summary>
	private Dictionary<string, string> changeImageDict = new Dictionary<string, string>(){
		{"change000", "0"},
		{"change001", "0"},
		{"change002", "0"},
		{"change004", "0"},
	};

	// 文字差し替え
	// 0 ～ 99 までの数字になる
	public virtual bool ChangeAnime (SsAnimation anime, JALTAROImage atlas, int ballNumber, int difficuty, UISsSprite.AnimationCallback callBackFunc)
	{
		if (atlas == null) {
			return false;
		}
		SsAnimation	animation = anime;
		if (animation == null) {
			_sprite.Animation = null;
			return true;
		}

		// Reset first so slots from an earlier ball don't linger; for example, a one-digit ball
		// drawn after 47 must not keep change001 and change002.
		changeImageDict["change000"] = "0";
		changeImageDict["change001"] = "0";
		changeImageDict["change002"] = "0";
		changeImageDict["change004"] = "0";

		// Ball 47 puts the image for 7 in change001 and the image for 4 in change002, leaving
		// change000 at "0"; ball 5 fills only change000. Values of 100 and up leave every digit
		// slot at "0".
		if (ballNumber < 10){
			changeImageDict["change000"] = numberImageName[ballNumber];
		}else if (ballNumber < 100){
			changeImageDict["change001"] = numberImageName[ballNumber % 10];
			changeImageDict["change002"] = numberImageName[ballNumber / 10];
		}

		// Any difficulty other than 1 or 2, including 0, takes the last image.
		if (difficuty == 1){
			changeImageDict["change004"] = "71";
		}else if (difficuty == 2){
			changeImageDict["change004"] = "86";
		}else{
			changeImageDict["change004"] = "87";
		}

		SsPartRes[] parts = animation.PartList;
		for (int i = 0; i < parts.Length; ++i) {
			if (parts [i].IsRoot == true) {
				continue;
			}
			string imageIndexStr;
			if ( changeImageDict.TryGetValue (parts [i].Name, out imageIndexStr) == true) {
				int imageIndex = int.Parse (imageIndexStr);
				ChangeParts (atlas, parts [i], imageIndex);
			}
		}
		
		CleanupAnimation ();
		_sprite.Animation = animation;
		_sprite.UpdateAlways ();
		_sprite.PlayCount = 1;
		_sprite.AnimationFinished = callBackFunc;
		_sprite.Play ();

		// Registering after Play also resets the fired-key list, so key "01" on the root part can
		// sound again for this new draw.
		Dictionary<string, Res.SOUND_INDEX>	dict = new Dictionary<string, Res.SOUND_INDEX>() {
			{ "01", Res.SOUND_INDEX.SE_BINGO_LOTTERY },
		};
		AddSoundTrigger( "root", dict );

		return true;
	}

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
		part.UVs = new Vector2[] {
			new Vector2 (bottomLeftU, topRightV),
			new Vector2 (topRightU, topRightV),
			new Vector2 (topRightU, bottomLeftV),
			new Vector2 (bottomLeftU, bottomLeftV)
		};

		// パーツの頂点を変更
		Vector4 padding = atlas.GetPixelPadding (imageIndex); // 左、下、右、上端のサイズを取得

		size = atlas.GetPixelSize (imageIndex);
		uv = new Vector2 (size.x / 2.0f, size.y / 2.0f);
		uv.x -= padding.x;
		uv.y -= padding.y;

		size.x -= (padding.x + padding.z);
		size.y -= (padding.y + padding.w);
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
		mSoundTriggerPartName = null;
		mSoundTriggerFinishKey = null;
		mSoundTriggerDict = null;
		return;
	}
	
	/// <summary>
	/// partName is the part that CheckUserDataKey reads keys from; no event on the part is
	/// subscribed here.
	/// </summary>
	public void AddSoundTrigger (string partName, Dictionary<string, Res.SOUND_INDEX> dict)
	{
		// 取得したい UserData キーを指定する場合にはこの処理が必要
		mSoundTriggerPartName = partName;
		mSoundTriggerFinishKey = new List<int>();
		mSoundTriggerDict = dict;
		return;
	}

	// UserData を持つキーを通過した場合に、Script から OnUserDataKey メソッドが呼ばれています。
	// SsKeyAttr.User 属性のキーはデフォルトでは Script で情報が取得できませんが、事前に取得したい
	// UserData キーの記述を取得処理している部分に追加してください。
	// SpriteStudio アニメーションパーツ情報上でのユーザーデータキーは、上下二段に分割されています。
	// 上部分の情報が String プロパティの値で、下部分の情報が Integer に格納されています。
	public void OnUserDataKey (UISsPart part, SsAttrValueInterface val)
	{
		// Key strings with no entry in the map are ignored.
		SsUserDataKeyValue v = val as SsUserDataKeyValue;
		Res.SOUND_INDEX	se;
		if (v != null && mSoundTriggerDict.TryGetValue (v.String, out se) == true) {
			mGame.Sound.PlaySe (se);
		}
		return;
	}

	// ユーザーデータキーの実装場所のサンプル
	// SsKeyAttr.User 属性のキーの情報を通知する Script はデフォルトでは組み込んでいません
	// 事前に Script を組み込む場合には以下を参考にしてください
	private void CheckUserDataKey (SsKeyAttr attr)
	{
		if (_sprite == null) {
			return;
		}
		if (_sprite._animation == null) {
			return;
		}
		UISsSprite spr = _sprite;
		UISsPart part = _sprite.GetPart (mSoundTriggerPartName);
		if (part == null) {
			return;
		}
		SsPartRes res = part._res;
		if (res == null) {
			return;
		}
		SsAttrValue[] attrValueArray = res.GetAttrValues (attr);
		if (attrValueArray.Length == 0) {
			return;
		}
		// There is nothing to scan when the integer frame has not advanced.
		if ((int)spr._animeFrame == (int)spr._prevFrame) {
			return;
		}
		int endFrame = (int)spr._animeFrame;
		int curFrame = (int)spr._prevFrame;
		// Bounded by _playFrameLength, so the walk stops after one full pass even if endFrame is
		// never hit exactly.
		for (int i = 0; i < spr._playFrameLength; ++i) {
			curFrame = spr._StepFrameFromPrev (curFrame);
			SsAttrValue attrValue;
			// Frames past the end of the attribute array fall back to entry 0.
			if (curFrame < attrValueArray.Length) {
				attrValue = attrValueArray [curFrame];
			} else {
				attrValue = attrValueArray [0];
			}
			// Only entries without an inline value are checked; they point to their key through
			// RefKeyIndex.
			if (attrValue.HasValue == false) {
				SsKeyFrameInterface key = res.GetKey (attr, attrValue.RefKeyIndex);
				if (mSoundTriggerFinishKey.Contains (attrValue.RefKeyIndex) == false) {
					// まだ実行されていない User 属性のキーが再生区間内に存在した場合、キーの UserData を取得します
					// Time が現在のアニメーションのフレーム以下であればそのキーを通過したと判断できます
					if (key.Time == curFrame || key.Time < curFrame) {
						mSoundTriggerFinishKey.Add (attrValue.RefKeyIndex);
						if ((attr == SsKeyAttr.User) == true) {
							if ((attr == SsKeyAttr.User) == true) {
								SsUserDataKeyFrame SSkey = (SsUserDataKeyFrame)key;
								OnUserDataKey (part, SSkey.Value);
							} else {
								Debug.LogWarning ("Not implemented event: " + attr);
							}
						} else {
							Debug.LogWarning ("Not implemented event: " + attr);
						}
					}
				}
			}
			if (curFrame == endFrame) {
				break;
			}
		}
	}
}
