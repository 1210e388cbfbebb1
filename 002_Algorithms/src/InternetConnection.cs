using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tells whether the device can reach the network, and raises an event when that changes.
/// A watcher on StaticMonoBehaviourEvents checks once a second from the first question on.
/// </summary>
public static class InternetConnection
{
	private const float CHECK_INTERVAL = 1f;

	private static bool m_Watching = false;
	private static bool m_HadInternet = false;

	/// <summary>
	/// Raised when the network becomes reachable again.
	/// </summary>
	public static event Action InternetGainedDelegate;

	/// <summary>
	/// Raised when the network stops being reachable.
	/// </summary>
	public static event Action InternetLostDelegate;

	/// <summary>
	/// True when the network is reachable.
	/// </summary>
	public static bool HasInternet()
	{
		bool _HasInternet = Application.internetReachability != NetworkReachability.NotReachable;
		if (!m_Watching)
		{
			m_Watching = true;
			m_HadInternet = _HasInternet;
			StaticMonoBehaviourEvents.Instance.StartCoroutine(Watch());
		}
		return _HasInternet;
	}

	private static IEnumerator Watch()
	{
		while (true)
		{
			yield return new WaitForSecondsRealtime(CHECK_INTERVAL);
			bool _HasInternet = Application.internetReachability != NetworkReachability.NotReachable;
			if (_HasInternet == m_HadInternet)
			{
				continue;
			}
			m_HadInternet = _HasInternet;
			Action _Event = _HasInternet ? InternetGainedDelegate : InternetLostDelegate;
			if (_Event != null)
			{
				_Event();
			}
		}
	}
}
