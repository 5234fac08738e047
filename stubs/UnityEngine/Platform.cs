// Stand-in of the Unity engine: the device (Application, Screen, Input, Handheld, TouchScreenKeyboard, PlayerPrefs, LayerMask).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = Hugarian
	}
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, NintendoNetworkAccount, Social, Search }

	public static class Application
	{
		/// <summary>
		/// Taken from the UNITY_LANGUAGE environment variable, parsed without regard to case, and
		/// English when it is unset or names no language; Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage l;
				string s = Environment.GetEnvironmentVariable("UNITY_LANGUAGE");
				return !string.IsNullOrEmpty(s) && Enum.TryParse(s, true, out l) ? l : SystemLanguage.English;
			}
		}
		/// <summary>
		/// Fixed at Android, and isEditor at false, whatever the host runs on; Unity reports the
		/// platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static string streamingAssetsPath { get { return Path.Combine(Layout.DataRoot, "StreamingAssets"); } }
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		/// <summary>
		/// Only prints the address, where Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Engine.Print("Application.OpenURL: " + url); }
		public static AsyncOperation LoadLevelAsync(string name) { return SceneManager.LoadSceneAsync(name, SceneManagement.LoadSceneMode.Single); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return SceneManager.LoadSceneAsync(name, SceneManagement.LoadSceneMode.Additive); }
	}

	public struct Resolution { public int width, height, refreshRate; }

	public static class Screen
	{
		/// <summary>
		/// A fixed 640 by 1136 screen, where Unity gives the window's current size in pixels.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>The touch screen, driven by the host's press / release.</summary>
	public static class Input
	{
		static bool s_Held, s_Prev, s_Now, s_Down, s_Up;
		internal static void Set(bool held) { s_Held = held; }
		internal static void Reset() { s_Held = s_Prev = s_Now = s_Down = s_Up = false; }
		internal static void NextFrame()
		{
			s_Down = s_Held && !s_Prev;
			s_Up = !s_Held && s_Prev;
			s_Now = s_Held;
			s_Prev = s_Held;
		}
		public static bool GetMouseButton(int b) { return b == 0 && s_Now; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && s_Down; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && s_Up; }
		/// <summary>
		/// Always the screen's center, where Unity tracks the pointer.
		/// </summary>
		public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2, Screen.height / 2, 0); } }
		public static int touchCount { get { return s_Now || s_Up ? 1 : 0; } }
		public static Touch GetTouch(int i)
		{
			if (i >= touchCount) throw new ArgumentException("Index out of bounds.");
			return new Touch { position = mousePosition,
				phase = s_Down ? TouchPhase.Began : s_Up ? TouchPhase.Ended : TouchPhase.Stationary };
		}
	}

	public static class Handheld
	{
		/// <summary>
		/// Prints a line instead of vibrating the device.
		/// </summary>
		public static void Vibrate() { Engine.Print("Handheld.Vibrate"); }
	}

	/// <summary>The on-screen keyboard; the host's "type" finishes the open one.</summary>
	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard s_Open;
		public string text;
		public bool done, wasCanceled, active = true;
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type = TouchScreenKeyboardType.Default, bool autocorrection = true,
			bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			Engine.Print("TouchScreenKeyboard.Open: \"" + text + "\" " + type);
			return s_Open = new TouchScreenKeyboard { text = text ?? "" };
		}
	}

	/// <summary>PlayerPrefs in a text file: UNITY_PREFS, default PlayerPrefs.txt in the working folder. One "key	type	value" a line.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string FilePath
		{
			get { string p = Environment.GetEnvironmentVariable("UNITY_PREFS"); return string.IsNullOrEmpty(p) ? "PlayerPrefs.txt" : p; }
		}
		static string Esc(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unesc(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		internal static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length < 3) continue;
						string k = Unesc(p[0]), v = Unesc(p[2]);
						s_Values[k] = p[1] == "int" ? (object)int.Parse(v) : p[1] == "float" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
					}
				return s_Values;
			}
		}
		internal static void Reload() { s_Values = null; }
		/// <summary>
		/// Writes the whole file on every change, where Unity keeps changes in memory until Save or
		/// quit.
		/// </summary>
		static void Set(string k, object v) { Values[k] = v; Save(); }
		public static void SetInt(string k, int v) { Set(k, v); }
		public static void SetString(string k, string v) { Set(k, v ?? ""); }
		public static int GetInt(string k, int d = 0) { object v; return Values.TryGetValue(k, out v) && v is int ? (int)v : d; }
		public static string GetString(string k, string d = "") { object v; return Values.TryGetValue(k, out v) && v is string ? (string)v : d; }
		public static bool HasKey(string k) { return Values.ContainsKey(k); }
		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Values)
				b.Append(Esc(p.Key)).Append('\t').Append(p.Value is int ? "int" : p.Value is float ? "float" : "string").Append('\t')
					.Append(Esc(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", p.Value))).Append('\n');
			File.WriteAllText(FilePath, b.ToString());
		}
	}

	public struct LayerMask
	{
		static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value;
		public static int NameToLayer(string name) { return s_Names.IndexOf(name); }
		/// <summary>A layer by number or name; layout names not yet known get the next free user layer.</summary>
		internal static int Layer(string s)
		{
			int n;
			if (int.TryParse(s, out n)) return n;
			if (!s_Names.Contains(s)) s_Names.Add(s);
			return s_Names.IndexOf(s);
		}
		public static implicit operator int(LayerMask m) { return m.value; }
	}
}
