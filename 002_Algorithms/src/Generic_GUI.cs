/*
 * Base for GUI panels, with empty overridable setup and close hooks and helpers that show or hide
 * the panel's GameObject.
 */
using UnityEngine;

public abstract class Generic_GUI : MonoBehaviour {
	
	public virtual void Initialise()
	{
	}
	
	public virtual void DefaultClose()
	{
	}
	
	protected void Enable()
	{
		gameObject.SetActive(true);
	}
	
	protected void Disable()
	{
		gameObject.SetActive(false);
	}
}
