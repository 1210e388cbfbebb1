/*
 * On enable, destroys the listed post and image effect components when quality is low or the
 * Android flag is set.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class scrPostEffectsRemover : UnityEngine.MonoBehaviour 
{
  public UnityStandardAssets.ImageEffects.PostEffectsBase[] m_EffectsToRemove;
  public UnityStandardAssets.ImageEffects.ImageEffectBase[] m_ImageEffectsToRemove;
  public JALVIBEXQualityLevel m_RemoveBelow = JALVIBEXQualityLevel.Ultra;

  public bool m_RemoveImageEffects = true;

  public bool m_RemoveForAndroid = true;

  private void OnEnable()
  {
    // The flag alone is enough; with it on, removal happens at any quality.
    if (JALVIBEXQuality.CurrentQualityLevel < m_RemoveBelow || m_RemoveForAndroid)
    {
      foreach (var e in m_EffectsToRemove)
      {
        Destroy(e);
      }
      // Image effects are removed only when both this flag and the condition above hold.
      if (m_RemoveImageEffects)
      {
        foreach (var e in m_ImageEffectsToRemove)
        {
          Destroy(e);
        }
      }
    }
  }
}
