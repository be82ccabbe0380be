// Stand-in for Unity (UnityEngine): Random, a seedable xorshift128 generator like Unity's.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static uint s_n0, s_n1, s_n2, s_n3;

		static Random()
		{
			InitState(Environment.TickCount);
		}

		public static void InitState(int seed)
		{
			s_n0 = (uint)seed;
			s_n1 = s_n0 * 1812433253u + 1u;
			s_n2 = s_n1 * 1812433253u + 1u;
			s_n3 = s_n2 * 1812433253u + 1u;
		}

		private static uint NextUInt()
		{
			uint t = s_n0 ^ (s_n0 << 11);
			s_n0 = s_n1;
			s_n1 = s_n2;
			s_n2 = s_n3;
			s_n3 = s_n3 ^ (s_n3 >> 19) ^ t ^ (t >> 8);
			return s_n3;
		}

		// 0 以上 1 以下
		public static float value => (NextUInt() & 0x7FFFFFu) / (float)0x7FFFFF;

		// min 以上 max 以下
		public static float Range(float minInclusive, float maxInclusive)
			=> minInclusive + (maxInclusive - minInclusive) * value;

		// min 以上 max 未満 (max < min なら max より大きく min 以下)
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive)
				return (int)(minInclusive + NextUInt() % (uint)(maxExclusive - minInclusive));
			if (minInclusive > maxExclusive)
				return (int)(minInclusive - NextUInt() % (uint)(minInclusive - maxExclusive));
			return minInclusive;
		}
	}
}
