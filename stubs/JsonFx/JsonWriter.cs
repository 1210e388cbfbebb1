// Stand-in for the JsonFx library's JsonFx.Json.JsonWriter: writing is handed to System.Text.Json.
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json
{
	/// <summary>Writes objects as JSON text.</summary>
	public class JsonWriter
	{
		private static readonly JsonSerializerOptions s_Compact = MakeOptions(false);
		private static readonly JsonSerializerOptions s_Pretty = MakeOptions(true);

		private readonly StringBuilder m_Output;
		private readonly JsonWriterSettings m_Settings;

		/// <summary>A writer that appends to a_Output.</summary>
		public JsonWriter(StringBuilder a_Output, JsonWriterSettings a_Settings)
		{
			m_Output = a_Output;
			m_Settings = a_Settings ?? new JsonWriterSettings();
		}

		/// <summary>Appends a_Value as JSON: dictionaries as objects, collections as arrays, other classes by their public fields and properties.</summary>
		public void Write(object a_Value)
		{
			JsonSerializerOptions l_Options = m_Settings.PrettyPrint ? s_Pretty : s_Compact;
			m_Output.Append(a_Value == null ? "null" : JsonSerializer.Serialize(a_Value, a_Value.GetType(), l_Options));
		}

		/// <summary>a_Value as compact JSON text.</summary>
		public static string Serialize(object a_Value)
		{
			StringBuilder l_Output = new StringBuilder();
			new JsonWriter(l_Output, null).Write(a_Value);
			return l_Output.ToString();
		}

		private static JsonSerializerOptions MakeOptions(bool a_Pretty)
		{
			JsonSerializerOptions l_Options = new JsonSerializerOptions
			{
				IncludeFields = true,
				Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
				NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
				WriteIndented = a_Pretty
			};
			if (a_Pretty)
			{
				l_Options.IndentCharacter = '\t';
				l_Options.IndentSize = 1;
			}
			return l_Options;
		}
	}
}
