/*
 * Builds each level as a scene in code, with blank art. Start makes the Global object inside
 * Engine.Load, registers the three level builders by name and loads the one asked for. Game then
 * lays out the terrain, managers, sounds, spawns, orbs, catcher, pteranodon and watcher. Make with
 * a null parent gives a prefab root, which is kept out of the scene and never woken. That is how
 * Jeep, Raptor, Shadow, the emitters and the damaged doors become templates that GameLevel and
 * others copy with Instantiate. With a parent, Make gives a child that belongs to its parent's
 * root.
 */
using System;
using System.Linq;
using UnityEngine;

// The host's part: the levels built in code as their scenes would be. Art is blank placeholders.
public static class Scenes
{
	/// <summary>
	/// World anchor of the level: the car spawns just above it, and the rock, raptor spawns, orbs,
	/// catcher and pteranodon are all placed as offsets from it.
	/// </summary>
	public static readonly Vector3 carStart = new Vector3(500, 0, 500);

	// The objects kept across levels, as the first level makes them; then the levels by name.
	public static void Start(string level)
	{
		// Load runs the builder with loading set, then wakes what it made. Global and GlobalGUI
		// call DontDestroyOnLoad in Awake, so this root is kept when LoadLevel clears the scene.
		Engine.Load(() =>
		{
			var global = new GameObject("Global");
			global.AddComponent<Global>().gameVersion = "1.0";
			global.AddComponent<GlobalGUI>().styleLabelCentered = new GUIStyle { alignment = TextAnchor.MiddleCenter };
			global.AddComponent<Evvivan>();
			global.AddComponent<EvvivanAchievements>();
		});
		// Registering a name again replaces its builder; the order of registration gives the
		// indices Logos 0, Game 1, Title 2.
		Application.RegisterLevel("Logos", Logos);
		Application.RegisterLevel("Game", Game);
		Application.RegisterLevel("Title", Title);
		// Outside a frame this builds the level at once. A name that was never registered gives
		// index -1, which leaves nothing pending, so nothing is loaded.
		Application.LoadLevel(level);
	}

	/// <summary>
	/// With a parent, this gives a plain object at localPosition under it. With no parent, it gives
	/// a prefab root at the origin whose whole tree stays out of the live-object searches until
	/// Instantiate copies it.
	/// </summary>
	static GameObject Make(string name, Transform parent, Vector3 localPosition, int layer = 0)
	{
		var g = parent ? new GameObject(name) : GameObject.Prefab(name);
		if (parent) g.transform.parent = parent;
		g.transform.localPosition = localPosition;
		g.layer = layer;
		return g;
	}

	/// <summary>
	/// A scene root set at a world position, unlike Make's parentless case, which gives a prefab.
	/// </summary>
	static GameObject Placed(string name, Vector3 position, int layer = 0)
	{
		var g = new GameObject(name) { layer = layer };
		g.transform.position = position;
		return g;
	}

