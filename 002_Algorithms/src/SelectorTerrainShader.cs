using UnityEngine;

/// <summary>
/// Swaps every child mesh to the simple terrain shader unless on an ultra-tier non-Android device,
/// and puts one shader back on disable.
/// </summary>
public class SelectorTerrainShader : MonoBehaviour
{
    Shader m_OldShader;

    void Start()
    {
            if(!JALVIBEXQuality.IsUltraHighPerformanceDevice() || Application.platform == RuntimePlatform.Android)
            {
                Shader replacementShader = Shader.Find("Blowfish/SCC/Terrain/Terrain Simple 4");
                MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>(true);
                foreach(MeshRenderer r in renderers)
                {
                    // Edits shared materials, so every user of those materials changes and the
                    // change persists.
                    if(r.sharedMaterial.shader != replacementShader)
                    {
                        // Only the last differing shader is kept, so mixed originals all get that
                        // one back.
                        m_OldShader = r.sharedMaterial.shader;
                        r.sharedMaterial.shader = replacementShader;
                    }
                }
            }
    }

    void Update()
    {

    }

    void OnDisable()
    {
        if (m_OldShader != null)
        {
            MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>(true);
            foreach (MeshRenderer r in renderers)
            {
                if (r.sharedMaterial.shader != m_OldShader)
                {
                    r.sharedMaterial.shader = m_OldShader;
                }
            }
        }
    }
}
