using UnityEngine;

/// <summary>
/// Plays the fling animation; the static reference points to the last instance that woke up.
/// </summary>
public class TowerAnimator : MonoBehaviour 
{
    public static TowerAnimator m_Instance;

    public Animation m_FlingAnimation;

	// Use this for initialization
	void Start ()  
    {
	}
	
	// Update is called once per frame
	void Update ()  
    {
        
	}

    public void FlingProjectile()
    {
        if (m_FlingAnimation != null)
        {
            m_FlingAnimation.Play();
        }
    }

    void Awake()
    {
        m_Instance = this;
    }
}
