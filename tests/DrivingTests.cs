using System.Linq;
using UnityEngine;
using Xunit;

public class DrivingTests
{
	/// <summary>
	/// Holds both axes for the given time and returns the car so calls can be chained.
	/// </summary>
	static YCar Drive(float speed, float steering, float seconds)
	{
		Input.SetAxis("Speed", speed);
		Input.SetAxis("Steering", steering);
		Engine.Run(seconds);
		return Play.Car;
	}

	[Fact]
	public void TheJeepRestsDrivesForwardSteersAndStopsObeyingAfterGameOver()
	{
		Play.Level("Game");
		var car = Drive(0, 0, 1);
		Assert.True(car.isGrounded());
		// Precision 1 compares after rounding to one decimal place.
		Assert.Equal(0.6f, car.transform.position.y, 1);
		Assert.All(car.wheels, w => Assert.Equal(0.55f, w.transform.Find("Graphic").position.y, 1));
		float early = Drive(1, 0, 2).forwardSpeed;
		Drive(1, 0, 3);
		// Still gaining between 2 s and 5 s, and already past 5 after 2 s.
		Assert.True(car.forwardSpeed > early + 5 && early > 5);
		Assert.True(Vector3.Angle(car.rigidbody.velocity, car.transform.forward) < 3);
		foreach (int s in new[] { 1, -1 })
		{
			float heading = car.transform.eulerAngles.y;
			Drive(1, s, 0.5f);
			// Multiplying by s lets one check cover both directions: the heading turns with the
			// steering by over 10 degrees, the wheel graphic over 90 degrees the other way.
			Assert.True(Mathf.DeltaAngle(heading, car.transform.eulerAngles.y) * s > 10);
			Assert.True(Mathf.DeltaAngle(0, car.steeringWheel.localEulerAngles.z) * s < -90);
		}
		// Constructing the message sends it; after game over a further second of full input moves
		// the car less than 0.1.
		new MessageGameOver();
		var at = Drive(1, 1, 3).transform.position;
		Assert.True(Vector3.Distance(at, Drive(1, 1, 1).transform.position) < 0.1f);
	}

	[Fact]
	public void TheEnginePitchRisesWithTheMotorUnlessMuted()
	{
		foreach (bool mute in new[] { false, true })
		{
			Play.Level("Game");
			Global.instance.muteSound = mute;
			var car = Drive(1, 0, 1);
			float pitch = car.audio.pitch, motor = car.motorSpeed;
			Drive(1, 0, 2);
			Assert.True(car.motorSpeed > motor);
			// The pitch stays exactly the same only when muted.
			Assert.Equal(mute, car.audio.pitch == pitch);
			Assert.Equal(mute, car.GetComponent<EngineSound>().dirtLoop.volume == 0);
		}
	}

	[Fact]
	public void SharpTurnsAtSpeedLeaveTireMarksThatFadeAway()
	{
		Play.Level("Game");
		Drive(1, 0, 4);
		Drive(1, 1, 0.5f);
		var mark = Play.All<TireMark>().Last();
		var mesh = mark.GetComponent<MeshFilter>().mesh;
		Drive(0, 0, 0.5f);
		Assert.NotEmpty(mesh.triangles);
		// Fully opaque half a second after the turn, partly faded after 5 s, destroyed by 7 s.
		Assert.All(mesh.colors, c => Assert.Equal(1, c.a));
		Drive(0, 0, 4.5f);
		Assert.All(mesh.colors, c => Assert.InRange(c.a, 0.01f, 0.99f));
		Drive(0, 0, 2);
		Assert.False(mark);
	}

	[Fact]
	public void DirtFliesFromTurningWheelsOnLayer10Only()
	{
		// The same drive on a layer-9 slab must throw no dirt.
		foreach (int layer in new[] { 10, 9 })
		{
			Play.Level("Game");
			var slab = new GameObject("Slab") { layer = layer }.AddComponent<BoxCollider>();
			slab.size = new Vector3(100, 0.2f, 100);
			slab.transform.position = Scenes.carStart;
			var dirt = Play.All<DirtParticleManager>();
			// One dirt manager per wheel, parented to it, in wheel order.
			Assert.Equal(Play.Car.wheels.Select(w => w.transform), dirt.Select(d => d.transform.parent));
			Drive(0, 0, 1);
			Assert.DoesNotContain(dirt, d => d.emitterA.emit || d.emitterB.emit);
			Drive(1, 0, 1);
			Assert.All(dirt, d => Assert.Equal(layer == 10, d.emitterA.emit && d.emitterB.emit));
		}
	}

