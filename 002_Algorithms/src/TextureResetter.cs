/*
 * Holds an inspector-assigned material array and declares no methods.
 */
using UnityEngine;

public class TextureResetter : MonoBehaviour
{
    public Material[] m_Materials;
}
