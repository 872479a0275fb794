using UnityEngine;

/// <summary>
/// 画面を一色で覆う暗転パネル. パネルの FadeIn で覆い, FadeOut で消える.
/// </summary>
public class FadePanel : AbstractPanel {

	private Color color = Color.black;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="color">覆う色</param>
	public void Initialize(Color color) {
		this.color = color;
		initialize();
	}

	protected override void addMaskCollider() {
		addMaskCollider(color);
	}
}
