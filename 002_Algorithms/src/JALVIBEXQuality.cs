/*
 * Maps the Android GPU family, read once, to one of four quality tiers, stores that tier through
 * SecurePlayerPrefs and, on the first read, applies the matching Unity quality level. The tier
 * checks all call PrepareAttributes first, so detection happens lazily on whichever of them is
 * used first. On other platforms no detection runs, and every device counts as low.
 */
using System.Collections;
using UnityEngine;

public class JALVIBEXQuality : MonoBehaviour
{
    public static QualityLevel m_Low = QualityLevel.Simple;
    public static QualityLevel m_Medium = QualityLevel.Good;
    public static QualityLevel m_High = QualityLevel.Beautiful;
    public static QualityLevel m_UltraHigh = QualityLevel.Fantastic;

    /// <summary>
    /// When set before detection runs, forces the device to be treated as Tegra version 5, the
    /// medium tier; it has an effect only on Android.
    /// </summary>
    public static bool m_NvidiaHack = false;
    
    private static ArrayList highPerformanceDevices = new ArrayList() {};
    private static ArrayList standardPerformanceDevices = new ArrayList() {};
    private static ArrayList lowPerformanceDevices = new ArrayList() {};

    private static bool m_IsTegra = false;
    private static int m_TegraVersion = -1;
    private static bool m_IsPrepped = false;
    private static bool m_AndroidAttributesPrepated = false;


    private const string QUALITY_SETTING_PPREF_KEY = "CurrentQualitySettingSecurePlayerPrefs_v02";


    public static JALVIBEXQualityLevel CurrentQualityLevel
    {
        // Each read recomputes the tier and writes it to the pref before returning the stored
        // value, so any value set earlier is replaced by the detected one.
        get
        {
            PrepareAttributes();

            if ( IsLowPerformanceDevice() )
            {
                CurrentQualityLevel = JALVIBEXQualityLevel.Low;
            }
            else if ( IsStandardPerformanceDevice() )
            {
                CurrentQualityLevel = JALVIBEXQualityLevel.Medium;
            }
            else if ( IsHighPerformanceDevice() )
            {
                CurrentQualityLevel = JALVIBEXQualityLevel.High;
            }
            else if ( IsUltraHighPerformanceDevice() )
            {
                CurrentQualityLevel = JALVIBEXQualityLevel.Ultra;
            }
            else
            {
                Debug.LogError( "Error - this device is not a low, high or standard quality level! This should be fixed in JALVIBEXQuality script!" );
                CurrentQualityLevel = JALVIBEXQualityLevel.Low;
            }

            if ( !m_IsPrepped )
            {
                // The flag is set before ApplySettings runs because ApplySettings reads this
                // property again; setting it afterwards would recurse without end.
                m_IsPrepped = true;
                ApplySettings();
            }

            return (JALVIBEXQualityLevel)SecurePlayerPrefs.GetInt( QUALITY_SETTING_PPREF_KEY, (int)0 );
        }
        set
        {
            SecurePlayerPrefs.SetInt( QUALITY_SETTING_PPREF_KEY, (int)value );
        }
    }


    public static bool IsLowPerformanceDevice()
    {
        PrepareAttributes();
        
        // True whenever the device is not Tegra, which includes every non-Android platform, or is
        // a Tegra below version 5, or when Nv3DVChecker.isEnabled() returns true.
        return ( !m_IsTegra ||
                ( m_IsTegra &&
                  (
                    m_TegraVersion < 5
                    || Nv3DVChecker.isEnabled()
                  )
                )
               );
    }
    
    public static bool IsStandardPerformanceDevice()
    {
        PrepareAttributes();
        return ( m_IsTegra && m_TegraVersion == 5 );
    }
    
    public static bool IsHighPerformanceDevice()
    {
        PrepareAttributes();
        return ( m_IsTegra && m_TegraVersion == 6 );
    }

    public static bool IsUltraHighPerformanceDevice()
    {
        PrepareAttributes();
        return ( m_IsTegra && m_TegraVersion > 6 );
    }

    private static void PrepAndroidAttributes()
    {
        if ( Application.platform == RuntimePlatform.Android )
        {
            // GpuFamily values -1 and -2 count as not Tegra; any other value is treated as Tegra.
            m_IsTegra = ( (int)nvsyscaps.GpuFamily != -1 && (int)nvsyscaps.GpuFamily != -2);
            m_TegraVersion = -1;
                
            if ( m_IsTegra )
            {
                // Version 3 covers a Tegra family not listed below, which ranks as low. TEGRA2 to
                // TEGRA4I map to 4 through 7, so only TEGRA4I reaches the ultra tier.
                m_TegraVersion = 3;
                if ( nvsyscaps.GpuFamily == nvsyscaps.Nv_TegraGpuFamily.TEGRA2 )
                {
                    m_TegraVersion = 4;
                }
                else if (nvsyscaps.GpuFamily == nvsyscaps.Nv_TegraGpuFamily.TEGRA3 )
                {
                    m_TegraVersion = 5;
                }
                else if (nvsyscaps.GpuFamily == nvsyscaps.Nv_TegraGpuFamily.TEGRA4 )
                {
                    m_TegraVersion = 6;
                }
                else if (nvsyscaps.GpuFamily == nvsyscaps.Nv_TegraGpuFamily.TEGRA4I )
                {
                    m_TegraVersion = 7;
                }
            }

            if ( m_NvidiaHack )
            {
                m_IsTegra = true;
                m_TegraVersion = 5;
            }
            
            Debug.Log( "Graphics Device: Tegra - " + m_IsTegra + ", Version - " + m_TegraVersion );
        }
    }
    
    private static void PrepareAttributes()
    {
        // Detection runs once per process, so changing m_NvidiaHack after the first check has no
        // effect.
        if (!m_AndroidAttributesPrepated)
        {
            m_AndroidAttributesPrepated  = true;
            PrepAndroidAttributes();
        }
    }

    /// <summary>
    /// Selects the Unity quality level for the stored tier using the four static fields, then logs
    /// the elapsed time. Each comparison reads CurrentQualityLevel again, which re-detects the tier
    /// and rewrites the pref every time.
    /// </summary>
    public static void ApplySettings()
    {
        System.DateTime cTimeA = System.DateTime.Now;
        Debug.Log("Start Quality Selector");

        if ( (int)JALVIBEXQuality.CurrentQualityLevel == (int)JALVIBEXQualityLevel.Low )
        {
            QualitySettings.currentLevel = JALVIBEXQuality.m_Low;
        }

        
        if ( JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Medium )
        {
            QualitySettings.currentLevel = JALVIBEXQuality.m_Medium;
        }

        
        if ( JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.High )
        {
            QualitySettings.currentLevel = JALVIBEXQuality.m_High;
        }


        if ( JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Ultra )
        {
            QualitySettings.currentLevel = JALVIBEXQuality.m_UltraHigh;
        }

        System.DateTime cTimeB = System.DateTime.Now;
        Debug.Log("End Quality Selector - " + QualitySettings.currentLevel + ". Took " + (cTimeB - cTimeA) + ".");
    }
}
