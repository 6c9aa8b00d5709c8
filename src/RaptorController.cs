/*
 * Runs a living raptor moved by a CharacterController. Start caches components, ties the child
 * RaptorPiece objects to one Towable, registers with ActiveManager and fetches a fixed neighbor
 * list from EnemyManager. Each frame, Update records piece velocities and applies gravity. While
 * the raptor is alive, Update also turns and moves it along a steering direction that
 * ApplySteering recomputes every aiUpdateFrequency seconds, and chooses the run, walk, idle and
 * lean animations. Collisions with moving rigidbodies call Killed, which swaps in a ragdoll
 * carrying the piece velocities and capturedAlive, posts a death message and destroys this object.
 */
using UnityEngine;
using System.Collections;
using Hashtable = System.Collections.Hashtable;
[System.Serializable]
public class RaptorController : MonoBehaviour {
	public RaptorRagdoll ragdollPrefab;
	public Transform transformC;
	public Animation animationC;

	public float movementSpeed = 8.0f;
	public float turnSpeed = 90.0f;
	public float crossFadeSpeed = 0.3f;
	bool isMoving = false;
	/// <summary>
	/// These states are fetched in AnimationSetup, and Update drives the lean states by hand
	/// through normalizedTime.
	/// </summary>
	AnimationState walk, run, leanLeft, leanRight;
	Vector3 frameVelocity;
	/// <summary>
	/// Accumulated falling speed. It grows each airborne frame and is reset to zero whenever the
	/// controller is grounded.
	/// </summary>
	Vector3 gravV = Vector3.zero;

	//AI Settings
	//all weights are magnitudes - add negative sign if they are meant to be dominating behaviors
	public float neighborDistance = 15;			//radius from which this object grabs neighbors
	public float crowdDistance = 3.0f;			//how much space each object tries to "own"
	public float fleeDistance = 75;				//radius from which objects are able to sense player
	public float fleeWeight = 5.5f;				//how forceful the player avoidance is
	/// <summary>
	/// These weights scale the terms summed in ApplySteering. The sum is normalized, so only their
	/// ratios matter.
	/// </summary>
	public float separationWeight = 4;
	public float alignmentWeight = 1;
	public float cohesionWeight = 1;
	public float obstacleWeight = 4;
	public float wanderWeight = 1;
	public LayerMask obstacleTypes;
	/// <summary>
	/// Sets the length of the three obstacle rays and the lookahead distance for the terrain slope
	/// check. It also scales maxHeightChange.
	/// </summary>
	public float obstacleDistance = 3;
	/// <summary>
	/// The time for currentSeekWeight to drain from obstacleWeight to zero. It is stepped once per
	/// AI update: with 0.5 / 2 × 4, the weight drops by 1 per update, so 4 updates take about 2 s.
	/// </summary>
	public float seekFadeTime = 2;
	Vector3 seekSteer;							//force vector away from turning cliff
	float currentSeekWeight = 0f;
	float maxHeightChange = 0;					//max step size before object avoids slope
	RaptorController[] neighbors;
	Vector3 steerForce;
	float aiTimer = -1;							//start negative to give the object some time to grab neighbors
	public float aiUpdateFrequency = 0.5f;
	CharacterController controller;
	public bool alive = true;					//don't change this.
	/// <summary>
	/// Copied onto the ragdoll in Killed.
	/// </summary>
	public bool capturedAlive = false;
	public RaptorPiece[] pieces;
	/// <summary>
	/// Set at the end of Start. OnEnable does nothing until then, because the cached renderers and
	/// animation do not exist yet.
	/// </summary>
	public bool init = false;

	Component[] renderers;
	bool startCalled = false;

