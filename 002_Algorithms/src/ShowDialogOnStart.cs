/*
 * Makes the assigned character talk once, one frame after Start, and does nothing when no
 * character is assigned.
 */
using UnityEngine;
using System.Collections;
public class ShowDialogOnStart : MonoBehaviour {
	public adv_NonPlayerCharacter m_NonPlayerCharacter;

	// Use this for initialization
	private IEnumerator Start () {
		yield return null;
		if(m_NonPlayerCharacter != null)
			m_NonPlayerCharacter.Talk();
	}
}
