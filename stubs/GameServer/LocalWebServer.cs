// Stand-in for the game's web host (GAME_SERVER_HOST over HTTP): the NetworkVersion file, and the asset-bundle manifest and bundles, from a folder.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Answers the HTTP GETs the game makes to its host, on this machine, with the files of a folder: game/ for the network
/// version file (NetworkManager's NETWORK_VERSION_JSON_URL), files/ for the asset bundles (as jalvibexAssetBundleManager forms the URLs).
/// </summary>
public class LocalWebServer : IDisposable
{
	/// <summary>File of a bundle folder that holds its manifest, which a URL naming the folder answers: the name the build gives it (Start/AssetBundles.targets).</summary>
	public const string MANIFEST_FILENAME = "XboxOne";

	private TcpListener m_Listener;
	private string m_Folder;

	/// <summary>Starts listening on the port of this machine, serving the files under a_Folder.</summary>
	public LocalWebServer(int a_Port, string a_Folder)
	{
		m_Folder = a_Folder;
		m_Listener = new TcpListener(IPAddress.Loopback, a_Port);
		m_Listener.Start();
		Thread l_Accept = new Thread(() =>
		{
			try
			{
				while (true)
				{
					TcpClient l_Client = m_Listener.AcceptTcpClient();
					ThreadPool.QueueUserWorkItem(a_State => Answer(l_Client));
				}
			}
			catch (Exception)
			{
			}
		});
		l_Accept.IsBackground = true;
		l_Accept.Start();
	}

	/// <summary>Reads one request and answers it (200 with the content, or 404), then closes the link.</summary>
	private void Answer(TcpClient a_Client)
	{
		try
		{
			using (a_Client)
			{
				NetworkStream l_Stream = a_Client.GetStream();
				StreamReader l_Reader = new StreamReader(l_Stream, Encoding.ASCII);
				string[] l_Request = (l_Reader.ReadLine() ?? string.Empty).Split(' ');
				while (!string.IsNullOrEmpty(l_Reader.ReadLine()))
				{
				}
				byte[] l_Body = l_Request.Length > 1 ? Find(Uri.UnescapeDataString(l_Request[1])) : null;
				string l_Head = (l_Body != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + (l_Body ?? new byte[0]).Length + "\r\nConnection: close\r\n\r\n";
				l_Stream.Write(Encoding.ASCII.GetBytes(l_Head));
				l_Stream.Write(l_Body ?? new byte[0]);
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>The content for a path: a folder's manifest, a file of the folder, or null.</summary>
	private byte[] Find(string a_Path)
	{
		string l_File = Path.Combine(m_Folder, a_Path.TrimStart('/'));
		if (a_Path.EndsWith("/"))
		{
			l_File = Path.Combine(l_File, MANIFEST_FILENAME);
		}
		return File.Exists(l_File) ? File.ReadAllBytes(l_File) : null;
	}

	/// <summary>Stops listening.</summary>
	public void Dispose()
	{
		m_Listener.Stop();
	}
}
