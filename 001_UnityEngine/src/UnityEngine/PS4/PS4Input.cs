/*
 * Mirrors the surface of a PS4 controller and user API with members that touch no device. Every
 * query returns zero, false, a zeroed vector, default(LoggedInUser) or IntPtr.Zero, every setter
 * does nothing, and all arguments are ignored. Code written against this class therefore sees no
 * connected pads or Move controllers, a handle count of zero and a local connection type.
 * TriggerOnUserServiceEvent does not invoke OnUserServiceEvent, so subscribers to that delegate
 * receive nothing from this class.
 */
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine.PS4
{
	public sealed class PS4Input
	{
		public enum ConnectionType
		{
			Local,
			RemoteVita,
			RemoteDualshock4
		}

		/// <summary>
		/// Returned as default, so every number is zero, primaryUser is false and userName is null.
		/// </summary>
		public struct LoggedInUser
		{
			public int status;

			public bool primaryUser;

			public int userId;

			public int color;

			public string userName;

			public int padHandle;

			public int move0Handle;

			public int move1Handle;
		}

		public delegate void UserServiceEventDelegate(uint eventtype, uint userid);

		/// <summary>
		/// A public field rather than an event, so any caller can replace or invoke the whole
		/// delegate.
		/// </summary>
		public static PS4Input.UserServiceEventDelegate OnUserServiceEvent;

		public static Vector3 GetLastAcceleration(int id)
		{
			return Vector3.zero;
		}

		public static Vector3 GetLastGyro(int id)
		{
			return Vector3.zero;
		}

		public static Vector3 GetLastMoveAcceleration(int slot, int index)
		{
			return Vector3.zero;
		}

		public static Vector3 GetLastMoveGyro(int slot, int index)
		{
			return Vector3.zero;
		}

		/// <summary>
		/// Returns Vector4.zero, which as a quaternion is not the identity rotation, so callers
		/// that need a usable orientation must handle it.
		/// </summary>
		public static Vector4 GetLastOrientation(int id)
		{
			return Vector4.zero;
		}

		public static void GetLastTouchData(int id, out int touchNum, out int touch0x, out int touch0y, out int touch0id, out int touch1x, out int touch1y, out int touch1id)
		{
			// All outputs are zeroed, so touchNum reports no touches and the per-touch coordinates
			// and IDs carry no data.
			touchNum = 0;
			touch0x = 0;
			touch0y = 0;
			touch0id = 0;
			touch1x = 0;
			touch1y = 0;
			touch1id = 0;
		}

		public static void GetPadControllerInformation(int id, out float touchpixelDensity, out int touchResolutionX, out int touchResolutionY, out int analogDeadZoneLeft, out int analogDeadZoneright, out PS4Input.ConnectionType connectionType)
		{
			touchpixelDensity = 0f;
			touchResolutionX = 0;
			touchResolutionY = 0;
			analogDeadZoneLeft = 0;
			analogDeadZoneright = 0;
			// Reports a local connection, the first ConnectionType value, for any id.
			connectionType = PS4Input.ConnectionType.Local;
		}

		public static void GetPadControllerInformation_INTERNAL(int id, out float touchpixelDensity, out int touchResolutionX, out int touchResolutionY, out int analogDeadZoneLeft, out int analogDeadZoneright, out int connectionType)
		{
			touchpixelDensity = 0f;
			touchResolutionX = 0;
			touchResolutionY = 0;
			analogDeadZoneLeft = 0;
			analogDeadZoneright = 0;
			// The integer form gives 0, which matches ConnectionType.Local in the enum-typed
			// overload.
			connectionType = 0;
		}

		public static IntPtr Internal_PadGetUsersDetails(int slot)
		{
			return IntPtr.Zero;
		}

		public static PS4Input.LoggedInUser PadGetUsersDetails(int slot)
		{
			// Like PadRefreshUsersDetails, this returns a zeroed user record for any slot.
			return default(PS4Input.LoggedInUser);
		}

		public static int MoveGetAnalogButton(int slot, int index)
		{
			return 0;
		}

		public static int MoveGetButtons(int slot, int index)
		{
			return 0;
		}

		public static IntPtr MoveGetControllerInputForTracking()
		{
			return IntPtr.Zero;
		}

		public static int MoveGetUsersMoveHandles(int maxNumberControllers)
		{
			return 0;
		}

		/// <summary>
		/// Returns a count of zero and leaves the handle arrays untouched, so callers should read
		/// no entries from them.
		/// </summary>
		public static int MoveGetUsersMoveHandles(int maxNumberControllers, int[] primaryHandles)
		{
			return 0;
		}

		public static int MoveGetUsersMoveHandles(int maxNumberControllers, int[] primaryHandles, int[] secondaryHandles)
		{
			return 0;
		}

		public static bool MoveIsConnected(int slot, int index)
		{
			return false;
		}

		public static int MoveSetLightSphere(int slot, int index, int red, int green, int blue)
		{
			return 0;
		}

		public static int MoveSetVibration(int slot, int index, int motor)
		{
			return 0;
		}

		public static int PadGetUsersPadHandles(int maxNumberControllers, int[] handles)
		{
			// Reports zero handles and does not write to the handles array.
			return 0;
		}

		public static int PadGetUsersPadHandles(int maxNumberControllers)
		{
			return 0;
		}

		public static int PadGetUsersPadHandles2(int maxNumberControllers)
		{
			return 0;
		}

		public static int PadGetUsersPadHandles2(int maxNumberControllers, int[] handles)
		{
			return 0;
		}

		public static bool PadIsConnected(int id)
		{
			// Always false, so callers see every pad slot as disconnected.
			return false;
		}

		public static PS4Input.LoggedInUser PadRefreshUsersDetails(int slot)
		{
			return default(PS4Input.LoggedInUser);
		}

		public static void PadResetLightBar(int id)
		{
		}

		public static void PadResetOrientation(int id)
		{
		}

		public static void PadSetAngularVelocityDeadbandState(int id, bool bEnable)
		{
		}

		public static void PadSetLightBar(int id, int red, int green, int blue)
		{
		}

		public static void PadSetMotionSensorState(int id, bool bEnable)
		{
		}

		public static void PadSetTiltCorrectionState(int id, bool bEnable)
		{
		}

		public static void PadSetVibration(int id, int largeMotor, int smallMotor)
		{
		}

		public static IntPtr Internal_PadRefreshUsersDetails(int slot)
		{
			return IntPtr.Zero;
		}

		public static void TriggerOnUserServiceEvent(uint eventtype, uint userid)
		{
		}
	}
}
