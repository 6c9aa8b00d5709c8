/*
 * Plays a clip as a one-shot at a point, choosing among the clips with the given name. It does
 * nothing when sound is muted or no clip has that name.
 */
using UnityEngine;

[System.Serializable]
public class SoundPlayer : MonoBehaviour {
	public AudioClip[] clips;

	/// <summary>
	/// Plays at the player's own position.
	/// </summary>
	public void Play(string name, float volume) {
		Play(name, transform.position, volume);
	}

	// one of the clips of that name, at random
	public void Play(string name, Vector3 position, float volume) {
		if (Global.instance.muteSound) return;
		AudioClip[] named = System.Array.FindAll(clips, clip => clip.name == name);
		if (named.Length == 0) return;
		AudioSource.PlayClipAtPoint(named[Random.Range(0, named.Length)], position, volume);
	}
}
