// Stand-in for the SimpleJSON library's JSONNode: a tree of JSON values; text is read and written through System.Text.Json.
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>One value of a JSON tree: an object (JSONClass), an array (JSONArray) or a text value (JSONData).</summary>
	public abstract class JSONNode
	{
		private static readonly JsonWriterOptions s_WriterOptions = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary>The member named a_Key of an object, or null where there is none.</summary>
		public virtual JSONNode this[string a_Key]
		{
			get { return null; }
		}

		/// <summary>The text of a value; empty for objects and arrays.</summary>
		public virtual string Value
		{
			get { return string.Empty; }
		}

		/// <summary>Adds a member (to an object) or an item (to an array).</summary>
		public virtual void Add(string a_Key, JSONNode a_Item)
		{
		}

		/// <summary>Adds an item with no name.</summary>
		public virtual void Add(JSONNode a_Item)
		{
			Add(string.Empty, a_Item);
		}

		/// <summary>The node as compact JSON text.</summary>
		public override string ToString()
		{
			using (MemoryStream l_Stream = new MemoryStream())
			{
				using (Utf8JsonWriter l_Writer = new Utf8JsonWriter(l_Stream, s_WriterOptions))
				{
					WriteTo(l_Writer);
				}
				return Encoding.UTF8.GetString(l_Stream.ToArray());
			}
		}

		/// <summary>Writes the node as JSON.</summary>
		internal abstract void WriteTo(Utf8JsonWriter a_Writer);

		/// <summary>A text value node.</summary>
		public static implicit operator JSONNode(string a_Value)
		{
			return new JSONData(a_Value);
		}

		/// <summary>The node's Value, or null for no node.</summary>
		public static implicit operator string(JSONNode a_Node)
		{
			return (object)a_Node == null ? null : a_Node.Value;
		}
	}
}
