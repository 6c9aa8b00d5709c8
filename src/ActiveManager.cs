/*
 * Turns registered behaviours and their game objects off when they are far from the player car and
 * back on when it comes near, spreading the work over frames. Proximity components call Register
 * from their Start, and the Start coroutine rescans that list without end. The off radius is
 * larger than the on radius, so an object between the two keeps its state instead of flickering.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ActiveManager : MonoBehaviour
{
	public Transform center;
	public float thresholdOn		= 210.0f;
	public float thresholdOff	= 230.0f;
	public UnityScript.Lang.Array track		= new UnityScript.Lang.Array();
	public int objectsPerFrame	= 2;
	
	public static ActiveManager instance;
 
	public void Awake ()
	{
		if( instance )
			Debug.Log( "Error:  Already an instance of a manager.  Should be only one." , this );
		instance = this;
	}
	
	public IEnumerator Start ()
	{
		while( !GameLevel.instance.playerCar ) yield return null;
		center 			= GameLevel.instance.playerCar.transform;
		float dif;
		int count		= 0;
		// Squared once so each distance test skips a square root, which also means later threshold
		// edits are ignored. With the defaults, off means beyond 52900 and on means under 44100.
		float sqrThreshOff	= thresholdOff * thresholdOff;
		float sqrThreshOn		= thresholdOn * thresholdOn;
		
		while( true )
		{
			if( track.length == 0 ) yield return null;
			MonoBehaviour[] components = (MonoBehaviour[])track.ToBuiltin( typeof(MonoBehaviour) );
			for(int i=0; i< components.Length; i++ )
			{
				if( !components[i] ) continue;
				dif = ( components[i].transform.position - center.position ).sqrMagnitude;
				if( components[i].enabled && dif > sqrThreshOff )
				{
					components[i].enabled = false;
					components[i].gameObject.active = false;
				}
				else if( !components[i].enabled && dif < sqrThreshOn )
				{
					components[i].gameObject.active = true;
					components[i].enabled = true;
					yield return null;
					count--;
				}
				else continue;
				// An enable has already waited a frame and pre-decremented count, so only disables
				// use up the budget; after objectsPerFrame of them the scan pauses a frame.
				if( ( count += 1 ) >= objectsPerFrame )
				{
					count = 0;
					yield return null;
				}
			}//for
			yield return null;
		}//while(true)
	}
	
	public void Register( MonoBehaviour component )
	{
		track.Add( component );
	}
}
