// Stand-in for NGUI's UIScrollView (vertical): holds its scroll position. Scrolling moves the view's transform and
// shifts its panel's clip rectangle back, so the window stays put while the content under it moves.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour {
	/// <summary>Content moved by one unit of Scroll (a mouse-wheel notch), in pixels.</summary>
	const float scrollStep = 100f;

	public UIProgressBar verticalScrollBar;
	UIPanel mPanel;

	public UIPanel panel {
		get {
			if (mPanel == null) { mPanel = GetComponent<UIPanel>(); }
			return mPanel;
		}
	}

	/// <summary>The content's bounds in the view's own space.</summary>
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	public bool shouldMoveVertically { get { return bounds.size.y > panel.clipSize.y; } }

	public void MoveRelative(Vector3 relative) {
		transform.localPosition += relative;
		panel.clipOffset -= new Vector2(relative.x, relative.y);
	}

	/// <summary>A positive delta scrolls back toward the top, a negative one down the content; no limit is kept.</summary>
	public void Scroll(float delta) {
		MoveRelative(new Vector3(0f, -delta * scrollStep, 0f));
	}

	/// <summary>Brings the top of the content to the top of the window.</summary>
	public void ResetPosition() {
		if (bounds.size.y > 0f) { setDragAmount(0f); }
	}

	/// <summary>Moves the content to where the scroll bar stands.</summary>
	public void UpdatePosition() {
		if (verticalScrollBar != null) { setDragAmount(verticalScrollBar.value); }
	}

	/// <summary>Sets the scroll bar to the content's position.</summary>
	public void UpdateScrollbars() {
		if (verticalScrollBar != null) {
			float range = bounds.size.y - panel.clipSize.y;
			verticalScrollBar.value = range > 0f ? scrolled / range : 0f;
		}
	}

	/// <summary>How far the top of the content stands above the top of the window.</summary>
	float scrolled { get { return bounds.max.y - panel.clipMax.y; } }

	void setDragAmount(float amount) {
		float range = Mathf.Max(bounds.size.y - panel.clipSize.y, 0f);
		MoveRelative(new Vector3(0f, amount * range - scrolled, 0f));
	}
}
