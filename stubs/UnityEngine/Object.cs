// Stand-in of the Unity engine: object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, attributes).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }
	[Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	/// <summary>
	/// Unity's RequireComponent also has constructors for two and three types. This stub takes one
	/// type per attribute, so AddComponent only sees m_Type0.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type t) { m_Type0 = t; } }
	/// <summary>
	/// The menu string is discarded here, while Unity keeps it on the attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

	/// <summary>Base of every engine object; a destroyed object compares equal to null (Unity's fake null).</summary>
	public class Object
	{
		static int s_NextId;
		internal readonly int m_Id = ++s_NextId;
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o == null ? IsNull(this) : o is Object && this == (Object)o; }
		public override int GetHashCode() { return m_Id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object o) { Engine.Destroy(o, 0); }
		public static void Destroy(Object o, float t) { Engine.Destroy(o, t); }
		public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o) { Engine.DontDestroyOnLoad(o); }

		public static Object Instantiate(Object o) { return Engine.Instantiate(o, null, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object o, Transform parent) { return Engine.Instantiate(o, parent, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object o, Vector3 pos, Quaternion rot) { return Engine.Instantiate(o, null, true, pos, rot); }
		public static Object Instantiate(Object o, Vector3 pos, Quaternion rot, Transform parent) { return Engine.Instantiate(o, parent, true, pos, rot); }
		public static T Instantiate<T>(T o) where T : Object { return (T)Instantiate((Object)o); }
		public static T Instantiate<T>(T o, Transform parent) where T : Object { return (T)Instantiate((Object)o, parent); }
		public static T Instantiate<T>(T o, Vector3 pos, Quaternion rot) where T : Object { return (T)Instantiate((Object)o, pos, rot); }

		/// <summary>
		/// Only components are checked, so passing GameObject or any other type that is not a
		/// component finds nothing here, unlike Unity.
		/// </summary>
		public static Object FindObjectOfType(Type t)
		{
			foreach (GameObject g in Engine.WorldObjects(false))
				foreach (Component c in g.m_Components)
					if (t.IsInstanceOfType(c)) return c;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type t)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject g in Engine.WorldObjects(false))
				foreach (Component c in g.m_Components)
					if (t.IsInstanceOfType(c)) l.Add(c);
			return l.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_Asset;          // part of a prefab template: never in the world
		internal bool m_Kept;           // DontDestroyOnLoad
		string m_Tag = "Untagged";
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_Asset = asset;
			m_Transform = new Transform();
			Attach(m_Transform);
			Engine.Register(this);
		}
		internal void Attach(Component c) { c.m_GameObject = this; m_Components.Add(c); Engine.Register(c); }

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted and stored here. Unity throws when a tag is set that is not
		/// defined in the project, and the tag searches below then simply return null or empty.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		/// <summary>
		/// The stub stores any int, while Unity only accepts layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && !m_Asset && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool v)
		{
			if (m_ActiveSelf == v) return;
			m_ActiveSelf = v;
			Engine.Refresh(this);
		}
		public void SetActiveRecursively(bool v)
		{
			m_ActiveSelf = v;
			foreach (Transform t in m_Transform.m_Children.ToArray()) t.gameObject.SetActiveRecursively(v);
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			Engine.Refresh(this, false);
			return c;
		}

		public Component GetComponent(Type t)
		{
			foreach (Component c in m_Components) if (t.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components) if (c.GetType().Name == type) return c;
			return null;
		}
		public Component[] GetComponents(Type t) { return m_Components.FindAll(c => t.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

		void Collect(Type t, bool inactive, List<Component> l, bool first)
		{
			if (!inactive && !activeInHierarchy) return;
			foreach (Component c in m_Components)
				if (t.IsInstanceOfType(c)) { l.Add(c); if (first) return; }
			foreach (Transform ch in m_Transform.m_Children)
			{
				if (first && l.Count > 0) return;
				ch.gameObject.Collect(t, inactive, l, first);
			}
		}
		public Component GetComponentInChildren(Type t, bool includeInactive = false)
		{
			List<Component> l = new List<Component>();
			Collect(t, includeInactive, l, true);
			return l.Count > 0 ? l[0] : null;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false)
		{
			List<Component> l = new List<Component>();
			Collect(t, includeInactive, l, false);
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }
		public Component GetComponentInParent(Type t)
		{
			for (Transform p = m_Transform; p != null; p = p.m_Parent)
			{
				if (!p.gameObject.activeInHierarchy) continue;
				Component c = p.gameObject.GetComponent(t);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> l = new List<T>();
			for (Transform p = m_Transform; p != null; p = p.m_Parent)
				if (includeInactive || p.gameObject.activeInHierarchy) l.AddRange(p.gameObject.GetComponents<T>());
			return l.ToArray();
		}

		public void SendMessage(string m) { Engine.SendMessage(this, m, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string m, object v) { Engine.SendMessage(this, m, v, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string m, SendMessageOptions o) { Engine.SendMessage(this, m, null, o); }
		public void SendMessage(string m, object v, SendMessageOptions o) { Engine.SendMessage(this, m, v, o); }
		public void BroadcastMessage(string m) { BroadcastMessage(m, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string m, object v) { BroadcastMessage(m, v, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string m, SendMessageOptions o) { BroadcastMessage(m, null, o); }
		public void BroadcastMessage(string m, object v, SendMessageOptions o)
		{
			List<GameObject> l = new List<GameObject>();
			Engine.Walk(this, true, l);
			int n = 0;
			foreach (GameObject g in l) n += Engine.SendMessage(g, m, v, SendMessageOptions.DontRequireReceiver);
			if (n == 0 && o == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + m + " has no receiver!");
		}
		public void SendMessageUpwards(string m) { SendMessageUpwards(m, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string m, object v) { SendMessageUpwards(m, v, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string m, SendMessageOptions o) { SendMessageUpwards(m, null, o); }
		public void SendMessageUpwards(string m, object v, SendMessageOptions o)
		{
			int n = 0;
			for (Transform p = m_Transform; p != null; p = p.m_Parent) n += Engine.SendMessage(p.gameObject, m, v, SendMessageOptions.DontRequireReceiver);
			if (n == 0 && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + m + " has no receiver!");
		}

		/// <summary>An active object by name, or by path (a/b/c; a leading / means a root).</summary>
		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject g in Engine.WorldObjects(false)) if (g.name == name) return g;
				return null;
			}
			string path = name.TrimStart('/');
			string first = path.Split('/')[0], rest = path.Substring(first.Length).TrimStart('/');
			foreach (GameObject g in Engine.WorldObjects(false))
			{
				if (name.StartsWith("/") && g.transform.m_Parent != null) continue;
				if (g.name != first) continue;
				Transform t = rest.Length == 0 ? g.transform : g.transform.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.WorldObjects(false)) if (g.m_Tag == tag) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.WorldObjects(false).FindAll(g => g.m_Tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken, m_On, m_Started, m_Queued;
		internal virtual void Tick(float dt) { }	// per-frame work of engine components (Animator, AudioSource)

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public Component GetComponent(Type t) { return m_GameObject.GetComponent(t); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string t) { return m_GameObject.GetComponent(t); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type t) { return m_GameObject.GetComponents(t); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type t, bool includeInactive = false) { return m_GameObject.GetComponentInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return m_GameObject.GetComponentsInChildren(t, includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type t) { return m_GameObject.GetComponentInParent(t); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string m) { m_GameObject.SendMessage(m); }
		public void SendMessage(string m, object v) { m_GameObject.SendMessage(m, v); }
		public void SendMessage(string m, SendMessageOptions o) { m_GameObject.SendMessage(m, o); }
		public void SendMessage(string m, object v, SendMessageOptions o) { m_GameObject.SendMessage(m, v, o); }
		public void BroadcastMessage(string m) { m_GameObject.BroadcastMessage(m); }
		public void BroadcastMessage(string m, object v) { m_GameObject.BroadcastMessage(m, v); }
		public void BroadcastMessage(string m, SendMessageOptions o) { m_GameObject.BroadcastMessage(m, o); }
		public void BroadcastMessage(string m, object v, SendMessageOptions o) { m_GameObject.BroadcastMessage(m, v, o); }
		public void SendMessageUpwards(string m) { m_GameObject.SendMessageUpwards(m); }
		public void SendMessageUpwards(string m, object v) { m_GameObject.SendMessageUpwards(m, v); }
		public void SendMessageUpwards(string m, SendMessageOptions o) { m_GameObject.SendMessageUpwards(m, o); }
		public void SendMessageUpwards(string m, object v, SendMessageOptions o) { m_GameObject.SendMessageUpwards(m, v, o); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; if (m_GameObject != null) Engine.Refresh(m_GameObject, false); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
		public Coroutine StartCoroutine(string method, object value)
		{
			System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), method);
			if (m == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started!"); return null; }
			object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			return Engine.StartCoroutine(this, (IEnumerator)r, method);
		}
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_Routine == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string method) { Engine.StopCoroutines(this, c => c.m_Method == method); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string method, float time) { Engine.AddInvoke(this, method, time, -1); }
		public void InvokeRepeating(string method, float time, float rate) { Engine.AddInvoke(this, method, time, rate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string method) { Engine.CancelInvoke(this, method); }
		public bool IsInvoking(string method) { return Engine.IsInvoking(this, method); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }

	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_Pos;
		Quaternion m_Rot = Quaternion.identity;
		Vector3 m_Scale = Vector3.one;

		public Vector3 localPosition { get { return m_Pos; } set { m_Pos = value; } }
		public Quaternion localRotation { get { return m_Rot; } set { m_Rot = value; } }
		public Vector3 localScale { get { return m_Scale; } set { m_Scale = value; } }
		public Vector3 localEulerAngles { get { return m_Rot.eulerAngles; } set { m_Rot = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_Parent == null ? m_Scale : Vector3.Scale(m_Parent.lossyScale, m_Scale); } }
		public Quaternion rotation
		{
			get { return m_Parent == null ? m_Rot : m_Parent.rotation * m_Rot; }
			set { m_Rot = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return m_Parent == null ? m_Pos : m_Parent.TransformPoint(m_Pos); }
			set { m_Pos = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		/// <summary>
		/// Scaling by lossyScale and then rotating matches Unity's matrix chain only while no
		/// rotated child sits under a non-uniformly scaled parent. In that case Unity's result is
		/// skewed and this one is not, and position, which goes through the parent's
		/// TransformPoint, inherits the same difference.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
		}

		public void Translate(Vector3 v) { Translate(v, Space.Self); }
		public void Translate(Vector3 v, Space s) { position += s == Space.Self ? rotation * v : v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Translate(float x, float y, float z, Space s) { Translate(new Vector3(x, y, z), s); }
		public void Rotate(Vector3 e) { Rotate(e, Space.Self); }
		public void Rotate(Vector3 e, Space s)
		{
			if (s == Space.Self) m_Rot = m_Rot * Quaternion.Euler(e);
			else rotation = Quaternion.Euler(e) * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(float x, float y, float z, Space s) { Rotate(new Vector3(x, y, z), s); }

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			SetParentRaw(p);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_Scale = new Vector3(ps.x != 0 ? ws.x / ps.x : 0, ps.y != 0 ? ws.y / ps.y : 0, ps.z != 0 ? ws.z / ps.z : 0);
			}
			Engine.Refresh(gameObject);
		}
		internal void SetParentRaw(Transform p)
		{
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
		}
		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int i) { return m_Children[i]; }

		/// <summary>A descendant by name or by path "a/b/c" (inactive ones included, as in Unity).</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				if (part == "..") next = t.m_Parent;
				else foreach (Transform c in t.m_Children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
	}
}
