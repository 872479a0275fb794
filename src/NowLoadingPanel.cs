using UnityEngine;

/// <summary>
/// ロード中パネル. 画面を覆って操作を止める.
/// </summary>
public class NowLoadingPanel : AbstractPanel
{
	/// <summary>
	/// ロード中アイコン
	/// </summary>
	public GameObject Icon;
	public UILabel MessageLabel;

	private Color color;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="color">覆う色</param>
	/// <param name="iconPosition">アイコンの位置</param>
	public void Initialize(Color color, Vector3 iconPosition)
	{
		this.color = color;
		initialize();

		if (Icon != null)
		{
			Icon.transform.localPosition = iconPosition;
		}
		if (MessageLabel != null)
		{
			MessageLabel.text = SystemText.Loading.GetText();
		}
	}

	protected override void addMaskCollider()
	{
		addMaskCollider(color);
	}
}
