//example script for driving the car variable is also in charge of the visual movement
using System;
using UnityEngine;

[Serializable]
public class YWheel : MonoBehaviour
{
    public float mass;
    public float wheelRadius;
    public float suspensionRange;
    public float suspensionForce;
    public float suspensionDamp;
    public float compressionFrictionFactor;
    public float sidewaysFriction;
    public float sidewaysDamp;
    public float sidewaysSlipVelocity;
    public float sidewaysSlipForce;
    public float sidewaysSlipFriction;
    public float sidewaysStiffnessFactor;
    public float forwardFriction;
    public float forwardSlipVelocity;
    public float forwardSlipForce;
    public float forwardSlipFriction;
    public float forwardStiffnessFactor;
    public float slopeReduce;
    public float frictionSmoothing;
	
	/// <summary>
	/// This holds the latest raycast result. isGrounded, isNonInvisGrounded and getHitInfo read it,
	/// so they describe the most recent CarUpdate.
	/// </summary>
	private RaycastHit hit;
	private Rigidbody parent;
	private Transform graphic;
	private float wheelCircumference = 0f;
	private float usedSideFriction = 0f;
	private float usedForwardFriction = 0f;
	private float sideSlip = 0f;
	public float forwardSlip = 0f;
    public YCar car;
	public bool driven = false;
	public float speed = 0f;
	public bool brake = false;
	public bool skidbrake = false;
    public float positionSmoothing = 0.3f;
 	
 	private TireMarkManager tireMarkManager;
 	
 	public string debugDisplay;
 	
 	public float sidewaysDifference;
 	public LayerMask raycastLayers;
 	
 	public YWheel()
 	{
 		mass = 1f;
		wheelRadius = 0.55f;
		suspensionRange = 0.6f;
		suspensionForce = 190;
		suspensionDamp = 17;
		compressionFrictionFactor = 0.7f;
		sidewaysFriction = 50f;
		sidewaysDamp = 2;
		sidewaysSlipVelocity = 5f;
		sidewaysSlipForce = 25f;
		sidewaysSlipFriction = 5f;
		sidewaysStiffnessFactor = 0.3f;
		forwardFriction = 40f;
		forwardSlipVelocity = 50f;
		forwardSlipForce = 50f;
		forwardSlipFriction = 5f;
		forwardStiffnessFactor = 0.5f;
		slopeReduce = 0f;
		frictionSmoothing = 0.01f;
		wheelCircumference = 0;
		usedSideFriction = 0;
		usedForwardFriction = 0;
		sideSlip = 0;
		forwardSlip = 0;
		driven = false;
		speed = 0;
		brake = false;
		skidbrake = false;
		positionSmoothing = 0.3f;
	}
	
	public void Start()
	{
		tireMarkManager = (TireMarkManager)GetComponent(typeof(TireMarkManager));
		
		// The mask is rebuilt here, which replaces any value set in the inspector.
		raycastLayers = Layers.CreateExclusiveMask(new int[] {Layers.ignoreRaycast, Layers.trees});
	}
	
