// Stand-in for Unity's UnityEngine.Hash128 (engine host): a 128-bit value written as 32 hex digits.
using System;

namespace UnityEngine
{
	/// <summary>A 128-bit hash.</summary>
	public struct Hash128 : IEquatable<Hash128>
	{
		private readonly ulong m_Hi;
		private readonly ulong m_Lo;

		private Hash128(ulong a_Hi, ulong a_Lo) { m_Hi = a_Hi; m_Lo = a_Lo; }


		/// <summary>Reads up to 32 hex digits (missing digits count as 0; bad text gives the zero hash).</summary>
		public static Hash128 Parse(string a_Hash)
		{
			string s = (a_Hash ?? "").Trim();
			if (s.Length > 32)
				s = s.Substring(0, 32);
			s = s.PadRight(32, '0');
			if (!ulong.TryParse(s.Substring(0, 16), System.Globalization.NumberStyles.HexNumber, null, out ulong hi) || !ulong.TryParse(s.Substring(16), System.Globalization.NumberStyles.HexNumber, null, out ulong lo))
				return default;
			return new Hash128(hi, lo);
		}

		/// <summary>32 lower-case hex digits.</summary>
		public override string ToString() { return m_Hi.ToString("x16") + m_Lo.ToString("x16"); }

		/// <inheritdoc/>
		public bool Equals(Hash128 a_Other) { return m_Hi == a_Other.m_Hi && m_Lo == a_Other.m_Lo; }
		/// <inheritdoc/>
		public override bool Equals(object a_Other) { return a_Other is Hash128 h && Equals(h); }
		/// <inheritdoc/>
		public override int GetHashCode() { return (m_Hi ^ m_Lo).GetHashCode(); }

		/// <summary>Same hash.</summary>
		public static bool operator ==(Hash128 a_A, Hash128 a_B) { return a_A.Equals(a_B); }
		/// <summary>Different hash.</summary>
		public static bool operator !=(Hash128 a_A, Hash128 a_B) { return !a_A.Equals(a_B); }
	}
}
