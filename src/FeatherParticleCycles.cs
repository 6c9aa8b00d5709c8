/*
 * Sets the particle renderer's UV animation cycles from the time scale: 70 below 0.5, 30
 * otherwise. It applies the desired time once at start, then again on each time-scale message
 * after subscribing to "time".
 */
using UnityEngine;

public class FeatherParticleCycles : MonoBehaviour {
	private ParticleRenderer partRend;


	public void Start() {
		partRend = (ParticleRenderer)GetComponent(typeof(ParticleRenderer));
		if (!partRend) Debug.Log("EPIC FAIL");

		Messenger.instance.Listen("time", this);
		DoTimeScaleChanged(GlobalTime.instance.desiredTime);
	}


	public void _TimeScaleChanged(MessageTimeScaleChanged msg) {
		DoTimeScaleChanged(msg.timeScale);
	}


	private void DoTimeScaleChanged(float timeScale) {
		if (timeScale < 0.5f) {
			partRend.uvAnimationCycles = 70;
		}

		else {
			partRend.uvAnimationCycles = 30;
		}
	}
}
