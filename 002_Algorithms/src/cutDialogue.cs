/*
 * Stores one dialogue string on an object, editable in the inspector.
 */
using UnityEngine;

public class cutDialogue : MonoBehaviour
{
	public string dialogueData;
}
