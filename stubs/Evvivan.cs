// Stand-in for the Evvivan portal SDK (not its code): local sign-in and profile; the licence server can't be had, so its order data always refuses.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Evvivan : MonoBehaviour {
	public static Evvivan instance;

	public EvvivanProfile profile = new EvvivanProfile();
	public string versionID = "standalone";
	public bool isWebPlayer = false;

	public void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// with the dialog the player signs in locally; silently there is no session to find
	public void SignIn(bool dialog) {
		if (!dialog) return;
		profile.online = true;
		profile.name = System.Environment.UserName;
	}
}

public class EvvivanProfile {
	public bool online;
	public string name;
	private Dictionary<string, string> values = new Dictionary<string, string>();

	public string GetString(string key, string defaultValue) {
		string value;
		return values.TryGetValue(key, out value) ? value : defaultValue;
	}

	public void SetString(string key, string value) {
		values[key] = value;
	}
}

public class EvvivanAchievements : MonoBehaviour {
	public static EvvivanAchievements instance;

	public void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public IEnumerator Did(int id) {
		Evvivan.instance.profile.SetString("achievement" + id, "1");
		yield break;
	}
}

public static class EvvivanCookies {
	public static bool dataOK { get { return false; } }

	public static string GetString(string key) {
		return "";
	}
}
