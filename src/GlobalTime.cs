/*
 * Publishes itself in Awake and holds desiredTime, 1 by default.
 */
using UnityEngine;

[System.Serializable]
public class GlobalTime : MonoBehaviour {
	public static GlobalTime instance;

	public float desiredTime = 1;

	public void Awake() {
		instance = this;
	}
}
