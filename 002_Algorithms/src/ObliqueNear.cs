/*
 * Before each cull, bends the camera's projection so its near clip plane lies on a plane through
 * the plane Transform's position, facing world down.
 */
using UnityEngine;

public class ObliqueNear : MonoBehaviour {

	[SerializeField] private Transform plane;

	private Matrix4x4 CalculateObliqueMatrix (Matrix4x4 projection, Vector4 clipPlane) {
    // q is the clip-space corner opposite the plane, set by the signs of its normal, taken back
    // into camera space.
    Vector4 q = projection.inverse * new Vector4(
        Mathf.Sign(clipPlane.x),
        Mathf.Sign(clipPlane.y),
        1.0f,
        1.0f
    );
    // Scaling by 2 over dot(plane, q) makes q land on the far plane of the new matrix.
    Vector4 c = clipPlane * (2.0F / (Vector4.Dot (clipPlane, q)));
    // third row = clip plane - fourth row
    projection[2] = c.x - projection[3];
    projection[6] = c.y - projection[7];
    projection[10] = c.z - projection[11];
    projection[14] = c.w - projection[15];

    return projection;
	}

	void OnPreCull()
	{
		Matrix4x4 m_Proj = GetComponent<Camera>().projectionMatrix;
		Matrix4x4 m_WorldMaxtrix = GetComponent<Camera>().worldToCameraMatrix;
		Vector3 center = m_WorldMaxtrix.MultiplyPoint(plane.position);
		Vector3 direction = m_WorldMaxtrix.MultiplyVector(-Vector3.up);
		direction.Normalize();
		Vector4 planeInCameraSPace = direction;
		// With w = -dot(n, center), the plane equation n·p + w is zero at the Transform's
		// position.
		planeInCameraSPace.w = -Vector3.Dot(direction, center);
		
		GetComponent<Camera>().projectionMatrix = CalculateObliqueMatrix(m_Proj, planeInCameraSPace);
	}
}
