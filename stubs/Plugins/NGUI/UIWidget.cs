// Stand-in for NGUI's UIWidget: a rectangle of the UI (pivot at its centre) with colour, depth and size; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect {
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }

	/// <summary>Fits the object's box collider, if it has one, to the widget's rectangle.</summary>
	public void ResizeCollider() {
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null) {
			box.center = Vector3.zero;
			box.size = new Vector3(mWidth, mHeight, box.size.z);
		}
	}
}
