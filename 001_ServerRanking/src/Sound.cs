using System;

// What the transfer dialogs keep of GameMain.Sound (an SDSound).
public class Sound
{
	private SDSound mSound;

	private Sound(SDSound sound)
	{
		mSound = sound;
	}

	public static implicit operator Sound(SDSound sound)
	{
		return sound == null ? null : new Sound(sound);
	}

	public void PlaySe(Res.SOUND_INDEX index, int channel = -1)
	{
		mSound.PlaySe(index, channel);
	}
}
