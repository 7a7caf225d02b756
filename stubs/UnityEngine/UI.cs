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
		public void Invoke() { InvokePersistent(); foreach (UnityAction a in calls.ToList()) a(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase {
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> a in calls.ToList()) a(arg0); }
	}
}

namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour {
	}
}

namespace UnityEngine.UI {
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour {
		public Color color = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform => (RectTransform)transform;
		public virtual void SetNativeSize() { }
	}
	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic {
		public Sprite sprite;
		public float fillAmount = 1;
		public override void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
	}

	public class Text : MaskableGraphic {
		public string text = "";
		public override void SetNativeSize() { }
	}

	public class Selectable : UIBehaviour {
		public bool interactable = true;
	}
	public class Button : Selectable {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
	public class Toggle : Selectable {
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool m_IsOn = true;
		// A change made while a prefab is read is data, not an event.
		public bool isOn {
			get => m_IsOn;
			set {
				if (m_IsOn == value) return;
				m_IsOn = value;
				// Unity's Toggle raises onValueChanged on every change. Here it is skipped while
				// templateMode is nonzero or on a template object.
				if (Engine.templateMode == 0 && !gameObject.template) onValueChanged.Invoke(value);
			}
		}
	}
}

namespace UnityEngine {
	public class Canvas : Behaviour {
		public Camera worldCamera;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}
	public class CanvasGroup : Behaviour {
		public bool interactable = true, blocksRaycasts = true;
	}

	public class Camera : Behaviour {
		public bool orthographic = true;
		public float orthographicSize = 5;
		public float aspect => (float)Screen.width / Screen.height;
		public static Camera main => Engine.AllObjects(true).Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		/// <summary>
		/// Assumes an orthographic camera with no rotation, looking along z. Unity applies the
		/// camera's full projection and rotation; ScreenToWorldPoint below does the same here.
		/// </summary>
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
	}

	public class Renderer : Component {
	}
	public class LineRenderer : Renderer {
		Vector3[] points = new Vector3[2];
		public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
		public void SetPosition(int index, Vector3 p) => points[index] = p;
		public Vector3 GetPosition(int index) => points[index];
	}

	public class ParticleSystem : Component {
		public struct MainModule {
			internal ParticleSystem ps;
			public float duration { get => ps.duration; set => ps.duration = value; }
		}
		public float duration = 1;
		public MainModule main => new MainModule { ps = this };
		/// <summary>
		/// Emits nothing, where Unity's Play starts the particle system.
		/// </summary>
		public void Play(bool withChildren = true) { }
	}

	public class Animator : Behaviour {
		/// <summary>
		/// Both ignore their arguments. Unity's Animator sets the parameter that drives its state
		/// machine.
		/// </summary>
		public void SetBool(string name, bool v) { }
		public void SetTrigger(string name) { }
	}
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, mute;
		/// <summary>
		/// None of these make sound. In Unity they start, stop or overlay playback of a clip.
		/// </summary>
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip c, float volumeScale = 1) { }
	}
}
