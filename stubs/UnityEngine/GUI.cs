// Stand-in for the Unity engine (not Unity's code): immediate-mode GUI recorded for the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public enum TextAnchor { UpperLeft, MiddleCenter, LowerCenter }
public class GUIStyle {
    public TextAnchor alignment;
    /// <summary>
    /// The name is ignored here and a new default style is returned, whereas Unity looks the name
    /// up in the current GUI.skin.
    /// </summary>
    public static implicit operator GUIStyle(string name) => new GUIStyle();
}
public class GUISkin : Object {}
public class GUILayoutOption {}
public class GUIRecord { public string kind, text; public Rect rect; public bool on; }

public static class GUI {
    public static Color contentColor = Color.white;
    public static GUISkin skin;
    public static Matrix4x4 matrix = Matrix4x4.identity;
    public static List<GUIRecord> screen = new List<GUIRecord>();   // the last completed frame
    static List<GUIRecord> drawing = new List<GUIRecord>();
    static Vector3? click;   // screen pixels, origin top-left

    internal static void BeginFrame() { drawing = new List<GUIRecord>(); matrix = Matrix4x4.identity; GUILayout.Reset(); }
    internal static void EndFrame() { screen = drawing; click = null; }

    internal static bool Add(string kind, Rect r, string text, bool on = false) {
        Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x, r.y, 0)), b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0));
        drawing.Add(new GUIRecord { kind = kind, text = text, rect = Rect.MinMaxRect(a.x, a.y, b.x, b.y), on = on });
        if (kind == "label" || click == null) return false;
        var p = matrix.inverse.MultiplyPoint3x4(click.Value);
        if (!r.Contains(new Vector2(p.x, p.y))) return false;
        click = null;
        return true;
    }
    public static void Label(Rect r, string text, GUIStyle style = null) => Add("label", r, text);
    public static bool Button(Rect r, string text, GUIStyle style = null) => Add("button", r, text);
    public static bool Toggle(Rect r, bool value, string text, GUIStyle style = null) {
        if (Add("toggle", r, text, value)) drawing[drawing.Count - 1].on = value = !value;
        return value;
    }

    public static bool Click(string text) {   // host: click the first button or toggle of the last frame with this text (or prefix)
        var bs = screen.Where(r => r.kind != "label");
        var hit = bs.FirstOrDefault(r => r.text == text) ?? bs.FirstOrDefault(r => r.text.StartsWith(text));
        if (hit == null) return false;
        click = new Vector3(hit.rect.center.x, hit.rect.center.y, 0);
        return true;
    }
    public static string ScreenText() => string.Join("\n", screen.Select(r =>
        r.kind == "button" ? "[" + r.text + "]" : r.kind == "toggle" ? (r.on ? "[x] " : "[ ] ") + r.text : r.text));
}

public static class GUILayout {
    static float x, y;
    internal static void Reset() { x = y = 0; }
    /// <summary>
    /// The width passed in is dropped, as it is in Height below, so these options change nothing,
    /// unlike Unity, where they fix the size of the layout element.
    /// </summary>
    public static GUILayoutOption Width(float w) => new GUILayoutOption();
    public static GUILayoutOption Height(float h) => new GUILayoutOption();
    static Rect Next() { y += 20; return new Rect(x, y - 20, 200, 20); }
    public static void Label(string text, params GUILayoutOption[] o) => GUI.Label(Next(), text);
    public static void BeginArea(Rect r, string text, GUIStyle style) { x = r.x; y = r.y; if (text != "") GUI.Label(Next(), text); }
    public static void EndArea() => Reset();
    /// <summary>
    /// Nothing is grouped here, so every GUILayout element still stacks downward in fixed 200 by 20
    /// rows, unlike Unity, which lays them out side by side.
    /// </summary>
    public static void BeginHorizontal() {}
    public static void EndHorizontal() {}
    public static void BeginVertical(GUIStyle style, params GUILayoutOption[] o) {}
    public static void EndVertical() {}
}
}
