// Part of the stand-in for the Unity engine's API used by the game's scripts (not the engine itself).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Deg2Rad = 0.017453292f;
		public const float Rad2Deg = 57.29578f;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		// Halves go to the even neighbour, as in Unity: 2.5 gives 2.
		public static float Round(float f) { return (float)Math.Round(f); }

		public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
		public static int Clamp(int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		// Wraps t into 0..length: Repeat(370, 360) is 10 and Repeat(-10, 360) is 350.
		public static float Repeat(float t, float length) { return t - (float)Math.Floor(t / length) * length; }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		// Makes the sequence repeatable.
		public static void InitState(int seed) { rng = new System.Random(seed); }

		// max is excluded; equal bounds give min; reversed bounds give a value in (max, min].
		public static int Range(int min, int max)
		{
			if (min < max) return rng.Next(min, max);
			if (min == max) return min;
			return (int)rng.NextInt64((long)max + 1, (long)min + 1);
		}
	}
}