	/// <summary>
	/// Returns the collider so callers can set its center, as Jeep does.
	/// </summary>
	static BoxCollider Box(GameObject g, Vector3 size, bool trigger = false)
	{
		var box = g.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static Material Art(string name) => new Material(Shader.Find("Diffuse")) { name = name };

	/// <summary>
	/// Each renderer gets its own blank material named after its object.
	/// </summary>
	static T Renderer<T>(GameObject g) where T : Renderer
	{
		var r = g.AddComponent<T>();
		r.sharedMaterial = Art(g.name);
		return r;
	}

	/// <summary>
	/// A null parent makes the emitter a prefab, as for the catcher particles, feathers and flames;
	/// a parent nests it inside that object.
	/// </summary>
	static ParticleEmitter Emitter(string name, Transform parent)
	{
		var e = Make(name, parent, Vector3.zero).AddComponent<ParticleEmitter>();
		Renderer<ParticleRenderer>(e.gameObject);
		return e;
	}

	static AudioClip Clip(string name, float length = 1) => new AudioClip(name, length);

	static void Logos()
	{
		var logos = new GameObject("Logos").AddComponent<SceneLogos>();
		logos.logoPartner = new GameObject("Partner Logo").AddComponent<GUITexture>();
		logos.logoFlashbang = new GameObject("Flashbang Logo").AddComponent<GUITexture>();
		logos.validUrls = new[] { "evvivan.com" };
	}

	/// <summary>
	/// Both textures are 1024 by 768, the size the GUI is laid out for, and the background opens on
	/// the title picture.
	/// </summary>
	static void Title()
	{
		var title = new GameObject("Title").AddComponent<SceneTitle>();
		title.titleSkin = new GUISkin();
		title.background = new GameObject("Background").AddComponent<GUITexture>();
		title.backgroundTitle = new Texture2D(1024, 768) { name = "title" };
		title.backgroundCredits = new Texture2D(1024, 768) { name = "credits" };
		title.background.texture = title.backgroundTitle;
	}

	static void Game()
	{
		var terrain = Placed("Terrain", Vector3.zero, 10);
		var ground = terrain.AddComponent<Terrain>();
		// 65 height samples each way over 1000 by 1000 m puts samples 1000/64 = 15.625 m apart,
		// and a height of 1 means 60 m.
		ground.terrainData = new TerrainData { heightmapResolution = 65, size = new Vector3(1000, 60, 1000) };
		var heights = new float[65, 65];
		// A single cone hill on flat ground. Its peak is at sample (48, 48), world (750, 750),
		// with height 0.2, which is 12 m. Three samples out it is 0.5 * 0.2 = 0.1, or 6 m. From
		// six samples (about 94 m) on it is 0, so the car's start at (500, 500) is flat.
		for (int z = 0; z < 65; z++) for (int x = 0; x < 65; x++) heights[z, x] = Mathf.Max(0, 1 - new Vector3(x - 48, 0, z - 48).magnitude / 6) * 0.2f;
		ground.terrainData.SetHeights(0, 0, heights);
		terrain.AddComponent<TerrainCollider>();
		// Layer 9 matches the obstacleTypes mask that Raptor gives each raptor.
		Box(Placed("Rock", carStart + new Vector3(-40, 1, 20), 9), new Vector3(6, 4, 6));

		// The managers share one object, and several of them publish a static instance in Awake
		// for other code to read.
		var managers = new GameObject("Managers");
		managers.AddComponent<Messenger>();
		var active = managers.AddComponent<ActiveManager>();
		managers.AddComponent<EnemyManager>();
		managers.AddComponent<GlobalTime>();
		managers.AddComponent<Unstuck>().minSpeed = 1;
		var globalGame = managers.AddComponent<GlobalGame>();
		globalGame.materialCatcherDeath = Art("catcher death");
		globalGame.prefabShadowRaptor = Shadow();
		var level = managers.AddComponent<GameLevel>();
		// A two-minute round, replacing GameLevel's default of 180 seconds.
		level.gameLength = 120;
		// The jeep's box spans 0 to 1 m above its origin, so spawning 0.6 m up starts it clear of
		// the flat ground.
		level.carSpawnPoint = Placed("Car Spawn", carStart + Vector3.up * 0.6f).transform;
		level.prefabCar = Jeep();
		level.prefabRaptor = Raptor();
		level.prefabCatcherParticles = Emitter("Catcher Particles", null);

		// The wall is a child so that WorldCollision.Ignore, which works on colliders under this
		// object, covers it. Centred at x 500 and 1000 wide, it closes the far edge at z 1000 from
		// x 0 to 1000.
		var world = new GameObject("World Collision").AddComponent<WorldCollision>();
		Box(Make("Wall", world.transform, new Vector3(500, 5, 1000)), new Vector3(1000, 10, 1));

		var sounds = new GameObject("Sounds");
		var player = sounds.AddComponent<SoundPlayer>();
		sounds.AddComponent<AudioSource>();
		// Fifteen one-second placeholders; SoundPlayer.Play looks clips up by these names.
		player.clips = new[] { "GameEndTick", "EnemyKilled", "EnemyScream", "EnemyFall", "EnemyFallBad", "ChainConnect", "ChainDeploy", "ChainBreak",
			"CarHitSmall", "CarHitMed", "CarHitBig", "Catcher", "OrbCollect", "BoostReady", "BoostStart" }.Select(n => Clip(n)).ToArray();
		var gameSounds = sounds.AddComponent<GameSounds>();
		gameSounds.player = player;
		gameSounds.gameEnd = new[] { Clip("GameEnd", 5) };

		// The feather emitter is a prefab with its cycling component, handed to the manager as a
		// template.
		var feathers = Emitter("Feathers", null);
		feathers.gameObject.AddComponent<FeatherParticleCycles>();
		managers.AddComponent<FeatherParticleManager>().emitterPrefab = feathers;

		// Three spawn points lie 60 to 80 m ahead of the car; the other two are 300 m to the side
		// and 320 m behind.
		foreach (var at in new[] { new Vector3(10, 0, 60), new Vector3(-15, 0, 70), new Vector3(0, 0, 80), new Vector3(300, 0, 0), new Vector3(0, 0, -320) })
			Placed("Raptor Spawn", carStart + at).AddComponent<RaptorSpawnSingle>();

		var orbs = new GameObject("Orbs").AddComponent<OrbManager>();
		orbs.collectedEmitter = Emitter("Collected Orbs", orbs.transform);
		orbs.collectibleEmitter = Emitter("Collectible Orbs", orbs.transform);
		orbs.collectParticles = Emitter("Collect Particles", null).gameObject;
		// Six trigger orbs in a line ahead of the car, with ids 0 to 5 at z offsets 20, 32, and so
		// on up to 80 (20 + 12 * 5).
		for (int i = 0; i < 6; i++)
		{
			var orb = Placed("Orb", carStart + new Vector3(0, 1, 20 + 12 * i));
			orb.AddComponent<SphereCollider>().isTrigger = true;
			orb.AddComponent<CollectibleOrb>().id = i;
		}

		// A trigger box 8 by 4 by 8, with its float target 8 m above it.
		var catcher = Placed("Catcher", carStart + new Vector3(30, 2, 40));
		Box(catcher, new Vector3(8, 4, 8), true);
		catcher.AddComponent<RadarObject>();
		catcher.AddComponent<Catcher>().floatTarget = Make("Float Target", catcher.transform, new Vector3(0, 8, 0)).transform;

		// The pteranodon starts 12 m from its orbit point, at the same height of 8 m.
		var orbiter = Pteranodon(carStart + new Vector3(12, 8, 30)).gameObject.AddComponent<Orbiter>();
		orbiter.speed = 20;
		orbiter.target = Placed("Pteranodon Orbit", carStart + new Vector3(0, 8, 30)).transform;

		new GameObject("Watch").AddComponent<Watch>();
		// The tree is on layer 14, the value held by Layers.trees.
		var trees = Placed("Far Trees", carStart + new Vector3(0, 0, 300)).AddComponent<ProximityHierarchy>();
		Renderer<MeshRenderer>(Make("Tree", trees.transform, Vector3.zero, 14));
	}

	/// <summary>
	/// The jeep prefab sits on layer 12, as do its wheels and damage boxes; GameLevel instantiates
	/// it as the player's car.
	/// </summary>
	static YCar Jeep()
	{
		var jeep = Make("Jeep", null, Vector3.zero, 12);
		var body = jeep.AddComponent<Rigidbody>();
		body.mass = 100;
		Box(jeep, new Vector3(2, 1, 4)).center = new Vector3(0, 0.5f, 0);
		Renderer<MeshRenderer>(jeep);
		var car = jeep.AddComponent<YCar>();
		car.frontWheelSteering = car.rearWheelDrive = true;
		car.centerOfMass = new Vector3(0, -0.4f, 0);
		car.centerOfMassChain = new Vector3(0, -0.4f, -0.3f);
		car.steeringWheel = Make("Steering Wheel", jeep.transform, new Vector3(-0.4f, 1.2f, 0.6f)).transform;
		// The tow point sits 2.2 m behind the centre, just past the rear of the 4 m box at -2; the
		// tow end starts there.
		car.towPoint = Make("Tow Point", jeep.transform, new Vector3(0, 0.5f, -2.2f)).transform;

		// A prefab tire mark, shared as the template by every wheel's TireMarkManager.
		var tireMark = Make("Tire Mark", null, Vector3.zero);
		tireMark.AddComponent<MeshFilter>();
		Renderer<MeshRenderer>(tireMark);
		var mark = tireMark.AddComponent<TireMark>();
		mark.trailWidth = 0.3f; mark.pointLife = 4; mark.fadeoutTime = 2;
		var wheels = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			// Even indices are left (-0.9) and odd ones right (0.9); the first two are front (1.4)
			// and the rest rear (-1.4). For example, i = 3 gives RR at (0.9, 0.3, -1.4).
			var wheel = Make(new[] { "FL", "FR", "RL", "RR" }[i], jeep.transform, new Vector3(i % 2 == 0 ? -0.9f : 0.9f, 0.3f, i < 2 ? 1.4f : -1.4f), 12);
			wheel.AddComponent<YWheel>();
			var marks = wheel.AddComponent<TireMarkManager>();
			marks.tireMarkPrefab = mark;
			marks.timeIncrement = 0.1f;
			Renderer<MeshRenderer>(Make("Graphic", wheel.transform, Vector3.zero));
			wheels[i] = wheel.transform;
		}
		(car.wheelFL, car.wheelFR, car.wheelRL, car.wheelRR) = (wheels[0], wheels[1], wheels[2], wheels[3]);

		jeep.AddComponent<AudioSource>();
		var engine = jeep.AddComponent<EngineSound>();
		engine.dirtLoop = Make("Dirt Loop", jeep.transform, Vector3.zero).AddComponent<AudioSource>();
		engine.dirtCrunchLoop = new[] { Clip("DirtCrunchLoop") };

		// A dirt prefab holding two emitters, handed with the four wheels to
		// DirtParticleInstantiate.
		var dirt = Make("Dirt", null, Vector3.zero).AddComponent<DirtParticleManager>();
		dirt.emitterA = Emitter("Dirt A", dirt.transform);
		dirt.emitterB = Emitter("Dirt B", dirt.transform);
		var dirtAll = jeep.AddComponent<DirtParticleInstantiate>();
		dirtAll.particlePrefab = dirt.gameObject;
		(dirtAll.wheelFL, dirtAll.wheelFR, dirtAll.wheelRL, dirtAll.wheelRR) = (car.wheelFL.GetComponent<YWheel>(), car.wheelFR.GetComponent<YWheel>(), car.wheelRL.GetComponent<YWheel>(), car.wheelRR.GetComponent<YWheel>());

		var boost = jeep.AddComponent<PowerupBoost>();
		boost.attach = Make("Exhaust", jeep.transform, new Vector3(0.6f, 0.4f, -2.1f)).transform;
		boost.prefabFlames = Emitter("Flames", null);
		var nitro = Make("Nitro Display", jeep.transform, new Vector3(0, 1.2f, 0.8f)).AddComponent<NitroDisplay>();
		Renderer<MeshRenderer>(nitro.gameObject);
		(nitro.notReadyMaterial, nitro.readyMaterial, nitro.inUseMaterial) = (Art("nitro not ready"), Art("nitro ready"), Art("nitro in use"));

		// Thin side panels 1.05 m out, just outside the 2 m wide body box, plus a bumper just past
		// its front at 2.
		var damage = jeep.AddComponent<JeepDamage>();
		Box(Make("Damage Left", jeep.transform, new Vector3(-1.05f, 0.6f, 0), 12), new Vector3(0.1f, 0.6f, 3));
		Box(Make("Damage Right", jeep.transform, new Vector3(1.05f, 0.6f, 0), 12), new Vector3(0.1f, 0.6f, 3));
		Box(Make("Bumper", jeep.transform, new Vector3(0, 0.6f, 2.05f), 12), new Vector3(1.2f, 0.6f, 0.1f));
		// Each entry is (name, x, z), with y fixed at 0.7; the hood is the one with x equal to 0.
		var doors = new[] { ("Door FL", -1f, 0.7f), ("Door FR", 1f, 0.7f), ("Door RL", -1f, -0.7f), ("Door RR", 1f, -0.7f), ("Hood", 0f, 1.5f) };
		damage.names = doors.Select(d => d.Item1).ToArray();
		damage.doors = doors.Select(d => Make(d.Item1, jeep.transform, new Vector3(d.Item2, 0.7f, d.Item3), 12).transform).ToArray();
		// One loose prefab per entry, in the same order: a light rigidbody with a hinge that
		// breaks at a force of 150. An x of 0 picks the flat hood shape; the rest are upright side
		// panels.
		damage.damageDoors = doors.Select(d =>
		{
			var piece = Make(d.Item1 + " Damaged", null, Vector3.zero);
			piece.AddComponent<Rigidbody>().mass = 0.5f;
			Box(piece, d.Item2 == 0 ? new Vector3(1.6f, 0.1f, 1) : new Vector3(0.1f, 0.6f, 1));
			Renderer<MeshRenderer>(piece);
			var hinge = piece.AddComponent<HingeJoint>();
			hinge.breakForce = 150;
			return hinge;
		}).ToArray();
		(damage.leftSide, damage.rightSide, damage.front) = (new[] { 0, 2 }, new[] { 1, 3 }, new[] { 4 });

		var chain = jeep.AddComponent<TowChain>();
		// The tow end starts at the tow point, on layer 2 (Layers.ignoreRaycast) and inactive;
		// TowChain.Update turns it on when Chain is pressed.
		var end = Make("Tow End", jeep.transform, car.towPoint.localPosition, 2);
		end.AddComponent<SphereCollider>().isTrigger = true;
		end.GetComponent<SphereCollider>().radius = 1.5f;
		chain.towEnd = end.AddComponent<TowEnd>();
		chain.towEnd.chain = chain;
		end.active = false;

		// The camera rides the jeep 6 m behind and 2.2 m up, tagged as the main camera.
		var camera = Make("Main Camera", jeep.transform, new Vector3(0, 2.2f, -6));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<SmoothFollow>().target = jeep.transform;
		camera.AddComponent<CameraDistance>();
		camera.AddComponent<CubemapLightUpdater>();
		camera.AddComponent<DepthNormalsTest>().shader = Shader.Find("DepthNormals");
		var godray = camera.AddComponent<Godray>();
		(godray.godrayCompositeShader, godray.godrayReplaceShader) = (Shader.Find("Godray Composite"), Shader.Find("Godray Replace"));
		// The sun marker is a child of the jeep, so it stays 1000 m ahead and 300 m up as the car
		// moves.
		godray.godrayOrigin = Make("Sun", jeep.transform, new Vector3(0, 300, 1000)).transform;
		var sky = Make("Skybox Camera", jeep.transform, Vector3.zero);
		sky.AddComponent<Camera>();
		sky.AddComponent<SkyboxCamera>().mimicCamera = camera.transform;
		return car;
	}

