/*
 * Eases the camera distance and height of a SmoothFollow on the same object toward one of three
 * preset pairs. Start finds the SmoothFollow, or disables this component if there is none. It then
 * listens on the "chain" channel and begins at the normal pair. The _Chain methods only switch the
 * target pair, and Update moves the current values part of the way toward it each frame and writes
 * them into the SmoothFollow.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraDistance : MonoBehaviour
{	
	public float normalDistance;
	public float normalHeight;
	
	public float deployDistance;
	public float deployHeight;	
	
	public float connectDistance;
	public float connectHeight;

	public float adaptSpeed;
	
	private float currentDistance;
	private float currentHeight;
	private float targetDistance;
	private float targetHeight;
	
	private SmoothFollow smoothFollow;

	public CameraDistance()
	{
		normalDistance = 6;
		normalHeight = 2.2f;
		deployDistance = 8;
		deployHeight = 2.2f;
		connectDistance = 11;
		connectHeight = 2.2f;
		adaptSpeed = 1f;
	}
	
	public void Start()
	{
		smoothFollow = (SmoothFollow)GetComponent(typeof(SmoothFollow));
		if(!smoothFollow) {
			Debug.LogError("CameraDistance needs a SmoothFollow on "+name);
			enabled = false;
			return;
		}
		
		Messenger.instance.Listen("chain",this);

		// Setting current equal to target here keeps the camera from gliding in from zero on the
		// first frames.
		targetDistance = currentDistance = normalDistance;
		targetHeight = currentHeight = normalHeight;
	}
    
    public void _ChainDeploy(MessageChainDeploy msg)
    {
    	targetDistance = deployDistance;
    	targetHeight = deployHeight;
    }
    
    public void _ChainConnect(MessageChainConnect msg)
    {
    	targetDistance = connectDistance;
    	targetHeight = connectHeight;
    }
    
    public void _ChainBreak(MessageChainBreak msg)
    {
    	targetDistance = normalDistance;
    	targetHeight = normalHeight;
    }
    
    public void Update()
    {
    	// The camera closes a fixed share of the gap each frame. With adaptSpeed 1 and a 0.02 s
    	// frame, going from 6 toward 11 moves 5*0.02 = 0.1, to 6.1. A product of adaptSpeed and
    	// deltaTime above 1 steps past the target.
    	currentDistance += (targetDistance-currentDistance) * adaptSpeed*Time.deltaTime;
    	currentHeight += (targetHeight-currentHeight) * adaptSpeed*Time.deltaTime;
    	smoothFollow.distance = currentDistance;
    	smoothFollow.height = currentHeight;
    }
    
	public void Main() {}
}
