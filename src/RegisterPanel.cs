/// <summary>
/// 住民の登録簿
/// </summary>
public class RegisterPanel : HumanListPanel
{
	/// <summary>
	/// Fills the shared human list with every human from WorldData, titled with the People text.
	/// </summary>
	public void Initialize()
	{
		Initialize(WorldData.GetHumans(), SystemText.People.GetText());
	}
}
