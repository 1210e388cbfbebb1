using UnityEngine;
using Xunit;

/// <summary>Fog of war on the start's map: a saved fog texture is restored by a load.</summary>
public class FogOfWarTests
{
	[Fact]
	public void ASaveRestoresTheFogThatWasClearedSince()
	{
		MatchScene.Start(true);
		FogOfWarManager l_Fog = FogOfWarManager.GetInstance();
		Vector3 l_Corner = new Vector3(-80f, 1f, -80f);
		UnitySerializer l_Save = new UnitySerializer();
		l_Fog.Serialize(l_Save);

		l_Fog.Uncover(22, 22, 4, false, false, true);
		bool l_Cleared = !l_Fog.PointIsInFog(l_Corner);
		l_Fog.Deserialize(new UnitySerializer(l_Save.ByteArray), 1);

		Assert.True(l_Cleared);
		Assert.True(l_Fog.PointIsInFog(l_Corner));
		Assert.False(l_Fog.PointIsInFog(MatchScene.SPAWNS[0]));
	}
}
