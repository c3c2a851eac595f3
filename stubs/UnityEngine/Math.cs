// A plain stand-in for the Unity engine: vectors, rotations, matrices, boxes and rays.
using System;

namespace UnityEngine
{
    /// <summary>
    /// magnitude is internal in this stub, while Unity's Vector3.magnitude is public, so code
    /// outside this assembly cannot read it here.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return a + (b - a) * t;
        }

        internal float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    // Holds Euler angles; the game's scripts only copy rotations.
    public struct Quaternion
    {
        /// <summary>
        /// The default value of this struct holds zero angles and so acts as the identity rotation,
        /// while a default Quaternion in Unity has all four of its components zero.
        /// </summary>
        internal Vector3 euler;

        internal Quaternion(Vector3 euler) { this.euler = euler; }

        // Unity's order: about z, then x, then y (degrees).
        internal static Vector3 Rotate(Vector3 e, Vector3 v)
        {
            v = AboutZ(v, e.z);
            v = AboutX(v, e.x);
            return AboutY(v, e.y);
        }

        internal static Vector3 Unrotate(Vector3 e, Vector3 v)
        {
            v = AboutY(v, -e.y);
            v = AboutX(v, -e.x);
            return AboutZ(v, -e.z);
        }

        static Vector3 AboutX(Vector3 v, float deg)
        {
            double a = deg * Math.PI / 180;
            float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            return new Vector3(v.x, v.y * c - v.z * s, v.y * s + v.z * c);
        }

        static Vector3 AboutY(Vector3 v, float deg)
        {
            double a = deg * Math.PI / 180;
            float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            return new Vector3(v.x * c + v.z * s, v.y, -v.x * s + v.z * c);
        }

        static Vector3 AboutZ(Vector3 v, float deg)
        {
            double a = deg * Math.PI / 180;
            float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }

    // An affine matrix: the rows of its upper 3x4 part.
    public struct Matrix4x4
    {
        readonly float[] m;

        Matrix4x4(float[] m) { this.m = m; }

        internal static Matrix4x4 TRS(Vector3 pos, Vector3 euler, Vector3 scale)
        {
            Vector3 x = Quaternion.Rotate(euler, new Vector3(scale.x, 0, 0));
            Vector3 y = Quaternion.Rotate(euler, new Vector3(0, scale.y, 0));
            Vector3 z = Quaternion.Rotate(euler, new Vector3(0, 0, scale.z));
            return new Matrix4x4(new float[] { x.x, y.x, z.x, pos.x, x.y, y.y, z.y, pos.y, x.z, y.z, z.z, pos.z });
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            float[] r = new float[12];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 4; j++)
                    r[i * 4 + j] = a.m[i * 4] * b.m[j] + a.m[i * 4 + 1] * b.m[4 + j] + a.m[i * 4 + 2] * b.m[8 + j] + (j == 3 ? a.m[i * 4 + 3] : 0);
            return new Matrix4x4(r);
        }

        public Vector3 MultiplyPoint(Vector3 v)
        {
            return new Vector3(m[0] * v.x + m[1] * v.y + m[2] * v.z + m[3],
                m[4] * v.x + m[5] * v.y + m[6] * v.z + m[7],
                m[8] * v.x + m[9] * v.y + m[10] * v.z + m[11]);
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size { get { return extents * 2; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            lo = new Vector3(Math.Min(lo.x, point.x), Math.Min(lo.y, point.y), Math.Min(lo.z, point.z));
            hi = new Vector3(Math.Max(hi.x, point.x), Math.Max(hi.y, point.y), Math.Max(hi.z, point.z));
            center = (lo + hi) * 0.5f;
            extents = (hi - lo) * 0.5f;
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.min);
            Encapsulate(bounds.max);
        }

        public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            // A zero direction makes every component NaN in this stub, while Unity's Ray takes
            // direction.normalized, which gives the zero vector for a vector that short.
            this.direction = direction * (1 / direction.magnitude);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Transform transform;
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Abs(float f) { return Math.Abs(f); }
    }

    // Named by HLMapGenerator's using directive only; the game draws its numbers from HLUtil.
    public static class Random { }
}
