// MP_1's fog of war, as the map's scene holds it: the fog manager with its look-up textures and the two fog planes
// (the shown one and the other side's), the spawn points as the starting towers that clear the fog around them.
using UnityEngine;

/// <summary>
/// Builds the map's fog of war over the map's square; towers that land clear it, towers in it are hidden.
/// </summary>
public static class MatchFog
{
	/// <summary>Half the side of the square the fog covers (the stored map's extent).</summary>
	const float HALF = 87.5f;

	/// <summary>The fog manager (on when the match rules turn fog on) with its textures and planes 20 m up (which the game's rays pass through); the first team's spawn point clears the shown (blue) plane.</summary>
	public static void Build(Mission a_Mission)
	{
		GameObject l_Fog = new GameObject("FogOfWar");
		l_Fog.SetActive(false);
		FogOfWarManager l_Manager = l_Fog.AddComponent<FogOfWarManager>();
		l_Manager.m_FowLUT = new Texture2D(512, 512);
		l_Manager.m_FowLUTR = new Texture2D(512, 512);
		l_Manager.m_FowPlane = Plane(l_Fog, "Plane");
		l_Manager.m_FowPlaneR = Plane(l_Fog, "PlaneReversed");
		l_Manager.m_FowPlaneR.SetActive(false);
		l_Manager.m_StartingBlueTowers = new GameObject[] { a_Mission.m_TeamRules[0].m_Spawnpoints[0].gameObject };
		l_Manager.m_StartingRedTowers = new GameObject[0];
		l_Fog.SetActive(true);
	}

	/// <summary>A fog plane whose mesh collider maps the map's square onto the texture.</summary>
	static GameObject Plane(GameObject a_Parent, string a_Name)
	{
		GameObject l_Plane = Scenes.Child(a_Parent, a_Name);
		l_Plane.layer = LayerMask.NameToLayer("Ignore Raycast");
		l_Plane.transform.position = new Vector3(0f, 20f, 0f);
		Mesh l_Mesh = new Mesh();
		l_Mesh.vertices = new[] { new Vector3(-HALF, 0f, -HALF), new Vector3(-HALF, 0f, HALF), new Vector3(HALF, 0f, HALF), new Vector3(HALF, 0f, -HALF) };
		l_Mesh.uv = new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
		l_Mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		l_Mesh.RecalculateBounds();
		l_Plane.AddComponent<MeshCollider>().sharedMesh = l_Mesh;
		return l_Plane;
	}
}
