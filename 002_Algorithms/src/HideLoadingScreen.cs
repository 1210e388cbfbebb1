/*
 * Forces the loading screen hidden when the holding scene starts.
 */
using UnityEngine;

public class HideLoadingScreen : MonoBehaviour
{
	void Start ()
	{
		LoadingScreen.ForciblyHideLoadingScreen();
	}
}
