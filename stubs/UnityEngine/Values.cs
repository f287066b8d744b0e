// Stand-in of the Unity engine (not Unity's code): the value types and maths the scripts use.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 one => new Vector3 (1, 1, 1);
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 forward => new Vector3 (0, 0, 1);
		public static Vector3 back => new Vector3 (0, 0, -1);

		public float magnitude => (float)Math.Sqrt (x * x + y * y + z * z);

		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator * (float d, Vector3 a) => a * d;
	}

	// Only the Euler angles are kept.
	public struct Quaternion
	{
		internal Vector3 euler;

		internal Quaternion (Vector3 euler)
		{
			this.euler = euler;
		}

		public static Quaternion identity => new Quaternion (Vector3.zero);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color (1, 1, 1);

		/// <summary>
		/// In this stub the colour prints as hex, such as #FF3333FF, which the tests read from the
		/// screen; Unity's Color.ToString prints RGBA with decimal values instead.
		/// </summary>
		public override string ToString () => FormattableString.Invariant ($"#{(int)Math.Round (r * 255):X2}{(int)Math.Round (g * 255):X2}{(int)Math.Round (b * 255):X2}{(int)Math.Round (a * 255):X2}");
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Sin (float f) => (float)Math.Sin (f);

		public static float Cos (float f) => (float)Math.Cos (f);

		public static float Abs (float f) => Math.Abs (f);

		public static float PingPong (float t, float length)
		{
			float r = t % (2 * length);
			if (r < 0) {
				r += 2 * length;
			}
			return length - Math.Abs (r - length);
		}

		public static float MoveTowards (float current, float target, float maxDelta) => Math.Abs (target - current) <= maxDelta ? target : current + Math.Sign (target - current) * maxDelta;
	}

	public static class Random
	{
		/// <summary>The host may seed it for a repeatable run.</summary>
		public static System.Random Source = new System.Random ();

		public static int Range (int min, int max) => max <= min ? min : Source.Next (min, max);

		/// <summary>
		/// This stub never returns max, because NextDouble stays below 1; Unity's float Range can
		/// return max.
		/// </summary>
		public static float Range (float min, float max) => min + (float)Source.NextDouble () * (max - min);
	}
}
