// Part of the stand-in for the Unity engine: ParticleSystem; no particle is simulated, so a system has none and is over
// as soon as it plays, unless it loops.
namespace UnityEngine {
	public sealed class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public int particleCount { get { return 0; } }
		public bool loop { get; set; }
		public bool IsAlive() { return particleCount > 0; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
