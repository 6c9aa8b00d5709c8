/*
 * Grabs catchable objects that enter its trigger and makes them float toward a fixed point, fade
 * to black and then be destroyed. A raptor with a RaptorController is handed to its Killed method
 * instead. Every other new catch is flagged caught and detached from towing. One of three
 * coroutines is then chosen by piece type, and each one damps its pieces and starts FloatUp. After
 * a delay, that coroutine starts FadeAndDestroy. Start copies floatTarget's position into
 * floatPosition before registering, and FloatUp reads that copy each physics step.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Catcher : MonoBehaviour
{
	public IEnumerator Start()
	{
		// Vector3 is a struct, so this is a snapshot; moving floatTarget later does not move the
		// float destination.
		this.floatPosition = this.floatTarget.position;
		yield return null;
		// The activation message and the registration happen one frame after Start begins, not on
		// its first frame.
		new MessageCatcherActivated(this.gameObject);
		ActiveManager.instance.Register(this);
	}
	
	public void OnTriggerEnter(Collider other)
	{
		Catchable catchable = (Catchable)other.GetComponent(typeof(Catchable));
		// The caught flag makes a second trigger contact from an object already being caught do
		// nothing.
		if (catchable != null && !catchable.caught)
		{
			RaptorController raptorController = (RaptorController)catchable.GetComponent(typeof(RaptorController));
			if (raptorController != null)
			{
				// This branch only sets capturedAlive and calls Killed; it neither sets caught nor
				// starts a float coroutine.
				raptorController.capturedAlive = true;
				raptorController.Killed(null, 0);
			}
			else
			{
				catchable.caught = true;
				new MessageCatcher(catchable, this);
				TowableChild towableChild = (TowableChild)other.GetComponent(typeof(TowableChild));
				// Towing is broken only when the towable currently has a connection; it is then
				// also marked dead.
				if (towableChild != null && ((object)towableChild.towable.connected != null))
				{
					towableChild.towable.dead = true;
					towableChild.towable.DisconnectAll();
				}
				RaptorPiece raptorPiece = (RaptorPiece)other.GetComponent(typeof(RaptorPiece));
				PteranodonPiece pteranodonPiece = (PteranodonPiece)other.GetComponent(typeof(PteranodonPiece));
				// A raptor piece takes priority over a pteranodon piece, and anything with neither
				// uses CatchOther.
				if (raptorPiece != null)
				{
					this.StartCoroutine_Auto(this.CatchRaptor(catchable, raptorPiece));
				}
				else
				{
					if (pteranodonPiece != null)
					{
						this.StartCoroutine_Auto(this.CatchPteranodon(catchable, pteranodonPiece));
					}
					else
					{
						this.StartCoroutine_Auto(this.CatchOther(catchable));
					}
				}
			}
		}
	}
	
	public IEnumerator CatchRaptor(Catchable catchable, RaptorPiece rp)
	{
		Catchable[] catches = new Catchable[rp.ragdollController.pieces.Length];
		int count = 0;
		RaptorPiece[] pieces = rp.ragdollController.pieces;
		for (int i = 0; i < pieces.Length; i++)
		{
			// Gravity off and heavy drag let the FloatUp forces carry each piece smoothly instead
			// of letting it fall or spin freely.
			pieces[i].rigidbodyC.useGravity = false;
			pieces[i].rigidbodyC.drag = 30;
			pieces[i].rigidbodyC.angularDrag = 20;
			Catchable caughtPiece = (Catchable)pieces[i].GetComponent(typeof(Catchable));
			caughtPiece.caught = true;
			UnityEngine.Object.Destroy(pieces[i].GetComponent(typeof(Towable)));
			// count always equals i here, so catches keeps the same order as pieces.
			catches[count++] = caughtPiece;
			// Both arguments are ints, so the int overload with an exclusive maximum is used and
			// speed is a whole number from 4 to 17.
			caughtPiece.speed = UnityEngine.Random.Range(4, 18);
		}
		UnityEngine.Object.Destroy(rp.ragdollController);
		// Destroy is deferred to the end of the frame, so ragdollController can still be read on
		// this line after being passed to Destroy.
		UnityEngine.Object.Destroy(rp.ragdollController.GetComponent(typeof(RaptorAirTracker)));
		this.StartCoroutine_Auto(this.FloatUp(catches));
		yield return new WaitForSeconds(0.8f);
		// Only the first Renderer under the root is faded, but destroying the root removes every
		// piece. At speed 0.15 the fade takes about 6.7 seconds.
		this.StartCoroutine_Auto(this.FadeAndDestroy((Renderer)rp.transform.root.GetComponentInChildren(typeof(Renderer)), 0.15f));
	}
	
	public IEnumerator CatchPteranodon(Catchable catchable, PteranodonPiece pp)
	{
		PteranodonPiece[] pieces = pp.ragdollController.pieces;
		Catchable[] catches = new Catchable[pieces.Length];
		for (int i = 0; i < pieces.Length; i++)
		{
			pieces[i].rigidbodyC.useGravity = false;
			pieces[i].rigidbodyC.drag = 30;
			pieces[i].rigidbodyC.angularDrag = 20;
			Catchable caughtPiece = (Catchable)pieces[i].GetComponent(typeof(Catchable));
			caughtPiece.caught = true;
			UnityEngine.Object.Destroy(pieces[i].GetComponent(typeof(Towable)));
			catches[i] = caughtPiece;
			caughtPiece.speed = UnityEngine.Random.Range(4, 18);
		}
		UnityEngine.Object.Destroy(pp.ragdollController);
		this.StartCoroutine_Auto(this.FloatUp(catches));
		yield return new WaitForSeconds(0.8f);
		this.StartCoroutine_Auto(this.FadeAndDestroy((Renderer)pp.transform.root.GetComponentInChildren(typeof(Renderer)), 0.15f));
	}
	
	public IEnumerator CatchOther(Catchable catchable)
	{
		Catchable[] catches = new Catchable[] { catchable };
		catchable.rigidbodyC.useGravity = false;
		catchable.rigidbodyC.drag = 30;
		catchable.rigidbodyC.angularDrag = 20;
		// A single object gets a fixed pull of 20, waits 2 seconds instead of 0.8, and fades at
		// 0.075, which takes about 13.3 seconds.
		catchable.speed = 20;
		this.StartCoroutine_Auto(this.FloatUp(catches));
		yield return new WaitForSeconds(2);
		this.StartCoroutine_Auto(this.FadeAndDestroy((Renderer)catchable.transform.root.GetComponentInChildren(typeof(Renderer)), 0.075f));
	}
	
	public IEnumerator FadeAndDestroy(Renderer rend, float speed)
	{
		ParticleEmitter particles = (ParticleEmitter)UnityEngine.Object.Instantiate(GameLevel.instance.prefabCatcherParticles, rend.transform.position, rend.transform.rotation);
		// Parenting keeps the particles on the renderer during the fade; they are unparented
		// before the root is destroyed so they outlive it.
		particles.transform.parent = rend.transform;
		rend.material = GlobalGame.instance.materialCatcherDeath;
		Color startColor = rend.material.color;
		Color endColor = Color.black;
		float progress = 0;
		while (progress < 1)
		{
			rend.material.color = Color.Lerp(startColor, endColor, progress);
			// Progress grows by speed per second; at speed 0.15 and 60 frames per second it adds
			// 0.0025 a frame and reaches 1 after about 400 frames.
			progress += speed * Time.deltaTime;
			yield return null;
		}
		particles.transform.parent = null;
		particles.emit = false;
		UnityEngine.Object.Destroy(rend.transform.root.gameObject);
	}
	
	public IEnumerator FloatUp(Catchable[] catches)
	{
		// catches is never set to null inside this loop, so the loop ends only through the yield
		// break below.
		while (catches != null)
		{
			yield return new WaitForFixedUpdate();
			for (int i = 0; i < catches.Length; i++)
			{
				// A destroyed Unity object converts to false, so as soon as any one piece is gone
				// the whole group stops being pulled.
				if (!catches[i])
				{
					yield break;
				}
				Vector3 toTarget = this.floatPosition - catches[i].transform.position;
				// The pull grows with distance, like a spring: 2 units away at speed 10 gives an
				// acceleration of 20 toward the target, and the next line damps it by 0.8 times
				// the velocity.
				catches[i].rigidbodyC.AddForce(toTarget * catches[i].speed, ForceMode.Acceleration);
				catches[i].rigidbodyC.AddForce(catches[i].rigidbodyC.velocity * -0.8f, ForceMode.Acceleration);
			}
		}
	}
	
	public void OnEnable()
	{
		// The radar component, if present, is turned on and off together with this catcher.
		RadarObject radarObject = (RadarObject)this.GetComponent(typeof(RadarObject));
		if (radarObject != null)
		{
			radarObject.enabled = true;
		}
	}
	
	public void OnDisable()
	{
		RadarObject radarObject = (RadarObject)this.GetComponent(typeof(RadarObject));
		if (radarObject != null)
		{
			radarObject.enabled = false;
		}
	}
	
	public void Main()
	{
	}

	public Transform floatTarget;
	
	[HideInInspector]
	public Vector3 floatPosition;
}
