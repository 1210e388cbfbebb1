/*
 * A display settings menu that keeps two copies of the settings: the ones in force when the menu
 * opened and the ones being picked. OnEnable reads both copies from the engine and the saved user
 * settings. The Next, Prev and Toggle handlers change only the picked copy and its label, and mark
 * the menu dirty. ApplyChanges pushes the picked copy to the engine and asks the player to
 * confirm. Cancel restores the opening copy, while Yes saves the picked copy to UserSettings and
 * makes it the new opening copy. Gamma bypasses this and applies at once from its slider.
 */
using UnityEngine;

public class GraphicSettings : MonoBehaviour
{
	public UILabel m_LblResolution;
	public UILabel m_LblFullscreen;
	public UILabel m_LblOverallQuality;
	public UILabel m_LblVSync;
	public UILabel m_LblAA;
	public UISlider m_SldGamma;
	public UILabel m_LblShadows;
	public UILabel m_LblShadowResolution;
	public UIButton m_ApplyButton;
	/// <summary>
	/// Set by ChangeMade and cleared by ApplyChanges; while false, Apply does nothing.
	/// </summary>
	bool m_IsDirty;

	/// <summary>
	/// Filled in OnEnable from Screen.resolutions; every m_ResolutionIndex is an index into this
	/// array.
	/// </summary>
	Resolution[] m_SupportedResolutions;

	/// <summary>
	/// What UndoChanges restores; it is replaced only when SaveChanges confirms the picked values.
	/// </summary>
	SCCQualityAttr m_OriginalQuality;
	SCCQualityAttr m_CurrentQuality;

	public enum OverallQuality
	{
		LOW,
		MEDIUM,
		HIGH,
		VERY_HIGH,
		ULTRA
	}

	public enum ShadowQuality
	{
		NONE,
		HARD,
		HARD_AND_SOFT
	}

	void OnEnable()
	{
		m_OriginalQuality = new SCCQualityAttr();
		m_CurrentQuality = new SCCQualityAttr();
		m_OriginalQuality.m_FullScreen = m_CurrentQuality.m_FullScreen = Screen.fullScreen;
		m_OriginalQuality.m_Quality = m_CurrentQuality.m_Quality = UserSettings.VideoQuality;
		// Only a count of exactly 1 is read as on.
		m_OriginalQuality.m_VSync = m_CurrentQuality.m_VSync = (QualitySettings.vSyncCount == 1) ? true : false;
		m_OriginalQuality.m_AntiAliasing = m_CurrentQuality.m_AntiAliasing = GetAntiAliasingIndex(QualitySettings.antiAliasing);
		// Shadow quality is read back from the engine quality level; see GetShadowQuality.
		m_OriginalQuality.m_Shadow = m_CurrentQuality.m_Shadow = GetShadowQuality();
        m_OriginalQuality.m_ShadowResolution = m_CurrentQuality.m_ShadowResolution = QualitySettings.shadowResolution;

        // Re-applies the preset values for the saved overall quality.
        SetQualitySettings(m_CurrentQuality.m_Quality);

		Resolution res = UserSettings.ScreenResolution;
		m_LblResolution.text = res.ToString();
		m_LblFullscreen.text = (Screen.fullScreen) ? "ON" : "OFF";
		m_LblOverallQuality.text = GetOverallQualityText(m_CurrentQuality.m_Quality);
		m_LblVSync.text = (QualitySettings.vSyncCount == 0) ? "OFF" : "ON";
		m_LblAA.text = GetAntiAliasingText(m_CurrentQuality.m_AntiAliasing);
		// Maps gamma 0.5 to 1.5 onto the slider's 0 to 1 range, so gamma 1.0 puts the slider at
		// 0.5.
		m_SldGamma.value = Mathf.InverseLerp(0.5f, 1.5f, Gamma.GlobalGamma);
		m_LblShadows.text = GetShadowQualityText(m_CurrentQuality.m_Shadow);
        m_LblShadowResolution.text = GetShadowResolutionText(m_CurrentQuality.m_Shadow, m_CurrentQuality.m_ShadowResolution);

		m_SupportedResolutions = Screen.resolutions;

		// Finds the saved resolution by comparing its text with each supported entry. If nothing
		// matches, both indices keep their default of 0, the first supported resolution.
		for(int i = 0; i < m_SupportedResolutions.Length; i++)
		{
			if(m_SupportedResolutions[i].ToString() == m_LblResolution.text)
			{
				m_OriginalQuality.m_ResolutionIndex = m_CurrentQuality.m_ResolutionIndex = i;
				break;
			}
		}

		// Apply stays disabled until ChangeMade runs.
		m_ApplyButton.isEnabled = false;

		m_IsDirty = false;
	}