	[Fact]
	public void ACarHeldStillIsPushedByTheAxesAfterAWhile()
	{
		Play.Level("Game");
		var car = Play.Car;
		// Help comes after 2 s: the car is still at 1.9 s and has moved over 0.2 to its right by
		// 2.9 s, though speed is 0.
		Play.All<Unstuck>()[0].waitBeforeHelp = 2;
		var at = Drive(0, 1, 1.5f).transform.position;
		Assert.True(Vector3.Distance(at, Drive(0, 1, 0.4f).transform.position) < 0.02f);
		Drive(0, 1, 1);
		Assert.True(Vector3.Dot(car.transform.position - at, car.transform.right) > 0.2f);
	}

	[Fact]
	public void BoostPushesTheCarOnlyWhenReadyAndPlaying()
	{
		Play.Level("Game");
		AudioSource.played.Clear();
		var car = Drive(1, 0, 2);
		var boost = car.GetComponent<PowerupBoost>();
		var nitro = car.GetComponentInChildren(typeof(NitroDisplay)).renderer;
		Assert.Equal("nitro ready", nitro.sharedMaterial.name);
		// Presses while not playing are ignored.
		GameLevel.instance.gamePlaying = false;
		Input.Press("Boost");
		Drive(1, 0, 0.5f);
		Assert.False(boost.flames.emit);
		GameLevel.instance.gamePlaying = true;
		float before = car.rigidbody.velocity.magnitude;
		Input.Press("Boost");
		Drive(1, 0, 0.5f);
		Assert.True(boost.flames.emit);
		Assert.Equal("nitro in use", nitro.sharedMaterial.name);
		Assert.Contains(AudioSource.played, s => s.StartsWith("sound: BoostStart"));
		Drive(1, 0, 0.6f);
		Assert.True(car.rigidbody.velocity.magnitude > before + 10);
		Assert.False(boost.flames.emit);
		Assert.Equal("nitro not ready", nitro.sharedMaterial.name);
		// Pressed while not ready: no flames follow, and 4 s later the display is ready again.
		Input.Press("Boost");
		Drive(1, 0, 4);
		Assert.False(boost.flames.emit);
		Assert.Equal("nitro ready", nitro.sharedMaterial.name);
	}

	[Fact]
	public void HardHitsBreakTheNextDoorOfThatSideWhichAJoltTearsOff()
	{
		Play.Level("Game");
		AudioSource.played.Clear();
		var car = Play.Car;
		var damage = car.GetComponent<JeepDamage>();
		var door = damage.doors[2];
		void Hit(float x, float z, Vector3 velocity)
		{
			car.transform.position = new Vector3(x, 0.6f, z);
			car.transform.rotation = Quaternion.identity;
			car.rigidbody.velocity = velocity;
			Engine.Run(0.3f);
		}
		// A side hit at 8 and a front hit at 12 break nothing; the side hit at 20 breaks door 2
		// only.
		Hit(464.6f, 520, Vector3.left * 8);
		Hit(460, 514.5f, Vector3.forward * 12);
		Assert.DoesNotContain(true, damage.broken);
		Hit(464.6f, 520, Vector3.left * 20);
		Assert.Equal(new[] { false, false, true, false, false }, damage.broken);
		// The door object is gone; a hinged piece with id 2 hangs from the car instead.
		Assert.False(door);
		var hinge = Play.All<HingeJoint>().Single();
		Assert.Equal(car.rigidbody, hinge.connectedBody);
		Assert.Equal(2, hinge.GetComponent<JeepDamagePiece>().id);
		Assert.Single(AudioSource.played, s => s.StartsWith("sound: CarHitBig vol 1.1"));
		// A broken but attached door still counts; the jolt tearing it off lowers the count to 4.
		Assert.Equal(5, damage.CountRemaining());
		car.rigidbody.velocity += Vector3.forward * 8;
		Engine.Frame();
		Assert.False(hinge);
		Assert.True(damage.gone[2]);
		Assert.Equal(4, damage.CountRemaining());
		Hit(460, 514.5f, Vector3.forward * 20);
		// A front hit at 20 breaks piece 4 without tearing it off.
		Assert.True(damage.broken[4] && !damage.gone[4]);
	}
}
