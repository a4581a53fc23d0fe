// Stand-in for Unity's UnityEngine.Matrix4x4 (engine not shipped): 4x4 transform matrix (column vectors, m[row][column]).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.Fields)]
    public struct Matrix4x4 : IEquatable<Matrix4x4>, IFormattable
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public static Matrix4x4 zero => default;

        /// <summary>Element by column-major index (row + column * 4).</summary>
        public float this[int index]
        {
            get => index switch
            {
                0 => m00, 1 => m10, 2 => m20, 3 => m30,
                4 => m01, 5 => m11, 6 => m21, 7 => m31,
                8 => m02, 9 => m12, 10 => m22, 11 => m32,
                12 => m03, 13 => m13, 14 => m23, 15 => m33,
                _ => throw new IndexOutOfRangeException("Invalid matrix index!")
            };
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break;
                    case 1: m10 = value; break;
                    case 2: m20 = value; break;
                    case 3: m30 = value; break;
                    case 4: m01 = value; break;
                    case 5: m11 = value; break;
                    case 6: m21 = value; break;
                    case 7: m31 = value; break;
                    case 8: m02 = value; break;
                    case 9: m12 = value; break;
                    case 10: m22 = value; break;
                    case 11: m32 = value; break;
                    case 12: m03 = value; break;
                    case 13: m13 = value; break;
                    case 14: m23 = value; break;
                    case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        public float this[int row, int column]
        {
            get => this[row + column * 4];
            set => this[row + column * 4] = value;
        }

        public Vector4 GetColumn(int index) => new(this[0, index], this[1, index], this[2, index], this[3, index]);

        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            Matrix4x4 res = default;
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    res[r, c] = lhs[r, 0] * rhs[0, c] + lhs[r, 1] * rhs[1, c] + lhs[r, 2] * rhs[2, c] + lhs[r, 3] * rhs[3, c];
            return res;
        }

        public static Vector4 operator *(Matrix4x4 lhs, Vector4 v) => new(
            lhs.m00 * v.x + lhs.m01 * v.y + lhs.m02 * v.z + lhs.m03 * v.w,
            lhs.m10 * v.x + lhs.m11 * v.y + lhs.m12 * v.z + lhs.m13 * v.w,
            lhs.m20 * v.x + lhs.m21 * v.y + lhs.m22 * v.z + lhs.m23 * v.w,
            lhs.m30 * v.x + lhs.m31 * v.y + lhs.m32 * v.z + lhs.m33 * v.w);

        /// <summary>Transforms a position, with the projective divide.</summary>
        public Vector3 MultiplyPoint(Vector3 p)
        {
            float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
            float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
            float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
            float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            w = 1f / w;
            return new Vector3(x * w, y * w, z * w);
        }

        /// <summary>Transforms a position by an affine matrix (no projective divide).</summary>
        public Vector3 MultiplyPoint3x4(Vector3 p) => new(
            m00 * p.x + m01 * p.y + m02 * p.z + m03,
            m10 * p.x + m11 * p.y + m12 * p.z + m13,
            m20 * p.x + m21 * p.y + m22 * p.z + m23);

        /// <summary>Transforms a direction (no translation).</summary>
        public Vector3 MultiplyVector(Vector3 v) => new(
            m00 * v.x + m01 * v.y + m02 * v.z,
            m10 * v.x + m11 * v.y + m12 * v.z,
            m20 * v.x + m21 * v.y + m22 * v.z);

        public static Matrix4x4 Scale(Vector3 vector)
        {
            Matrix4x4 m = default;
            m.m00 = vector.x; m.m11 = vector.y; m.m22 = vector.z; m.m33 = 1f;
            return m;
        }

        public static Matrix4x4 Rotate(Quaternion q)
        {
            float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
            float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
            float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
            float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            Matrix4x4 m = default;
            m.m00 = 1f - (yy + zz); m.m01 = xy - wz; m.m02 = xz + wy;
            m.m10 = xy + wz; m.m11 = 1f - (xx + zz); m.m12 = yz - wx;
            m.m20 = xz - wy; m.m21 = yz + wx; m.m22 = 1f - (xx + yy);
            m.m33 = 1f;
            return m;
        }

        /// <summary>Translation * Rotation * Scale.</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Matrix4x4 m = Rotate(q);
            m.m00 *= s.x; m.m10 *= s.x; m.m20 *= s.x;
            m.m01 *= s.y; m.m11 *= s.y; m.m21 *= s.y;
            m.m02 *= s.z; m.m12 *= s.z; m.m22 *= s.z;
            m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
            return m;
        }

        /// <summary>OpenGL-style perspective projection (view space looks down -Z, clip z in -1..1); fov is vertical, in degrees.</summary>
        public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
        {
            float cot = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
            float depth = zNear - zFar;
            Matrix4x4 m = default;
            m.m00 = cot / aspect;
            m.m11 = cot;
            m.m22 = (zFar + zNear) / depth;
            m.m23 = 2f * zFar * zNear / depth;
            m.m32 = -1f;
            return m;
        }

        /// <summary>The inverse matrix; zero when the matrix is singular.</summary>
        public Matrix4x4 inverse
        {
            get
            {
                Cofactors(out double s0, out double s1, out double s2, out double s3, out double s4, out double s5,
                          out double c0, out double c1, out double c2, out double c3, out double c4, out double c5);
                double det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
                if (det == 0.0 || double.IsNaN(det)) return zero;
                double k = 1.0 / det;
                double a00 = m00, a01 = m01, a02 = m02, a03 = m03;
                double a10 = m10, a11 = m11, a12 = m12, a13 = m13;
                double a20 = m20, a21 = m21, a22 = m22, a23 = m23;
                double a30 = m30, a31 = m31, a32 = m32, a33 = m33;
                Matrix4x4 b = default;
                b.m00 = (float)((a11 * c5 - a12 * c4 + a13 * c3) * k);
                b.m01 = (float)((-a01 * c5 + a02 * c4 - a03 * c3) * k);
                b.m02 = (float)((a31 * s5 - a32 * s4 + a33 * s3) * k);
                b.m03 = (float)((-a21 * s5 + a22 * s4 - a23 * s3) * k);
                b.m10 = (float)((-a10 * c5 + a12 * c2 - a13 * c1) * k);
                b.m11 = (float)((a00 * c5 - a02 * c2 + a03 * c1) * k);
                b.m12 = (float)((-a30 * s5 + a32 * s2 - a33 * s1) * k);
                b.m13 = (float)((a20 * s5 - a22 * s2 + a23 * s1) * k);
                b.m20 = (float)((a10 * c4 - a11 * c2 + a13 * c0) * k);
                b.m21 = (float)((-a00 * c4 + a01 * c2 - a03 * c0) * k);
                b.m22 = (float)((a30 * s4 - a31 * s2 + a33 * s0) * k);
                b.m23 = (float)((-a20 * s4 + a21 * s2 - a23 * s0) * k);
                b.m30 = (float)((-a10 * c3 + a11 * c1 - a12 * c0) * k);
                b.m31 = (float)((a00 * c3 - a01 * c1 + a02 * c0) * k);
                b.m32 = (float)((-a30 * s3 + a31 * s1 - a32 * s0) * k);
                b.m33 = (float)((a20 * s3 - a21 * s1 + a22 * s0) * k);
                return b;
            }
        }

        // 2x2 minors of the top two rows (s) and bottom two rows (c), used by inverse.
        private void Cofactors(out double s0, out double s1, out double s2, out double s3, out double s4, out double s5,
                               out double c0, out double c1, out double c2, out double c3, out double c4, out double c5)
        {
            s0 = (double)m00 * m11 - (double)m10 * m01;
            s1 = (double)m00 * m12 - (double)m10 * m02;
            s2 = (double)m00 * m13 - (double)m10 * m03;
            s3 = (double)m01 * m12 - (double)m11 * m02;
            s4 = (double)m01 * m13 - (double)m11 * m03;
            s5 = (double)m02 * m13 - (double)m12 * m03;
            c5 = (double)m22 * m33 - (double)m32 * m23;
            c4 = (double)m21 * m33 - (double)m31 * m23;
            c3 = (double)m21 * m32 - (double)m31 * m22;
            c2 = (double)m20 * m33 - (double)m30 * m23;
            c1 = (double)m20 * m32 - (double)m30 * m22;
            c0 = (double)m20 * m31 - (double)m30 * m21;
        }

        public override bool Equals(object other) => other is Matrix4x4 m && Equals(m);

        public bool Equals(Matrix4x4 other)
        {
            for (int i = 0; i < 16; i++)
                if (!this[i].Equals(other[i])) return false;
            return true;
        }

        public override int GetHashCode() => HashCode.Combine(GetColumn(0), GetColumn(1), GetColumn(2), GetColumn(3));

        public override string ToString() => ToString(null, null);
        public string ToString(string format) => ToString(format, null);

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format)) format = "F5";
            formatProvider ??= CultureInfo.InvariantCulture.NumberFormat;
            var sb = new System.Text.StringBuilder();
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    sb.Append(this[r, c].ToString(format, formatProvider));
                    sb.Append(c < 3 ? '\t' : '\n');
                }
            }
            return sb.ToString();
        }
    }
}
