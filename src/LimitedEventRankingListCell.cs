/// <summary>
/// 限定イベントランキング一覧用 項目
/// </summary>
public class LimitedEventRankingListCell : AbstractListCell
{
	public UILabel NameLabel;

	public UILabel RankLabel;

	public UILabel PointLabel;

	private LimitedEventRankingListPanel parentPanel;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( LimitedEventRankingListPanel parentPanel, string name, uint rank, uint point )
	{
		this.parentPanel = parentPanel;

		// Only rank numbers are compared, so any row whose rank equals the player's rank is tinted
		// as selected.
		if( parentPanel.PlayerRank == rank )
		{
			NGUIUtility.UIButtonChangeColor( gameObject, AbstractRoot.SelectedCellColor, false );
		}

		if ( NameLabel != null )
		{
			NameLabel.text = name;
		}
		if ( RankLabel != null )
		{
			// Rank and points are formatted through localized format strings, with the number as
			// the only argument.
			RankLabel.text = string.Format( SystemText.RankFormat.GetText(), rank );
		}
		if ( PointLabel != null )
		{
			PointLabel.text = string.Format( SystemText.PointFormat.GetText(), point );
		}
	}

	/// <summary>
	/// クリック押下
	/// </summary>
	public override void OnClick()
	{
		base.OnClick();

		// The parent panel decides what selecting a row does; the base OnClick runs first.
		parentPanel.SelectCell( this );
	}
}
