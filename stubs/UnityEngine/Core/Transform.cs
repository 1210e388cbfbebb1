// Stand-in for Unity's UnityEngine.Transform (engine host): hierarchy and local/world position, rotation, scale with real math.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Position, rotation, scale and the parent/child hierarchy of a GameObject.</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		#region Hierarchy
		/// <summary>The parent, or null for a root; setting keeps the world placement.</summary>
		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

		/// <summary>Re-parents this transform.</summary>
		public void SetParent(Transform a_Parent) { SetParent(a_Parent, true); }

		/// <summary>Re-parents this transform, keeping the world placement or the local values.</summary>
		public void SetParent(Transform a_Parent, bool a_WorldPositionStays)
		{
			if ((object)a_Parent == m_Parent) return;
			for (Transform t = a_Parent; t != null; t = t.m_Parent)
			{
				if (t == this)
				{
					System.Console.Error.WriteLine("Cannot make " + name + " a child of its own child.");
					return;
				}
			}
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = m_GameObject.activeInHierarchy;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = a_Parent;
			if (a_Parent != null)
			{
				a_Parent.m_Children.Add(this);
				m_GameObject.m_Scene = root.m_GameObject.m_Scene;
			}
			if (a_WorldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = a_Parent != null ? a_Parent.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (wasActive != m_GameObject.activeInHierarchy) EngineLoop.RefreshHierarchy(m_GameObject);
		}

		private static float Div(float a_A, float a_B) { return a_B == 0f ? a_A : a_A / a_B; }

		/// <summary>Number of direct children.</summary>
		public int childCount { get { return m_Children.Count; } }

		/// <summary>The direct child at the index.</summary>
		public Transform GetChild(int a_Index) { return m_Children[a_Index]; }

		/// <summary>The topmost parent (or this).</summary>
		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }

		/// <summary>The child found by name or by a path "a/b" below this transform (inactive ones too).</summary>
		public Transform Find(string a_Path)
		{
			Transform t = this;
			foreach (string part in a_Path.Split('/'))
			{
				if (part.Length == 0) continue;
				if (part == "..") { t = t.m_Parent; }
				else { t = t.m_Children.Find(c => !c.m_Destroyed && c.m_GameObject.name == part); }
				if (t == null) return null;
			}
			return t;
		}

		/// <summary>Enumerates the direct children.</summary>
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
		#endregion

		#region Placement
		/// <summary>Position relative to the parent.</summary>
		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

		/// <summary>Rotation relative to the parent.</summary>
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

		/// <summary>Scale relative to the parent.</summary>
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		/// <summary>World position.</summary>
		public Vector3 position
		{
			get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
			set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
		}

		/// <summary>World rotation.</summary>
		public Quaternion rotation
		{
			get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
			set { m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
		}

		/// <summary>World rotation as Euler angles in degrees.</summary>
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		/// <summary>Local rotation as Euler angles in degrees.</summary>
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		/// <summary>Approximate world scale.</summary>
		public Vector3 lossyScale
		{
			get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; }
		}

		/// <summary>World blue axis.</summary>
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		/// <summary>World red axis.</summary>
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }

		/// <summary>World green axis.</summary>
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		/// <summary>Local to world matrix.</summary>
		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return m_Parent != null ? m_Parent.localToWorldMatrix * m : m;
			}
		}

		/// <summary>World to local matrix.</summary>
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		/// <summary>A local point to world space.</summary>
		public Vector3 TransformPoint(Vector3 a_Point)
		{
			Vector3 p = m_LocalRotation * Vector3.Scale(m_LocalScale, a_Point) + m_LocalPosition;
			return m_Parent != null ? m_Parent.TransformPoint(p) : p;
		}

		/// <summary>A world point to local space.</summary>
		public Vector3 InverseTransformPoint(Vector3 a_Point)
		{
			Vector3 p = m_Parent != null ? m_Parent.InverseTransformPoint(a_Point) : a_Point;
			p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
		}

		/// <summary>A local direction to world space (rotation only).</summary>
		public Vector3 TransformDirection(Vector3 a_Direction) { return rotation * a_Direction; }

		/// <summary>A world direction to local space (rotation only).</summary>
		public Vector3 InverseTransformDirection(Vector3 a_Direction) { return Quaternion.Inverse(rotation) * a_Direction; }

		/// <summary>A local vector to world space (rotation and scale).</summary>
		public Vector3 TransformVector(Vector3 a_Vector) { return TransformPoint(a_Vector) - TransformPoint(Vector3.zero); }

		/// <summary>Moves by the vector in local axes.</summary>
		public void Translate(Vector3 a_Translation) { Translate(a_Translation, Space.Self); }

		/// <summary>Moves by the vector in local or world axes.</summary>
		public void Translate(Vector3 a_Translation, Space a_RelativeTo)
		{
			position += a_RelativeTo == Space.World ? a_Translation : TransformDirection(a_Translation);
		}

		/// <summary>Moves by the amounts in local or world axes.</summary>
		public void Translate(float a_X, float a_Y, float a_Z, Space a_RelativeTo = Space.Self) { Translate(new Vector3(a_X, a_Y, a_Z), a_RelativeTo); }

		/// <summary>Rotates by Euler angles in local or world axes.</summary>
		public void Rotate(Vector3 a_EulerAngles, Space a_RelativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(a_EulerAngles);
			if (a_RelativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}

		/// <summary>Rotates by Euler angles in local or world axes.</summary>
		public void Rotate(float a_X, float a_Y, float a_Z, Space a_RelativeTo = Space.Self) { Rotate(new Vector3(a_X, a_Y, a_Z), a_RelativeTo); }

		/// <summary>Rotates about an axis in local or world axes.</summary>
		public void Rotate(Vector3 a_Axis, float a_Angle, Space a_RelativeTo = Space.Self)
		{
			Quaternion q = Quaternion.AngleAxis(a_Angle, a_Axis);
			if (a_RelativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}

		/// <summary>Rotates about an axis through a world point.</summary>
		public void RotateAround(Vector3 a_Point, Vector3 a_Axis, float a_Angle)
		{
			Quaternion q = Quaternion.AngleAxis(a_Angle, a_Axis);
			position = a_Point + q * (position - a_Point);
			rotation = q * rotation;
		}

		/// <summary>Turns the forward axis toward a world point.</summary>
		public void LookAt(Vector3 a_Target) { LookAt(a_Target, Vector3.up); }

		/// <summary>Turns the forward axis toward a world point, with the given up hint.</summary>
		public void LookAt(Vector3 a_Target, Vector3 a_WorldUp)
		{
			Vector3 d = a_Target - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, a_WorldUp);
		}

		/// <summary>Turns the forward axis toward another transform.</summary>
		public void LookAt(Transform a_Target) { LookAt(a_Target.position, Vector3.up); }

		/// <summary>Turns the forward axis toward another transform, with the given up hint.</summary>
		public void LookAt(Transform a_Target, Vector3 a_WorldUp) { LookAt(a_Target.position, a_WorldUp); }
		#endregion
	}
}
