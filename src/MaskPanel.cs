/// <summary>
/// Mask panel.
/// </summary>
public class MaskPanel : AbstractPanel
{
	private UISprite maskCollider;

	public void Initialize(float alpha = 0.5f)
	{
		base.initialize();
		// The default alpha of 0.5 makes the mask half transparent.
		panel.alpha = alpha;
		var tr = transform.FindChild("MaskCollider");
		if (tr != null) {
			maskCollider = tr.GetComponent<UISprite>();
		}
	}

	public void SetColor(UnityEngine.Color color)
	{
		// SetColor does nothing until Initialize has found a child named MaskCollider.
		if (maskCollider != null) {
			maskCollider.color = color;
		}
	}
}
