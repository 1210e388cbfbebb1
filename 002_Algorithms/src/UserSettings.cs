/*
 * Holds user preferences as static properties. Most of them read and write LocalPlayerPrefs
 * directly on every access, while the control types and the three volumes are cached in fields
 * that LoadSettings fills from saved keys. Setters for the control types and volumes save the
 * value and then raise the matching change callbacks, passing the new and previous volume; the
 * master and sound setters also recompute the Fungus voice-over volume. Until LoadSettings runs,
 * the cached values hold their field defaults rather than saved data.
 */
using System;

public class UserSettings
{
    /// <summary>
    /// The volume defaults stand until LoadSettings finds a saved key or a setter runs; no setter
    /// clamps the value.
    /// </summary>
    private static float m_MasterVolume = 1f;

    private static float m_MusicVolume = 0.25f;

    private static float m_SoundVolume = 0.4f;


    /// <summary>
    /// A public delegate field, not an event, that is notified with the new type after it is saved.
    /// </summary>
    public static Action <ControlTypes> OnControlTypeChanged;
    private static ControlTypes m_ControlType;

    public static Action <VR_Circle.VRShootMode> OnVRControlTypeChanged;
    private static VR_Circle.VRShootMode m_VRControlType;


    /// <summary>
    /// Volume events receive the new value first and the previous value second.
    /// </summary>
    public static event Action<float, float> OnMasterVolumeChanged;


    public static event Action<float, float> OnMusicVolumeChanged;


    public static event Action<float, float> OnSoundVolumeChanged;


    public static ControlTypes ControlType
    {
        get
        {
            return m_ControlType;
        }
        set
        {
            m_ControlType = value;
            // The type is saved before the callback runs, so a handler that reads the pref sees
            // the new type.
            LocalPlayerPrefs.SetInt( "CtrlType", (int)value );

            if ( OnControlTypeChanged != null )
            {
                OnControlTypeChanged( m_ControlType );
            }
        }
    }

    public static bool IsInvertedControlType
    {
        get
        {
            // Two of the control types count as inverted and two as trigger types; IPRECISION is
            // in both sets.
            return ( m_ControlType == ControlTypes.IPRECISION || m_ControlType == ControlTypes.ISLINGSHOT );
        }
    }

    public static bool IsTriggerControlType
    {
        get
        {
            return ( m_ControlType == ControlTypes.IPRECISION || m_ControlType == ControlTypes.PRECISION );
        }
    }


    public static VR_Circle.VRShootMode VRControlType
    {
        get
        {
            return m_VRControlType;
        }
        set
        {
            // Follows the same save-then-notify order as ControlType, under its own key.
            m_VRControlType = value;
            LocalPlayerPrefs.SetInt( "VRShootMode", (int)value );

            if ( OnVRControlTypeChanged != null )
            {
                OnVRControlTypeChanged( m_VRControlType );
            }
        }
    }


    public static UnityEngine.Quaternion VRBoardRotation
    {
        get
        {
            float fX = LocalPlayerPrefs.GetFloat( "VRBoardRotationX", 0f );
            float fY = LocalPlayerPrefs.GetFloat( "VRBoardRotationY", 0f );
            float fZ = LocalPlayerPrefs.GetFloat( "VRBoardRotationZ", 0f );

            return UnityEngine.Quaternion.Euler( new UnityEngine.Vector3( fX, fY, fZ ) );
        }
        set
        {
            // The rotation is stored as Euler angles in degrees, so the getter rebuilds an
            // equivalent rotation rather than the same component values. With no saved keys, it
            // returns the identity.
            UnityEngine.Vector3 euler = value.eulerAngles;

            LocalPlayerPrefs.SetFloat( "VRBoardRotationX", euler.x );
            LocalPlayerPrefs.SetFloat( "VRBoardRotationY", euler.y );
            LocalPlayerPrefs.SetFloat( "VRBoardRotationZ", euler.z );
        }
    }


