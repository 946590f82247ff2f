// A plain stand-in for Unity's engine (UnityEngine), not Unity itself: the value types and
// maths that the scripts and the example call.
using System;

namespace UnityEngine {
    public record struct Vector2(float x, float y) {
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x}, {y})";
    }

    public record struct Vector3(float x, float y, float z) {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    // Holds a rotation as its Euler angles in degrees, each within 0..360 as eulerAngles reports them
    public record struct Quaternion {
        public Vector3 eulerAngles { get; private set; }

        public static Quaternion Euler(float x, float y, float z) {
            return new Quaternion { eulerAngles = new Vector3(Repeat(x), Repeat(y), Repeat(z)) };
        }

        static float Repeat(float angle) => (angle % 360 + 360) % 360;
    }

    public record struct Color(float r, float g, float b, float a);

    public static class Mathf {
        public static float Floor(float f) => MathF.Floor(f);
        public static float Sqrt(float f) => MathF.Sqrt(f);
    }
}
