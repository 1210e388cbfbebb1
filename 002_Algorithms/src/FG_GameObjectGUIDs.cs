/*
 * Keeps hidden arrays of strings and objects, and sets the shared static _dirty flag on
 * construction, awake, disable and destroy.
 */
using UnityEngine;

public class FG_GameObjectGUIDs : MonoBehaviour {

	[HideInInspector] public string[] guids = new string[0];
	[HideInInspector] public Object[] objects = new Object[0];

    [System.NonSerialized]
    public static bool _dirty = true;

	FG_GameObjectGUIDs() {
		_dirty = true;
	}

	void Awake() {
		_dirty = true;
	}
	
	void OnDisable() {
		_dirty = true;
	}

	void OnDestroy() {
		_dirty = true;
	}
}
