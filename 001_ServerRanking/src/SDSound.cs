/*
 * Wraps SoundManager.instance for music and sound effects, turning each Res.SOUND_INDEX into a
 * resource path through Res.SoundDatas. The last requested BGM is remembered in the static
 * mLastBGM so that ReplayMusic can restart it. Playback is gated by the BGM and SE flags in
 * GameMain.Instance.mOptions. Preloaded sounds stay resident, while other sounds are loaded and
 * unloaded on demand.
 */
using System.IO;
using System.Linq;
using UnityEngine;

/*
* サウンドデータ
*/
public class SDSound
{
    private readonly GameMain _gameMain;

	private struct BGMInfo
	{
		public string name;
		public int channel;
		public bool loop;
		public bool stream;
	}
	/// <summary>
	/// Static, so it is shared by all instances; a null or empty name means there is nothing to
	/// replay.
	/// </summary>
	private static BGMInfo mLastBGM;	// ストリーム用外部登録要求

    public SDSound(GameMain gameMain)
    {
        _gameMain = gameMain;
    }

    /*
	 * 必要なサウンド素材，プリロード
	 */
	public void LoadSoundResources()
	{
		for(int i = 0; i < Res.SoundDatas.Length; i++)
		{
			// Only entries marked preload are loaded here; UnloadSoundResources skips exactly
			// these entries.
			if(!Res.SoundDatas[i].IsPreload)
			{
				continue;
			}

			LoadSoundResouece((Res.SOUND_INDEX)i);
		}
	}

	/*
	 * プリロード以外の素材を破棄
	 */
	public void UnloadSoundResources(bool _channelclean=false)
	{
		for(int i = 0; i < Res.SoundDatas.Length; i++)
		{
			if(Res.SoundDatas[i].IsPreload)
			{
				continue;
			}

			UnloadSoundResouece((Res.SOUND_INDEX)i);
		}

		if(_channelclean)
		{
			// Also drops the clips held by playback channels, not just the registered sounds.
			SoundManager.instance.ReleaseAllChannelClip();
		}
	}
	
	public bool HasMusic(Res.SOUND_INDEX index)
	{
		return HasMusic(Res.SoundDatas[(int)index].ResourcePath);
	}
	
	public bool HasMusic(string name)
	{
		return SoundManager.instance.hasSound(name);
	}

	public void LoadSoundResouece(Res.SOUND_INDEX index)
	{
		SoundManager.instance.addSound(string.Empty, Res.SoundDatas[(int)index].ResourcePath);
	}

	public void UnloadSoundResouece(Res.SOUND_INDEX index)
	{
		SoundManager.instance.removeSound(Res.SoundDatas[(int)index].ResourcePath);
	}

	public void UnloadSoundResouece(string name)
	{
		SoundManager.instance.removeSound(name);
	}
	
	public void UnloadSoundResoueceForce(string name,int _playChannel = 0)
	{
		SoundManager.instance.UnloadMusic( name, _playChannel);
	}
	
	public void UnloadAndDestroySoundResoueceForce(string name,int _playChannel)
	{
		SoundManager.instance.UnloadAndDestoryMusic( name, _playChannel);
	}

	/// <summary>
	/// This overload defaults stream to false, while the string overload defaults it to true.
	/// </summary>
	public bool PlayMusic(Res.SOUND_INDEX index, int channel = 0, bool loop = true, bool stream = false)
	{
		return PlayMusic(Res.SoundDatas[(int)index].ResourcePath, channel, loop, stream);
	}

	public bool PlayMusic(string name, int channel = 0, bool loop = true, bool stream = true)
	{
		JALTAROLog.I("PlayMusic : " + name + " ch:" + channel +" stream "+stream);
		var backup = mLastBGM;
		// The request is recorded before the BGM check. With BGM off, the call still returns true,
		// and ToggleBGM later plays the remembered track through ReplayMusic.
		mLastBGM.name = name;
		mLastBGM.channel = channel;
		mLastBGM.loop = loop;
		mLastBGM.stream = stream;
		
		if(!GameMain.Instance.mOptions.BGMEnable)
		{
			return true;
		}

        var result = InternalPlayMusic(name, channel, loop, stream);
		if(!result)
		{
			// 再生に失敗したら前回の情報に戻す
			mLastBGM = backup;
		}

		return result;
	}
	
