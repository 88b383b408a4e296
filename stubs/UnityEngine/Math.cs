// A plain stand-in for the Unity engine: vectors, rotations and Mathf, with the math handed to
// System.Numerics. Only what the game's scripts, the example and the tests call.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new(0, 0);
        public static Vector2 up => new(0, 1);
        public float magnitude => new N.Vector2(x, y).Length();
        public Vector2 normalized => ((Vector3)this).normalized;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 right => new(1, 0);
        public static Vector3 up => new(0, 1);
        public static Vector3 down => new(0, -1);
        public float magnitude => ((N.Vector3)this).Length();
        // Too short a vector has no direction and gives zero, as in the engine.
        public Vector3 normalized => magnitude > 1e-5f ? N.Vector3.Normalize(this) : new Vector3();

        public static Vector3 ClampMagnitude(Vector3 v, float maxLength) =>
            v.magnitude > maxLength ? v.normalized * maxLength : v;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
        public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
        public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        N.Quaternion q;

        public static Quaternion identity => new() { q = N.Quaternion.Identity };

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            N.Vector3 from = fromDirection.normalized, to = toDirection.normalized;
            float cos = N.Vector3.Dot(from, to);
            // A zero direction, or one already lined up, needs no turn.
            if (to == N.Vector3.Zero || cos > 1 - 1e-6f) return identity;
            var axis = N.Vector3.Cross(from, to);
            // Opposite directions turn half way round an axis across the up one.
            if (axis.Length() < 1e-6f) axis = N.Vector3.Cross(from, N.Vector3.UnitY);
            return new() { q = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), MathF.Acos(Math.Max(cos, -1))) };
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point) => N.Vector3.Transform(point, rotation.q);
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public static float Cos(float f) => MathF.Cos(f);
        public static float Sin(float f) => MathF.Sin(f);
    }
}
