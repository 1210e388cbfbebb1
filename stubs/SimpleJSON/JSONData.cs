// Stand-in for the SimpleJSON library's JSONData: a value kept as text (numbers and booleans too), written as a JSON string.
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>A text value.</summary>
	public class JSONData : JSONNode
	{
		private readonly string m_Value;

		/// <summary>A value holding a_Value.</summary>
		public JSONData(string a_Value)
		{
			m_Value = a_Value ?? string.Empty;
		}

		/// <summary>The text.</summary>
		public override string Value
		{
			get { return m_Value; }
		}

		internal override void WriteTo(Utf8JsonWriter a_Writer)
		{
			a_Writer.WriteStringValue(m_Value);
		}
	}
}
