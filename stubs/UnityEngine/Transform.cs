// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local and world space).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		[NonSerialized] internal Transform par;
		[NonSerialized] internal List<Transform> kids = new List<Transform>();

		public Vector3 position
		{
			get { return par == null ? localPosition : par.TransformPoint(localPosition); }
			set { localPosition = par == null ? value : par.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return par == null ? localRotation : par.rotation * localRotation; }
			set { localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}
		public Vector3 lossyScale { get { return par == null ? localScale : Vector3.Scale(par.lossyScale, localScale); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return par == null ? v : par.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(localRotation) * ((par == null ? p : par.InverseTransformPoint(p)) - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Transform parent { get { return par; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		// Keeps world position, rotation and scale when asked (every caller does), then wakes or sleeps the subtree.
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			Detach();
			par = p;
			if (p != null) p.kids.Add(this); else EngineHost.roots.Add(go);
			if (worldPositionStays)
			{
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				position = pos;
				rotation = rot;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			go.Refresh();
		}

		internal void Detach()
		{
			List<Transform> l = par != null ? par.kids : null;
			if (l != null) l.RemoveAt(l.FindIndex(t => (object)t == this));
			else { int i = EngineHost.roots.FindIndex(g => (object)g == go); if (i >= 0) EngineHost.roots.RemoveAt(i); }
			par = null;
		}

		// Becomes the object's transform in place of the old one (AddComponent<RectTransform>).
		internal void Take(Transform old)
		{
			localPosition = old.localPosition; localRotation = old.localRotation; localScale = old.localScale;
			par = old.par; kids = old.kids;
			foreach (Transform k in kids) k.par = this;
			if (par != null) par.kids[par.kids.FindIndex(t => (object)t == old)] = this;
		}

		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int index) { return kids[index]; }
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.kids.Find(k => k.go.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// offsetMin and offsetMax are plain fields not linked to sizeDelta, whereas in Unity
		/// setting them changes sizeDelta and position.
		/// </summary>
		public Vector2 sizeDelta, offsetMin, offsetMax;
		/// <summary>
		/// This equals localPosition here, whereas in Unity it is measured from the anchors, which
		/// this stub ignores.
		/// </summary>
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
		/// <summary>
		/// This assumes a centred pivot and a size equal to sizeDelta, whereas Unity derives rect
		/// from anchors, pivot and sizeDelta.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}
}
