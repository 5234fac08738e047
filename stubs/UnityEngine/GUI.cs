// Stand-in of the Unity engine: IMGUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin, GUIUtility, Event).
// Nothing is drawn; in the OnGUI pass after the host's "gui LABEL" the button or toggle of that label is clicked,
// and after "guitext N TEXT" the N-th text field (from 1) of the pass returns TEXT.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FocusType { Native, Keyboard, Passive }
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8, Used = 12,
		mouseDown = 0, mouseUp = 1, mouseDrag = 3, keyDown = 4, keyUp = 5, repaint = 7, layout = 8, used = 12 }

	public class Event
	{
		public static Event current { get; internal set; } = new Event();
		public EventType type = EventType.Repaint;
		public Vector2 mousePosition;
		public EventType GetTypeForControl(int id) { return type; }
	}

	public class GUIContent
	{
		public string text;
		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }
	}


	public class GUIStyle
	{
		public string name = "";
		public int fontSize;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { name = other.name; fontSize = other.fontSize; }
		public static implicit operator GUIStyle(string name) { return new GUIStyle { name = name }; }
		public float CalcHeight(GUIContent content, float width) { return fontSize > 0 ? fontSize + 6 : 20; }
	}

	public class GUISkin : Object
	{
		public GUIStyle box = "box", button = "button", label = "label", textField = "textfield", toggle = "toggle", window = "window";
	}

	public sealed class GUILayoutOption { }

	public static class GUIUtility
	{
		static int s_Next;
		public static int hotControl { get; set; }
		public static int GetControlID(int hint, FocusType focus) { return ++s_Next; }
		internal static void BeginPass() { s_Next = 0; }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		static readonly List<string> s_Clicks = new List<string>();
		static readonly Dictionary<int, string> s_Texts = new Dictionary<int, string>();
		static int s_TextCount;

		public static bool changed { get; set; }
		public static bool enabled { get; set; } = true;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static GUISkin skin { get; set; } = new GUISkin();

		internal static void Reset() { s_Clicks.Clear(); s_Texts.Clear(); }
		internal static void Click(string label) { s_Clicks.Add(label.Trim()); }
		internal static void Text(int n, string text) { s_Texts[n] = text; }
		internal static void BeginPass() { changed = false; s_TextCount = 0; GUIUtility.BeginPass(); Event.current = new Event(); }
		internal static void EndPass()
		{
			foreach (string l in s_Clicks) Engine.Print("host: no IMGUI button or toggle \"" + l + "\" in the OnGUI pass");
			foreach (int n in s_Texts.Keys) Engine.Print("host: no IMGUI text field " + n + " in the OnGUI pass");
			Reset();
		}
		/// <summary>True once when the host clicked this label.</summary>
		internal static bool Clicked(string label)
		{
			if (label == null || !enabled || !s_Clicks.Remove(label.Trim())) return false;
			changed = true;
			return true;
		}
		internal static string TextField(string text, int max)
		{
			string t;
			if (!s_Texts.TryGetValue(++s_TextCount, out t)) return text;
			s_Texts.Remove(s_TextCount);
			changed = true;
			return max > 0 && t.Length > max ? t.Substring(0, max) : t;
		}
		internal static int Choose(int selected, string[] labels)
		{
			for (int i = 0; i < labels.Length; i++) if (Clicked(labels[i])) return i;
			return selected;
		}
		internal static string[] Texts(GUIContent[] c) { return Array.ConvertAll(c, x => x.text); }

		public static bool Button(Rect r, string text) { return Clicked(text); }
		public static bool Button(Rect r, string text, GUIStyle s) { return Clicked(text); }
		public static bool Button(Rect r, GUIContent c) { return Clicked(c.text); }
		public static bool Button(Rect r, GUIContent c, GUIStyle s) { return Clicked(c.text); }
		public static bool Toggle(Rect r, bool value, string text) { return Clicked(text) ? !value : value; }
		public static bool Toggle(Rect r, bool value, string text, GUIStyle s) { return Toggle(r, value, text); }
		public static void Label(Rect r, string text) { }
		public static void Label(Rect r, string text, GUIStyle s) { }
		public static void Label(Rect r, GUIContent c) { }
		public static void Label(Rect r, GUIContent c, GUIStyle s) { }
		public static void Box(Rect r, string text) { }
		public static void Box(Rect r, string text, GUIStyle s) { }
		public static void Box(Rect r, GUIContent c) { }
		public static string TextField(Rect r, string text) { return TextField(text, 0); }
		public static string TextField(Rect r, string text, int max) { return TextField(text, max); }
		public static int Toolbar(Rect r, int selected, string[] texts) { return Choose(selected, texts); }
		public static int Toolbar(Rect r, int selected, GUIContent[] c) { return Choose(selected, Texts(c)); }
		public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount) { return Choose(selected, texts); }
		public static int SelectionGrid(Rect r, int selected, GUIContent[] c, int xCount) { return Choose(selected, Texts(c)); }
		public static int SelectionGrid(Rect r, int selected, GUIContent[] c, int xCount, GUIStyle s) { return Choose(selected, Texts(c)); }
		public static Rect Window(int id, Rect r, WindowFunction f, string title) { f(id); return r; }
		public static Rect Window(int id, Rect r, WindowFunction f, string title, GUIStyle s) { f(id); return r; }
		public static void DragWindow() { }
		public static void DragWindow(Rect r) { }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] o) { return GUI.Clicked(text); }
		public static bool Button(string text, GUIStyle s, params GUILayoutOption[] o) { return GUI.Clicked(text); }
		public static bool Button(GUIContent c, params GUILayoutOption[] o) { return GUI.Clicked(c.text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] o) { return GUI.Clicked(text) ? !value : value; }
		public static void Label(string text, params GUILayoutOption[] o) { }
		public static void Label(string text, GUIStyle s, params GUILayoutOption[] o) { }
		public static void Box(string text, params GUILayoutOption[] o) { }
		public static string TextField(string text, params GUILayoutOption[] o) { return GUI.TextField(text, 0); }
		public static string TextField(string text, int max, params GUILayoutOption[] o) { return GUI.TextField(text, max); }
		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] o) { return GUI.Choose(selected, texts); }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] o) { return GUI.Choose(selected, texts); }
		public static void Space(float pixels) { }
		public static void BeginHorizontal(params GUILayoutOption[] o) { }
		public static void BeginHorizontal(GUIStyle s, params GUILayoutOption[] o) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] o) { }
		public static void BeginVertical(GUIStyle s, params GUILayoutOption[] o) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] o) { return pos; }
		public static void EndScrollView() { }
	}
}
