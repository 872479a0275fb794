// Stand-in for NGUI's TweenColor: tweens the colour of the widget on its object.
using UnityEngine;

public class TweenColor : UITweener {
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor, bool isFinished) {
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) { widget.color = Color.Lerp(from, to, factor); }
	}
}
