// Stand-in for the JsonFx library's JsonFx.Json.JsonWriterSettings: the output options the game sets.
namespace JsonFx.Json
{
	/// <summary>Options for a JsonWriter.</summary>
	public class JsonWriterSettings
	{
		/// <summary>Writes one value a line, indented with tabs.</summary>
		public bool PrettyPrint;
	}
}
