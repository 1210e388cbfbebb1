// Stand-in for the SimpleJSON library's JSONArray: a JSON array.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>A JSON array.</summary>
	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> m_Items = new List<JSONNode>();

		/// <summary>The item at a_Index, or null.</summary>
		public JSONNode this[int a_Index]
		{
			get { return a_Index < 0 || a_Index >= m_Items.Count ? null : m_Items[a_Index]; }
		}

		/// <summary>The number of items.</summary>
		public int Count
		{
			get { return m_Items.Count; }
		}

		/// <summary>Appends a_Item (an array's items have no names).</summary>
		public override void Add(string a_Key, JSONNode a_Item)
		{
			m_Items.Add(a_Item);
		}

		internal override void WriteTo(Utf8JsonWriter a_Writer)
		{
			a_Writer.WriteStartArray();
			foreach (JSONNode l_Item in m_Items)
			{
				if (l_Item == null)
				{
					a_Writer.WriteNullValue();
				}
				else
				{
					l_Item.WriteTo(a_Writer);
				}
			}
			a_Writer.WriteEndArray();
		}
	}
}
