using System;
using UnityEngine;

/// <summary>
/// Switches its GameObject off when it wakes while the game is in split-screen mode.
/// GameManager supplies the split-screen test.
/// </summary>
public class DisableGameObject : MonoBehaviour
{
	/// <summary>
	/// Tells whether the game is in split-screen mode; null until a GameManager wakes.
	/// </summary>
	public static Func<bool> m_IsInSplitScreenMode;

	void Awake()
	{
		if (m_IsInSplitScreenMode != null && m_IsInSplitScreenMode())
		{
			gameObject.SetActive(false);
		}
	}
}
