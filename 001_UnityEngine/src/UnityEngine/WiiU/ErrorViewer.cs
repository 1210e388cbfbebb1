/*
 * Error viewer entry points that show nothing: Invoke always reports NONE, and WSAErrorToCafeError
 * returns -1 for any code.
 */
using System.Runtime.CompilerServices;

namespace UnityEngine.WiiU
{
	public sealed class ErrorViewer
	{
		public enum InvokeResult
		{
			NONE,
			Button,
			LeftButton,
			RightButton
		}

		public static InvokeResult Invoke(ErrorViewerArg appearArg)
		{
			return InvokeResult.NONE;
		}

		public static int WSAErrorToCafeError(int error)
		{
			return -1;
		}
	}
}
