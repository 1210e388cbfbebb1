// Stand-in for Unity's UnityEngine.SystemInfo (engine host): facts from this machine.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	/// <summary>Machine facts, as Unity's SystemInfo.</summary>
	public static class SystemInfo
	{
		static string s_id;

		/// <summary>A stable id of this machine (hash of the machine id, else of the host name).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_id == null)
				{
					string l_src = Environment.MachineName;
					try { if (File.Exists("/etc/machine-id")) { l_src = File.ReadAllText("/etc/machine-id").Trim(); } }
					catch (IOException) { }
					byte[] l_h = SHA1.HashData(Encoding.UTF8.GetBytes(l_src));
					s_id = Convert.ToHexString(l_h).ToLowerInvariant();
				}
				return s_id;
			}
		}
	}
}
