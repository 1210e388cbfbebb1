using UnityEngine;

public class StunClock : MonoBehaviour 
{
    public UISprite m_SpritePrefab;
    public TimerRing m_TimeRing;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
