/*
 * Drives the Game level through the test engine to check raptor and pteranodon spawning, steering,
 * deaths, ragdolls and sounds. Start loads the level, seeds Random with 1, clears the recorded
 * sounds and subscribes a Heard component to the "enemy" channel, so enemy messages land in
 * Heard.all in the order they arrive. Ram and Throw build on Start to stage a kill and stop on the
 * frame the death message shows up. Most tests then assert on the recorded messages, the sounds
 * and the objects left in the scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
	/// <summary>
	/// Each handler stores its message in one shared list. Of filters that list by message type and
	/// keeps arrival order, so tests can index spawns by number or read the last entries of all
	/// with ^1 and ^2.
	/// </summary>
	public class Heard : MonoBehaviour
	{
		public List<Message> all = new List<Message>();
		public T[] Of<T>() => all.OfType<T>().ToArray();
		void _RaptorSpawned(Message m) => all.Add(m);
		void _RaptorDeath(Message m) => all.Add(m);
		void _RagdollSpawned(Message m) => all.Add(m);
		void _RaptorFlying(Message m) => all.Add(m);
		void _RaptorFlyDone(Message m) => all.Add(m);
		void _PteranodonSpawned(Message m) => all.Add(m);
		void _PteranodonDeath(Message m) => all.Add(m);
	}

	/// <summary>
	/// Play.Level already runs one frame, so the seed set here only governs randomness from the
	/// next frame on.
	/// </summary>
	static Heard Start()
	{
		Play.Level("Game");
		Random.seed = 1;
		AudioSource.played.Clear();
		var heard = new GameObject("Heard").AddComponent<Heard>();
		Messenger.instance.Listen("enemy", heard);
		return heard;
	}

	/// <summary>
	/// The condition is checked before each frame, and stepping stops after 100 frames without
	/// failing. A condition that never comes true is therefore caught only by later asserts, such
	/// as the Single on the death message in the tests.
	/// </summary>
	static void Until(System.Func<bool> done)
	{
		for (int i = 0; i < 100 && !done(); i++) Engine.Frame();
	}

	/// <summary>
	/// The trailing space after the name keeps a clip whose name merely starts with the given one
	/// from being counted.
	/// </summary>
	static int Sounds(string name) => AudioSource.played.Count(s => s.StartsWith("sound: " + name + " "));

	// The car at 20 m/s rams a raptor 12 m ahead; returns on the frame it dies.
	static Heard Ram()
	{
		var heard = Start();
		GameLevel.instance.RaptorSpawn(Scenes.carStart + new Vector3(0, 0, 12), Quaternion.identity);
		Engine.Frame();
		Play.Car.rigidbody.velocity = new Vector3(0, 0, 20);
		Until(() => heard.Of<MessageRaptorDeath>().Any());
		return heard;
	}

	// Two rocks thrown at 15 m/s into the pteranodon's sides at once; returns on the frame it dies.
	static Heard Throw()
	{
		var heard = Start();
		Engine.Run(0.5f);
		var ptera = Play.All<PteranodonController>().Single().transform;
		foreach (int side in new[] { -1, 1 })
		{
			var rock = new GameObject("Rock");
			rock.AddComponent<BoxCollider>();
			// For side -1 the rock starts 3.5 m along -right and moves along +right at 15 m/s; for
			// side 1 it starts on the right and moves along -right, so both rocks close in on the
			// body at once.
			rock.AddComponent<Rigidbody>().velocity = ptera.right * side * -15;
			rock.transform.position = ptera.position + ptera.right * side * 3.5f;
		}
		Until(() => heard.Of<MessagePteranodonDeath>().Any());
		return heard;
	}

	[Fact]
	public void OnlySpawnersWithinRangeOfTheCarSpawnRaptors()
	{
		var heard = Start();
		Engine.Run(1);
		// After one second, three spawn messages have arrived while two RaptorSpawnSingle objects
		// are still in the scene.
		Assert.Equal(3, heard.Of<MessageRaptorSpawned>().Length);
		Assert.Equal(2, Play.All<RaptorSpawnSingle>().Length);
		// Once the car is teleported, the fourth spawn must come from near (800, 0, 500), 100 m
		// further along x, and the one remaining spawner must end up disabled.
		Play.Car.transform.position = new Vector3(700, 0.6f, 500);
		Engine.Run(0.2f);
		Assert.False(Play.All<RaptorSpawnSingle>().Single().enabled);
		var raptor = heard.Of<MessageRaptorSpawned>()[3].gameObject.transform;
		Assert.True(Vector3.Distance(raptor.position, new Vector3(800, 0, 500)) < 1);
	}

	[Fact]
	public void RaptorsFallRunFromTheCarAndSleepWhileItIsFar()
	{
		Start();
		GameLevel.instance.RaptorSpawn(Scenes.carStart + new Vector3(0, 3, 20), Quaternion.identity);
		Engine.Frame();
		var car = Play.Car.transform;
		// The nearest raptor to the car is taken to be the one just spawned 20 m ahead and 3 m up.
		var raptor = Play.All<RaptorController>().OrderBy(r => Vector3.Distance(r.transform.position, car.position)).First();
		Engine.Run(2);
		Assert.True(Vector3.Distance(raptor.transform.position, car.position) > 25);
		// A precision of 2 compares to two decimal places, so the raptor must have dropped the
		// full 3 m onto y = 0.
		Assert.Equal(0, raptor.transform.position.y, 2);
		Assert.Equal("run", raptor.animationC.clipPlaying);
		// Moving the car 300 m back must deactivate the raptor's GameObject, and moving it back
		// again must reactivate both the object and its controller.
		car.position += new Vector3(0, 0, -300);
		Engine.Run(0.5f);
		Assert.False(raptor.gameObject.active);
		car.position += new Vector3(0, 0, 300);
		Engine.Run(0.5f);
		Assert.True(raptor.gameObject.active && raptor.enabled);
	}

	[Fact]
	public void ARaptorAlignsWithItsNeighboursHeading()
	{
		Start();
		var at = Scenes.carStart + new Vector3(100, 0, 0);
		GameLevel.instance.RaptorSpawn(at, Quaternion.identity);
		GameLevel.instance.RaptorSpawn(at + new Vector3(5, 0, 0), Quaternion.Euler(0, 90, 0));
		Engine.Frame();
		var pair = Play.All<RaptorController>().Where(r => Vector3.Distance(r.transform.position, at) < 10).OrderBy(r => r.transform.position.x).ToArray();
		var raptor = pair[0];
		(raptor.fleeWeight, raptor.separationWeight, raptor.cohesionWeight, raptor.obstacleWeight, raptor.wanderWeight) = (0, 0, 0, 0, 0);
		var want = pair[1].transform.forward - raptor.transform.forward;
		want.y = 0;
		Assert.True(Vector3.Distance(want.normalized, raptor.ApplySteering()) < 0.01f);
	}

	[Fact]
	public void RammingARaptorKillsItWithSoundsAndFeathers()
	{
		var heard = Ram();
		var death = heard.Of<MessageRaptorDeath>().Single();
		// The controller is expected to be destroyed, so Unity's bool conversion of the reference
		// in the message is false.
		Assert.False(death.controller);
		Assert.True(Vector3.Distance(death.position + Vector3.up, death.ragdoll.ragdollRoot.position) < 0.01f);
		var feathers = (ParticleEmitter)death.ragdoll.GetComponentInChildren(typeof(ParticleEmitter));
		Assert.True(feathers.emit);
		// Emission scales with impact speed. An impact of 20 gives 70 + 100 * 7 / 42 ≈ 86.667,
		// checked to three decimals.
		Assert.Equal(70 + 100 * (death.impact - 13) / 42, feathers.minEmission, 3);
		Engine.Run(0.5f);
		Assert.False(feathers.emit);
		// The car must keep more than 15 of its 20 m/s after the hit, and the kill sound must play
		// before the scream.
		Assert.True(Play.Car.rigidbody.velocity.z > 15);
		Assert.Equal(new[] { "EnemyKilled", "EnemyScream" }, AudioSource.played.Where(s => s.Contains("EnemyKilled") || s.Contains("EnemyScream")).Select(s => s.Split(' ')[1]));
	}

	[Fact]
	public void TheRaptorRagdollFallsToRestOnTheGroundWithFallSounds()
	{
		var heard = Ram();
		Play.Car.transform.position += new Vector3(20, 0, 0);
		Engine.Frame();
		var ragdoll = heard.Of<MessageRagdollSpawned>().Single().gameObject.GetComponent<RaptorRagdoll>();
		// The test treats this piece as the head, at about 1.6 m on the first frame. Two seconds
		// later every piece must be asleep near 0.3 m, tied to the ragdoll's Towable and
		// catchable, with three fall sounds played in all.
		var head = ragdoll.pieces[1].transform;
		Assert.Equal(1.6f, head.position.y, 1);
		Engine.Run(2);
		foreach (var p in ragdoll.pieces)
		{
			Assert.Equal(ragdoll.GetComponent<Towable>(), p.GetComponent<TowableChild>().towable);
			Assert.True(p.GetComponent<Catchable>() && p.rigidbodyC.IsSleeping());
			Assert.Equal(0.3f, p.transform.position.y, 1);
		}
		Assert.Equal(3, Sounds("EnemyFall"));
		Assert.Equal(ragdoll.transform.position, Play.All<BlobShadowFollow>().Single().transform.position);
	}

	[Fact]
	public void ARaptorRagdollThrownHighReportsFlyingThenItsAirTime()
	{
		var heard = Ram();
		foreach (var t in Play.All<JeepDamagePiece>().Select(p => p.transform).Append(Play.Car.transform)) t.position += new Vector3(20, 0, 0);
		Engine.Run(1);
		// All pieces are launched upward at 15 m/s. The asserted ranges fit a ballistic flight
		// under 9.81 m/s²: 2 * 15 / 9.81 ≈ 3.06 s in the air, covering 5 m/s * 3.06 s ≈ 15 m.
		foreach (var p in heard.Of<MessageRaptorDeath>()[0].ragdoll.pieces) p.rigidbodyC.velocity = new Vector3(0, 15, 5);
		Engine.Run(3.5f);
		// The last two messages heard must be the flying report followed by the air-time report,
		// so no other enemy message may arrive after them.
		Assert.IsType<MessageRaptorFlying>(heard.all[^2]);
		var done = Assert.IsType<MessageRaptorFlyDone>(heard.all[^1]);
		Assert.InRange(done.airtime, 2.8f, 3.2f);
		Assert.InRange(done.distance, 12, 16);
	}

	[Fact]
	public void ThePteranodonFliesItsCircleWithTowablePieces()
	{
		var heard = Start();
		Engine.Run(1);
		var ptera = Play.All<PteranodonController>().Single();
		Assert.Single(heard.Of<MessagePteranodonSpawned>());
		Assert.Equal("fly", ptera.animation.clipPlaying);
		Assert.Equal(3, ptera.pieces.Length);
		Assert.All(ptera.pieces, p => Assert.Equal(ptera.GetComponent<Towable>(), p.GetComponent<TowableChild>().towable));
		// At 12 * 20 * π/180 ≈ 4.19 m/s, checked to one decimal.
		Assert.Equal(12 * 20 * Mathf.Deg2Rad, ptera.pieces[0].velocity.magnitude, 1);
	}

	[Fact]
	public void RocksThrownIntoThePteranodonKillItOnce()
	{
		var heard = Throw();
		var death = heard.Of<MessagePteranodonDeath>().Single();
		Assert.False(death.controller);
		// Each rock hits at 15 m/s, and the reported impact must round to 15, not to the 30 of
		// both rocks together.
		Assert.Equal(15, death.impact, 0);
		Assert.True(Vector3.Distance(death.position, death.ragdoll.transform.position) < 0.01f);
		// One more frame checks that the second hit makes no second death message and no second
		// ragdoll.
		Engine.Frame();
		Assert.Single(heard.Of<MessagePteranodonDeath>());
		Assert.Single(Play.All<PteranodonRagdoll>());
	}

	[Fact]
	public void RagdollsWhoseRootHasABodyTooSkipItAndCastAShadow()
	{
		Start();
		Engine.Run(0.5f);
		var raptor = Play.All<RaptorController>()[0];
		var ptera = Play.All<PteranodonController>().Single();
		// Giving each ragdoll prefab's root its own Rigidbody and then killing both must still
		// leave three live pieces per ragdoll, so the root's body is not counted as a piece. Each
		// ragdoll must also get its own shadow.
		raptor.ragdollPrefab.gameObject.AddComponent<Rigidbody>();
		ptera.ragdollPrefab.gameObject.AddComponent<Rigidbody>();
		raptor.Killed(null, 0);
		ptera.Killed(null, 0);
		Engine.Run(1);
		Assert.Equal(3, Play.All<RaptorRagdoll>().Single().pieces.Count(p => p));
		Assert.Equal(3, Play.All<PteranodonRagdoll>().Single().pieces.Count(p => p));
		Assert.Equal(2, Play.All<BlobShadowFollow>().Length);
	}

	[Fact]
	public void ThePteranodonRagdollFallsToTheGroundWithFallSounds()
	{
		var heard = Throw();
		var ragdoll = heard.Of<MessagePteranodonDeath>()[0].ragdoll;
		Engine.Run(3);
		Assert.Single(heard.Of<MessageRagdollSpawned>());
		foreach (var p in ragdoll.pieces)
		{
			Assert.Equal(ragdoll.GetComponent<Towable>(), p.GetComponent<TowableChild>().towable);
			// The pieces must end non-kinematic near y = 0.2. Sleep is not checked here, unlike in
			// the raptor test.
			Assert.True(p.GetComponent<Catchable>() && !p.rigidbodyC.isKinematic);
			Assert.Equal(0.2f, p.transform.position.y, 1);
		}
		Assert.Equal(3, Sounds("EnemyFall"));
		Assert.Equal(ragdoll.transform.position, Play.All<BlobShadowFollow>().Single().transform.position);
	}
}