	void OnDisable()
	{
		// Gamma is changed live by the slider and never goes through Apply, so it is stored here
		// when the menu closes.
		UserSettings.GammaValue = Gamma.GlobalGamma;
        LocalPlayerPrefs.Save();
	}

	/// <summary>
	/// Refreshes every label from a settings record; the gamma slider is left unchanged.
	/// </summary>
	void UpdateText (SCCQualityAttr a_Attributes)
	{
		m_LblResolution.text = m_SupportedResolutions[a_Attributes.m_ResolutionIndex].ToString();
		m_LblFullscreen.text = (a_Attributes.m_FullScreen) ? "ON" : "OFF";
		m_LblOverallQuality.text = GetOverallQualityText(a_Attributes.m_Quality);
		m_LblVSync.text = (a_Attributes.m_VSync) ? "ON" : "OFF";
		m_LblAA.text = GetAntiAliasingText(a_Attributes.m_AntiAliasing);
		m_LblShadows.text = GetShadowQualityText(a_Attributes.m_Shadow);
        m_LblShadowResolution.text = GetShadowResolutionText(a_Attributes.m_Shadow, a_Attributes.m_ShadowResolution);
	}

	string GetOverallQualityText (OverallQuality a_Quality)
	{
		switch(a_Quality)
		{
		case OverallQuality.LOW:
			return "LOW";
		case OverallQuality.MEDIUM:
			return "MEDIUM";
		case OverallQuality.HIGH:
			return "HIGH";
		case OverallQuality.VERY_HIGH:
			return "VERY HIGH";
		case OverallQuality.ULTRA:
			return "ULTRA";
		}

		return "?";
	}

	/// <summary>
	/// Takes a cycle index from 0 to 3; any other value shows "?".
	/// </summary>
	string GetAntiAliasingText (int a_AntiAliasing)
	{
		switch(a_AntiAliasing)
		{
		case 0:
			return "OFF";
		case 1:
			return "2x";
		case 2:
			return "4x";
		case 3:
			return "8x";
		}

		return "?";
	}

	/// <summary>
	/// Converts an engine sample count (0, 2, 4, 8) to the 0 to 3 cycle index.
	/// </summary>
	private static int GetAntiAliasingIndex (int a_Samples)
	{
		// Any count other than 2, 4 or 8, including 0 and 1, maps to index 0.
		switch(a_Samples)
		{
		case 2:
			return 1;
		case 4:
			return 2;
		case 8:
			return 3;
		}

		return 0;
	}

	/// <summary>
	/// Converts the 0 to 3 cycle index to an engine sample count (0, 2, 4, 8).
	/// </summary>
	private static int GetAntiAliasingSamples (int a_Index)
	{
		// A shift gives 2, 4 or 8 for indices 1, 2 and 3; index 0 or below gives 0 samples.
		return (a_Index <= 0) ? 0 : (1 << a_Index);
	}

	/// <summary>
	/// Derives shadow quality from the engine quality level: levels 0, 1 and 2 map to none, hard
	/// and hard-and-soft, and any higher level reads as none. It logs the level through the error
	/// log on every call.
	/// </summary>
	ShadowQuality GetShadowQuality()
	{
		Debug.LogError("Quality level = "+QualitySettings.GetQualityLevel());
		switch(QualitySettings.GetQualityLevel())
		{
		case 0:
			return ShadowQuality.NONE;
		case 1:
			return ShadowQuality.HARD;
		case 2:
			return ShadowQuality.HARD_AND_SOFT;
		}

		return ShadowQuality.NONE;
	}

	string GetShadowQualityText (ShadowQuality a_Shadow)
	{
		switch(a_Shadow)
		{
		case ShadowQuality.NONE:
			return "OFF";
		case ShadowQuality.HARD:
			return "LOW";
		case ShadowQuality.HARD_AND_SOFT:
			return "HIGH";
		}

		return "?";
	}

	string GetShadowResolutionText (ShadowQuality a_Shadow, ShadowResolution a_ShadowResolution)
	{
		// With shadows off, the resolution always shows "N/A", whatever value is stored.
		if(a_Shadow == ShadowQuality.NONE)
		{
			return "N/A";
		}
		else
		{
			switch(a_ShadowResolution)
			{
			case ShadowResolution.Low:
				return "LOW";
			case ShadowResolution.Medium:
				return "MEDIUM";
			case ShadowResolution.High:
				return "HIGH";
			case ShadowResolution.VeryHigh:
				return "VERY HIGH";
			}
		}

		return "?";
	}