	/// <summary>
	/// The raptor prefab on layer 11, which GameLevel.RaptorSpawn copies.
	/// </summary>
	static RaptorController Raptor()
	{
		var raptor = Make("Raptor", null, Vector3.zero, 11);
		var controller = raptor.AddComponent<CharacterController>();
		(controller.center, controller.radius, controller.height) = (new Vector3(0, 1, 0), 0.6f, 2);
		raptor.AddComponent<Animation>();
		raptor.AddComponent<Catchable>().objectName = "Raptor";
		var ai = raptor.AddComponent<RaptorController>();
		// A mask with only bit 9 set (512), the rock's layer.
		ai.obstacleTypes = 1 << 9;
		foreach (var part in Parts(raptor, false)) part.AddComponent<RaptorPiece>();

		// A separate ragdoll prefab whose parts have bodies; its first part, Body, becomes the
		// ragdoll root.
		var ragdoll = Make("Raptor Ragdoll", null, Vector3.zero, 11);
		ragdoll.AddComponent<Catchable>();
		ragdoll.AddComponent<RaptorAirTracker>();
		ai.ragdollPrefab = ragdoll.AddComponent<RaptorRagdoll>();
		ai.ragdollPrefab.ragdollRoot = Parts(ragdoll, true)[0].transform;
		return ai;
	}

