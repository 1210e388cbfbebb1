// Stand-in for the SimpleJSON library's JSONClass: a JSON object whose members keep the order they were added in.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>A JSON object.</summary>
	public class JSONClass : JSONNode
	{
		private readonly List<KeyValuePair<string, JSONNode>> m_Members = new List<KeyValuePair<string, JSONNode>>();

		/// <summary>The member named a_Key, or null.</summary>
		public override JSONNode this[string a_Key]
		{
			get
			{
				int l_Index = IndexOf(a_Key);
				return l_Index < 0 ? null : m_Members[l_Index].Value;
			}
		}

		/// <summary>Sets the member a_Key, replacing one of the same name.</summary>
		public override void Add(string a_Key, JSONNode a_Item)
		{
			KeyValuePair<string, JSONNode> l_Member = new KeyValuePair<string, JSONNode>(a_Key ?? string.Empty, a_Item);
			int l_Index = IndexOf(l_Member.Key);
			if (l_Index < 0)
			{
				m_Members.Add(l_Member);
			}
			else
			{
				m_Members[l_Index] = l_Member;
			}
		}

		private int IndexOf(string a_Key)
		{
			return m_Members.FindIndex(l_Member => l_Member.Key == a_Key);
		}

		internal override void WriteTo(Utf8JsonWriter a_Writer)
		{
			a_Writer.WriteStartObject();
			foreach (KeyValuePair<string, JSONNode> l_Member in m_Members)
			{
				a_Writer.WritePropertyName(l_Member.Key);
				if (l_Member.Value == null)
				{
					a_Writer.WriteNullValue();
				}
				else
				{
					l_Member.Value.WriteTo(a_Writer);
				}
			}
			a_Writer.WriteEndObject();
		}
	}
}