	private bool InternalPlayMusic(string name, int channel, bool loop, bool stream)
	{
		var filename = Path.GetFileNameWithoutExtension(name);
		// Any sound whose file name, without folder or extension, is in AssetBundleSoundList is
		// always streamed, whatever stream was passed.
		if(Res.AssetBundleSoundList.Any(i => i == filename))
		{
			stream = true;
		}
		
		bool result;
		if(stream)
		{
			// Streaming runs as a coroutine on GameMain and returns true at once, before playback
			// has started.
			_gameMain.StartCoroutine(SoundManager.instance.playMusicFromDLC(channel, name, loop));
			result = true;
		}
		else
		{
			result = SoundManager.instance.playMusic(channel, name, loop);
		}
		if(result)
		{
			// 音量は一応設定しておく
			SoundManager.instance.setMusicVolume(channel, 1.0f);
		}
		
		return result;
	}

	public bool ReplayMusic()
	{
		// An empty last request counts as success, so ToggleBGM can call this with nothing
		// remembered.
		if(string.IsNullOrEmpty(mLastBGM.name))
		{
			return true;
		}
		var result = InternalPlayMusic(mLastBGM.name, mLastBGM.channel, mLastBGM.loop, mLastBGM.stream);
		return result;
	}

	public void StopAllMusic(float fadeTime = 0, bool remind = true)
	{
		JALTAROLog.I("StopAllMusic : " + _gameMain.name);
		SoundManager.instance.stopAllMusic(fadeTime);
		// Passing remind = false keeps the remembered track; ToggleBGM relies on this to resume it
		// later.
		if(remind)
		{
			mLastBGM.name = null;
		}
	}

	public void StopMusic(int channel = 0, float fadeTime = 0, bool remind = true)
	{
		JALTAROLog.I("StopMusic : " + mLastBGM.name);
		SoundManager.instance.stopMusic(channel, fadeTime);
		if(remind)
		{
			mLastBGM.name = null;
		}
	}

	public void SetMusicVolume(float vol = 1.0f, int channel = 0)
	{
		SoundManager.instance.setMusicVolume(0, vol);
	}

	public bool PlaySe(Res.SOUND_INDEX index, int channel = -1, float vol = 1.0f)
	{
		// Sounds that are not preloaded are asked to unload when they finish playing.
		return PlaySe(Res.SoundDatas[(int)index].ResourcePath, channel, vol, !Res.SoundDatas[(int)index].IsPreload);
	}

	public bool PlaySe(string name, int channel, float vol, bool unloadAtPlayEnd)
	{
		if(!GameMain.Instance.mOptions.SEEnable)
		{
			return true;
		}
		else
		{
			// Channel -1 lets SoundManager pick an automatic channel.
			if(channel == -1)
			{
				return SoundManager.instance.playAutoSe(name, vol, unloadAtPlayEnd);
			}
			else
			{
				return SoundManager.instance.playSe(channel, name, vol, unloadAtPlayEnd);
			}
		}
	}
	
	public void StopSeAll()
	{
		SoundManager.instance.stopSeAll();
		SoundManager.instance.stopAutoSeAll();
	}

	public void StopSe(int channel)
	{
		SoundManager.instance.stopSe(channel);
	}

	public void SetSeVolume(int channel, float vol)
	{
		SoundManager.instance.setSeVolume(channel, vol);
	}

	public void ToggleBGM()
	{
		// The flag is read before it is flipped. ReplayMusic does not check the flag, so turning
		// BGM on replays the remembered track even though the option is still false at that
		// moment.
		bool _enable = _gameMain.mOptions.BGMEnable;
		if(_enable)
		{
			StopAllMusic(0, false);
		}
		else
		{
			ReplayMusic();
		}
		_gameMain.mOptions.BGMEnable = !_enable;
		PlayerPrefs.Save();
	}

	public void ToggleSE()
	{
		bool _enable = _gameMain.mOptions.SEEnable;
		if(_enable)
		{
			StopSeAll();
			 
		}
		else
		{
			// SE いまのところ無し
		}
		_gameMain.mOptions.SEEnable = !_enable;
		PlayerPrefs.Save();
	}
}
