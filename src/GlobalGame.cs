/*
 * A per-level holder of the catcher death material and raptor shadow prefab, published in Awake.
 */
using UnityEngine;

[System.Serializable]
public class GlobalGame : MonoBehaviour {
	public static GlobalGame instance;
	public static bool skipIntro = false;

	public Material materialCatcherDeath;
	public BlobShadowFollow prefabShadowRaptor;

	public void Awake() {
		instance = this;
	}
}
