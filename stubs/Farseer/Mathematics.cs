// Stand-in for Farseer Physics 2.x's Vector2, Calculator and MathHelper.
using System;

namespace FarseerGames.FarseerPhysics.Mathematics
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero { get { return new Vector2(0, 0); } }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y);
        }

        internal static float Dot(Vector2 a, Vector2 b) { return a.X * b.X + a.Y * b.Y; }
        internal static float Cross(Vector2 a, Vector2 b) { return a.X * b.Y - a.Y * b.X; }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
        public static Vector2 operator *(Vector2 v, float s) { return new Vector2(v.X * s, v.Y * s); }
        public static Vector2 operator /(Vector2 v, float s) { return new Vector2(v.X / s, v.Y / s); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Vector2 && this == (Vector2)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397); }
    }

    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float TwoPi = (float)(Math.PI * 2);
    }

    /// <summary>
    /// Angles run clockwise from (0,-1), "up" on a y-down screen: RadiansToVector(0) is (0,-1).
    /// </summary>
    public static class Calculator
    {
        public const float TwoPi = MathHelper.TwoPi;
        private static readonly Random random = new Random();

        public static float DegreesToRadians(float degrees)
        {
            return degrees * MathHelper.Pi / 180f;
        }

        public static float DistanceBetweenPointAndPoint(Vector2 point1, Vector2 point2)
        {
            return (point1 - point2).Length();
        }

        public static float RandomNumber(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        public static float VectorToRadians(Vector2 vector)
        {
            return (float)Math.Atan2(vector.X, -vector.Y);
        }

        public static Vector2 RadiansToVector(float radians)
        {
            return new Vector2((float)Math.Sin(radians), -(float)Math.Cos(radians));
        }

        public static void RotateVector(ref Vector2 vector, float radians)
        {
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            vector = new Vector2(vector.X * cos - vector.Y * sin, vector.X * sin + vector.Y * cos);
        }
    }
}
