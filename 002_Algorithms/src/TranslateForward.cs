using UnityEngine;

public class TranslateForward : MonoBehaviour {

    private Transform m_Transform;


	// Use this for initialization
	void Start () {
        m_Transform = transform;
	}
	
	// Update is called once per frame
	void Update () {
        // Moves forward at 10 world units per second, independent of frame rate.
        m_Transform.Translate(m_Transform.forward * (Time.deltaTime * 10.0f), Space.World);

	}
}
