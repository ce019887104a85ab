// Stand-in for UnityEngine's Quaternion and Matrix4x4 (Unity is not on this machine): Unity's conventions (Euler Z, X, Y; column vectors).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            float h = angle * Mathf.Deg2Rad * 0.5f, s = MathF.Sin(h);
            return new Quaternion(n.x * s, n.y * s, n.z * s, MathF.Cos(h));
        }

        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

        public Vector3 eulerAngles {
            get {
                double X = x, Y = y, Z = z, W = w, n = X * X + Y * Y + Z * Z + W * W, s = n > 0 ? 2 / n : 0;
                double r12 = s * (Y * Z - W * X), ex, ey, ez = 0;
                if (Math.Abs(r12) < 0.999999) {
                    ex = Math.Asin(-r12);
                    ey = Math.Atan2(s * (X * Z + W * Y), 1 - s * (X * X + Y * Y));
                    ez = Math.Atan2(s * (X * Y + W * Z), 1 - s * (X * X + Z * Z));
                } else {
                    ex = r12 < 0 ? Math.PI / 2 : -Math.PI / 2;
                    ey = Math.Atan2(-s * (X * Z - W * Y), 1 - s * (Y * Y + Z * Z));
                }
                return new Vector3(Deg360(ex), Deg360(ey), Deg360(ez));
            }
        }

        static float Deg360(double rad)
        {
            double d = rad * 180 / Math.PI % 360;
            float f = (float)(d < 0 ? d + 360 : d);
            return f >= 360 ? 0 : f;
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            Vector3 f = forward.normalized;
            if (f == Vector3.zero) return identity;
            Vector3 r = Vector3.Cross(up, f).normalized;
            if (r == Vector3.zero) return FromToRotation(Vector3.forward, f);
            Vector3 u = Vector3.Cross(f, r);
            float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
            float tr = m00 + m11 + m22, s;
            if (tr > 0) {
                s = MathF.Sqrt(tr + 1) * 2;
                return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }
            if (m00 > m11 && m00 > m22) {
                s = MathF.Sqrt(1 + m00 - m11 - m22) * 2;
                return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            if (m11 > m22) {
                s = MathF.Sqrt(1 + m11 - m00 - m22) * 2;
                return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            s = MathF.Sqrt(1 + m22 - m00 - m11) * 2;
            return new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
        }

        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 a = from.normalized, b = to.normalized;
            float d = Vector3.Dot(a, b);
            if (d < -0.999999f) {
                Vector3 axis = Vector3.Cross(Vector3.right, a);
                return AngleAxis(180, axis.sqrMagnitude < 1e-6f ? Vector3.Cross(Vector3.up, a) : axis);
            }
            Vector3 c = Vector3.Cross(a, b);
            return Norm(new Quaternion(c.x, c.y, c.z, 1 + d));
        }

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        public static Quaternion Inverse(Quaternion q) { float n = Dot(q, q); return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n); }

        static Quaternion Norm(Quaternion q) { float m = MathF.Sqrt(Dot(q, q)); return m < 1e-5f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m); }
        static Quaternion Mix(Quaternion a, float wa, Quaternion b, float wb) =>
            new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float d = Dot(a, b), sign = 1;
            if (d < 0) { d = -d; sign = -1; }
            if (d > 0.9995f) return Norm(Mix(a, 1 - t, b, sign * t));
            float th = MathF.Acos(d), s = MathF.Sin(th);
            return Norm(Mix(a, MathF.Sin((1 - t) * th) / s, b, sign * MathF.Sin(t * th) / s));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float x2 = q.x * 2, y2 = q.y * 2, z2 = q.z * 2, xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
            float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2, wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            return new Vector3(
                (1 - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                (xy + wz) * v.x + (1 - (xx + zz)) * v.y + (yz - wx) * v.z,
                (xz - wy) * v.x + (yz + wx) * v.y + (1 - (xx + yy)) * v.z);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
    }

    [System.Runtime.CompilerServices.InlineArray(16)]
    struct Floats16 { float e; }

    public struct Matrix4x4
    {
        Floats16 m;  // column-major like Unity: index = row + 4 * column

        /// <summary>
        /// The single-index indexer can only be set in this stub, while Unity's Matrix4x4 also lets
        /// it be read.
        /// </summary>
        public float this[int i] { set => m[i] = value; }
        public float this[int row, int col] { get => m[row + col * 4]; set => m[row + col * 4] = value; }

        public static Matrix4x4 identity { get { var r = new Matrix4x4(); r[0] = r[5] = r[10] = r[15] = 1; return r; } }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            var r = new Matrix4x4();
            Vector3[] c = { q * Vector3.right * s.x, q * Vector3.up * s.y, q * Vector3.forward * s.z, pos };
            for (int j = 0; j < 4; j++) { r[0, j] = c[j].x; r[1, j] = c[j].y; r[2, j] = c[j].z; }
            r[15] = 1;
            return r;
        }

        public Vector4 GetRow(int i) => new Vector4(this[i, 0], this[i, 1], this[i, 2], this[i, 3]);

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
            return r;
        }

        public static Vector4 operator *(Matrix4x4 a, Vector4 v) => new Vector4(
            Vector4.Dot(a.GetRow(0), v), Vector4.Dot(a.GetRow(1), v), Vector4.Dot(a.GetRow(2), v), Vector4.Dot(a.GetRow(3), v));

        public Vector3 MultiplyPoint3x4(Vector3 p) => this * new Vector4(p.x, p.y, p.z, 1);
    }
}
