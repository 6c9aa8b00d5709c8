// Stand-in for the Unity engine (not Unity's code): renderer-side state, animation and audio.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public class Renderer : Component {
    public bool enabled = true;
    public Material sharedMaterial;
    [NonSerialized] bool own;
    public Material material {   // the first get gives this renderer its own copy
        get { if (!own && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); own = true; } return sharedMaterial; }
        set { sharedMaterial = value; own = false; }
    }
}
public class MeshRenderer : Renderer {}
public enum SkinQuality { Auto, Bone4 }
public class SkinnedMeshRenderer : Renderer {
    public Transform[] bones = new Transform[0];
    public Mesh sharedMesh;
    public bool updateWhenOffscreen;
    public SkinQuality quality;
}
public class MeshFilter : Component { public Mesh mesh; }

public struct BoneWeight { public int boneIndex0, boneIndex1, boneIndex2, boneIndex3; }

public class Mesh : Object {
    public Vector3[] vertices, normals;
    public Vector4[] tangents;
    public Vector2[] uv, uv2;
    public Color[] colors;
    public int[] triangles;
    public BoneWeight[] boneWeights;
    public Matrix4x4[] bindposes;
    public Mesh() { Clear(); }
    public void Clear() {
        vertices = normals = new Vector3[0]; tangents = new Vector4[0]; uv = uv2 = new Vector2[0];
        colors = new Color[0]; triangles = new int[0]; boneWeights = new BoneWeight[0]; bindposes = new Matrix4x4[0];
    }
    public void RecalculateNormals() {
        var n = new Vector3[vertices.Length];
        for (int i = 0; i + 2 < triangles.Length; i += 3) {
            int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
            var f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
            n[a] += f; n[b] += f; n[c] += f;
        }
        for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
        normals = n;
    }
}

public class Material : Object {
    public Shader shader;
    Dictionary<string, object> values = new Dictionary<string, object>();
    public Material(Shader s) { shader = s; }
    public Material(Material m) { shader = m.shader; name = m.name; values = new Dictionary<string, object>(m.values); }
    T Get<T>(string n, T d = default) => values.TryGetValue(n, out var o) ? (T)o : d;
    public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
    public void SetFloat(string n, float v) => values[n] = v;
    public float GetFloat(string n) => Get<float>(n);
    public void SetVector(string n, Vector4 v) => values[n] = v;
    public Vector4 GetVector(string n) => Get<Vector4>(n);
    public void SetColor(string n, Color v) => values[n] = v;
    public Color GetColor(string n) => Get(n, Color.white);
}

public class Shader : Object {
    static Dictionary<string, Shader> all = new Dictionary<string, Shader>();
    static Dictionary<string, object> globals = new Dictionary<string, object>();
    /// <summary>
    /// Any name gives a shader, made on the first request and cached, unlike Unity, which returns
    /// null when no shader of that name exists.
    /// </summary>
    public static Shader Find(string n) { if (!all.TryGetValue(n, out var s)) all[n] = s = new Shader { name = n }; return s; }
    public static void SetGlobalMatrix(string n, Matrix4x4 m) => globals[n] = m;
    public static Matrix4x4 GetGlobalMatrix(string n) => globals.TryGetValue(n, out var o) ? (Matrix4x4)o : Matrix4x4.identity;
}

public class Texture : Object { public int width, height; }
public class Texture2D : Texture { public Texture2D(int w, int h) { width = w; height = h; } }
public enum RenderTextureFormat { ARGB32, Default }
public class RenderTexture : Texture {
    public int depth;
    public RenderTextureFormat format;
    public static RenderTexture active;
    public static int temporaries;   // in use: GetTemporary minus ReleaseTemporary
    public RenderTexture(int w, int h, int d, RenderTextureFormat f = RenderTextureFormat.Default) { width = w; height = h; depth = d; format = f; }
    public Vector2 texelSize => new Vector2(1f / width, 1f / height);
    public static RenderTexture GetTemporary(int w, int h, int d = 0, RenderTextureFormat f = RenderTextureFormat.Default) { temporaries++; return new RenderTexture(w, h, d, f); }
    /// <summary>
    /// The argument is ignored and only the counter drops, unlike Unity, which hands the texture
    /// back to its pool of temporary textures for reuse.
    /// </summary>
    public static void ReleaseTemporary(RenderTexture t) => temporaries--;
}
public static class Graphics {
    public static int blits;
    public static Material lastMaterial;
    /// <summary>
    /// Only counts the call and keeps the material, with no pixels written, unlike Unity, which
    /// draws src into dst through the material's shader.
    /// </summary>
    public static void Blit(RenderTexture src, RenderTexture dst, Material mat = null, int pass = -1) { blits++; lastMaterial = mat; }
}

