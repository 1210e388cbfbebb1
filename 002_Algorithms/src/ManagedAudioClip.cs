using UnityEngine;

public class ManagedAudioClip : Component
{
	public AudioClip audioClip 	= null;
	public string 	 audioTag 	= null;
	public float 	 priority	= 0;
	public bool 	 compressed = true;

	public ManagedAudioClip ()
	{
	}

	/// <summary>
	/// A priority of zero or below, negative included, is stored as 1.
	/// </summary>
	public ManagedAudioClip ( AudioClip c, string t, int p )
	{
		audioClip	= c;
		audioTag	= t;
		priority	= p > 0 ? p : 1f;       //if priority set to 0, set it to 1.  This frees us from having to open up every clip to set the priority.
	}
}
