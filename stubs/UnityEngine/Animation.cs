// Part of the stand-in for the Unity engine: the legacy Animation component, its states, clips and events.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class AnimationEvent {
		public string functionName { get; set; }
		public string stringParameter { get; set; }
		public float time { get; set; }
	}

	public sealed class AnimationClip : Object {
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public float length { get; set; }
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public sealed class AnimationState {
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
	}

	/// <summary>Holds its clips' states; nothing is played (no clip art here), so nothing is ever playing.</summary>
	public sealed class Animation : Behaviour, IEnumerable {
		readonly List<AnimationState> states = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public bool isPlaying { get { return false; } }
		public bool IsPlaying(string name) { return false; }
		public bool Play() { return clip != null; }
		public bool Play(string animation) { return states.Exists(s => s.name == animation); }
		public void Stop() {}
		public void Stop(string name) {}
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
	}
}
