// Stand-in of the Unity engine: the player loop driven by an input script (DESIGN.md "The host"), and the runner for the host and tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Runs the engine stand-in: Reset, LoadScene, Frames, Command (one script line) and Run (the host's whole job).
	/// </summary>
	public static class EngineHost
	{
		const string c_FirstScene = "scn_title";

		/// <summary>Empties the world and the engine's state; PlayerPrefs are read again from their file.</summary>
		public static void Reset()
		{
			Engine.Reset();
			Resources.Reset();
			SceneManager.Reset();
			Input.Reset();
			GUI.Reset();
			PlayerPrefs.Reload();
			Random.Reset();
			TouchScreenKeyboard.s_Open = null;
			AudioListener.volume = 1;
		}

		/// <summary>Loads a scene at once (as the player's first scene).</summary>
		public static void LoadScene(string name) { SceneManager.Load(name, LoadSceneMode.Single); }

		public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

		/// <summary>The host: loads the first scene and plays the script named by args[0]. Exit code 0 at the end of the script.</summary>
		public static int Run(string[] args)
		{
			if (args.Length != 1) { Console.Error.WriteLine("usage: example SCRIPT"); return 2; }
			try
			{
				string[] lines = File.ReadAllLines(args[0]);
				Reset();
				LoadScene(c_FirstScene);
				foreach (string l in lines) Command(l);
				return 0;
			}
			catch (Exception e)
			{
				Console.Out.WriteLine("host: " + (e is LayoutException ? e.Message : e.ToString()));
				return 1;
			}
		}

		/// <summary>Plays one line of an input script.</summary>
		public static void Command(string line)
		{
			int hash = line.IndexOf('#');
			if (hash == 0 || hash > 0 && char.IsWhiteSpace(line[hash - 1])) line = line.Substring(0, hash);
			line = line.Trim();
			if (line.Length == 0) return;
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			Engine.Print("> " + line);
			switch (cmd)
			{
				case "wait": Frames((int)Math.Round(Number(arg) * 60)); break;
				case "frames": Frames((int)Number(arg)); break;
				case "tap": Tap(arg); Frames(1); break;
				case "press": Input.Set(true); Frames(1); break;
				case "release": Input.Set(false); Frames(1); break;
				case "hold": Input.Set(true); Frames(Math.Max(1, (int)Math.Round(Number(arg) * 60))); Input.Set(false); Frames(1); break;
				case "type":
					TouchScreenKeyboard k = TouchScreenKeyboard.s_Open;
					if (k == null || k.done) Engine.Print("host: no on-screen keyboard is open");
					// the typed text stands for a frame with the keyboard open, as a player's typing would
					else { k.text = arg; Frames(1); k.done = true; k.active = false; TouchScreenKeyboard.s_Open = null; }
					Frames(1);
					break;
				case "gui": GUI.Click(arg); Frames(1); break;
				case "guitext":
					int s2 = arg.IndexOf(' ');
					GUI.Text((int)Number(s2 < 0 ? arg : arg.Substring(0, s2)), s2 < 0 ? "" : arg.Substring(s2 + 1));
					Frames(1);
					break;
				case "show": Show(arg); break;
				case "prefs":
					foreach (var p in PlayerPrefs.Values.OrderBy(p => p.Key, StringComparer.Ordinal))
						Engine.Print(p.Key + " = " + string.Format(CultureInfo.InvariantCulture, "{0}", p.Value));
					break;
				default: Engine.Print("host: unknown command '" + cmd + "'"); break;
			}
		}

		static double Number(string s)
		{
			double d;
			if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) throw new ArgumentException("bad number '" + s + "'");
			return d;
		}

		static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
		static List<GameObject> Active(string nameOrPath)
		{
			return Engine.WorldObjects(false).FindAll(g => g.name == nameOrPath || nameOrPath.Contains("/") && ("/" + PathOf(g.transform)).EndsWith("/" + nameOrPath.TrimStart('/')));
		}

		/// <summary>An NGUI click: OnClick sent to the active object (it needs an enabled collider), as NGUI's camera does.</summary>
		static void Tap(string name)
		{
			List<GameObject> l = Active(name);
			GameObject g = l.Find(x => x.GetComponents<Collider>().Any(c => c.enabled));
			if (l.Count == 0) Engine.Print("host: tap " + name + ": no such active object");
			else if (g == null) Engine.Print("host: tap " + name + ": no enabled collider on it");
			else Engine.s_BeforeUpdate += () => { if (g != null && g.activeInHierarchy) g.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); };
		}

		static void Show(string path)
		{
			List<GameObject> roots = path.Length == 0 ? Engine.WorldObjects(false).FindAll(g => g.transform.parent == null && (g.hideFlags & HideFlags.HideInHierarchy) == 0) : Active(path);
			if (roots.Count == 0) Engine.Print("host: show " + path + ": no such active object");
			foreach (GameObject g in roots) Show(g, 0);
		}
		static void Show(GameObject g, int depth)
		{
			string s = new string(' ', depth * 2) + g.name;
			foreach (Component c in g.m_Components)
				foreach (string m in new[] { "spriteName", "text" })
				{
					string v = Member(c, m) as string;
					if (v != null) s += "  " + c.GetType().Name + "." + m + "=" + (m == "text" ? "\"" + v.Replace("\n", "\\n") + "\"" : v);
				}
			Engine.Print(s);
			foreach (Transform t in g.transform.m_Children) if (t.gameObject.activeSelf) Show(t.gameObject, depth + 1);
		}
		static object Member(object o, string name)
		{
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, f | BindingFlags.DeclaredOnly);
				if (p != null && p.CanRead && p.GetIndexParameters().Length == 0) return p.GetValue(o);
				FieldInfo fi = t.GetField(name, f | BindingFlags.DeclaredOnly);
				if (fi != null) return fi.GetValue(o);
			}
			return null;
		}
	}
}
