/*
 * On each raptor death message, spawns a feather emitter half a unit above the death position,
 * parents it to the ragdoll, and scales the emission by the impact.
 */
using UnityEngine;
using System.Collections;

public class FeatherParticleManager : MonoBehaviour {
public ParticleEmitter emitterPrefab;


public void Start() {
	Messenger.instance.Listen("enemy", this);
}


public IEnumerator _RaptorDeath(MessageRaptorDeath msg) {
	float percentOfMaxForce = Helpers.PercentInRange(msg.impact, 13, 55);

	ParticleEmitter emitter = (ParticleEmitter)Instantiate(emitterPrefab, msg.position + Vector3.up / 2, Quaternion.identity);
	emitter.transform.parent = msg.ragdoll.transform;

	emitter.emit = true;
	// Emission runs from percent*100+70 to that plus 50, for percent seconds; a percent of 0.5
	// gives 120 to 170 for half a second.
	emitter.minEmission = (percentOfMaxForce * 100) + 70;
	emitter.maxEmission = emitter.minEmission + 50;

	yield return new WaitForSeconds(percentOfMaxForce * 1);
	emitter.emit = false;
}

}
