/// <summary>
/// ギブル購入の出場者セル
/// </summary>
public class GibbleListCell : AbstractListCell
{
	public UILabel NameLabel;
	/// <summary>
	/// 倍率
	/// </summary>
	public UILabel CompetitiveLabel;

	private GibbleListPanel parentPanel;
	private HumanData fighter;

	public HumanData Fighter { get { return fighter; } }

	/// <summary>
	/// Keeps the panel and fighter for the click handler. The odds are shown with one decimal
	/// place, so 12f reads "12.0", and an unassigned label is skipped.
	/// </summary>
	public void Initialize(GibbleListPanel parentPanel, HumanData fighter, float competitive)
	{
		this.parentPanel = parentPanel;
		this.fighter = fighter;
		if (NameLabel != null)
		{
			NameLabel.text = fighter.FullName;
		}
		if (CompetitiveLabel != null)
		{
			CompetitiveLabel.text = competitive.ToString("0.0");
		}
	}

	/// <summary>
	/// Forwards the click to the owning panel, which only works after Initialize has set
	/// parentPanel.
	/// </summary>
	public override void OnClick()
	{
		base.OnClick();
		parentPanel.SelectCell(this);
	}
}
