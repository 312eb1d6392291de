/*
 * Static helpers that compute a logical screen size from the device screen, and build and
 * configure NGUI widgets, animation objects and Unity SpriteRenderers. The screen helpers give the
 * long side of the screen the length Def.LONG_SIDE_SCREEN_SIZE. They read Screen.orientation and
 * the pixel size again on every call and keep no state of their own. Builders work in two steps: a
 * Create* method instantiates an SDGraphics prefab or adds a component, then parents it through
 * SetGameObject or CreateGameObject. A matching Set*Info method then sets sprite names, depth and
 * position, and sizes the widget and its BoxCollider from atlas sprite data, so the atlas must be
 * assigned before that second step runs.
 */
using UnityEngine;
using System.IO;

public static class Util
{
	/// <summary>
	/// 機種依存のスクリーンの縦横設定に対応するための関数
	/// </summary>
	static bool IsLandscape()
	{
		// Only the two landscape values count as landscape. Every other orientation, including
		// AutoRotation, makes LogScreenRatio take its portrait branch.
		return (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight);
	}
	
	/// <summary>
	/// 機種依存のスクリーンの縦横設定に対応するための関数
	/// 縦サイズを１としたときの横比を求める
	/// </summary>
	public static Vector2 LogScreenRatio()
	{
		// The long axis gets 1 and the short axis gets short/long, as long as the pixel size
		// matches the orientation. For example, landscape at 1920x1080 gives (1, 0.5625), and
		// portrait at 1080x1920 gives (0.5625, 1).
		if( IsLandscape() )
		{
			float k = (float)Screen.height/(float)Screen.width;
			return new Vector2(1.0f,k);
		}
		else

		{
			float k = (float)Screen.width/(float)Screen.height;
			return new Vector2(k,1.0f);
		}
		
	}
	
	/// <summary>
	/// 機種依存のスクリーンの縦横設定に対応するための関数
	/// 
	/// </summary>
	public static Vector2 LogScreenSize()
	{
		Vector2 r = LogScreenRatio();
		
		// Scales the ratio so the long side equals Def.LONG_SIDE_SCREEN_SIZE (call it L). Portrait
		// at 1080x1920 gives (0.5625L, L).
		return new Vector2(Def.LONG_SIDE_SCREEN_SIZE*r.x, Def.LONG_SIDE_SCREEN_SIZE*r.y);
	
	}
	
	/// <summary>
	/// ロジカルスクリーン座標系x, yデバイス座標系に変換
	/// </summary>
	public static float ToLogX(float x)
	{
		// This multiplies by the unit ratio from LogScreenRatio, not by LogScreenSize. A value of
		// 1 in portrait 1080x1920 becomes 0.5625.
		return (x*LogScreenRatio().x);
	}
	
	public static float ToLogY(float y)
	{
		return (y*LogScreenRatio().y);
	}
	
	/// <summary>
	/// デバイス座標系x, yロジカルスクリーン座標系に変換
	/// </summary>
	public static float ToDevX(float x)
	{
		// Maps a logical coordinate onto device pixels by its share of the logical width. In
		// portrait 1080x1920 the logical width is 0.5625L, so x = 0.28125L gives 0.5 * 1080 = 540
		// pixels.
		return (x/LogScreenSize().x*Screen.width);
	}
	
	public static float ToDevY(float y)
	{
		return (y/LogScreenSize().y*Screen.height);
	}
	
	/// <summary>
	/// ロジカルスクリーン座標に合うカメラの高さを計算 
	/// </summary>
	public static float CalculateCameraHeight()
	{
		// Equals L in portrait, where ratio.y is 1. Equals L * height/width in landscape, for
		// example 0.5625L at 1920x1080.
		return ToLogY(Def.LONG_SIDE_SCREEN_SIZE);
	}
	
	
	
	/// <summary>
	/// UIカメラに対しての拡大倍率 
	/// </summary>
	public static float UIScreenRatio()
	{
		float sx;
		float sy;
		// Convenience overload that throws away the per-axis factors.
		float ratio = UIScreenRatio(out sx, out sy);
		return ratio;
	}
	
	public static float UIScreenRatio(out float sx, out float sy)
	{
		Vector2 v = LogScreenRatio();
		// Each factor is the ratio component divided by half of L. In portrait 1080x1920, sx =
		// 1.125/L and sy = 2/L.
		sx = v.x/(Def.LONG_SIDE_SCREEN_SIZE*.5f);
		sy = v.y/(Def.LONG_SIDE_SCREEN_SIZE*.5f);
		
		// Returns the larger factor. That is the long axis, whose ratio component is 1, so the
		// usual result is 2/L.
		float ratio = (sx > sy) ? sx : sy;
		
		return ratio;
	}
	
	/// <summary>
	/// 共通部品のGameObject作成
	/// </summary>
	public static GameObject CreateGameObject(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		
		// With a null parent the object stays at the scene root and keeps the default layer.
		if(parent != null)
		{
		  	go.transform.parent = parent.transform;
	  		go.layer = parent.layer;
		}

		// Reset after parenting, because assigning transform.parent keeps the world position and
		// scale and would leave arbitrary local values.
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		
		return go;
	}
	
	
	/// <summary>GameObjectのセットを行う</summary>
	public static GameObject SetGameObject(
		GameObject go,
		string name,
		GameObject parent)
	{
		// Works on an object that already exists, such as a fresh Instantiate result. A null
		// parent leaves its current parent and layer untouched.
		go.name = name;
		
		if(parent != null)
		{
		  	go.transform.parent = parent.transform;
	  		go.layer = parent.layer;
		}
		
		// 座標・大きさ初期化
		go.transform.localScale = Vector3.one;
		// As in CreateGameObject, the reset comes after reparenting so the object sits at the
		// parent's origin at unit scale.
		go.transform.localPosition = Vector3.zero;
		
		return go;
	}
	
