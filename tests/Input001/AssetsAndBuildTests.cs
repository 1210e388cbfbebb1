using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Asset bundle requests against this build's catalogue, Resources-style loads, build strings and the audio level.</summary>
public class AssetsAndBuildTests
{
	[Fact]
	public void BundleRequestsAnswerFromTheCatalogue()
	{
		EngineHost.Reset();
		jalvibexAssetBundleManager l_Manager = MonoBehaviourSingletonPersistent<jalvibexAssetBundleManager>.Instance;
		List<bool> l_Results = new List<bool>();

		Assert.True(l_Manager.LoadAllAssetBundles(l_Results.Add));
		Assert.True(l_Manager.LoadAssetBundlesForScene("scMainMenu", l_Results.Add));
		Assert.True(l_Manager.LoadAssetBundle("missing", l_Results.Add));
		float l_Progress = 0f;
		float l_Total = 0f;
		l_Manager.AssetBundleLoadingProgressForCurrentLoadingScene(ref l_Progress, ref l_Total);

		Assert.Equal(new[] { true, true, false }, l_Results);
		Assert.True(l_Manager.AreAllAssetBundlesLoadedForScene("scMainMenu"));
		Assert.Equal(0f, l_Total);
	}

	[Fact]
	public void ResourcesPathLoadsTheShippedDataFile()
	{
		string l_Folder = Path.Combine(Application.dataPath, "Resources", "T001");
		Directory.CreateDirectory(l_Folder);
		File.WriteAllText(Path.Combine(l_Folder, "Sample.txt"), "hello");
		try
		{
			Assert.Equal("hello", jalvibexResources.Load<TextAsset>("T001/Sample").text);
			Assert.IsType<TextAsset>(jalvibexResources.Load("T001/Sample", typeof(TextAsset)));
			Assert.Null(jalvibexResources.Load("T001/Missing"));
			Assert.Null(jalvibexResources.Load(""));
		}
		finally
		{
			Directory.Delete(l_Folder, true);
		}
	}

	[Fact]
	public void BuildStringsCarryVersionAndPlatform()
	{
		Assert.Equal("files/v1.2.4270/1.2.4270.0/Android/10242700", jalvibexBuildHelper.ReplaceStringWithVersionAndPlatform("files/$v/$fv/$p/$abvc"));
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
		Assert.Equal(384f, AudioMeasure.GetDBValue(new[] { 0.5f, -0.25f }));
	}
}
