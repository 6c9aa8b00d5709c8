/*
 * Drives a four-wheeled rigidbody car from the "Steering" and "Speed" input axes through four
 * YWheel components. Awake links each wheel back to the car, and Start marks the driven wheels and
 * listens on the "chain" and "gameloop" channels. Each FixedUpdate turns input into a steering
 * angle and a simulated motor speed, copies that speed to the driven wheels and then has each
 * wheel apply its forces through CarUpdate. Driven wheels feed friction back through
 * AddForceOnMotor, so the motor and the wheels form a loop.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class YCar : MonoBehaviour
{
	public Transform wheelFL;
	public Transform wheelFR;
	public Transform wheelRL;
	public Transform wheelRR;
	public bool frontWheelSteering;
	public bool rearWheelSteering;
	public bool frontWheelDrive;
	public bool rearWheelDrive;
	public float minSteeringAngle;
	public float maxSteeringAngle;
	public float highSpeed;
	public float motorMass;
	public float motorDrag;
	public float maxAcceleration;
	public float maxMotorSpeed;
	public float minTorque;
	public float maxTorque;
	public Vector3 centerOfMass = new Vector3(0f, 0f, 0f);
	public Vector3 centerOfMassChain = new Vector3(0f, 0f, 0f);
	
	public YWheel scriptWheelFL;
	public YWheel scriptWheelFR;
	public YWheel scriptWheelRL;
	public YWheel scriptWheelRR;
		
	public YWheel[] wheels;
	
	public Transform towPoint;
	
	public float steeringInput = 0f;
	public float motorInput = 0f;
	public float motorTorque = 0f;
	public float motorAccel = 0f;
	public float motorSpeed = 0f;
	public float steeringAngle = 0f;
	public float timeBrakeLock = 0.3f;
	
	// Debug info
	public float forwardSpeed = 0;
	
	public Component[] allColliders;
	private bool colliding = false;
	
	private bool brakeLock = false;
	private float lastBrakeLock = 0;
	
	// Related objects and components
	public HingeJoint hingeRearDoor;
	public Transform skullJoint;
	
	// Steering Wheel
	public Transform steeringWheel;
	public float maxSteeringWheelRotation = 110;
	public float steeringWheelSpeed = 5;
	
	private float desiredSteeringWheelRotation = 0;
	
	public Transform transformC;
	
	public bool dead = false;
	
	public YCar()
	{
		frontWheelSteering = false;
		rearWheelSteering = false;
		frontWheelDrive = false;
		rearWheelDrive = false;
		minSteeringAngle = 10f;
		maxSteeringAngle = 60f;
		highSpeed = 33f;
		motorMass = 1f;
		motorDrag = 1f;
		maxAcceleration = 100f;
		maxMotorSpeed = 40f;
		minTorque = 35f;
		maxTorque = 90f;
		steeringInput = 0f;
		motorInput = 0f;
		motorTorque = 0f;
		motorAccel = 0f;
		motorSpeed = 0f;
		steeringAngle = 0f;
		timeBrakeLock = 0.3f;
		forwardSpeed = 0;
		maxSteeringWheelRotation = 110;
		steeringWheelSpeed = 5;
		colliding = false;
		brakeLock = false;
		lastBrakeLock = 0;
		desiredSteeringWheelRotation = 0;
		dead = false;
	}
	
	public void Awake()
	{
		scriptWheelFL = (YWheel)wheelFL.GetComponent(typeof(YWheel));
		scriptWheelFR = (YWheel)wheelFR.GetComponent(typeof(YWheel));
		scriptWheelRL = (YWheel)wheelRL.GetComponent(typeof(YWheel));
		scriptWheelRR = (YWheel)wheelRR.GetComponent(typeof(YWheel));
		// The wheels read dead and call AddForceOnMotor through this back-reference, so each wheel
		// transform must carry a YWheel.
		scriptWheelFL.car = this;
		scriptWheelFR.car = this;
		scriptWheelRL.car = this;
		scriptWheelRR.car = this;
	}
	
	public void Start()
	{
		transformC = transform;
		
		rigidbody.centerOfMass = centerOfMass;
		
		if(frontWheelDrive)
			scriptWheelFL.driven = scriptWheelFR.driven = true;
		if(rearWheelDrive)
			scriptWheelRL.driven = scriptWheelRR.driven = true;
		
		// The debug display walks this FL, FR, RL, RR order, while FixedUpdate updates the rear
		// wheels first.
		wheels = new YWheel[] {scriptWheelFL,scriptWheelFR,scriptWheelRL,scriptWheelRR};
		
		allColliders = GetComponentsInChildren(typeof(Collider));
		
		Messenger.instance.Listen("chain",this);
		Messenger.instance.Listen("gameloop",this);
		
		dead = false;
	}
	
    public void _GameOver()
    {
		dead = true;
		
		frontWheelSteering = false;
		rearWheelSteering = false;
		
		StartCoroutine_Auto(EndDrag());
    }
    
    public IEnumerator EndDrag()
    {
    	Rigidbody rb = rigidbody;
    	float baseDrag = rigidbody.drag;
    	while(true) {
    		
    		// isGrounded needs all four wheels on the ground, so drag 5 applies only then. In the
    		// air, the drag read when the coroutine began is put back.
    		if(this.isGrounded())
				rb.drag = 5;
			else
				rb.drag = baseDrag;
			
    		yield return null;
    	}
    }
    
    public IEnumerator LockBrake()
    {
    	if(brakeLock) yield break;
    	// A lock that is still running, or one that started less than 2 s ago, is not restarted.
    	// lastBrakeLock marks the start of a lock, so the cooldown counts from there.
    	if(Time.time - lastBrakeLock < 2) yield break; // force cooldown
    	
    	brakeLock = true;
    	lastBrakeLock = Time.time;
    	
    	yield return new WaitForSeconds(this.timeBrakeLock);
    	
    	brakeLock = false;
    	yield break;
    }

	public void FixedUpdate ()
	{	
		colliding = false;
		
		// Get input axis
		steeringInput = Input.GetAxis("Steering");
		motorInput = Input.GetAxis("Speed");
		
		// dead man
		if(dead) {
			steeringInput = 0;
			motorInput = 0;
		}
		
		// Full input 1 aims the steering wheel at -110 degrees about its local z axis. LerpAngle
		// with t = 5*deltaTime eases toward that angle by the shorter way around.
		desiredSteeringWheelRotation = steeringInput * -1 * maxSteeringWheelRotation;
		Quaternion wheelRotation = steeringWheel.localRotation;
		Vector3 wheelEuler = wheelRotation.eulerAngles;
		wheelEuler.z =
			Mathf.LerpAngle(
				steeringWheel.localRotation.eulerAngles.z,
				desiredSteeringWheelRotation,
				steeringWheelSpeed * Time.deltaTime
			);
		wheelRotation.eulerAngles = wheelEuler;
		steeringWheel.localRotation = wheelRotation;
		
		// Debug info
		var lastForwardSpeed = forwardSpeed;
		forwardSpeed = transformC.InverseTransformDirection(rigidbody.velocity).z;
		// When the velocity turns from forward to backward, a brake lock starts, and reverse input
		// is ignored for timeBrakeLock seconds.
		if(lastForwardSpeed > 0 && forwardSpeed < 0) {
			StartCoroutine_Auto(LockBrake());
		}

		if(motorInput < 0 && brakeLock) {
			motorInput = 0;
		}
		
		// steeringAngle here is still the previous step's value, because the drive block below
		// updates it. With input 1 and angle 60 the look direction is (0.667, 0, 0.333), about 63
		// degrees of yaw.
		float steerForward = 1+(-1 * Mathf.Abs(steeringInput*(steeringAngle/90)));
		if(frontWheelSteering)
		{
			Quaternion rot = Quaternion.LookRotation(new Vector3(steeringInput*(steeringAngle/90),0,steerForward));
			wheelFL.localRotation = wheelFR.localRotation = rot;
		}

		if(rearWheelSteering) {
			Quaternion rot = Quaternion.LookRotation(new Vector3(steeringInput*-1*(steeringAngle/90),0,steerForward));
			wheelRL.localRotation = wheelRR.localRotation = rot;
		}



		if(frontWheelDrive || rearWheelDrive) {
			// Torque falls from maxTorque/30 to minTorque/30 as motor speed rises, then is scaled
			// by input strength. With the defaults it is 3 at rest and about 1.17 at 40.
			motorTorque = Mathf.Lerp(maxTorque/30,minTorque/30,motorSpeed/maxMotorSpeed) * Mathf.Abs(motorInput);
			
			// The floor of 1 keeps the divisions by motorTorque, here and in AddForceOnMotor,
			// bounded even at zero input.
			if(motorTorque < 1)
				motorTorque = 1;
			
			motorAccel = Mathf.Lerp(maxAcceleration,0,motorSpeed/maxMotorSpeed);

			// Reverse input while rolling forward brakes 1.9 times harder.
			if(motorSpeed > 0 && motorInput < 0)
				motorAccel *= 1.9f;
			
		    // The steering range narrows with real speed: 60 degrees at rest, 35 at 16.5, and 10
		    // at highSpeed and above, because Lerp clamps.
		    steeringAngle = Mathf.Lerp(maxSteeringAngle,minSteeringAngle,rigidbody.velocity.magnitude/highSpeed);
    	    motorSpeed += motorInput * motorAccel/motorMass * Time.fixedDeltaTime;
    	    // Reverse speed is capped at a third of forward speed, which gives -13.33 to 40 with
    	    // the defaults.
    	    motorSpeed = Mathf.Clamp(motorSpeed,maxMotorSpeed/3*-1,maxMotorSpeed);
    	    				
			if(frontWheelDrive)
				scriptWheelFL.speed = scriptWheelFR.speed = motorSpeed;
			if(rearWheelDrive)
				scriptWheelRL.speed = scriptWheelRR.speed = motorSpeed;
			
			// Motor drag is divided by torque, so a high-torque motor loses less. With torque 3,
			// drag 1 and a 0.02 s step, about 0.67% of the speed is lost per step.
			motorSpeed += motorSpeed*-1*motorDrag/motorTorque * Time.fixedDeltaTime;
				
		}
		
		// The wheels read the speed set above and may call AddForceOnMotor, which changes
		// motorSpeed for the next step.
		scriptWheelRL.CarUpdate();
		scriptWheelRR.CarUpdate();
		scriptWheelFL.CarUpdate();
		scriptWheelFR.CarUpdate();
	}
	
	public void AddForceOnMotor(float force)
	{
		motorSpeed += force/motorTorque;
	}


// chain stuff
	public void _ChainDeploy(MessageChainDeploy msg)
	{
		rigidbody.centerOfMass = centerOfMassChain;
		
		// The upward impulse and the roll about the forward axis are applied only when the car's
		// up axis is within 30 degrees of world down.
		if(Vector3.Angle(transform.TransformDirection(Vector3.up), Vector3.up*-1) < 30) {
			rigidbody.AddForce(Vector3.up * 400, ForceMode.Impulse);
			rigidbody.AddRelativeTorque(Vector3.forward * 600, ForceMode.Impulse);
		}
	}
	
	/// <summary>
	/// after a lift chain break, raise angular drag for a moment and restore the center of mass
	/// </summary>
	/// <param name='msg'>
	/// Message.
	/// </param>
	public IEnumerator _ChainBreak(MessageChainBreak msg)
	{
		rigidbody.angularDrag = 3;
		
		yield return new WaitForSeconds(0.2f);
		
		rigidbody.centerOfMass = centerOfMass;
		
		yield return new WaitForSeconds(0.8f);
		
		// The angular drag ends at a fixed 0.05, not at the value it had before the break.
		rigidbody.angularDrag = 0.05f;
		
		yield break;
			
	}

	// SFX
	public void OnCollisionEnter(Collision collision)
    {
    	GameSounds.instance.CarHit(collision.relativeVelocity.sqrMagnitude,this);
    }
    
    public void OnCollisionStay(Collision collision)
    {
    	int layer = collision.gameObject.layer;
    	// FixedUpdate clears this flag at its start, so isColliding reports stay contacts on these
    	// layers only since the latest FixedUpdate.
    	if(layer == 9 || layer == 10 || layer == 11)
    		colliding = true;
    }
    
    public bool isColliding()
    {
    	return colliding;
    }
    
    public bool isGrounded()
    {
		// Returns true only if every wheel hit something on its last CarUpdate. Checking stops at
		// the first wheel that missed.
		bool grounded = scriptWheelFL.isGrounded();		
		if(grounded)
			grounded = scriptWheelRL.isGrounded();
		if(grounded)
			grounded = scriptWheelFR.isGrounded();
		if(grounded)
			grounded = scriptWheelRR.isGrounded();
		return grounded;
    }
	
	public void OnGUI()
	{
		if(!Global.instance.debug)
			return;
		
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical("box", GUILayout.Width(125), GUILayout.Height(220));
		// The factor 2.23693629 converts metres per second to miles per hour.
		string info = "car:\n"
			+ string.Format("speed: {0:#.###}mph\n", rigidbody.velocity.magnitude*2.23693629f)
			+ string.Format("m.speed: {0:#.###}\n", motorSpeed)
			+ string.Format("m.torque: {0:#.###}\n", motorTorque)
			+ string.Format("forward: {0:#.###}\n", forwardSpeed);
		
		GUILayout.Label(info);
		GUILayout.EndVertical();

		foreach(YWheel wheel in wheels) {
			GUILayout.BeginVertical("box", GUILayout.Width(125), GUILayout.Height(220));
			GUILayout.Label(wheel.name+":\n"+wheel.debugDisplay);
			GUILayout.EndVertical();
		}
		GUILayout.EndHorizontal();
	}
	
	public void Main() {}
}
