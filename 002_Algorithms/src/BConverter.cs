/*
 * Wraps BitConverter so that every overload returns bytes in little-endian order, whatever the
 * platform.
 */
using System;
using System.Text;

public class BConverter
{
		public static byte[] GetBytes(bool v)
		{
			return BConverter.CheckEndianness(BitConverter.GetBytes(v));
		}

		public static byte[] GetBytes(byte v)
		{
			// The byte is widened to short, so the result has two bytes; for example, 5 gives {5,
			// 0}.
			return BConverter.CheckEndianness(BitConverter.GetBytes((short)v));
		}

		public static byte[] GetBytes(short v)
		{
			return BConverter.CheckEndianness(BitConverter.GetBytes(v));
		}

		public static byte[] GetBytes(ushort v)
		{
			return BConverter.CheckEndianness(BitConverter.GetBytes(v));
		}

		public static byte[] GetBytes(int v)
		{
			return BConverter.CheckEndianness(BitConverter.GetBytes(v));
		}

		public static byte[] GetBytes(uint v)
		{
			return BConverter.CheckEndianness(BitConverter.GetBytes(v));
		}

		protected static byte[] CheckEndianness(byte[] v)
		{
			// On big-endian hosts, the array BitConverter just returned is reversed in place
			// before it is returned.
			if (!BitConverter.IsLittleEndian)
			{
				Array.Reverse(v);
				return v;
			}
			return v;
		}
}
