/*
 * Cross-fades into the death clip over 0.5 seconds when GetDamaged is called.
 */
using UnityEngine;

public class VR_Enemy : MonoBehaviour
{
	public Animation m_Animation;
    public AnimationClip m_DeathAnimation;
	
	public void GetDamaged()
    {
        m_Animation.CrossFade(m_DeathAnimation.name, 0.5f);
    }
}
