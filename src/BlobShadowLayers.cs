/*
 * Makes the attached projector ignore every layer except layer 9.
 */
using UnityEngine;

public class BlobShadowLayers : MonoBehaviour {
	public void Start() {
		Projector proj = (Projector)GetComponent(typeof(Projector));
		proj.ignoreLayers = ~(1 << 9);
	}
}
