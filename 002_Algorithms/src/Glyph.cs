/*
 * A FieldGlyph that tints every child renderer's materials and its point light with m_GlyphColor
 * during Awake, then hides m_PlaneOn. The switch on m_Glyph leaves every case empty, so all glyph
 * types look the same. Activation raises child particle emission to 8, and deactivation drops it
 * to 0.1 only once m_ActiveCount reads zero.
 */
using UnityEngine;

public class Glyph : FieldGlyph
{
	public enum GlyphType
	{
		Force=0,
		Shield,
		Bolstering,
	}

	public GlyphType m_Glyph;
	// starting glyph color
	private Color m_GlyphColor = Color.white;

	void Awake()
	{
		switch (m_Glyph)
		{
			case GlyphType.Force:
				break;
			case GlyphType.Shield:
				break;
			case GlyphType.Bolstering:
				break;
		}
		
		ConfigureGlyph();
		
		m_PlaneOn.SetActive(false);
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    public void ConfigureGlyph()
    {
        // GetComponentsInChildren includes this object's own renderers. Reading .materials gives
        // each renderer its own material instances, so the tint does not change shared assets.
        Renderer[] rendererComponents = gameObject.GetComponentsInChildren<Renderer>();

        for (int index = 0; index < rendererComponents.Length; ++index)
        {
            if (rendererComponents[index] != null)
            {
                for (int mat = 0; mat < rendererComponents[index].materials.Length; ++mat)
                {
                    Material material = rendererComponents[index].materials[mat];

                    if (material != null)
                    {
                        Debug.LogWarning("This happened with glyphywifyies");
                        // Only shaders that expose _TintColor respond to this.
                        material.SetColor("_TintColor", m_GlyphColor);
                    }
                }
            }
        }
		
		m_PointLight.color = m_GlyphColor;
    }

    public override void ActivateGlyph(TowerNode_Building a_Tower)
    {
        base.ActivateGlyph(a_Tower);
        ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particleSystems.Length; ++i)
        {
            particleSystems[i].emissionRate = 8;
        }
    }

    public override void DeactivateGlyph(TowerNode_Building a_Tower)
    {
        base.DeactivateGlyph(a_Tower);
        
        // The count is read after the base call has run, so emission stays at 8 while this check
        // finds it above zero.
        if (m_ActiveCount == 0)
        {
            ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
                
            for (int i = 0; i < particleSystems.Length; ++i)
            {
                 particleSystems[i].emissionRate = 0.1f;
            }
        }
    }
}
