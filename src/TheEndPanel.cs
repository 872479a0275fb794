/// <summary>
/// 終わり. 画面に触れるとタイトルへ戻る流れに進む.
/// </summary>
public class TheEndPanel : AbstractPanel
{
	public UILabel MessageLabel;

	public void Initialize(CloseDelegate closeDelegate)
	{
		this.closeDelegate = closeDelegate;
		base.initialize();
	}

	/// <summary>
	/// Any tap closes the panel, and what follows is left to the close callback given to
	/// Initialize.
	/// </summary>
	public void ScreenButtonClick()
	{
		playSE("se_ok");
		Close();
	}
}
