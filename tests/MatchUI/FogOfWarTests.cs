using UnityEngine;
using Xunit;
using static MatchUIKit;

/// <summary>Fog of war (FogOfWarManager): towers uncover the fog texture under them, found by a ray on the fog plane's mesh.</summary>
public class FogOfWarTests
{
	/// <summary>A 100 x 100 fog plane at height 0 whose mesh maps the world square -50..50 onto uv 0..1.</summary>
	static GameObject NewPlane(string a_Name)
	{
		GameObject l_Plane = new GameObject(a_Name);
		Mesh l_Mesh = new Mesh();
		l_Mesh.vertices = new[] { new Vector3(-50f, 0f, -50f), new Vector3(-50f, 0f, 50f), new Vector3(50f, 0f, 50f), new Vector3(50f, 0f, -50f) };
		l_Mesh.uv = new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
		l_Mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		l_Mesh.RecalculateBounds();
		l_Plane.AddComponent<MeshCollider>().sharedMesh = l_Mesh;
		return l_Plane;
	}

	[Fact]
	public void StartingTowersClearTheFogAroundThemAndASaveRestoresIt()
	{
		EngineHost.Reset();
		GameObject l_Blue = new GameObject("BlueKeep");
		l_Blue.transform.position = new Vector3(10f, -1f, 10f);
		GameObject l_Root = new GameObject("Fog");
		l_Root.SetActive(false);
		FogOfWarManager l_Fog = l_Root.AddComponent<FogOfWarManager>();
		l_Fog.m_FowLUT = new Texture2D(100, 100);
		l_Fog.m_FowLUTR = new Texture2D(100, 100);
		l_Fog.m_FowPlane = NewPlane("FogPlane");
		l_Fog.m_FowPlaneR = NewPlane("FogPlaneReversed");
		l_Fog.m_FowPlaneR.SetActive(false);
		l_Fog.m_StartingBlueTowers = new[] { l_Blue };
		l_Fog.m_StartingRedTowers = new GameObject[0];
		l_Root.SetActive(true);
		Assert.True(l_Fog.PointIsInFog(l_Blue.transform.position));
		EngineHost.RunFrame();

		Assert.False(l_Fog.PointIsInFog(l_Blue.transform.position));
		Assert.False(l_Fog.PointIsInFog(new Vector3(-30f, -1f, 10f)));
		Assert.True(l_Fog.PointIsInFog(new Vector3(-45f, -1f, -45f)));
		Assert.Equal(0.4f, l_Fog.m_FowLUT.GetPixel(5, 5).a, 3);
		Assert.Equal(0.4f, l_Fog.m_FowLUTR.GetPixel(60, 60).a, 3);

		UnitySerializer l_Save = new UnitySerializer();
		l_Fog.Serialize(l_Save);
		l_Fog.Uncover(5, 5, 4, false, false, true);
		Assert.False(l_Fog.PointIsInFog(new Vector3(-45f, -1f, -45f)));
		l_Fog.Deserialize(new UnitySerializer(l_Save.ByteArray), 1);
		Assert.True(l_Fog.PointIsInFog(new Vector3(-45f, -1f, -45f)));
		Assert.False(l_Fog.PointIsInFog(l_Blue.transform.position));
		Assert.Equal(new Color(0f, 0f, 0f, 0.4f), l_Fog.m_FowLUT.GetPixel(5, 5));
	}
}
