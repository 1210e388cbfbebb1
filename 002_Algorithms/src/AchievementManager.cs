using UnityEngine;

public class AchievementManager : MonoBehaviour 
{
	public struct AchievementData
	{
		string m_AchievementName;
		string m_AchievementDescription;
		int m_Score;
	}
	
	public static AchievementManager m_Instance;
	public AchievementNotification m_AchievementNotification;
	
	void Awake()
	{
		// Each Awake overwrites the static instance, so the last manager to wake is the one
		// m_Instance points to.
		m_Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
