/*
 * Once on Start, reads ControllerManager.IsVRMotionController. When it is true, the first array's
 * objects are activated and the second's deactivated; when false, the reverse. Null entries are
 * skipped. Later changes to the controller type are not reflected.
 */
using UnityEngine;

public class VR_HideShowForMotionController : MonoBehaviour {

	void Start ()
    {
        bool _IsVRMotionController = ControllerManager.IsVRMotionController;

        foreach (GameObject _Object in m_ShowForVRMotionController)
        {
            if (_Object != null)
                _Object.SetActive(_IsVRMotionController);
        }

        foreach (GameObject _Object in m_HideForVRMotionController)
        {
            if (_Object != null)
                _Object.SetActive(!_IsVRMotionController);
        }
    }

    [SerializeField]
    private GameObject[] m_ShowForVRMotionController;

    [SerializeField]
    private GameObject[] m_HideForVRMotionController;
}
