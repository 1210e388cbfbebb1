using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Fog-of-war manager. Handles the world FOW textures and the Unity3D script components responsible
/// for altering the textures.
/// </summary>
public class FogOfWarManager : MonoBehaviour
{

	public static event Action FogOfWarChanged;

	public static void FogOfWarChangedEvent()
	{
		if (null != FogOfWarChanged)
		{
			FogOfWarChanged();
		}
	}

	private static FogOfWarManager m_Instance = null;

	public Texture2D        m_FowLUT;
	public Texture2D        m_FowLUTR;                  // reversed fow look up table for reverse effect
	public GameObject       m_FowPlane;
	public GameObject       m_FowPlaneR;                // gameobject used to hold the reversed fow texture, same idea as above
	public Camera           m_Camera;
	
	public GameObject[]     m_StartingBlueTowers;       // for setting up initial uncovering of fog
	public GameObject[]     m_StartingRedTowers;        // for setting up initial uncovering of fog
	
    public bool             m_UsingFogOfWar = true;
    public float            m_FowUpdateDelay = 0.3f;

    private Color           m_SeeThruColour = new Color(0f, 0f, 0f, 0f);
    private Color           m_HalfBlackColour = new Color(0f, 0f, 0f, 0.4f);	// unsure if should be used, currently only small diff from full clear
	
	private Color           m_InitialColour;                                    // uses either half black or see through
    private bool[]          m_PreviousStates;

    void Awake()
    {
        m_Instance = this;
        // The match rules' fog option (the create-game page's choice) turns the fog on or off.
        m_UsingFogOfWar = GameManager.GetInstance().m_GameRules.m_FogOfWar;
        if (m_UsingFogOfWar)
        {
            m_InitialColour = m_HalfBlackColour;
        }
        else
        {
            m_InitialColour = m_SeeThruColour;
        }
        InitFOW();
    }
	
	
	

    void Start()
    {
        foreach (GameObject tower in m_StartingBlueTowers)
        {
            // Starting towers uncover a radius of 60 texels at full clear; blue towers write to
            // the normal texture and red towers to the reversed one.
            Uncover(tower, 60, false, false, true);
        }

        foreach (GameObject tower in m_StartingRedTowers)
        {
            Uncover(tower, 60, false, false, false);
        }
    }
	
	

    public static FogOfWarManager GetInstance()
    {
        // Falls back to a scene search when called before Awake has run, since Awake is what sets
        // the instance.
        if (null == m_Instance)
        {
            m_Instance = GameObject.FindObjectOfType(typeof(FogOfWarManager)) as FogOfWarManager;
        }
        return m_Instance;
    }

    void InitFOW()
    {
        // Both textures start at the initial colour, so with fog disabled every pixel is fully
        // see-through.
        ResetFOWTexture(m_FowLUT);
        ResetFOWTexture(m_FowLUTR);
    }

    void ResetFOWTexture(Texture2D a_FowLUT)
    {
        for (int i = 0; i < a_FowLUT.width; i++)
        {
            for (int j = 0; j < a_FowLUT.height; j++)
            {
                a_FowLUT.SetPixel(i, j, m_InitialColour);
            }
        }
        a_FowLUT.Apply();
    }

    //-----------------------------------------------------------------------------------------------
    // Exposed Properties
    //-----------------------------------------------------------------------------------------------
    
	public bool PointIsInFog (Vector3 a_WorldPosition)
	{
		if (!m_UsingFogOfWar)
		{
			return false;
		}
		
		Vector3 down = Vector3.down;
		// Multiplying down by -100 lifts the ray origin 100 units above the point, so the 100-unit
		// cast only reaches planes at or below the point's height.
		Vector3 p = a_WorldPosition + down * -100f;
		Ray ray = new Ray(p, down);
		RaycastHit hitInfo;
		
		// do a raycast to find the fow plane under the player and return true if the pixel there has any alpha
		GameObject fowPlane = ((m_FowPlane.activeInHierarchy) ? m_FowPlane : m_FowPlaneR);
		// Reads from whichever plane is active, so the answer follows the side currently shown and
		// not a given team.
		Texture2D fowTexture = ((m_FowPlane.activeInHierarchy) ? m_FowLUT : m_FowLUTR);
		if (fowPlane.GetComponent<Collider>().Raycast(ray, out hitInfo, 100f))
		{
			int x = (int) (hitInfo.textureCoord.x * fowTexture.width);
			int y = (int) (hitInfo.textureCoord.y * fowTexture.height);
			Color pixel = fowTexture.GetPixel(x, y);
			// Any non-zero alpha counts as fog, including the soft edge of an uncovered circle.
			if (pixel.a > 0.0f)
			{
				// this would mean the pixel has at least some alpha, return true, this counts as in the fog
				return true;
			}
		}
		return false;
	}

