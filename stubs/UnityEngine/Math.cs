// A stand-in for the Unity engine: vectors, rotations and the math helpers the scripts call.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public static Vector3 back => new Vector3(0f, 0f, -1f);

        public Vector3 normalized
        {
            get
            {
                float length = MathF.Sqrt(Dot(this, this));
                return length > 1e-5f ? this * (1f / length) : zero;
            }
        }

        public void Normalize() { this = normalized; }

        public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt(Dot(a - b, a - b));
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0f, 1f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>
        /// The comparison is exact here, while Unity's == treats vectors as equal when they differ
        /// by less than a small tolerance.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
    }

    /// <summary>
    /// Euler angles are in degrees and turn about Z, then X, then Y.
    /// </summary>
    public struct Quaternion
    {
        /// <summary>
        /// This struct has no == of its own, unlike Unity's Quaternion, which compares with a
        /// tolerance, so Assert.Equal on rotations falls back to an exact field-by-field Equals.
        /// </summary>
        float x, y, z, w;
        const float Radians = MathF.PI / 180f;

        Quaternion(Numerics.Quaternion q) { x = q.X; y = q.Y; z = q.Z; w = q.W; }

        Numerics.Quaternion value => new Numerics.Quaternion(x, y, z, w);

        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(y * Radians, x * Radians, z * Radians));

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
            new Quaternion(Numerics.Quaternion.Slerp(a.value, b.value, Mathf.Clamp(t, 0f, 1f)));

        /// <summary>
        /// Forward along the direction, with up kept up: a pitch, then a yaw.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 direction = forward.normalized;
            return Euler(-MathF.Asin(direction.y) / Radians, MathF.Atan2(direction.x, direction.z) / Radians, 0f);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.value * b.value);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Numerics.Vector3 turned = Numerics.Vector3.Transform(new Numerics.Vector3(v.x, v.y, v.z), q.value);
            return new Vector3(turned.X, turned.Y, turned.Z);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
        public static float InverseLerp(float a, float b, float value) => a != b ? Clamp((value - a) / (b - a), 0f, 1f) : 0f;
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Round(float f) => MathF.Round(f);
        public static int RoundToInt(float f) => (int)MathF.Round(f);

        public static float MoveTowards(float current, float target, float maxDelta) =>
            Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary>
        /// The int form leaves out max; the float forms fall between min and max.
        /// </summary>
        public static int Range(int min, int max) => generator.Next(min, max);
        /// <summary>
        /// NextDouble is below 1, so max is never reached here, while Unity's float Range and value
        /// can return the maximum itself.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
        public static float value => (float)generator.NextDouble();
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color black => new Color { a = 1f };
    }
}
