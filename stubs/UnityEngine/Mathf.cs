// Stand-in for the Unity engine: Mathf and UnityEngine.Random.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 1f / Deg2Rad;
		public static readonly float Epsilon = float.Epsilon;

		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int value) => Math.Abs(value);
		/// 1 for zero and positive values, -1 for negative ones.
		public static float Sign(float f) => f >= 0f ? 1f : -1f;

		public static float Sqrt(float f) => MathF.Sqrt(f);
		public static float Pow(float f, float p) => MathF.Pow(f, p);
		public static float Exp(float power) => MathF.Exp(power);
		public static float Sin(float f) => MathF.Sin(f);
		public static float Cos(float f) => MathF.Cos(f);
		public static float Acos(float f) => MathF.Acos(f);
		public static float Atan2(float y, float x) => MathF.Atan2(y, x);
		/// Halves round to the even number, as Unity does (2.5 gives 2).
		public static float Round(float f) => MathF.Round(f);

		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
		/// t is clamped to [0, 1].
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	}

	public static class Random
	{
		// xorshift128 with a fixed seed, so that runs repeat exactly; the loop seeds it anew on reset.
		static uint s0, s1, s2, s3;

		static Random() { init(1); }
		internal static void reset() => init(1);

		static void init(int seed)
		{
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
			if ((s0 | s1 | s2 | s3) == 0) s3 = 1;
		}

		static uint next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		/// Random number in [0, 1], both ends included.
		public static float value => (next() & 0x7FFFFFu) / (float)0x7FFFFF;

		/// Random int from min (included) to max (excluded); min when they are equal. With
		/// min above max the result lies in (max, min].
		public static int Range(int min, int max)
		{
			if (min < max) return (int)(min + (long)(next() % (uint)((long)max - min)));
			if (min > max) return (int)(min - (long)(next() % (uint)((long)min - max)));
			return min;
		}

		/// Random float from min to max, both included.
		public static float Range(float min, float max) => min + (max - min) * value;
	}
}
