/*
 * Sets up a portrait screen and device-scaled tile metrics, then acts as a static cache for
 * graphics resources. Those resources are atlas images in a 42-slot array indexed by Res.IMAGE,
 * atlases read from asset bundles by coroutines run on GameMain, one font, particle and tween
 * prefabs, general prefabs, and reference-counted animations. Loaders look in their cache first
 * and load only on a miss; unload methods null the cached references, and the bundle paths also
 * unload the AssetBundle. InitScreen must run before Update, because Update writes to the mRoot
 * that InitScreen finds. Bundle loads share mAssetBundleCache and mLoadingBundles, so several
 * requests for one index wait on a single file open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;

public class SDGraphics
{
	/// <summary>
	/// Shared by every instance; created on first read of the SafeArea property and never reset.
	/// </summary>
	private static SafeArea	safeAreaImpl;
	private UIRoot		mRoot;

	private static Shader	mDefaultShader;
	private static Shader	mWipeShader;
	
	/// <summary>
	/// One slot per Res.IMAGE value. LoadImage and the bundle loaders fill it, the unload methods
	/// null it, and UnloadImageAll walks exactly these 42 slots.
	/// </summary>
	private static JALTAROImage[] mImage = new JALTAROImage[42];

	public SDGraphics()
	{
		ComicCache = new ComicABundleCache();
		ComicCache.Init();

		Def.InitScreenConstant();
		Init();
	}
	
	/*
	 * 開放処理
	 */
	public void Dispose()
	{
		if(ComicCache != null)			ComicCache.Dispose();
	}
	
	/*
	 * 初期化
	 */
	private void Init()
	{
		JALTAROLog.I("@@@ SYSTEM:: " + SystemInfo.deviceModel + "   GD=" + SystemInfo.graphicsDeviceName + "   GID=" + SystemInfo.graphicsDeviceID);
		
		IsGDTegra3 = false;
		// Case-sensitive substring test on the reported GPU name; the result is kept in the static
		// IsGDTegra3 property.
		IsGDTegra3 = ( SystemInfo.graphicsDeviceName.IndexOf("Tegra 3") >= 0 );

		Screen.orientation = ScreenOrientation.Portrait;
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = false;

		// 各デバイスに応じたタイルサイズに設定
		Vector2 size = Util.LogScreenSize();
		// For example, a logical width of 1278 gives a scale of 2.0, which the next line then caps
		// at Def.DEVICE_SCALE_MAX; the tile scale and both pitches are their defaults times this
		// one factor.
		float scale = size.x / 639f;
		// 最大スケールを制限する
		if(scale > Def.DEVICE_SCALE_MAX) scale = Def.DEVICE_SCALE_MAX;

		Def.TILE_SCALE		= Def.TILE_SCALE_DEFAULT	* scale;
		Def.TILE_PITCH_H	= Def.TILE_PITCH_H_DEFAULT	* scale;
		Def.TILE_PITCH_V	= Def.TILE_PITCH_V_DEFAULT	* scale;
	}
	
	/*
	 * スクリーン初期化
	 */
	public void InitScreen()
	{
		// Scene objects are looked up by name, so a renamed or missing object makes Find return
		// null and the GetComponent call throw.
		mOffscreenCamera = GameObject.Find("OffscreenCamera").GetComponent<OffscreenCamera>();
		NGUITools.SetActive(mOffscreenCamera.gameObject, false);
		
		mClippingCamera = Camera.main.gameObject.GetComponent<ScClippingCamera>();
		mUICamera = Camera.main.gameObject.GetComponent<UICamera>();

		mRoot = GameObject.Find("UI Root (2D)").GetComponent<UIRoot>();
		// The offscreen camera is given the same UIRoot whose height Update adjusts.
		mOffscreenCamera.mRoot = mRoot;
	}

	/*
	 * 更新
	 */
	public void Update()
	{
		// 論理解像度全体の高さ
		float sd_height = Util.CalculateCameraHeight();
		// Written every frame and truncated to int, so a height of 1136.7 becomes 1136.
		mRoot.manualHeight = (int)sd_height;
	}

    public static void SafeDestroy(UnityEngine.Object obj)
    {
        JALTARO.SafeDestroy(obj);
    }

	public void CalcSafeAreaInUISpace(Camera camera)
	{
		SafeArea.Init(camera);
	}

	public ComicABundleCache ComicCache { get; private set; }

	public static SafeArea SafeArea
	{
		get
		{
			if(safeAreaImpl == null)
			{
				safeAreaImpl = new SafeArea();
			}
			return safeAreaImpl;
		}
	}

	public static float ScreenWidth
	{
		get
		{
			return UICamera.mainCamera.pixelWidth;
		}
	}

	public static float ScreenHeight
	{
		get
		{
			return UICamera.mainCamera.pixelHeight;
		}
	}

    /// <summary>
    /// Returns the UIAtlas on the loaded prefab asset itself, not on an instance; a path with no
    /// prefab makes go null and GetComponent throws.
    /// </summary>
    private static UIAtlas CreateAtlasFromPrefab(string imageName)
    {
        // Prefab 指定で画像を取得
        GameObject go = Resources.Load(imageName, typeof(GameObject)) as GameObject;
        UIAtlas atlas = go.GetComponent<UIAtlas>();
        return atlas;
    }

    /// <summary>
    /// 画像名をルートの GameObject の名前としてインスタンスを生成する
    /// </summary>
    /// <param name="imageName"></param>
    /// <returns></returns>
    private static UIAtlas CreateAtlasFromPrefabWithInstantinate(string imageName)
    {
        GameObject go = Resources.Load(imageName, typeof(GameObject)) as GameObject;
        GameObject gre = UnityEngine.Object.Instantiate(go) as GameObject;
        // The instance is named after the path with slashes turned to underscores, so "Atlas/Hud"
        // becomes "Atlas_Hud".
        gre.name = imageName.Replace('/', '_');
        go = null;
        UIAtlas atlas = gre.GetComponent<UIAtlas>();
        return atlas;
    }

    /// <summary>
    /// 画像の遅延ロード
    /// </summary>
    /// <returns>The loaded image.</returns>
    /// <param name="index">Index.</param>
	public static JALTAROImage LoadImage(Res.IMAGE index)
	{
		return LoadImage(index, null, false);
	}

	/// <summary>
	/// With isReplace, the BACKGROUND and HUD slots are emptied first so that the null check below
	/// reloads them. Otherwise a filled slot is returned as is, even when name points at another
	/// atlas.
	/// </summary>
	public static JALTAROImage LoadImage(Res.IMAGE index, string name, bool isReplace = false)
	{
		if(isReplace)
			ClearReplacedAtlas(index);

		if(mImage[(int)index] == null)
		{
			UIAtlas atlas = null;
			string imageName = GetImageName(index, name);
			atlas = CreateAtlasFromPrefab(imageName);
			RegistImage(index, atlas);
		}
		return mImage[(int)index];
	}

    /// <summary>
    /// 画像名を返す
    /// </summary>
    /// <param name="index"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    static string GetImageName(Res.IMAGE index, string name)
    {
        // A null name falls back to the on-demand table entry at the enum's value; an empty string
        // is not null and is used as given.
        return name ?? Res.ONDEMAND_IMAGES[(int)index];
    }

    /// <summary>
    /// Keyed by image index; the value repeats the index next to the opened bundle. mLoadingBundles
    /// holds the indices whose bundle file is still being opened.
    /// </summary>
    static Dictionary<Res.IMAGE, KeyValuePair<Res.IMAGE, AssetBundle>> mAssetBundleCache = new Dictionary<Res.IMAGE, KeyValuePair<Res.IMAGE, AssetBundle>>();
    static HashSet<Res.IMAGE> mLoadingBundles = new HashSet<Res.IMAGE>();
    public static void LoadImageFromAssetBundle(Res.IMAGE index, Action<JALTAROImage> didLoadEvent, bool isReplace = false)
	{
		LoadImageFromAssetBundle(index, null, didLoadEvent, isReplace);
	}

	/// <summary>
	/// Chooses one of four paths: the cached image, a fresh asset read from an already open bundle,
	/// a wait on an open already in flight, or a new bundle open. In every path except a null
	/// bundle, didLoadEvent is called exactly once.
	/// </summary>
	public static void LoadImageFromAssetBundle(Res.IMAGE index, string imgName, Action<JALTAROImage> didLoadEvent, bool isReplace = false)
	{
		imgName = GetImageName(index, imgName);
		
		if(isReplace)
			ClearReplacedAtlas(index);
		
		if(mImage[(int)index] != null)
		{
			JALTAROLog.I(string.Format("[SDGraphics] LoadImageFromAssetBundle() use cache : {0}, {1}", index, imgName));
			didLoadEvent(mImage[(int)index]);
		}
		else if(mAssetBundleCache.ContainsKey(index))
		{
			// 画像が違うかも知れないので読み直す
			JALTAROLog.I(string.Format("[SDGraphics] LoadImageFromAssetBundle() use assetBundle cache : {0}, {1}", index, imgName));
			// The bundle is open but the image slot is empty, for example after UnloadImages, so
			// the asset named imgName is read from the bundle again.
			GameMain.Instance.StartCoroutine(LoadImageFromAssetBundle(index, imgName, mAssetBundleCache[index].Value, (JALTAROImage img) =>
			                                                          {
				didLoadEvent(img);
			}));
		}
		else if(mLoadingBundles.Contains(index))
		{
			// Another coroutine is opening this index's bundle; waiting avoids a second
			// LoadFromFileAsync on the same file.
			GameMain.Instance.StartCoroutine(WaitAssetBundleProc(index, imgName, didLoadEvent, isReplace));
		}
		else
		{
			ClearAssetBundleCache(index);						// 別の Image Key をクリア
			GameMain.Instance.StartCoroutine(LoadAssetBundleProc(index, imgName, didLoadEvent, isReplace));
		}
	}

	/// <summary>
	/// Polls once per frame until the open finishes, then reruns the full dispatch. That run then
	/// finds the cached bundle, or, after a failed open, starts a new attempt.
	/// </summary>
	private static IEnumerator WaitAssetBundleProc(Res.IMAGE index, string imgName, Action<JALTAROImage> didLoadEvent, bool isReplace)
	{
		while(mLoadingBundles.Contains(index))
			yield return null;
		LoadImageFromAssetBundle(index, imgName, didLoadEvent, isReplace);
	}

	private static IEnumerator LoadAssetBundleProc(Res.IMAGE index, string imgName, Action<JALTAROImage> didLoadEvent, bool isReplace)
	{
		JALTAROLog.I(string.Format("[SDGraphics] LoadImageFromAssetBundle() load : {0}, {1}", index, imgName));
		// Marked before the asynchronous open so that calls arriving meanwhile take the waiting
		// path.
		mLoadingBundles.Add(index);

		// The bundle file is read from an "Asset" folder under the download path, named by
		// Res.ToAssetBundleName.
		string dirPath = Path.Combine(JALTAROUnity.getResourceDLPath(), "Asset");
		AssetBundleCreateRequest aReq = AssetBundle.LoadFromFileAsync(Path.Combine(dirPath, Res.ToAssetBundleName(index)));
		// If the file is missing, assetBundle is null; it is not cached, and the callback
		// receives null.
		yield return aReq;
		// Removed before the null check so that waiters resume after a failure as well as after
		// success.
		mLoadingBundles.Remove(index);
		if(aReq.assetBundle == null)
		{
			JALTAROLog.E(string.Format("[SDGraphics] LoadImageFromAssetBundle() failed : {0}, {1}", index, imgName));
			didLoadEvent(null);
			yield break;
		}
		mAssetBundleCache[index] = new KeyValuePair<Res.IMAGE, AssetBundle>(index, aReq.assetBundle);
		// The outer coroutine finishes only after the atlas asset has been read and registered.
		yield return GameMain.Instance.StartCoroutine(LoadImageFromAssetBundle(index, imgName, mAssetBundleCache[index].Value, (JALTAROImage img) =>
		{
			didLoadEvent(img);
		}));
	}

	private static IEnumerator LoadImageFromAssetBundle(Res.IMAGE index, string imgName, AssetBundle bundle, Action<JALTAROImage> didLoadEnd)
	{
		// Only opened bundles are cached, so none is null here; a null one would end the load
		// with no callback.
		if(bundle == null)
			yield break;

		AssetBundleRequest atlasReq = bundle.LoadAssetAsync<GameObject>(imgName);
		yield return atlasReq;
		// Takes the UIAtlas from the GameObject named imgName; if the bundle has no such asset,
		// asset is null and this line throws before didLoadEnd runs.
		UIAtlas atlas = (atlasReq.asset as GameObject).GetComponent<UIAtlas>();
		didLoadEnd(RegistImageFromAssetBundle(index, atlas));
	}

	private static void ClearAssetBundleCache()
	{
		// Unload(false) releases each bundle while keeping assets already loaded from it alive, so
		// registered atlases stay usable after the cache is cleared.
		foreach( KeyValuePair<Res.IMAGE, KeyValuePair<Res.IMAGE, AssetBundle>> kvp in mAssetBundleCache)
		{
			JALTAROLog.I(string.Format("[SDGraphics] Clear AssetBundle cache : {0}", kvp.Value.Key));
			
			var bundle = kvp.Value.Value;
			if(bundle != null)
				bundle.Unload(false);
		}
		mAssetBundleCache.Clear();
	}
	
	/// <summary>
	/// AssetBundle Image のキャッシュをクリア
	/// </summary>
	private static void ClearAssetBundleCache(Res.IMAGE key)
	{
		// Does nothing for an index with no open bundle.
		if(mAssetBundleCache.ContainsKey(key))
		{
		    AssetBundle bundle = mAssetBundleCache[key].Value;
		    if (bundle != null)
		        bundle.Unload(false);

			mAssetBundleCache.Remove(key);
		}
	}

	/// <summary>
	/// Finds the index by matching the atlas name to each entry's file name without extension; no
	/// match is logged and nothing is registered.
	/// </summary>
	public static void RegistImage(UIAtlas atlas)
	{
		Res.IMAGE index;
		try
		{
			int idx = Array.FindIndex(Res.ONDEMAND_IMAGES, (i) =>
			                          {
				return Path.GetFileNameWithoutExtension(i) == atlas.name;
			});
			if(idx < 0)
				throw new ArgumentException(atlas.name);
			// Parsing the numeric string gives the enum member with that value: position 3 becomes
			// (Res.IMAGE)3. So the order of ONDEMAND_IMAGES must match Res.IMAGE numbering.
			index = (Res.IMAGE)Enum.Parse(typeof(Res.IMAGE), idx.ToString());
		}
		catch(Exception e)
		{
			Debug.LogError("[SDGraphics] Error : parse Image index\n" + e.Message);
			return;
		}
		RegistImage(index, atlas);
	}
	
	/// <summary>
	/// Reuses or adds the BIJNGUIImage on the atlas object, points it at the atlas, and stores it
	/// in the slot. A previous occupant of the slot is overwritten, not destroyed.
	/// </summary>
	private static JALTAROImage RegistImage(Res.IMAGE index, UIAtlas atlas)
	{
		BIJNGUIImage img = atlas.gameObject.GetComponent<BIJNGUIImage>();
		if(img == null)
		{
			img = atlas.gameObject.AddComponent<BIJNGUIImage>();
		}
		img.Atlas = atlas;
		
		if(mImage.Length <= (int)index)
		{
			JALTAROLog.E(index + " is over image array length");
		}
		mImage[(int)index] = img;
		return mImage[(int)index];
	}
	
	private static JALTAROImage RegistImageFromAssetBundle(Res.IMAGE index, UIAtlas atlas)
	{
		// An object with no BIJNGUIImage yet is being registered for the first time, so it is
		// recorded with FromAssetBundleGOManager before RegistImage adds the component.
		if(atlas.gameObject.GetComponent<BIJNGUIImage>() == null)
		{
			FromAssetBundleGOManager.AddObject(atlas.gameObject);
		}
		return RegistImage(index, atlas);
	}
	
	/// <summary>
	/// プリロード分以外のTexture2Dを破棄する
	/// </summary>
	public static void UnloadImages(Res.IMAGE index)
	{
		// Steps run in order: the BACKGROUND/HUD replacement clear, then destroying the slot
		// object, then unloading this index's bundle.
		ClearReplacedAtlas(index);

		// 外に出して破棄
		if(mImage[(int)index] != null)
		{
			FromAssetBundleGOManager.CheckAndDestroy(mImage[(int)index].gameObject);
			mImage[(int)index] = null;
        }

        // キャッシュクリア
        ClearAssetBundleCache(index);
	}

    /// <summary>
    /// プリロード分以外のTexture2Dを破棄する
    /// </summary>
    public static void UnloadImageAll()
	{
		for(int i = 0; i < 42; i++)
		{
			Res.IMAGE index = (Res.IMAGE)i;
			ClearReplacedAtlas(index);
			if(mImage[i] != null)
			{
				FromAssetBundleGOManager.CheckAndDestroy(mImage[(int)i].gameObject);
				mImage[i] = null;
			}
		}
		// キャッシュクリア
		ClearAssetBundleCache();

        // コミック, equipElement, player
        SingletonMonoBehaviour<GameMain>.Instance.Graphics.ComicCache.ClearAllMemory();
    }

	/// <summary>
	/// 特振を行う画像がリプレースされてる場合は
	/// キャッシュしてある分をクリアしておく
	/// </summary>
	public static JALTAROImage ClearReplacedAtlas(Res.IMAGE index)
	{
		// Only the BACKGROUND and HUD slots are cleared here; any other index just returns its
		// current slot unchanged. An out-of-range index returns null. For the two cleared slots,
		// the returned image is the one just handed to CheckAndDestroy.
		bool isReplacable = false;
		switch (index)
		{
		case Res.IMAGE.BACKGROUND:						// 背景
		case Res.IMAGE.HUD:								// HUD
			isReplacable = true;
			break;
		}
		
		JALTAROImage img = null;
		if((int)index >= 0 && (int)index < mImage.Length)
		{
			img = mImage[(int)index];
		}
		
		if(isReplacable)
		{
			UIAtlas atlas = null;
			BIJNGUIImage nguiImg = img as BIJNGUIImage;
			if(nguiImg != null)
			{
				atlas = nguiImg.Atlas;
			}
			
			if(atlas != null)
			{
				FromAssetBundleGOManager.CheckAndDestroy(mImage[(int)index].gameObject);
				mImage[(int)index] = null;
			}
		}
		return img;
	}
	
	// 置き換え画像のロード(キャッシュ分は消す)
	public static IEnumerator RaplaceAtlasFromStream(Res.IMAGE index ,string name)
	{
		// The load happens synchronously on the coroutine's first step; the enumerator ends right
		// after.
		LoadImage(index, name, true);
		yield break;
	}

	private static void DebugAtlasDisplay()
	{
		System.Text.StringBuilder buf = new System.Text.StringBuilder();
		buf.Append("ATLAS :: ");
		// Writes one digit per slot, "1" for filled and "0" for empty, giving a line like "ATLAS
		// :: 1:0:0:".
		foreach(var i in mImage)
		{
			if(i != null)
			{
				buf.Append("1");
			}
			else
			{
				buf.Append("0");
			}
			buf.Append(":");
		}
		JALTAROLog.E(buf.ToString());
	}


	private static UIFont	mFont;
	/*
	 * フォント読み込み
	 */
	public static UIFont LoadFont()
	{
		if(mFont == null)
		{
			GameObject go = Resources.Load("Font/Font", typeof(GameObject)) as GameObject;
			GameObject gre = GameObject.Instantiate(go) as GameObject;
			gre.name = "Font/Font".Replace('/', '_');
			// HideAndDontSave keeps the font object out of the hierarchy and alive across scene
			// loads, so only UnloadFont removes it.
			gre.hideFlags = HideFlags.HideAndDontSave;
			go = null;
			mFont = gre.GetComponent<UIFont>();
		}
		return mFont;
	}
	
	/*
	 * フォントアンロード
	 */
	public static void UnloadFont()
	{
		if(mFont != null)
		{
			SafeDestroy(mFont.gameObject);
			mFont = null;
		}
	}

	// パーティクルプレハブキャッシュ
	private static Dictionary<string, GameObject> mParticlePrefabs = new Dictionary<string, GameObject>();
	
	/*
	 * パーティクルプレハブロード
	 */
	public static GameObject LoadParticlePrefab(string path)
	{
		GameObject go = null;
		// Only prefabs carrying a ParticleSystem are cached; anything else is returned but loaded
		// again on every call.
		if(!mParticlePrefabs.TryGetValue(path, out go))
		{
			//ゲームオブジェクトプレハブを取得
			go = Resources.Load(path) as GameObject;
			
			// リソースからの格納
			if(go != null && go.GetComponent<ParticleSystem>() != null)
			{
				mParticlePrefabs.Add(path, go);
			}
		}
		return go;
	}
	
	/*
	 * パーティクルプレハブからゲームオブジェクト生成
	 */
	public static GameObject GetParticle(string path, string name=null)
	{
		GameObject go1 = null;

		GameObject go2 = LoadParticlePrefab(path);
		
		if(go2 != null && go2.GetComponent<ParticleSystem>() != null)
		{
			// Instantiated at the origin with no rotation. The name is the given one, or the
			// prefab's own name when none is given; the result is null if the prefab is missing or
			// has no ParticleSystem.
			go1 = GameObject.Instantiate(go2, Vector3.zero, Quaternion.identity) as GameObject;
			if(go1 != null)
			{
				if(!string.IsNullOrEmpty(name))
				{
					go1.name = name;
				}
				else
				{
					go1.name = go2.name;
				}
			}
		}
		return go1;
	}

	public static void SetEmissionRate(ParticleSystem p, float rate)
	{
		// EmissionModule and MinMaxCurve are structs, so the changed curve must be assigned back
		// through the module; only constantMax is changed.
		ParticleSystem.EmissionModule em = p.emission;

        ParticleSystem.MinMaxCurve r = em.rateOverTime;
        r.constantMax = rate;

        em.rateOverTime = r;
    }

    /// <summary>
    /// prefab取得
    /// </summary>
    private static UnityEngine.Object[] mOriginalPrefabs = new UnityEngine.Object[Res.LOAD_PREFABSSALL.Length];

    /// <summary>
    /// prefab のキャッシュを削除
    /// </summary>
    public static void UnloadOriginalPrefabsAll()
    {
        // Only drops the references; nothing is unloaded from memory here.
        for (int i = 0; i < Res.LOAD_PREFABSSALL.Length; ++i)
        {
            if (mOriginalPrefabs[i] != null)
                mOriginalPrefabs[i] = null;
        }
    }

    /// <summary>
    /// prefab読み込み
    /// </summary>
    /// <param name="_ps"></param>
    /// <returns></returns>
    public static UnityEngine.Object GetOriginalPrefabGOs(Res.PREFAB _ps)
    {
        // ロードしていなかったら行う
        int index = (int)_ps;
        if (mOriginalPrefabs[index] == null) {
            // A failed load leaves null, so the next call tries Resources.Load again.
            mOriginalPrefabs[index] = Resources.Load(Res.LOAD_PREFABSSALL[index]);
        }
        return mOriginalPrefabs[index];
    }

	/// <summary>
	/// GetOriginalPrefabGOsの非同期バージョン
	/// </summary>
	public static void GetOriginalPrefabGOsAsync(Res.PREFAB _ps, Action<UnityEngine.Object> callback)
	{
		// Runs on GameMain's SDGraphics instance, because the worker coroutine is an instance
		// method.
		GameMain.Instance.StartCoroutine(
				GameMain.Instance.Graphics.DoGetOriginalPrefabGOsAsync(_ps, callback));
	}
	private IEnumerator DoGetOriginalPrefabGOsAsync(Res.PREFAB _ps, Action<UnityEngine.Object> callback)
	{
		int index = (int)_ps;
        var obj = mOriginalPrefabs[index];
		// When the prefab is cached, no yield happens, so the callback runs inside StartCoroutine
		// before this call returns.
		if(obj == null)
		{
			var req = Resources.LoadAsync(Res.LOAD_PREFABSSALL[index]);
			yield return req;
            obj = req.asset;
		}
        if(callback != null)
            callback(obj);
        // Stored after the callback runs; a null load result is stored as null.
        mOriginalPrefabs[index] = obj;
        yield break;
	}

    public static void PreLoadPrefabs_Game()
    {
        foreach (Res.PREFAB prefab in Res.PRELOAD_PREFABS_GAME)
        {
            GetOriginalPrefabGOs(prefab);
        }
    }


	// Tweenプレハブキャッシュ
	private static Dictionary<string, GameObject> mTweenPrefabs = new Dictionary<string, GameObject>();
	
	/*
	 * Tweenプレハブロード
	 */
	private static GameObject LoadTweenPrefab(string path)
	{
		GameObject go = null;
		if(!mTweenPrefabs.TryGetValue(path, out go))
		{
			// ゲームオブジェクトプレハブを取得
			go = Resources.Load(path) as GameObject;
			
			// リソースからの格納
			if(go != null && go.GetComponent<UITweener>() != null)
			{
				mTweenPrefabs.Add(path, go);
			}
		}
		return go;
	}
	
	/*
	 * Tweenプレハブからゲームオブジェクト生成
	 */
	public static GameObject GetTween(string path, string name=null)
	{
		GameObject go1 = null;
		var go2 = LoadTweenPrefab(path);
		
		if(go2 != null && go2.GetComponent<UITweener>() != null)
		{
			// Same naming and null rules as GetParticle, with UITweener as the required component.
			go1 = GameObject.Instantiate(go2, Vector3.zero, Quaternion.identity) as GameObject;
			if(go1 != null)
			{
				if(!string.IsNullOrEmpty(name))
				{
					go1.name = name;
				}
				else
				{
					go1.name = go2.name;
				}
			}
		}
		return go1;
	}

	/*
	 * UIアニメーションロードラッパ
	 */
	public static SsAnimation LoadUIAnimation(Res.ANIMATION_INDEX index)		{ return LoadAnimation(index, false); }

	/*
	 * アニメーションロードラッパ
	 */
	public static SsAnimation LoadAnimation(Res.ANIMATION_INDEX index)			{ return LoadAnimation(index, false); }


	// プールを用意しているのでその数と一致させておいてほしい
	public static readonly int mSsaLength = Res.AnimationDatas.Length;
	/// <summary>
	/// Sized once from Res.AnimationDatas.Length; slot i caches the animation at
	/// Res.AnimationDatas[i].
	/// </summary>
	public static readonly SsAnimation[]	mSsaData = new SsAnimation[mSsaLength];			//プーリングしたいので、ここで静的に数の確保を行う
	public static readonly int[]			mSsaRefCount = new int[mSsaLength];				// 参照する回数 0 になったら消す

	/*
	 * アニメーションロード
	 */
	public static SsAnimation LoadAnimation(Res.ANIMATION_INDEX index, bool force)
	{
		if(mSsaData[(int)index] == null)
		{
			//アニメーションロード
			mSsaData[(int)index] = Resources.Load(Res.AnimationDatas[(int)index].GetAnimationPath(), typeof(SsAnimation)) as SsAnimation;
			mSsaRefCount[(int)index] = 1;
		}
		else
		{
			mSsaRefCount[(int)index]++;
		}
		return mSsaData[(int)index];
	}

	public static void LoadAnimationAsync(Res.ANIMATION_INDEX index, bool force, Action<SsAnimation> callback)
	{
		GameMain.Instance.StartCoroutine(
				DoLoadAnimationAsync(index, force, callback));
	}
	private static IEnumerator DoLoadAnimationAsync(Res.ANIMATION_INDEX index, bool force, Action<SsAnimation> callback)
	{
		// With force, the asset is loaded again and the count restarts at 1, whatever it was
		// before.
		if(mSsaData[(int)index] == null || force)
		{
			var req = Resources.LoadAsync(Res.AnimationDatas[(int)index].GetAnimationPath(), typeof(SsAnimation));
			//アニメーションロード
            yield return req;
			mSsaData[(int)index] = req.asset as SsAnimation;
			mSsaRefCount[(int)index] = 1;
		}
		else
		{
			mSsaRefCount[(int)index]++;
		}
		// The callback receives the slot's contents, which are null if the asset was not found.
		if(callback != null)
			callback(mSsaData[(int)index]);
		yield break;
	}

	/*
	 * アニメーションアンロード
	 */
	public static void UnloadAnimation(Res.ANIMATION_INDEX index)
	{
		if(mSsaData[(int)index] != null)
		{
			// The count drops only while the slot is filled. At zero or below, the reference is
			// dropped; no unload call is made.
			mSsaRefCount[(int)index]--;
			if(mSsaRefCount[(int)index] <= 0)
			{
				//アニメーションアンロード
				mSsaData[(int)index] = null;
			}
		}
	}

	/// <summary>
	/// 全てのアニメーションのアンロード
	/// UIだけのアニメーションはアンロードしない
	/// </summary>
	public static void UnloadAnimationAll()
	{
		UnloadAnimationAll(false);
	}

	/// <summary>
	/// 全てのアニメーションのアンロード
	/// </summary>
	public static void UnloadAnimationAll(bool forceAll)
	{
		for(int i = 0; i < mSsaData.Length; i++)
		{
			// Unless forceAll is set, entries marked preload keep both their asset and their
			// count. GameMain's companion and map-atlas caches are cleared in either case.
			if(!forceAll)
			{
				if(Res.AnimationDatas[i].preload)
				{
					continue;
				}
			}
			mSsaData[i] = null;
			mSsaRefCount[i] = 0;
		}

		foreach(var c in GameMain.mCompanionSsaData.Keys)
		{
			SsAnimation ssa = null;

			if(GameMain.mCompanionSsaData.TryGetValue(c, out ssa))
			{
				if(ssa)
				{
				}
			}
		}
		GameMain.mCompanionSsaData.Clear();

		GameMain.cachedMapAnimeAtlas.Clear();
	}

	public static bool IsGDTegra3 { get; set; }

	public static Shader DefaultShader
	{
		get
		{
			// Shader.Find runs on first access. A shader that is not found stays null, so the
			// search is repeated on each access.
			if(mDefaultShader == null)
			{
				mDefaultShader = Shader.Find("JALTARO/JALTARO2DAlpha");
			}
			return mDefaultShader;
		}
	}

	public static Shader WipeShader
	{
		get
		{
			if(mWipeShader == null)
			{
				mWipeShader = Shader.Find("JALTARO/JALTARO2DAlphaWipe");
			}
			return mWipeShader;
		}
	}
	
	/// <summary>
	/// Set by InitScreen from the main camera's components; null until then.
	/// </summary>
	public UICamera mUICamera { get; private set; }
	public OffscreenCamera mOffscreenCamera { get; private set; }
	public ScClippingCamera mClippingCamera { get; private set; }
}