    public void Uncover(GameObject go, int radius, bool halfBlack, bool check, bool isBlue)
    {
		if (!m_UsingFogOfWar)
		{
			return;
		}
		
		Debug.Log("Uncovering some fog!");
		
		// do a raycast to find the fow plane under this game object
		Vector3 down = Vector3.down;
		Vector3 p = go.transform.position + down * -100f;
		Ray ray = new Ray(p, down);
		RaycastHit hitInfo;
		
		// find the appropriate fow plane to uncover
		GameObject fowPlane = ((isBlue) ? m_FowPlane : m_FowPlaneR);
		
		// have to be on other planes layer
		bool active = fowPlane.activeSelf;
		// A collider on an inactive object does not take raycasts, so the plane is switched on for
		// the cast and put back to its earlier state afterwards.
		fowPlane.SetActive(true);
		if (fowPlane.GetComponent<Collider>().Raycast(ray, out hitInfo, 100f))
		{
			Uncover(hitInfo.textureCoord.x, hitInfo.textureCoord.y, radius, halfBlack, check, isBlue);
			FogOfWarChangedEvent();
		}
		fowPlane.SetActive(active);
		
    }

    public void Uncover(float uvx, float uvy, int radius, bool halfBlack, bool check, bool isBlue)
    {
        Texture2D fowTexture = ((isBlue) ? m_FowLUT : m_FowLUTR);
        // UV coordinates are scaled to texels; for example uv (0.5, 0.25) on a 128x128 texture
        // gives texel (64, 32).
        Uncover((int)(uvx * fowTexture.width), (int)(uvy * fowTexture.height), radius, halfBlack, check, isBlue);
    }

