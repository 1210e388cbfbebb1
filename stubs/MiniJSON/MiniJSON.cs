// Stand-in for the MiniJSON script: parsing is handed to System.Text.Json, results shaped as MiniJSON gives them.
using System.Collections.Generic;
using System.Text.Json;

/// <summary>Reads JSON text into plain objects.</summary>
public static class MiniJSON
{
	/// <summary>
	/// The value of a_Json: objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, numbers as double,
	/// then string, bool or null. Null when the text is not JSON.
	/// </summary>
	public static object jsonDecode(string a_Json)
	{
		try
		{
			using (JsonDocument l_Document = JsonDocument.Parse(a_Json ?? string.Empty))
			{
				return ToPlain(l_Document.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static object ToPlain(JsonElement a_Element)
	{
		switch (a_Element.ValueKind)
		{
			case JsonValueKind.Object:
				Dictionary<string, object> l_Dict = new Dictionary<string, object>();
				foreach (JsonProperty l_Property in a_Element.EnumerateObject())
				{
					l_Dict[l_Property.Name] = ToPlain(l_Property.Value);
				}
				return l_Dict;
			case JsonValueKind.Array:
				List<object> l_List = new List<object>();
				foreach (JsonElement l_Item in a_Element.EnumerateArray())
				{
					l_List.Add(ToPlain(l_Item));
				}
				return l_List;
			case JsonValueKind.String:
				return a_Element.GetString();
			case JsonValueKind.Number:
				return a_Element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
