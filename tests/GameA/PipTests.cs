using UnityEngine;
using Xunit;

/// <summary>Off-screen pips: a pip hides while its target is in view, clings to the screen edge the target lies beyond, and goes with its target.</summary>
public class PipTests
{
	[Fact]
	public void PipFollowsItsTargetToTheScreenEdgeAndGoesWithIt()
	{
		EngineHost.Reset();
		GameObject l_Prefab = EngineHost.CreatePrefab("AlertPip");
		GameObject l_Glow = new GameObject("Glow");
		l_Glow.transform.parent = l_Prefab.transform;
		ParticleSystem l_Particle = l_Glow.AddComponent<ParticleSystem>();
		BasePip l_PipPrefab = l_Prefab.AddComponent<BasePip>();
		l_PipPrefab.m_HideWhenTargetVisible = true;
		GameAScene.Set(l_PipPrefab, "m_Type", PipType.ALERT);
		GameAScene.Set(l_PipPrefab, "m_Self", l_Prefab.AddComponent<UIWidget>());
		GameAScene.Set(l_PipPrefab, "m_CurrentParticle", l_Particle);

		GameObject l_ScreenGo = new GameObject("Screen");
		l_ScreenGo.AddComponent<UIWidget>();
		PipManager l_Pips = l_ScreenGo.AddComponent<PipManager>();
		l_Pips.m_AttachedCamera = new GameObject("Camera").AddComponent<Camera>();
		GameAScene.Set(l_Pips, "m_PipPrefabs", new[] { l_PipPrefab });
		GameAScene.MakeScreen().m_PipManager = l_Pips;
		GameObject l_Target = new GameObject("Target");
		l_Target.transform.position = new Vector3(0f, 0f, 10f);

		l_Pips.GenerateNewPip(l_Target.transform, PipType.ALERT, 0, 1);
		BasePip l_Pip = l_ScreenGo.GetComponentInChildren<BasePip>();
		EngineHost.RunFrame();
		Assert.False(l_Pip.Enabled);
		Assert.False(l_Pip.GetComponentInChildren<ParticleSystem>(true).gameObject.activeSelf);

		l_Target.transform.position = new Vector3(-100f, 0f, 10f);
		EngineHost.RunFrame();
		Assert.True(l_Pip.Enabled);
		Assert.Equal(0f, l_Pip.Widget.leftAnchor.relative);
		Assert.Equal(0.05f, l_Pip.Widget.rightAnchor.relative, 4);
		Assert.Equal(0.475f, l_Pip.Widget.bottomAnchor.relative, 3);

		Object.Destroy(l_Target);
		EngineHost.RunFrames(2);
		Assert.True(l_Pip == null);
		Assert.Equal(0, l_Pips.GetPipValue());
	}
}
