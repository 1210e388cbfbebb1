// Stand-in for the JsonFx library's JsonFx.Json.JsonReader: parsing is handed to System.Text.Json, results shaped as JsonFx gives them.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace JsonFx.Json
{
	/// <summary>Reads JSON text into objects.</summary>
	public class JsonReader
	{
		private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			AllowTrailingCommas = true,
			ReadCommentHandling = JsonCommentHandling.Skip
		};

		private static readonly JsonDocumentOptions s_DocumentOptions = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip
		};

		/// <summary>
		/// Reads a JSON text as T (null or empty text gives default). For object or Dictionary&lt;string, object&gt;,
		/// objects become Dictionary&lt;string, object&gt;, arrays become arrays of their items' common type (else object[]),
		/// whole numbers int (or long), other numbers double. Other types map their public fields and properties.
		/// </summary>
		public static T Deserialize<T>(string a_Json)
		{
			if (string.IsNullOrEmpty(a_Json))
			{
				return default(T);
			}
			if (typeof(T) == typeof(object) || typeof(T) == typeof(Dictionary<string, object>))
			{
				using (JsonDocument l_Document = JsonDocument.Parse(a_Json, s_DocumentOptions))
				{
					return (T)ToPlain(l_Document.RootElement);
				}
			}
			return JsonSerializer.Deserialize<T>(a_Json, s_Options);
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
					List<object> l_Items = new List<object>();
					Type l_ItemType = null;
					bool l_HasNull = false;
					foreach (JsonElement l_Child in a_Element.EnumerateArray())
					{
						object l_Item = ToPlain(l_Child);
						l_Items.Add(l_Item);
						if (l_Item == null)
						{
							l_HasNull = true;
						}
						else if (l_ItemType == null)
						{
							l_ItemType = l_Item.GetType();
						}
						else if (l_ItemType != l_Item.GetType())
						{
							l_ItemType = typeof(object);
						}
					}
					if (l_ItemType == null || (l_HasNull && l_ItemType.IsValueType))
					{
						l_ItemType = typeof(object);
					}
					Array l_Array = Array.CreateInstance(l_ItemType, l_Items.Count);
					for (int i = 0; i < l_Items.Count; ++i)
					{
						l_Array.SetValue(l_Items[i], i);
					}
					return l_Array;
				case JsonValueKind.String:
					return a_Element.GetString();
				case JsonValueKind.Number:
					int l_Int;
					long l_Long;
					if (a_Element.TryGetInt32(out l_Int))
					{
						return l_Int;
					}
					if (a_Element.TryGetInt64(out l_Long))
					{
						return l_Long;
					}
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
}
