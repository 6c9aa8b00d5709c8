using System.Linq;
using UnityEngine;
using Xunit;

public class ChainTests
{
	public class L : MonoBehaviour
	{
		public GameObject on;
		public void _CatcherActivated(MessageCatcherActivated m) { on = m.gameObject; }
	}

	/// <summary>
	/// The level's first catcher; the tests below move things onto its position.
	/// </summary>
	static Catcher C => Play.All<Catcher>()[0];
	static TowChain Chain => Play.Car.GetComponent<TowChain>();
	/// <summary>
	/// Only pieces whose rigidbody still exists, so caught pieces drop out of the count.
	/// </summary>
	static RaptorPiece[] Pieces => Play.All<RaptorPiece>().Where(p => p.rigidbody).ToArray();
	static Towable Tow => Pieces[0].GetComponent<TowableChild>().towable;
	/// <summary>
	/// Matches any log line containing s, so "Chain" would also count ChainDeploy and the rest.
	/// </summary>
	static int Sounds(string s) => AudioSource.played.Count(l => l.Contains(s));

	static void Level()
	{
		// Seeded before loading so the level's random set-up repeats; the log is cleared after 0.1
		// s so only the test's own sounds count.
		Random.seed = 1;
		Play.Level("Game");
		Engine.Run(0.1f);
		AudioSource.played.Clear();
	}

	// A raptor killed at carStart + (x, 0, z): its ragdoll lies there.
	static void Rag(float x, float z)
	{
		var r = Play.All<RaptorController>()[0];
		r.transform.position = Scenes.carStart + new Vector3(x, 0, z);
		r.transform.rotation = Quaternion.identity;
		r.Killed(null, 0);
		Engine.Frame();
	}

	[Fact]
	public void CatcherAnnouncesItselfAndShowsItsRadarMarkerOnlyWhileActive()
	{
		Play.Level("Game");
		var l = new GameObject().AddComponent<L>();
		// Registered before the first frame so the catcher's start-up message is heard.
		Messenger.instance.Listen("catcher", l);
		var c = C;
		var radar = c.GetComponent<RadarObject>();
		Engine.Run(0.1f);
		Assert.Equal(c.gameObject, l.on);
		// At 300 units away both the radar marker and the catcher switch off; coming back turns
		// both on.
		Play.Car.transform.position += Vector3.back * 300;
		Engine.Run(1);
		Assert.False(radar.enabled || c.enabled);
		Play.Car.transform.position += Vector3.forward * 300;
		Engine.Run(1);
		Assert.True(radar.enabled && c.enabled);
	}

	[Fact]
	public void ARaptorHerdedIntoTheCatcherIsCapturedFloatsUpFadesAndVanishes()
	{
		Level();
		var r = Play.All<RaptorController>()[0];
		r.transform.position = C.transform.position;
		Engine.Run(1);
		// A destroyed object compares false, so this checks the raptor was removed.
		Assert.False(r);
		Assert.Equal(1, Sounds("Catcher"));
		var p = Pieces;
		Assert.All(p, x => Assert.False(x.rigidbody.useGravity));
		Engine.Run(3);
		Assert.All(p, x => Assert.True(x.transform.position.y > 3));
		var m = ((Renderer)p[0].transform.root.GetComponentInChildren(typeof(Renderer))).material;
		Assert.Equal("catcher death", m.name);
		Assert.InRange(m.color.g, 0.2f, 0.8f);
		Engine.Run(4);
		Assert.Empty(Pieces);
	}

	[Fact]
	public void PteranodonPiecesAndAnyOtherCatchableAreCaughtOnceAndVanish()
	{
		Level();
		var pt = Play.All<PteranodonController>()[0];
		pt.transform.position = C.transform.position;
		pt.Killed(null, 0);
		var crate = new GameObject("Crate");
		crate.transform.position = C.transform.position;
		crate.AddComponent<BoxCollider>();
		crate.AddComponent<Rigidbody>();
		crate.AddComponent<Catchable>();
		crate.AddComponent<MeshRenderer>();
		Engine.Run(1);
		// Every catchable body, crate and pteranodon pieces alike, floats without gravity after
		// one second.
		Assert.All(Play.All<Rigidbody>().Where(b => b.GetComponent<Catchable>()), b => Assert.False(b.useGravity));
		Engine.Run(15);
		Assert.False(crate);
		Assert.Empty(Play.All<PteranodonPiece>());
		// One catcher sound per caught thing, not per piece: the pteranodon and the crate make
		// two.
		Assert.Equal(2, Sounds("Catcher"));
	}

