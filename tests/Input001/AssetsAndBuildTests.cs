using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Asset bundle requests against this build's catalogue, build strings and the audio level.</summary>
public class AssetsAndBuildTests
{
	[Fact]
	public void ARequestForABundleNotInTheCatalogueFails()
	{
		EngineHost.Reset();
		List<bool> l_Results = new List<bool>();

		// The call returns true even for a bundle missing from the catalogue; the failure arrives
		// only through the callback, which runs exactly once with false.
		Assert.True(MonoBehaviourSingletonPersistent<jalvibexAssetBundleManager>.Instance.LoadAssetBundle("missing", l_Results.Add));

		Assert.Equal(new[] { false }, l_Results);
	}

	[Fact]
	public void BuildStringsCarryVersionAndPlatform()
	{
		Assert.Equal("files/v1.2.4270/1.2.4270.0/Android/10242700", jalvibexBuildHelper.ReplaceStringWithVersionAndPlatform("files/$v/$fv/$p/$abvc"));
		// The flag is static, so it is reset in the finally block; otherwise later tests would see
		// $p left unreplaced.
		jalvibexBuildHelper.SkipPlatformReplaceString = true;
		try
		{
			Assert.Equal("platform/v1.2.4270", jalvibexBuildHelper.ReplaceStringWithVersionAndPlatform("$p/$v"));
		}
		finally
		{
			jalvibexBuildHelper.SkipPlatformReplaceString = false;
		}
		Assert.True(jalvibexBuildHelper.HasSceneInBuild("scMainMenu"));
		Assert.False(jalvibexBuildHelper.HasSceneInBuild("scNowhere"));
		Assert.False(jalvibexBuildHelper.HasDefine(""));
	}

	[Fact]
	public void AudioLevelIsTheScaledMeanMagnitude()
	{
		// The mean magnitude of 0.5 and -0.25 is 0.375; scaled by 1024 that gives 384.
		Assert.Equal(384f, AudioMeasure.GetDBValue(new[] { 0.5f, -0.25f }));
	}
}
