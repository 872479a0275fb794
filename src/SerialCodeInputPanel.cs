/*
 * Takes a typed code, sends it to the server and, on success, opens the mail panel where the
 * reward arrives. Initialize pauses all animals in menu mode unless a menu is already up, and
 * remembers that it did so, so Close resumes only a pause this panel started. Empty input is
 * rejected without a request, and every server error shows the same alert.
 */
using UnityEngine;

/// <summary>
/// シリアルコードの入力. 特典はギフトボックスに届く.
/// </summary>
public class SerialCodeInputPanel : AbstractPanel
{
	public UIInput SerialCodeInputField;

	private bool isPauseStart;

	public void Initialize()
	{
		initialize();
		if (!WorldData.IsMenu)
		{
			WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
			isPauseStart = true;
		}
		if (SerialCodeInputField != null)
		{
			SerialCodeInputField.value = null;
		}
	}

	public void DecisionButtonClick()
	{
		// A missing field or a null value gives null, and whitespace-only input trims to empty, so
		// both take the empty-code alert.
		string code = (SerialCodeInputField != null && SerialCodeInputField.value != null) ? SerialCodeInputField.value.Trim() : null;
		if (string.IsNullOrEmpty(code))
		{
			playSE("se_cancel");
			showAlert(SystemText.SerialCodeEmpty);
			return;
		}
		playSE("se_ok");
		addNowLoadingPanel();
		new SerialCodeRequest(code, serialCodeSuccess, serialCodeError);
	}

	private void serialCodeSuccess(HttpRequest request)
	{
		removeNowLoadingPanel();
		// 特典はギフトボックスに届いたので, 受け取りに行く
		Root.AddMailPanel();
		Close();
	}

	/// <summary>
	/// An unknown or used code, or a failed request, gets the same alert.
	/// </summary>
	private void serialCodeError(HttpRequest request)
	{
		removeNowLoadingPanel();
		showAlert(SystemText.SerialCodeError);
	}

	private void showAlert(SystemText text)
	{
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, text.GetText(),
			new AlertPanel.ButtonParam(SystemText.OK.GetText(), null, null, true, AtlasImage.button_foot_green));
	}

	public override void Close()
	{
		if (isPauseStart)
		{
			isPauseStart = false;
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
		}
		base.Close();
	}
}