	public void Start()
	{
		transformC = transform;
		animationC = animation;

        new MessageRaptorSpawned(this.gameObject);

		// The controller is needed below for slopeLimit, and in Update for movement and the
		// grounded check.
		controller = GetComponent(typeof(CharacterController)) as CharacterController;
		AnimationSetup();

		Component[] pieceComponents = GetComponentsInChildren(typeof(RaptorPiece));
		pieces = new RaptorPiece[pieceComponents.Length];
		Towable towable = gameObject.AddComponent(typeof(Towable)) as Towable;
		int i = 0;
		TowableChild child = null;

		foreach (Component piece in pieceComponents)
		{
			piece.tag = "notground";
			child = piece.gameObject.AddComponent(typeof(TowableChild)) as TowableChild;
			child.towable = towable;
			pieces[i++] = piece as RaptorPiece;
		}

		renderers = GetComponentsInChildren(typeof(Renderer));

	        alive = true;
		aiTimer = 0;
		// The largest rise or drop over obstacleDistance that counts as walkable. For example, a
		// 45° slopeLimit gives tan 45° = 1, so 1 × 3 = 3 units.
		maxHeightChange = Mathf.Tan(Mathf.Deg2Rad * controller.slopeLimit) * obstacleDistance;

		ActiveManager.instance.Register(this);
		init = true;
		// Neighbors are fetched once, so the list never grows. ApplySteering filters out entries
		// that are null or dead.
		neighbors = EnemyManager.instance.GetNeighbors(this);
		WorldCollision.use.Ignore(collider);
	}

	private void AnimationSetup()
	{
		walk = animationC["walk"];
		run = animationC["run"];
		leanLeft = animationC["lean_left"];
		leanRight = animationC["lean_right"];

		// The lean clips sit on layer 10 as additive layers at full weight. With speed 0 and
		// ClampForever they never advance by themselves; Update sets their normalizedTime to
		// choose how far the raptor leans.
		leanLeft.layer = 10;
		leanRight.layer = 10;
		leanLeft.blendMode = AnimationBlendMode.Additive;
		leanRight.blendMode = AnimationBlendMode.Additive;
		leanLeft.wrapMode = WrapMode.ClampForever;
		leanRight.wrapMode = WrapMode.ClampForever;
		leanLeft.weight = 1.0f;
		leanRight.weight = 1.0f;
		leanLeft.speed = 0;
		leanRight.speed = 0;
		leanLeft.enabled = true;
		leanRight.enabled = true;
	}

	public void OnEnable()
	{
		if (!init)
			return;

		// After Start has run, re-enabling shows the cached renderers again and reapplies the lean
		// settings. A dead raptor also reactivates its whole hierarchy.
		EnableRenderers();
		AnimationSetup();

		if (!alive)
			gameObject.SetActiveRecursively(true);
	}

	public void OnDisable()
	{
		// OnDisable also fires when the GameObject is deactivated while this component stays
		// enabled. That case returns here, so only disabling the component itself hides the
		// renderers and deactivates the object.
		if (enabled)
			return;

		DisableRenderers();

		if (alive)
			gameObject.active = false;
		else
			gameObject.SetActiveRecursively(false);
	}

	public void OnControllerColliderHit(ControllerColliderHit col) {
		if (col.rigidbody)
		{
			// Uses the other body's own speed, not the relative speed. Any rigidbody moving faster
			// than 0.5 that the controller walks into kills the raptor, and that speed is passed
			// on as the impact.
			if (col.rigidbody.velocity.magnitude > 0.5f)
			{
				Killed(col.rigidbody, col.rigidbody.velocity.magnitude);
			}
		}
	}

	public void OnCollisionEnter(Collision col)
	{
		if (!col.rigidbody)
			return;

		if (col.relativeVelocity.magnitude > 5)
		{
			if (!alive)
				return;
			// An acceleration of relativeVelocity / fixedDeltaTime, applied over one physics step,
			// changes the other body's velocity by about relativeVelocity. For example, 10 / 0.02
			// = 500 per second squared, sustained for 0.02 s, adds 10.
			col.rigidbody.AddForce(col.relativeVelocity*1.0F/Time.fixedDeltaTime,
			                       ForceMode.Acceleration);
			Killed(col.rigidbody, col.relativeVelocity.magnitude);
		}
	}

