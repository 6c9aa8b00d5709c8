/*
 * Runs the game's flow from the logo and title screens through timed and sandbox games. It checks
 * the console command driver, the title buttons, sounds, orb saving and URL-gated loading. Start
 * swaps the console streams so Program.Main or Program.Play reads a scripted list of commands
 * ending in "quit", and returns everything they printed. Game loads the title, waits, clears
 * sounds and starts one kind of game. Click presses a GUI button by its label and lets 0.04 s
 * pass.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LoopTests
{
	static bool Played(string clip) => AudioSource.played.Any(s => s.StartsWith("sound: " + clip + " "));

	static void Click(string text)
	{
		Assert.True(GUI.Click(text));
		Engine.Run(0.04f);
	}

	// a game after the title was shown a while, gameLength set before the level starts
	static void Game(bool sandbox, float length)
	{
		Play.Level("Title");
		Engine.Run(5);
		AudioSource.played.Clear();
		if (sandbox) Global.use.StartCoroutine(Global.use.FlowSandbox()); else Global.use.FlowGame();
		GameLevel.instance.gameLength = length;
		Engine.Frame();
	}

	static string Start(string input, Action start)
	{
		Engine.Reset();
		var output = new StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		// Appending "quit" ends the command loop once the script runs out, so start returns.
		// Afterwards the previous Console.Out is put back, while Console.In stays on the script.
		Console.SetIn(new StringReader(input + "quit\n"));
		start();
		Console.SetOut(console);
		return output.ToString();
	}

	[Fact]
	public void TheStartShowsTheLogosAndStaysThere()
	{
		var text = Start("wait 5\nclick Play Game\nload Game\nwait 5\n", Program.Main);
		// The logo screen has no Play Game button to click, and the scripted load and waits still
		// leave the Logos level loaded.
		Assert.StartsWith("screen (Logos):\n  (Partner Logo)\n  (Flashbang Logo)\nno button: Play Game\n", text);
		Assert.Equal("Logos", Application.loadedLevelName);
	}

	[Fact]
	public void PlayRunsTypedCommandsFromTheTitle()
	{
		var text = Start("click Credits\nclick Back to Title\nclick Play Game\nhold Speed 1\nwait 5.5\n", () => Program.Play("Title"));
		Assert.Contains("(credits)", text);
		// The "speed X" values are parsed with invariant culture. Matching their sorted, distinct
		// copy means the five values rise strictly, so the held throttle keeps speeding the car
		// up.
		var speeds = Regex.Matches(text, @"speed (\S+)").Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
		Assert.Equal(5, speeds.Length);
		Assert.Equal(speeds.OrderBy(s => s).Distinct(), speeds);
		Assert.True(Play.Car.transform.position.z > Scenes.carStart.z + 50);
		Assert.Contains(Play.All<RaptorController>(), r => Vector3.Distance(r.transform.position, Scenes.carStart) < 100);
	}

	[Fact]
	public void ATimedGameEndsAfterItsLengthASandboxGameNever()
	{
		Game(false, 1);
		var level = GameLevel.instance;
		Assert.True(Vector3.Distance(Play.Car.transform.position, level.carSpawnPoint.position) < 0.1f);
		Assert.True(level.gamePlaying);
		level.RaptorSpawn(Scenes.carStart, Quaternion.identity);
		Assert.Contains(Play.All<RaptorController>(), r => r.transform.position == Scenes.carStart);
		// At 1.1 s the 1 s game is over: play stops, the car is dead and the profile's orbs string
		// reads "000000".
		Engine.Run(1.1f);
		Assert.False(level.gamePlaying);
		Assert.True(Play.Car.dead);
		Assert.Equal("000000", Evvivan.instance.profile.GetString("orbs", ""));

		Game(true, 1);
		// The sandbox game runs past its length with the car alive and no end tick played.
		Engine.Run(1.5f);
		Assert.True(GameLevel.instance.gamePlaying);
		Assert.False(Play.Car.dead || Played("GameEndTick"));
	}

	[Fact]
	public void GameSoundsTickBeforeATimedGameEndsAndPlayHitsAndMessages()
	{
		Game(false, 6);
		// In a 6 s game the end tick first plays between 0.9 s and 1.1 s into play, about 5 s
		// before the end.
		Engine.Run(0.9f);
		Assert.False(Played("GameEndTick"));
		Engine.Run(0.2f);
		Assert.True(Played("GameEndTick"));
		AudioSource.played.Clear();
		// Four hits at squared speeds 0.01, 1, 400 and 2025, a boost, two jeep-damage messages and
		// a kill must produce exactly these seven clips in this order. Messages are handled on a
		// later frame, so BoostStart comes after the clips from the direct CarHit calls.
		foreach (var speed in new[] { 0.1f, 1, 20, 45 }) GameSounds.instance.CarHit(speed * speed, Play.Car);
		new MessageBoostStart();
		new MessageJeepDamage("Hood", 4, true, 0);
		new MessageJeepDamage("Door FL", 0, true, 3);
		Play.All<RaptorController>()[0].Killed(null, 9);
		Engine.Run(0.2f);
		Assert.Equal(new[] { "CarHitSmall", "CarHitMed", "CarHitBig", "BoostStart", "CarHitBig", "EnemyKilled", "EnemyScream" }, AudioSource.played.Select(s => s.Split(' ')[1]));
		// With muteSound set, neither a message nor a direct CarHit adds a sound, so the count
		// stays at seven.
		Global.use.muteSound = true;
		new MessageBoostStart();
		GameSounds.instance.CarHit(100, Play.Car);
		Engine.Frame();
		Assert.Equal(7, AudioSource.played.Count);
	}

	[Fact]
	public void OrbsTouchedByTheCarAreCollectedAndShownCollectedNextGame()
	{
		Play.Level("Game");
		Engine.Frame();
		AudioSource.played.Clear();
		var orbs = OrbManager.instance;
		// Teleporting the car onto the orbs with id 0 and 1 collects them, and the extra frame
		// after the loop lets the last collection finish.
		foreach (var orb in Play.All<CollectibleOrb>().Where(o => o.id < 2))
		{
			Play.Car.transform.position = orb.transform.position;
			Engine.Frame();
		}
		Engine.Frame();
		Assert.Equal(2, orbs.CountOrbs());
		Assert.False(orbs.NoOrbsLeft());
		Assert.Equal(2, AudioSource.played.Count(s => s.Contains("OrbCollect")));
		// Collected orbs have their particles in the collectible emitter moved to y = -20.
		Assert.Equal(2, orbs.collectibleEmitter.particles.Count(p => p.position.y == -20));
		// Saving the profile and reloading Game must restore two orbs as collected and leave four
		// collectible.
		new MessageEvvivanSaveProfile(Evvivan.instance.profile);
		Engine.Frame();
		Application.LoadLevel("Game");
		Engine.Run(0.04f);
		Assert.Equal(2, OrbManager.instance.CountOrbs());
		Assert.Equal(2, OrbManager.instance.collectedEmitter.particleCount);
		Assert.Equal(4, OrbManager.instance.collectibleEmitter.particleCount);
	}

	[Fact]
	public void TheTitlesButtonsDoTheirJobs()
	{
		Play.Level("Title");
		var title = Play.All<SceneTitle>()[0];
		Assert.Equal("Version: 1.0.0-standalone\nProperty of: \n<>\n[x] Sounds\n[Play Game]\n[Credits]\n[Log In]\nNot Logged In\n[Quit]", GUI.ScreenText());
		Click("Sounds");
		Assert.True(Global.use.muteSound);
		Click("Credits");
		Assert.Equal(title.backgroundCredits, title.background.texture);
		Click("Back to Title");
		Assert.Equal(title.backgroundTitle, title.background.texture);
		Click("Log In");
		// After logging in, the screen must show the sandbox and user buttons together with the
		// current OS user name.
		Assert.Contains("[Sandbox Mode]\n[Credits]\n[Change User]\nUser: " + Environment.UserName, GUI.ScreenText());
		Click("Sandbox Mode");
		Assert.True(GlobalGame.skipIntro && Global.use.isSandbox && Application.loadedLevelName == "Game");
		Play.Level("Title");
		Click("Play Game");
		Assert.False(GlobalGame.skipIntro || Global.use.isSandbox);
		Assert.Equal("Game", Application.loadedLevelName);
		Play.Level("Title");
		Click("Quit");
		Assert.True(Application.quit);
		// Application.quit is static state, so it is cleared to keep later tests from seeing a
		// quit request.
		Application.quit = false;
	}

	[Fact]
	public void TheLogosStopBehindTheLicenceCheckAndGoOnOnlyOnAValidWebPage()
	{
		Play.Level("Logos");
		// Left alone for 10 s, the level stays on Logos and the partner logo's alpha holds at 0.5.
		Engine.Run(10);
		Assert.Equal("Logos", Application.loadedLevelName);
		Assert.Equal(0.5f, Play.All<SceneLogos>()[0].logoPartner.color.a);
		// As a web-player build, only the second URL lets the level move on to Title; the other
		// keeps Logos. In both cases the second logo ends up disabled.
		foreach (var url in new[] { "http://other.com/", "http://evvivan.com/jeep" })
		{
			Play.Level("Logos");
			var logos = Play.All<SceneLogos>()[0];
			logos.fadeFlashbangLogo = true;
			Global.use.build = EnumBuildTarget.EvvivanWeb;
			Evvivan.instance.isWebPlayer = true;
			Application.absoluteURL = url;
			Engine.Run(6);
			Assert.False(logos.logoFlashbang.enabled);
			Assert.Equal(url.Contains("evvivan") ? "Title" : "Logos", Application.loadedLevelName);
		}
	}
}