	/// <summary>
	/// Uses the same level mapping as GetShadowQuality, so a value set here reads back unchanged.
	/// SetQualityLevel swaps in that level's whole engine settings, so callers must set it before
	/// any other quality property.
	/// </summary>
	public static void UpdateShadowQuality (ShadowQuality a_Quality)
	{
		switch(a_Quality)
		{
		case ShadowQuality.NONE:
			QualitySettings.SetQualityLevel(0);
			break;
		case ShadowQuality.HARD:
			QualitySettings.SetQualityLevel(1);
			break;
		case ShadowQuality.HARD_AND_SOFT:
			QualitySettings.SetQualityLevel(2);
			break;
        }
	}

	public void NextResolution ()
	{
		// Wraps around: with 5 resolutions, index 4 goes to 0.
		m_CurrentQuality.m_ResolutionIndex = (m_CurrentQuality.m_ResolutionIndex+1) % m_SupportedResolutions.Length;
		m_LblResolution.text = m_SupportedResolutions[m_CurrentQuality.m_ResolutionIndex].ToString();
		ChangeMade();
	}

	public void PrevResolution ()
	{
		m_CurrentQuality.m_ResolutionIndex--;
		if(m_CurrentQuality.m_ResolutionIndex < 0)
		{
			// Stepping back from the first entry wraps to the last.
			m_CurrentQuality.m_ResolutionIndex = m_SupportedResolutions.Length-1;
		}

		m_LblResolution.text = m_SupportedResolutions[m_CurrentQuality.m_ResolutionIndex].ToString();
		ChangeMade();
	}

	public void ToggleFullScreen ()
	{
		m_CurrentQuality.m_FullScreen = !m_CurrentQuality.m_FullScreen;
		m_LblFullscreen.text = (m_CurrentQuality.m_FullScreen) ? "ON" : "OFF";
		ChangeMade();
	}

	public void NextQuality ()
	{
		int index = (int)m_CurrentQuality.m_Quality;
		// The modulus matches the five OverallQuality values, so ULTRA (4) goes to LOW (0).
		index = (index+1) % 5;
		m_CurrentQuality.m_Quality = (OverallQuality)index;
		m_LblOverallQuality.text = GetOverallQualityText(m_CurrentQuality.m_Quality);
		ChangeMade();
	}

	public void PrevQuality ()
	{
		int index = (int)m_CurrentQuality.m_Quality;
		index--;
		if(index < 0)
		{
			index = 4;
		}
		m_CurrentQuality.m_Quality = (OverallQuality)index;
		m_LblOverallQuality.text = GetOverallQualityText(m_CurrentQuality.m_Quality);
		ChangeMade();
	}

	public void ToggleVSync ()
	{
		m_CurrentQuality.m_VSync = !m_CurrentQuality.m_VSync;
		m_LblVSync.text = (m_CurrentQuality.m_VSync) ? "ON" : "OFF";
		ChangeMade();
	}

	public void NextAntiAliasing ()
	{
		// Cycles the indices 0 to 3, which map to Off, 2x, 4x and 8x.
		m_CurrentQuality.m_AntiAliasing = (m_CurrentQuality.m_AntiAliasing+1) % 4;
		m_LblAA.text = GetAntiAliasingText(m_CurrentQuality.m_AntiAliasing);
		ChangeMade();
	}

	public void PrevAntiAliasing ()
	{
		m_CurrentQuality.m_AntiAliasing--;
		if(m_CurrentQuality.m_AntiAliasing < 0)
		{
			m_CurrentQuality.m_AntiAliasing = 3;
		}
		m_LblAA.text = GetAntiAliasingText(m_CurrentQuality.m_AntiAliasing);
		ChangeMade();
	}

	public void OnGammaChanged ()
	{
		// Inverse of the mapping in OnEnable; slider 0.25 gives gamma 0.75. The change takes
		// effect at once and does not mark the menu dirty.
		Gamma.GlobalGamma = Mathf.Lerp (0.5f, 1.5f, m_SldGamma.value);
	}

	public void NextShadows ()
	{
		int index = (int)m_CurrentQuality.m_Shadow;
		// Cycles the three ShadowQuality values. The resolution label is refreshed as well,
		// because it shows N/A only while shadows are off.
		index = (index+1) % 3;
		m_CurrentQuality.m_Shadow = (ShadowQuality)index;
		m_LblShadows.text = GetShadowQualityText(m_CurrentQuality.m_Shadow);
        m_LblShadowResolution.text = GetShadowResolutionText(m_CurrentQuality.m_Shadow, m_CurrentQuality.m_ShadowResolution);
        ChangeMade();
	}

