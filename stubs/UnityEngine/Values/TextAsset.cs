// Stand-in for Unity's UnityEngine.TextAsset (engine host): the content of a data file.
using System.Text;

namespace UnityEngine
{
	/// <summary>A text or binary data file, as Unity's TextAsset.</summary>
	public class TextAsset : Object
	{
		byte[] m_Bytes;

		/// <summary>An empty asset.</summary>
		public TextAsset() : this("") { }
		/// <summary>An asset holding a text.</summary>
		public TextAsset(string a_text) { m_Bytes = Encoding.UTF8.GetBytes(a_text ?? ""); }
		internal TextAsset(byte[] a_bytes, string a_name) { m_Bytes = a_bytes; name = a_name; }

		/// <summary>The content as UTF-8 text (a leading byte-order mark dropped).</summary>
		public string text
		{
			get
			{
				int l_skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, l_skip, m_Bytes.Length - l_skip);
			}
		}
		/// <summary>The raw content (a copy).</summary>
		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
		/// <summary>The text, as Unity.</summary>
		public override string ToString() { return text; }
	}
}
