/*
 * Checks camera, transform, shadow, proximity, post-processing, mesh-combining and particle
 * components, mostly in a bare scene after Engine.Reset. Put builds each object inside
 * Engine.Load, giving it an optional parent and a position and letting init configure the
 * component. Near and Same compare positions within 0.05 m and rotations within 0.1 degree. Each
 * test then steps frames or seconds and asserts on the resulting transforms and component state.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;
using static PostProcessingHelper;

public class ViewTests
{
	static void Near(Vector3 want, Vector3 got, float within = 0.05f) => True(Vector3.Distance(want, got) < within);

	static void Same(Quaternion want, Quaternion got) => True(Quaternion.Angle(want, got) < 0.1f);

	static Vector3 V(float x, float y, float z) => new(x, y, z);

	static bool On(Component c) => c.gameObject.active;

	static Vector3 P(Component c) => c.transform.position;

	static Quaternion Q(Component c) => c.transform.rotation;

	/// <summary>
	/// GetComponent runs first so that asking for a Transform reuses the object's own transform
	/// instead of adding a new component. c is set only inside the callback, so the returned value
	/// depends on Engine.Load having run it.
	/// </summary>
	static T Put<T>(System.Action<T> init = null, Vector3 at = default, Transform parent = null) where T : Component
	{
		T c = null;
		Engine.Load(() =>
		{
			var g = new GameObject();
			g.transform.parent = parent;
			g.transform.position = at;
			c = g.GetComponent<T>() ?? g.AddComponent<T>();
			init?.Invoke(c);
		});
		return c;
	}

	[Fact]
	public void CameraFollowsTheJeep()
	{
		Play.Level("Game");
		Input.SetAxis("Speed", 1);
		Input.SetAxis("Steering", 1);
		Engine.Run(1.2f);
		Transform cam = Camera.main.transform, car = Play.Car.transform;
		// back points from the camera to the car. The camera must sit about 2.2 m above the car
		// and 6 m behind it horizontally, look straight along back, and share the skybox camera's
		// rotation.
		var back = car.position - cam.position;
		Equal(2.2f, -back.y, 1);
		Equal(6, V(back.x, 0, back.z).magnitude, 1);
		True(Vector3.Angle(cam.forward, back) < 0.1f);
		Same(cam.rotation, Q(Play.All<SkyboxCamera>()[0]));
	}

	[Fact]
	public void LookersBillboardsAndMouse()
	{
		Engine.Reset();
		// The SmoothLookAt body stays at the origin with gravity off, so its forward must equal
		// the normalized camera position (0,4,-10).
		var cam = Put<Camera>(c => (c.tag, c.transform.rotation) = ("MainCamera", Quaternion.Euler(20, 30, 0)), V(0, 4, -10)).transform;
		Put<Mouse3D>(null, Vector3.one);
		var look = Put<Rigidbody>(r => r.useGravity = false).gameObject.AddComponent<SmoothLookAt>();
		(look.target, look.smooth) = (cam, false);
		var once = Put<CameraFacingBillboard>(b => b.yOnly = b.oneShot = true, V(-3, 4, 3));
		Input.mousePosition = V(512, 384, 0);
		Engine.Frame();
		True(look.rigidbody.freezeRotation);
		Near(cam.position.normalized, look.transform.forward);
		// Facing the camera from (-3,4,3) with y locked gives the flat direction (0,4,-10) -
		// (-3,4,3) = (3,0,-13). The one-shot billboard must then be destroyed.
		Near(V(3, 0, -13).normalized, once.transform.forward);
		False(once);
		Near(V(5.77f, -0.2f, 0), P(Mouse3D.mouse));
	}

	[Fact]
	public void TransformComponentsMove()
	{
		Engine.Reset();
		var t = Put<Transform>(t => t.rotation = Quaternion.Euler(0, 90, 0), V(1, 2, 3));
		var mimic = Put<MimicTransform>(m => (m.mimicTransform, m.localPositionOffset) = (t, Vector3.forward));
		var mimicY = Put<MimicTransform>(m => (m.mimicTransform, m.mimicPosition, m.mimicPositionY, m.worldPositionOffset) = (t, false, true, Vector3.right), V(0, 0, 5));
		var lag = Put<MimicTransformLagged>(m => m.mimicTransform = t);
		var set = Put<SetPosition>(s => (s.followThis, s.offset, s.xOverride, s.overridePosition) = (t, Vector3.up, true, V(7, 0, 0)), default, t);
		(set.gameObject.AddComponent<OverridePosition>().zOverride, set.GetComponent<OverridePosition>().zPosition) = (true, 9);
		var child = Put<SetParent>(s => s.parent = t, Vector3.one);
		var move = Put<MoveTo>(m => (m.speed, m.dest) = (20, V(0, 0, 10)));
		var target = Put<Transform>(null, V(10, 0, 0));
		var orbiter = Put<Orbiter>(o => (o.target, o.speed, o.update, o.preserveOrientation) = (target, 180, EnumOrbiterUpdate.FixedUpdate, true));
		var around = Put<RotateAround>(r => (r.target, r.axis, r.speed, r.height) = (t, Vector3.up, 90, 2), V(5, 0, 0));
		var spin = Put<RotateSimple>(r => (r.axis, r.speed) = (Vector3.up, 180));
		var roll = Put<AxisRotation>(r => (r.transform.rotation, r.angularFrequency) = (t.rotation, 180));
		var walk = Put<SimpleMovement>(m => m.speed = 4);
		Input.SetAxis("Horizontal", 1);
		Input.SetAxis("Vertical", -1);
		// The asserts below add up to about 0.5 s of game time at half scale, and the frame at
		// scale 0 adds none. At 4 m/s on both input axes the walker reaches (2,0,-2), the 180
		// deg/s spin reaches t's 90-degree yaw, and the orbiter makes a quarter turn round
		// (10,0,0) from the origin to (10,0,10).
		Time.timeScale = 0.5f;
		Engine.Frame();
		// Set after the first frame, the high speeds make the lagged mimic reach t's position
		// within the run.
		lag.SetSpeeds(99, 99);
		Engine.Run(0.98f);
		Time.timeScale = 0;
		Engine.Frame();
		Time.timeScale = 1;
		// mimic keeps t's rotation and sits one unit along t's local forward. The 90-degree yaw
		// turns forward into +x, so (1,2,3) + (1,0,0) = (2,2,3).
		Near(V(2, 2, 3), P(mimic));
		Same(t.rotation, Q(mimic));
		// mimicY copies only t's y: starting from (0,0,5), y = 2 plus the world offset (1,0,0)
		// gives (1,2,5).
		Near(V(1, 2, 5), P(mimicY));
		Near(t.position, P(lag));
		// set takes x = 7 from its override, y = 2 + 1 from t and its offset, and z = 9 from
		// OverridePosition.
		Near(V(7, 3, 9), P(set));
		Near(t.position, P(child));
		True(move.transform.position == move.dest);
		Near(V(10, 0, 10), P(orbiter));
		Same(Quaternion.identity, Q(orbiter));
		Equal(t, around.transform.parent);
		// While enabled, RotateAround keeps t as its parent and holds a height of 2 above t,
		// ending at y = 4. Disabling it removes the parent.
		Near(V(-2, 4, -1), P(around));
		around.enabled = false;
		Null(around.transform.parent);
		Same(t.rotation, Q(spin));
		// A 180 deg/s roll over 0.5 s adds 90 degrees to the starting 90-degree yaw.
		Same(Quaternion.Euler(0, 90, 90), Q(roll));
		Near(V(2, 0, -2), P(walk));
	}

	[Fact]
	public void ShadowsFollowRagdolls()
	{
		Play.Level("Game");
		Random.seed = 1;
		Engine.Run(0.1f);
		var raptor = Play.All<RaptorController>()[0];
		var head = raptor.transform.Find("Body").Find("Head");
		head.localRotation = Quaternion.Euler(30, 0, 0);
		raptor.Killed(null, 20);
		var rag = Play.All<RaptorRagdoll>()[0].transform;
		Same(head.rotation, rag.Find("Body").Find("Head").rotation);
		Engine.Run(0.1f);
		var shadow = Play.All<BlobShadowFollow>()[0];
		Near(rag.position, P(shadow));
		Near(rag.position + V(0, 2, 0), P(shadow.projector));
		Same(Quaternion.Euler(90, rag.eulerAngles.y, 0), shadow.projector.rotation);
		// The ignore mask has every bit set except bit 9, so the projector ignores every layer but
		// layer 9.
		Equal(~(1 << 9), shadow.projector.GetComponent<Projector>().ignoreLayers);
		shadow.enabled = false;
		False(On(shadow) || On(shadow.projector));
		Engine.Run(0.3f);
		True(On(shadow) && On(shadow.projector));
		// Destroying the ragdoll must also destroy its shadow within 0.04 s.
		Object.Destroy(rag.gameObject);
		Engine.Run(0.04f);
		False(shadow);
	}

	[Fact]
	public void FarObjectsGoInactive()
	{
		Engine.Reset();
		Scenes.Start("Game");
		var trees = Play.All<ProximityHierarchy>()[0].transform;
		// An object 300 m ahead stays inactive together with its listed Projector, while the
		// ProximityGameObject 10 m ahead switches both its objects on.
		var near = Put<MeshRenderer>(null, Scenes.carStart + V(0, 0, 300)).gameObject.AddComponent<ProximityEnabler>();
		var part = near.gameObject.AddComponent<Projector>();
		near.componentsToEnable = new[] { part };
		var switched = new[] { Put<Transform>().gameObject, Put<Transform>().gameObject };
		Put<ProximityGameObject>(p => p.gameObjectsToEnable = switched, Scenes.carStart + V(0, 0, 10));
		Engine.Run(0.3f);
		True(switched.All(g => g.active));
		False(On(trees) || On(trees.GetChild(0)) || On(near));
		var car = Play.Car.transform;
		car.position += V(0, 0, 200);
		Engine.Run(0.3f);
		True(On(trees) && On(trees.GetChild(0)) && On(near));
		near.enabled = false;
		False(near.renderer.enabled || part.enabled);
		Engine.Run(0.3f);
		True(near.renderer.enabled && part.enabled);
		var raptor = Play.All<RaptorController>()[0].GetComponentsInChildren(typeof(Renderer)).Cast<Renderer>().ToArray();
		NotEmpty(raptor);
		// Moved 400 m to the side, the car is far from everything, so all of these, including the
		// raptor's renderers, must go off. At 150 m ahead, the first tree child, the projector,
		// the switched objects and the renderers must come back.
		car.position = Scenes.carStart + V(-400, 0, 0);
		Engine.Run(0.3f);
		False(On(trees) || On(trees.GetChild(0)) || On(near) || part.enabled || switched.Any(g => g.active) || raptor.Any(r => r.enabled));
		car.position = Scenes.carStart + V(0, 0, 150);
		Engine.Run(0.3f);
		True(On(trees.GetChild(0)) && part.enabled && switched.All(g => g.active) && raptor.All(r => r.enabled));
	}

	[Fact]
	public void CameraEffectsRender()
	{
		Play.Level("Game");
		var cam = Camera.main;
		var (ray, depth) = (cam.GetComponent<Godray>(), cam.GetComponent<DepthNormalsTest>());
		// Counting temporaries before the frame lets the test check that disabling Godray releases
		// exactly one texture.
		int temps = RenderTexture.temporaries;
		Engine.Frame();
		Equal(GetTemporaryRenderTexture("godray"), GetPPCamera().targetTexture);
		var mat = GetMaterial(ray.godrayCompositeShader);
		Near(cam.WorldToViewportPoint(ray.godrayOrigin.position), mat.GetVector("_GodrayOrigin"));
		Equal(new Vector4(1, 1, 1, 1), mat.GetVector("_Data"));
		Equal(1, GetMaterial(Shader.Find("Hidden/BlendAdd")).GetFloat("_Amount"));
		Near(cam.transform.forward, Shader.GetGlobalMatrix("_ViewToWorld").MultiplyPoint(Vector3.back));
		Equal(DepthTextureMode.DepthNormals, cam.depthTextureMode);
		mat = GetMaterial(depth.shader);
		Equal(1, mat.GetFloat("_DepthMult"));
		ray.enabled = false;
		Equal(temps - 1, RenderTexture.temporaries);
		Null(GetTemporaryRenderTexture("godray"));
		Engine.Frame();
		// Once Godray is off, the last material drawn must be the depth-normals one.
		Equal(mat, Graphics.lastMaterial);
	}

	[Fact]
	public void SkinnedMeshesCombine()
	{
		Engine.Reset();
		var root = Put<CombineSkinnedMeshes>(null, V(1, 2, 3)).transform;
		// Three skins are parented under the combiner, each a single triangle whose first vertex
		// is (i,i,i). After a frame, skin 0 holds all nine vertices, with skin 2's first vertex at
		// index 6 weighted to bone 2, and the third bind pose's translation column reads (1,2,3),
		// the root's position. The other two skins must be destroyed.
		var skins = Enumerable.Range(0, 3).Select(i => Put<SkinnedMeshRenderer>(s => (s.bones, s.sharedMesh) = (new[] { s.transform },
			new Mesh { vertices = new[] { Vector3.one * i, Vector3.up, Vector3.right }, triangles = new[] { 0, 1, 2 }, boneWeights = new BoneWeight[3], bindposes = new[] { Matrix4x4.identity } }), default, root)).ToArray();
		Engine.Frame();
		var m = skins[0].sharedMesh;
		Equal(Vector3.one * 2, m.vertices[6]);
		Equal(Enumerable.Range(0, 9), m.triangles);
		Equal(2, m.boneWeights[6].boneIndex0);
		Equal(new Vector4(1, 2, 3, 1), m.bindposes[2].GetColumn(3));
		False(skins[1] || skins[2]);
		True(skins[0].updateWhenOffscreen && skins[0].quality == SkinQuality.Bone4);
	}

	[Fact]
	public void FeatherCyclesFollowTimeScale()
	{
		Play.Level("Game");
		Engine.Run(0.1f);
		// A kill while desiredTime is 0.3 sets 70 UV cycles on the feathers, and the
		// TimeScaleChanged(1) message, handled on the next frame, changes them to 30.
		GlobalTime.instance.desiredTime = 0.3f;
		Play.All<RaptorController>()[0].Killed(null, 20);
		Engine.Run(0.04f);
		var feathers = Play.All<FeatherParticleCycles>()[0].GetComponent<ParticleRenderer>();
		Equal(70, feathers.uvAnimationCycles);
		new MessageTimeScaleChanged(1);
		Engine.Frame();
		Equal(30, feathers.uvAnimationCycles);
	}
}
