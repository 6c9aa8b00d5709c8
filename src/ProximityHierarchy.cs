/*
 * Registers with ActiveManager and switches this object's whole hierarchy with the enabled state
 * the manager sets: enabling reactivates every child, and disabling deactivates the object and
 * then its children.
 */
using UnityEngine;

[System.Serializable]
public class ProximityHierarchy : MonoBehaviour
{
	public bool startDisabled		= true;
	
	private bool started	= false;
	
	public void Start()
	{
		ActiveManager.instance.Register( this );
		started = true;
		if( startDisabled ) enabled = false;
	}
	
	public void OnEnable()
	{
		if(started)
		{
			gameObject.SetActiveRecursively(true);
		}
	}
	
	public void OnDisable()
	{
		if( gameObject.active )
		{
			gameObject.active = false;
			gameObject.SetActiveRecursively(false);
		}
	}
	
	public void OnDrawGizmos()
	{
		Gizmos.DrawIcon( transform.position, "proximity enabler.psd" );
	}
	
}
