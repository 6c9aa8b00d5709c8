/*
 * Shows boost state by swapping this object's renderer material: after listening on the "boost"
 * channel, the _Boost methods set the ready, in-use or not-ready material.
 */
using System;
using UnityEngine;

[Serializable]
public class NitroDisplay : MonoBehaviour
{
	public Material notReadyMaterial;
	public Material readyMaterial;
	public Material inUseMaterial;
	
	public void Start()
	{
		Messenger.instance.Listen("boost", this);
	}
    
    public void _BoostReady()
    {
    	renderer.material = readyMaterial;
    }
    
    public void _BoostStart()
    {
    	renderer.material = inUseMaterial;
    }
    
    public void _BoostEnd()
    {
    	renderer.material = notReadyMaterial;
    }
	
	public void Main() {}
}
