using UnityEngine;
using System.Collections;

public class PreGameplay : MonoBehaviour
{
    public UISprite[] m_Bars;
	protected static PreGameplay instance;
    protected int m_BarWidth;
    protected bool m_Destroying = false;

    // Use this for initialization
    void Start ()
    {
	    instance = this;
        // Full bar width is captured before the bars are shrunk to 1.
        m_BarWidth = m_Bars[0].width;

        for (int i = 0; i < m_Bars.Length; i++)
        {
            m_Bars[i].width = 1;
        }

        // Make sure the script doesn't die on the next level load
        DontDestroyOnLoad(gameObject);
        JALVIBEXApplication.LoadLevel(JALVIBEXApplication.levelToLoadAfterBlank);
    }

    protected void LateUpdate()
    {
        // A new coroutine starts each frame until the object is gone; the first to finish destroys
        // it three frames later.
        StartCoroutine(DelayedDestroy());
        m_Destroying = true;
    }

    protected IEnumerator DelayedDestroy()
    {
        // Shouldn't need to do this, but Unity seems to be creating extra PreGameplays
        yield return null;
        yield return null;
        yield return null;
        Destroy(gameObject);
    }

    public static void UpdateLoadingBar(int a_BarID, float a_Progress)
    {
        // Calls before Start or after destruction are ignored.
        if(instance == null)
        {
            return;
        }

        // a_Progress from 0 to 1 scales the full width: 0.5 of 200 gives 100.
        instance.m_Bars[a_BarID].width = Mathf.CeilToInt(a_Progress * instance.m_BarWidth);
    }
}