	// Body, head and tail: placeholders; a ragdoll's have rigidbodies, its head and tail hang from its body as bones do.
	static GameObject[] Parts(GameObject root, bool bodies) =>
		new[] { ("Body", new Vector3(0, 1, 0)), ("Head", new Vector3(0, 1.6f, 0.9f)), ("Tail", new Vector3(0, 1.1f, -1.1f)) }.Select(p =>
		{
			var part = Make(p.Item1, root.transform, p.Item2, root.layer);
			Renderer<MeshRenderer>(part);
			if (bodies)
			{
				part.AddComponent<Rigidbody>().mass = 2;
				Box(part, new Vector3(0.6f, 0.6f, 0.8f));
			}
			// Parts are made in the order Body, Head, Tail, so Body exists when the other two look
			// it up. Reparenting keeps world position: on a root at the origin, the head made at
			// (0, 1.6, 0.9) ends at (0, 0.6, 0.9) local to the body at (0, 1, 0).
			if (p.Item1 != "Body") part.transform.parent = root.transform.Find("Body");
			return part;
		}).ToArray();

	/// <summary>
	/// Placed in the scene on layer 11 rather than made as a prefab; only its ragdoll is a prefab.
	/// </summary>
	static Transform Pteranodon(Vector3 position)
	{
		var ptera = Placed("Pteranodon", position, 11);
		Box(ptera, new Vector3(4, 1, 2));
		ptera.AddComponent<Animation>();
		ptera.AddComponent<PteranodonAnimator>();
		ptera.AddComponent<Catchable>().objectName = "Pteranodon";
		var controller = ptera.AddComponent<PteranodonController>();
		foreach (var part in Wings(ptera, false)) part.AddComponent<PteranodonPiece>();
		var ragdoll = Make("Pteranodon Ragdoll", null, Vector3.zero, 11);
		controller.ragdollPrefab = ragdoll.AddComponent<PteranodonRagdoll>();
		controller.ragdollPrefab.ragdollRoot = Wings(ragdoll, true)[0].transform;
		return ptera.transform;
	}

