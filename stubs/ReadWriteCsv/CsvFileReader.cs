// Stand-in for the ReadWriteCsv library's CsvFileReader: reads comma-separated records, with quoted fields.
using System.IO;
using System.Text;

namespace ReadWriteCsv
{
	/// <summary>Reads CSV records from a stream.</summary>
	public class CsvFileReader : StreamReader
	{
		/// <summary>A reader of a_Stream (UTF-8 unless the stream starts with another byte order mark).</summary>
		public CsvFileReader(Stream a_Stream) : base(a_Stream)
		{
		}

		/// <summary>
		/// Reads the next record into a_Row and tells whether it has fields. Fields are split at commas; a field that
		/// starts with a quote runs to the closing quote, may hold commas, doubled quotes ("" for ") and line breaks.
		/// As in the library, an empty line or the end of the input gives false and leaves a_Row as it was, and a
		/// comma ending the line starts no further field.
		/// </summary>
		public bool ReadRow(CsvRow a_Row)
		{
			string l_Line = ReadLine();
			if (string.IsNullOrEmpty(l_Line))
			{
				return false;
			}
			a_Row.Clear();
			StringBuilder l_Value = new StringBuilder();
			int l_Pos = 0;
			while (l_Pos < l_Line.Length)
			{
				l_Value.Clear();
				if (l_Line[l_Pos] == '"')
				{
					l_Pos++;
					while (true)
					{
						if (l_Pos >= l_Line.Length)
						{
							// The quoted field goes on over a line break.
							string l_Next = ReadLine();
							if (l_Next == null)
							{
								break;
							}
							l_Value.Append('\n');
							l_Line = l_Next;
							l_Pos = 0;
							continue;
						}
						char l_Char = l_Line[l_Pos++];
						if (l_Char != '"')
						{
							l_Value.Append(l_Char);
						}
						else if (l_Pos < l_Line.Length && l_Line[l_Pos] == '"')
						{
							l_Value.Append('"');
							l_Pos++;
						}
						else
						{
							break;
						}
					}
				}
				else
				{
					int l_Start = l_Pos;
					while (l_Pos < l_Line.Length && l_Line[l_Pos] != ',')
					{
						l_Pos++;
					}
					l_Value.Append(l_Line, l_Start, l_Pos - l_Start);
				}
				// Skip up to and past the next comma.
				while (l_Pos < l_Line.Length && l_Line[l_Pos] != ',')
				{
					l_Pos++;
				}
				if (l_Pos < l_Line.Length)
				{
					l_Pos++;
				}
				a_Row.Add(l_Value.ToString());
			}
			return a_Row.Count > 0;
		}
	}
}
