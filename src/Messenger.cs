/*
 * Routes game events from senders to listening components without either one referencing the
 * other. Creating any Message subclass enqueues it on Messenger.instance, so a Messenger must have
 * run Awake before the first message is built. Components join channels with Listen. Each frame,
 * Update drains the queue, finds on each listener a method named after the message type, calls it,
 * and starts a coroutine when the method returns one. Because delivery is deferred, a handler
 * never runs inside the sender's call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The base constructor enqueues before a subclass constructor body runs, so at that moment the
/// message's fields are still unset; they are filled in by the time Update delivers it.
/// </summary>
public class Message
{
	/// <summary>
	/// Selects which listener list receives the message; each subclass fixes it through its base
	/// call.
	/// </summary>
	public string channel;
	public Message(string channel) {
		this.channel = channel;
		Messenger.instance.Send(this);
	}
	public virtual void Main( ) {}
}

public class Messenger : MonoBehaviour
{
	/// <summary>
	/// Holds whichever Messenger ran Awake last.
	/// </summary>
	public static Messenger instance;
	/// <summary>
	/// A listener registered twice on one channel is in the list twice and is called twice per
	/// message.
	/// </summary>
	private Dictionary<string, List<MonoBehaviour>> listeners = new Dictionary<string, List<MonoBehaviour>>();
	private Queue<Message> queue = new Queue<Message>();

	public void Awake() { instance = this; }

	/// <summary>
	/// Listeners are never removed; destroyed ones stay listed and are skipped during delivery.
	/// </summary>
	public void Listen(string channel, MonoBehaviour listener) {
		if (!listeners.ContainsKey(channel)) listeners[channel] = new List<MonoBehaviour>();
		listeners[channel].Add(listener);
	}

	public void Send(Message message) { queue.Enqueue(message); }

	// delivers after the sender is done; messages sent by handlers go out in the same loop
	public void Update() {
		while (queue.Count > 0) {
			Message message = queue.Dequeue();
			List<MonoBehaviour> list;
			// A message on a channel that no component has joined is dropped for good.
			if (!listeners.TryGetValue(message.channel, out list)) continue;
			// Strips the "Message" prefix from the type name, so MessageChainBreak calls
			// _ChainBreak; a type name shorter than seven characters makes Substring throw.
			string handler = "_" + message.GetType().Name.Substring("Message".Length);
			// Iterates over a copy, so a handler that calls Listen cannot disturb the loop.
			foreach (MonoBehaviour listener in list.ToArray()) {
				// Unity reports destroyed components as false here.
				if (!listener) continue;
				// The lookup by name runs on every delivery and covers public and non-public
				// methods; if several overloads share the name, GetMethod throws an ambiguity
				// exception.
				MethodInfo method = listener.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				if (method == null) continue;
				// A one-parameter handler receives the message and a parameterless one receives no
				// arguments; the return value is kept only to detect a coroutine.
				object result = method.Invoke(listener, method.GetParameters().Length == 1 ? new object[] { message } : null);
				// The coroutine belongs to the listener, so it stops if that component is
				// destroyed or its game object is deactivated.
				if (result is IEnumerator) listener.StartCoroutine((IEnumerator)result);
			}
		}
	}
}
[System.Serializable]
public class MessageRaptorFlyDone : Message
{
	public float airtime;
	public float distance;
	public RaptorRagdoll raptor;
	public RaptorAirTracker tracker;
	public Transform transform;
	/// <summary>
	/// Raptor, pteranodon and ragdoll messages all share the enemy channel, so a listener there
	/// receives every one of them and reacts only to those it has a handler for.
	/// </summary>
	public MessageRaptorFlyDone(RaptorAirTracker tracker) : base("enemy") {
		airtime 	= tracker.airtime;
		raptor		= tracker.ragdoll;
		transform 	= raptor.transformC;
		
		// Straight-line distance from the takeoff point to where the ragdoll is at send time, not
		// the length of the path flown.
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
	
	public MessageStuntJump(float fAirTime, float fDistance, bool bBestAirTime, bool bBestDistance) : base("stunt") { 
		airTime = fAirTime;
		distance = fDistance;
		bestAirTime = bBestAirTime;
		bestDistance = bBestDistance;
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
		// A rotation of -540 is stored as -540, with 540 as its magnitude.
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

[System.Serializable]
public class MessageCatcherActivated : Message
{
	public GameObject gameObject;
	public MessageCatcherActivated(GameObject gameObject) : base("catcher") { this.gameObject = gameObject; }
	override public void Main( ) { }
}

[System.Serializable]
public class MessageCatcher : Message
{
	public Catchable catchable;
	public Catcher catcher;
	public MessageCatcher(Catchable catchable, Catcher catcher) : base("catcher") {
		this.catchable = catchable;
		this.catcher = catcher;
	}
	override public void Main( ) { }
}

[System.Serializable]
public class MessageChainDeploy : Message
{
	public TowChain towChain;
	public MessageChainDeploy(TowChain towChain) : base("chain") { this.towChain = towChain; }
	override public void Main( ) { }
}

[System.Serializable]
public class MessageChainConnect : Message
{
	public TowEnd towEnd;
	public MessageChainConnect(TowEnd towEnd) : base("chain") { this.towEnd = towEnd; }
	override public void Main( ) { }
}

[System.Serializable]
public class MessageChainBreak : Message
{
	public TowChain towChain;
	public MessageChainBreak(TowChain towChain) : base("chain") { this.towChain = towChain; }
	override public void Main( ) { }
}

[System.Serializable]
public class MessageRaptorDeath : Message
{
	public RaptorController controller;
	public RaptorRagdoll ragdoll;
	public Rigidbody rigidbody;
	public float impact;
	public Vector3 position;
	public MessageRaptorDeath(RaptorController controller, RaptorRagdoll ragdoll, Rigidbody rigidbody, float impact) : base("enemy") {
		this.controller = controller;
		this.ragdoll = ragdoll;
		this.rigidbody = rigidbody;
		this.impact = impact;
		// Copied at construction because delivery waits for Messenger's Update, and by then the
		// controller may have moved.
		position = controller.transform.position;
	}
	override public void Main( ) { }
}

[System.Serializable]
public class MessagePteranodonDeath : Message
{
	public PteranodonController controller;
	public PteranodonRagdoll ragdoll;
	public Rigidbody rigidbody;
	public float impact;
	public Vector3 position;
	public MessagePteranodonDeath(PteranodonController controller, PteranodonRagdoll ragdoll, Rigidbody rigidbody, float impact) : base("enemy") {
		this.controller = controller;
		this.ragdoll = ragdoll;
		this.rigidbody = rigidbody;
		this.impact = impact;
		position = controller.transform.position;
	}
	override public void Main( ) { }
}

[System.Serializable]
public class MessageRagdollSpawned : Message
{
	public GameObject gameObject;
	public MessageRagdollSpawned(GameObject gameObject) : base("enemy") { this.gameObject = gameObject; }
	override public void Main( ) { }
}

[System.Serializable]
public class MessagePteranodonSpawned : Message
{
	public GameObject gameObject;
	public MessagePteranodonSpawned(GameObject gameObject) : base("enemy") { this.gameObject = gameObject; }
	override public void Main( ) { }
}

[System.Serializable]
public class MessageJeepDamage : Message
{
	public string name;
	public int id;
	public bool gone;
	public int piecesLeft;
	public MessageJeepDamage(string name, int id, bool gone, int piecesLeft) : base("jeep") {
		this.name = name;
		this.id = id;
		this.gone = gone;
		this.piecesLeft = piecesLeft;
	}
	override public void Main( ) { }
}

[System.Serializable]
public class MessageOrbCollected : Message
{
	public CollectibleOrb orb;
	public MessageOrbCollected(CollectibleOrb orb) : base("orb") { this.orb = orb; }
	override public void Main( ) { }
}

[System.Serializable]
public class MessageBoostReady : Message
{
	public MessageBoostReady() : base("boost") { }
	override public void Main( ) { }
}

[System.Serializable]
public class MessageBoostStart : Message
{
	public MessageBoostStart() : base("boost") { }
	override public void Main( ) { }
}

[System.Serializable]
public class MessageBoostEnd : Message
{
	public MessageBoostEnd() : base("boost") { }
	override public void Main( ) { }
}

[System.Serializable]
public class MessageCarSpawned : Message
{
	public YCar car;
	public MessageCarSpawned(YCar car) : base("car") { this.car = car; }
	override public void Main( ) { }
}

[System.Serializable]
public class MessageGameStart : Message
{
	public MessageGameStart() : base("gameloop") { }
	override public void Main( ) { }
}

[System.Serializable]
public class MessageGameOver : Message
{
	public MessageGameOver() : base("gameloop") { }
	override public void Main( ) { }
}

[System.Serializable]
public class MessageEvvivanSaveProfile : Message
{
	public EvvivanProfile profile;
	public MessageEvvivanSaveProfile(EvvivanProfile profile) : base("evvivan") { this.profile = profile; }
	override public void Main( ) { }
}
