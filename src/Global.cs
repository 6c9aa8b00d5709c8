/*
 * A settings object kept across level loads and published as both instance and use. Its flow
 * methods set isSandbox, which GameLevel.Start reads, and then load a level by name.
 */
using UnityEngine;
using System.Collections;

public enum EnumBuildTarget { EvvivanStandalone, EvvivanWeb, MacAppStore }

[System.Serializable]
public class Global : MonoBehaviour {
	public static Global instance;
	public static Global use;

	public bool muteSound = false;
	public bool debug = false;
	public EnumBuildTarget build = EnumBuildTarget.EvvivanStandalone;
	public string gameVersion = "1.0";
	public int assetServerVersion = 0;
	public bool isSandbox = false;

	// the GUI is laid out for 1024x768
	public Matrix4x4 guiMatrix {
		// It scales GUI coordinates to the screen: on a 2048 by 1536 screen, both factors are 2,
		// so the GUI point (512, 384) lands at (1024, 768).
		get { return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / 1024f, Screen.height / 768f, 1)); }
	}

	public void Awake() {
		instance = use = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Signs in first, then always goes on to Title.
	/// </summary>
	public void FlowLogin(bool dialog) {
		Evvivan.instance.SignIn(dialog);
		Application.LoadLevel("Title");
	}

	public void FlowGame() {
		isSandbox = false;
		Application.LoadLevel("Game");
	}

	public IEnumerator FlowSandbox() {
		isSandbox = true;
		Application.LoadLevel("Game");
		yield break;
	}

	public bool CanPlaySandbox() {
		return Evvivan.instance.profile.online;
	}
}
