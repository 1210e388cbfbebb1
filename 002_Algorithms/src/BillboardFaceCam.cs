using UnityEngine;
using System.Collections;

/// <summary>
/// Each LateUpdate, turns the object to face the reference camera, with a chosen camera axis as its
/// up.
/// </summary>
public class BillboardFaceCam : MonoBehaviour {
	
	private Camera referenceCamera;
	
	public bool reverseFace; 
	
	private bool m_bInitialised;
	
	protected Transform m_Transform;
	protected Transform m_CameraTransform;
	
	/// <summary>
	/// Chooses which camera-relative direction becomes the object's up vector.
	/// </summary>
	public enum Axis {up, down, left, right, forward, back};
	public Axis axis = Axis.up;
	
	protected Vector3 m_Face;
	protected Vector3 m_Axis;
	
	public bool onGizmoOrient;
	
	protected static Vector3 GetAxis (Axis refAxis){
		switch (refAxis){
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
		default:
			return Vector3.up;
		}
	}
	
	void Awake (){
		StartCoroutine (DelayedStart ());
	}

	// we do this so that the script can handle any logic that 
	// needs to be done on startup. It will basically poll until 
	// it sees a camera, and then bail
	IEnumerator DelayedStart()
	{
		m_Transform = transform;

		// Yields one frame per failed lookup and stops once a camera is found; m_Face and m_Axis
		// are set only after that.
		while(true)
		{
			// this will hook script up to the first active
			// screen manager camera each load - idea is that
			// we don't have to ref cameras from level to level
			if( referenceCamera == null || referenceCamera.enabled == false )
			{
				if( ScreenManager.m_Instance != null )
				{
					CameraControl screenCamControl = ScreenManager.m_Instance.getCameraControl(0);
					if( screenCamControl != null )
					{
						referenceCamera = screenCamControl.ScreenCamera;
					}
				}

				// fallback for non managed scenes
				if( referenceCamera == null )
				{
					referenceCamera = Camera.main;
				}
			}

			if(referenceCamera == null) 
			{
				yield return null;
			}
			else
			{
				m_CameraTransform = referenceCamera.transform;
				m_bInitialised = true;
			}
			
			if(m_bInitialised) break;
		}
	    
		// Looking along the camera's back vector makes the object's forward face the camera;
		// reverseFace makes it face the way the camera looks.
		m_Face = reverseFace ? Vector3.forward : Vector3.back;
		m_Axis = GetAxis (axis);
	}
	
	protected void LateUpdate (){
		if(!m_bInitialised) return;
		Look ();
	}
	
	void OnDrawGizmos (){
		// Gizmo orientation runs only after the runtime lookup has succeeded.
		if(!m_bInitialised ) return;
		
		if(onGizmoOrient ){
		    if(referenceCamera == null || referenceCamera.enabled == false)
			{
				if( ScreenManager.m_Instance != null )
				{
					referenceCamera = ScreenManager.m_Instance.getCameraControl(0).ScreenCamera;
				}
				
				// fallback for non managed scenes
				if( referenceCamera == null )
				{
					referenceCamera = Camera.main;
				}
			}
		
			m_Transform = transform;
		    m_CameraTransform = referenceCamera.transform;
		    m_Face = reverseFace ? Vector3.forward : Vector3.back;
		    m_Axis = GetAxis (axis);
		    
		    Look ();
		}
	}
	
	private void Look (){
		if(!m_bInitialised) return;
		// Aims one unit along the camera direction rather than at the camera position, so
		// billboards stay parallel to the view plane.
		Vector3 lookPosition = m_Transform.position + m_CameraTransform.rotation * m_Face;
		Vector3 eulerAngle = m_CameraTransform.rotation * m_Axis;
		m_Transform.LookAt (lookPosition, eulerAngle);
	}
}
