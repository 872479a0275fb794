// Stand-in for NGUI's UITweener, the base of the Tween* components: while enabled it moves its factor from 0 to 1
// (or back) over duration seconds after delay, frame by frame, samples the value, then disables itself and runs
// onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public static UITweener current;

	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float mFactor;
	float mDirection = 1f;
	bool mStarted;
	float mStartTime;

	public void PlayForward() { play(1f); }
	public void PlayReverse() { play(-1f); }

	void play(float direction) {
		mDirection = direction;
		enabled = true;
	}

	/// <summary>Back to the start of the current direction, delay included, and samples it.</summary>
	public void ResetToBeginning() {
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		OnUpdate(mFactor, false);
	}

	void Update() {
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (!mStarted) {
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) { return; }
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + mDirection * delta / duration) : (mDirection > 0f ? 1f : 0f);
		bool finished = mDirection > 0f ? mFactor >= 1f : mFactor <= 0f;
		OnUpdate(mFactor, finished);
		if (finished) {
			enabled = false;
			UITweener before = current;
			current = this;
			try {
				EventDelegate.Execute(onFinished);
			} finally {
				current = before;
			}
		}
	}

	/// <summary>Puts the value at factor (0 = from, 1 = to).</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);
}
