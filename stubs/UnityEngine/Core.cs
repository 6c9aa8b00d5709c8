// Stand-in for the Unity engine (not Unity's code): objects, transforms, behaviours, messages, coroutines, the frame loop, time, input and levels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	/// <summary>
	/// RequireComponent does nothing in this stub, unlike Unity, which adds the required component
	/// along with the class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	public class Object
	{
		string objectName;
		internal bool destroyed;
		public virtual string name { get => objectName; set => objectName = value; }

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static implicit operator bool(Object o) => !Dead(o);
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && Dead(this);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name;

		public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
		public static void DontDestroyOnLoad(Object o) => (o as GameObject ?? (o as Component)?.gameObject).transform.root.gameObject.keep = true;
		/// <summary>
		/// Only components are searched, so asking for GameObject gives an empty array in this
		/// stub, unlike Unity, which returns the active game objects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = Engine.Live<Component>().Where(type.IsInstanceOfType).ToArray();
			var result = Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return (Object[])result;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab, keep;
		bool activeSelf = true;
		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}
		public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

		internal bool inScene => !destroyed && !transform.root.gameObject.prefab;

		public bool active
		{
			get => activeSelf;
			set
			{
				if (activeSelf == value) return;
				activeSelf = value;
				if (value && !Engine.loading) Engine.Awaken(this);
				foreach (var b in components.OfType<Behaviour>().ToList()) b.Refresh();
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
		}

		internal void Attach(Component c) { c.owner = this; components.Add(c); }

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Serialize(c);
			if (!Engine.loading) Engine.Awaken(this);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();
		public Component[] GetComponentsInChildren(Type type) => Tree().Where(g => g.active).SelectMany(g => g.GetComponents(type)).ToArray();
		public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type).FirstOrDefault();
		internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

		public void SendMessage(string methodName, object value)
		{
			// A method that no component has is skipped silently in this stub, unlike Unity's
			// default for SendMessage, which logs an error.
			foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, methodName, value);
		}

		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;
		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public override string name { get => owner.name; set => owner.name = value; }
		public string tag { get => owner.tag; set => owner.tag = value; }
		internal bool live => !destroyed && owner.inScene && owner.active;

		public Component GetComponent(Type type) => owner.GetComponent(type);
		public T GetComponent<T>() where T : Component => owner.GetComponent<T>();
		public Component GetComponentInChildren(Type type) => owner.GetComponentInChildren(type);
		public Component[] GetComponentsInChildren(Type type) => owner.GetComponentsInChildren(type);

		public Rigidbody rigidbody => owner.rigidbody;
		public Collider collider => owner.collider;
		public Renderer renderer => owner.renderer;
		public Camera camera => owner.camera;
		public AudioSource audio => owner.audio;
		public Animation animation => owner.animation;
	}

	public class Behaviour : Component
	{
		bool enabledSelf = true;
		internal bool enabledState;
		public bool enabled { get => enabledSelf; set { enabledSelf = value; Refresh(); } }

		// OnEnable/OnDisable fire when "enabled and active" changes.
		internal void Refresh()
		{
			bool on = enabledSelf && awoken && live;
			if (on == enabledState) return;
			enabledState = on;
			if (this is MonoBehaviour m) Engine.Call(m, on ? "OnEnable" : "OnDisable");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class WaitForFixedUpdate : YieldInstruction { }
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done, fixedStep;
		internal float resumeTime;
		internal int resumeFrame;
		internal Coroutine waitFor;
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localScale = Vector3.one;

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Quaternion localRotation { get => localRot; set => localRot = value; }
		public Vector3 localEulerAngles => localRot.eulerAngles;
		public Vector3 position { get => parentT ? parentT.TransformPoint(localPos) : localPos; set => localPos = parentT ? parentT.InverseTransformPoint(value) : value; }
		public Quaternion rotation { get => parentT ? parentT.rotation * localRot : localRot; set => localRot = parentT ? Quaternion.Inverse(parentT.rotation) * value : value; }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Transform parent
		{
			get => parentT;
			set
			{
				Vector3 p = position; Quaternion r = rotation;
				parentT?.children.Remove(this);
				parentT = value;
				value?.children.Add(this);
				position = p; rotation = r;
				if (!Engine.loading && owner.inScene) Engine.Awaken(owner);
			}
		}
		public Transform root => parentT ? parentT.root : this;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		/// <summary>
		/// Only direct children are matched, by whole name, unlike Unity's Find, which also takes
		/// paths such as "Body/Head".
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
		public Transform FindChild(string name) => Find(name);

		public Matrix4x4 localToWorldMatrix => parentT ? parentT.localToWorldMatrix * Matrix4x4.TRS(localPos, localRot, localScale) : Matrix4x4.TRS(localPos, localRot, localScale);
		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
		public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
		public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

		public void Rotate(Vector3 eulerAngles) => localRot = localRot * Quaternion.Euler(eulerAngles);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void Rotate(Vector3 axis, float angle) => localRot = localRot * Quaternion.AngleAxis(angle, axis);
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			if (worldPosition != position) rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
		}
	}

	public static class Time
	{
		/// <summary>
		/// In this stub deltaTime is set to fixedDeltaTime times timeScale every frame, unlike
		/// Unity, where it follows real frame time.
		/// </summary>
		public static float time, deltaTime = 0.02f, fixedDeltaTime = 0.02f, timeScale = 1;
		public static int frameCount;
	}

	/// <summary>
	/// A fixed 1024 by 768 in this stub, unlike Unity, which reports the real window size.
	/// </summary>
	public static class Screen { public static int width = 1024, height = 768; }

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> pressed = new HashSet<string>();
		internal static readonly HashSet<string> down = new HashSet<string>();
		public static Vector3 mousePosition;
		/// <summary>
		/// An axis or button that was never set gives 0 or false in this stub, unlike Unity, which
		/// throws for names missing from its input settings.
		/// </summary>
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
		public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
		// host: hold an axis; press a button (down in the next frame)
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;
		public static void Press(string buttonName) => pressed.Add(buttonName);
		internal static void Reset() { axes.Clear(); pressed.Clear(); }
		internal static void NextFrame() { down.Clear(); down.UnionWith(pressed); pressed.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void Log(object message, Object context) => Log(message);
		public static void LogError(object message) => Log(message);
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	// Editor-only drawing: does nothing.
	public static class Gizmos
	{
		public static Color color;
		public static Matrix4x4 matrix;
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class Application
	{
		static readonly List<(string name, Action build)> levels = new List<(string, Action)>();
		static int pending = -1;
		public static string loadedLevelName;
		public static string absoluteURL = "";
		public static bool quit;

		// host: the scene built in code under a level name; the order gives the level's index
		public static void RegisterLevel(string name, Action build)
		{
			levels.RemoveAll(l => l.name == name);
			levels.Add((name, build));
		}
		public static void LoadLevel(string name) => LoadLevel(levels.FindIndex(l => l.name == name));
		/// <summary>
		/// A negative index loads nothing and reports no error in this stub, unlike Unity, which
		/// logs an error for a level it cannot load.
		/// </summary>
		public static void LoadLevel(int index) { pending = index; if (!Engine.inFrame) LoadPending(); }
		public static bool CanStreamedLevelBeLoaded(int index) => index >= 0 && index < levels.Count;
		public static float GetStreamProgressForLevel(int index) => CanStreamedLevelBeLoaded(index) ? 1 : 0;
		public static void Quit() => quit = true;

		internal static void LoadPending()
		{
			if (pending < 0) return;
			var level = levels[pending];
			pending = -1;
			foreach (var g in Engine.objects.Where(g => !g.transform.root.gameObject.keep).ToList()) Engine.DestroyNow(g);
			loadedLevelName = level.name;
			Engine.Load(level.build);
		}
	}

	// The host's side of the engine: builds scenes, runs frames.
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static bool loading, inFrame;

		internal static List<T> Live<T>() where T : Component =>
			objects.Where(g => !g.destroyed && g.active && g.inScene).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToList();

		// Builds a scene: objects made in build are woken (Main, Awake, OnEnable) once it returns.
		public static void Load(Action build)
		{
			int first = objects.Count;
			loading = true;
			try { build(); } finally { loading = false; }
			foreach (var g in objects.Skip(first).ToList()) Awaken(g);
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 0.001f; t += Time.fixedDeltaTime) Frame();
		}

		/// <summary>
		/// Each frame runs exactly one FixedUpdate and moves time by one fixed step, unlike Unity,
		/// where the number of fixed steps per frame follows elapsed real time.
		/// </summary>
		public static void Frame()
		{
			inFrame = true;
			Input.NextFrame();
			Time.frameCount++;
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			StartPass();
			Broadcast("FixedUpdate");
			Physics.Simulate();
			Resume(true);
			StartPass();
			Broadcast("Update");
			Resume(false);
			Broadcast("LateUpdate");
			foreach (var cam in Live<Camera>().Where(c => c.enabled))
			{
				foreach (var m in new[] { "OnPreCull", "OnPreRender" }) CallEnabled(cam.gameObject, m);
				// OnRenderImage gets two new blank textures in this stub, unlike Unity, whose
				// source texture holds the camera's rendered image.
				if (cam.gameObject.components.OfType<MonoBehaviour>().Any(b => b.enabled && Method(b.GetType(), "OnRenderImage") != null))
					CallEnabled(cam.gameObject, "OnRenderImage", new RenderTexture(Screen.width, Screen.height, 24), new RenderTexture(Screen.width, Screen.height, 24));
			}
			GUI.BeginFrame();
			Broadcast("OnGUI");
			GUI.EndFrame();
			while (destroyQueue.Count > 0)
			{
				var queued = destroyQueue.ToList();
				destroyQueue.Clear();
				foreach (var o in queued) DestroyNow(o);
			}
			inFrame = false;
			Application.LoadPending();
		}

		static List<MonoBehaviour> Running() => Live<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToList();

		static void StartPass()
		{
			for (var todo = Running().Where(b => !b.started).ToList(); todo.Count > 0; todo = Running().Where(b => !b.started).ToList())
				foreach (var b in todo) if (!b.started && b.enabled && b.live) { b.started = true; Call(b, "Start"); }
		}

		static void Broadcast(string method)
		{
			foreach (var b in Running()) if (b.started && b.enabled && b.live) Call(b, method);
		}

		static void CallEnabled(GameObject g, string method, params object[] args)
		{
			foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList()) Call(b, method, args);
		}

		static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out var m))
			{
				for (var t = type; m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
				methods[(type, name)] = m;
			}
			return m;
		}

		// Calls a message by name, with as many of the arguments as it takes; an IEnumerator result runs as a coroutine.
		internal static void Call(MonoBehaviour b, string method, params object[] args)
		{
			var m = Method(b.GetType(), method);
			if (m == null || b.destroyed) return;
			object result;
			var call = new object[m.GetParameters().Length];
			Array.Copy(args, call, Math.Min(args.Length, call.Length));
			try { result = m.Invoke(b, call); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			if (result is IEnumerator routine) StartRoutine(b, routine);
		}

		// Runs the routine at once up to its first yield.
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			Step(c);
			if (!c.done) routines.Add(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if (c.owner.destroyed || !c.routine.MoveNext()) { c.done = true; return; }
			c.fixedStep = false; c.waitFor = null; c.resumeTime = 0; c.resumeFrame = Time.frameCount + 1;
			switch (c.routine.Current)
			{
				case WaitForSeconds w: c.resumeTime = Time.time + w.seconds; break;
				case WaitForFixedUpdate _: c.fixedStep = true; break;
				case Coroutine other: c.waitFor = other; break;
				case IEnumerator nested: c.waitFor = StartRoutine(c.owner, nested); break;
			}
		}

		static void Resume(bool fixedStep)
		{
			foreach (var c in routines.ToList())
			{
				if (c.owner.destroyed) c.done = true;
				else if (c.fixedStep == fixedStep && (c.waitFor == null || c.waitFor.done) && Time.frameCount >= c.resumeFrame && Time.time >= c.resumeTime - 0.0001f) Step(c);
			}
			routines.RemoveAll(c => c.done);
		}

		// Main (UnityScript's load code), Awake, then OnEnable, for the components of an active scene object not yet woken.
		internal static void Awaken(GameObject root)
		{
			foreach (var g in root.Tree().Where(g => g.active && g.inScene).ToList())
			{
				var fresh = g.components.Where(c => !c.awoken).ToList();
				foreach (var c in fresh) c.awoken = true;
				foreach (var m in fresh.OfType<MonoBehaviour>()) Call(m, "Main");
				foreach (var m in fresh.OfType<MonoBehaviour>()) Call(m, "Awake");
				foreach (var b in fresh.OfType<Behaviour>()) b.Refresh();
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o is Transform t) o = t.gameObject;
			if (o.destroyed) return;
			o.destroyed = true;
			if (o is GameObject g)
			{
				foreach (Transform child in g.transform) DestroyNow(child.gameObject);
				foreach (var c in g.components) c.destroyed = true;
				g.transform.parent?.children.Remove(g.transform);
				objects.Remove(g);
			}
			else (o as Component)?.gameObject.components.Remove((Component)o);
		}

		// host (tests): an empty world
		public static void Reset()
		{
			foreach (var g in objects.ToList()) DestroyNow(g);
			routines.Clear();
			destroyQueue.Clear();
			Input.Reset();
		}

		// A public array field left null becomes empty, as Unity's serializer does.
		internal static void Serialize(Component c)
		{
			if (c.GetType().Assembly == typeof(Engine).Assembly) return;
			foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
		}

		// Instantiate: copies a whole hierarchy into the scene, pointing references inside it at the copies.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
			var map = new Dictionary<Object, Object>();
			var wasLoading = loading;
			loading = true;
			foreach (var g in source.Tree())
			{
				var copy = new GameObject(g == source ? g.name + "(Clone)" : g.name) { layer = g.layer, tag = g.tag };
				copy.active = g.active;
				map[g] = copy;
				map[g.transform] = copy.transform;
				if (g != source) copy.transform.parent = (Transform)map[g.transform.parent];
				copy.transform.localPosition = g.transform.localPosition;
				copy.transform.localRotation = g.transform.localRotation;
				copy.transform.localScale = g.transform.localScale;
				foreach (var c in g.components.Where(c => !(c is Transform)))
				{
					var cc = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.Attach(cc);
					map[c] = cc;
				}
			}
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				CopyFields((Component)pair.Key, (Component)pair.Value, map);
			loading = wasLoading;
			var root = (GameObject)map[source];
			if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
			if (!loading) Awaken(root);
			return map[original];
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields of game classes are not copied in this stub, unlike Unity's
					// Instantiate, which also copies private fields marked SerializeField.
					if (f.IsDefined(typeof(NonSerializedAttribute)) || !(engineType || f.IsPublic) || (t == typeof(Behaviour) && f.Name != "enabledSelf") || t == typeof(MonoBehaviour)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, !engineType));
				}
			}
			Serialize(to);
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map, bool nullArrayEmpty)
		{
			switch (value)
			{
				case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
				case Array a:
					var array = Array.CreateInstance(type.GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), type.GetElementType(), map, false), i);
					return array;
				case ICollection c when value.GetType().IsGenericType: return Activator.CreateInstance(value.GetType(), c);
				default: return value;
			}
		}
	}
}
