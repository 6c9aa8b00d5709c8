/*
 * Holds a shared centred label style kept across levels; Awake publishes the instance.
 */
using UnityEngine;

[System.Serializable]
public class GlobalGUI : MonoBehaviour {
	public static GlobalGUI instance;

	public GUIStyle styleLabelCentered = new GUIStyle { alignment = TextAnchor.MiddleCenter };

	public void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
