/*
 * Holds inspector-assigned references to a mesh renderer and a VR material.
 */
using UnityEngine;

public class VR_MaterialSwitch : MonoBehaviour
{
    public MeshRenderer m_Renderer;
    public Material m_VRMaterial;

    private void Start()
    {
    }
}
