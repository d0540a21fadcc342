/*
 * Tests ManagerSound as the Loading scene builds it, moving time forward through Loop to watch
 * fades happen. Each test calls Boot first and then reads the manager's AudioSources directly. The
 * tests cover the motor on channel 0, effects on numbered channels, the sound-off setting
 * surviving a reset, and music that starts after a delay and fades in and out.
 */
using UnityEngine;
using Xunit;

/// The sound manager of the boot scene: motor pitch, channels, music fades and the sound setting.
public class SoundTests : GameTest
{
	/// <summary>
	/// Builds the Loading scene through Loop and returns ManagerSound.instance as that build left
	/// it.
	/// </summary>
	static ManagerSound Boot()
	{
		Loop.Build(Scenes.Loading);
		return ManagerSound.instance;
	}

	[Fact]
	public void MotorPitchFollowsSpeedAndFadesIn()
	{
		ManagerSound sound = Boot();
		AudioSource motor = sound.channels[0];
		sound.playMotor(1, 1f);
		Assert.True(motor.isPlaying);
		// The motor starts at the minimum pitch for argument 1 and at zero volume. It then fades
		// in over about a second: near half volume at 0.5 s and full volume by 1.1 s.
		Assert.Equal(sound.getMinPitch(1), motor.pitch);
		Assert.Equal(0f, motor.volume);
		Loop.RunSeconds(0.5f);
		Assert.InRange(motor.volume, 0.4f, 0.6f);
		Loop.RunSeconds(0.6f);
		Assert.Equal(1f, motor.volume);

		// Pitch rises with the factor. A factor of 0.5 lands between the minimum and the 1.0
		// value, and 2.0 gives the same pitch as 1.0, so the factor stops mattering above 1.
		sound.changePitchMotor(0.5f, 1);
		float half = motor.pitch;
		sound.changePitchMotor(1f, 1);
		float full = motor.pitch;
		sound.changePitchMotor(2f, 1);
		Assert.True(sound.getMinPitch(1) < half && half < full);
		Assert.Equal(full, motor.pitch);
	}

	[Fact]
	public void EffectsPlayOnTheirChannelsAndNothingPlaysWithSoundOff()
	{
		ManagerSound sound = Boot();
		sound.playSound(SoundType.SFX_FROTTEMENT, 0.5f, 3);
		Assert.True(sound.channels[3].isPlaying);
		Assert.Equal(0.5f, sound.channels[3].panStereo);
		sound.stopSound(3);
		Assert.False(sound.channels[3].isPlaying);

		// With the setting off, none of these may start: one-shots, channel effects, restart,
		// motor or music. Two steps give any delayed start a chance to run before the check.
		SaveManager.instance.sound = false;
		sound.playSound(SoundType.SFX_GOLD);
		sound.playSound(SoundType.SFX_FROTTEMENT, false, true, 3);
		sound.playSound(SoundType.SFX_WINDJUMP, 0f, 6);
		sound.restartSound(3);
		sound.playMotor(1, 1f);
		sound.playMusicFadeInAt(MusicType.InGame1, 0f, true, 0f);
		Loop.Step(2);
		Assert.False(sound.effects.oneShots.Count > 0 || sound.channels[0].isPlaying || sound.channels[3].isPlaying || sound.channels[6].isPlaying || sound.music.isPlaying);

		// The setting is kept for the next launch.
		PlayerPrefs.Save();
		// Reset and rebuild, so the false value can only come from what was saved.
		Loop.Reset();
		Boot();
		Assert.False(SaveManager.instance.sound);
	}

	[Fact]
	public void MusicStartsAfterItsDelayFadesInAndFadesOut()
	{
		ManagerSound sound = Boot();
		// A fresh clip lets the test check by reference that this exact clip is loaded.
		sound.musics[(int)MusicType.InGame2] = new AudioClip();
		// Both timings are one second here. The music is still silent at 0.9 s, playing near half
		// volume at 1.5 s, and at musicVolume by 2.5 s.
		sound.playMusicFadeInAt(MusicType.InGame2, 1f, true, 1f);
		Loop.RunSeconds(0.9f);
		Assert.False(sound.music.isPlaying);
		Loop.RunSeconds(0.6f);
		Assert.True(sound.music.isPlaying);
		Assert.Same(sound.musics[(int)MusicType.InGame2], sound.music.clip);
		Assert.InRange(sound.music.volume, 0.3f, 0.7f);
		Loop.RunSeconds(1f);
		Assert.Equal(sound.musicVolume, sound.music.volume);

		// A 0.5 s fade-out ends at zero volume with the source stopped, checked at 0.6 s.
		sound.fadeOutMusic(0.5f);
		Loop.RunSeconds(0.6f);
		Assert.Equal(0f, sound.music.volume);
		Assert.False(sound.music.isPlaying);
	}
}
