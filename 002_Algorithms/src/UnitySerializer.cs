using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The save-game stream: values are written one after another (little-endian, through BConverter)
/// and read back with the Deserialize call of each type in the same order.
/// </summary>
public class UnitySerializer
{
	private readonly List<byte> m_Buffer;
	private readonly byte[] m_Data;
	private int m_ReadIndex = 0;

	/// <summary>
	/// An empty stream to write to.
	/// </summary>
	public UnitySerializer()
	{
		m_Buffer = new List<byte>();
	}

	/// <summary>
	/// A stream that reads a_Data from its start.
	/// </summary>
	public UnitySerializer(byte[] a_Data)
	{
		m_Data = a_Data ?? new byte[0];
	}

	/// <summary>
	/// The bytes written so far, or the bytes being read.
	/// </summary>
	public byte[] ByteArray
	{
		get { return m_Buffer != null ? m_Buffer.ToArray() : m_Data; }
	}

	/// <summary>
	/// Writes an int (4 bytes).
	/// </summary>
	public void Serialize(int a_Value)
	{
		m_Buffer.AddRange(BConverter.GetBytes(a_Value));
	}

	/// <summary>
	/// Writes a float (4 bytes).
	/// </summary>
	public void Serialize(float a_Value)
	{
		m_Buffer.AddRange(BConverter.GetBytes(BitConverter.SingleToInt32Bits(a_Value)));
	}

	/// <summary>
	/// Writes a bool (1 byte).
	/// </summary>
	public void Serialize(bool a_Value)
	{
		m_Buffer.AddRange(BConverter.GetBytes(a_Value));
	}

	/// <summary>
	/// Writes a string: its UTF-8 length (-1 for null), then its UTF-8 bytes.
	/// </summary>
	public void Serialize(string a_Value)
	{
		if (a_Value == null)
		{
			Serialize(-1);
			return;
		}
		byte[] _Bytes = Encoding.UTF8.GetBytes(a_Value);
		Serialize(_Bytes.Length);
		m_Buffer.AddRange(_Bytes);
	}

	/// <summary>
	/// Writes a byte array: its length (-1 for null), then its bytes.
	/// </summary>
	public void Serialize(byte[] a_Value)
	{
		if (a_Value == null)
		{
			Serialize(-1);
			return;
		}
		Serialize(a_Value.Length);
		m_Buffer.AddRange(a_Value);
	}

	/// <summary>
	/// Reads an int.
	/// </summary>
	public int DeserializeInt()
	{
		int _Value = BinaryPrimitives.ReadInt32LittleEndian(Take(4));
		return _Value;
	}

	/// <summary>
	/// Reads a float.
	/// </summary>
	public float DeserializeFloat()
	{
		return BitConverter.Int32BitsToSingle(DeserializeInt());
	}

	/// <summary>
	/// Reads a bool.
	/// </summary>
	public bool DeserializeBool()
	{
		return Take(1)[0] != 0;
	}

	/// <summary>
	/// Reads a string.
	/// </summary>
	public string DeserializeString()
	{
		int _Length = DeserializeInt();
		return _Length < 0 ? null : Encoding.UTF8.GetString(Take(_Length));
	}

	/// <summary>
	/// Reads a byte array.
	/// </summary>
	public byte[] DeserializeByteArray()
	{
		int _Length = DeserializeInt();
		return _Length < 0 ? null : Take(_Length).ToArray();
	}

	private ReadOnlySpan<byte> Take(int a_Count)
	{
		if (m_Data == null || m_ReadIndex + a_Count > m_Data.Length)
		{
			throw new InvalidOperationException("UnitySerializer: read past the end of the stream.");
		}
		ReadOnlySpan<byte> _Span = new ReadOnlySpan<byte>(m_Data, m_ReadIndex, a_Count);
		m_ReadIndex += a_Count;
		return _Span;
	}
}
