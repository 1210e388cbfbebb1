using UnityEngine;

public class LookAtCam : MonoBehaviour {
	public enum Axis { up, down, left, right, forward, back } ;
	protected Transform m_Transform; 
	protected Transform m_CameraTransform;
	protected Vector3 m_Face;
	protected Vector3 m_Axis;

    //the camera to look at (defaults to the first screen camera)
    private Camera referenceCamera;
	
	//Face the camera away and just mirror it
	public bool reverseFace = false;
	
	//What axis do we want to sync up with the camera?
	public Axis axis = Axis.up;

	//grab the axis info out of the enum for code readability later
	protected static Vector3 GetAxis( Axis refAxis)
	{
		switch(refAxis)
		{
		case Axis.down:
			return Vector3.down;
		case Axis.forward:
			return Vector3.forward;
		case Axis.back:
			return Vector3.back;
		case Axis.left:
			return Vector3.left;
		case Axis.right:
			return Vector3.right;
		}
		
		// default is Vector3.up
		return Vector3.up;
	}
	
	// Use this for initialization
	protected void Awake ()
    {
		// Falls back to the first player's screen camera when none is set.
		if (referenceCamera == null)
			referenceCamera = ScreenManager.m_Instance.getCameraControl(0).ScreenCamera;

		m_Transform = transform;
		m_CameraTransform = referenceCamera.transform;
		// Back makes the sprite's front face the camera; forward turns it away, mirroring it.
		m_Face = reverseFace ? Vector3.forward : Vector3.back;
		m_Axis = GetAxis(axis);
		
	}
	
	

    protected void LateUpdate()
    {
		// Aims along the camera's facing from the sprite's own position, so the sprite stays
		// parallel to the camera plane instead of pointing at the camera.
		Vector3 target = m_Transform.position + m_CameraTransform.rotation * m_Face;
		// The chosen axis is taken in camera space so the sprite rolls with the camera.
		Vector3 worldUp = m_CameraTransform.rotation * m_Axis;
		
		m_Transform.LookAt(target, worldUp);
	}

}
