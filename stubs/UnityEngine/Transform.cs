// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy, local/world placement).

namespace UnityEngine
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		Vector3 mPos, mScale = Vector3.one;
		Quaternion mRot = Quaternion.identity;

		public Vector3 localPosition { get { return mPos; } set { mPos = value; } }
		public Quaternion localRotation { get { return mRot; } set { mRot = value; } }
		public Vector3 localScale { get { return mScale; } set { mScale = value; } }
		public Vector3 localEulerAngles { get { return mRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return mParent == null ? mPos : mParent.TransformPoint(mPos); }
			set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return mParent == null ? mRot : mParent.rotation * mRot; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return mParent == null ? mScale : Vector3.Scale(mParent.lossyScale, mScale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			for (Transform t = this; t != null; t = t.mParent) p = t.mRot * Vector3.Scale(p, t.mScale) + t.mPos;
			return p;
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (mParent != null) p = mParent.InverseTransformPoint(p);
			p = Quaternion.Inverse(mRot) * (p - mPos);
			return new Vector3(Div(p.x, mScale.x), Div(p.y, mScale.y), Div(p.z, mScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(mPos, mRot, mScale);
				return mParent == null ? m : mParent.localToWorldMatrix * m;
			}
		}

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
		public int childCount { get { return mChildren.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, whereas Unity
		/// throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return mChildren[index]; }
		public void Rotate(Vector3 eulerAngles) { localRotation = mRot * Quaternion.Euler(eulerAngles); }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == mParent) return;
			for (Transform t = p; t != null; t = t.mParent) if (t == this) return;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			List<Behaviour> before = EnginePlayer.ActiveBehaviours(mGameObject);
			if (mParent != null) mParent.mChildren.Remove(this);
			mParent = p;
			if (p != null) p.mChildren.Add(this);
			if (worldPositionStays) {
				position = wp; rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			EnginePlayer.ActivationChanged(mGameObject, before);
			EnginePlayer.CallOnTree(mGameObject, "OnTransformParentChanged");
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.mChildren) if (!c.mDestroyed && c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		// The path's parts from i on, through any of the active children that share a part's name.
		internal Transform FindActive(string[] parts, int i)
		{
			if (i == parts.Length) return this;
			foreach (Transform c in mChildren) {
				Transform t = !c.mDestroyed && c.name == parts[i] && c.mGameObject.mActiveSelf ? c.FindActive(parts, i + 1) : null;
				if (t != null) return t;
			}
			return null;
		}

		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
	}
}
