/*
 * Slides a sprite by its anchors. StartAnimation sets the anchors for the chosen side, and each
 * Update shifts both anchors by the same offset until progress reaches 1, so the sprite keeps its
 * width while it moves one full width.
 */
using UnityEngine;

public class CutInSprite : MonoBehaviour
{
	public enum Type
	{
		Left,
		Right
	}

	private CutInSprite.Type type;

	public UISprite Target;

	private float timer;

	private float duration;

	private bool isAnimation;

	private void Update()
	{
		if (this.isAnimation)
		{
			this.timer += Time.deltaTime;
			if ((this.type == CutInSprite.Type.Left && this.Target.leftAnchor.absolute < 0) || (this.type == CutInSprite.Type.Right && this.Target.rightAnchor.absolute > 0))
			{
				// Example: with a width of 200 and a duration of 0.5s, 0.25s in gives progress 0.5
				// and offset 100, so both types sit at -100/100; Left ends at 0/200 and Right at
				// -200/0.
				float progress = UnityUtility.Range(0f, 1f, this.timer / this.duration);
				int offset = (int)(this.Target.width * progress);
				if (this.type == CutInSprite.Type.Left)
				{
					this.Target.leftAnchor.absolute = offset - this.Target.width;
					this.Target.rightAnchor.absolute = offset;
				}
				else
				{
					this.Target.leftAnchor.absolute = -offset;
					this.Target.rightAnchor.absolute = this.Target.width - offset;
				}
				if (progress == 1f)
				{
					this.isAnimation = false;
				}
			}
		}
	}

	public void StartAnimation(CutInSprite.Type type, float duration)
	{
		if (this.Target != null)
		{
			this.type = type;
			if (type == CutInSprite.Type.Left)
			{
				this.Target.leftAnchor.absolute = -this.Target.width;
				this.Target.rightAnchor.absolute = 0;
			}
			else
			{
				this.Target.leftAnchor.absolute = 0;
				this.Target.rightAnchor.absolute = this.Target.width;
			}
			this.isAnimation = true;
			this.timer = 0f;
			// A zero or negative duration falls back to half a second.
			this.duration = ((duration <= 0f) ? 0.5f : duration);
		}
	}
}
