using UnityEngine;

/// <summary>
/// Component with empty Start and Update and no fields.
/// </summary>
public class DialogBox : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