	public static UIAnchor CreateAnchor(string name, GameObject parent, UIAnchor.Side side, Camera camera, bool isSupportSafeArea = false)
	{
		// Turns the boolean into the safe-area offset type: true gives AllAxis, false gives None.
		return CreateAnchorEx(name, parent, side, camera, isSupportSafeArea ? SafeArea.AnchorOffsetType.AllAxis : SafeArea.AnchorOffsetType.None);
	}
	
	public static UIAnchor CreateAnchorEx(string name, GameObject parent, UIAnchor.Side side, Camera camera, SafeArea.AnchorOffsetType safeAreaOffsetType = SafeArea.AnchorOffsetType.None)
	{
		// The anchor object is parented and zeroed through CreateGameObject before the UIAnchor is
		// added.
		GameObject anchorGO = CreateGameObject(name, parent);
		
		UIAnchor anchor = anchorGO.AddComponent<UIAnchor>();
		anchor.side = side;
		// Left false so the anchor keeps repositioning, instead of placing itself once and
		// stopping.
		anchor.runOnlyOnce = false;
		anchor.uiCamera = camera;
		
		anchor.transform.localPosition = Vector3.zero;
		anchor.transform.localScale = Vector3.one;
		
		return anchor;
	}
	
	
	public static UISprite CreateSprite(string name, GameObject parent, JALTAROImage atlas)
	{
		// The instantiated UISPRITE prefab must carry a UISprite component. Otherwise sprite is
		// null and the assignments below throw.
		GameObject go = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.UISPRITE));
		SetGameObject(go, name, parent);
		UISprite sprite = go.GetComponent<UISprite>();
		
		// Only an NGUI-backed image can provide an NGUI atlas. Any other JALTAROImage leaves the atlas
		// unset, and the sprite then has no atlas.
		var natlas = atlas as BIJNGUIImage;
		if (natlas != null)
		{
			sprite.atlas = natlas.Atlas;
		}
		// Free aspect lets later SetDimensions calls set width and height independently, which
		// SetSpriteInfo relies on.
		sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		sprite.autoResizeBoxCollider = true;
		return sprite;
	}
	
	public static void SetSpriteInfo(UISprite sprite, string imageName, int depth, Vector3 position = default(Vector3))
	{
		SetSpriteInfo(sprite, imageName, depth, position, Vector3.one, false);
	}

	public static void SetSpriteInfo(UISprite sprite, string imageName, int depth, Vector3 position, Vector3 scale, bool flip = false, UIWidget.Pivot _pivot = UIWidget.Pivot.Center)
	{

		// Pivot and name are set before the size is computed, and position is applied regardless
		// of whether a size could be found.
		sprite.pivot = _pivot;
		sprite.spriteName = imageName;
		sprite.depth = depth;
		UISpriteData data = null;
		// With no atlas, data stays null, and the sprite ends up sized 0x0 rather than throwing.
		if (sprite.atlas != null)
		{
			data = sprite.atlas.GetSprite(imageName);
		}
		sprite.gameObject.transform.localPosition = position;		
		
		int w = 0;
		int h = 0;
		if (data != null)
		{
			// Size is the atlas sprite size plus padding, times scale. For example, width 100 with
			// padding 2 and 2 at scale.x 1.5 gives round(104 * 1.5) = 156.
			w = Mathf.RoundToInt((data.width + data.paddingLeft + data.paddingRight) * scale.x);
			h = Mathf.RoundToInt((data.height + data.paddingTop + data.paddingBottom) * scale.y);
		}
		
		if(flip)
		{
			// A negative width mirrors the sprite horizontally. Width -156 with height 40 draws
			// the same size flipped.
			sprite.SetDimensions(-w, h);
		}
		else
		{
			sprite.SetDimensions(w, h);
		}
		
	}
	
	public static void SetSpriteImageName(UISprite sprite, string imageName)
	{
		SetSpriteImageName(sprite, imageName, Vector3.one, false);
	}

	public static void SetSpriteImageName(UISprite sprite, string imageName, Vector3 scale, bool flip = false)
	{
		sprite.spriteName = imageName;
		
		// Unlike SetSpriteInfo, this dereferences sprite.atlas without a check, so an atlas must
		// already be assigned. Only an unknown imageName falls back to 0x0.
		UISpriteData data = sprite.atlas.GetSprite(imageName);
		
		int w = 0;
		int h = 0;
		if (data != null)
		{
			w = Mathf.RoundToInt((data.width + data.paddingLeft + data.paddingRight) * scale.x);
			h = Mathf.RoundToInt((data.height + data.paddingTop + data.paddingBottom) * scale.y);
		}
		
		if(flip)
		{
			sprite.SetDimensions(-w, h);
		}
		else
		{
			sprite.SetDimensions(w, h);
		}
	}
	
	public static void SetSpriteScale(UISprite sprite, Vector3 scale, bool flip = false)
	{
		// Sizes from the sprite's current spriteName with no null checks. Both the atlas and that
		// name must exist in it.
		UISpriteData data = sprite.atlas.GetSprite(sprite.spriteName);
		
		int w = Mathf.RoundToInt((data.width + data.paddingLeft + data.paddingRight) * scale.x);
		int h = Mathf.RoundToInt((data.height + data.paddingTop + data.paddingBottom) * scale.y);
		
		if(flip)
		{
			sprite.SetDimensions(-w, h);
		}
		else
		{
			sprite.SetDimensions(w, h);
		}
	}

	public static void SetSpriteAtlas(UISprite sprite, Res.IMAGE atlasName)
	{

		BIJNGUIImage natlas = null;
		// Only a BIJNGUIImage result replaces the atlas. Any other image type, or null, leaves the
		// sprite's previous atlas in place.
		JALTAROImage atlas = SDGraphics.LoadImage(atlasName);
		if (atlas is BIJNGUIImage)
		{
			natlas = (BIJNGUIImage)atlas;
		}
		if (natlas != null)
		{
			sprite.atlas = natlas.Atlas;
		}
	}
	public static UIImageButton CreateImageButton(string name, GameObject parent, JALTAROImage atlas)
	{
		// A button is two objects: the UIImageButton prefab, with a child UISprite named
		// "Background" plus the name, which becomes button.target and is what the button swaps
		// images on.
		GameObject go = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.UIIMAGEBUTTON));
		SetGameObject(go, name, parent);
		UIImageButton button = go.GetComponent<UIImageButton>();
		GameObject goSprite = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.UISPRITE));
		SetGameObject(goSprite, "Background" + name, go);
		UISprite sprite =goSprite.GetComponent<UISprite>();;
		button.target = sprite;
		
		// Without a BIJNGUIImage the child sprite has no atlas, and the Set*Info calls that read
		// target.atlas would then fail.
		var natlas = atlas as BIJNGUIImage;
		if (natlas != null)
		{
			sprite.atlas = natlas.Atlas;
		}
		
		return button;
	}
	
	/// <summary>
	/// JellySprite付きのイメージボタンを作成
	/// </summary>
	public static UIImageButton CreateJellyImageButton(string name, GameObject parent, JALTAROImage atlas)
	{
		// Same structure as CreateImageButton, built on the JELLYIMAGEBUTTON prefab instead.
		GameObject go = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.JELLYIMAGEBUTTON));
		SetGameObject(go, name, parent);
		UIImageButton button = go.GetComponent<UIImageButton>();
		GameObject goSprite = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.UISPRITE));
		SetGameObject(goSprite, "Background" + name, go);
		UISprite sprite =goSprite.GetComponent<UISprite>();;
		button.target = sprite;
		
		var natlas = atlas as BIJNGUIImage;
		if (natlas != null)
		{
			sprite.atlas = natlas.Atlas;
		}
		
		return button;
	}

	public static void SetImageButtonInfo(UIImageButton button, string normal, string hover, string push, int depth, Vector3 position = default(Vector3))
	{
		SetImageButtonInfo(button, normal, hover, push, depth, position, Vector3.one);
	}

	public static void SetImageButtonInfo(UIImageButton button, string normal, string hover, string push, int depth, Vector3 position, Vector3 scale)
	{
		// The button prefab must already carry a BoxCollider, because it is fetched, not added.
		BoxCollider bc= button.gameObject.GetComponent<BoxCollider>();
		
		button.transform.localPosition = position;
		button.transform.localScale = scale;
		button.normalSprite = normal;
		button.hoverSprite = hover;
		button.pressedSprite = push;
		
		// Depth and sprite size apply to the child target sprite, while position and scale apply
		// to the button object itself.
		button.target.depth = depth;
		
		SetSpriteImageName(button.target, normal, Vector3.one, false);
		
		// The collider uses the unscaled atlas size. It lives on the button object, whose
		// transform scale already enlarges it by the same factor as the child sprite.
		UISpriteData data = button.target.atlas.GetSprite(normal);
		
		int w = 0;
		int h = 0;
		if (data != null)
		{
			w = Mathf.RoundToInt(data.width + data.paddingLeft + data.paddingRight);
			h = Mathf.RoundToInt(data.height + data.paddingTop + data.paddingBottom);
		}
		
		bc.size = new Vector3(w, h, 1);
	}
	
	public static void SetImageButtonInfo(UIImageButton button, string normal, string hover, string push, int depth, Vector3 position, Vector3 scale, UIBasicSprite.Type _type, Vector2 _size)
	{
		BoxCollider bc= button.gameObject.GetComponent<BoxCollider>();
		
		button.transform.localPosition = position;
		button.transform.localScale = scale;
		button.normalSprite = normal;
		button.hoverSprite = hover;
		button.pressedSprite = push;
		
		button.target.depth = depth;
		
		SetSpriteImageName(button.target, normal, Vector3.one, false);
		
		button.target.type = _type;
		// Explicit size overrides the atlas size that SetSpriteImageName just set. The
		// float-to-int casts truncate, so 99.7 becomes 99, and the collider gets the same
		// truncated size.
		button.target.SetDimensions((int)_size.x, (int)_size.y);
		
		int w = (int)_size.x;
		int h = (int)_size.y;
		
		bc.size = new Vector3(w, h, 1);
	}

	/// <summary>
	/// JellySprite付きのテキストボタンを作成
	/// </summary>
	public static UIImageTextButton CreateJellyImageTextButton(string name, GameObject parent, JALTAROImage atlas)
	{
		// Same two-object structure as the image buttons, built on the JELLYIMAGETEXTBUTTON
		// prefab.
		GameObject go = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.JELLYIMAGETEXTBUTTON));
		SetGameObject(go, name, parent);
		UIImageTextButton button = go.GetComponent<UIImageTextButton>();
		GameObject goSprite = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.UISPRITE));
		SetGameObject(goSprite, "Background" + name, go);
		UISprite sprite =goSprite.GetComponent<UISprite>();;
		button.target = sprite;
		
		var natlas = atlas as BIJNGUIImage;
		if (natlas != null)
		{
			sprite.atlas = natlas.Atlas;
		}
		
		return button;
	}


	public static void SetImageTextButtonInfo(UIImageTextButton button, string normal, string hover, string push, string _text, int depth, Vector3 position, Vector3 scale)
	{
		BoxCollider bc= button.gameObject.GetComponent<BoxCollider>();
		
		button.transform.localPosition = position;
		button.transform.localScale = scale;
		button.normalSprite = normal;
		button.hoverSprite = hover;
		button.pressedSprite = push;
		
		button.target.depth = depth;
		
		SetSpriteImageName(button.target, normal, Vector3.one, false);
		
		UISpriteData data = button.target.atlas.GetSprite(normal);
		
		int w = 0;
		int h = 0;
		if (data != null)
		{
			w = Mathf.RoundToInt(data.width + data.paddingLeft + data.paddingRight);
			h = Mathf.RoundToInt(data.height + data.paddingTop + data.paddingBottom);
		}
		
		bc.size = new Vector3(w, h, 1);
		// The text is set last, after the sprite images and collider are in place.
		button.SetText(_text);
	}

	/// <summary>
	/// アニメーション付きのスプライト作成
	/// obsolete
	/// </summary>
	public static UISsSprite CreateUISsSprite(string name, GameObject parent, Res.ANIMATION_INDEX _animeindex, Vector3 _pos, Vector3 _scl, int _depth)
	{
		
		GameObject go = CreateGameObject(name, parent);
		// The component is added to a fresh object instead of instantiating a prefab.
		UISsSprite sprite = go.AddComponent<UISsSprite>();
		sprite.Position = _pos;
		sprite.Scale = _scl;
		sprite.Rotation = new Vector3(0f, 0f, 0f);
		// The animation is loaded by index from SDGraphics. The overload below takes an already
		// loaded SsAnimation.
		sprite.Animation = SDGraphics.LoadAnimation(_animeindex);
		
		sprite.depth = _depth;
		// Playback starts right away, so the sprite animates from the frame it is created.
		sprite.Play();
		
		return sprite;
	}
	
	public static UISsSprite CreateUISsSprite(string name, GameObject parent, SsAnimation _anime, Vector3 _pos, Vector3 _scl, int _depth)
	{
		
		GameObject go = CreateGameObject(name, parent);
		UISsSprite sprite = go.AddComponent<UISsSprite>();
		sprite.Position = _pos;
		sprite.Scale = _scl;
		sprite.Rotation = new Vector3(0f, 0f, 0f);
		sprite.Animation = _anime;
		
		sprite.depth = _depth;
		sprite.Play();
		
		return sprite;
	}
	
	public static SsSprite CreateSsSprite(string name, GameObject parent,Res.ANIMATION_INDEX _animeindex, Vector3 _pos, Vector3 _scl)
	{
		// Unlike the UISsSprite variants, there is no depth to set. Position, scale and rotation
		// are set before Play.
		SsSprite sprite = CreateGameObject(name, parent).AddComponent<SsSprite>();
		sprite.Position = _pos;
		sprite.Scale = _scl;
		sprite.Rotation = new Vector3(0f,0f,0f);
		sprite.Animation = SDGraphics.LoadAnimation(_animeindex);
		sprite.Play();
		
		return sprite;
	}
	
	public static void AddGameObjectButtonMessage(GameObject obj, GameObject targetObject, string funcName, UIButtonMessage.Trigger trigger)
	{
		// Every call adds another UIButtonMessage. Calling twice on the same object leaves two
		// components that both send on the trigger.
		UIButtonMessage bm = obj.AddComponent<UIButtonMessage>();
		
		bm.target = targetObject;
		bm.functionName = funcName;
		bm.trigger = trigger;
	}

	public static void AddLabelButtonMessage(UILabel label, GameObject targetObject, string funcName, UIButtonMessage.Trigger trigger)
	{
		// Adds the message component to the label's own object, with the same per-call stacking as
		// the other Add*ButtonMessage helpers.
		UIButtonMessage bm = label.gameObject.AddComponent<UIButtonMessage>();
		
		bm.target = targetObject;
		bm.functionName = funcName;
		bm.trigger = trigger;
	}
	
	public static void AddUISsSpriteButtonMessage(UISsSprite sssprite, GameObject targetObject, string funcName, UIButtonMessage.Trigger trigger)
	{
		UIButtonMessage bm = sssprite.gameObject.AddComponent<UIButtonMessage>();
		
		bm.target = targetObject;
		bm.functionName = funcName;
		bm.trigger = trigger;
	}
	
	/// <summary>
	/// Defaults to OnClick, unlike the other Add*ButtonMessage helpers, which require the trigger.
	/// </summary>
	public static void AddImageButtonMessage(UIImageButton button, GameObject targetObject, string funcName, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
	{
		UIButtonMessage bm = button.gameObject.AddComponent<UIButtonMessage>();
		
		bm.target = targetObject;
		bm.functionName = funcName;
		bm.trigger = trigger;
	}
	
	/// <summary>
	/// Swaps the three image names and resizes the sprite and collider to the new normal image.
	/// Position, scale and depth stay as they are.
	/// </summary>
	public static void SetImageButtonGpathic(UIImageButton button, string normal, string hover, string push)
	{
		button.normalSprite = normal;
		button.hoverSprite = hover;
		button.pressedSprite = push;
		
		SetSpriteImageName(button.target, normal, Vector3.one, false);
		
		BoxCollider bc= button.gameObject.GetComponent<BoxCollider>();
		
		UISpriteData data = button.target.atlas.GetSprite(normal);
		
		int w = 0;
		int h = 0;
		if (data != null)
		{
			w = Mathf.RoundToInt(data.width + data.paddingLeft + data.paddingRight);
			h = Mathf.RoundToInt(data.height + data.paddingTop + data.paddingBottom);
		}
		
		bc.size = new Vector3(w, h, 1);
	}
	
	public static void SetImageButtonColor(UIImageButton button, Color color)
	{
		// Tints every UISprite under the button, including the target. With the default
		// GetComponentsInChildren, inactive children are skipped.
		UISprite[] sprites = button.gameObject.GetComponentsInChildren<UISprite>();
		
		foreach(UISprite sp in sprites)
		{	
			sp.color = color;
		}
	}
	
	public static void SetLabelButtonColor(UILabel label, Color color)
	{
		label.color = color;
	}
	
	public static void SetUISsSpriteButtonColor(UISsSprite uisssprite, Color color)
	{
		uisssprite.color = color;
	}
	

	public static UILabel CreateLabel(string name, GameObject parent, UIFont atlasFont)
	{
		GameObject go = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.UILABEL));
		SetGameObject(go, name, parent);
		UILabel label = go.GetComponent<UILabel>();
		// The label uses the given bitmap font. Text, size and placement come later from
		// SetLabelInfo.
		label.bitmapFont = atlasFont;
		
		return label;
	}
	
	public static void SetLabelInfo(UILabel label, string text, int depth, Vector3 position, int fontSize, int linewidth = 0, int linecount = 0, UIWidget.Pivot pivot = UIWidget.Pivot.Center)
	{
		label.text = text;
		// Each call resets the color to opaque white, so a color set earlier must be applied again
		// after this.
		label.color = new Color32(255, 255, 255, 255);
		label.depth = depth;
		label.fontSize = fontSize;
		label.width = linewidth;
		label.maxLineCount = linecount;
		// ResizeFreely lets the label size itself to its text, which SetLabelInfoWithColider reads
		// through localSize.
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		label.pivot = pivot;
		label.gameObject.transform.localPosition = position;
		label.gameObject.transform.localScale = Vector3.one;
	}
	
	public static void SetLabelInfoWithColider(UILabel label, string text, int depth, Vector3 position, int fontSize, int linewidth, int linecount, UIWidget.Pivot pivot, int addColiderW = 0, int addColiderH = 0)
	{
		SetLabelInfo(label, text, depth, position, fontSize, linewidth, linecount, pivot);
		
		// The collider is added after SetLabelInfo so that localSize already reflects the new
		// text. Each call adds another BoxCollider.
		BoxCollider bc = label.gameObject.AddComponent<BoxCollider>();
		
		int w = (int)label.localSize.x + addColiderW;
		// Collider size is the label size plus the extra margins. A 120x30 label with margins 10
		// and 6 gets 130x36.
		int h = (int)label.localSize.y + addColiderH;
		
		bc.size = new Vector3(w, h, 1);
	}
	
	public static void SetLabelText(UILabel label, string text)
	{
			label.text = text;
	}
	
	public static void SetLabelColor(UILabel label, Color32 color)
	{
		label.color = (Color)color;
	}
	
	/// ユーザー名付きのローカリゼーション文字列取得
	public static string MakeLText(string key, params object[] param) {
		// The localized text is a string.Format template. If it has a placeholder index beyond
		// param.Length, string.Format throws a FormatException.
		string text = string.Format(Localization.Get(key), param);
		return text;
	}
	
	public static UIInput CreateInput(string name, GameObject parent)
	{
		GameObject go = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.UIINPUT));
		SetGameObject(go, name, parent);
		
		return go.GetComponent<UIInput>();
	}
	
	public static void SetInputInfo(UIInput input, UIFont font, int fontSize, int characterLimit, JALTAROImage atlas, string imageName, int depth, Vector3 position, Vector3 scale, UIWidget.Pivot pivot = UIWidget.Pivot.Center, float innerOffsetX = 0)
	{
		// Builds the input's look from two new children: a "bg" sprite and an "inner" label, which
		// becomes input.label.
		UISprite spBack = CreateSprite("bg", input.gameObject, atlas);
		spBack.pivot = pivot;
		SetSpriteInfo(spBack, imageName, depth, Vector3.zero, Vector3.one, false);
		UILabel labelInner = CreateLabel("inner", input.gameObject, font);
		// The label starts empty, one depth above the background so the text draws on top, and is
		// shifted only along x by innerOffsetX.
		SetLabelInfo(labelInner, string.Empty, depth + 1, new Vector3(innerOffsetX, 0f, 0f), fontSize, 0, 1, pivot);
		SetInputCollider(input, spBack);
		input.label = labelInner;
		input.characterLimit = characterLimit;
		input.activeTextColor	= Color.black;
		input.caretColor		= Color.black;
		
		input.transform.localPosition = position;
		input.transform.localScale = scale;
		
		// Resets the input, keyboard and validation types to the SetInputType defaults. Set any
		// other types with a separate call afterwards.
		SetInputType(input);
	}

	public static void SetInputInfo(UIInput input, UIFont font, Color _color, int fontSize, int characterLimit, JALTAROImage atlas, string imageName, int depth, Vector3 position, Vector2 dimention, Vector3 scale, UIWidget.Pivot pivot = UIWidget.Pivot.Center, float innerOffsetX = 0)
	{
		UISprite spBack = CreateSprite("bg", input.gameObject, atlas);
		spBack.pivot = pivot;		
		SetSpriteInfo(spBack, imageName, depth, Vector3.zero, Vector3.one, false);
		// Explicit dimensions override the atlas size just set. Sliced type then stretches the
		// image to fill them.
		spBack.SetDimensions((int)dimention.x, (int)dimention.y);
		spBack.type = UIBasicSprite.Type.Sliced;
		UILabel labelInner = CreateLabel("inner", input.gameObject, font);
		SetLabelInfo(labelInner, string.Empty, depth + 1, new Vector3(innerOffsetX, 0f, 0f), fontSize, 0, 1, pivot);
		SetInputCollider(input, spBack);
		input.label = labelInner;
		input.characterLimit = characterLimit;
		input.activeTextColor	= _color;
		// Text and caret both use the given color, where the other overload uses black.
		input.caretColor		= _color;
		
		input.transform.localPosition = position;
		input.transform.localScale = scale;
		
		SetInputType(input);
	}
	
	// アトラス設定後の値を参照するためここに置く
	public static void SetInputCollider(UIInput input, UISprite back, float rate = 1.0f)
	{
		BoxCollider bc = input.GetComponent<BoxCollider>();
		
		// The collider is centered on the background's bounds relative to the input, so a
		// non-center pivot still gets a matching hit area.
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(back.transform);
		bc.center = new Vector3(b.center.x, b.center.y, 0);
		
		// drawingDimensions holds left, bottom, right and top, so (-100,-20,100,20) gives a size
		// of 200x40. Depth is 0, and rate scales the result uniformly.
		bc.size = new Vector3(back.drawingDimensions.z - back.drawingDimensions.x, back.drawingDimensions.w - back.drawingDimensions.y, 0) * rate;
	}
	
	public static void SetInputType(UIInput input , UIInput.InputType inputType = UIInput.InputType.Standard, UIInput.KeyboardType keyboradType = UIInput.KeyboardType.Default , UIInput.Validation validationType = UIInput.Validation.None )
	{
		// Defaults are the standard, default-keyboard and no-validation setup.
		input.inputType			= inputType;
		input.keyboardType		= keyboradType;
		input.validation		= validationType;
	}
	
	public static void SetInputOnSubmit(UIInput input, EventDelegate.Callback callback)
	{
		// Adds to the existing list, so repeated calls register the callback again and it runs
		// once for each registration.
		input.onSubmit.Add(new EventDelegate(callback));
	}
	
	public static void SetInputOnChange(UIInput input, EventDelegate.Callback callback)
	{
		input.onChange.Add(new EventDelegate(callback));
	}
	
	public static GameObject CreateSpriteObject(string name, GameObject parent, JALTAROImage atlas)
	{
		GameObject go = CreateGameObject(name, parent);
		
		return go;
	}
	
	public static void SetPuzzleObjectInfo(PuzzleObject sprite, string imageName, Res.ANIMATION_INDEX animeIndex, int depth, Vector3 position, Vector3 scale, bool flip)
	{
		// imageName must be a decimal integer string. int.Parse throws on anything else, including
		// null.
		sprite.ImageIndex = int.Parse(imageName);
		sprite.ChangeAnime(animeIndex);
		// The animation is changed, then paused at once. Position and scale are stored after that.
		sprite._sprite.Pause();
		
		sprite._pos = position;
		sprite._scl = scale;
	}

	public static void SetPuzzleObjectInfo(PuzzleObject sprite, int imageIdx, Res.ANIMATION_INDEX animeIndex, int depth, Vector3 position, Vector3 scale, bool flip)
	{

		sprite.ImageIndex = imageIdx;
		sprite.ChangeAnime(animeIndex);
		sprite._sprite.Pause();
		
		sprite._pos = position;
		sprite._scl = scale;
	}
	
	public static void SetPuzzleObjectImageName(PuzzleObject sprite, string imageName, Vector3 scale, bool flip)
	{
		// Same parsing rule as SetPuzzleObjectInfo. Only the image index and scale change, and the
		// animation is left as is.
		sprite.ImageIndex = int.Parse(imageName);
		
		sprite._scl = scale;		
	}

	public static void SetPuzzleObjectImageName(PuzzleObject sprite, int imageIdx, Vector3 scale, bool flip)
	{
		sprite.ImageIndex = imageIdx;

		sprite._scl = scale;		
	}

	public static void SetPuzzleObjectScale(PuzzleObject sprite, Vector3 scale, bool flip = false)
	{
		sprite._scl = scale;
	}
	
	public static OneShotAnime CreateOneShotAnime(string name, Res.ANIMATION_INDEX index, GameObject parent, Vector3 pos, Vector3 scale, float rotateDeg = 0f, float delay = 0f, bool autoDestroy = true)
	{
		// The prefab is instantiated and parented, then Init receives the animation index with the
		// placement, rotation, delay and autoDestroy settings.
		GameObject go = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.ONESHOTANIME));
		SetGameObject(go, name, parent);
		OneShotAnime ani = go.GetComponent<OneShotAnime>();
		ani.Init(index, pos, scale, rotateDeg, delay, autoDestroy);
		
		return ani;
	}
	
	public static void CreateOneShotAnimeAsync(System.Action<OneShotAnime> callback,
											string name, Res.ANIMATION_INDEX index, GameObject parent, Vector3 pos, Vector3 scale, float rotateDeg, float delay, bool autoDestroy = true)
	{
		// Returns before anything exists. The object is instantiated only when SDGraphics delivers
		// the ONESHOTANIME_AL prefab, and is passed to the callback.
		SDGraphics.GetOriginalPrefabGOsAsync(Res.PREFAB.ONESHOTANIME_AL, delegate (UnityEngine.Object prefab) {
			GameObject go = (GameObject)GameObject.Instantiate(prefab);
			SetGameObject(go, name, parent);
			// The component is fetched as OneShotAnime_AL and held as its OneShotAnime base type,
			// so Init runs through that base type.
			OneShotAnime ani = go.GetComponent<OneShotAnime_AL>();
			ani.Init(index, pos, scale, rotateDeg, delay, autoDestroy);
			
			// A null callback is allowed. The animation is still created, but the caller never
			// receives it.
			if(callback != null)
				callback( ani );
		} );
	}
	
	public static OneShotAnime_UDK CreateOneShotAnimeUDK(string name, Res.ANIMATION_INDEX index, GameObject parent, Vector3 pos, Vector3 scale, float rotateDeg, float delay, bool autoDestroy = true)
	{
		GameObject go = CreateGameObject(name, parent);
		// Built by adding the component to a bare object rather than instantiating a prefab.
		OneShotAnime_UDK ani = go.AddComponent<OneShotAnime_UDK>();
		ani.Init(index, pos, scale, rotateDeg, delay, autoDestroy);
		return ani;
	}
	
	
	/// <summary>
	/// PTと親子関係を同期するアニメ
	/// </summary>
	public static OneShotAnime CreateOneShotAnimeSyncPT(string name, Res.ANIMATION_INDEX index, PuzzleTile _pt, GameObject parent, Vector3 pos, Vector3 scale, float rotateDeg, float delay, bool autoDestroy = true)
	{
		GameObject go = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.ONESHOTANIME));
		SetGameObject(go, name, parent);

		OneShotAnime ani = go.GetComponent<OneShotAnime>();
		// Passes null for the replacement array and atlas, and hands the PuzzleTile to
		// InitSyncParent.
		ani.InitSyncParent(index, null, null, pos, scale, rotateDeg, delay, autoDestroy, _pt);

		return ani;
	}
	
	public static OneShotAnime CreateOneShotAnime(string name, Res.ANIMATION_INDEX index, int[] replaceArray, JALTAROImage atlas, GameObject parent, Vector3 pos, Vector3 scale, float rotateDeg, float delay, bool autoDestroy = true)
	{
		GameObject go = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.ONESHOTANIME));
		SetGameObject(go, name, parent);
		OneShotAnime ani = go.GetComponent<OneShotAnime>();
		// This overload also passes a replacement index array and an atlas through to Init.
		ani.Init(index, replaceArray, atlas, pos, scale, rotateDeg, delay, autoDestroy);

		return ani;
	}
	
	public static LoopAnime CreateLoopAnime(string name, Res.ANIMATION_INDEX index, int[] replaceArray, JALTAROImage atlas, GameObject parent, Vector3 pos, Vector3 scale, float rotateDeg, float delay, int playCount = 0)
	{
		GameObject go = (GameObject)GameObject.Instantiate(SDGraphics.GetOriginalPrefabGOs(Res.PREFAB.LOOPANIME));
		SetGameObject(go, name, parent);

		LoopAnime ani = go.GetComponent<LoopAnime>();
		// ParentGO is set before Init runs. Init is called with autoDestroy false, and playCount
		// defaults to 0.
		ani.ParentGO = go;
		ani.Init(index, replaceArray, atlas, pos, scale, rotateDeg, delay, false, playCount);

		return ani;
	}
	
	public static OneShotAnime_UI CreateOneShotAnimeUI(string name, Res.ANIMATION_INDEX index, int[] replaceArray, JALTAROImage atlas, GameObject parent, Vector3 pos, Vector3 scale, float rotateDeg = 0f, float delay = 0f, bool autoDestroy = true)
	{
		GameObject go = CreateGameObject(name, parent);
		// A UI variant added to a bare object, initialized the same way as the replace-array
		// OneShotAnime overload.
		OneShotAnime_UI ani = go.AddComponent<OneShotAnime_UI>();
		ani.Init(index, replaceArray, atlas, pos, scale, rotateDeg, delay, autoDestroy);
		return ani;
	}
	
	/////////////////////////////////////////
	// UnityのSpriteRenderer関連のラッパ。

	public static SpriteRenderer AddSpriteRenderer(GameObject _go, JALTAROImage _atlas, int _index, UIWidget.Pivot _pv)
	{
		SpriteRenderer renderer = _go.AddComponent<SpriteRenderer>();
		// GetPivotOffset gives a normalized pivot, such as (0.5, 0.5) for Center, which is the
		// form Sprite.Create expects.
		Vector2 pivot = NGUIMath.GetPivotOffset( _pv );
		Vector2 size = _atlas.GetPixelSize(_index);
		Vector2 pos  = _atlas.GetPixelOffset(_index);

		
		// Flips y because the atlas offset is measured from the top and texture rects from the
		// bottom. With texture height 1024, pos.y 100 and size.y 50, the rect starts at y 874. At
		// 1 pixel per unit, one pixel is one world unit.
		Sprite s = Sprite.Create((Texture2D)_atlas.Texture, new Rect(pos.x, _atlas.Texture.height - (pos.y + size.y), size.x, size.y), pivot, 1.0f );
		renderer.sprite = s;

		return renderer;
	}
	
	public static void SetSpriteRendererInfo(SpriteRenderer _sr, JALTAROImage _atlas, int _index, UIWidget.Pivot _pv )
	{
		Vector2 pivot = NGUIMath.GetPivotOffset( _pv );
		Vector2 size = _atlas.GetPixelSize(_index);
		Vector2 pos  = _atlas.GetPixelOffset(_index);
		
		// Same rect math as AddSpriteRenderer, applied to an existing renderer. Each call builds a
		// new Sprite.
		Sprite s = Sprite.Create((Texture2D)_atlas.Texture, new Rect(pos.x, _atlas.Texture.height - (pos.y + size.y), size.x, size.y), pivot, 1.0f );
		_sr.sprite = s;
	}
	
	public static SimpleSprite CreateSimpleSprite(string _name, GameObject _parent, JALTAROImage _atlas, int _index, UIWidget.Pivot _pv,  Vector3 _position, Vector3 _scale)
	{
		// Parenting matches CreateGameObject, but the local transform is set from the arguments
		// after Init rather than reset.
		GameObject go = new GameObject(_name);
		
		if(_parent != null)
		{
		  	go.transform.parent = _parent.transform;
	  		go.layer = _parent.layer;
		}

		SimpleSprite simplesprite = go.AddComponent<SimpleSprite>();
		
		simplesprite.mAtlas = _atlas;
		simplesprite.Pivot = _pv;
		simplesprite.mSpriteIndex = _index;
		//先にPivotの処理が実行されるようにする
		simplesprite.Init();
		// Position and scale are applied after Init, so they are not overwritten by the pivot
		// handling that Init runs.
		simplesprite.gameObject.transform.localPosition = _position;		
		simplesprite.gameObject.transform.localScale = _scale;
		
		return simplesprite;
	}

	

	public static SimpleSprite AddSimpleSprite(GameObject _go, JALTAROImage _atlas, int _index, UIWidget.Pivot _pv,  Vector3 _position, Vector3 _scale)
	{
		// Reuses an existing SimpleSprite on the object, so calling again only reconfigures it
		// instead of stacking components.
		SimpleSprite simplesprite = _go.GetComponent<SimpleSprite>();
		
		if(simplesprite == null)
		{
			simplesprite = _go.AddComponent<SimpleSprite>();
		}
		
		simplesprite.mAtlas = _atlas;
		simplesprite.Pivot = _pv;
		simplesprite.mSpriteIndex = _index;
		//先にPivotの処理が実行されるようにする
		simplesprite.Init();
		simplesprite.gameObject.transform.localPosition = _position;		
		simplesprite.gameObject.transform.localScale = _scale;
		
		return simplesprite;
	}
	
	public static SimpleSpriteOut CreateSimpleSpriteOut(string _name, GameObject _parent, JALTAROImage _atlas, Sprite _sprite, UIWidget.Pivot _pv,  Vector3 _position, Vector3 _scale)
	{
		GameObject go = new GameObject(_name);
		
		if(_parent != null)
		{
		  	go.transform.parent = _parent.transform;
	  		go.layer = _parent.layer;
		}
		
		SimpleSpriteOut simplesprite = go.AddComponent<SimpleSpriteOut>();
		

		// Initialized straight from a Unity Sprite. The transform values are then stored in its
		// _pos, _scl and _rot fields.
		simplesprite.Init(_sprite);
		simplesprite._pos = _position;
		simplesprite._scl = _scale;
		simplesprite._rot = new Vector3(0f,0f,0f);
		
		
		return simplesprite;
	}

	public static Color GetMPPlayerColor( int idx ) {
		// Maps player indexes 0 to 3 to the per-player colors. Any other value, negative ones
		// included, gets the default message color.
		switch(idx) {
		case 0:
			return Def.MP_MESSAGE_COLOR_P1;
		case 1:
			return Def.MP_MESSAGE_COLOR_P2;
		case 2:
			return Def.MP_MESSAGE_COLOR_P3;
		case 3:
			return Def.MP_MESSAGE_COLOR_P4;
		default:
			return Def.DEFAULT_MESSAGE_COLOR;
		}
	}
	
	public static string GetFilePathWithoutExtension(string path)
	{
		// No extension, or a null path, returns the input unchanged.
		string extension = Path.GetExtension(path);
		if (string.IsNullOrEmpty(extension))
		{
			return path;
		}
		// Cuts off only the last extension: "dir/file.png" gives "dir/file", and "a.tar.gz" gives
		// "a.tar".
		return path.Substring(0, path.Length - extension.Length);
	}
}
