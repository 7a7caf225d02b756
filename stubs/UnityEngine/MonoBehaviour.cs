// Stand-in for UnityEngine's MonoBehaviour, its life cycle, Invoke and coroutines (the Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		public void Invoke(string method, float time) => Engine.invokes.Add(new Engine.Invocation { target = this, method = method, at = Engine.time + time, repeat = -1 });
		public void InvokeRepeating(string method, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invocation { target = this, method = method, at = Engine.time + time, repeat = repeatRate });
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.target == (object)this);
		public void CancelInvoke(string method) => Engine.invokes.RemoveAll(i => i.target == (object)this && i.method == method);

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = this, routine = routine };
			co.stack.Push(routine);
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;
		internal void Finish() { isDone = true; progress = 1; completed?.Invoke(this); }
	}

	// The world: every live object, the frame loop and the life-cycle calls.
	internal static class Engine {
		internal class Invocation { public MonoBehaviour target; public string method; public double at; public float repeat; }
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
		internal static int templateMode, deferAwake, frameCount;
		internal static double time, unscaledTime, fixedTime;
		internal static bool inFixed;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static void Clear() {
			roots.Clear(); behaviours.Clear(); invokes.Clear(); coroutines.Clear(); pendingDestroy.Clear();
			templateMode = deferAwake = frameCount = 0; time = unscaledTime = fixedTime = 0; inFixed = false;
		}

		internal static MethodInfo FindMethod(Type t, string name, int args) {
			if (methods.TryGetValue((t, name, args), out MethodInfo m)) return m;
			for (Type b = t; b != null && m == null; b = b.BaseType)
				m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
			return methods[(t, name, args)] = m;
		}

		/// <summary>
		/// Logs the innermost exception's type, message and first three stack lines through
		/// LogError; Unity hands an uncaught exception to LogException with its full stack trace.
		/// </summary>
		internal static void Report(Exception e) {
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string frames = string.Join(" <- ", (e.StackTrace ?? "").Split('\n').Take(3).Select(s => s.Trim().Replace("at ", "")));
			Debug.LogError("Exception " + e.GetType().Name + ": " + e.Message + " at " + frames);
		}

		// Calls a message by name with no argument; a Start returning IEnumerator runs as a coroutine.
		internal static void Call(Behaviour b, string name, params object[] args) {
			// Any message returning IEnumerator is started as a coroutine while its object is
			// active, Awake, OnEnable or Update included; Unity does so only for Start and some
			// event messages, such as the collision ones.
			MethodInfo m = FindMethod(b.GetType(), name, args.Length);
			if (m == null) return;
			try {
				object r = m.Invoke(b, args);
				if (r is IEnumerator e && b is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
			} catch (Exception e) { Report(e); }
		}

		// SendMessage: a method of that name with no parameter or one parameter.
		internal static bool CallWith(MonoBehaviour b, string name, object value) {
			MethodInfo m = FindMethod(b.GetType(), name, 1) ?? FindMethod(b.GetType(), name, 0);
			if (m == null) return false;
			try {
				object[] args = m.GetParameters().Length == 0 ? null : new[] { Convert(value, m.GetParameters()[0].ParameterType) };
				m.Invoke(b, args);
			} catch (Exception e) { Report(e); }
			return true;
		}

		internal static object Convert(object v, Type t) {
			if (v == null || t.IsInstanceOfType(v)) return v;
			if (t.IsEnum) return v is string s ? Enum.Parse(t, s, true) : Enum.ToObject(t, v);
			return System.Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal static IEnumerable<GameObject> Tree(GameObject g) {
			yield return g;
			foreach (Transform c in g.rt.children.ToList())
				foreach (GameObject d in Tree(c.gameObject)) yield return d;
		}
		internal static IEnumerable<GameObject> AllObjects(bool activeOnly) {
			foreach (GameObject r in roots.ToList())
				foreach (GameObject g in Tree(r))
					if (!activeOnly || g.activeInHierarchy) yield return g;
		}
		internal static string PathOf(GameObject g) => (object)g.rt.parent == null ? g.name : PathOf(g.rt.parent.gameObject) + "/" + g.name;

		internal static Component NewComponent(Type t, GameObject go) {
			Component c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = go;
			go.components.Add(c);
			if (!go.template && c is Behaviour b) behaviours.Add(b);
			return c;
		}

		internal static void Refresh(GameObject go) {
			if (deferAwake > 0 || go.template) return;
			foreach (GameObject g in Tree(go).ToList())
				foreach (Component c in g.components.ToList()) RefreshComponent(c);
		}

		// Brings one component's Awake/OnEnable/OnDisable up to date with its object's state.
		internal static void RefreshComponent(Component c) {
			if (deferAwake > 0 || !(c is Behaviour b) || b.destroyed || b.gameObject.template) return;
			bool ah = b.gameObject.activeInHierarchy;
			if (ah && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
			bool want = ah && b._enabled && !b.destroyed && !b.gameObject.destroyed;
			if (want == b.live) return;
			b.live = want;
			if (!ah) foreach (Coroutine co in coroutines) if (co.owner == (object)b) co.done = true;
			Call(b, want ? "OnEnable" : "OnDisable");
		}

		internal static void DestroyNow(Object obj) {
			if ((object)obj == null || obj.destroyed) return;
			if (obj is GameObject go) {
				List<GameObject> all = Tree(go).ToList();
				foreach (GameObject g in all)
					foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
						if (b.live) { b.live = false; Call(b, "OnDisable"); }
				foreach (GameObject g in all) {
					foreach (Component c in g.components.ToList()) Kill(c);
					g.destroyed = true;
				}
				Transform p = go.rt._parent;
				if ((object)p != null) p.children.Remove(go.rt); else roots.Remove(go);
			} else if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not permitted.");
			} else if (obj is Component c) {
				if (c is Behaviour b && b.live) { b.live = false; Call(b, "OnDisable"); }
				Kill(c);
				c.gameObject.components.Remove(c);
			} else obj.destroyed = true;
		}
		static void Kill(Component c) {
			if (c is Behaviour b) {
				if (b.awoken) Call(b, "OnDestroy");
				behaviours.Remove(b);
				invokes.RemoveAll(i => i.target == (object)b);
				foreach (Coroutine co in coroutines) if (co.owner == (object)b) co.done = true;
			}
			c.destroyed = true;
		}

		// Runs a coroutine until its next wait.
		internal static void Step(Coroutine co) {
			co.wait = null;
			while (!co.done) {
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); } catch (Exception e) { Report(e); co.done = true; break; }
				if (!moved) { co.stack.Pop(); if (co.stack.Count == 0) co.done = true; continue; }
				object cur = top.Current;
				if (cur is CustomYieldInstruction || !(cur is IEnumerator)) {
					co.wait = cur; co.frame = frameCount;
					if (cur is WaitForSeconds w) co.until = time + w.seconds;
					return;
				}
				co.stack.Push((IEnumerator)cur);
			}
			if (co.done) co.wait = null;
		}

		static bool Ready(Coroutine co, int phase) {
			switch (co.wait) {
				case WaitForFixedUpdate _: return phase == 0;
				case WaitForEndOfFrame _: return phase == 2;
				case WaitForSeconds _: return phase == 1 && time >= co.until - 1e-9;
				case AsyncOperation op: return phase == 1 && op.isDone;
				case Coroutine other: return phase == 1 && other.done;
				case CustomYieldInstruction cy: return phase == 1 && !cy.keepWaiting;
				default: return phase == 1 && co.frame < frameCount;
			}
		}
		static void Resume(int phase) {
			foreach (Coroutine co in coroutines.ToList()) {
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (Ready(co, phase)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void Each(string message, bool startedOnly = true) {
			foreach (Behaviour b in behaviours.ToList())
				if (b.live && (b.started || !startedOnly) && !b.destroyed) Call(b, message);
		}
		static void Starts() {
			foreach (Behaviour b in behaviours.ToList())
				if (b.live && !b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
		}

		internal static void Broadcast(string message, params object[] args) {
			foreach (Behaviour b in behaviours.ToList()) if (b.live) Call(b, message, args);
		}

		// One frame of 1/60 s game time.
		internal static void Frame() {
			frameCount++;
			double dt = Time.frameTime * Time.timeScale;
			time += dt; unscaledTime += Time.frameTime;
			Starts();
			inFixed = true;
			while (fixedTime + Time.fixedDeltaTime <= time + 1e-9) {
				fixedTime += Time.fixedDeltaTime;
				Each("FixedUpdate");
				Resume(0);
			}
			inFixed = false;
			Starts();
			Each("Update");
			foreach (Invocation inv in invokes.ToList()) {
				if (inv.at > time + 1e-9 || !invokes.Contains(inv)) continue;
				if (inv.repeat >= 0) inv.at = Math.Max(inv.at + inv.repeat, time + 1e-6); else invokes.Remove(inv);
				if (inv.target.destroyed) { invokes.Remove(inv); continue; }
				MethodInfo m = FindMethod(inv.target.GetType(), inv.method, 0);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called."); invokes.Remove(inv); continue; }
				try { m.Invoke(inv.target, null); } catch (Exception e) { Report(e); }
			}
			Resume(1);
			Each("LateUpdate");
			Resume(2);
			// Pending destroys are carried out only here, after the WaitForEndOfFrame coroutines
			// have resumed; Unity carries out a Destroy after the Update loop and before
			// rendering, so code resumed at end of frame there no longer finds the object.
			foreach (var d in pendingDestroy.ToList())
				if (d.at <= time + 1e-9) { pendingDestroy.Remove(d); DestroyNow(d.obj); }
			UnityEngine.SceneManagement.SceneManager.EndOfFrame();
			Input.EndFrame();
			if (Player.quitRequested && !Player.quitDone) Player.Quit();
		}

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) {
			if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// Any other Object, such as a ScriptableObject, gets a shallow MemberwiseClone, so
			// arrays and lists in its fields stay shared with the original; Unity copies such
			// objects through serialization, giving the clone its own serialized arrays and lists.
			if ((object)src == null) { Object o = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null); o.name = original.name + "(Clone)"; return o; }
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance as IEqualityComparer<Object>);
			GameObject copy = Prefabs.Clone(src, map);
			copy.name = src.name + "(Clone)";
			if ((object)parent != null) {
				Transform t = copy.rt;
				roots.Remove(copy);
				t._parent = parent; parent.children.Add(t);
				if (worldStays) { t.position = src.rt.position; t.rotation = src.rt.rotation; }
			}
			else if (!pos.HasValue) { copy.rt.position = src.rt.position; copy.rt.rotation = src.rt.rotation; }
			if (pos.HasValue) copy.rt.position = pos.Value;
			if (rot.HasValue) copy.rt.rotation = rot.Value;
			Refresh(copy);
			return map[original];
		}
	}
}