    public void Uncover(int x, int y, int radius, bool halfBlack, bool check, bool isBlue)
    {
        Texture2D fowTexture = ((isBlue) ? m_FowLUT : m_FowLUTR);

        // With check set, a centre texel that is already clear skips the whole stamp.
        if (check)
        {
            if (fowTexture.GetPixel(x, y) == m_SeeThruColour)
            {
                return;
            }
        }

        // update on uncovering instead of every x seconds
        bool changed = false;

        // Distances are compared squared to avoid square roots; R is the radius squared.
        float R = radius * radius;
        if (radius > 1)
        {
            // The loop scans a square with an exclusive upper bound, so the circle loses its last
            // row and column by one texel.
            for (int i = x - radius; i < x + radius; i++)
            {
                for (int j = y - radius; j < y + radius; j++)
                {
                    Vector2 p1 = new Vector2(i, j);
                    Vector2 p2 = new Vector2(x, y);
                    float diff = (p1 - p2).sqrMagnitude;
                    if (diff < R)
                    {
                        // The outer 30% of squared distance is a fade ring. For radius 10 (R =
                        // 100), diff 85 gives an alpha factor of 1 - 15/30 = 0.5, times the
                        // initial alpha.
                        if (diff > R * 0.7f)
                        {
                            Color currentLUTValue = fowTexture.GetPixel(i, j);
                            if (currentLUTValue.a != 0.0f)
                            {
                                // Mathf.Min only lowers alpha, so overlapping uncovers never bring
                                // fog back.
                                Color color = new Color(0f, 0f, 0f, Mathf.Min(currentLUTValue.a, (1f - (R - diff) / (R * 0.3f)) * m_InitialColour.a));
                                fowTexture.SetPixel(i, j, color);
                                changed = true;
                            }
                        }
                        else
                        {
                            Color currentLUTValue = fowTexture.GetPixel(i, j);
                            if (currentLUTValue.a != 0.0f)
                            {
                                fowTexture.SetPixel(i, j, halfBlack ? m_HalfBlackColour : m_SeeThruColour);
                                changed = true;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            Color currentLUTValue = fowTexture.GetPixel(x, y);
            if (currentLUTValue.a != 0.0f)
            {
                fowTexture.SetPixel(x, y, m_SeeThruColour);
                changed = true;
            }
        }

        if (changed)
        {
            // Apply uploads the texture to the GPU and is costly, so it runs only when a pixel
            // changed.
            fowTexture.Apply();
        }
    }

    /// <summary>
    /// Each pass only waits; this coroutine changes no fog itself.
    /// </summary>
    IEnumerator FowUpdateTimer()
    {
        do
        {
            yield return new WaitForSeconds(m_FowUpdateDelay);

            yield return new WaitForEndOfFrame();
        }
        while (this.enabled);
    }
	
	//***************************************************************
	//*
	//*						FOW Saving and Restoring
	//*
	//***************************************************************
	
	public void Serialize(UnitySerializer a_US)
	{
		// We use one bit per pixel on the image to represent clear and at least partially fogged pixels.
		// To accommodate this we pack them together into a byte array since there are 8 bits in a byte :)
		
		List<byte> fogdata = new List<byte>();
		
		byte newByte = 0;
		// Pixels are packed most significant bit first, in column-major order (x outer, y inner),
		// and Deserialize must walk them in the same order.
		int pos = 7;		// we start at the 7th bit. 7, 6, 5, 4, 3, 2, 1, 0 (0 is rightmost)
		for (int i = 0; i < m_FowLUT.width; i++)
        {
            for (int j = 0; j < m_FowLUT.height; j++)
            {
                Color current = m_FowLUT.GetPixel(i, j);
				
				// Was the fog see through or at least partially fogged
				bool clearOrBlack = false;
				// Only fully transparent pixels store a 1; any partial fog is stored as 0, so
				// half-black and fade levels are lost on save.
				if (current.a == 0f)	// see through
				{
					clearOrBlack = true;
				}
				
				// Set the current bit accordingly to track this pixel
				SetBit(ref newByte, pos, clearOrBlack);
				
				// check if we've reached the end of a group of 8 pixels / the row, to roll over to the next byte
				if (pos == 0)
				{
					// roll over to a new byte
					pos = 7;
					fogdata.Add(newByte);
				}
				else
				{
					pos--;
				}
            }
        }
		
		// Need to do an extra roll over if the pixel collection didn't quite match up to how big our byte array is
		if (pos != 7)
		{
			fogdata.Add(newByte);
		}
		
		a_US.Serialize(fogdata.ToArray());
	}
	
	/// <summary>
	/// Only the blue texture is restored. The version argument is not read.
	/// </summary>
	public void Deserialize(UnitySerializer a_US, int a_DataSaveVersion)
	{
		byte[] fogData = a_US.DeserializeByteArray();
		
		int fogDataIndex = 0;			// which byte in the array are we looking at
		int fogDataPos = 7;				// starting at the 7th bit forumla for bit work
		for (int i = 0; i < m_FowLUT.width; i++)
        {
            for (int j = 0; j < m_FowLUT.height; j++)
            {
				// Data that is too short leaves the remaining pixels as they were, but still
				// applies what was written.
				if (fogDataIndex >= fogData.Length)
				{
					Debug.LogWarning("Got to the end of the byte array before setting all the pixels! Giving up now...");
					m_FowLUT.Apply();
					return;
				}
				
				// Restored fog takes the initial fog colour, as before the save.
				Color colour = m_InitialColour;
				
				// restore the bit at the correct position to see if it's set or not
				if (GetBit(fogData[fogDataIndex], fogDataPos))
				{
					// bit is set, set the fog pixel to clear
					colour = m_SeeThruColour;
				}
				m_FowLUT.SetPixel(i, j, colour);
				
				if (fogDataPos == 0)
				{
					fogDataPos = 7;
					fogDataIndex++;
				}
				else
				{
					fogDataPos--;
				}
			}
		}
		
		m_FowLUT.Apply();
	}
	
	
	private static void SetBit(ref byte a_Byte, int a_Position, bool a_Value)
    {
		if (a_Value)
     	   a_Byte = (byte)(a_Byte | (1 << a_Position));
     	else
     		a_Byte = (byte)(a_Byte & ~(1 << a_Position));
    }

	
    private static bool GetBit(byte a_Byte, int a_Position)
    {
	    if ((a_Byte & (1 << a_Position)) == 0)
			return false;

		return true;
    }

	public void DisableFog(bool a_Disable)
	{
	}
}
