/*
 * Lets one VR controller grab a wheel or a bar mesh and turn its motion into a signed board-tilt
 * amount. Entering the trigger of a mesh named "Wheel_mesh" or "Bar_mesh" records that target.
 * LateUpdate reads the trigger button each frame while tilt mode is on. It measures how far the
 * controller has swept around the target since the last frame and passes that to DoBoardTilt. The
 * static flags are shared by the left and right instances. Tilt mode ends on trigger release or on
 * leaving the collider, whichever comes last.
 */
using UnityEngine;

public class VR_BoardTiltGrabber : MonoBehaviour
{
	[SerializeField] private bool m_IsLeftController = false;

	/// <summary>
	/// Static, so a trigger held on either controller counts for both instances and for DoingTilt.
	/// </summary>
	private static bool m_IsHeldDown = false;

	private bool m_TiltMode = false;

	private Vector3 m_LastRotation = Vector3.zero;

	private Transform m_RotationHelper;

	private Transform m_ThisControllerTransform;

	/// <summary>
	/// Static lock checked in OnTriggerEnter, so a second controller cannot grab while the flag is
	/// set.
	/// </summary>
	private static bool m_TiltingInUse = false;

	public static bool TiltingInUse
	{
		get{ return m_TiltingInUse; }
	}

	private Transform m_WheelTransform;

	private bool m_TurningWheel = true;

	/// <summary>
	/// Records that the controller left the collider while the trigger was held, so the exit is
	/// acted on at release.
	/// </summary>
	private bool m_TriggerColliderExited = false;

	public static bool DoingTilt
	{
		get{ return m_IsHeldDown; }
	}

	private Vector3 m_LastControllerPosition;

	private float m_LastVibrateTime;

	private float m_TravelSinceLastVibrate;

