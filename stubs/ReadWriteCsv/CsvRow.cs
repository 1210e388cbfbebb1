// Stand-in for the ReadWriteCsv library's CsvRow: the fields of one CSV record.
using System.Collections.Generic;

namespace ReadWriteCsv
{
	/// <summary>The fields of one record, in order.</summary>
	public class CsvRow : List<string>
	{
	}
}
