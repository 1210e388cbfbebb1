// Stand-in for Unity's UnityEngine.Material (engine host): keeps its shader and property values in dictionaries.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A material: a shader and its property values (kept, never drawn).</summary>
	public class Material : Object
	{
		private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

		/// <summary>A material using a shader.</summary>
		public Material(Shader a_Shader) { shader = a_Shader; }

		/// <summary>A copy of another material.</summary>
		public Material(Material a_Source)
		{
			name = a_Source.name;
			shader = a_Source.shader;
			foreach (KeyValuePair<string, Color> kv in a_Source.m_Colors) m_Colors[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, float> kv in a_Source.m_Floats) m_Floats[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Texture> kv in a_Source.m_Textures) m_Textures[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Vector2> kv in a_Source.m_Offsets) m_Offsets[kv.Key] = kv.Value;
		}

		/// <summary>The shader.</summary>
		public Shader shader { get; set; }

		/// <summary>The "_Color" property.</summary>
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		/// <summary>The "_MainTex" property.</summary>
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		/// <summary>The "_MainTex" offset.</summary>
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		/// <summary>The stand-in's shaders are taken to have every property.</summary>
		public bool HasProperty(string a_Name) { return true; }

		/// <summary>Sets a colour.</summary>
		public void SetColor(string a_Name, Color a_Value) { m_Colors[a_Name] = a_Value; }
		/// <summary>A colour, or white when never set.</summary>
		public Color GetColor(string a_Name) { return m_Colors.TryGetValue(a_Name, out Color c) ? c : Color.white; }
		/// <summary>Sets a number.</summary>
		public void SetFloat(string a_Name, float a_Value) { m_Floats[a_Name] = a_Value; }
		/// <summary>A number, or 0 when never set.</summary>
		public float GetFloat(string a_Name) { return m_Floats.TryGetValue(a_Name, out float f) ? f : 0f; }
		/// <summary>Sets a texture.</summary>
		public void SetTexture(string a_Name, Texture a_Value) { m_Textures[a_Name] = a_Value; }
		private Texture GetTexture(string a_Name) { return m_Textures.TryGetValue(a_Name, out Texture t) ? t : null; }
		private void SetTextureOffset(string a_Name, Vector2 a_Value) { m_Offsets[a_Name] = a_Value; }
		private Vector2 GetTextureOffset(string a_Name) { return m_Offsets.TryGetValue(a_Name, out Vector2 v) ? v : Vector2.zero; }
	}
}
