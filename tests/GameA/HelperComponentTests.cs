/*
 * Builds small scenes by hand after EngineHost.Reset and checks helper components once frames have
 * run. ChildAbductor should pull its sibling under itself and then remove itself, and
 * CenterGameObject should sit at the mean of its non-null targets.
 * DestroyAfterPlayingParticleSystem should remove its object once the effect ends, and
 * MovieClipPlayer should report a key skip once.
 */
using UnityEngine;
using Xunit;

/// <summary>Generic helper components: sibling reparenting, centring on targets, clean-up after a particle effect, the movie clip player.</summary>
public class HelperComponentTests
{
	[Fact]
	public void HelpersReparentCentreAndCleanUp()
	{
		EngineHost.Reset();
		GameObject l_Parent = new GameObject("Parent");
		GameObject l_Sibling = new GameObject("Sibling");
		l_Sibling.transform.parent = l_Parent.transform;
		GameObject l_Abductor = new GameObject("Abductor");
		l_Abductor.transform.parent = l_Parent.transform;
		// Added while inactive so that m_triggerAutomatically is set before the component's
		// start-up code runs.
		l_Abductor.SetActive(false);
		l_Abductor.AddComponent<ChildAbductor>().m_triggerAutomatically = true;
		l_Abductor.SetActive(true);

		GameObject l_A = new GameObject("A"), l_B = new GameObject("B");
		l_A.transform.position = new Vector3(2f, 0f, 0f);
		l_B.transform.position = new Vector3(4f, 2f, 0f);
		CenterGameObject l_Centre = new GameObject("Centre").AddComponent<CenterGameObject>();
		// The null entry is skipped, so (2,0,0) and (4,2,0) average to (3,1,0).
		GameDKit.Set(l_Centre, "m_TargetTransforms", new[] { l_A.transform, null, l_B.transform });

		GameObject l_Effect = new GameObject("Effect");
		l_Effect.SetActive(false);
		ParticleSystem l_Particles = l_Effect.AddComponent<ParticleSystem>();
		l_Particles.loop = false;
		l_Particles.playOnAwake = false;
		l_Particles.duration = 0.5f;
		// The object is kept inactive until the particle system is wired, so the component sees it
		// when it starts.
		l_Effect.AddComponent<DestroyAfterPlayingParticleSystem>().m_ParticleSystem = l_Particles;
		l_Effect.SetActive(true);

		EngineHost.RunFrame();
		Assert.Equal(l_Abductor.transform, l_Sibling.transform.parent);
		Assert.Null(l_Abductor.GetComponent<ChildAbductor>());
		Assert.Equal(new Vector3(3f, 1f, 0f), l_Centre.transform.position);
		Assert.False(l_Effect == null);
		// The effect lasts half a second; up to 120 frames gives it time to finish and its object
		// time to be destroyed.
		Assert.True(EngineHost.RunUntil(() => l_Effect == null, 120));
	}

	[Fact]
	public void AMovieSkippedByAKeyReportsItsEndOnce()
	{
		EngineHost.Reset();
		GameObject l_Movie = new GameObject("Movie");
		l_Movie.AddComponent<MMT.MobileMovieTexture>();
		MovieClipPlayer l_Player = l_Movie.AddComponent<MovieClipPlayer>();
		int l_Finished = 0;
		l_Player.OnMovieFinished += () => l_Finished++;

		InputDevice.SetKey(KeyCode.Space, true);
		EngineHost.RunFrame();
		// Releasing the key right after one frame keeps it from carrying into later checks.
		InputDevice.Clear();

		Assert.False(l_Movie.activeSelf);
		Assert.Equal(1, l_Finished);
	}
}
