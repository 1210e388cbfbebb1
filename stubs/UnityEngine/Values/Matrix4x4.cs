// Stand-in for Unity's UnityEngine.Matrix4x4 (engine host): real math, nothing drawn.
using System;

namespace UnityEngine
{
	/// <summary>A 4x4 matrix as Unity's Matrix4x4 (mRC = row R, column C; flat index = row + column * 4).</summary>
	[Serializable]
	public struct Matrix4x4
	{
		/// <summary>Elements.</summary>
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

		/// <summary>Builds a matrix from four columns.</summary>
		public Matrix4x4(Vector4 a_c0, Vector4 a_c1, Vector4 a_c2, Vector4 a_c3)
		{
			m00 = a_c0.x; m10 = a_c0.y; m20 = a_c0.z; m30 = a_c0.w;
			m01 = a_c1.x; m11 = a_c1.y; m21 = a_c1.z; m31 = a_c1.w;
			m02 = a_c2.x; m12 = a_c2.y; m22 = a_c2.z; m32 = a_c2.w;
			m03 = a_c3.x; m13 = a_c3.y; m23 = a_c3.z; m33 = a_c3.w;
		}

		/// <summary>Element by flat (column-major) index 0..15.</summary>
		public float this[int a_i]
		{
			get
			{
				switch (a_i)
				{
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (a_i)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		/// <summary>Element by row and column.</summary>
		public float this[int a_row, int a_col] { get { return this[a_row + a_col * 4]; } set { this[a_row + a_col * 4] = value; } }

		/// <summary>All zero.</summary>
		public static Matrix4x4 zero { get { return new Matrix4x4(); } }
		/// <summary>Identity.</summary>
		public static Matrix4x4 identity { get { Matrix4x4 m = new Matrix4x4(); m.m00 = m.m11 = m.m22 = m.m33 = 1f; return m; } }

		/// <summary>A row.</summary>
		public Vector4 GetRow(int a_i) { return new Vector4(this[a_i, 0], this[a_i, 1], this[a_i, 2], this[a_i, 3]); }
		/// <summary>Sets a row.</summary>
		public void SetRow(int a_i, Vector4 a_v) { this[a_i, 0] = a_v.x; this[a_i, 1] = a_v.y; this[a_i, 2] = a_v.z; this[a_i, 3] = a_v.w; }

		/// <summary>Inverse matrix (zero when singular).</summary>
		public Matrix4x4 inverse
		{
			get
			{
				float[] a = new float[16], inv = new float[16];
				for (int i = 0; i < 16; i++) { a[i] = this[i]; }
				inv[0] = a[5] * a[10] * a[15] - a[5] * a[11] * a[14] - a[9] * a[6] * a[15] + a[9] * a[7] * a[14] + a[13] * a[6] * a[11] - a[13] * a[7] * a[10];
				inv[4] = -a[4] * a[10] * a[15] + a[4] * a[11] * a[14] + a[8] * a[6] * a[15] - a[8] * a[7] * a[14] - a[12] * a[6] * a[11] + a[12] * a[7] * a[10];
				inv[8] = a[4] * a[9] * a[15] - a[4] * a[11] * a[13] - a[8] * a[5] * a[15] + a[8] * a[7] * a[13] + a[12] * a[5] * a[11] - a[12] * a[7] * a[9];
				inv[12] = -a[4] * a[9] * a[14] + a[4] * a[10] * a[13] + a[8] * a[5] * a[14] - a[8] * a[6] * a[13] - a[12] * a[5] * a[10] + a[12] * a[6] * a[9];
				inv[1] = -a[1] * a[10] * a[15] + a[1] * a[11] * a[14] + a[9] * a[2] * a[15] - a[9] * a[3] * a[14] - a[13] * a[2] * a[11] + a[13] * a[3] * a[10];
				inv[5] = a[0] * a[10] * a[15] - a[0] * a[11] * a[14] - a[8] * a[2] * a[15] + a[8] * a[3] * a[14] + a[12] * a[2] * a[11] - a[12] * a[3] * a[10];
				inv[9] = -a[0] * a[9] * a[15] + a[0] * a[11] * a[13] + a[8] * a[1] * a[15] - a[8] * a[3] * a[13] - a[12] * a[1] * a[11] + a[12] * a[3] * a[9];
				inv[13] = a[0] * a[9] * a[14] - a[0] * a[10] * a[13] - a[8] * a[1] * a[14] + a[8] * a[2] * a[13] + a[12] * a[1] * a[10] - a[12] * a[2] * a[9];
				inv[2] = a[1] * a[6] * a[15] - a[1] * a[7] * a[14] - a[5] * a[2] * a[15] + a[5] * a[3] * a[14] + a[13] * a[2] * a[7] - a[13] * a[3] * a[6];
				inv[6] = -a[0] * a[6] * a[15] + a[0] * a[7] * a[14] + a[4] * a[2] * a[15] - a[4] * a[3] * a[14] - a[12] * a[2] * a[7] + a[12] * a[3] * a[6];
				inv[10] = a[0] * a[5] * a[15] - a[0] * a[7] * a[13] - a[4] * a[1] * a[15] + a[4] * a[3] * a[13] + a[12] * a[1] * a[7] - a[12] * a[3] * a[5];
				inv[14] = -a[0] * a[5] * a[14] + a[0] * a[6] * a[13] + a[4] * a[1] * a[14] - a[4] * a[2] * a[13] - a[12] * a[1] * a[6] + a[12] * a[2] * a[5];
				inv[3] = -a[1] * a[6] * a[11] + a[1] * a[7] * a[10] + a[5] * a[2] * a[11] - a[5] * a[3] * a[10] - a[9] * a[2] * a[7] + a[9] * a[3] * a[6];
				inv[7] = a[0] * a[6] * a[11] - a[0] * a[7] * a[10] - a[4] * a[2] * a[11] + a[4] * a[3] * a[10] + a[8] * a[2] * a[7] - a[8] * a[3] * a[6];
				inv[11] = -a[0] * a[5] * a[11] + a[0] * a[7] * a[9] + a[4] * a[1] * a[11] - a[4] * a[3] * a[9] - a[8] * a[1] * a[7] + a[8] * a[3] * a[5];
				inv[15] = a[0] * a[5] * a[10] - a[0] * a[6] * a[9] - a[4] * a[1] * a[10] + a[4] * a[2] * a[9] + a[8] * a[1] * a[6] - a[8] * a[2] * a[5];
				float l_det = a[0] * inv[0] + a[1] * inv[4] + a[2] * inv[8] + a[3] * inv[12];
				Matrix4x4 r = new Matrix4x4();
				if (l_det == 0f) { return r; }
				for (int i = 0; i < 16; i++) { r[i] = inv[i] / l_det; }
				return r;
			}
		}

		/// <summary>Translation, rotation, scale matrix.</summary>
		public static Matrix4x4 TRS(Vector3 a_pos, Quaternion a_rot, Vector3 a_scale)
		{
			Vector3 l_x = a_rot * new Vector3(a_scale.x, 0f, 0f), l_y = a_rot * new Vector3(0f, a_scale.y, 0f), l_z = a_rot * new Vector3(0f, 0f, a_scale.z);
			return new Matrix4x4(new Vector4(l_x.x, l_x.y, l_x.z, 0f), new Vector4(l_y.x, l_y.y, l_y.z, 0f), new Vector4(l_z.x, l_z.y, l_z.z, 0f), new Vector4(a_pos.x, a_pos.y, a_pos.z, 1f));
		}
		/// <summary>Translation matrix.</summary>
		public static Matrix4x4 Translate(Vector3 a_v) { return TRS(a_v, Quaternion.identity, Vector3.one); }
		/// <summary>Scale matrix.</summary>
		public static Matrix4x4 Scale(Vector3 a_v) { return TRS(Vector3.zero, Quaternion.identity, a_v); }
		/// <summary>Rotation matrix.</summary>
		public static Matrix4x4 Rotate(Quaternion a_q) { return TRS(Vector3.zero, a_q, Vector3.one); }

		/// <summary>Transforms a point with the projective divide.</summary>
		public Vector3 MultiplyPoint(Vector3 a_p)
		{
			Vector4 r = this * new Vector4(a_p.x, a_p.y, a_p.z, 1f);
			// When w is zero this stub leaves x, y and z unscaled, unlike Unity's MultiplyPoint,
			// which divides by w without a check, so a zero w there gives infinite or NaN
			// components.
			float l_w = r.w == 0f ? 1f : 1f / r.w;
			return new Vector3(r.x * l_w, r.y * l_w, r.z * l_w);
		}
		/// <summary>Transforms a point (affine).</summary>
		public Vector3 MultiplyPoint3x4(Vector3 a_p) { Vector4 r = this * new Vector4(a_p.x, a_p.y, a_p.z, 1f); return new Vector3(r.x, r.y, r.z); }
		/// <summary>Transforms a direction.</summary>
		public Vector3 MultiplyVector(Vector3 a_v) { Vector4 r = this * new Vector4(a_v.x, a_v.y, a_v.z, 0f); return new Vector3(r.x, r.y, r.z); }

		/// <summary>Matrix product.</summary>
		public static Matrix4x4 operator *(Matrix4x4 a_a, Matrix4x4 a_b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					r[i, j] = a_a[i, 0] * a_b[0, j] + a_a[i, 1] * a_b[1, j] + a_a[i, 2] * a_b[2, j] + a_a[i, 3] * a_b[3, j];
				}
			}
			return r;
		}
		/// <summary>Matrix times column vector.</summary>
		public static Vector4 operator *(Matrix4x4 a_m, Vector4 a_v)
		{
			return new Vector4(
				a_m.m00 * a_v.x + a_m.m01 * a_v.y + a_m.m02 * a_v.z + a_m.m03 * a_v.w,
				a_m.m10 * a_v.x + a_m.m11 * a_v.y + a_m.m12 * a_v.z + a_m.m13 * a_v.w,
				a_m.m20 * a_v.x + a_m.m21 * a_v.y + a_m.m22 * a_v.z + a_m.m23 * a_v.w,
				a_m.m30 * a_v.x + a_m.m31 * a_v.y + a_m.m32 * a_v.z + a_m.m33 * a_v.w);
		}
	}
}