	[Fact]
	public void ChainHooksARagdollBehindTheCarDragsItAndLetsGoOnTheNextPress()
	{
		Level();
		Rag(0, -4);
		Engine.Run(1);
		Input.Press("Chain");
		Engine.Run(0.5f);
		Assert.True(Tow.IsOnChain());
		// Only the hooked piece carries the chain's hinge.
		var p = Pieces.Single(x => x.GetComponent<HingeJoint>()).transform;
		var car = Play.Car.transform;
		Input.SetAxis("Speed", 1);
		Engine.Run(2);
		// Dragged forward from its start, yet kept at least 3 units behind the car.
		Assert.InRange(p.position.z, Scenes.carStart.z + 4, car.position.z - 3);
		Input.Press("Chain");
		Engine.Run(1);
		Assert.False(Tow.IsOnChain());
		Assert.True(car.position.z - p.position.z > 8);
	}

	[Fact]
	public void TheChainLetsGoWhenItsJointBreaksAndNeverHooksADeadPiece()
	{
		Level();
		Rag(0, -4);
		var t = Tow;
		// A dead piece is skipped, so the first press connects nothing and the second takes the
		// chain back in.
		t.dead = true;
		Input.Press("Chain");
		Engine.Run(0.5f);
		Assert.False(t.IsOnChain());
		Input.Press("Chain");
		Engine.Frame();
		t.dead = false;
		// Low enough that accelerating breaks the joint within a second.
		Chain.breakForce = 50;
		Input.Press("Chain");
		Engine.Run(0.1f);
		Assert.True(t.IsOnChain());
		Input.SetAxis("Speed", 1);
		Engine.Run(1);
		Assert.False(t.IsOnChain() || Chain.towEnd.gameObject.active);
		Assert.Equal(1, Sounds("ChainConnect"));
		// One connect at the third press; the second press and the broken joint each count a
		// break.
		Assert.Equal(2, Sounds("ChainBreak"));
	}

	[Fact]
	public void CameraCarAndSoundsFollowDeployConnectAndBreak()
	{
		Level();
		var cam = Play.All<SmoothFollow>()[0];
		var car = Play.Car;
		var rb = car.rigidbody;
		Input.Press("Chain");
		Engine.Run(3);
		Assert.InRange(cam.distance, 7, 8);
		Assert.Equal(car.centerOfMassChain, rb.centerOfMass);
		Rag(0, -4);
		Engine.Run(3);
		Assert.InRange(cam.distance, 9.5f, 11);
		Input.Press("Chain");
		Engine.Run(0.1f);
		Assert.Equal(3, rb.angularDrag);
		Engine.Run(1.2f);
		Assert.Equal(0.05f, rb.angularDrag);
		Assert.Equal(car.centerOfMass, rb.centerOfMass);
		Assert.True(cam.distance < 8);
		// Split(' ')[1] is the clip name after the "sound:" prefix.
		Assert.Equal(new[] { "ChainDeploy", "ChainConnect", "ChainBreak" }, AudioSource.played.Select(l => l.Split(' ')[1]).Where(n => n.StartsWith("Chain")));
	}

	[Fact]
	public void DeployingUpsideDownRightsTheCar()
	{
		Level();
		Play.Car.transform.rotation = Quaternion.Euler(0, 0, 180);
		Engine.Run(1);
		Input.Press("Chain");
		// Assert.Contains stops at the first match, so each element runs one frame and the car has
		// 50 frames to right itself.
		Assert.Contains(Enumerable.Range(0, 50), _ => { Engine.Frame(); return Play.Car.transform.up.y > 0.9f; });
	}

	[Fact]
	public void TowingARagdollIntoTheCatcherBreaksTheChainAndCatchesIt()
	{
		Level();
		// The same 4-unit gap behind the car as Rag(0, -4), shifted by (30, 50.5).
		Play.Car.transform.position += new Vector3(30, 0, 50.5f);
		Rag(30, 46.5f);
		Input.Press("Chain");
		Engine.Run(0.5f);
		var t = Tow;
		Assert.True(t.IsOnChain());
		Input.SetAxis("Speed", -1);
		Engine.Run(2);
		Assert.True(t.dead && !t.IsOnChain());
		Assert.Equal(1, Sounds("ChainBreak"));
		Assert.Equal(1, Sounds("Catcher"));
	}
}
