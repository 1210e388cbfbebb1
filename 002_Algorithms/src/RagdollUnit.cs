using UnityEngine;

public class RagdollUnit : MonoBehaviour
{
    public Rigidbody m_CenterMass;      //the rigid body of the unit to be tossed many feet in the air
    public GameObject m_Gibs;
    public GameObject m_Skin;           //the unit itself, will be hidden when exploding
    private int m_CorpseCount = 0;      //once there's more than two corpses in a unit, start exploding batches

    private int m_PlayerID;
    public int PlayerID { get { return m_PlayerID; } set { m_PlayerID = value; } }

    void Start()
    {
        // Below medium quality no ragdoll effects run and nothing is registered.
        if (JALVIBEXQuality.CurrentQualityLevel < JALVIBEXQualityLevel.Medium)
        {
            return;
        }

        //Alert the manager that we're here if he's here already
        if (RagdollGibManager.m_Instance != null)
        {
            RagdollGibManager.m_Instance.AddRagdoll(gameObject);
        }
    }

    //called by the power barrel controller, sets the ragdoll in flight
    public void Throw(Vector3 a_ExplosiveLocation, float a_ExplosiveForce)
    {
        if (JALVIBEXQuality.CurrentQualityLevel < JALVIBEXQualityLevel.Medium)
        {
            return;
        }

        //add one to the current corpse amount
        m_CorpseCount++;

        //check for enough corpses to really explode things
        if (m_CorpseCount > 2 && m_Gibs != null)
        {
            DoGibs(a_ExplosiveLocation, a_ExplosiveForce * 0.05f);
        }
        else
        {
            m_CenterMass.AddExplosionForce(a_ExplosiveForce, a_ExplosiveLocation, 0.0f, 2.0f, ForceMode.Impulse);
        }
    }

    public void Punch(Vector3 a_PunchingForce)
    {
        if (JALVIBEXQuality.CurrentQualityLevel < JALVIBEXQualityLevel.Medium)
        {
            return;
        }

        //apply a force just to look silly
        m_CenterMass.AddForce(a_PunchingForce, ForceMode.Impulse);
    }


    //Called with large blasts and too many corpses in a batch, flies gibs everywhere to look gross
    public void DoGibs(Vector3 a_ExplosiveLocation, float a_ExplosiveForce)
    {
        if (JALVIBEXQuality.CurrentQualityLevel < JALVIBEXQualityLevel.Medium)
        {
            return;
        }

        //move the gibs to the center of the model
        m_Gibs.transform.position = m_CenterMass.transform.position;
        m_Gibs.transform.rotation = m_CenterMass.transform.rotation;

        //hide the original body
        m_Skin.SetActive(false);
        m_CenterMass.gameObject.SetActive(false);
        //show the gibs
        m_Gibs.SetActive(true);

        //Start the body exploding
        Rigidbody[] rigidBodys = m_Gibs.GetComponentsInChildren<Rigidbody>();

        //explode all the bits with a united force
        foreach (Rigidbody gibPart in rigidBodys)
        {
            //don't want the gibs following the corpse
            gibPart.gameObject.transform.parent = null;

            if (RagdollGibManager.m_Instance != null)
            {
                // Registering each part lets the manager cap and recycle them.
                RagdollGibManager.m_Instance.AddGib(gibPart.gameObject);
            }

            //blast the bits in the direction specified by some outside force
            gibPart.AddExplosionForce(a_ExplosiveForce, a_ExplosiveLocation, 0.0f, 1.0f, ForceMode.Impulse);
        }
    }

    public void SetAsElectrocuted()
    {
        UnitMatSwapper mswapper = GetComponent<UnitMatSwapper>();
        if (mswapper != null)
        {
            mswapper.ChangeToBurnt();
        }
    }
}
