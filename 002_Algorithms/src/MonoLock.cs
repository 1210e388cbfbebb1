/*
 * Holds a lock for as long as any registered owner component still exists. The owner set ignores
 * duplicates, so one RemoveLock releases an owner that was added twice, and Locked prunes
 * destroyed components before counting.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonoLock
{
	public bool Locked { get {
		m_setLockOwners.RemoveWhere((MonoBehaviour component) => { return component == null; });
		return m_setLockOwners.Count != 0; } }

	public void AddLock(MonoBehaviour a_refComponent)
	{
		if (a_refComponent == null)
		{
			return;
		}

		m_setLockOwners.Add(a_refComponent);
	}

	public void RemoveLock(MonoBehaviour a_refComponent)
	{
		if (a_refComponent == null)
		{
			return;
		}

		m_setLockOwners.Remove( a_refComponent );
	}

	public void ForceUnlock()
	{
		m_setLockOwners.Clear();
	}

	private HashSet< MonoBehaviour > m_setLockOwners = new HashSet< MonoBehaviour >();
}
