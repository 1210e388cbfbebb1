using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PowerBar : MonoBehaviour
{
    //when a new one is spawned, it will begin by falling FALL_HEIGHT amount in FALL_TIME seconds.
    protected const float FALL_TIME = 0.15f;
    protected const float FALL_HEIGHT = 6.0f;
    protected const float SHAKE_AMOUNT = 0.0f;

    //when the power bar is deleted, it will grow and fade away in DISOLVE_TIME seconds.
    protected const float DISOLVE_TIME = 0.25f;

	public GameObject m_CompassRose;
    public GameObject m_PowerMarker;
    public GameObject m_AimingComplex;      //the power bar gets rotated to point to the target, this is the transform that gets changed
    public GameObject m_LastShotMarker;     //In asym mode, the power bar displays a 'LastShotMarker' to show where you shot last
    public Renderer m_CompassRoseRenderer;  //the compass rose gets recolored to let the player know the validity of where they're shooting
    protected Material m_PowerBarMaterial;

    private const float MIN_MARKER_VALUE = 2.7f;
    private const float MAX_MARKER_VALUE = 10.6f;

    protected Transform m_LastShotMarkerTransform;
    protected Transform m_AimingComplexTransform;
    protected Transform m_Transform;        //want a cached transform for some lerping action


    //the compass rose gets colored to indicate whether where you're shooting is legal
	public Color m_CompassRoseColourLegal = Color.yellow;
	public Color m_CompassRoseColourIllegal = Color.red;
    
    
	//instance, in case we can destroy one that is fading out
    protected PowerBar m_Instance; 

    //we stuff all our materials in here and lerp their alpha to satisfy our fade routine
    protected Dictionary<Material, float> m_Materials = new Dictionary<Material, float>();

    //materials to fade, when we run an enable or disable call and alpha target is different
    public Renderer[] m_RenderersToColour;
	
	//so we know what we're fading to, and how fast
    protected float m_AlphaTarget = 1.0f;
	protected float m_CurrentAlpha = 0.0f;
	protected float m_CurrentTime = 0.0f;
	protected float m_FadeTime = 0.0f;
	
	//we won't disable until the disable animation plays, and we won't disable if the enable animation is still active
    protected bool m_IsActive = false;
	
    //where the thing is aiming
    public float m_Angle;      
	//How powerful will it be
    public float m_Power;      

    //power labels
    public UILabel m_PercentageLabel;       //how much power is being put into the throw (in percent)
    public UILabel m_CurrentPowerLabel;     //the actual power that will be applied by the throw

    public UILabel m_MinPowerLabel;
    public UILabel m_MaxPowerLabel;

    private float m_MinPower;
    private float m_MaxPower;

    //this bool is our flag to determine whether the power
    //bar is legal to throw - true, or illegal - false
    protected bool m_isLegal = true;
	
    private bool m_ValidThrow = true;

	void Awake ()
    {
        //grab all the materials we want to fade in and out
        Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>();

        foreach (Renderer rend in renderers)
        {
            // Each material's original tint alpha is kept so fades scale relative to it rather
            // than overwrite it.
            m_Materials.Add(rend.material, rend.material.GetColor("_TintColor").a);
        }

		// Leave these items disabled at start
		m_CompassRose.SetActive(false);
		m_AimingComplex.SetActive(false);
		m_LastShotMarker.SetActive(false);
        // Default power before any aiming input.
        m_Power = 0.5f;

	}
   protected void Start()
   {
        m_Transform = transform;
	    m_AimingComplexTransform = m_AimingComplex.transform;
	    m_LastShotMarkerTransform = m_LastShotMarker.transform;

	
        m_Instance = this;
        SetLegality(true, true);
		// m_IsActive is still false here, so this only hides the trajectory guide without playing
		// the dissolve.
		Disable ();
   }

    //legality is changeable in order to reset from a presentation sequence or isLegal-based changes. 
    // a_SkipCheck (default=false) checks whether the isLegal bool has changed.  the presentation sequences should enable this every time since they control the thrown arc of the projectiles
    public void SetLegality(bool a_isLegal, bool a_SkipCheck = false)
    {
        //check for a change
        //if the isLegal has changed or we're ignoring the change check...
        if (a_isLegal != m_isLegal || a_SkipCheck == true)
        {
            m_CompassRoseRenderer.material.SetColor("_TintColor", a_isLegal ? m_CompassRoseColourLegal : m_CompassRoseColourIllegal);

            //changing the bool to the current change..
            m_isLegal = a_isLegal;

        }
    }

    


    //SPAWN AND DISOLVE COROUTINES
    //spawn - dropping from above and toggling the bool to make sure we don't disable during the drop anim
    private IEnumerator SpawnPowerBar(Transform a_Target, float a_Rotation)
    {
        // Only local turn-based games outside the campaign restart at half power; others keep the
        // previous power.
        if (GameManager.Instance.IsOnlineGame || CampaignQuest.CampaignActive || !GameManager.Instance.m_GameRules.m_TurnBased)
        {
            UpdateBar(a_Rotation, m_Power);
        }
        else
        {
            UpdateBar(a_Rotation, 0.5f);
        }

        m_IsActive = true;
		m_CompassRose.SetActive (true);
	
		m_AlphaTarget = 1.0f;
		m_CurrentAlpha = 0.0f;
		m_CurrentTime = 0.0f;
		m_FadeTime = FALL_TIME;
	
	    //setting the powerbars position 
        m_Instance.m_Transform.position = a_Target.position + new Vector3(0, FALL_HEIGHT, 0);
	    //Let the falling commence
	    TweenPosition.Begin(m_Instance.m_Transform.gameObject, FALL_TIME, a_Target.position + Vector3.up);

        //wait for it to complete your fall
        yield return new WaitForSeconds(FALL_TIME);
    }
    private IEnumerator DisolvePowerBar()
    {
		TweenScale.Begin(m_Instance.m_Transform.gameObject, DISOLVE_TIME, Vector3.one*2 );
	
		m_CurrentTime = 0.0f;
		m_FadeTime = DISOLVE_TIME;
		m_AlphaTarget = 0.0f;
		
        yield return new WaitForSeconds(DISOLVE_TIME);

        // Hidden only after the fade and grow have finished.
        m_Instance.m_CompassRose.SetActive(false);
		m_Instance.m_AimingComplex.SetActive(false);
		m_Instance.m_LastShotMarker.SetActive(false);
        // Reset its scale
        TweenScale.Begin(m_Instance.m_Transform.gameObject, 0, Vector3.one);
    }
	
	//normal update
    void Update ()
    {
		//check for alpha lerp and perform action
		//If alpha is different from the target	
		if(m_CurrentAlpha!=m_AlphaTarget)
		{
			m_CurrentTime += Time.deltaTime;
			if(m_AlphaTarget==0.0f)
			{
				// Past the fade time the lerp clamps, so alpha lands exactly on the target and the
				// fade loop stops.
				m_CurrentAlpha = Mathf.Lerp(1.0f, m_AlphaTarget, m_CurrentTime / m_FadeTime);
			}
			else
			{
				m_CurrentAlpha = Mathf.Lerp(0.0f, m_AlphaTarget, m_CurrentTime / m_FadeTime);
			} 
		
	        // Assign new alphas to the renderer's material
	        foreach (KeyValuePair<Material, float> pair in m_Materials)
	        {
	            Color color = pair.Key.GetColor("_TintColor");
	            // A material with original alpha 0.8 at half fade gets 0.4.
	            color.a = pair.Value * m_CurrentAlpha;
				pair.Key.SetColor("_TintColor", color);
	        }
		}
    }
	
    //MAIN FUNCTIONS, ENABLE AND DISABLE
    //want to enable the powerbar
    public void Enable(TowerNode_Flinger a_Flinger, Transform a_Target, float a_LastShotAngle, float a_Rotation)
    {
        TrajectoryGuide.ShowGuide(true);

        // Cancel any dissolve still running and undo its grow and last-shot marker
        m_Instance.StopAllCoroutines();
        TweenScale.Begin(m_Instance.m_Transform.gameObject, 0, Vector3.one);
        m_Instance.m_LastShotMarker.SetActive(false);

        //launch the coroutine
        base.StartCoroutine(m_Instance.SpawnPowerBar(a_Target, a_Rotation));

        // Enable the aiming particles
        m_Instance.m_AimingComplex.SetActive(true);
        
        //Calculate the min and max power values - Power needs to be a percentage of the range instead of the range value itself.

        float projectileRange = a_Flinger.m_ProjectileRange + a_Flinger.RangeMod;
        // Minimum is 10% of range: a range of 50 gives labels 5 and 50.
        m_MinPower = projectileRange * 0.1f;
        m_MaxPower = projectileRange;

        m_MinPowerLabel.text = Mathf.CeilToInt(m_MinPower).ToString();
        m_MaxPowerLabel.text = Mathf.CeilToInt(m_MaxPower).ToString();

        // Values at or below -99999 mean there is no previous shot to mark.
        if (a_LastShotAngle > -99999.0f)
        {
            m_Instance.m_LastShotMarker.SetActive(true);
            // Give it a rotation
            m_Instance.m_LastShotMarkerTransform.rotation = Quaternion.Euler(0.0f, a_LastShotAngle, 0.0f);
        }
    }
	
	//called by script onAction
    public void Disable()
    {
        // The flag stops a second dissolve from starting while one is already running.
        if (m_Instance.m_IsActive)
        {
            m_Instance.m_IsActive = false;
            m_Instance.StartCoroutine(m_Instance.DisolvePowerBar());
        }

        TrajectoryGuide.ShowGuide(false);
    }

	
    //Called to update the UI transform
    public void UpdateBar(float a_Angle, float a_Power = 0.0f)
    {
        m_Angle = a_Angle;
        m_Power = a_Power;

        // Quick sanitise
        m_Power = Mathf.Clamp(m_Power, 0.1f, 1.0f);
		
        // Sort out the percentage...
        float percentage = Mathf.RoundToInt(Mathf.InverseLerp(0.1f, 1.0f, m_Power) * 100.0f);
        // ...and set the percentage label
        m_PercentageLabel.text = percentage.ToString() + "%";

        // Set the Power label... Is it on screen?
        if (percentage > 3.0f && percentage < 97.0f)
        {
            // Turn on the current power object...
            m_CurrentPowerLabel.gameObject.SetActive(true);

            // ...set the power label...
            m_CurrentPowerLabel.text = Mathf.RoundToInt(Mathf.Lerp(0.0f, m_MaxPower, m_Power)).ToString();
        }
        else
        {
            // Turn off the current power object...
            m_CurrentPowerLabel.gameObject.SetActive(false);
        }

        // Move the power marker
        m_PowerMarker.transform.localPosition = new Vector3(0.0f, 0.0f, (MAX_MARKER_VALUE - MIN_MARKER_VALUE) * m_Power + MIN_MARKER_VALUE);

        // Give it a rotation
        m_Instance.m_AimingComplexTransform.rotation = Quaternion.Euler(0, a_Angle, 0.0f);

        // Reads the angle back from the rotation so it is stored in the 0 to 360 range.
        m_Angle = m_Instance.m_AimingComplexTransform.rotation.eulerAngles.y;
    }
}
