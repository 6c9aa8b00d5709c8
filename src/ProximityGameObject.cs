/*
 * Registers with ActiveManager and activates or deactivates each listed game object as the manager
 * enables or disables this component.
 */
using UnityEngine;

[System.Serializable]
public class ProximityGameObject : MonoBehaviour
{
	public GameObject[] gameObjectsToEnable;
	public bool startDisabled		= true;
	
	private bool started	= false;
	
	public void Start()
	{
		ActiveManager.instance.Register( this );
		started = true;
		// Disabling here runs OnDisable, which deactivates the listed objects until the manager
		// first finds the player within range.
		if( startDisabled ) enabled = false;
	}
	
	public void OnEnable()
	{
		if(started)
		{
			foreach( GameObject g in gameObjectsToEnable )
				g.active = true;
		}
	}
	
	public void OnDisable()
	{
		if( gameObject.active )
		{
			foreach( GameObject g in gameObjectsToEnable )
				g.active = false;
		}
	}
	
	public void OnDrawGizmos()
	{
		Gizmos.DrawIcon( transform.position, "proximity enabler.psd" );
	}
	
}
