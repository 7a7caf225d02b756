// Stand-in for UnityEngine's Object, GameObject, Component and Behaviour (the Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string _name = "";
		static int nextId;
		readonly int id = ++nextId;
		public virtual string name { get => _name; set => _name = value; }
		public override string ToString() => name + " (" + GetType().Name + ")";
		public override bool Equals(object o) => o is Object u ? this == u : (o == null && destroyed);
		public override int GetHashCode() => id;
		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);

		public static void Destroy(Object obj, float t = 0) { if ((object)obj != null) Engine.pendingDestroy.Add((obj, Engine.time + t)); }
		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if ((object)go != null) go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, false, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, false, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Instantiate(original, null, false, position, rotation);
		public static Object Instantiate(Object original) => Engine.Instantiate(original, null, false, null, null);
		public static Object Instantiate(Object original, Transform parent) => Engine.Instantiate(original, parent, false, null, null);
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, template, keep;
		internal readonly RectTransform rt;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types) {
			this.name = name;
			template = Engine.templateMode > 0;
			rt = new RectTransform();
			rt.gameObject = this;
			components.Add(rt);
			if (!template) Engine.roots.Add(this);
			foreach (Type t in types) AddComponent(t);
		}

		public Transform transform => rt;
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !template && ((object)rt.parent == null || rt.parent.gameObject.activeInHierarchy);
		internal bool ActiveChain => active && ((object)rt.parent == null || rt.parent.gameObject.ActiveChain);

		public void SetActive(bool value) {
			if (active == value) return;
			active = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t) {
			if (typeof(Transform).IsAssignableFrom(t)) return rt;
			Component c = Engine.NewComponent(t, this);
			Engine.RefreshComponent(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type t) { foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
		public Component GetComponent(string type) { foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c; return null; }
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> r = new List<T>();
			foreach (GameObject g in Engine.Tree(this))
				if (includeInactive || g.ActiveChain) r.AddRange(g.GetComponents<T>());
			return r.ToArray();
		}

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => SendMessage(method, value, options, false);
		internal void SendMessage(string method, object value, SendMessageOptions options, bool upwards) {
			bool found = false;
			for (GameObject g = this; (object)g != null; g = upwards ? g.rt.parent?.gameObject : null) {
				if (!g.activeInHierarchy && !g.template) continue;
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
					if (Engine.CallWith(b, method, value)) found = true;
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}

		public static GameObject Find(string name) {
			foreach (GameObject g in Engine.AllObjects(true))
				if (name.Contains('/') ? Engine.PathOf(g).EndsWith(name.TrimStart('/')) : g.name == name) return g;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) => Engine.AllObjects(true).FirstOrDefault(g => g.tag == tag);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.rt;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component {
		internal bool _enabled = true, awoken, live, started;
		public bool enabled { get => _enabled; set { if (_enabled == value) return; _enabled = value; Engine.RefreshComponent(this); } }
		public bool isActiveAndEnabled => live;
	}
}
