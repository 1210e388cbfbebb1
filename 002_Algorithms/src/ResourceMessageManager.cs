/*
 * Holds four message movers for gold and gems gained and lost, and on Start stores itself in a
 * static field, so the most recently started instance is the one recorded.
 */
using UnityEngine;

public class ResourceMessageManager : MonoBehaviour
{
    public ResourceMessageMover m_GotGems;
    public ResourceMessageMover m_GotGold;
    public ResourceMessageMover m_LostGems;
    public ResourceMessageMover m_LostGold;

    protected static ResourceMessageManager m_Instance;

    public void Start()
    {
        ResourceMessageManager.m_Instance = this;
    }

    public static void GotGold()
    {
    }

    public static void LostGold()
    {
    }

    public static void GotGems()
    {
    }

    public static void LostGems()
    {
    }
}
