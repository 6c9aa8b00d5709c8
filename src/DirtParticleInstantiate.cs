/*
 * At start, spawns one copy of the particle prefab for each of the four wheels, at the wheel's
 * position plus a shared offset and with the wheel's rotation. It then parents each copy to its
 * wheel so the copy moves with it.
 */
using UnityEngine;

public class DirtParticleInstantiate : MonoBehaviour {
public YWheel wheelFL;
public YWheel wheelFR;
public YWheel wheelRL;
public YWheel wheelRR;

public GameObject particlePrefab;
public Vector3 positionOffset;

public void Start() {
	GameObject g = null;
	
	g = (GameObject)Instantiate(particlePrefab, wheelFL.transform.position + positionOffset, wheelFL.transform.rotation);
	// Parenting keeps the spawn placement and makes the effect follow the wheel.
	g.transform.parent = wheelFL.transform;

	g = (GameObject)Instantiate(particlePrefab, wheelFR.transform.position + positionOffset, wheelFR.transform.rotation);
	g.transform.parent = wheelFR.transform;

	g = (GameObject)Instantiate(particlePrefab, wheelRL.transform.position + positionOffset, wheelRL.transform.rotation);
	g.transform.parent = wheelRL.transform;

	g = (GameObject)Instantiate(particlePrefab, wheelRR.transform.position + positionOffset, wheelRR.transform.rotation);
	g.transform.parent = wheelRR.transform;
}

}