	public void PrevShadows ()
	{
		int index = (int)m_CurrentQuality.m_Shadow;
		index--;
		if(index < 0)
		{
			index = 2;
		}
		m_CurrentQuality.m_Shadow = (ShadowQuality)index;
		m_LblShadows.text = GetShadowQualityText(m_CurrentQuality.m_Shadow);
        m_LblShadowResolution.text = GetShadowResolutionText(m_CurrentQuality.m_Shadow, m_CurrentQuality.m_ShadowResolution);
        ChangeMade();
	}

    public void NextShadowResolution()
    {
        // Shadow resolution cannot be changed while shadows are off.
        if (m_CurrentQuality.m_Shadow != ShadowQuality.NONE)
        {
            int index = (int)m_CurrentQuality.m_ShadowResolution;
            // The cast assumes the engine's ShadowResolution values run 0 to 3, Low to VeryHigh;
            // VeryHigh (3) wraps to Low (0).
            index = (index + 1) % 4;
            m_CurrentQuality.m_ShadowResolution = (ShadowResolution)index;
            m_LblShadowResolution.text = GetShadowResolutionText(m_CurrentQuality.m_Shadow, m_CurrentQuality.m_ShadowResolution);
            ChangeMade();
        }
    }

    public void PrevShadowResolution()
    {
        if (m_CurrentQuality.m_Shadow != ShadowQuality.NONE)
        {
            int index = (int)m_CurrentQuality.m_ShadowResolution;
            index--;
            if (index < 0)
            {
                index = 3;
            }
            m_CurrentQuality.m_ShadowResolution = (ShadowResolution)index;
            m_LblShadowResolution.text = GetShadowResolutionText(m_CurrentQuality.m_Shadow, m_CurrentQuality.m_ShadowResolution);
            ChangeMade();
        }
    }

