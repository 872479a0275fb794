// Part of the stand-in for the Unity engine: Random, a xorshift128 generator with a settable state.
using System;

namespace UnityEngine {
	public static class Random {
		[Serializable]
		public struct State {
			[SerializeField] internal uint s0, s1, s2, s3;
		}

		static State st = Seeded((int)DateTime.Now.Ticks);

		static State Seeded(int seed) {
			var s = new State();
			s.s0 = (uint)seed;
			s.s1 = s.s0 * 1812433253u + 1u;
			s.s2 = s.s1 * 1812433253u + 1u;
			s.s3 = s.s2 * 1812433253u + 1u;
			return s;
		}

		public static State state { get { return st; } set { st = value; } }
		public static void InitState(int seed) { st = Seeded(seed); }

		static uint next() {
			uint t = st.s0 ^ (st.s0 << 11);
			st.s0 = st.s1; st.s1 = st.s2; st.s2 = st.s3;
			st.s3 = st.s3 ^ (st.s3 >> 19) ^ t ^ (t >> 8);
			return st.s3;
		}

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value { get { return (next() & 0x7FFFFF) / (float)0x7FFFFF; } }

		/// <summary>min inclusive, max exclusive (min when max &lt;= min).</summary>
		public static int Range(int min, int max) {
			if (max <= min) { return min; }
			return min + (int)(next() % (uint)(max - min));
		}
		/// <summary>min and max both inclusive.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static Vector3 insideUnitSphere {
			get {
				while (true) {
					var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) { return v; }
				}
			}
		}
	}
}
