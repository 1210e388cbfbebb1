// Stand-in for the SimpleJSON library's JSON entry point: parsing is handed to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>Reads JSON text into a JSONNode tree.</summary>
	public static class JSON
	{
		/// <summary>
		/// The tree of a_Json: objects become JSONClass, arrays JSONArray, every other value a JSONData holding its text
		/// (a string's content, or a number's, true's, false's or null's literal). Null when the text is not JSON.
		/// </summary>
		public static JSONNode Parse(string a_Json)
		{
			try
			{
				using (JsonDocument l_Document = JsonDocument.Parse(a_Json ?? string.Empty))
				{
					return ToNode(l_Document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static JSONNode ToNode(JsonElement a_Element)
		{
			switch (a_Element.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass l_Object = new JSONClass();
					foreach (JsonProperty l_Property in a_Element.EnumerateObject())
					{
						l_Object.Add(l_Property.Name, ToNode(l_Property.Value));
					}
					return l_Object;
				case JsonValueKind.Array:
					JSONArray l_Array = new JSONArray();
					foreach (JsonElement l_Item in a_Element.EnumerateArray())
					{
						l_Array.Add(ToNode(l_Item));
					}
					return l_Array;
				case JsonValueKind.String:
					return new JSONData(a_Element.GetString());
				default:
					return new JSONData(a_Element.GetRawText());
			}
		}
	}
}
