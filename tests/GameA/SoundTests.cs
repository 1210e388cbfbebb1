/*
 * Tests sound playback: menu music volume from saved settings and the slider, and clips played
 * through the pooled sources of E3CrappySoundManager with expected volume and pan. Playing scans
 * the pooled sources for a matching clip, volume and pan, and pool use is measured through the
 * free-source ratio. Tests that change global volume settings restore them afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Pooled sound effects on the start's map: 3D or 2D by screen layout, 2D pan per player screen, no-repeat; the menu music's volume; an ambient loop.</summary>
public class SoundTests
{
	[Fact]
	public void MenuMusicFollowsTheSavedVolumesAndTheMusicSlider()
	{
		// The volumes are global settings, so they are saved here and restored in finally for the
		// tests that follow.
		float l_Master = UserSettings.MasterVolume, l_Music = UserSettings.MusicVolume;
		LocalPlayerPrefs.SetFloat("MasterVol", 0.5f);
		LocalPlayerPrefs.SetFloat("MusicVol", 0.8f);
		try
		{
			MenuKit.Boot(new List<string>());
			AudioSource l_Source = LevelMusicManager.Instance.GetComponent<AudioSource>();
			Assert.True(l_Source.isPlaying);
			// The music plays at master times music: 0.5 × 0.8 = 0.4.
			Assert.Equal(0.4f, l_Source.volume, 4);
			// One RightArrow on the music slider takes music from 0.8 to 0.925, so the volume
			// becomes 0.5 × 0.925.
			MenuKit.Play("click OptionsButton\nclick MUSICVolume\npress RightArrow");

			Assert.Equal(0.5f * 0.925f, l_Source.volume, 4);
		}
		finally
		{
			UserSettings.MasterVolume = l_Master;
			UserSettings.MusicVolume = l_Music;
		}
	}

	[Fact]
	public void BuildMenuFiringAndLandingPlayTheirClipsThroughThePoolAtTheSoundVolume()
	{
		GameManager l_Manager = MatchScene.Start(true);
		TowerNode_Building l_Keep = l_Manager.m_PlayerList[0].m_Towers[0];
		// Effects play at master times sound volume; the build-menu clip uses half of that.
		float l_Volume = UserSettings.MasterVolume * UserSettings.SoundVolume;
		MatchKeys.Open(l_Keep);
		Assert.True(Playing(E3CrappySoundManager.instance.m_SFX_ShowBuildMenu, l_Volume * 0.5f));
		MenuKit.Play("press W\npress Space\nframes 20\npress Space");

		// The shoot clip plays at full effect volume within 60 frames, and the impact clip plays
		// when the shot lands.
		Assert.True(EngineHost.RunUntil(() => Playing(l_Keep.m_TowerNodeFlinger.m_FlingerAnimator.m_SFX_Shoot, l_Volume), 60));
		Projectile_Base l_Shot = l_Keep.m_TowerNodeFlinger.m_ThingsToFling[0].GetComponent<Projectile_Base>();
		Assert.True(EngineHost.RunUntil(() => Playing(l_Shot.m_ImpactPrefab.GetComponent<E3SoundQuickPlay>().m_ClipToPlay, l_Volume), 600));
	}

	[Fact]
	public void InSplitScreenTheLandingPlaysCentredInTwoDAndItsSourceReturnsToThePool()
	{
		GameManager l_Manager = MatchScene.Start(false, GameConditions.GameModeType.Local_Splitscreen);
		Projectile_Base l_Shot = l_Manager.m_PlayerList[0].m_Towers[0].m_TowerNodeFlinger.m_ThingsToFling[0].GetComponent<Projectile_Base>();
		// The free ratio before firing is the baseline that the pool must return to once the
		// landing sound has ended.
		float l_Free = E3CrappySoundManager.GetFreeAudioSourcesRatio();
		MatchScene.FireAt(l_Manager, l_Manager.m_PlayerList[0], 0, Vector3.zero);

		// In split screen the landing is heard at half volume with the default pan of 0, which
		// means centred.
		Assert.True(EngineHost.RunUntil(() => Playing(l_Shot.m_ImpactPrefab.GetComponent<E3SoundQuickPlay>().m_ClipToPlay, UserSettings.MasterVolume * UserSettings.SoundVolume * 0.5f), 600));
		Assert.True(EngineHost.RunUntil(() => E3CrappySoundManager.GetFreeAudioSourcesRatio() >= l_Free, 120));
	}

	[Fact]
	public void TwoDSoundPansBySlot()
	{
		MatchScene.Start(true);
		AudioClip l_Clip = MakeClip(0.2f);

		// Slot 1 pans hard left (-1) at half the effect volume.
		E3CrappySoundManager.Play2DSound(l_Clip, 1);

		Assert.True(Playing(l_Clip, UserSettings.MasterVolume * UserSettings.SoundVolume * 0.5f, -1f));
	}

	/// <summary>Whether one of the sound manager's pooled sources plays a_Clip at a_Volume and the pan a_Pan.</summary>
	private static bool Playing(AudioClip a_Clip, float a_Volume, float a_Pan = 0f)
	{
		// Volume is matched within 0.0001, but pan must match exactly.
		return System.Array.Exists(E3CrappySoundManager.instance.GetComponentsInChildren<E3CrappyAudioSource>(), s => s.m_AudioSource.isPlaying && s.m_AudioSource.clip == a_Clip && Mathf.Abs(s.m_AudioSource.volume - a_Volume) < 0.0001f && s.m_AudioSource.panStereo == a_Pan);
	}

	/// <summary>
	/// Only the length is set; the 5-second clips below keep their sources busy for the whole test.
	/// </summary>
	private static AudioClip MakeClip(float a_Length)
	{
		AudioClip l_Clip = new AudioClip();
		l_Clip.length = a_Length;
		return l_Clip;
	}

	[Fact]
	public void NoRepeatSkipsOnlyTheSameClipTwiceInARow()
	{
		MatchScene.Start(true);
		// l_One is the share of the ratio that a single pooled source accounts for.
		float l_Free = E3CrappySoundManager.GetFreeAudioSourcesRatio(), l_One = 1f / E3CrappySoundManager.instance.m_PoolSize;
		AudioClip l_A = MakeClip(5f), l_B = MakeClip(5f);

		E3CrappySoundManager.Play3DSoundNoRepeat(l_A, Vector3.zero);
		// The same clip twice in a row is skipped, so only one source is taken.
		E3CrappySoundManager.Play3DSoundNoRepeat(l_A, Vector3.zero);
		Assert.Equal(l_Free - l_One, E3CrappySoundManager.GetFreeAudioSourcesRatio());
		// A different clip plays, and A then plays again in 2D after B, so three sources end up
		// taken.
		E3CrappySoundManager.Play3DSoundNoRepeat(l_B, Vector3.one);
		E3CrappySoundManager.Play2DSoundNoRepeat(l_A);
		Assert.Equal(l_Free - 3 * l_One, E3CrappySoundManager.GetFreeAudioSourcesRatio());
	}

	[Fact]
	public void AmbientLoopStartsAfterItsDelayAndFollowsTheVolumeSettings()
	{
		EngineHost.Reset();
		float l_Master = UserSettings.MasterVolume;
		GameObject l_Go = new GameObject("Ambient");
		// The object is inactive while its fields are set, so the controller wakes with its clip,
		// delay and volume in place.
		l_Go.SetActive(false);
		AmbientSFXController l_Ambient = l_Go.AddComponent<AmbientSFXController>();
		l_Ambient.m_SFX = l_Go.AddComponent<AudioSource>();
		l_Ambient.m_SFX.clip = MakeClip(60f);
		l_Ambient.m_Delay = 0.5f;
		l_Ambient.m_Volume = 0.5f;
		l_Go.SetActive(true);

		// After two frames the 0.5 s delay has not yet run out, so nothing is playing.
		EngineHost.RunFrames(2);
		Assert.False(l_Ambient.m_SFX.isPlaying);
		Assert.True(EngineHost.RunUntil(() => l_Ambient.m_SFX.isPlaying, 120));
		// Changing master to 0.5 updates the volume at once: 0.5 × m_Volume 0.5 = 0.25, times the
		// sound volume.
		UserSettings.MasterVolume = 0.5f;

		Assert.Equal(0.25f * UserSettings.SoundVolume, l_Ambient.m_SFX.volume, 4);
		// The object is destroyed and a frame run before master is restored.
		Object.Destroy(l_Go);
		EngineHost.RunFrame();
		UserSettings.MasterVolume = l_Master;
	}
}