	/// <summary>
	/// Each preset passes one row of engine values, and its pixel light count equals its position
	/// in the enum. Unknown values change nothing.
	/// </summary>
	public static void SetQualitySettings (OverallQuality a_Quality)
	{
		switch(a_Quality)
		{
		case OverallQuality.LOW:
			SetUnityQualitySettings (0, AnisotropicFiltering.Disable, false, false, 20f, 0, BlendWeights.OneBone, 0.4f, 16);
			break;
		case OverallQuality.MEDIUM:
			SetUnityQualitySettings (1, AnisotropicFiltering.Disable, false, false, 90f, 0, BlendWeights.TwoBones, 0.7f, 64);
			break;
		case OverallQuality.HIGH:
			SetUnityQualitySettings (2, AnisotropicFiltering.Enable, true, true, 150f, 0, BlendWeights.TwoBones, 1f, 256);
			break;
		case OverallQuality.VERY_HIGH:
			SetUnityQualitySettings (3, AnisotropicFiltering.ForceEnable, true, true, 190f, 2, BlendWeights.FourBones, 1.5f, 1024);
			break;
		case OverallQuality.ULTRA:
			SetUnityQualitySettings (4, AnisotropicFiltering.ForceEnable, true, true, 190f, 4, BlendWeights.FourBones, 2f, 4096);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Copies each argument to the engine QualitySettings property of the same meaning.
	/// </summary>
	protected static void SetUnityQualitySettings (int a_Pixel, AnisotropicFiltering a_Filtering, bool a_RRProbes, bool a_Billboards, float a_ShadowDistance, int a_ShadowCascades, BlendWeights a_BlendWeights, float a_LodBias, int a_ParticleBudget)
	{
		QualitySettings.pixelLightCount = a_Pixel;
		QualitySettings.anisotropicFiltering = a_Filtering;
		QualitySettings.realtimeReflectionProbes = a_RRProbes;
		QualitySettings.billboardsFaceCameraPosition = a_Billboards;
		QualitySettings.shadowDistance = a_ShadowDistance;
		QualitySettings.shadowCascades = a_ShadowCascades;
		QualitySettings.blendWeights = a_BlendWeights;
		QualitySettings.lodBias = a_LodBias;
		QualitySettings.particleRaycastBudget = a_ParticleBudget;
    }

	/// <summary>
	/// Called by every handler that changes the picked settings; it enables Apply and marks the
	/// menu dirty.
	/// </summary>
	protected void ChangeMade ()
	{
		m_ApplyButton.isEnabled = true;
		m_ApplyButton.gameObject.SetActive(false);
		m_ApplyButton.gameObject.SetActive(true);
		m_IsDirty = true;
	}

	public void ApplyChanges ()
	{
		// The dirty flag is cleared before the player confirms, so pressing Apply again without a
		// new change does nothing.
		if(m_IsDirty)
		{
			ApplyVisualChanges();
			m_IsDirty = false;
		}
	}

	/// <summary>
	/// Pushes the picked settings to the engine and opens a two-choice window, where Cancel calls
	/// UndoChanges and Yes calls SaveChanges. Shadow quality goes first, because its
	/// SetQualityLevel call would overwrite the vSync, anti-aliasing and shadow resolution set
	/// after it.
	/// </summary>
	void ApplyVisualChanges ()
	{
		UpdateShadowQuality(m_CurrentQuality.m_Shadow);
		QualitySettings.vSyncCount = (m_CurrentQuality.m_VSync) ? 1 : 0;
		QualitySettings.antiAliasing = GetAntiAliasingSamples(m_CurrentQuality.m_AntiAliasing);
        QualitySettings.shadowResolution = m_CurrentQuality.m_ShadowResolution;
		SetQualitySettings(m_CurrentQuality.m_Quality);
		Resolution resolution = m_SupportedResolutions[m_CurrentQuality.m_ResolutionIndex];
		Screen.SetResolution(resolution.width, resolution.height, m_CurrentQuality.m_FullScreen, resolution.refreshRate);

		//Open Accept UI
		NotificationWindow.m_Instance.SetupMessage("Apply Changes", "Do you want to keep these display settings?", NotificationWindow.MessageOptions.Two_Choice, false, "Cancel", UndoChanges, "Yes", SaveChanges, true);
	}

	/// <summary>
	/// Re-applies the opening settings in the same order as ApplyVisualChanges, disables Apply and
	/// resets the picked copy and labels to match.
	/// </summary>
	void UndoChanges ()
	{
		UpdateShadowQuality(m_OriginalQuality.m_Shadow);
		QualitySettings.vSyncCount = (m_OriginalQuality.m_VSync) ? 1 : 0;
		QualitySettings.antiAliasing = GetAntiAliasingSamples(m_OriginalQuality.m_AntiAliasing);
        QualitySettings.shadowResolution = m_OriginalQuality.m_ShadowResolution;
		SetQualitySettings(m_OriginalQuality.m_Quality);
		Resolution resolution = m_SupportedResolutions[m_OriginalQuality.m_ResolutionIndex];
		Screen.SetResolution(resolution.width, resolution.height, m_OriginalQuality.m_FullScreen, resolution.refreshRate);

		m_ApplyButton.isEnabled = false;
		m_ApplyButton.gameObject.SetActive(false);
		m_ApplyButton.gameObject.SetActive(true);

		// A clone keeps the two records separate; sharing one object would let later edits change
		// what Cancel restores.
		m_CurrentQuality = m_OriginalQuality.Clone();
		UpdateText(m_OriginalQuality);
	}

	/// <summary>
	/// Stores the picked settings as user settings and makes them the new Cancel target.
	/// </summary>
	void SaveChanges ()
	{
		UserSettings.ScreenResolution = m_SupportedResolutions[m_CurrentQuality.m_ResolutionIndex];
		UserSettings.IsFullScreen = m_CurrentQuality.m_FullScreen;
		UserSettings.VideoQuality = m_CurrentQuality.m_Quality;
		UserSettings.IsVsync = m_CurrentQuality.m_VSync;
		UserSettings.AntiAliasing = m_CurrentQuality.m_AntiAliasing;
		UserSettings.Shadows = m_CurrentQuality.m_Shadow;
        UserSettings.ShadowResolution = m_CurrentQuality.m_ShadowResolution;

		m_OriginalQuality = m_CurrentQuality.Clone();
		m_ApplyButton.isEnabled = false;
		m_ApplyButton.gameObject.SetActive(false);
		m_ApplyButton.gameObject.SetActive(true);
        PlayerPrefs.Save();
	}

	/// <summary>
	/// One snapshot of the menu's choices. All of its fields are values, so MemberwiseClone gives a
	/// fully independent copy.
	/// </summary>
	public class SCCQualityAttr
	{
		public int m_ResolutionIndex;
		public bool m_FullScreen;
		public OverallQuality m_Quality;
		public bool m_VSync;
		public int m_AntiAliasing;
		public ShadowQuality m_Shadow;
        public ShadowResolution m_ShadowResolution;

		public SCCQualityAttr Clone ()
		{
			return (SCCQualityAttr)MemberwiseClone();
		}
	}
}
