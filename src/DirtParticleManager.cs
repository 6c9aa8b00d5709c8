/*
 * Turns both emitters on only while the parent wheel is grounded, spinning faster than 1 in either
 * direction, and touching a collider on layer 10. Otherwise both are off.
 */
using UnityEngine;

public class DirtParticleManager : MonoBehaviour {
public ParticleEmitter emitterA;
public ParticleEmitter emitterB;

private YWheel wheel;

public void Start() {
	wheel = (YWheel)transform.parent.GetComponent(typeof(YWheel));
}

public void Update() {
	bool emit = false;

	if (wheel.isGrounded() && (Mathf.Abs(wheel.speed) > 1)) {
		if (wheel.getHitInfo().collider.gameObject.layer != 10) {
			emit = false;
		}

		else {
			emit = true;
		}
	}

	else {
		emit = false;
	}

	emitterA.emit = emit;
	emitterB.emit = emit;
}

}