	public void Killed(Rigidbody rb, float impact)
	{
		if (!alive)
		    return;

		alive = false;

		Destroy(GetComponent(typeof(Catchable)));
		// Destroy is deferred to the end of the frame, so collision detection is switched off
		// first to stop further hits on this controller during the current frame.
		controller.detectCollisions = false;
		Destroy(GetComponent(typeof(CharacterController)));
		Destroy(animationC);

		RaptorRagdoll ragdoll = Instantiate(ragdollPrefab, transform.position, transform.rotation) as RaptorRagdoll;
		TransformUtility.CopyTransformsRecurse(transform, ragdoll.transform);

		foreach (RaptorPiece piece in ragdoll.pieces)
		{
			// Ragdoll pieces are matched to live pieces by name through transform.Find, so each
			// ragdoll piece needs a child with the same name under this transform.
			Transform dyingPiece = transform.Find(piece.name); // this monster sucks
			RaptorPiece dyingPieceComponent = dyingPiece.GetComponent(typeof(RaptorPiece)) as RaptorPiece;
			piece.velocity = dyingPieceComponent.velocity;
		}

		ragdoll.capturedAlive = capturedAlive;

        new MessageRaptorDeath(this, ragdoll, rb, impact);

		Destroy(gameObject);
	}

	public void Update()
	{
		// Both values are reset each frame. If nothing below sets isMoving, which includes every
		// frame after death, the idle animation plays.
		isMoving = false;
		frameVelocity = Vector3.zero;

		float invDeltaT = 1/Time.deltaTime;
		Vector3 position;
		// Piece velocities are measured before the early return, so they are kept up to date even
		// when the controller or animation is gone.
		foreach (RaptorPiece piece in pieces)
		{
			position = piece.transformC.position;
			piece.velocity = (position - piece.oldPosition) * invDeltaT;
			piece.oldPosition = position;
		}

		// Killed destroys the CharacterController and the Animation, and this check stops the rest
		// of the frame from using them.
		if (!controller || !animationC)
			return;

		// Each airborne frame adds g·dt to gravV, then half a step more is added before the move.
		// For example, with dt 0.02 and g −9.81, gravV is −0.196, frameVelocity is −0.294 and the
		// move is −0.0059. When grounded, the extra half step still pushes slightly downward, so
		// Move keeps touching the ground, and that contact is what sets isGrounded.
		if (controller.isGrounded)           gravV = Vector3.zero;
		else                                 gravV += Physics.gravity * Time.deltaTime;
		frameVelocity += 0.5f * Physics.gravity * Time.deltaTime + gravV;
		controller.Move(frameVelocity*Time.deltaTime );

		if (alive)
		{
			aiTimer += Time.deltaTime;
			// The steering direction is recomputed only when the timer passes aiUpdateFrequency.
			// Between updates, the last steerForce is reused every frame.
			if (aiTimer >= 0 && aiTimer > aiUpdateFrequency)
			{
				steerForce = ApplySteering();
				aiTimer = 0;
			}

			if (Global.instance.debug)
				Debug.DrawRay(transformC.position+Vector3.up, steerForce*3, Color.white);

			// RotateTowards caps the turn per frame. For example, 90°/s × 0.02 s = 1.8°. rotSlerp
			// is that small turn, and it is applied on top of the current rotation.
			Vector3 moveSlerp = Vector3.RotateTowards(transformC.forward, steerForce, turnSpeed*Mathf.Deg2Rad*Time.deltaTime, 0);
			Quaternion rotSlerp = Quaternion.FromToRotation(transformC.forward, moveSlerp);
			transformC.rotation = rotSlerp * transformC.rotation;
			// eulerAngles.y is in the range 0 to 360 and is remapped to −180 to 180. A negative
			// value means a left turn, which raises leanLeft by dt per frame toward 1; otherwise
			// leanLeft eases back toward 0. The right lean mirrors this.
			float angle = rotSlerp.eulerAngles.y;
			if (angle > 180)
				angle -= 360;
			if (angle < 0 && leanLeft.normalizedTime < 1)
				leanLeft.normalizedTime += Time.deltaTime;
			else if (leanLeft.normalizedTime > 0)
				leanLeft.normalizedTime -= Time.deltaTime;
			if (angle > 0 && leanRight.normalizedTime < 1)
				leanRight.normalizedTime += Time.deltaTime;
			else if (leanRight.normalizedTime > 0)
				leanRight.normalizedTime -= Time.deltaTime;

			// Only the part of steerForce along the facing is used. Its length is at most 1
			// because steerForce is normalized. A projection pointing backwards is zeroed, so the
			// raptor never backs up.
			Vector3 moveProjection = Vector3.Dot(steerForce, transformC.forward) * transformC.forward;
			if (Vector3.Angle(transformC.forward, moveProjection) > 90)
				moveProjection = Vector3.zero;
			controller.Move(moveProjection * movementSpeed * Time.deltaTime);

			// A squared length above 0.25 means a length above 0.5, which selects run. For
			// example, steering 60° off the facing gives cos 60° = 0.5, so 0.25 is not greater and
			// the raptor walks.
			if (moveProjection.sqrMagnitude > 0.25f)
			{
				animationC.CrossFade("run", crossFadeSpeed);
				isMoving = true;
			}
			else if (moveProjection.sqrMagnitude > 0)
			{
				animationC.CrossFade("walk", crossFadeSpeed);
				isMoving = true;
			}
		}

		if (!isMoving)
		{
			animationC.CrossFade("idle", crossFadeSpeed);
		}
	}

