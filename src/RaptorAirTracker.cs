using UnityEngine;
using System.Collections;
using Hashtable = System.Collections.Hashtable;
[System.Serializable]
public class RaptorAirTracker : MonoBehaviour {
	public RaptorRagdoll ragdoll;
	public Catchable catchable;
	public Towable towable;

	public float interval = 0.20F;		// how often to check
	public float threshold = 2.0F;		// how long minimum it must be in the air to count (Usain Bolt level!)

	public float airtime = 0.0f;		// if 0, not counting
	public Vector3 positionTakeoff;		// where they left the ground

	public IEnumerator Start()
	{
		yield return null;

		ragdoll = GetComponent(typeof(RaptorRagdoll)) as RaptorRagdoll;
		towable = GetComponent(typeof(Towable)) as Towable;
		catchable = GetComponent(typeof(Catchable)) as Catchable;

		while (true)
		{
			// Polls every interval, so airtime grows in steps of interval and never by frame time.
			yield return new WaitForSeconds(interval);

			float lastAirtime = airtime;
			bool inAir = true;
			foreach (RaptorPiece piece in ragdoll.pieces)
			{
				if (piece.grounded)
					inAir = false;
			}

			// Counts only while no piece is grounded and the body is neither towed nor caught. Any
			// of these ends the flight.
			if (inAir && !towable.IsOnChain() && !catchable.caught)
				airtime += interval;
			else if (airtime > 0)
			{
				// A landing reports a finished flight only if it lasted longer than threshold.
				// Airtime then restarts from zero.
				if (airtime > threshold)
					new MessageRaptorFlyDone(this);
				airtime = 0;
			}

			// Takeoff position is taken on the first check that counts as airborne.
			if (lastAirtime == 0f && airtime > 0)
				positionTakeoff = ragdoll.transformC.position;

			// Fires once, on the check where airtime first passes threshold. With the defaults
			// that is after about 2 s of 0.2 s checks.
			if (lastAirtime < threshold && airtime > threshold)
				new MessageRaptorFlying(this);
		}
	}
}
