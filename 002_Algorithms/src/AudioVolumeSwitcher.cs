/*
 * Binds one slider to the master, music or sound volume in UserSettings, chosen by m_VolumeType.
 * OnEnable loads the stored value into the slider, and the onChange handler registered in Start
 * writes slider moves back.
 */
using UnityEngine;

public class AudioVolumeSwitcher : MonoBehaviour 
{
	public VolumeTypes m_VolumeType;
    public UISlider m_Slider;

	// Use this for initialization
	void Start () 
	{
		if (m_Slider != null)
		{
			// Unity runs OnEnable before Start, so the first load of the slider happens before
			// this handler is added.
			EventDelegate.Add(m_Slider.onChange, OnVolumeChanged);
		}
	}

	void OnEnable()
	{
		// Runs on every enable, so the slider shows values changed while it was hidden.
		SetupInitialValues();
	}

	void SetupInitialValues()
    {
        switch (m_VolumeType)
        {
            case VolumeTypes.MASTER:
                m_Slider.value = UserSettings.MasterVolume;
                break;
            case VolumeTypes.MUSIC:
                m_Slider.value = UserSettings.MusicVolume;
                break;
            case VolumeTypes.SOUND:
                m_Slider.value = UserSettings.SoundVolume;
                break;
        }
    }

	void OnVolumeChanged()
    {
        switch (m_VolumeType)
        {
            case VolumeTypes.MASTER:
				UserSettings.MasterVolume = m_Slider.value;
                break;
            case VolumeTypes.MUSIC:
                UserSettings.MusicVolume = m_Slider.value;
                break;
            case VolumeTypes.SOUND:
                UserSettings.SoundVolume = m_Slider.value;
                break;
        }
    }
}
