// Stand-in for NGUI's TweenPosition: tweens the local position.
using UnityEngine;

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) {
		transform.localPosition = from + (to - from) * factor;
	}
}
