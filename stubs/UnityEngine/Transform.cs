// Stand-in for UnityEngine's Transform and RectTransform: the parent/child tree and composed positions (the Unity engine is not available here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lp = Vector3.zero, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Quaternion rotation {
			get => (object)_parent == null ? lr : _parent.rotation * lr;
			set => lr = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => (object)_parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls);
		public Vector3 position {
			get => (object)_parent == null ? lp : _parent.TransformPoint(lp);
			set => lp = (object)_parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public Transform parent { get => _parent; set => SetParent(value, true); }
		public Transform root => (object)_parent == null ? this : _parent.root;
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
		public void SetSiblingIndex(int i) {
			if ((object)_parent != null) { _parent.children.Remove(this); _parent.children.Insert(System.Math.Min(i, _parent.children.Count), this); }
			else if (Engine.roots.Remove(gameObject)) Engine.roots.Insert(System.Math.Min(i, Engine.roots.Count), gameObject);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children) if (c.gameObject.name == part && !c.destroyed) { next = c; break; }
				if ((object)next == null) return null;
				t = next;
			}
			return t;
		}

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, _parent)) return;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			if ((object)_parent != null) _parent.children.Remove(this); else Engine.roots.Remove(gameObject);
			_parent = p;
			if ((object)p != null) p.children.Add(this); else if (!gameObject.template) Engine.roots.Add(gameObject);
			if (worldPositionStays) {
				position = wp; rotation = wr;
				Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
			}
			Engine.Refresh(gameObject);
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// The size comes from sizeDelta alone. Unity also adds the span between the anchors, so
		/// the two agree only where the anchors meet.
		/// </summary>
		public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
	}
}
