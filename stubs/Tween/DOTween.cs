// Stand-in for DOTween (DG.Tweening, a Unity asset, not available here): a tween is a component
// on the tweened object that advances by game time in Update.
using UnityEngine;

namespace DG.Tweening {
	public delegate void TweenCallback();

	/// <summary>
	/// Being a component on the tweened object, this tween pauses while that object is inactive;
	/// DOTween runs tweens from its own manager, where they keep playing.
	/// </summary>
	public abstract class Tween : MonoBehaviour {
		internal float duration, delay, elapsed;
		internal TweenCallback onComplete;
		bool begun;

		protected abstract void Begin();
		protected abstract void Apply(float t);

		protected void Update() {
			if (delay > 0) {
				delay -= Time.deltaTime;
				if (delay > 0) return;
				elapsed = -delay;
			} else {
				elapsed += Time.deltaTime;
			}
			if (!begun) { begun = true; Begin(); }
			if (elapsed < duration) { Apply(OutQuad(elapsed / duration)); return; }
			Apply(1);
			Destroy(this);
			if (onComplete != null) onComplete();
		}

		// DOTween's default ease.
		static float OutQuad(float t) { return t * (2 - t); }
	}

	public abstract class Tweener : Tween { }

	class ScaleTweener : Tweener {
		internal Vector3 to;
		Vector3 from;
		protected override void Begin() { from = transform.localScale; }
		protected override void Apply(float t) { transform.localScale = from + (to - from) * t; }
	}

	public static class ShortcutExtensions {
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
			ScaleTweener t = target.gameObject.AddComponent<ScaleTweener>();
			t.to = endValue;
			t.duration = duration;
			return t;
		}
	}

	public static class TweenSettingsExtensions {
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}
}
