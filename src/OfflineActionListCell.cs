/// <summary>
/// 配置の結果セル
/// </summary>
[UnityEngine.RequireComponent(typeof(OfflineActionInfoDrawer))]
public class OfflineActionListCell : AbstractListCell
{
	private OfflineActionListPanel parentPanel;
	private OfflineData.OfflineInfo info;

	/// <summary>
	/// 情報
	/// </summary>
	public OfflineData.OfflineInfo Info { get { return info; } }

	/// <summary>
	/// 初期化する
	/// </summary>
	public void Initialize(OfflineActionListPanel parentPanel, OfflineData.OfflineInfo info)
	{
		this.parentPanel = parentPanel;
		this.info = info;
		// Drawing is handed to the OfflineActionInfoDrawer that RequireComponent guarantees on the
		// same object.
		this.GetComponent<OfflineActionInfoDrawer>().Initialize(info);
	}

	/// <summary>
	/// このCellが選ばれた時
	/// </summary>
	public override void OnClick()
	{
		// The base click runs first, then the panel receives this cell and can read its Info.
		base.OnClick();
		parentPanel.SelectCell(this);
	}
}
