// MP_1's resource fields, as its scene holds them: a gold and a gem field near each keep, shown when the match starts;
// the trebuchets that builder shots raise mine a field they stand on (MatchTowers).
using UnityEngine;

/// <summary>
/// Builds the map's resource fields (Mission.m_Resources, each a ResourceFieldSpawner on the glyph layer that towers
/// look for).
/// </summary>
public static class MatchResources
{
	/// <summary>The layer that towers cast down on for fields and glyphs.</summary>
	public const int FIELD_LAYER = 21;

	/// <summary>Where the gold field (0) and the gem field (1) of each team lie, by team.</summary>
	public static readonly Vector3[][] FIELDS =
	{
		new[] { new Vector3(-24f, 0f, 20f), new Vector3(-24f, 0f, -20f) },
		new[] { new Vector3(24f, 0f, 20f), new Vector3(24f, 0f, -20f) },
	};

	/// <summary>The mission's fields under a ResourceManager, hidden until the match starts.</summary>
	public static void Build(Mission a_Mission)
	{
		GameObject l_Root = new GameObject("Resources");
		l_Root.SetActive(false);
		l_Root.AddComponent<ResourceManager>();
		GameObject l_Prop = Scenes.Prefab("FieldProp", () => EngineHost.CreatePrefab("FieldProp"));
		Resource[] l_Fields = new Resource[4];
		for (int i = 0; i < l_Fields.Length; i++)
		{
			bool l_Gems = i % 2 == 1;
			GameObject l_Field = Scenes.Child(l_Root, l_Gems ? "GemField" : "GoldField");
			l_Field.layer = FIELD_LAYER;
			l_Field.transform.position = FIELDS[i / 2][i % 2];
			l_Field.transform.localScale = Vector3.one * 8f;
			l_Field.AddComponent<BoxCollider>();
			l_Field.AddComponent<MeshRenderer>();
			ResourceFieldSpawner l_Spawner = l_Field.AddComponent<ResourceFieldSpawner>();
			l_Spawner.m_isGemField = l_Gems;
			l_Spawner.m_GoldFieldElements = l_Spawner.m_GemFieldElements = new[] { l_Prop };
			l_Spawner.m_Density = 2f;
			l_Fields[i] = l_Field.AddComponent<Resource>();
			l_Fields[i].m_Type = l_Gems ? Resource.ResourceType.Crystal : Resource.ResourceType.Gold;
		}
		l_Root.SetActive(true);
		a_Mission.m_Resources = l_Fields;
	}
}