	public void CarUpdate()
	{
				
		// Main must already have set parent, graphic and wheelCircumference.
		float lastHeight = graphic.position.y;
		
    	Vector3 dampedVelocity = Vector3.zero;
    	
    	// RAYCAST
    	Vector3 sourceRaycast = transform.TransformDirection(Vector3.down);
    	// The ray reaches suspensionRange+wheelRadius, which is 1.15 with the defaults.
    	if(Physics.Raycast(transform.position, sourceRaycast, out hit, suspensionRange+wheelRadius, raycastLayers))
    	{
	    	Vector3 wheelVelocity = parent.GetPointVelocity(hit.point);

	    	Vector3 localVelocity = transform.InverseTransformDirection(wheelVelocity);
    	    // This is the compression fraction. A hit at 0.55 gives 1-0.55/1.15 ≈ 0.52, and a hit
    	    // at full length gives 0, so the spring pushes along the wheel's up axis by
    	    // distance*suspensionForce.
    	    float distance = 1-(hit.distance / (suspensionRange+wheelRadius));
   				
    	    // SUSPENSION
    	    Vector3 force = -sourceRaycast*distance * suspensionForce;
    	        	
			// SUSPENSION DAMPING
			dampedVelocity = Helpers.VectorClone(localVelocity);
			// Only the local vertical velocity is kept, so the damping opposes suspension motion
			// alone.
			dampedVelocity.z = dampedVelocity.x = 0;
    	        	   		
    	    Vector3 forceDamp = transform.TransformDirection(dampedVelocity) * (suspensionDamp * -1);
    	        	    		
    	    // FORWARD (acceleration)
    	    float diff = localVelocity.z - speed;
    	    // diff is the ground speed along the wheel minus the wheel's own speed. Friction moves
    	    // toward the slip value by forwardSlip squared. Lerp clamps, so a slip of 1 or more
    	    // gives forwardSlipFriction outright.
    	    float usedFriction = Mathf.Lerp(forwardFriction,forwardSlipFriction,forwardSlip*forwardSlip);
    	    // With compressionFrictionFactor 0.7 this becomes friction*(0.3+0.7*distance), so a
    	    // lightly loaded wheel grips less.
    	    usedFriction = Mathf.Lerp(usedFriction,usedFriction*distance*1,compressionFrictionFactor);
    	        		
    	    // The smoothing step is fixedDeltaTime/frictionSmoothing. With a 0.02 s step and 0.01
    	    // that is 2, clamped to 1, so the new friction applies at once.
    	    if(frictionSmoothing > 0)
    	    	usedForwardFriction = Mathf.Lerp(usedForwardFriction,usedFriction,Time.fixedDeltaTime/frictionSmoothing);
    	    else
    	    	usedForwardFriction = usedFriction;
    	        		
    	   	Vector3 forwardForce = transform.TransformDirection(new Vector3(0, 0, diff * -1)) * usedForwardFriction;
    	        		
    	    // The slip stored here sets the next step's friction.
    	    forwardSlip = Mathf.Lerp((forwardForce.magnitude/forwardSlipForce),(diff/forwardSlipVelocity),forwardStiffnessFactor);
     		
    	    sidewaysDifference = localVelocity.x; // lateral velocity
    	        		
			// SLIDING FORCE
    	    float usedSidewaysFriction = Mathf.Lerp(sidewaysFriction,sidewaysSlipFriction,sideSlip*sideSlip);
    	    usedSidewaysFriction = Mathf.Lerp(usedSidewaysFriction,usedSidewaysFriction*distance*1,compressionFrictionFactor);
    	        	
    	    if(frictionSmoothing > 0)
    	    	usedSideFriction = Mathf.Lerp(usedSideFriction,usedSidewaysFriction,Time.fixedDeltaTime/frictionSmoothing);
    	    else
    	    	usedSideFriction = usedSidewaysFriction;
    	        	
    	    Vector3 slideForce = transform.TransformDirection(new Vector3(sidewaysDifference * -1, 0, 0)) * usedSideFriction;
    			
    	    // The velocity term here is zero or negative, because it negates the absolute lateral
    	    // speed.
    	    sideSlip = Mathf.Lerp((slideForce.magnitude/sidewaysSlipForce),(Mathf.Abs(sidewaysDifference) * -1/sidewaysSlipVelocity),sidewaysStiffnessFactor);
     		
			// SIDE DAMPING
            dampedVelocity = Helpers.VectorClone(localVelocity);
            dampedVelocity.z = dampedVelocity.y = 0;

    	    Vector3 sideForceDamp = transform.TransformDirection(dampedVelocity) * (sidewaysDamp * -1);
    	        	
    	    // This overwrites the public field on every hit. It is 1 on flat ground, 0.5 on a 30
    	    // degree slope, 0 at 60 and negative beyond, and it scales only the forward force.
    	    slopeReduce = 1 - (Vector3.Angle(Vector3.up,hit.normal) / 60);
    	        	
    	    Vector3 allforce = force + forceDamp + forwardForce*slopeReduce + slideForce + sideForceDamp;

    	    parent.AddForceAtPosition(allforce/10, hit.point, ForceMode.Impulse);

	    	// When the car is dead the forward term is taken out again, so on flat ground no
	    	// forward friction remains.
	    	if(car.dead)
		    	parent.AddForceAtPosition(-forwardForce/10, hit.point, ForceMode.Impulse);

    	    if(hit.rigidbody) hit.rigidbody.AddForceAtPosition(allforce/60*-1,hit.point,ForceMode.Impulse);
    	    				
    	    // A driven wheel passes its friction to the motor, which sets the speed for the next
    	    // step. For a free wheel, adding diff makes speed equal localVelocity.z.
    	    if(driven)
    	    {
    	    	car.AddForceOnMotor(diff * usedForwardFriction * Time.fixedDeltaTime);
    	    }
    	    else
    	    	speed += diff;
    	    				
    	    // The visible wheel sits one radius above the hit point, or hangs at full
    	    // suspensionRange when nothing is hit.
    	    graphic.position = transform.position + sourceRaycast*(hit.distance-wheelRadius);
    		} else
    			graphic.position = transform.position + sourceRaycast*suspensionRange;
    		
    	// The wheel moves only 20% of the vertical change per step, so going from 1.0 toward 0.5
    	// gives 0.9.
    	float graphicHeight = (lastHeight + (graphic.position.y-lastHeight)*0.2f); // graphic smoothing
    	Vector3 graphicPosition = graphic.position;
    	graphicPosition.y = graphicHeight;
    	graphic.position = graphicPosition;
    		
		// The circumference is 2π*0.55 ≈ 3.46, so speed 10 turns about 20.8 degrees in a 0.02 s
		// step.
		graphic.transform.Rotate(360*(speed/wheelCircumference)*Time.fixedDeltaTime,0,0);
		
		if(tireMarkManager)
			tireMarkManager.MarkUpdate();
	}
	
	public bool isGrounded()
	{
		if(hit.collider != null)
	   		return true;
	   	else
	   		return false;
	}
	
	public bool isNonInvisGrounded()
	{
		if(hit.collider != null && hit.collider.gameObject.layer != 16)
	   		return true;
	   	else
	   		return false;
	}
	
	public RaycastHit getHitInfo()
	{
		return hit;
	}
	
	public void Main()
	{
		// The root's rigidbody takes the wheel's pushes, and graphic is the child named "Graphic".
		parent = transform.root.rigidbody;
		graphic = transform.FindChild("Graphic");
		wheelCircumference = wheelRadius * Mathf.PI * 2;
	}
}
