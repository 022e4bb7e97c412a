// A stand-in for the Unity engine: its vector and rotation math, handed on to System.Numerics.
using System;
using N = System.Numerics;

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

		internal Vector3 (N.Vector3 v) : this (v.X, v.Y, v.Z)
		{
		}

		internal N.Vector3 Numerics => new N.Vector3 (x, y, z);

		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 forward => new Vector3 (0, 0, 1);

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.Numerics + b.Numerics);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.Numerics - b.Numerics);
		public static Vector3 operator - (Vector3 a) => new Vector3 (-a.Numerics);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.Numerics * d);

		public static float Distance (Vector3 a, Vector3 b) => N.Vector3.Distance (a.Numerics, b.Numerics);

		public override string ToString () => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Quaternion
	{
		internal const float Degree = MathF.PI / 180;
		N.Quaternion q;

		Quaternion (N.Quaternion q)
		{
			this.q = q;
		}

		// Unity's order, z then x then y, is System.Numerics' roll, pitch, yaw.
		public static Quaternion Euler (float x, float y, float z) => new Quaternion (N.Quaternion.CreateFromYawPitchRoll (y * Degree, x * Degree, z * Degree));

		// Yaw and pitch that turn forward onto the direction, with world up; a zero vector gives the identity.
		public static Quaternion LookRotation (Vector3 forward) => Euler (-MathF.Atan2 (forward.y, MathF.Sqrt (forward.x * forward.x + forward.z * forward.z)) / Degree, MathF.Atan2 (forward.x, forward.z) / Degree, 0);

		public static Quaternion Lerp (Quaternion a, Quaternion b, float t) => new Quaternion (N.Quaternion.Lerp (a.q, b.q, Mathf.Clamp (t, 0, 1)));

		public static float Angle (Quaternion a, Quaternion b) => 2 * MathF.Acos (MathF.Min (MathF.Abs (N.Quaternion.Dot (a.q, b.q)), 1)) / Degree;

		public static Vector3 operator * (Quaternion rotation, Vector3 point) => new Vector3 (N.Vector3.Transform (point.Numerics, rotation.q));
	}

	public static class Mathf
	{
		public static float Clamp (float value, float min, float max) => value < min ? min : value > max ? max : value;
	}
}
