/*
 * Shows an achievement popup: StartNotification activates the object, fills the name, score and
 * description labels, then runs PopupRoutine. That coroutine fades the banner in, widens it,
 * stretches the glow particles, holds, fades out and hides itself.
 */
using UnityEngine;
using System.Collections;

public class AchievementNotification : MonoBehaviour 
{
	public UISprite m_Banner;
	public UILabel m_AchievementName;
	public UILabel m_AchievementScore;
	public UILabel m_AchievementDescription;
	public ParticleSystem m_Glow;
	public ParticleSystem m_Sparks;
	
	const int BASE_WIDTH = 548;
	const int BASE_HEIGHT = 138;
	const int PARTICLE_X = 141;
	const int PARTICLE_Z = 620;
	
	public void StartNotification(string a_Name, int a_Score, string a_Description, int a_Image)
	{
		// Activate first, because Unity cannot start a coroutine on an inactive GameObject.
		gameObject.SetActive(true);
		
		m_AchievementName.text = a_Name;
		m_AchievementScore.text = a_Score.ToString();
		m_AchievementDescription.text = a_Description;
		
		StartCoroutine(PopupRoutine());
	}
	
	public IEnumerator PopupRoutine()
	{
		m_Glow.gameObject.SetActive(true);
		m_Sparks.gameObject.SetActive(true);
		m_Glow.transform.localScale = new Vector3(PARTICLE_X, 0, 32);
		
		m_Banner.width = 28;
		m_Banner.alpha = 0.0f;
		
		TweenAlpha.Begin(m_Banner.gameObject, 0.25f, 1.0f);
		
		yield return new WaitForSeconds(0.15f);
		
		// The banner starts 28 wide and widens to BASE_WIDTH over 0.5 s, starting 0.15 s into the
		// 0.25 s fade-in.
		TweenWidth.Begin(m_Banner, 0.5f, AchievementNotification.BASE_WIDTH);
		TweenScale.Begin(m_Glow.gameObject, 0.5f, new Vector3(PARTICLE_X, 0, PARTICLE_Z));
		
		yield return new WaitForSeconds(0.5f);
		
		// The banner holds fully shown for 3 s after widening finishes.
		yield return new WaitForSeconds(3.0f);
		
		m_Glow.gameObject.SetActive(false);
		m_Sparks.gameObject.SetActive(false);
		TweenAlpha.Begin(m_Banner.gameObject, 1.0f, 0.0f);
		
		yield return new WaitForSeconds(1.0f);
		
		this.gameObject.SetActive(false);
		
		m_Glow.transform.localScale = new Vector3(PARTICLE_X, 0, 32);
		
		yield break;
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