    public static UnityEngine.Vector3 VRBoardPosition
    {
        get
        {
            float fX = LocalPlayerPrefs.GetFloat( "VRBoardPosX", 0f );
            float fY = LocalPlayerPrefs.GetFloat( "VRBoardPosY", 0f );
            float fZ = LocalPlayerPrefs.GetFloat( "VRBoardPosZ", 0f );

            return new UnityEngine.Vector3( fX, fY, fZ );
        }
        set
        {
            LocalPlayerPrefs.SetFloat( "VRBoardPosX", value.x );
            LocalPlayerPrefs.SetFloat( "VRBoardPosY", value.y );
            LocalPlayerPrefs.SetFloat( "VRBoardPosZ", value.z );
        }
    }


    public static UnityEngine.Vector3 VRBoardScale
    {
        get
        {
            // Scale defaults to 70 on each axis when nothing is saved, while position defaults to
            // zero.
            float fSX = LocalPlayerPrefs.GetFloat( "VRBoardScaleX", 70f );
            float fSY = LocalPlayerPrefs.GetFloat( "VRBoardScaleY", 70f );
            float fSZ = LocalPlayerPrefs.GetFloat( "VRBoardScaleZ", 70f );

            return new UnityEngine.Vector3( fSX, fSY, fSZ );
        }
        set
        {
            LocalPlayerPrefs.SetFloat( "VRBoardScaleX", value.x );
            LocalPlayerPrefs.SetFloat( "VRBoardScaleY", value.y );
            LocalPlayerPrefs.SetFloat( "VRBoardScaleZ", value.z );
        }
    }
    
    public static bool CrossPlayEnabled
    {
        get
        {
            // Flags are stored as 1 or 0, and any stored value other than 1 reads as false.
            // Cross-play, shot guide and follow shots default to on, and the popup flag defaults
            // to off.
            return LocalPlayerPrefs.GetInt( "CrossPlayEnabled", 1 ) == 1;
        }
        set
        {
            LocalPlayerPrefs.SetInt( "CrossPlayEnabled", value ? 1 : 0 );
        }
    }
    
    public static bool ShotGuideEnabled
    {
        get
        {
            return LocalPlayerPrefs.GetInt( "ShotGuideEnabled", 1 ) == 1;
        }
        set
        {
            LocalPlayerPrefs.SetInt( "ShotGuideEnabled", value ? 1 : 0 );
        }
    }
    
    public static bool FollowShotsEnabled
    {
        get
        {
            return LocalPlayerPrefs.GetInt( "FollowShotsEnabled", 1 ) == 1;
        }
        set
        {
            LocalPlayerPrefs.SetInt( "FollowShotsEnabled", value ? 1 : 0 );
        }
    }
    
    public static bool HasSeenCrossPlayPopup
    {
        get
        {
            return LocalPlayerPrefs.GetInt( "CrossPlayPopupSeen", 0) == 1;
        }
        set
        {
            LocalPlayerPrefs.SetInt( "CrossPlayPopupSeen", value ? 1 : 0 );
        }
    }


    public static void LoadSettings()
    {
        // Each field is overwritten only when its key exists, so a missing key keeps the current
        // value.
        if (LocalPlayerPrefs.HasKey( "CtrlType" ))
        {
            m_ControlType = (ControlTypes)LocalPlayerPrefs.GetInt( "CtrlType");
        }

        if ( LocalPlayerPrefs.HasKey( "VRShootMode" ) )
        {
            m_VRControlType = (VR_Circle.VRShootMode)LocalPlayerPrefs.GetInt( "VRShootMode" );
        }

        if ( LocalPlayerPrefs.HasKey( "MasterVol" ) )
        {
            m_MasterVolume = LocalPlayerPrefs.GetFloat( "MasterVol" );
        }

        if (LocalPlayerPrefs.HasKey( "MusicVol" ))
        {
            m_MusicVolume = LocalPlayerPrefs.GetFloat( "MusicVol" );
        }
        
        if (LocalPlayerPrefs.HasKey( "SoundVol" ))
        {
            m_SoundVolume = LocalPlayerPrefs.GetFloat( "SoundVol" );
            // The Fungus level is recomputed here only when a sound volume is saved, so a saved
            // master volume alone leaves it unchanged until a setter runs.
            UpdateFungusVoiceOverAudioLevel();
        }

        // The music, already playing when the user signs in, re-applies the loaded volumes.
        TriggerMusicVolumeChangedEvent();
    }


