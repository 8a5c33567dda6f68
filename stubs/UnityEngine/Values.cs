// Stand-in for the Unity engine: the value types (vectors, rotations, colours, bounds) and the
// Mathf and Random helpers the game's scripts use, done plainly.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A 2D point or direction.
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float aX, float aY)
        {
            x = aX;
            y = aY;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

        public static Vector2 operator +(Vector2 aA, Vector2 aB) { return new Vector2(aA.x + aB.x, aA.y + aB.y); }
        public static Vector2 operator -(Vector2 aA, Vector2 aB) { return new Vector2(aA.x - aB.x, aA.y - aB.y); }
        public static Vector2 operator *(Vector2 aA, float aD) { return new Vector2(aA.x * aD, aA.y * aD); }
        public static Vector2 operator /(Vector2 aA, float aD) { return new Vector2(aA.x / aD, aA.y / aD); }
        public static bool operator ==(Vector2 aA, Vector2 aB) { Vector2 d = aA - aB; return d.x * d.x + d.y * d.y < 1e-10f; }
        public static bool operator !=(Vector2 aA, Vector2 aB) { return !(aA == aB); }

        public static implicit operator Vector3(Vector2 aV) { return new Vector3(aV.x, aV.y, 0f); }
        public static implicit operator Vector2(Vector3 aV) { return new Vector2(aV.x, aV.y); }

        public override string ToString() { return string.Format("({0:F2}, {1:F2})", x, y); }
    }

    /// <summary>
    /// A 3D point or direction; the scripts work in x and y.
    /// </summary>
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float aX, float aY, float aZ)
        {
            x = aX;
            y = aY;
            z = aZ;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public Vector3 normalized
        {
            get
            {
                float length = magnitude;
                return length > 1e-5f ? this / length : zero;
            }
        }

        public static float Distance(Vector3 aA, Vector3 aB) { return (aA - aB).magnitude; }

        /// <summary>
        /// aT is clamped to 0..1.
        /// </summary>
        public static Vector3 Lerp(Vector3 aA, Vector3 aB, float aT)
        {
            aT = Mathf.Clamp01(aT);
            return aA + (aB - aA) * aT;
        }

        public static Vector3 operator +(Vector3 aA, Vector3 aB) { return new Vector3(aA.x + aB.x, aA.y + aB.y, aA.z + aB.z); }
        public static Vector3 operator -(Vector3 aA, Vector3 aB) { return new Vector3(aA.x - aB.x, aA.y - aB.y, aA.z - aB.z); }
        public static Vector3 operator *(Vector3 aA, float aD) { return new Vector3(aA.x * aD, aA.y * aD, aA.z * aD); }
        public static Vector3 operator *(float aD, Vector3 aA) { return new Vector3(aA.x * aD, aA.y * aD, aA.z * aD); }
        public static Vector3 operator /(Vector3 aA, float aD) { return new Vector3(aA.x / aD, aA.y / aD, aA.z / aD); }
        public static bool operator ==(Vector3 aA, Vector3 aB) { Vector3 d = aA - aB; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
        public static bool operator !=(Vector3 aA, Vector3 aB) { return !(aA == aB); }

        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    /// <summary>
    /// A four-component vector; it converts to a Vector3 by dropping w.
    /// </summary>
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float aX, float aY, float aZ, float aW)
        {
            x = aX;
            y = aY;
            z = aZ;
            w = aW;
        }

        public static implicit operator Vector3(Vector4 aV) { return new Vector3(aV.x, aV.y, aV.z); }
    }

    /// <summary>
    /// A rotation as a unit quaternion. Euler angles are in degrees and apply z, then x, then y,
    /// as in the engine.
    /// </summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float aX, float aY, float aZ, float aW)
        {
            x = aX;
            y = aY;
            z = aZ;
            w = aW;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion AngleAxis(float aAngle, Vector3 aAxis)
        {
            Vector3 axis = aAxis.normalized;
            double half = aAngle * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        public static Quaternion Euler(float aX, float aY, float aZ)
        {
            return AngleAxis(aY, new Vector3(0f, 1f, 0f)) * AngleAxis(aX, new Vector3(1f, 0f, 0f)) * AngleAxis(aZ, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 aEuler)
        {
            return Euler(aEuler.x, aEuler.y, aEuler.z);
        }

        /// <summary>
        /// Spherical interpolation along the shorter arc; aT is clamped to 0..1.
        /// </summary>
        public static Quaternion Slerp(Quaternion aA, Quaternion aB, float aT)
        {
            aT = Mathf.Clamp01(aT);
            float dot = aA.x * aB.x + aA.y * aB.y + aA.z * aB.z + aA.w * aB.w;
            if (dot < 0f)
            {
                aB = new Quaternion(-aB.x, -aB.y, -aB.z, -aB.w);
                dot = -dot;
            }
            float wa = 1f - aT;
            float wb = aT;
            if (dot < 0.9995f)
            {
                double theta = Math.Acos(dot);
                double sin = Math.Sin(theta);
                wa = (float)(Math.Sin((1f - aT) * theta) / sin);
                wb = (float)(Math.Sin(aT * theta) / sin);
            }
            Quaternion q = new Quaternion(aA.x * wa + aB.x * wb, aA.y * wa + aB.y * wb, aA.z * wa + aB.z * wb, aA.w * wa + aB.w * wb);
            float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        public static Quaternion operator *(Quaternion aA, Quaternion aB)
        {
            return new Quaternion(
                aA.w * aB.x + aA.x * aB.w + aA.y * aB.z - aA.z * aB.y,
                aA.w * aB.y + aA.y * aB.w + aA.z * aB.x - aA.x * aB.z,
                aA.w * aB.z + aA.z * aB.w + aA.x * aB.y - aA.y * aB.x,
                aA.w * aB.w - aA.x * aB.x - aA.y * aB.y - aA.z * aB.z);
        }

        /// <summary>
        /// Rotates aPoint by aRotation.
        /// </summary>
        public static Vector3 operator *(Quaternion aRotation, Vector3 aPoint)
        {
            Vector3 u = new Vector3(aRotation.x, aRotation.y, aRotation.z);
            Vector3 t = 2f * Cross(u, aPoint);
            return aPoint + aRotation.w * t + Cross(u, t);
        }

        private static Vector3 Cross(Vector3 aA, Vector3 aB)
        {
            return new Vector3(aA.y * aB.z - aA.z * aB.y, aA.z * aB.x - aA.x * aB.z, aA.x * aB.y - aA.y * aB.x);
        }
    }

    /// <summary>
    /// Float maths as the engine gives it. Round and RoundToInt round halves to even, as the
    /// engine does.
    /// </summary>
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float aF) { return Math.Abs(aF); }
        public static float Atan2(float aY, float aX) { return (float)Math.Atan2(aY, aX); }
        public static float Cos(float aF) { return (float)Math.Cos(aF); }
        public static float Sin(float aF) { return (float)Math.Sin(aF); }
        public static float Floor(float aF) { return (float)Math.Floor(aF); }
        public static float Round(float aF) { return (float)Math.Round(aF); }
        public static int RoundToInt(float aF) { return (int)Math.Round(aF); }
        public static float Max(float aA, float aB) { return aA > aB ? aA : aB; }
        public static float Clamp(float aF, float aMin, float aMax) { return aF < aMin ? aMin : aF > aMax ? aMax : aF; }
        public static float Clamp01(float aF) { return Clamp(aF, 0f, 1f); }

        /// <summary>
        /// Goes from 0 up to aLength and back down as aT grows, e.g. PingPong(3, 2) is 1.
        /// </summary>
        public static float PingPong(float aT, float aLength)
        {
            float repeat = aT - Floor(aT / (aLength * 2f)) * aLength * 2f;
            return aLength - Abs(repeat - aLength);
        }
    }

    /// <summary>
    /// A colour with float channels in 0..1.
    /// </summary>
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float aR, float aG, float aB, float aA)
        {
            r = aR;
            g = aG;
            b = aB;
            a = aA;
        }

        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }

        public static bool operator ==(Color aA, Color aB)
        {
            float dr = aA.r - aB.r, dg = aA.g - aB.g, db = aA.b - aB.b, da = aA.a - aB.a;
            return dr * dr + dg * dg + db * db + da * da < 1e-10f;
        }

        public static bool operator !=(Color aA, Color aB) { return !(aA == aB); }

        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    /// <summary>
    /// A colour with byte channels; it converts to Color.
    /// </summary>
    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte aR, byte aG, byte aB, byte aA)
        {
            r = aR;
            g = aG;
            b = aB;
            a = aA;
        }

        public static implicit operator Color(Color32 aC) { return new Color(aC.r / 255f, aC.g / 255f, aC.b / 255f, aC.a / 255f); }
    }

    /// <summary>
    /// Random numbers: the int Range leaves out its upper bound, the float Range includes it.
    /// </summary>
    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int aSeed)
        {
            // A given seed yields a different sequence here than in Unity, because Unity's
            // generator is a different algorithm from System.Random.
            random = new System.Random(aSeed);
        }

        public static int Range(int aMin, int aMax)
        {
            return aMin == aMax ? aMin : aMin < aMax ? random.Next(aMin, aMax) : random.Next(aMax + 1, aMin + 1);
        }

        public static float Range(float aMin, float aMax)
        {
            // 2^24 + 1 evenly spaced steps from 0 to 1, both ends included, all exact in a float.
            float t = random.Next(0x1000001) / (float)0x1000000;
            return aMin + (aMax - aMin) * t;
        }
    }

    /// <summary>
    /// An axis-aligned box given by its centre and size.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 aCenter, Vector3 aSize)
        {
            center = aCenter;
            size = aSize;
        }
    }
}
