/*
 * Plays a list of sequencer shots one after another, each for its own duration. Init turns every
 * shot off, activates this object and starts the coroutine; PlaySequences then activates, plays,
 * waits on and deactivates each shot in turn. At the end the object is destroyed, restarted in a
 * loop, or deactivated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WellFired;

public class SCCCutscene : MonoBehaviour {
	public bool destroyWhenDone, loop;
	
	public List<USSequencer> shotSequences;
	
	public bool yScaleBoxesByLength = true;
	
	public void OnGizmos(){
		Init(false);

		Debug.LogError("ongiz");
	}

	public void Play(){
		Start();
	}

	public void Start(){
	}
	
	protected void Init( bool isRuntime = true )
	{
		// make sure we're disabled so all starts/awakes fire
		for(int i=0; i < shotSequences.Count; i++)
		{
			// Shots start inactive so their startup callbacks fire when each is switched on.
			shotSequences[i].gameObject.SetActive(false);
		}		

		// start first shot
		gameObject.SetActive (true);		
		// Coroutines can't start on an inactive object, so it is activated first.
		StartCoroutine(PlaySequences());
	}
	
	IEnumerator PlaySequences()
	{	
		int i = 0;

		while( i < shotSequences.Count )
		{
			shotSequences[i].gameObject.SetActive(true);
			
			shotSequences[i].Play();

			yield return new WaitForSeconds( shotSequences[i].Duration);
			
			shotSequences[i].gameObject.SetActive(false);
			
			if( destroyWhenDone ) Destroy( shotSequences[i] );

			i++;
		}


		if( destroyWhenDone ) Destroy ( gameObject );
		else
		{
			// An empty list never yields, so looping on it would restart without end; it is
			// deactivated instead.
			if( loop == false || shotSequences.Count == 0 )
			{
				gameObject.SetActive (false);
			}
			else
			{
				StartCoroutine(PlaySequences());
			}
		}
	}

}
