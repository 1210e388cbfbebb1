/*
 * Plays one ambient AudioSource after a fixed delay, at a volume scaled by the master and sound
 * settings. It then follows later changes to either setting until the object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class AmbientSFXController : MonoBehaviour
{
    public AudioSource m_SFX;
    public float m_Delay = 5;
    public float m_Volume = 1;

    IEnumerator Start()
    {
        m_SFX.volume = m_Volume * UserSettings.MasterVolume * UserSettings.SoundVolume;
        yield return new WaitForSeconds( m_Delay );
        m_SFX.Play();

        // Subscribing only after the delay means a change made while waiting is not applied until
        // the next change event.
        UserSettings.OnMasterVolumeChanged += VolumeCheck;
        UserSettings.OnSoundVolumeChanged += VolumeCheck;
    }

    void OnDestroy()
    {
        UserSettings.OnMasterVolumeChanged -= VolumeCheck;
        UserSettings.OnSoundVolumeChanged -= VolumeCheck;
    }

    protected void VolumeCheck( float cv, float pv )
    {
        m_SFX.volume = m_Volume * UserSettings.MasterVolume * UserSettings.SoundVolume;
    }
    
}
