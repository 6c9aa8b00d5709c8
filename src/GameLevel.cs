/*
 * Awake publishes the instance. Start spawns the player's car from the prefab at the spawn point
 * and sends the spawn and start messages. Unless the game is a sandbox, it then waits gameLength
 * seconds, stops play and sends game over and a profile save.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameLevel : MonoBehaviour {
	public static GameLevel instance;

	public YCar prefabCar;
	public RaptorController prefabRaptor;
	public Transform carSpawnPoint;
	public ParticleEmitter prefabCatcherParticles;
	public float gameLength = 180;

	public YCar playerCar;
	public bool gamePlaying = false;

	public void Awake() {
		instance = this;
	}

	public IEnumerator Start() {
		playerCar = (YCar)Instantiate(prefabCar, carSpawnPoint.position, carSpawnPoint.rotation);
		new MessageCarSpawned(playerCar);
		new MessageGameStart();
		gamePlaying = true;
		// In a sandbox there is no timer, and gamePlaying stays true.
		if (Global.use.isSandbox) yield break;

		yield return new WaitForSeconds(gameLength);
		gamePlaying = false;
		new MessageGameOver();
		new MessageEvvivanSaveProfile(Evvivan.instance.profile);
	}

	public void RaptorSpawn(Vector3 position, Quaternion rotation) {
		Instantiate(prefabRaptor, position, rotation);
	}
}
