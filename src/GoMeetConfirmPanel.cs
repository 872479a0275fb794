/// <summary>
/// 会いに行く確認. 道具を使って相手のいる所へ移動する.
/// </summary>
public class GoMeetConfirmPanel : ItemUseConfirmPanel
{
	/// <summary>
	/// Builds the question from the target's current area name and hands it, with the Use label, to
	/// the base confirmation setup.
	/// </summary>
	public void Initialize(AnimalData target, ItemData item, UseDelegate useDelegate)
	{
		string message = string.Format(SystemText.AutoMoveConfirmFormat.GetText(), AreaData.GetAreaName(target.NowArea));
		Initialize(item, useDelegate, null, SystemText.Use.GetText(), null, null, message);
	}
}
