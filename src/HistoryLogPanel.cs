/// <summary>
/// 最期の後に流れる町の歴史
/// </summary>
public class HistoryLogPanel : HistoryListPanel
{
	/// <summary>
	/// The delegate is stored before the shared setup runs, so closing calls it.
	/// </summary>
	public void Initialize(CloseDelegate closeDelegate)
	{
		this.closeDelegate = closeDelegate;
		Initialize();
	}
}
