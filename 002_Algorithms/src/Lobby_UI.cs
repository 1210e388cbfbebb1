/*
 * Keeps a static reference to the lobby list UI. Awake registers the instance and Start adds one
 * entry; GetInstance searches the scene on every call and overwrites the cached reference with
 * what it finds, or null.
 */
using UnityEngine;

public class Lobby_UI : MonoBehaviour
{
	private static Lobby_UI m_Instance;

	public UITextList m_LobbyList;

	private void Awake()
	{
		m_Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		m_LobbyList.Add("Myself|Human");
	}

	public static Lobby_UI GetInstance()
	{
		m_Instance = FindObjectOfType(typeof(Lobby_UI)) as Lobby_UI;
		return m_Instance;
	}
}
