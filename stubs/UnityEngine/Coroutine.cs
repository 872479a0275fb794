// Part of the stand-in for the Unity engine: coroutines and what they can wait on (YieldInstruction family).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction {}

	/// <summary>Waits t seconds of scaled time.</summary>
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {}

	/// <summary>Waits while keepWaiting is true.</summary>
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() {}
	}

	/// <summary>A running coroutine, owned by the MonoBehaviour that started it.</summary>
	public sealed class Coroutine : YieldInstruction {
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		object waitingOn;
		int waitFrame;
		float waitUntil;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
			// A null routine makes this return null, while Unity's StartCoroutine throws a
			// NullReferenceException.
			if (routine == null) { return null; }
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine };
			running.Add(c);
			c.Resume();
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which) {
			foreach (Coroutine c in running.ToArray()) {
				if (c.owner == (object)owner && which(c)) { c.Finish(); }
			}
		}

		void Finish() {
			done = true;
			running.Remove(this);
		}

		void Resume() {
			bool more;
			try {
				more = routine.MoveNext();
			} catch (Exception e) {
				FrameLoop.LogException(e);
				more = false;
			}
			if (!more || done) { Finish(); return; }
			waitingOn = routine.Current;
			waitFrame = Time.frameCount;
			if (waitingOn is WaitForSeconds w) { waitUntil = Time.time + w.seconds; }
			else if (waitingOn is IEnumerator nested && !(waitingOn is CustomYieldInstruction)) { waitingOn = Start(owner, nested); }
		}

		bool ready(bool endOfFrame) {
			if (waitingOn is WaitForEndOfFrame) { return endOfFrame; }
			if (endOfFrame || Time.frameCount <= waitFrame) { return false; }
			switch (waitingOn) {
				case WaitForSeconds _: return Time.time >= waitUntil;
				case Coroutine c: return c.done;
				case CustomYieldInstruction y: return !y.keepWaiting;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		/// <summary>Resumes every coroutine whose wait is over (the frame's coroutine step or its end).</summary>
		internal static void Step(bool endOfFrame) {
			foreach (Coroutine c in running.ToArray()) {
				if (!c.done && c.ready(endOfFrame)) { c.Resume(); }
			}
		}
	}
}
