// Stand-in for the Oculus Utilities' OVRCameraRig: a VR camera rig component; no headset is tracked here.
using UnityEngine;

/// <summary>The VR camera rig.</summary>
public class OVRCameraRig : MonoBehaviour
{
}
