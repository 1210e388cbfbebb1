using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Pooled sound effects: the sound manager's pool, 2D pan per player screen, no-repeat, and the delayed quick-play component; the menu music's volume and the match's sounds.</summary>
public class SoundTests
{
	[Fact]
	public void MenuMusicFollowsTheSavedVolumesAndTheMusicSlider()
	{
		float l_Master = UserSettings.MasterVolume, l_Music = UserSettings.MusicVolume;
		LocalPlayerPrefs.SetFloat("MasterVol", 0.5f);
		LocalPlayerPrefs.SetFloat("MusicVol", 0.8f);
		try
		{
			MenuKit.Boot(new List<string>());
			AudioSource l_Source = LevelMusicManager.Instance.GetComponent<AudioSource>();
			Assert.True(l_Source.isPlaying);
			Assert.Equal(0.4f, l_Source.volume, 4);
			MenuKit.Play("click OptionsButton");
			UICamera.selectedObject = MenuKit.Find("MUSICVolume");
			MenuKit.Play("press RightArrow");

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
		float l_Volume = UserSettings.MasterVolume * UserSettings.SoundVolume;
		MatchKeys.Open(l_Keep);
		Assert.True(Playing(E3CrappySoundManager.instance.m_SFX_ShowBuildMenu, l_Volume * 0.5f));
		MenuKit.Play("press W\npress Space\nframes 20\npress Space");

		Assert.True(EngineHost.RunUntil(() => Playing(l_Keep.m_TowerNodeFlinger.m_FlingerAnimator.m_SFX_Shoot, l_Volume), 60));
		Projectile_Base l_Shot = l_Keep.m_TowerNodeFlinger.m_ThingsToFling[0].GetComponent<Projectile_Base>();
		Assert.True(EngineHost.RunUntil(() => Playing(l_Shot.m_ImpactPrefab.GetComponent<E3SoundQuickPlay>().m_ClipToPlay, l_Volume), 600));
	}

	/// <summary>Whether one of the sound manager's pooled sources plays a_Clip at a_Volume.</summary>
	private static bool Playing(AudioClip a_Clip, float a_Volume)
	{
		return System.Array.Exists(E3CrappySoundManager.instance.GetComponentsInChildren<E3CrappyAudioSource>(), s => s.m_AudioSource.isPlaying && s.m_AudioSource.clip == a_Clip && Mathf.Abs(s.m_AudioSource.volume - a_Volume) < 0.0001f);
	}

	/// <summary>A sound manager with its pool, in the world as it stands.</summary>
	private static E3CrappySoundManager MakeManager(int a_PoolSize)
	{
		GameObject l_Prefab = EngineHost.CreatePrefab("AudioSource");
		E3CrappyAudioSource l_Source = l_Prefab.AddComponent<E3CrappyAudioSource>();
		l_Source.m_AudioSource = l_Prefab.AddComponent<AudioSource>();
		GameObject l_Go = new GameObject("SoundManager");
		l_Go.SetActive(false);
		E3CrappySoundManager l_Manager = l_Go.AddComponent<E3CrappySoundManager>();
		l_Manager.m_PoolSize = a_PoolSize;
		l_Manager.m_AudioSourcePrefab = l_Prefab;
		l_Go.SetActive(true);
		return l_Manager;
	}

	private static AudioClip MakeClip(float a_Length)
	{
		AudioClip l_Clip = new AudioClip();
		l_Clip.length = a_Length;
		return l_Clip;
	}

	[Fact]
	public void TwoDSoundPansBySlotAndReturnsItsSourceToThePool()
	{
		EngineHost.Reset();
		MakeManager(4);
		AudioClip l_Clip = MakeClip(0.2f);

		E3CrappySoundManager.Play2DSound(l_Clip, 1);

		Assert.Equal(0.75f, E3CrappySoundManager.GetFreeAudioSourcesRatio());
		AudioSource l_Playing = System.Array.Find(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying);
		Assert.Equal(-1f, l_Playing.panStereo);
		Assert.Equal(0f, l_Playing.spatialBlend);
		Assert.Equal(UserSettings.MasterVolume * UserSettings.SoundVolume * 0.5f, l_Playing.volume, 4);
		Assert.True(EngineHost.RunUntil(() => E3CrappySoundManager.GetFreeAudioSourcesRatio() == 1f, 120));
	}

	[Fact]
	public void NoRepeatSkipsOnlyTheSameClipTwiceInARow()
	{
		EngineHost.Reset();
		MakeManager(4);
		AudioClip l_A = MakeClip(5f), l_B = MakeClip(5f);

		E3CrappySoundManager.Play3DSoundNoRepeat(l_A, Vector3.zero);
		E3CrappySoundManager.Play3DSoundNoRepeat(l_A, Vector3.zero);
		Assert.Equal(0.75f, E3CrappySoundManager.GetFreeAudioSourcesRatio());
		E3CrappySoundManager.Play3DSoundNoRepeat(l_B, Vector3.one);
		E3CrappySoundManager.Play2DSoundNoRepeat(l_A);
		Assert.Equal(0.25f, E3CrappySoundManager.GetFreeAudioSourcesRatio());
	}

	[Theory]
	[InlineData(GameConditions.GameModeType.Local_Splitscreen, 0f)]
	[InlineData(GameConditions.GameModeType.Single_Skirmish, 1f)]
	public void QuickPlayPlaysAfterItsDelayAndRemovesItself(GameConditions.GameModeType a_Mode, float a_SpatialBlend)
	{
		MatchScene.Boot(false, a_Mode);
		MakeManager(4);
		GameObject l_Emitter = new GameObject("Emitter");
		l_Emitter.transform.position = new Vector3(3f, 0f, 4f);
		E3SoundQuickPlay l_Quick = l_Emitter.AddComponent<E3SoundQuickPlay>();
		l_Quick.m_ClipToPlay = MakeClip(5f);
		l_Quick.m_Delay = 0.5f;

		EngineHost.RunFrames(3);
		Assert.Equal(1f, E3CrappySoundManager.GetFreeAudioSourcesRatio());
		Assert.True(EngineHost.RunUntil(() => l_Quick == null, 120));

		AudioSource l_Playing = System.Array.Find(Object.FindObjectsOfType<E3CrappyAudioSource>(), s => s.m_AudioSource.isPlaying).m_AudioSource;
		Assert.Equal(a_SpatialBlend, l_Playing.spatialBlend);
		Assert.Equal(0f, l_Playing.panStereo);
	}

	[Fact]
	public void AmbientLoopStartsAfterItsDelayAndFollowsTheVolumeSettings()
	{
		EngineHost.Reset();
		float l_Master = UserSettings.MasterVolume;
		GameObject l_Go = new GameObject("Ambient");
		l_Go.SetActive(false);
		AmbientSFXController l_Ambient = l_Go.AddComponent<AmbientSFXController>();
		l_Ambient.m_SFX = l_Go.AddComponent<AudioSource>();
		l_Ambient.m_SFX.clip = MakeClip(60f);
		l_Ambient.m_Delay = 0.5f;
		l_Ambient.m_Volume = 0.5f;
		l_Go.SetActive(true);

		EngineHost.RunFrames(2);
		Assert.False(l_Ambient.m_SFX.isPlaying);
		Assert.True(EngineHost.RunUntil(() => l_Ambient.m_SFX.isPlaying, 120));
		UserSettings.MasterVolume = 0.5f;

		Assert.Equal(0.25f * UserSettings.SoundVolume, l_Ambient.m_SFX.volume, 4);
		Object.Destroy(l_Go);
		EngineHost.RunFrame();
		UserSettings.MasterVolume = l_Master;
	}
}
