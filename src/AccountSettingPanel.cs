/*
 * Sets a name and password on the current account. A guest types a new name, while a registered
 * account keeps its name and must first enter the old password. Validation reuses
 * AccountInputPanel.CheckInputNameAndPassword with the real confirmation field. Input that passes
 * sends an AccRenameRequest, and on success the new credentials are stored through
 * WorldData.ChangeAccount.
 */
using UnityEngine;

public class AccountSettingPanel : AbstractPanel {

	public UIInput NameInputField;
	public UIInput OldPasswordInputField;
	public UIInput NewPasswordInputField;
	public UIInput NewPasswordInputConfirmField;

	private bool isGuest;

	private HttpRequest request;

	private string inputName;
	private string inputPass;

	/// <summary>
	/// Null for guests, so DecisionButtonClick skips the old-password comparison for them.
	/// </summary>
	private string oldInputPass {
		get {
			return (!this.isGuest && this.OldPasswordInputField != null)
				? this.OldPasswordInputField.value : null;
		}
	}
	private string newInputPass {
		get {
			return (this.NewPasswordInputField != null)
				? this.NewPasswordInputField.value : null;
		}
	}
	private string newInputConfirmPass {
		get {
			return (this.NewPasswordInputConfirmField != null)
				? this.NewPasswordInputConfirmField.value : null;
		}
	}

	public void Initialize(AbstractPanel.CloseDelegate closeDelegate = null) {

		this.addCommonParts(SystemText.AccountSetting.GetText());

		base.initialize();

		this.closeDelegate = closeDelegate;

		// Guests get an empty, editable name field and no old-password field. Registered accounts
		// see their name locked and must enter the old password.
		this.isGuest = WorldData.IsGuestAccount;

		if(!this.isGuest) {
			// Opening the panel with a registered account marks the MakeAccount achievement.
			WorldData.Achievement.SetComplete(AchievementData.Kind.MakeAccount);
		}

		if(this.NameInputField != null) {
			this.NameInputField.value = this.isGuest
				? null : WorldData.MyAccountName;
			this.NameInputField.enabled = this.isGuest;
		}
		if(this.OldPasswordInputField != null) {
			this.OldPasswordInputField.gameObject.SetActive(!this.isGuest);
		}
	}

	public void DecisionButtonClick() {
		// A request that is finished but not yet cleared does not block a new submission. Both
		// callbacks also reset request to null.
		if(this.request != null && !this.request.IsFinished) {
			return;
		}

		if(this.NameInputField != null && this.isGuest) {
			this.inputName = this.NameInputField.value;

			if(!string.IsNullOrEmpty(this.inputName)) {
				this.inputName = this.inputName.Replace("\r", string.Empty).Replace("\n", string.Empty);
			}
		}
		else {
			// Registered accounts always resubmit their current name, so only the password
			// changes.
			this.inputName = WorldData.MyAccountName;
		}

		this.inputPass = this.newInputPass;

		string errorText = null;

		// The old password must equal WorldData.MyAccountPass exactly. A mismatch reports that
		// error before the new values are checked.
		if(this.isGuest || (this.oldInputPass != null && this.oldInputPass.Equals(WorldData.MyAccountPass))) {
			errorText = AccountInputPanel.CheckInputNameAndPassword(this.inputName, this.inputPass, this.newInputConfirmPass);
		}
		else {
			errorText = SystemText.AccountInputOldPasswordMismatch.GetText();
		}

		if(errorText == null) {
			this.request = new AccRenameRequest(
				this.inputName, this.inputPass,
				new HttpRequest.SuccessDelegate(this.onFinishAccRenRequest),
				new HttpRequest.ErrorDelegate(this.onErrorAccRenRequest));
		}
		else {
			// エラー表示
			this.Root.AddAlertPanel(
				AbstractRoot.AlertType.Normal,
				errorText,
				new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green));
		}

		this.playSE("se_ok");
	}

	private void onFinishAccRenRequest(HttpRequest req) {
		this.request = null;
		// inputName and inputPass still hold the submitted values here, because
		// DecisionButtonClick ignores clicks while the request is unfinished.
		WorldData.ChangeAccount(this.inputName, this.inputPass);
		WorldData.Achievement.SetComplete(AchievementData.Kind.MakeAccount);
		// The OK button calls CloseButtonClick by name, closing this panel after the confirmation.
		this.Root.AddAlertPanel(
			AbstractRoot.AlertType.Normal, 
			SystemText.AccountInputFinished.GetText(),
			new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "CloseButtonClick", true, AtlasImage.button_foot_green));
	}

	private void onErrorAccRenRequest(HttpRequest req) {
		this.request = null;
		this.Root.AddAlertPanel(
			AbstractRoot.AlertType.Normal, 
			SystemText.AccountInputNameOverlap.GetText(),
			new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green));
	}

	public void ContactButtonClick() {

		this.playSE("se_ok");

		this.Root.AddWebPanel(GameSystem.URLType.Contact);
	}
}
