// Stand-in for UnityEngine.Events (UnityEvent, UnityAction), UnityEngine.UI (Text, Image, Button, Toggle, ...) and the scene components Canvas, Camera, LineRenderer, Animator, ParticleSystem, AudioSource (the Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	// A listener set in the prefab: a method on an object, with at most one fixed argument.
	internal class PersistentCall {
		public Object target; public string method; public object arg; public bool hasArg;
		public void Invoke(object[] dynamicArgs) {
			if (target == null) return;
			Type t = target.GetType();
			MethodInfo m;
			object[] args;
			if (hasArg) { m = Engine.FindMethod(t, method, 1); args = m == null ? null : new[] { Engine.Convert(arg, m.GetParameters()[0].ParameterType) }; }
			else if (dynamicArgs.Length == 1 && (m = Engine.FindMethod(t, method, 1)) != null) args = dynamicArgs;
			else { m = Engine.FindMethod(t, method, 0); args = null; }
			if (m == null) throw new MissingMethodException(t.Name, method);
			try { m.Invoke(target, args); } catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
	}

	public abstract class UnityEventBase {
		internal List<PersistentCall> persistent = new List<PersistentCall>();
		public int GetPersistentEventCount() => persistent.Count;
		public string GetPersistentMethodName(int index) => persistent[index].method;
		public Object GetPersistentTarget(int index) => persistent[index].target;
		public abstract void RemoveAllListeners();
		internal UnityEventBase CloneFor(Dictionary<Object, Object> map) {
			UnityEventBase e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (PersistentCall p in persistent)
				e.persistent.Add(new PersistentCall { target = map.TryGetValue(p.target, out Object m) ? m : p.target, method = p.method, arg = p.arg, hasArg = p.hasArg });
			return e;
		}
		protected void InvokePersistent(params object[] args) { foreach (PersistentCall p in persistent.ToList()) p.Invoke(args); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveListener(UnityAction call) => calls.Remove(call);
		public override void RemoveAllListeners() => calls.Clear();
		public void Invoke() { InvokePersistent(); foreach (UnityAction a in calls.ToList()) a(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase {
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
		public override void RemoveAllListeners() => calls.Clear();
		public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> a in calls.ToList()) a(arg0); }
	}
}

namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour {
		public bool IsActive() => isActiveAndEnabled;
	}
}

namespace UnityEngine.UI {
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour {
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;
		public RectTransform rectTransform => (RectTransform)transform;
		public virtual void SetNativeSize() { }
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
	}
	public class MaskableGraphic : Graphic { public bool maskable = true; }

	public class Image : MaskableGraphic {
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public Sprite sprite;
		public Sprite overrideSprite { get => sprite; set => sprite = value; }
		public Type type;
		public FillMethod fillMethod;
		public float fillAmount = 1;
		public bool fillClockwise = true, preserveAspect;
		public override void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public class Text : MaskableGraphic {
		public string text = "";
		public int fontSize = 14;
		public Font font;
		public TextAnchor alignment;
		public override void SetNativeSize() { }
	}

	public class Selectable : UIBehaviour {
		public bool interactable = true;
		public Graphic targetGraphic;
		public bool IsInteractable() => interactable;
	}
	public class Button : Selectable {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
	public class Toggle : Selectable {
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		public Graphic graphic;
		bool m_IsOn = true;
		// A change made while a prefab is read is data, not an event.
		public bool isOn {
			get => m_IsOn;
			set {
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (Engine.templateMode == 0 && !gameObject.template) onValueChanged.Invoke(value);
			}
		}
	}
	public class ToggleGroup : UIBehaviour { public bool allowSwitchOff; }
	public class ScrollRect : UIBehaviour {
		public RectTransform content;
		public bool horizontal = true, vertical = true;
		public Vector2 normalizedPosition;
		public float verticalNormalizedPosition { get => normalizedPosition.y; set => normalizedPosition.y = value; }
		public float horizontalNormalizedPosition { get => normalizedPosition.x; set => normalizedPosition.x = value; }
	}
}

namespace UnityEngine {
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public class Canvas : Behaviour {
		public Camera worldCamera;
		public RenderMode renderMode = RenderMode.ScreenSpaceCamera;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public bool overrideSorting;
		public float planeDistance = 100;
	}
	public class CanvasGroup : Behaviour {
		public float alpha = 1;
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
	}

	public class Camera : Behaviour {
		public bool orthographic = true;
		public float orthographicSize = 5, fieldOfView = 60, depth;
		public Color backgroundColor = Color.black;
		public float aspect => (float)Screen.width / Screen.height;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public static Camera main => Engine.AllObjects(true).Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		public static Camera current => main;
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			float h = orthographicSize, w = h * aspect;
			return new Vector3(((p.x - c.x) / w * 0.5f + 0.5f) * Screen.width, ((p.y - c.y) / h * 0.5f + 0.5f) * Screen.height, p.z - c.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) {
			Vector3 c = transform.position;
			float h = orthographicSize, w = h * aspect;
			return new Vector3(c.x + (s.x / Screen.width - 0.5f) * 2 * w, c.y + (s.y / Screen.height - 0.5f) * 2 * h, c.z + s.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
	}

	public class Renderer : Component {
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Material material;
		public bool isVisible => enabled && gameObject.activeInHierarchy;
	}
	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
	}
	public class LineRenderer : Renderer {
		Vector3[] points = new Vector3[2];
		public bool useWorldSpace = true, loop;
		public float startWidth = 1, endWidth = 1, widthMultiplier = 1;
		public Color startColor = Color.white, endColor = Color.white;
		public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
		public void SetPosition(int index, Vector3 p) => points[index] = p;
		public Vector3 GetPosition(int index) => points[index];
		public void SetPositions(Vector3[] ps) { positionCount = ps.Length; ps.CopyTo(points, 0); }
		public int GetPositions(Vector3[] ps) { Array.Copy(points, ps, Math.Min(ps.Length, points.Length)); return points.Length; }
	}

	public class ParticleSystem : Component {
		public struct MainModule {
			internal ParticleSystem ps;
			public float duration { get => ps.duration; set => ps.duration = value; }
			public bool loop { get => ps.loop; set => ps.loop = value; }
		}
		public float duration = 1;
		public bool loop, playOnAwake = true;
		bool playing;
		double started;
		public MainModule main => new MainModule { ps = this };
		public bool isPlaying => playing && (loop || Engine.time - started < duration);
		public bool isStopped => !isPlaying;
		public void Play(bool withChildren = true) { playing = true; started = Engine.time; }
		public void Stop(bool withChildren = true) { playing = false; }
		public void Pause(bool withChildren = true) { playing = false; }
		public void Clear(bool withChildren = true) { }
	}

	public class Animator : Behaviour {
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		readonly HashSet<string> triggers = new HashSet<string>();
		public float speed = 1;
		public string state { get; private set; } = "";
		public void SetBool(string name, bool v) => parameters[name] = v;
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
		public void SetFloat(string name, float v) => parameters[name] = v;
		public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0;
		public void SetInteger(string name, int v) => parameters[name] = v;
		public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
		public void SetTrigger(string name) => triggers.Add(name);
		public void ResetTrigger(string name) => triggers.Remove(name);
		public bool IsTriggered(string name) => triggers.Contains(name);
		public void Play(string stateName, int layer = -1, float normalizedTime = 0) => state = stateName;
	}
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, mute, playOnAwake = true;
		public float volume = 1, pitch = 1;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
		public void UnPause() => isPlaying = true;
		public void PlayOneShot(AudioClip c, float volumeScale = 1) { }
	}
}
