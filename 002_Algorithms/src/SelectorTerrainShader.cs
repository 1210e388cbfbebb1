using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Swaps every child mesh to the simple terrain shader unless on an ultra-tier non-Android device,
/// and puts each material's original shader back on disable.
/// </summary>
public class SelectorTerrainShader : MonoBehaviour
{
    Shader m_OldShader;
    Dictionary<Material, Shader> m_OldShaders = new Dictionary<Material, Shader>();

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
                        // Each material's original shader is kept so it can be put back.
                        m_OldShader = r.sharedMaterial.shader;
                        m_OldShaders[r.sharedMaterial] = r.sharedMaterial.shader;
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
                Shader oldShader;
                if (m_OldShaders.TryGetValue(r.sharedMaterial, out oldShader) && r.sharedMaterial.shader != oldShader)
                {
                    r.sharedMaterial.shader = oldShader;
                }
            }
        }
    }
}