public enum CameraClearFlags { Skybox = 1 }
public enum DepthTextureMode { None, DepthNormals }
public class Camera : Behaviour {
    public float fieldOfView = 60, nearClipPlane = 0.3f, aspectSet;
    public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
    public RenderTexture targetTexture;
    public DepthTextureMode depthTextureMode;
    public int renders;
    public float aspect { get => aspectSet > 0 ? aspectSet : (float)Screen.width / Screen.height; set => aspectSet = value; }
    public static Camera main { get { foreach (var c in Engine.Live<Camera>()) if (c.enabled && c.gameObject.tag == "MainCamera") return c; return null; } }
    public Matrix4x4 cameraToWorldMatrix => Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one) * Matrix4x4.Scale(new Vector3(1, 1, -1));
    public void CopyFrom(Camera c) {
        fieldOfView = c.fieldOfView; nearClipPlane = c.nearClipPlane; aspectSet = c.aspectSet; clearFlags = c.clearFlags;
        targetTexture = c.targetTexture; depthTextureMode = c.depthTextureMode;
        transform.position = c.transform.position; transform.rotation = c.transform.rotation;
    }
    /// <summary>
    /// Only counts the call, unlike Unity, which renders the camera's view with the replacement
    /// shader.
    /// </summary>
    public void RenderWithShader(Shader s, string tag) => renders++;
    float tanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
    public Vector3 WorldToViewportPoint(Vector3 p) {
        var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
        return new Vector3(0.5f + 0.5f * l.x / (l.z * tanHalf * aspect), 0.5f + 0.5f * l.y / (l.z * tanHalf), l.z);
    }
    public Ray ScreenPointToRay(Vector3 s) {   // pixels, origin bottom-left; the ray starts on the near plane
        float t = tanHalf * nearClipPlane;
        var l = new Vector3((2 * s.x / Screen.width - 1) * t * aspect, (2 * s.y / Screen.height - 1) * t, nearClipPlane);
        return new Ray(transform.position + transform.rotation * l, transform.rotation * l);
    }
}

public class Projector : Behaviour { public int ignoreLayers; }
public class GUITexture : Behaviour { public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f); public Texture texture; }

public struct Particle { public Vector3 position, velocity; public float size, energy, startEnergy; public Color color; }
public class ParticleEmitter : Behaviour {
    public bool emit = true;
    public float minEmission, maxEmission;
    Particle[] ps = new Particle[0];
    public int particleCount => ps.Length;
    public Particle[] particles { get => (Particle[])ps.Clone(); set => ps = (Particle[])value.Clone(); }
    public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) {
        Array.Resize(ref ps, ps.Length + 1);
        ps[ps.Length - 1] = new Particle { position = pos, velocity = velocity, size = size, energy = energy, startEnergy = energy, color = color };
    }
}
public class ParticleRenderer : Renderer { public float uvAnimationCycles; }

public enum AnimationBlendMode { Blend, Additive }
public enum WrapMode { Default, ClampForever = 8 }
public class AnimationState {
    public string name;
    public int layer;
    public AnimationBlendMode blendMode;
    public WrapMode wrapMode;
    public float weight, speed = 1, normalizedTime;
    public bool enabled;
}
public class Animation : Behaviour {
    public string clipPlaying;
    [NonSerialized] Dictionary<string, AnimationState> states;
    public AnimationState this[string n] {
        get { states ??= new Dictionary<string, AnimationState>(); if (!states.TryGetValue(n, out var s)) states[n] = s = new AnimationState { name = n }; return s; }
    }
    /// <summary>
    /// The name switches at once and the fade time is ignored, unlike Unity, which blends to the
    /// named animation over that time.
    /// </summary>
    public void CrossFade(string n, float fade = 0.3f) => clipPlaying = n;
}

public class AudioClip : Object {
    public float length;
    public AudioClip(string name, float length) { this.name = name; this.length = length; }
}
public class AudioSource : Behaviour {
    public static List<string> played = new List<string>();   // each sound as printed
    public AudioClip clip;
    public float volume = 1, pitch = 1;
    public bool isPlaying;
    /// <summary>
    /// Prints a line and records it instead of making sound, unlike Unity, which plays the clip's
    /// audio.
    /// </summary>
    public void Play() { if (enabled && live && Print(clip, volume, transform.position)) isPlaying = true; }
    public static void PlayClipAtPoint(AudioClip c, Vector3 at, float v) => Print(c, v, at);
    static bool Print(AudioClip c, float v, Vector3 at) {
        if (!c) return false;
        var s = FormattableString.Invariant($"sound: {c.name} vol {v:0.##} at ({at.x:F1}, {at.y:F1}, {at.z:F1})");
        Console.WriteLine(s); played.Add(s); return true;
    }
}
}
