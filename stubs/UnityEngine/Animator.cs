// Part of the stand-in for the Unity engine: Animator and its state info; a state finishes as soon as it starts.
// As the game's controllers are built, the layers are synced (they share one state) and a one-shot state (a skill,
// a talk motion...) goes back by its exit transition to the loop state it was played from: "stand", "..._stand" or
// "..._idle".
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class RuntimeAnimatorController : Object {}

	public struct AnimatorStateInfo {
		internal string state;
		public bool IsName(string name) { return state != null && (name == state || name.EndsWith("." + state)); }
		/// <summary>Played states are over at once: always 1.</summary>
		public float normalizedTime { get { return 1f; } }
		public float length { get { return 0f; } }
	}

	public class Animator : Behaviour {
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state, loop;

		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime) {
			state = stateName;
			if (stateName == "stand" || stateName.EndsWith("_stand") || stateName.EndsWith("_idle")) { loop = stateName; }
		}
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer, float fixedTime) { Play(stateName, layer); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return new AnimatorStateInfo { state = loop ?? state };
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		/// <summary>A trigger is consumed by the (instant) transition it fires, so it does not stay set.</summary>
		public void SetTrigger(string name) { parameters.Remove(name); }
	}
}
