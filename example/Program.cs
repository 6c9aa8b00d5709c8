using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The start: does the host's part (levels, frames, input) and prints what a player would see and hear.
public static class Program
{
	static string lastScreen = "";

	// The game's first level, where the licence check stands.
	public static void Main() => Play("Logos");

	// Starts the levels at `level`, then runs the typed lines until quit or the end of input: tests and tries begin here.
	public static void Play(string level)
	{
		Scenes.Start(level);
		Frames(1);
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null)
		{
			var words = line.Trim().Split(' ', 2);
			string arg = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "hold":
					var axis = arg.Split(' ');
					if (axis.Length == 2 && float.TryParse(axis[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) Input.SetAxis(axis[0], value);
					else Console.WriteLine("hold AXIS VALUE");
					break;
				case "press": Input.Press(arg); Frames(1); break;
				case "click": if (GUI.Click(arg)) Frames(2); else Console.WriteLine("no button: " + arg); break;
				case "wait": if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Frames((int)Math.Round(seconds / Time.fixedDeltaTime)); else Console.WriteLine("wait SECONDS"); break;
				case "quit": return;
				case "": break;
				default: Console.WriteLine("commands: hold AXIS VALUE, press BUTTON, click TEXT, wait SECONDS, quit"); break;
			}
		}
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count && !Application.quit; i++)
		{
			var textures = ((GUITexture[])UnityEngine.Object.FindObjectsOfType(typeof(GUITexture))).Where(t => t.enabled && t.color.a > 0).Select(t => "(" + (t.texture ? t.texture.name : t.name) + ")").ToArray();
			Engine.Frame();
			string screen = string.Join("\n", textures.Append(GUI.ScreenText()).Where(s => s != ""));
			if (screen != lastScreen && screen != "") Console.WriteLine("screen (" + Application.loadedLevelName + "):\n  " + screen.Replace("\n", "\n  "));
			lastScreen = screen;
		}
	}

	public static string State()
	{
		var car = GameLevel.instance.playerCar;
		var raptors = ((RaptorController[])UnityEngine.Object.FindObjectsOfType(typeof(RaptorController))).Count(r => r.alive);
		var chain = car.GetComponent<TowChain>();
		return FormattableString.Invariant($"t={Time.time:F0}s car {car.transform.position} speed {car.rigidbody.velocity.magnitude:F1} | raptors alive {raptors} dead {Watch.dead} caught {Watch.caught}")
			+ $" | orbs {OrbManager.instance.CountOrbs()} | doors left {car.GetComponent<JeepDamage>().CountRemaining()} | chain {(chain.towEnd.gameObject.active ? "out" : "in")}"
			+ (GameLevel.instance.gamePlaying ? "" : " | game over");
	}
}

// Counts the raptors killed and caught, and prints the state line each second of the game level.
public class Watch : MonoBehaviour
{
	public static int dead, caught;

	public IEnumerator Start()
	{
		dead = caught = 0;
		Messenger.instance.Listen("enemy", this);
		Messenger.instance.Listen("catcher", this);
		while (true)
		{
			yield return new WaitForSeconds(1);
			Console.WriteLine(Program.State());
		}
	}

	public void _RaptorDeath() { dead++; }

	public void _Catcher(MessageCatcher msg)
	{
		if (msg.catchable.GetComponent(typeof(RaptorPiece))) caught++;
	}
}
