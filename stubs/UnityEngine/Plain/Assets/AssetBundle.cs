// Stand-in for Unity's UnityEngine.AssetBundle (engine host), over a plain format of its own: a bundle is a zip archive
// whose entries are its assets, named by file name without extension (the build's AssetBundles.targets writes them).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>A bundle of assets: data files read as TextAssets, and the manifest asset of a build's manifest bundle.</summary>
	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
		readonly Dictionary<string, byte[]> m_Assets = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The bundle in the bytes, or null when they are not a bundle.</summary>
		internal static AssetBundle Read(byte[] a_Bytes)
		{
			try
			{
				AssetBundle l_Bundle = new AssetBundle();
				using (ZipArchive l_Zip = new ZipArchive(new MemoryStream(a_Bytes), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry l_Entry in l_Zip.Entries)
					{
						using (Stream l_In = l_Entry.Open())
						using (MemoryStream l_Out = new MemoryStream())
						{
							l_In.CopyTo(l_Out);
							l_Bundle.m_Assets[Path.GetFileNameWithoutExtension(l_Entry.Name)] = l_Out.ToArray();
						}
					}
				}
				s_Loaded.Add(l_Bundle);
				return l_Bundle;
			}
			catch (InvalidDataException)
			{
				return null;
			}
		}

		/// <summary>The player's end: the loaded bundles are gone (EngineHost.Reset).</summary>
		internal static void UnloadAll()
		{
			foreach (AssetBundle l_Bundle in s_Loaded) l_Bundle.m_Destroyed = true;
			s_Loaded.Clear();
		}

		/// <summary>Loads a bundle file; null when there is no such file or it is not a bundle.</summary>
		public static AssetBundle LoadFromFile(string a_Path) { return File.Exists(a_Path) ? Read(File.ReadAllBytes(a_Path)) : null; }
		/// <summary>Loads a bundle file; the request is finished when made.</summary>
		public static AssetBundleCreateRequest LoadFromFileAsync(string a_Path) { return new AssetBundleCreateRequest(LoadFromFile(a_Path)); }

		/// <summary>Names of the assets inside.</summary>
		public string[] GetAllAssetNames() { return new List<string>(m_Assets.Keys).ToArray(); }
		/// <summary>Whether an asset is inside.</summary>
		public bool Contains(string a_Name) { return a_Name != null && m_Assets.ContainsKey(a_Name); }
		/// <summary>An asset by name, or null.</summary>
		public Object LoadAsset(string a_Name) { return LoadAsset(a_Name, typeof(Object)); }
		/// <summary>An asset by name as the type (TextAsset, or AssetBundleManifest for a manifest), or null.</summary>
		public Object LoadAsset(string a_Name, Type a_Type)
		{
			if (!Contains(a_Name)) return null;
			if (a_Type == typeof(AssetBundleManifest)) return new AssetBundleManifest(m_Assets[a_Name]);
			return a_Type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(m_Assets[a_Name], a_Name) : null;
		}
		/// <summary>An asset by name as the type, or null.</summary>
		public T LoadAsset<T>(string a_Name) where T : Object { return LoadAsset(a_Name, typeof(T)) as T; }
	}
}
