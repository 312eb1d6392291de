/*
 * Keeps one lasting set of Unity AudioSources, split into music, sound-effect and auto
 * sound-effect channels, and caches AudioClips by key. Clips come from Resources, from the
 * package's streaming assets, or from downloaded files and asset bundles. Every play call looks
 * the key up in the shared cache before it loads anything. Start must run before any play, stop or
 * volume call, because it builds the channel array that all of them index into. Music channels can
 * fade out through a coroutine tracked per channel, and Update clears cache entries for sound
 * effects that were flagged to unload when they finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

/// <summary>
/// サウンド管理
/// 音周りを総合的に行うクラス。
/// サウンドのロード、開放、再生を行う
/// </summary>
public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; any later instance destroys its own GameObject in Awake.
	/// </summary>
	public static SoundManager instance = null;

	/// <summary>
	/// Channel counts per kind. With 2, 4 and 3 the flat array holds 9 sources: music at 0–1, SE at
	/// 2–5 and auto SE at 6–8.
	/// </summary>
	public readonly int channel_num_music = 2;
	public readonly int channel_num_se = 4;
	public readonly int channel_num_autose = 3;
	
	/// <summary>
	/// Sum of the three channel counts, set in Start; the loops in Update and OnDestroy run up to
	/// it.
	/// </summary>
	int m_ChannelNum;
	
	/// <summary>
	/// First index of each channel kind in m_ChannelObject; a channel number passed to a method is
	/// added to the matching value.
	/// </summary>
	int m_ChannelMusicBottom;
	int m_ChannelSeBottom;
	int m_ChannelAutoSeBottom;
	
	/// <summary>
	/// One AudioSource per channel, each on its own child GameObject made in Start;
	/// m_UnloadAtPlayEnd and m_ChannelObjectKey use the same indexes.
	/// </summary>
	AudioSource[] m_ChannelObject;
	
	/// <summary>
	/// 再生終了時にアンロードするかどうか
	/// </summary>
	bool[] m_UnloadAtPlayEnd;

	/// <summary>
	/// チャンネル再生中のデータのキー
	/// </summary>
	string[] m_ChannelObjectKey;
	
	/// <summary>
	/// 読み込んだデータ(キー、AudioClip)
	/// </summary>
	Dictionary<string, AudioClip> loadSoundDict = new Dictionary<string, AudioClip>();

	/// <summary>
	/// Last values given through MusicVolume and SEVolume; a volume passed to playSe or playAutoSe
	/// replaces the source volume without changing these.
	/// </summary>
	private float m_MusicVolume;
	private float m_SEVolume;
	
	/// <summary>
	/// Key recorded for each music channel while it plays. It is an empty string once the channel
	/// stops or when loading failed, and GetNowMusicKey reads it.
	/// </summary>
	string[] nowMusicKeys;
	/// <summary>
	/// Fade-out coroutine running on each music channel, or null; kept so that a new play or stop
	/// can cancel it.
	/// </summary>
	IEnumerator[] nownowMusicFadeCoroutines;

	/// <summary>
	/// Set in OnDestroy. After that, hasSound reports false, and removeSound and stopSe return true
	/// without touching any state.
	/// </summary>
	bool m_bDestroyed = false;
	
	public float MusicVolume
	{
		get
		{
			return m_MusicVolume;
		}
		// Applies the value to every music channel at once.
		set
		{
			m_MusicVolume = value;
			for (int i = 0; i < this.channel_num_music; i++)
			{
				this.setMusicVolume(i, m_MusicVolume);
			}
		}
	}

	public float SEVolume
	{
		get
		{
			return m_SEVolume;
		}
		// One value drives both the SE and the auto SE channels.
		set
		{
			m_SEVolume = value;
			for (int i = 0; i < this.channel_num_se; i++)
			{
				this.setSeVolume(i, m_SEVolume);
			}
			for (int i = 0; i < this.channel_num_autose; i++)
			{
				this.setAutoSeVolume(i, m_SEVolume);
			}
		}
	}

	void Awake()
	{
		// Keeps a single manager: a duplicate removes itself before it registers, and the one that
		// stays outlives scene loads.
		if(instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}
	
	/// <summary>
	/// Builds the channels once; the early return stops a second Start from creating a second set
	/// of sources.
	/// </summary>
	void Start()
	{
		//すでにゲームオブジェクトを作成済みだったら終了
		if(this.m_ChannelObject != null)
		{
			return;
		}
		
		//アプリ中に最大で使われるチャンネルの数
		this.m_ChannelNum = this.channel_num_music + this.channel_num_se + this.channel_num_autose;
		
		//再生中のファイル
		this.nowMusicKeys = new string[this.channel_num_music];
		this.nownowMusicFadeCoroutines = new IEnumerator[channel_num_music];
		for(int i = 0 ; i < this.nowMusicKeys.Length ; i ++)
		{
			this.nowMusicKeys[i] = string.Empty;
			this.nownowMusicFadeCoroutines[i] = null;
		}
		
		//オブジェクト配列における先頭を記録しておく (m_ChannelNumはオーバーするので明示的記録が必要)
		this.m_ChannelMusicBottom = 0;
		// With 2 music channels the SE block starts at 2, and with 4 SE channels the auto SE block
		// starts at 6.
		this.m_ChannelSeBottom = this.m_ChannelMusicBottom + this.channel_num_music;
		this.m_ChannelAutoSeBottom = this.m_ChannelSeBottom + this.channel_num_se;

		//オブジェクト配列を確保
		this.m_ChannelObject = new AudioSource[m_ChannelNum];
		this.m_UnloadAtPlayEnd = new bool[m_ChannelNum];
		this.m_ChannelObjectKey = new string[m_ChannelNum];
		
		int arryIndex = 0;
		
		//音楽用に確保
		for( int i = 0 ; i < this.channel_num_music ; i++ )
		{
			// Each source sits on a child of the manager, so it shares the manager's lifetime and
			// any position set later is local to the manager.
			this.m_ChannelObject[arryIndex] = new GameObject("GoSMMusic"+i).AddComponent<AudioSource>();
			m_ChannelObject[arryIndex].gameObject.transform.parent = gameObject.transform;
			
			arryIndex ++;
		}
		
		//効果音用に確保
		for( int i = 0 ; i < this.channel_num_se ; i++ )
		{
			this.m_ChannelObject[arryIndex] = new GameObject("GoSMSE"+i).AddComponent<AudioSource>();
			m_ChannelObject[arryIndex].gameObject.transform.parent = gameObject.transform;
			
			arryIndex ++;	
		}
		
		//オートSE用に確保
		for( int i = 0 ; i < this.channel_num_autose ; i++ )
		{
			this.m_ChannelObject[arryIndex] = new GameObject("GoSMAutoSE"+i).AddComponent<AudioSource>();
			m_ChannelObject[arryIndex].gameObject.transform.parent = gameObject.transform;
			
			arryIndex ++;	
		}	
	}

	void OnDestroy()
	{
		// Destroys the child channel objects and drops the per-channel arrays; the index check
		// only touches entries that exist and are set.
		for(int i = 0 ; i < this.m_ChannelNum ; i ++)
		{
			if (i >= 0 && i < this.m_ChannelObject.Length && this.m_ChannelObject[i] != null)
			{
				Destroy(this.m_ChannelObject[i].gameObject);
				this.m_ChannelObject[i] = null;
			}
		}
		
		this.m_ChannelObject = null;
		this.m_UnloadAtPlayEnd = null;
		this.m_ChannelObjectKey = null;
		this.m_bDestroyed = true;
	}

	void Update()
	{
		//SEの監視

		for(int i = 0 ; i < m_ChannelNum ; i ++ )
		{
			// A source that still has a clip but is no longer playing has ended or been stopped.
			// The cache entry is cleared by key, and the clip detached, only if its play call
			// asked for unloading. Detaching the clip makes the check fire once.
			AudioSource audiosrc = this.m_ChannelObject[i];
			
			if(audiosrc.clip != null && audiosrc.isPlaying == false)
			{	
				if (this.m_UnloadAtPlayEnd[i])
				{
					removeSound(m_ChannelObjectKey[i]);
					m_ChannelObjectKey[i] = null;
					audiosrc.clip = null;
				}
			}
		}		
	}
	
	/// <summary>
	/// サウンドが読み込み済みかどうか
	/// </summary>
	public bool hasSound( string _keyname )
	{
		if (m_bDestroyed)
		{
			return false;
		}

		AudioClip ac = null;
		
		// A key counts as loaded only when its entry exists and is non-null, so entries cleared by
		// removeSound, and failed loads, read as not loaded.
		if (this.loadSoundDict.TryGetValue(_keyname, out ac ) && ac != null)
		{
			return true;
		}
		else
		{
			return false;
		}

	}
	
	/// <summary>
	/// The cache key is folder and file joined, so an empty folder plus "se01" gives "se01". On a
	/// miss it loads from Resources and stores the result even when that is null, then returns
	/// whatever the cache holds.
	/// </summary>
	public AudioClip addSound( string _folderpath , string _filename )
	{
		AudioClip ac = null;
		
		if (!this.hasSound(_folderpath + _filename))
		{
			ac = Resources.Load(_folderpath + _filename) as AudioClip;
			this.loadSoundDict[_folderpath + _filename] = ac;
		}
		
		this.loadSoundDict.TryGetValue(_folderpath + _filename, out ac);
		return ac;
	}
	
	/// <summary>
	/// Streaming Assetsから読み込み
	/// </summary>
	public IEnumerator addSoundFromStream(string _filename)
	{
		if (this.hasSound(_filename))
		{
			yield break;
		}
		
		// Builds a jar URL into the assets folder inside the application package, the form used
		// for streaming assets on Android; the bare file name is the cache key.
		string url = "jar:file://" + Application.dataPath + "!/assets/" + _filename;
		WWW www = new WWW(url);
		// Waits for the download to finish before reading the clip and freeing the request.
		yield return www;
		AudioClip ac = www.audioClip;
		this.loadSoundDict[_filename] = ac;
		www.Dispose();
	}

	/// <summary>
	/// DLC存在チェック付き
	/// </summary>
	public IEnumerator addSoundsFromDLC(string[] a_names)
	{
		JALTAROLog.I("[SoundManager] start : addSoundsFromDLC()");
		// Names are handled in turn, one download at a time. A name whose load fails is logged and
		// skipped with no cache entry, and the remaining names still load.
		for(int i = 0, imax = a_names.Length; i < imax; i++)
		{
			string filePath = a_names[i];
			JALTAROLog.D("addSoundFromDLC #" + filePath);
			bool isAssetBundle = false;
			var fileName = Path.GetFileNameWithoutExtension(filePath);	// Path直下でいいのでディレクトリまで含める必要はないと思う
			// A name whose file name without extension appears in Res.AssetBundleSoundList is
			// fetched as a bundle, so "bgm/Title.ogg" becomes "Sound/title.dat". The cache key
			// stays the name as passed.
			if(Res.AssetBundleSoundList.Any((n)=>{return n == fileName;}))
			{
				// Assetバンドル使用
				filePath = string.Format("Sound/{0}.dat", fileName.ToLower());
				isAssetBundle = true;
			}

			AudioClip ac;
			// Skips names already cached with a non-null clip; a null entry is loaded again.
			if (!this.loadSoundDict.TryGetValue(a_names[i], out ac) || ac == null)
			{
				// Both kinds of file are read from the resource download path as local file URLs.
				string url;
				if(isAssetBundle)
					url = string.Format("file://{0}{1}", JALTAROUnity.getResourceDLPath(), filePath);
				else
					url = string.Format("file://{0}{1}", JALTAROUnity.getResourceDLPath(), filePath);
				WWW www = new WWW(url);
				yield return www;
				if(string.IsNullOrEmpty(www.error) == false)
				{
					JALTAROLog.E(string.Format("[SoundManager] Load Error : www error !! : {0} , {1}", filePath, www.error));
					www.Dispose();
				}
				else
				{
					ac = null;

					if(isAssetBundle)
					{
						var ab = www.assetBundle;
						if(ab != null)
						{
							// The asset is looked up by the lower-cased bundle file name;
							// Unload(false) releases the bundle but keeps the clip that was loaded
							// from it.
							ac = ab.LoadAsset<AudioClip>(Path.GetFileNameWithoutExtension(filePath));
							ab.Unload(false);
						}
					}
					else
					{
						ac = www.GetAudioClipCompressed();
					}

					if(ac == null)
					{
						JALTAROLog.E("[SoundManager] Load Error : AudioClip is NULL!! : " + filePath);
						www.Dispose();
					}
					else
					{
						// Waits frame by frame until the clip's audio data is loaded, so a caller
						// that resumes after this coroutine finds a playable clip in the cache.
						while(ac.loadState != AudioDataLoadState.Loaded)
						{
							yield return null;
						}
						this.loadSoundDict[a_names[i]] = ac;
						www.Dispose();
					}
				}
			}
			else
			{
				JALTAROLog.W("[SoundManager] already AudioClip Exist!! : " + filePath);
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// サウンド読み込み済みリストから削除
	/// </summary>
	public bool removeSound( string _keyname )
	{
		if (m_bDestroyed)
		{
			return true;
		}
		
		// Sets the entry to null instead of removing the key, and hasSound treats that as not
		// loaded; the clip object itself is not destroyed here.
		this.loadSoundDict[_keyname] = null;
		
		return true;
	}
	
	public void ReleaseAllChannelClip()
	{
		// Stops every channel and detaches its clip, leaving the cache, keys and unload flags as
		// they are.
		for (int i = 0; i < this.channel_num_music; i++)
		{
			AudioSource audiosrc = m_ChannelObject[m_ChannelMusicBottom + i];
			audiosrc.Stop();
			audiosrc.clip = null;
		}
		for (int i = 0; i < this.channel_num_se; i++)
		{
			AudioSource audiosrc = m_ChannelObject[m_ChannelSeBottom + i];
			audiosrc.Stop();
			audiosrc.clip = null;
		}
		for (int i = 0; i < this.channel_num_autose; i++)
		{
			AudioSource audiosrc = m_ChannelObject[m_ChannelAutoSeBottom + i];
			audiosrc.Stop();
			audiosrc.clip = null;
		}
	}

	/// <summary>
	/// 指定したチャンネルで鳴らしている音楽データをアンロードさせる
	/// </summary>
	public bool UnloadMusic( string _keyname , int _ch )
	{
		// ハッシュから対象外し
		this.removeSound(_keyname);
		
		// Stops the music channel and detaches its clip; the channel's entry in nowMusicKeys is
		// left unchanged.
		AudioSource audiosrc = m_ChannelObject[m_ChannelMusicBottom + _ch];
		audiosrc.Stop();
		audiosrc.clip = null;
		
		return true;
	}
	
	
	/// <summary>
	/// 指定したチャンネルで鳴らしている音楽データをアンロードさせる & 再生中のAudioClipを破棄する
	/// </summary>
	public bool UnloadAndDestoryMusic( string _keyname , int _ch )
	{
		// ハッシュから対象外し
		this.removeSound(_keyname);
		
		AudioSource audiosrc = m_ChannelObject[m_ChannelMusicBottom + _ch];
		audiosrc.Stop();
		// Destroying the clip frees its audio even while other references to it remain, and the
		// cache entry for the key has already been set to null above.
		if (audiosrc.clip != null)
		{
			Destroy(audiosrc.clip);	// Unity 修正バージョン(4.2.1f4)のみ再生しているクリップはアンロードしても破棄されない
			audiosrc.clip = null;
		}
		
		return true;
	}


	/// <summary>
	/// 指定したチャンネルで鳴らしている音楽データをアンロードさせる
	/// </summary>
	public bool UnloadNowMusic(int _ch)
	{
		// Uses the key recorded by the last successful play on the channel. It returns false when
		// no key is recorded, which includes after an immediate stop.
		var key = GetNowMusicKey(_ch);
		if(string.IsNullOrEmpty(key) == false)
		{
			// ハッシュから対象外し
			this.removeSound(key);
			
			AudioSource audiosrc = m_ChannelObject[m_ChannelMusicBottom + _ch];
			audiosrc.Stop();
			audiosrc.clip = null;
			
			return true;
		}
		return false;
	}

	/// <summary>
	/// キーネームで指定した音楽をチャンネルで指定したチャンネルで再生する。
	/// チャンネルは0から始まる。
	/// </summary>
	public bool playMusic( int _ch , string _keyname , bool _loop )
	{	      
		// Channels at or above channel_num_music are rejected.
		if( channel_num_music <= _ch )
		{
			return false;
		}
		
		//再生中のチャンネルがあれば、止める。
		stopMusic( _ch , 0.0f );

		if(nownowMusicFadeCoroutines[_ch] != null)
		{
			StopCoroutine(nownowMusicFadeCoroutines[_ch]); 
			nownowMusicFadeCoroutines[_ch] = null;
		}

		// The key is cleared first, so a failed load leaves the channel recorded as idle.
		this.nowMusicKeys[_ch] = string.Empty;
		AudioClip ac = null;

		//読み込み済みの音なら、それを再生する
		ac = addSound( string.Empty , _keyname);
		
		// With an empty folder, the key itself is the Resources path.
		if( ac == null )
		{
			return false;
		}
		
		//コールバック用に記録
		this.nowMusicKeys[_ch] = _keyname;
		
		AudioSource audiosrc = m_ChannelObject[m_ChannelMusicBottom + _ch];
		
		//曲ファイルを、指定したAudioSourceにセットして再生する。
		audiosrc.clip = ac;
		audiosrc.loop = _loop;
		// Calling Stop before Play restarts the clip from its start, even when the same clip was
		// already assigned.
		audiosrc.Stop();
		audiosrc.Play();
		
		// Music is never flagged to unload at play end, so Update leaves music clips in the cache.
		m_UnloadAtPlayEnd[m_ChannelMusicBottom + _ch] = false;
		m_ChannelObjectKey[m_ChannelMusicBottom + _ch] = _keyname;
		
		return true;
	}

	/// <summary>
	/// Same steps as playMusic, but a missing clip is fetched with addSoundFromStream and awaited
	/// before playing; callers must run it with StartCoroutine.
	/// </summary>
	public IEnumerator playMusicFromStream(int _ch, string _keyname, bool _loop)
	{
		JALTAROLog.I("playMusicFromStream : " + _keyname);
		if (channel_num_music <= _ch)
		{
			yield break;
		}
		//再生中のチャンネルがあれば、止める。
		this.stopMusic(_ch, 0.0f);
		
		if (nownowMusicFadeCoroutines[_ch] != null)
		{
			StopCoroutine(nownowMusicFadeCoroutines[_ch]);
			nownowMusicFadeCoroutines[_ch] = null;
		}
		
		this.nowMusicKeys[_ch] = string.Empty;
		
		AudioClip ac = null;
		
		if (!this.hasSound(_keyname))
		{
			// Runs the load as a nested coroutine and resumes only once it has finished.
			yield return StartCoroutine(this.addSoundFromStream(_keyname));
		}

		this.loadSoundDict.TryGetValue(_keyname, out ac);
		if (ac == null)
		{
			JALTAROLog.E("playMusicFromStream : ac == null");
			yield break;
		}
		
		//コールバック用に記録
		this.nowMusicKeys[_ch] = _keyname;
		
		var audiosrc = this.m_ChannelObject[this.m_ChannelMusicBottom + _ch];
		
		//曲ファイルを、指定したAudioSourceにセットして再生する。
		audiosrc.clip = ac;
		audiosrc.loop = _loop;
		audiosrc.Stop();
		audiosrc.Play();
		
		this.m_UnloadAtPlayEnd[this.m_ChannelMusicBottom + _ch] = false;
		this.m_ChannelObjectKey[this.m_ChannelMusicBottom + _ch] = _keyname;
	}

	/// <summary>
	/// Like playMusicFromStream, but it loads through addSoundsFromDLC with a one-name array, so
	/// the cache key is the name as given, even for bundle sounds.
	/// </summary>
	public IEnumerator playMusicFromDLC(int _ch, string _keyname, bool _loop)
	{
		JALTAROLog.I("playMusicFromDLC : " + _keyname);
		if (channel_num_music <= _ch)
		{
			yield break;
		}
		//再生中のチャンネルがあれば、止める。
		this.stopMusic(_ch, 0.0f);
		
		if (nownowMusicFadeCoroutines[_ch] != null)
		{
			StopCoroutine(nownowMusicFadeCoroutines[_ch]);
			nownowMusicFadeCoroutines[_ch] = null;
		}
		
		this.nowMusicKeys[_ch] = string.Empty;
		
		AudioClip ac = null;
		
		if (!this.hasSound(_keyname))
		{
			yield return StartCoroutine(this.addSoundsFromDLC(new string[]{_keyname}));
		}

		this.loadSoundDict.TryGetValue(_keyname, out ac);
		if (ac == null)
		{
			JALTAROLog.E("playMusicFromDLC : ac == null");
			yield break;
		}
		
		//コールバック用に記録
		this.nowMusicKeys[_ch] = _keyname;
		
		var audiosrc = this.m_ChannelObject[this.m_ChannelMusicBottom + _ch];
		
		//曲ファイルを、指定したAudioSourceにセットして再生する。
		audiosrc.clip = ac;
		audiosrc.loop = _loop;
		audiosrc.Stop();
		audiosrc.Play();
		
		this.m_UnloadAtPlayEnd[this.m_ChannelMusicBottom + _ch] = false;
		this.m_ChannelObjectKey[this.m_ChannelMusicBottom + _ch] = _keyname;
	}

	/// <summary>
	/// 指定されたAudiosourceを止める
	/// </summary>
	
	public bool stopMusic( int _ch , float fadeTime )
	{
		if( channel_num_music <= _ch )
		{
			return false;
		}

		AudioSource audiosrc = m_ChannelObject[m_ChannelMusicBottom + _ch];
		
		// A positive fadeTime hands the stop to StopMusicTask and returns at once, and the channel
		// key stays set until the fade ends. Zero or a negative value stops the channel now.
		if(fadeTime > 0.0f)
		{
			FADEINFO info;
			info.source = audiosrc;
			info.volume = audiosrc.volume;
			info.time   = fadeTime;
			info.ch = _ch;	//止め終わった時に呼ばれるコールバックに、止めたChを伝えるための保存
			
			if(nownowMusicFadeCoroutines[_ch] != null)
			{
				StopCoroutine(nownowMusicFadeCoroutines[_ch]);
				nownowMusicFadeCoroutines[_ch] = null;
			}
			// Any earlier fade on the channel is cancelled first, so two fades never drive the
			// same source.
			nownowMusicFadeCoroutines[_ch] = StopMusicTask(info);	//オーディオファイルを止める
			StartCoroutine(nownowMusicFadeCoroutines[_ch]);		//StartCoroutineようにコルーチン変える
		}
		else
		{
			this.nowMusicKeys[_ch] = string.Empty;
			audiosrc.Stop();
			if(nownowMusicFadeCoroutines[_ch] != null)
			{
				StopCoroutine(nownowMusicFadeCoroutines[_ch]);
				nownowMusicFadeCoroutines[_ch] = null;
			}
		}

		return true;
	}

	/// <summary>
	/// Values passed to the fade: the source, its channel, the volume when the fade starts and the
	/// fade length in seconds.
	/// </summary>
	struct FADEINFO
	{
		public AudioSource source;
		public int ch;
		public float volume;
		public float time;
	}

	IEnumerator StopMusicTask(FADEINFO info)
	{
		//間隔は フェードにかかる時間が、この処理を通るたびに１減るのが Time.deltaTime 秒で減る
		var step    = 0.0f;
		if(info.time == 0.0f)
		{
			step = 1.0f; //フェードにかかる時間がゼロの場合は即座に終わらせる
		}
		else
		{
			// Volume falls linearly to zero over info.time. From 0.8 over 2 seconds the step is
			// 0.4 per second, about 0.0067 per frame at 60 fps, so roughly 120 frames.
			step = info.volume / info.time;
		}
		
		var volume = info.volume;
		// The last frame can push the volume slightly below zero, and that ends the loop.
		while(volume > 0.0f)
		{
			volume -= Time.deltaTime * step;
			info.source.volume = volume; 
			yield return 0;
		}

		// Clears the channel's bookkeeping, stops the source, then restores the starting volume so
		// the next play on this source is not silent.
		this.nowMusicKeys[info.ch] = string.Empty;
		nownowMusicFadeCoroutines[info.ch] = null;
		//音を停止
		info.source.Stop();
		info.source.volume = info.volume;
	}

	/// <summary>
	/// 今該当したチャンネルで再生している曲のキーを取得する
	/// </summary>
	public string GetNowMusicKey(int _ch)
	{
		// The channel must be below channel_num_music for this index to exist.
		return this.nowMusicKeys[_ch];
	}

	/// <summary>
	/// 全曲停止
	/// </summary>
	public bool stopAllMusicNow()
	{
		return stopAllMusic(0.0f);
	}

	/// <summary>
	/// 全曲フェードを使って停止
	/// </summary>
	public bool stopAllMusic(float fadeTime)
	{
		// Applies the same fade time to every music channel, each with its own coroutine when
		// fading.
		for( int i = 0 ; i < channel_num_music ; i++ )
		{
			stopMusic( i , fadeTime );
		}
		
		return true;
	}

	/// <summary>
	/// 音楽のボリューム設定	
	/// </summary>
	public bool setMusicVolume(int _ch , float _volume )
	{
		if( channel_num_music <= _ch )
		{
			return false;
		}
		
		AudioSource audiosrc = m_ChannelObject[m_ChannelMusicBottom + _ch];
		audiosrc.volume = _volume;

		return true;
	}

	public float getMusicVolume(int _ch)
	{
		if (channel_num_music <= _ch)
		{
			return 0.0f;
		}

		AudioSource audiosrc = m_ChannelObject[m_ChannelMusicBottom + _ch];
		return audiosrc.volume;
	}

	/// <summary>
	/// 音楽の位置変更	
	/// </summary>
	public bool setMusicPosition(int _ch , Vector3 _pos )
	{
		if( channel_num_music <= _ch )
		{
			return false;
		}
		
		m_ChannelObject[m_ChannelMusicBottom + _ch].gameObject.transform.localPosition = _pos;
		return true;
	}

	/// <summary>
	/// SEの再生
	/// </summary>
	public bool playSe( int _ch , string _keyname , float _volume , bool unloadAtPlayEnd)
	{
		// Only the given SE channel is used, and a sound still playing on it is cut off.
		if( channel_num_se <= _ch )
		{
			return	false;
		}
		
		AudioSource audiosrc = m_ChannelObject[m_ChannelSeBottom + _ch];
		if( audiosrc.isPlaying )
		{
				audiosrc.Stop();
				//グローバル扱いなら、アンロードなどを行う
				if (m_UnloadAtPlayEnd[m_ChannelSeBottom + _ch])
				{
					// The old key is released here because the new play overwrites the channel's
					// key and flag, after which Update could no longer clear it.
					removeSound(m_ChannelObjectKey[m_ChannelSeBottom + _ch]);
					m_ChannelObjectKey[m_ChannelSeBottom + _ch] = null;
					audiosrc.clip = null;
				}
		}
		
		AudioClip ac = null;
		ac = addSound( string.Empty , _keyname);		
			
		//あきらかにおかしい場合
		if( ac == null )
		{
			return	false;
		}
		
		audiosrc.clip = ac;
		audiosrc.volume = _volume;
		audiosrc.Stop();
		audiosrc.Play();
		
		// The flag and key are stored for Update, which clears the cache entry once this sound
		// ends.
		m_UnloadAtPlayEnd[m_ChannelSeBottom + _ch] = unloadAtPlayEnd;
		m_ChannelObjectKey[m_ChannelSeBottom + _ch] = _keyname;
		
		return	true;
	}


	/// <summary>
	/// SEの停止
	/// </summary>
	public bool stopSe( int _ch)
	{
		if (m_bDestroyed)
		{
			return	true;
		}

		if( channel_num_se <= _ch )
		{
			return	false;
		}
		
		AudioSource audiosrc = m_ChannelObject[m_ChannelSeBottom + _ch];
		// Only stops the source and leaves the clip attached, so a flagged sound is unloaded by
		// the next Update.
		audiosrc.Stop();
	
		return	true;
	}


	/// <summary>
	/// SEの全て停止
	/// </summary>
	public bool stopSeAll()
	{
		for( int i = 0 ; i < channel_num_se ; i++ )
		{
			stopSe( i );
		}
		return	true;
	}

	/// <summary>
	/// SEのボリューム調整	
	/// </summary>
	public bool	setSeVolume(int _ch, float _volume )
	{
		if( channel_num_se <= _ch )
		{
			return	false;
		}
		
		AudioSource audiosrc = m_ChannelObject[m_ChannelSeBottom + _ch];
		audiosrc.volume = _volume;
		
		return	true;
	}

	/// <summary>
	/// オートSEのボリューム調整	
	/// </summary>
	public bool	setAutoSeVolume(int _ch, float _volume )
	{
		if( channel_num_autose <= _ch )
		{
			return	false;
		}
		
		AudioSource audiosrc = m_ChannelObject[m_ChannelAutoSeBottom + _ch];
		audiosrc.volume = _volume;
		
		return	true;
	}

	/// <summary>
	/// SEの位置変更	
	/// </summary>
	public bool setSePosition(int _ch , Vector3 _pos )
	{
		if( channel_num_se <= _ch )
		{
			return	false;
		}
		
		m_ChannelObject[m_ChannelSeBottom + _ch].gameObject.transform.localPosition = _pos;
		return	true;
	}
	
	/// <summary>
	/// AutoSe 全て停止
	/// </summary>
	public bool stopAutoSeAll()
	{
		for( int i = 0 ; i < channel_num_autose ; i++ )
		{
			// Stops every auto SE source; clips and flags stay in place, so flagged ones are
			// unloaded by Update.
			AudioSource audiosrc = m_ChannelObject[m_ChannelAutoSeBottom + i];
			audiosrc.Stop();
		}
		return	true;
	}

	public bool playAutoSe(string _keyname, float _volume, bool unloadAtPlayEnd)
	{
		AudioClip ac = null;
		ac = addSound(string.Empty, _keyname);
		
		//あきらかにおかしい場合
		if (ac == null)
		{
			return	false;
		}
		
		AudioSource audiosrc = null;
		
		// Takes the first auto SE channel that is not playing: if channel 0 is busy and channel 1
		// is free, source index 6 + 1 = 7 is used. The break leaves audiosrc pointing at that
		// source.
		int usePlace = -1;
		
		//有効にするチャンネルを探す
		for (int i = 0; i < channel_num_autose; i++)
		{
			audiosrc = m_ChannelObject[m_ChannelAutoSeBottom + i];
			
			if (audiosrc.isPlaying == false)
			{
				usePlace = i;
				break;
			}
		}
		
		//使えるチャンネルがなかった場合
		if (usePlace == -1)
		{
			// All auto SE channels are busy: the clip stays cached but nothing plays.
			return false;
		}
		
		audiosrc.clip = ac;
		audiosrc.volume = _volume;
		audiosrc.Stop();
		audiosrc.Play();
		
		m_UnloadAtPlayEnd[m_ChannelAutoSeBottom + usePlace] = unloadAtPlayEnd;
		m_ChannelObjectKey[m_ChannelAutoSeBottom + usePlace] = _keyname;
		
		return	true;
	}

	public bool setAutoSePosition(Vector3 _pos)
	{
		for (int i = 0; i < channel_num_autose; i++)
		{
			// Moves all auto SE sources to the same local position.
			m_ChannelObject[m_ChannelAutoSeBottom + i].gameObject.transform.localPosition = _pos;
		}
		return true;
	}
	

	public void unloadSoundAll()
	{
		// Drops every cache entry, then asks Unity to free assets nothing references; clips still
		// assigned to a channel stay referenced by that source.
		this.loadSoundDict.Clear();
		Resources.UnloadUnusedAssets();
	}
	
	public static bool isDynamicSound()
	{
		// Returns true on every call.
		return true;
	}

}
