/*
 * On Start, hands the download helper a callback; when the helper invokes it, the
 * scConsoleManagersInit scene is loaded.
 */
using UnityEngine;

public class AndroidLoadOBBThenProceed : MonoBehaviour
{
    public DownloadObbHelper m_DownloadOBBHelper;

    private void Start()
    {
        m_DownloadOBBHelper.StartDownloadingAndroidOBB( LoadIntoFirstScene );
    }
    
    private void LoadIntoFirstScene()
    {
        JALVIBEXApplication.LoadLevel( "scConsoleManagersInit" );
    }
}
