// Part of the stand-in for the Unity engine: AudioSource and AudioClip; values held, nothing played.
namespace UnityEngine {
	public sealed class AudioClip : Object {}

	public sealed class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float spatialBlend { get; set; }
		public bool loop { get; set; }
		/// <summary>Nothing is heard, so a sound is over as soon as it starts.</summary>
		public bool isPlaying { get { return false; } }
		public void Play() {}
		public void Stop() {}
	}
}