    /// <summary>
    /// Is Using Push To Talk instead of Open Mic
    /// </summary>
    public static bool UsingPushToTalk
    {
        get { return LocalPlayerPrefs.GetInt( "PushToTalk", 0 ) == 1; }
        set { LocalPlayerPrefs.SetInt( "PushToTalk", value ? 1 : 0 ); }
    }


    /// <summary>
    /// Percentage needed for Microphone to activate on Open Mic mode
    /// </summary>
    public static float OpenMicThreshold
    {
        get { return LocalPlayerPrefs.GetFloat( "OpenMicThreshold", 0f ); }
        set
        { 
            // The value is clamped to 0..1 for both the pref and the VoiceChatManager; for
            // example, 1.3 becomes 1 and -0.2 becomes 0. The getter defaults to 0.
            LocalPlayerPrefs.SetFloat( "OpenMicThreshold", UnityEngine.Mathf.Clamp01( value ) );
            VoiceChatManager.Instance.m_OpenMicMinimumPercentage = UnityEngine.Mathf.Clamp01(value );
        }
    }


        
    private static void OnMasterVolumeChangedEvent( float a_CurrentValue, float a_PrevValue )
    {
        // The null check keeps a change with no subscribers from throwing.
        if ( OnMasterVolumeChanged != null )
        {
            OnMasterVolumeChanged( a_CurrentValue, a_PrevValue );
        }
    }
        
    private static void OnMusicVolumeChangedEvent( float a_CurrentValue, float a_PrevValue )
    {
        if ( OnMusicVolumeChanged != null )
        {
            OnMusicVolumeChanged( a_CurrentValue, a_PrevValue );
        }
    }

    private static void OnSoundVolumeChangedEvent( float a_CurrentValue, float a_PrevValue )
    {
        if ( OnSoundVolumeChanged != null )
        {
            OnSoundVolumeChanged( a_CurrentValue, a_PrevValue );
        }
    }
    

    public static float MasterVolume
    {
        get
        {
            // Reads the cached field, not the pref, so it reflects saved data only after
            // LoadSettings has run.
            return m_MasterVolume;
        }
        set
        {
            // The previous value is captured before the field changes so handlers get both; for
            // example, going from 1 to 0.5 raises (0.5, 1).
            float fPrevValue = m_MasterVolume;
            m_MasterVolume = value;
            LocalPlayerPrefs.SetFloat( "MasterVol", value );
            OnMasterVolumeChangedEvent( value, fPrevValue );
            UpdateFungusVoiceOverAudioLevel();
        }
    }

    public static float MusicVolume
    {
        get
        {
            return m_MusicVolume;
        }
        set
        {
            float fPrevValue = m_MusicVolume;
            // Unlike master and sound volume, music volume does not feed the Fungus voice-over
            // level.
            m_MusicVolume = value;
            LocalPlayerPrefs.SetFloat( "MusicVol", value );
            OnMusicVolumeChangedEvent( value, fPrevValue );
        }
    }

    
    public static float SoundVolume
    {
        get
        {
            return m_SoundVolume;
        }
        set
        {
            float fPrevValue = m_SoundVolume;
            m_SoundVolume = value;
            LocalPlayerPrefs.SetFloat( "SoundVol", value );
            OnSoundVolumeChangedEvent( value, fPrevValue );
            UpdateFungusVoiceOverAudioLevel();
        }
    }


    private static void UpdateFungusVoiceOverAudioLevel()
    {
        // The voice-over volume is sound times master times 2.5, so the defaults of 0.4 and 1 give
        // 1.0.
        Fungus.WriterAudio.userVOVolume = SoundVolume * MasterVolume * 2.5f;
    }

    
    public static void TriggerMusicVolumeChangedEvent()
    {
        // Fires with the current music volume as both the new and the previous value, letting
        // listeners reapply it without a change.
        OnMusicVolumeChangedEvent( MusicVolume, MusicVolume );
    }


