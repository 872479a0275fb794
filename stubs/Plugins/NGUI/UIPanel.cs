// Stand-in for NGUI's UIPanel: a layer of widgets with its depth and alpha, and a clip rectangle (centre + offset,
// size, in the panel's own space) that scroll views move; nothing is drawn. A panel that clips (mClipping) hides the
// widgets that lie outside the rectangle.
using UnityEngine;

public class UIPanel : UIRect {
	public delegate void OnClippingMoved(UIPanel panel);

	public OnClippingMoved onClipMove;

	[SerializeField] int mDepth;
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector2 mClipCenter = Vector2.zero;
	[SerializeField] Vector2 mClipSize = new Vector2(300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	[SerializeField] bool mClipping;

	public int depth { get { return mDepth; } set { mDepth = value; } }
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	internal Vector2 clipSize { get { return mClipSize; } }

	/// <summary>Whether a point of the panel's space lies where the panel shows it: anywhere, unless it clips.</summary>
	public bool InView(Vector3 p) {
		Vector2 lo = clipMin, hi = clipMax;
		return !mClipping || p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y;
	}

	/// <summary>Shifts the clip rectangle (a scroll view does, moving the other way) and tells onClipMove.</summary>
	internal Vector2 clipOffset {
		get { return mClipOffset; }
		set {
			mClipOffset = value;
			onClipMove?.Invoke(this);
		}
	}

	/// <summary>Bottom-left and top-right of the clip rectangle in the panel's space.</summary>
	internal Vector2 clipMin { get { return mClipCenter + mClipOffset - mClipSize * 0.5f; } }
	internal Vector2 clipMax { get { return mClipCenter + mClipOffset + mClipSize * 0.5f; } }

	/// <summary>The clip rectangle's corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] worldCorners {
		get {
			Vector2 lo = clipMin, hi = clipMax;
			return new[] {
				transform.TransformPoint(new Vector3(lo.x, lo.y, 0f)),
				transform.TransformPoint(new Vector3(lo.x, hi.y, 0f)),
				transform.TransformPoint(new Vector3(hi.x, hi.y, 0f)),
				transform.TransformPoint(new Vector3(hi.x, lo.y, 0f)),
			};
		}
	}

	/// <summary>How far content spanning min..max (panel space) must move to sit right in the clip rectangle:
	/// content smaller than the rectangle stays inside it, larger content covers it.</summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max) {
		Vector2 lo = clipMin, hi = clipMax;
		return new Vector3(constrain(min.x, max.x, lo.x, hi.x), constrain(min.y, max.y, lo.y, hi.y), 0f);
	}

	static float constrain(float min, float max, float areaMin, float areaMax) {
		bool fits = max - min <= areaMax - areaMin;
		if (fits ? min < areaMin : min > areaMin) { return areaMin - min; }
		if (fits ? max > areaMax : max < areaMax) { return areaMax - max; }
		return 0f;
	}
}
