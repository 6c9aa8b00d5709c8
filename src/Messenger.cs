using UnityEngine;
[System.Serializable]
public class MessageRaptorFlyDone : Message
{
	public float airtime;
	public float distance;
	public RaptorRagdoll raptor;
	public RaptorAirTracker tracker;
	public Transform transform;
	public MessageRaptorFlyDone(RaptorAirTracker tracker) : base("enemy") {
		airtime 	= tracker.airtime;
		raptor		= tracker.ragdoll;
		transform 	= raptor.transformC;
		
		distance = Vector3.Distance( transform.position, tracker.positionTakeoff );

		this.tracker = tracker;
	}
	override public void Main( ) {}
}

[System.Serializable]
public class MessageRaptorFlying : Message
{
	public RaptorRagdoll raptor;
	public RaptorAirTracker tracker;
	public Transform transform;
	public MessageRaptorFlying(RaptorAirTracker tracker) : base("enemy") {
		this.raptor = tracker.ragdoll;
		this.tracker = tracker;
		this.transform = tracker.ragdoll.transformC;
	}
	override public void Main( ) {}
}

[System.Serializable]
public class MessageRaptorSpawned : Message
{
	public GameObject gameObject;
	public MessageRaptorSpawned(GameObject gameObject) : base("enemy") { this.gameObject = gameObject; }
	override public void Main( ) { }
}

[System.Serializable]
public class MessageStunt2Wheel : Message
{
	public float time;
	public bool best;
	public float distance;
	public MessageStunt2Wheel(float fTime, bool bBest, float distance) : base("stunt") { 
		time = fTime;
		best = bBest;
		this.distance = distance;
	}
	override public void Main( ) { }
}

[System.Serializable]
public class MessageStuntJump : Message
{
	public float airTime;
	public bool bestAirTime;
	public float distance;
	public bool bestDistance;
	
	public MessageStuntJump(float fAirTime, float fDistance, bool bBestAirTime, object bBestDistance) : base("stunt") { 
		airTime = fAirTime;
		distance = fDistance;
		bestAirTime = bBestAirTime;
		bestDistance = System.Convert.ToBoolean(bBestDistance);
	}
	override public void Main( ) { }
}

[System.Serializable]
public class MessageStuntRotation : Message
{
	public float rotation;
	public float rotationAbs;
	public MessageStuntRotation(float rotation) : base("stunt") {
		this.rotation = rotation;
		this.rotationAbs = Mathf.Abs(rotation);
	}
	override public void Main( ) { }
}

[System.Serializable]
public class MessageTimeScaleChanged : Message
{
	public float timeScale;
	public MessageTimeScaleChanged(float timeScale) : base("time") { this.timeScale = timeScale; }
	override public void Main( ) { }
}