    public static UnityEngine.Resolution ScreenResolution
    {
        get
        {
            // Returns the first supported resolution that matches the saved width, height and
            // refresh rate exactly. With nothing saved, the zero defaults match none, so the
            // current resolution is returned.
            UnityEngine.Resolution? cResult = null;
            int iScreenWidth = LocalPlayerPrefs.GetInt("ScreenWidth", 0);
            int iScreenHeight = LocalPlayerPrefs.GetInt("ScreenHeight", 0);
            int iRefreshRate = LocalPlayerPrefs.GetInt( "RefreshRate", 0 );
            UnityEngine.Resolution[] cSupportedResolutions = UnityEngine.Screen.resolutions; 
            for (int i = 0; i < cSupportedResolutions.Length; ++i)
            {
                if ( cSupportedResolutions[i].width == iScreenWidth 
                  && cSupportedResolutions[i].height == iScreenHeight 
                  && cSupportedResolutions[i].refreshRate == iRefreshRate)
                {
                    cResult = cSupportedResolutions[i];
                    break;
                }
            }

            return cResult.HasValue ? cResult.Value : UnityEngine.Screen.currentResolution;
        }
        set
        {
            // Only stores the values; nothing here applies the resolution to the screen.
            LocalPlayerPrefs.SetInt( "ScreenWidth", value.width );
            LocalPlayerPrefs.SetInt( "ScreenHeight", value.height );
            LocalPlayerPrefs.SetInt( "RefreshRate", value.refreshRate );
        }
    }


    public static bool IsFullScreen
    {
        get
        {
            // Before anything is saved, the current fullscreen state is the default.
            return LocalPlayerPrefs.GetInt( "IsFullScreen", UnityEngine.Screen.fullScreen ? 1 : 0 ) == 1 ? true : false;
        }
        set
        {
            LocalPlayerPrefs.SetInt( "IsFullScreen", value ? 1 : 0 );
        }
    }


    public static GraphicSettings.OverallQuality VideoQuality
    {
        get
        {
            return (GraphicSettings.OverallQuality)LocalPlayerPrefs.GetInt("VideoQuality", (int)GraphicSettings.OverallQuality.ULTRA );
        }
        set
        {
            LocalPlayerPrefs.SetInt( "VideoQuality", (int)value );
        }
    }


    public static bool IsVsync
    {
        get
        {
            // The default is the current vSyncCount, and only a stored 1 reads true, so a
            // vSyncCount of 2 with nothing saved reads false.
            return LocalPlayerPrefs.GetInt( "IsVsync", UnityEngine.QualitySettings.vSyncCount ) == 1 ? true : false;
        }
        set
        {
            LocalPlayerPrefs.SetInt( "IsVsync", value ? 1 : 0 );
        }
    }


    public static int AntiAliasing
    {
        get
        {
            // Anti-aliasing is stored as given and defaults to 1.
            return LocalPlayerPrefs.GetInt( "AntiAliasing", 1 );
        }
        set
        {
            LocalPlayerPrefs.SetInt( "AntiAliasing", value );
        }
    }


    public static float GammaValue
    {
        get
        {
            return LocalPlayerPrefs.GetFloat( "Gamma", 1f );
        }
        set
        {
            LocalPlayerPrefs.SetFloat( "Gamma", value );
            // Gamma.GlobalGamma is updated only on set; reading the property does not apply the
            // saved value.
            Gamma.GlobalGamma = value;
        }
    }


    public static GraphicSettings.ShadowQuality Shadows
    {
        get
        {
            // Enum settings are stored as ints and cast back on read. The defaults are ULTRA video
            // quality, HARD_AND_SOFT shadows and High shadow resolution.
            return (GraphicSettings.ShadowQuality)LocalPlayerPrefs.GetInt( "Shadows", (int)GraphicSettings.ShadowQuality.HARD_AND_SOFT );
        }
        set
        {
            LocalPlayerPrefs.SetInt( "Shadows", (int)value );
        }
    }


    public static UnityEngine.ShadowResolution ShadowResolution
    {
        get
        {
            return (UnityEngine.ShadowResolution)LocalPlayerPrefs.GetInt( "ShadowResolution", (int)UnityEngine.ShadowResolution.High );
        }
        set
        {
            LocalPlayerPrefs.SetInt( "ShadowResolution", (int)value );
        }
    }
}
