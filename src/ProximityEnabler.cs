/*
 * Registers with ActiveManager and copies the on or off state the manager sets onto its renderer
 * and listed behaviours; the started flag ignores the OnEnable that Unity sends before Start.
 */
using UnityEngine;

[System.Serializable]
public class ProximityEnabler : MonoBehaviour
{
	public Behaviour[] componentsToEnable;
	
	private bool started	= false;
	
	public void Start()
	{
		ActiveManager.instance.Register( this );
		started = true;
	}
	
	public void OnEnable()
	{
		if( started )
		{
			if( renderer != null )
				renderer.enabled = true;
			foreach( Behaviour c in componentsToEnable )
				c.enabled = true;
		}
	}
	
	public void OnDisable()
	{
		if( gameObject.active )
		{
			if( renderer != null )
				renderer.enabled = false;
			foreach( Behaviour c in componentsToEnable )
				c.enabled = false;
		}
	}
	
}
