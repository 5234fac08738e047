// Stand-in of the Unity engine: the frame loop (life cycle, messages, coroutines, Invoke, Destroy, Instantiate),
// Time, Debug and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator m_Routine;
		internal MonoBehaviour m_Owner;
		internal string m_Method;
		internal bool m_Done;
		internal int m_Kind;          // what it waits for: 0 next frame, 1 time, 2 fixed update, 3 end of frame, 4 a coroutine, 5 isDone poll
		internal float m_Until;
		internal int m_Frame;
		internal object m_Wait;
		internal List<Coroutine> m_Waiters = new List<Coroutine>();
	}

	public static class Time
	{
		public const float c_Frame = 1f / 60f;
		static float s_Scale = 1;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		/// <summary>
		/// Counts frames of 1/60 s rather than wall-clock time, unlike Unity, where this reads the
		/// real time since startup.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - Engine.s_LevelTime; } }
		public static float fixedDeltaTime { get; set; } = c_Frame;
		public static int frameCount { get; internal set; }
		public static float timeScale { get { return s_Scale; } set { s_Scale = value; } }
		internal static void Reset() { time = deltaTime = unscaledTime = 0; frameCount = 0; s_Scale = 1; }
	}


	/// <summary>Everything the game logs goes to stdout as it happens.</summary>
	public static class Debug
	{
		public static void Log(object m) { Engine.Print(m == null ? "Null" : m.ToString()); }
		public static void LogWarning(object m) { Engine.Print("Warning: " + m); }
		public static void LogError(object m) { Engine.Print("Error: " + m); }
		public static void LogException(Exception e) { Engine.Print("Exception: " + e); }
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Component> s_Components = new List<Component>();
		static readonly List<Component> s_StartQueue = new List<Component>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> s_Delayed = new List<KeyValuePair<Object, float>>();
		class InvokeItem { public MonoBehaviour owner; public string method; public float time, rate; }
		static readonly List<InvokeItem> s_Invokes = new List<InvokeItem>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		internal static float s_LevelTime;
		internal static Action s_BeforeUpdate;      // host hook: NGUI taps
		internal static int s_Loading;              // a layout is being built: no life cycle yet

		internal static void Print(string s) { Console.Out.WriteLine(s); Console.Out.Flush(); }

		internal static void Reset()
		{
			foreach (GameObject g in s_Objects) g.m_Destroyed = true;
			foreach (Component c in s_Components) c.m_Destroyed = true;
			s_Objects.Clear(); s_Components.Clear(); s_StartQueue.Clear(); s_Coroutines.Clear();
			s_DestroyQueue.Clear(); s_Delayed.Clear(); s_Invokes.Clear();
			s_LevelTime = 0;
			Time.Reset();
		}

		internal static void Register(GameObject g) { s_Objects.Add(g); }
		internal static void Register(Component c) { if (!(c is Transform)) s_Components.Add(c); }

		/// <summary>The world's objects in hierarchy order, depth first (inactive subtrees skipped unless asked).</summary>
		internal static List<GameObject> WorldObjects(bool inactive)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject g in s_Objects)
				if (!g.m_Destroyed && !g.m_Asset && g.transform.m_Parent == null) Walk(g, inactive, l);
			return l;
		}
		internal static void Walk(GameObject g, bool inactive, List<GameObject> l)
		{
			if (!inactive && !g.activeInHierarchy) return;
			l.Add(g);
			foreach (Transform c in g.transform.m_Children) Walk(c.gameObject, inactive, l);
		}

		// ---- messages ----
		internal static MethodInfo[] FindMethods(Type t, string name)
		{
			Dictionary<string, MethodInfo[]> d;
			if (!s_Methods.TryGetValue(t, out d)) s_Methods[t] = d = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] r;
			if (d.TryGetValue(name, out r)) return r;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type b = t; b != null && l.Count == 0; b = b.BaseType)
				foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) l.Add(m);
			return d[name] = l.ToArray();
		}
		internal static MethodInfo FindMethod(Type t, string name)
		{
			MethodInfo[] ms = FindMethods(t, name);
			return ms.Length > 0 ? ms[0] : null;
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		/// <summary>Calls the message on the component if it has it; true when it had.</summary>
		internal static bool Send(Component c, string name, object arg, bool hasArg, out object result)
		{
			result = null;
			MethodInfo[] ms = FindMethods(c.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo m = ms[0];
			foreach (MethodInfo x in ms)
			{
				ParameterInfo[] p = x.GetParameters();
				if (hasArg ? p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg)) : p.Length == 0) { m = x; break; }
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] a = null;
			if (ps.Length == 1)
			{
				object v = hasArg ? arg : null;
				if (v != null && !ps[0].ParameterType.IsInstanceOfType(v))
				{
					// An animation event may name an enum value, as Unity's clip editor offers.
					try { v = ps[0].ParameterType.IsEnum ? (v is string ? Enum.Parse(ps[0].ParameterType, (string)v) : Enum.ToObject(ps[0].ParameterType, v)) : Convert.ChangeType(v, ps[0].ParameterType); }
					catch (Exception) { Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ": wrong argument type"); return true; }
				}
				if (v == null && ps[0].ParameterType.IsValueType) v = Activator.CreateInstance(ps[0].ParameterType);
				a = new object[] { v };
			}
			result = Call(c, m, a);
			return true;
		}
		internal static object Send(Component c, string name)
		{
			object r;
			Send(c, name, null, false, out r);
			return r;
		}

		internal static int SendMessage(GameObject g, string name, object arg, SendMessageOptions o)
		{
			int n = 0;
			if (g.activeInHierarchy)
				foreach (Component c in g.m_Components.ToArray())
				{
					object r;
					if (c is MonoBehaviour && !c.m_Destroyed && Send(c, name, arg, arg != null, out r)) n++;
				}
			if (n == 0 && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
			return n;
		}

		// ---- life cycle ----
		/// <summary>Brings the components' Awake / OnEnable / OnDisable up to date with active and enabled.</summary>
		internal static void Refresh(GameObject g, bool children = true)
		{
			if (g.m_Destroyed || s_Loading > 0) return;
			foreach (Component c in g.m_Components.ToArray())
			{
				if (c.m_Destroyed) continue;
				if (g.activeInHierarchy && !c.m_Awoken) { c.m_Awoken = true; Send(c, "Awake"); }
				bool act = g.activeInHierarchy;
				bool on = act && !c.m_Destroyed && !(c is Behaviour && !((Behaviour)c).m_Enabled);
				if (on && !c.m_On)
				{
					c.m_On = true;
					Send(c, "OnEnable");
					if (!c.m_Started && !c.m_Queued) { c.m_Queued = true; s_StartQueue.Add(c); }
				}
				else if (!on && c.m_On) { c.m_On = false; Send(c, "OnDisable"); }
				if (!act && c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, x => true);
			}
			if (children)
				foreach (Transform t in g.transform.m_Children.ToArray()) Refresh(t.gameObject);
		}

		static void Pass(string message)
		{
			foreach (Component c in s_Components.ToArray())
				if (c.m_On && c.m_Started && !c.m_Destroyed && c is MonoBehaviour) Send(c, message);
		}

		static void StartPass()
		{
			for (int guard = 0; s_StartQueue.Count > 0 && guard < 100; guard++)
			{
				Component[] l = s_StartQueue.ToArray();
				s_StartQueue.Clear();
				foreach (Component c in l)
				{
					c.m_Queued = false;
					if (c.m_Destroyed || !c.m_On || c.m_Started) continue;
					c.m_Started = true;
					IEnumerator e = Send(c, "Start") as IEnumerator;
					if (e != null && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, e, "Start");
				}
			}
		}

		/// <summary>One frame of 1/60 s game time.</summary>
		internal static void Frame()
		{
			// Blocks for up to 10 real seconds on pending web requests, so a download mostly
			// finishes between two frames, whereas in Unity a request runs in the background
			// across frames.
			WWW.WaitInFlight(10);
			Time.frameCount++;
			// Fixed per frame and scaled by timeScale, whereas Unity measures deltaTime from how
			// long the last frame really took.
			Time.deltaTime = Time.c_Frame * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += Time.c_Frame;
			Input.NextFrame();
			StartPass();
			if (Time.timeScale > 0)
			{
				// FixedUpdate runs once per frame while timeScale is above 0, whatever
				// fixedDeltaTime holds; Unity runs it once for each fixed step that has elapsed,
				// which can be zero or several times in a frame.
				Pass("FixedUpdate");
				RunCoroutines(2);
			}
			if (s_BeforeUpdate != null) { Action a = s_BeforeUpdate; s_BeforeUpdate = null; a(); }
			Pass("Update");
			RunCoroutines(0);
			RunInvokes();
			foreach (Component c in s_Components.ToArray())
				if (c.m_On && !c.m_Destroyed) c.Tick(Time.deltaTime);
			Pass("LateUpdate");
			GUI.BeginPass();
			// OnGUI runs once per frame here, while Unity calls it several times a frame, once for
			// each GUI event such as layout and repaint.
			Pass("OnGUI");
			GUI.EndPass();
			RunCoroutines(3);
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			for (int i = 0; i < s_Delayed.Count; i++)
				if (s_Delayed[i].Value <= Time.time) { s_DestroyQueue.Add(s_Delayed[i].Key); s_Delayed.RemoveAt(i--); }
			while (s_DestroyQueue.Count > 0)
			{
				Object[] l = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object o in l) DestroyNow(o);
			}
			SceneManager.EndOfFrame();
			s_Objects.RemoveAll(g => g.m_Destroyed);
			s_Components.RemoveAll(c => c.m_Destroyed);
		}

		// ---- destroy ----
		internal static void Destroy(Object o, float t)
		{
			if (o == null) return;
			if (t > 0) s_Delayed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
			else s_DestroyQueue.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			GameObject g = o as GameObject;
			Component comp = o as Component;
			if (comp is Transform) { g = comp.gameObject; comp = null; }
			if (g != null)
			{
				List<GameObject> l = new List<GameObject>();
				Walk(g, true, l);
				foreach (GameObject x in l)
					foreach (Component c in x.m_Components.ToArray())
						if (c.m_On) { c.m_On = false; Send(c, "OnDisable"); }
				foreach (GameObject x in l)
					foreach (Component c in x.m_Components.ToArray())
						if (c.m_Awoken && !c.m_Destroyed) { c.m_Awoken = false; Send(c, "OnDestroy"); }
				foreach (GameObject x in l)
				{
					foreach (Component c in x.m_Components) c.m_Destroyed = true;
					x.m_Destroyed = true;
				}
				g.transform.SetParentRaw(null);
			}
			else if (comp != null)
			{
				if (comp.m_Destroyed) return;
				if (comp.m_On) { comp.m_On = false; Send(comp, "OnDisable"); }
				if (comp.m_Awoken) Send(comp, "OnDestroy");
				comp.m_Destroyed = true;
				comp.gameObject.m_Components.Remove(comp);
			}
			else o.m_Destroyed = true;
		}

		internal static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
			if (g == null) return;
			if (g.transform.m_Parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			g.m_Kept = true;
		}

		/// <summary>Destroys every root object not kept with DontDestroyOnLoad (a scene change).</summary>
		internal static void ClearScene()
		{
			foreach (GameObject g in s_Objects.ToArray())
				if (!g.m_Destroyed && !g.m_Asset && !g.m_Kept && g.transform.m_Parent == null) DestroyNow(g);
			s_LevelTime = Time.time;
		}

		// ---- instantiate ----
		internal static Object Instantiate(Object o, Transform parent, bool place, Vector3 pos, Quaternion rot)
		{
			if (o == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
			// An Object that is neither a GameObject nor a component is handed back itself rather
			// than copied, whereas Unity's Instantiate clones such assets too.
			if (src == null) return o;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject g = CloneTree(src, parent, map);
			g.name = src.name + "(Clone)";
			if (place) { g.transform.position = pos; g.transform.rotation = rot; }
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
			Refresh(g);
			return o is Component ? map[o] : g;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name, false);
			g.tag = src.tag; g.layer = src.layer; g.m_ActiveSelf = src.m_ActiveSelf;
			Transform t = g.transform, st = src.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			t.SetParentRaw(parent);
			map[src] = g; map[st] = t;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour) ((Behaviour)n).m_Enabled = ((Behaviour)c).m_Enabled;
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform ch in st.m_Children) CloneTree(ch.gameObject, t, map);
			return g;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
			return f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(SerializeField), true);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v;
					if (IsSerialized(f) && CopyValue(f.GetValue(src), f.FieldType, map, out v)) f.SetValue(dst, v);
				}
		}

		static bool CopyValue(object v, Type type, Dictionary<Object, Object> map, out object r)
		{
			r = v;
			// A null field stays null in the copy, while Unity's serializer would give a null
			// field of a plain [Serializable] class type a new instance.
			if (v == null || v is string || type.IsPrimitive || type.IsEnum) return true;
			Object o = v as Object;
			if (o != null) { Object m; if (map.TryGetValue(o, out m)) r = m; return true; }
			if (v is Array)
			{
				Array a = (Array)v, n = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object x; CopyValue(a.GetValue(i), type.GetElementType(), map, out x); n.SetValue(x, i); }
				r = n; return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(type);
				Type et = type.GetGenericArguments()[0];
				foreach (object e in (IList)v) { object x; CopyValue(e, et, map, out x); l.Add(x); }
				r = l; return true;
			}
			if (type.IsValueType) return true;
			if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
			{
				object n = Activator.CreateInstance(type, true);
				CopyFields(v, n, map);
				r = n; return true;
			}
			return false;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_Routine = routine, m_Owner = owner, m_Method = method };
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (true)
			{
				if (co.m_Done) return;
				if (co.m_Owner == null) { Finish(co); return; }
				bool more;
				try { more = co.m_Routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (!more || co.m_Done) { Finish(co); return; }
				object cur = co.m_Routine.Current;
				co.m_Frame = Time.frameCount;
				co.m_Wait = cur;
				if (cur is IEnumerator)
				{
					Coroutine child = StartCoroutine(co.m_Owner, (IEnumerator)cur, null);
					if (child == null || child.m_Done) continue;
					cur = child;
				}
				if (cur is Coroutine)
				{
					Coroutine c = (Coroutine)cur;
					if (c.m_Done) continue;
					co.m_Kind = 4; co.m_Wait = c; c.m_Waiters.Add(co);
				}
				else if (cur is WaitForSeconds) { co.m_Kind = 1; co.m_Until = Time.time + ((WaitForSeconds)cur).m_Seconds; }
				else if (cur is WaitForFixedUpdate) co.m_Kind = 2;
				else if (cur is WaitForEndOfFrame) co.m_Kind = 3;
				else if (cur is WWW || cur is AsyncOperation) co.m_Kind = 5;
				else co.m_Kind = 0;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Coroutines.Remove(co);
			foreach (Coroutine w in co.m_Waiters.ToArray())
				if (w.m_Kind == 4 && w.m_Wait == co && !w.m_Done) Step(w);
			co.m_Waiters.Clear();
		}

		static bool Ready(Coroutine co, int pass)
		{
			switch (co.m_Kind)
			{
				case 0: return pass == 0 && Time.frameCount > co.m_Frame;
				case 1: return pass == 0 && Time.time >= co.m_Until;
				case 2: return pass == 2 && Time.frameCount > co.m_Frame;
				case 3: return pass == 3;
				case 5: return pass == 0 && (co.m_Wait is WWW ? ((WWW)co.m_Wait).isDone : ((AsyncOperation)co.m_Wait).isDone);
			}
			return false;
		}

		static void RunCoroutines(int pass)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				if (co.m_Owner == null) { Finish(co); continue; }
				if (Ready(co, pass)) Step(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (co.m_Owner == owner && which(co)) { co.m_Done = true; s_Coroutines.Remove(co); }
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			s_Invokes.Add(new InvokeItem { owner = owner, method = method, time = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Exists(i => i.owner == owner && (method == null || i.method == method));
		}
		static void RunInvokes()
		{
			foreach (InvokeItem i in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(i)) continue;
				if (i.owner == null) { s_Invokes.Remove(i); continue; }
				if (i.time > Time.time) continue;
				if (i.rate > 0) i.time += i.rate; else s_Invokes.Remove(i);
				object r;
				if (!Send(i.owner, i.method, null, false, out r))
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}
	}
}
