/*
 * Property bag that describes an error dialog: the screen and controller it targets, whether it
 * shows a code or text with up to two buttons, and the strings to display.
 */
using System.Runtime.CompilerServices;

namespace UnityEngine.WiiU
{
	public sealed class ErrorViewerArg
	{
		public enum ScreenType
		{
			Tv = 0,
			GamePad = 1,
			/// <summary>
			/// Shares the value 1 with GamePad, so the two names compare equal and cannot be told
			/// apart once stored.
			/// </summary>
			Drc = 1,
			Dual = 2
		}

		public enum ControllerType
		{
			Remo0,
			Remo1,
			Remo2,
			Remo3,
			None
		}

		public enum ErrorType
		{
			Code,
			Text,
			TextBtn,
			Text2Btn
		}

		public enum RemoCtrlHoldType
		{
			Normal,
			Side
		}

		public ControllerType controllerType
		{
			get;
			set;
		}

		public bool drawDpdCursor
		{
			get;
			set;
		}

		public int errorCode
		{
			get;
			set;
		}

		public ErrorType errorType
		{
			get;
			set;
		}

		public int frameRate
		{
			get;
			set;
		}

		public RemoCtrlHoldType remoCtrlHoldType
		{
			get;
			set;
		}

		public ScreenType screenType
		{
			get;
			set;
		}

		public string buttonText
		{
			get;
			set;
		}

		public string leftButtonText
		{
			get;
			set;
		}

		public string mainText
		{
			get;
			set;
		}

		public string rightButtonText
		{
			get;
			set;
		}

		public string titleText
		{
			get;
			set;
		}
	}
}
