using System.IO;
using System.IO.Compression;

/// <summary>
/// Compresses and decompresses bytes with GZip.
/// </summary>
public static class CompressionHelper
{
	/// <summary>
	/// The bytes compressed with GZip.
	/// </summary>
	public static byte[] Compress(byte[] a_Data)
	{
		using (MemoryStream _Output = new MemoryStream())
		{
			using (GZipStream _Zip = new GZipStream(_Output, CompressionMode.Compress))
			{
				_Zip.Write(a_Data, 0, a_Data.Length);
			}
			return _Output.ToArray();
		}
	}

	/// <summary>
	/// The bytes that Compress gave a_CompressedData.
	/// </summary>
	public static byte[] Decompress(byte[] a_CompressedData)
	{
		using (GZipStream _Zip = new GZipStream(new MemoryStream(a_CompressedData), CompressionMode.Decompress))
		using (MemoryStream _Output = new MemoryStream())
		{
			_Zip.CopyTo(_Output);
			return _Output.ToArray();
		}
	}
}
