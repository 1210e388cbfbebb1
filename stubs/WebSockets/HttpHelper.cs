// Stand-in for the WebSockets.Server.Http.HttpHelper of a C# websocket-server library: reads an HTTP header off a stream.
using System.IO;
using System.Text;

namespace WebSockets.Server.Http
{
	/// <summary>HTTP header helpers.</summary>
	public static class HttpHelper
	{
		/// <summary>The HTTP line break.</summary>
		public const string NewLine = "\r\n";

		private const int MAX_HEADER_BYTES = 16 * 1024;

		/// <summary>
		/// Reads a_Stream byte by byte up to and including the blank line ("\r\n\r\n") that ends an HTTP header, so
		/// nothing after the header is consumed, and returns the header as UTF-8 text. Throws when the stream ends
		/// first or the header passes 16 KiB.
		/// </summary>
		public static string ReadHttpHeader(Stream a_Stream)
		{
			MemoryStream l_Header = new MemoryStream();
			int l_Matched = 0;
			while (l_Matched < 4)
			{
				int l_Byte = a_Stream.ReadByte();
				if (l_Byte < 0)
				{
					throw new EndOfStreamException("The stream ended inside an HTTP header.");
				}
				if (l_Header.Length >= MAX_HEADER_BYTES)
				{
					throw new InvalidDataException("The HTTP header is longer than " + MAX_HEADER_BYTES + " bytes.");
				}
				l_Header.WriteByte((byte)l_Byte);
				l_Matched = l_Byte == (l_Matched % 2 == 0 ? '\r' : '\n') ? l_Matched + 1 : (l_Byte == '\r' ? 1 : 0);
			}
			return Encoding.UTF8.GetString(l_Header.GetBuffer(), 0, (int)l_Header.Length);
		}
	}
}