	/// <summary>
	/// Unlike Parts, the body and the two wings 1.5 m to either side all stay direct children of
	/// the root.
	/// </summary>
	static GameObject[] Wings(GameObject root, bool bodies) =>
		new[] { ("Body", Vector3.zero), ("Wing L", new Vector3(-1.5f, 0, 0)), ("Wing R", new Vector3(1.5f, 0, 0)) }.Select(p =>
		{
			var part = Make(p.Item1, root.transform, p.Item2, root.layer);
			Renderer<MeshRenderer>(part);
			if (bodies)
			{
				part.AddComponent<Rigidbody>().mass = 2;
				Box(part, new Vector3(1, 0.4f, 1));
			}
			return part;
		}).ToArray();

	/// <summary>
	/// Blob shadow prefab: the projector sits 2 m back along the reference's z axis, with a 90
	/// degree x offset and the x and z rotations zeroed.
	/// </summary>
	static BlobShadowFollow Shadow()
	{
		var shadow = Make("Blob Shadow", null, Vector3.zero).AddComponent<BlobShadowFollow>();
		shadow.reference = Make("Reference", shadow.transform, Vector3.zero).transform;
		var projector = Make("Projector", shadow.reference, new Vector3(0, 0, -2));
		projector.AddComponent<Projector>();
		projector.AddComponent<BlobShadowLayers>();
		shadow.projector = projector.transform;
		shadow.zeroXRotation = shadow.zeroZRotation = true;
		shadow.rotationOffset = new Vector3(90, 0, 0);
		return shadow;
	}
}
