/*
 * InitialiseGraphics has an empty body, so calling it does nothing.
 */
using UnityEngine;

public class InitialiseGraphicSettings
{
	public static void InitialiseGraphics ()
	{
	}
}
