/*
 * Lights a glyph while one or more towers use it and gives each tower its own particle effect.
 * ActivateGlyph and DeactivateGlyph must be paired per tower: m_ActiveCount counts activations,
 * and the on plane and light switch off only when the count returns to zero.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
public class FieldGlyph : MonoBehaviour
{
    protected int m_ActiveCount;

    public GameObject m_PlaneOn;

    public GameObject m_PlaneOff;

    public Light m_PointLight;

    public GameObject m_TowerParticlePrefab;

    private Dictionary<TowerNode_Building, GameObject> m_GlyphParticles = new Dictionary<TowerNode_Building, GameObject>();

    public virtual void ActivateGlyph(TowerNode_Building a_Tower)
    {
        if (this.m_TowerParticlePrefab != null)
        {
            // Dictionary.Add throws if the same tower activates twice without deactivating in
            // between. The effect is placed 0.2 units above the tower's local position and then
            // parented to the glyph.
            this.m_GlyphParticles.Add(a_Tower, UnityEngine.Object.Instantiate(this.m_TowerParticlePrefab, a_Tower.transform.localPosition + new Vector3(0f, 0.2f, 0f), Quaternion.identity) as GameObject);
            this.m_GlyphParticles[a_Tower].SetActive(true);
            this.m_GlyphParticles[a_Tower].transform.parent = base.transform;
        }
        this.m_PlaneOn.SetActive(true);
        if (this.m_PointLight != null)
        {
            this.m_PointLight.gameObject.SetActive(true);
        }
        this.m_ActiveCount++;
    }

    public virtual void DeactivateGlyph(TowerNode_Building a_Tower)
    {
        if (this.m_GlyphParticles.ContainsKey(a_Tower))
        {
            // The tower's effect is destroyed after one second rather than at once.
            UnityEngine.Object.Destroy(this.m_GlyphParticles[a_Tower], 1f);
            this.m_GlyphParticles.Remove(a_Tower);
        }
        // Decrements on every call, whether or not the tower had an effect, so calls must match
        // activations one for one.
        this.m_ActiveCount--;
        if (this.m_ActiveCount == 0)
        {
            this.m_PlaneOn.SetActive(false);
            if (this.m_PointLight != null)
            {
                this.m_PointLight.gameObject.SetActive(false);
            }
        }
    }
}
#pragma warning restore 168
#pragma warning restore 219
