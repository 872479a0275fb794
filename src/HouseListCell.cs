/// <summary>
/// 集合住宅の家のセル
/// </summary>
public class HouseListCell : AbstractListCell
{
	public UILabel AreaLabel;
	public UILabel LeaderLabel;

	private HouseListPanel parentPanel;
	private int index;

	public int Index { get { return index; } }

	/// <summary>
	/// Stores the row index that SelectCell reports back; a house without a leader shows the
	/// no-person text.
	/// </summary>
	public void Initialize(HouseListPanel parentPanel, int index, AreaName house, HumanData leader)
	{
		this.parentPanel = parentPanel;
		this.index = index;
		if (AreaLabel != null)
		{
			AreaLabel.text = AreaData.GetAreaName(house);
		}
		if (LeaderLabel != null)
		{
			LeaderLabel.text = (leader != null) ? leader.FullName : SystemText.NonePerson.GetText();
		}
	}

	/// <summary>
	/// Hands the click to the owning panel set in Initialize.
	/// </summary>
	public override void OnClick()
	{
		base.OnClick();
		parentPanel.SelectCell(this);
	}
}
