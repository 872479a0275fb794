/*
 * Sets the ranking nickname. The typed text is trimmed and checked locally, then sent with
 * RankingData.NicknameRequest. Only the success callback stores it in WorldData and closes the
 * panel. While a request is pending rankingData is non-null, which makes further Decide clicks do
 * nothing; both callbacks clear it.
 */
using UnityEngine;

/// <summary>
/// ランキングに出す名前(ニックネーム)の設定
/// </summary>
public class NicknameSettingPanel : AbstractPanel
{
	public UIInput NicknameInputField;

	private RankingData rankingData;
	private string inputNickname;

	public void Initialize()
	{
		initialize();
		if (NicknameInputField != null)
		{
			NicknameInputField.value = WorldData.MyNickname;
		}
	}

	public void DecisionButtonClick()
	{
		if (rankingData != null)
		{
			return;
		}
		// The trimmed text is kept in a field so that nicknameSuccess saves exactly what was sent.
		// Only emptiness and NicknameLimit are checked here.
		inputNickname = (NicknameInputField != null && NicknameInputField.value != null) ? NicknameInputField.value.Trim() : null;
		string errorMessage = null;
		if (string.IsNullOrEmpty(inputNickname))
		{
			errorMessage = SystemText.NicknameEmpty.GetText();
		}
		else if (inputNickname.Length > WorldData.NicknameLimit)
		{
			errorMessage = string.Format(SystemText.AccountInputNameLimit.GetText(), WorldData.NicknameLimit);
		}
		if (errorMessage != null)
		{
			playSE("se_cancel");
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, errorMessage,
				new AlertPanel.ButtonParam(SystemText.OK.GetText(), null, null, true, AtlasImage.button_foot_green));
			return;
		}

		playSE("se_ok");
		addNowLoadingPanel();
		rankingData = RankingData.NicknameRequest(inputNickname, nicknameSuccess, nicknameError);
	}

	private void nicknameSuccess()
	{
		removeNowLoadingPanel();
		rankingData = null;
		WorldData.UpdateNickname(inputNickname);
		Close();
	}

	private void nicknameError()
	{
		removeNowLoadingPanel();
		rankingData = null;
		// The panel stays open after an error, so the player can try again.
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.CommunicationError.GetText(),
			new AlertPanel.ButtonParam(SystemText.OK.GetText(), null, null, true, AtlasImage.button_foot_green));
	}
}
