// Stand-in for Unity's Matrix4x4 (column vectors, as Unity): real arithmetic, kept as the transposed
// System.Numerics matrix.
using N = System.Numerics;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        N.Matrix4x4 m_N;

        Matrix4x4(N.Matrix4x4 n)
        {
            m_N = n;
        }

        public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
        {
            return new Matrix4x4(new N.Matrix4x4(
                2f / (right - left), 0f, 0f, 0f,
                0f, 2f / (top - bottom), 0f, 0f,
                0f, 0f, -2f / (zFar - zNear), 0f,
                -(right + left) / (right - left), -(top + bottom) / (top - bottom), -(zFar + zNear) / (zFar - zNear), 1f));
        }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            return new Matrix4x4(N.Matrix4x4.CreateScale(s.x, s.y, s.z)
                * N.Matrix4x4.CreateFromQuaternion(new N.Quaternion(q.x, q.y, q.z, q.w))
                * N.Matrix4x4.CreateTranslation(pos.x, pos.y, pos.z));
        }

        public Matrix4x4 inverse
        {
            get { return new Matrix4x4(N.Matrix4x4.Invert(m_N, out N.Matrix4x4 inv) ? inv : new N.Matrix4x4()); }
        }

        public Vector3 MultiplyPoint(Vector3 v)
        {
            N.Vector4 r = N.Vector4.Transform(new N.Vector4(v.x, v.y, v.z, 1f), m_N);
            return new Vector3(r.X / r.W, r.Y / r.W, r.Z / r.W);
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            return new Matrix4x4(b.m_N * a.m_N);
        }

        public static Vector4 operator *(Matrix4x4 m, Vector4 v)
        {
            N.Vector4 r = N.Vector4.Transform(new N.Vector4(v.x, v.y, v.z, v.w), m.m_N);
            return new Vector4(r.X, r.Y, r.Z, r.W);
        }
    }
}
