/*
 * Keeps the EasyDecal on this object unbaked for a frame and then bakes it. This happens when the
 * environment manager reports it is initialised and again whenever the object becomes visible.
 */
using UnityEngine;
using ch.sycoforge.Decal;

public class ApplyDecalPrefab : MonoBehaviour
{
    private EasyDecal m_DecalPrefab;
    private int m_Counter = 1;

	private void Awake()
	{
	    m_DecalPrefab = this.GetComponent<EasyDecal>();
	}

    private void Update()
    {
        // Implementation of delayed baking - waits 1 frame before baking!
        if ( m_Counter-- == 0)
        {
            // Starting from 1, the first Update drops the counter to 0 without baking and the
            // second bakes and leaves -1; it then stays negative until reset.
            m_DecalPrefab.Baked = true;
        }
    }

    private void OnBecameVisible()
    {
        m_Counter = 1;
        m_DecalPrefab.Baked = false;
    }

    protected void Start()
    { 
        EnvironmentManager.Instance.FireOnInitialisedOrNow( this.MakeBaked );
    }

    private void MakeBaked()
    {
        m_Counter = 1;
        m_DecalPrefab.Baked = false;
    }
}