	private void Start()
	{
		// The helper is parented to this controller with an identity local transform. It is left
		// unparented if the camera manager has no transform for this side.
		if (m_RotationHelper == null)
		{
			m_RotationHelper = new GameObject("VR Rotation Helper").transform;

			m_ThisControllerTransform = (m_IsLeftController ? 
				MonoBehaviourSingleton<UniversalVRCameraManager>.Instance.m_LeftControllerTransform : 
				MonoBehaviourSingleton<UniversalVRCameraManager>.Instance.m_RightControllerTransform);

			if (m_ThisControllerTransform != null)
			{	
				m_RotationHelper.parent = m_ThisControllerTransform; 
				
				m_RotationHelper.localPosition = Vector3.zero;
				m_RotationHelper.localScale = Vector3.one; 
				m_RotationHelper.localRotation = Quaternion.identity;
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		// Grabbing is allowed only with VR motion controllers, with the book not in a dialog, with
		// no tilt in use, and while the build menu is not aiming.
		if (	ControllerManager.IsVRMotionController 
		    && 	BookManager.Instance != null 
			&& 	BookManager.Instance.IsInDialog == false 
			&& 	m_TiltingInUse == false 
			&& 	ScreenManager.m_Instance != null
			&& 	ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_isAiming == false)
		{
			if (other.gameObject.name == "Wheel_mesh")
			{
				m_WheelTransform = other.transform;

				SetupForTilting(other.GetComponent<VR_BoardTiltReceiver>());

				m_TurningWheel = true;
			}
			else if (other.gameObject.name == "Bar_mesh")
			{
				m_WheelTransform = other.transform;

				SetupForTilting(other.GetComponent<VR_BoardTiltReceiver>());

				m_TurningWheel = false;
			}
		}
	}

	private void SetupForTilting(VR_BoardTiltReceiver a_Receiver)
	{
	}

	private void OnTriggerExit(Collider other)
	{
		if (m_TiltMode)
		{
			// Only an exit from the same kind of mesh that was grabbed counts.
			if (m_TurningWheel && other.gameObject.name == "Wheel_mesh" || !m_TurningWheel && other.gameObject.name == "Bar_mesh")
			{
				m_TriggerColliderExited = true;

				// While the trigger is held, leaving is deferred to the GetButtonUp branch in
				// LateUpdate.
				if (m_IsHeldDown == false)
				{
					LeaveTiltMode();
				}
			}
		}
	}

	private void LeaveTiltMode()
	{
		m_TiltMode = false;
		m_TiltingInUse = false;

		// When paused, one pointer set is shown. Otherwise it is the other set, unless the book is
		// active, in which case the pointers are left as they are.
		if (PauseGamePanel_TEMP.IsPaused)
		{
			MonoBehaviourSingleton<UniversalVRCameraManager>.Instance.ShowPointers(true, false);
		}
		else if (!MonoBehaviourSingleton<BookManager>.Instance.IsActive)
		{
			MonoBehaviourSingleton<UniversalVRCameraManager>.Instance.ShowPointers(false, true);
		}

		if (m_WheelTransform != null)
		{
			VR_BoardTiltReceiver _Receiver = m_WheelTransform.GetComponent<VR_BoardTiltReceiver>();

			if (_Receiver != null)
			{
				_Receiver.ChangeMaterial(false);
			}
		}
	}

	private void LateUpdate()
	{
		if (m_TiltMode)
		{
			VRController _VRController = m_IsLeftController ? MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetLeftVRController : MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetRightVRController;
			if (_VRController != null)
			{
				if (m_ThisControllerTransform != null)
				{
					if (_VRController.GetButtonDown(CVRButtons.Trigger) == true)
					{
						m_IsHeldDown = true;

						// Seeds the previous position so the first held frame measures motion from
						// the press.
						m_LastControllerPosition = m_ThisControllerTransform.position;
					}
					else if (_VRController.GetButton(CVRButtons.Trigger) == true)
					{
						if (m_TurningWheel == true)
						{
							// Both vectors run from the controller to the wheel centre, at the
							// current and the previous frame.
							Vector3 _CurrentControllerTravel = m_WheelTransform.position - m_ThisControllerTransform.position;
							Vector3 _LastControllerTravel = m_WheelTransform.position - m_LastControllerPosition;

							// Clamping to 10 units bounds the cross product, so a large jump
							// cannot give a huge tilt.
							_CurrentControllerTravel = Vector3.ClampMagnitude(_CurrentControllerTravel, 10f);
							_LastControllerTravel = Vector3.ClampMagnitude(_LastControllerTravel, 10f);

							// The cross product's projection on the wheel axis is signed by the
							// turn direction. For example, last (1,0,0) and current (0,1,0) with
							// forward (0,0,1) give -1, scaled to -0.8.
							Vector3 _CrossVector = Vector3.Cross(_CurrentControllerTravel, _LastControllerTravel);

							float _Dot = Vector3.Dot(_CrossVector, m_WheelTransform.forward);

							_Dot *= 0.8f;

							DoBoardTilt(_Dot, true);
						}
						else
						{
							// For the bar, the vectors are taken from the world origin, and the
							// projection below is onto world up, giving a signed turn about the
							// vertical axis.
							Vector3 _CurrentControllerTravel = -m_ThisControllerTransform.position;
							Vector3 _LastControllerTravel = -m_LastControllerPosition;

							_CurrentControllerTravel = Vector3.ClampMagnitude(_CurrentControllerTravel, 10f);
							_LastControllerTravel = Vector3.ClampMagnitude(_LastControllerTravel, 10f);

							Vector3 _CrossVector = Vector3.Cross(_CurrentControllerTravel, _LastControllerTravel);

							float _Dot = Vector3.Dot(_CrossVector, Vector3.up);

							_Dot *= 0.6f;

							DoBoardTilt(_Dot, false);
						}

						// Updated every held frame, so each tilt is a per-frame delta, not a total
						// since the press.
						m_LastControllerPosition = m_ThisControllerTransform.position;
					}
					else if (_VRController.GetButtonUp(CVRButtons.Trigger) == true)
					{
						m_IsHeldDown = false;

						// Leaves only if the collider was exited during the hold; otherwise tilt
						// mode stays on.
						if (m_TriggerColliderExited)
						{
							LeaveTiltMode();
						}
					}
				}
			}		
		}
	}

	private void DoBoardTilt(float a_Delta, bool a_Wheel)
	{
	}
}
