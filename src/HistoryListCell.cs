/// <summary>
/// 歴史・記録の一行のセル
/// </summary>
public class HistoryListCell : AbstractListCell
{
	public UILabel WhenLabel;
	public UILabel MessageLabel;

	/// <summary>
	/// The time text is shown as given, while the message is passed through GetKinsokuText with its
	/// label before display.
	/// </summary>
	public void Initialize(string when, string message)
	{
		if (WhenLabel != null)
		{
			WhenLabel.text = when;
		}
		if (MessageLabel != null)
		{
			MessageLabel.text = GetKinsokuText(MessageLabel, message);
		}
	}
}
