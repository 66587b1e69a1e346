// Stand-in for the Unity engine's value types: vectors, a rotation about z (the only axis the
// game turns on), maths, random numbers, colours, game time and the log.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2 (0, 0);
		public static Vector2 up => new Vector2 (0, 1);
		public float sqrMagnitude => x * x + y * y;
		public float magnitude => (float)Math.Sqrt (sqrMagnitude);
		public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2 (a.x + b.x, a.y + b.y);
		public static Vector2 operator - (Vector2 a, Vector2 b) => new Vector2 (a.x - b.x, a.y - b.y);
		public static Vector2 operator * (Vector2 a, float d) => new Vector2 (a.x * d, a.y * d);
		public static Vector2 operator / (Vector2 a, float d) => new Vector2 (a.x / d, a.y / d);
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);

		public static Vector2 Lerp (Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01 (t);
		public static float Distance (Vector2 a, Vector2 b) => (a - b).magnitude;
		public static Vector2 ClampMagnitude (Vector2 v, float maxLength) => v.magnitude > maxLength ? v.normalized * maxLength : v;

		// Unsigned, in degrees: 0 to 180.
		public static float Angle (Vector2 from, Vector2 to)
		{
			double d = Math.Sqrt ((double)from.sqrMagnitude * to.sqrMagnitude);
			return d < 1e-15 ? 0 : (float)(Math.Acos (Math.Clamp ((from.x * to.x + from.y * to.y) / d, -1, 1)) * Mathf.Rad2Deg);
		}

		public override string ToString () => $"({x:0.0}, {y:0.0})";
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 right => new Vector3 (1, 0, 0);
		public float sqrMagnitude => x * x + y * y + z * z;
		/// <summary>
		/// A vector this short is returned as it is in this stub, whereas Unity gives Vector3.zero
		/// for any vector of length 1e-5 or less.
		/// </summary>
		public Vector3 normalized => sqrMagnitude > 1e-10f ? this / (float)Math.Sqrt (sqrMagnitude) : this;

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01 (t);

		public override string ToString () => $"({x:0.0}, {y:0.0}, {z:0.0})";
	}

	// A turn of angle degrees about z, counter-clockwise.
	public struct Quaternion
	{
		public float angle;

		public static Quaternion identity => new Quaternion ();
		/// <summary>
		/// Only z is kept in this stub: x and y are ignored, so every turn is about z, whereas
		/// Unity builds a full three-axis rotation.
		/// </summary>
		public static Quaternion Euler (float x, float y, float z) => new Quaternion { angle = z };
		public static Quaternion operator * (Quaternion a, Quaternion b) => Euler (0, 0, a.angle + b.angle);

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			float s = Mathf.Sin (q.angle * Mathf.Deg2Rad), c = Mathf.Cos (q.angle * Mathf.Deg2Rad);
			return new Vector3 (v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);

		public static float Sin (float f) => (float)Math.Sin (f);
		public static float Cos (float f) => (float)Math.Cos (f);
		public static float Clamp (float value, float min, float max) => Math.Clamp (value, min, max);
		public static int Clamp (int value, int min, int max) => Math.Clamp (value, min, max);
		public static float Clamp01 (float value) => Math.Clamp (value, 0, 1);
		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp01 (t);
	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		public static void InitState (int seed) => random = new System.Random (seed);
		// Both bounds can come out.
		public static float Range (float min, float max) => min + (float)random.NextDouble () * (max - min);
		// The max never comes out; an empty range gives min.
		public static int Range (int min, int max) => max <= min ? min : random.Next (min, max);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color (1, 1, 1);
		public static Color red => new Color (1, 0, 0);
		public static Color green => new Color (0, 1, 0);
	}

	// Seconds of game time; the host's frame loop sets them.
	public static class Time
	{
		public static float deltaTime, time, timeScale = 1;
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);
	}
}
