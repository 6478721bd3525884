// A plain stand-in of Unity (headless): Transform and RectTransform (hierarchy, local/world position, rotation,
// scale; a RectTransform's rect follows sizeDelta, anchors and pivot; no layout runs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		[SerializeField] internal Vector3 _localPosition;
		[SerializeField] internal Quaternion _localRotation = Quaternion.identity;
		[SerializeField] internal Vector3 _localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value); }
		}
		public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }
		/// <summary>
		/// A root transform gives 0 in this stub; Unity gives its index among the root objects of
		/// its scene.
		/// </summary>
		public int GetSiblingIndex() { return _parent == null ? 0 : _parent._children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			// Root transforms keep their order here, because the stub has no sibling list for
			// roots; in Unity the same call reorders the scene's root objects.
			if (_parent == null) return;
			var list = _parent._children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public bool IsChildOf(Transform parent)
		{
			for (var t = this; t != null; t = t._parent) if (t == parent) return true;
			return false;
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == _parent) return;
			for (var t = parent; t != null; t = t._parent) if (t == this) return;
			var pos = position; var rot = rotation; var scale = lossyScale;
			bool was = _gameObject.activeInHierarchy && !_gameObject._asset;
			if (_parent != null) _parent._children.Remove(this);
			else Engine.RemoveRoot(_gameObject);
			_parent = parent;
			if (parent != null)
			{
				parent._children.Add(this);
				if (parent._gameObject._asset != _gameObject._asset) Engine.SetAsset(_gameObject, parent._gameObject._asset);
			}
			else Engine.AddRoot(_gameObject);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				var ps = parent == null ? Vector3.one : parent.lossyScale;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.OnActiveChanged(_gameObject, was);
			Engine.OnParentChanged(this);
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		/// A child by name, or by '/' path.
		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform found = null;
				foreach (var c in t._children) if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		[Obsolete("FindChild has been deprecated. Use Find instead")]
		public Transform FindChild(string name) { return Find(name); }
		public void DetachChildren() { foreach (var c in _children.ToArray()) c.SetParent(null); }

		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
				return _parent == null ? m : _parent.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			// Scales are multiplied axis by axis, and rotations in the parent chain are ignored;
			// Unity derives lossyScale from the world matrix, so the two differ under a rotated
			// parent with non-uniform scale.
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint(p); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) _localRotation = _localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) _localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		public enum Edge { Left, Right, Top, Bottom }

		[SerializeField] Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 _sizeDelta = new Vector2(100f, 100f);
		[SerializeField] Vector2 _pivot = new Vector2(0.5f, 0.5f);

		Rect parentRect
		{
			get { var p = _parent as RectTransform; return p == null ? new Rect(0, 0, 0, 0) : p.rect; }
		}
		Vector2 anchorReference
		{
			get
			{
				var pr = parentRect;
				var a = new Vector2(_anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x, _anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y);
				return pr.min + Vector2.Scale(a, pr.size);
			}
		}
		void Changed() { Engine.OnRectTransformDimensionsChange(this); }

		public Vector2 anchorMin { get { return _anchorMin; } set { if (_anchorMin == value) return; var p = anchoredPosition; _anchorMin = value; anchoredPosition = p; Changed(); } }
		public Vector2 anchorMax { get { return _anchorMax; } set { if (_anchorMax == value) return; var p = anchoredPosition; _anchorMax = value; anchoredPosition = p; Changed(); } }
		public Vector2 pivot { get { return _pivot; } set { if (_pivot == value) return; _pivot = value; Changed(); } }
		public Vector2 sizeDelta { get { return _sizeDelta; } set { if (_sizeDelta == value) return; _sizeDelta = value; Changed(); } }
		public Vector2 anchoredPosition
		{
			// The stub stores localPosition and derives anchoredPosition from it. A parent resize,
			// or a pivot change with stretched anchors, therefore changes anchoredPosition while
			// the object stays put; in Unity anchoredPosition is kept and the object moves with
			// its anchors.
			get { return (Vector2)_localPosition - anchorReference; }
			set { var r = anchorReference + value; _localPosition = new Vector3(r.x, r.y, _localPosition.z); }
		}
		public Vector3 anchoredPosition3D
		{
			get { var a = anchoredPosition; return new Vector3(a.x, a.y, _localPosition.z); }
			set { anchoredPosition = value; _localPosition.z = value.z; }
		}
		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); }
			set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - _pivot); }
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
			set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, _pivot); }
		}
		public Rect rect
		{
			get
			{
				var size = _sizeDelta + Vector2.Scale(_anchorMax - _anchorMin, parentRect.size);
				return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
			}
		}
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			var d = _sizeDelta;
			float parent = axis == Axis.Horizontal ? parentRect.width : parentRect.height;
			int i = (int)axis;
			d[i] = size - parent * (_anchorMax[i] - _anchorMin[i]);
			sizeDelta = d;
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			var r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
		}
		public void GetLocalCorners(Vector3[] corners)
		{
			var r = rect;
			corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
			corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
		}
	}
}
