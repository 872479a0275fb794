// Stand-in for NGUI's UIRect: the base of widgets and panels, with an alpha and anchors that are held, not laid out.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
	[Serializable]
	public class AnchorPoint {
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }

	/// <summary>Nothing is laid out here, so there is no anchored rectangle to bring up to date.</summary>
	public void ResetAndUpdateAnchors() {}
}