	public Vector3 ApplySteering()
	{
		//seek timer countdown
		if (currentSeekWeight > 0) currentSeekWeight = Mathf.Clamp(currentSeekWeight-(aiUpdateFrequency/seekFadeTime)*obstacleWeight, 0, obstacleWeight);

		Vector3 neighborAvoidanceSteer = Vector3.zero;
		Vector3 alignmentSteer = Vector3.zero;
		Vector3 cohesionSteer = Vector3.zero;
		Vector3 fleeSteer = Vector3.zero;
		Vector3 obstacleSteer = Vector3.zero;
		Vector3 wanderSteer = Vector3.zero;

		//behaviors involving neighbors
	    if (System.Array.Exists(neighbors, n => n != null && n.alive))
	    {
	    	int neighborCount = 0;
		    foreach (RaptorController neighbor in neighbors)
		    {
		    	if (neighbor != null && neighbor.alive)
		    	{
		    		alignmentSteer += neighbor.transformC.forward;//alignment (desired direction is averaged between all neighbors)

		    		Vector3 closingDistance = neighbor.transformC.position - transformC.position;
		    		if (closingDistance.sqrMagnitude < crowdDistance*crowdDistance)
		    			neighborAvoidanceSteer += closingDistance / (closingDistance.sqrMagnitude * -1);//separation (closer objects get higher repulsing force)

		    		cohesionSteer += neighbor.transformC.position;//cohesion (position is averaged between all neighbors)

		    		neighborCount++;
		    	}
		    }

		    // Alignment turns toward the neighbors' average heading, and cohesion points toward
		    // their average position. Both are reduced to directions.
		    alignmentSteer = (alignmentSteer/neighborCount - transformC.forward).normalized;
		    cohesionSteer = (cohesionSteer/neighborCount - transformC.position).normalized;
		}

	    //behaviors involving the player
	    Vector3 distanceFromPlayer = transformC.position - GameLevel.instance.playerCar.transformC.position;
	    // Within fleeDistance, the flee term is a unit vector pointing away from the player car,
	    // whatever the distance.
	    if (distanceFromPlayer.sqrMagnitude < fleeDistance*fleeDistance)
	    	fleeSteer = distanceFromPlayer.normalized;//player avoidance (components will avoid the player if close enough)

	    //behaviors involving obstacles
	    RaycastHit hit;
	    // Three rays, straight ahead and 45° to each side, add up the surface normals they hit.
	    // normalized turns a zero sum into zero, so no hits means no obstacle push.
	    if (Physics.Raycast(transformC.position, transformC.forward, out hit, obstacleDistance, obstacleTypes))
	    	obstacleSteer += hit.normal;//obstacle avoidance
	    if (Physics.Raycast(transformC.position, Quaternion.Euler(0, 45, 0)*transformC.forward, out hit, obstacleDistance, obstacleTypes))
	    	obstacleSteer += hit.normal;//seek avoidance part 1
	    if (Physics.Raycast(transformC.position, Quaternion.Euler(0, -45, 0)*transformC.forward, out hit, obstacleDistance, obstacleTypes))
	    	obstacleSteer += hit.normal;//seek avoidance part 2
	    obstacleSteer = obstacleSteer.normalized;

	    Terrain terrain = Terrain.activeTerrain;
	    Vector3 desiredSeekPosition = obstacleDistance*transformC.forward + transformC.position;
	    // Compares the terrain height obstacleDistance ahead with the height here. A rise steers
	    // along the flattened terrain normal, and a drop steers the opposite way.
	    // GetInterpolatedNormal gets world x and z divided by the terrain size as its normalized
	    // coordinates.
	    if (terrain.SampleHeight(desiredSeekPosition) - terrain.SampleHeight(transformC.position) > maxHeightChange) //slope seek avoidance part 3
	    {
	    	seekSteer = terrain.terrainData.GetInterpolatedNormal(transformC.position.x/terrain.terrainData.size.x, transformC.position.z/terrain.terrainData.size.z);//set avoidance direction (along terrain normal), away from object
	    	seekSteer.y = 0;
	    	seekSteer = seekSteer.normalized;
	    	// The weight is reset to full here and then drains through the countdown at the top.
	    	// seekSteer keeps its last direction between calls, while its influence fades.
	    	currentSeekWeight = obstacleWeight;
	    }
	    else if (terrain.SampleHeight(desiredSeekPosition) - terrain.SampleHeight(transformC.position) < maxHeightChange*(-1))
	    {
	    	seekSteer = -1 * terrain.terrainData.GetInterpolatedNormal(transformC.position.x/terrain.terrainData.size.x, transformC.position.z/terrain.terrainData.size.z);//if object is on a small cliff, set direction to opposite from above
	    	seekSteer.y = 0;
	    	seekSteer = seekSteer.normalized;
	    	currentSeekWeight = obstacleWeight;
	    }

	    //general behaviors
	    wanderSteer = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0) * Vector3.forward;//wander

	    Vector3 steer = fleeSteer * fleeWeight
	    			+ neighborAvoidanceSteer * separationWeight
	    			+ alignmentSteer * alignmentWeight
	    			+ cohesionSteer * cohesionWeight
	    			+ obstacleSteer * obstacleWeight
	    			+ wanderSteer * wanderWeight
	    			+ seekSteer * currentSeekWeight;
	    // The sum is flattened to the ground plane before normalizing. If it is zero, Update gets
	    // a zero steerForce and the raptor idles.
	    steer.y = 0;
	    return steer.normalized;
	}

	public void OnDrawGizmos()
	{
		// Draws an editor icon at the raptor's position in the Scene view.
		Gizmos.DrawIcon(transform.position, "raptorcontroller.psd");
	}

	public void EnableRenderers()
	{
		// The null check skips renderers that were destroyed after Start cached them.
		for (int i = 0; i < renderers.Length; i++) if (renderers[i]) (renderers[i] as Renderer).enabled = true;
	}

	public void DisableRenderers()
	{
		for (int i = 0; i < renderers.Length; i++) if (renderers[i]) (renderers[i] as Renderer).enabled = false;
	}
}
