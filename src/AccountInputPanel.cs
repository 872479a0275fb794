/*
 * Lets a player sign in to an existing account or register a new one from a name and password
 * entry. DecisionButtonClick cleans and validates the input, then sends a create or login request.
 * The callbacks either move to character creation, ask for a server-side world recovery, or create
 * a LoadUserData that Update polls each frame until it finishes or fails. The request field blocks
 * further submissions while one is outstanding, and alert buttons clear it and re-enable the
 * fields. CheckInputNameAndPassword is public and static, and AccountSettingPanel also calls it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AccountInputPanel : AbstractPanel {

	public UIInput NameInputField;
	public UIInput PasswordInputField;

	/// <summary>
	/// Non-null while a request is outstanding or an alert reply is pending. DecisionButtonClick
	/// returns early until alreadyBackButton, closeOkButton or a plain login error sets it back to
	/// null.
	/// </summary>
	private HttpRequest request;

	private string inputName;
	private string inputPass;

	/// <summary>
	/// Chooses between CreateRequest and LoginRequest in DecisionButtonClick.
	/// </summary>
	private bool isNewEntry;

	/// <summary>
	/// Toggled by RereadCheckButtonClick. When set, a successful login deletes local save data even
	/// if the account name matches.
	/// </summary>
	private bool isReread;

	private LoadUserData loadUserData;
	/// <summary>
	/// Snapshot of the locally stored account, read just before login so onFinishLoginRequest1 can
	/// compare its user_name with the server's.
	/// </summary>
	private Dictionary<string, string> localAccount;

	// Finished
	private bool finished;

	public void Initialize() {
		base.initialize();

		this.loadUserData = null;
		this.localAccount = null;

		this.finished = false;
	}

	// Update is called once per frame
	void Update () {
		// Polling happens only after login or recovery has created a LoadUserData. Clearing the
		// field on both results stops further polling, so GameStart is called once.
		if(this.loadUserData != null) {
			switch(this.loadUserData.TestLoading(true)) {
				case LoadUserData.Result.Error:
					this.loadUserData = null;
					this.Root.AddAlertPanel(
						AbstractRoot.AlertType.Normal,
						SystemText.CommunicationError.GetText(),
						new AlertPanel.ButtonParam(SystemText.Back.GetText(), this.gameObject, "alreadyBackButton", true, AtlasImage.button_foot_green));
					break;
				case LoadUserData.Result.Finished:
					this.loadUserData.GameStart();
					this.loadUserData = null;
					break;
			}
		}
	}

	public void RereadCheckButtonClick() {
		this.playSE("se_ok");
		this.isReread = !this.isReread;
	}

	public void DecisionButtonClick() {

		if(this.finished) {
			return;
		}

		if(this.request != null) {
			return;
		}	

		if(this.NameInputField != null) {
			this.inputName = this.NameInputField.value;

			if(!string.IsNullOrEmpty(this.inputName)) {
				// Line breaks are stripped before validation and the request, so "ab\ncd" becomes
				// "abcd".
				this.inputName = this.inputName.Replace("\r", string.Empty).Replace("\n", string.Empty);
			}
		}

		if(this.PasswordInputField != null) {
			this.inputPass = this.PasswordInputField.value;

			if(!string.IsNullOrEmpty(this.inputPass)) {
				this.inputPass = this.inputPass.Replace("\r", string.Empty).Replace("\n", string.Empty);
			}
		}

		// The password is passed as its own confirmation, so the mismatch check cannot fail here.
		// A null result means the input is valid.
		string ErrorText = AccountInputPanel.CheckInputNameAndPassword(this.inputName, this.inputPass, this.inputPass);

		if(ErrorText == null) {
			// The fields stay locked while the request runs, and only alreadyBackButton or
			// closeOkButton unlock them again.
			this.NameInputField.enabled = false;
			this.PasswordInputField.enabled = false;

			if(this.isNewEntry) {
				this.request = new CreateRequest(
					this.inputName, this.inputPass,
					new HttpRequest.SuccessDelegate(this.onSuccessCreateRequest),
					new HttpRequest.ErrorDelegate(this.onErrorCreateRequest));
			}
			else {

				this.localAccount = WorldData.LoadLocalAccount();

				this.request = new LoginRequest(
					this.inputName, this.inputPass,
					new HttpRequest.SuccessDelegate(this.onFinishLoginRequest1),
					new HttpRequest.ErrorDelegate(this.onErrorLoginRequest));
			}
		}
		else {
			this.Root.AddAlertPanel(
				AbstractRoot.AlertType.Normal,
				ErrorText,
				new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "closeOkButton", true, AtlasImage.button_foot_green));
		}

		this.playSE("se_ok");
	}

	public override void Close() {

		// GoTitle is requested before the panel's own close runs.
		GameSystem.Instance.GoTitle();
		base.Close();
	}

	/// <summary>
	/// Allowed characters for names and passwords: ASCII letters, digits, underscore and hyphen.
	/// </summary>
	static string okCode = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_-";

	/// <summary>
	/// Checks run in a fixed order and the first failure's localized message is returned. For
	/// example, "bad name!" with an empty password reports the empty password, not the illegal
	/// character. Both length limits are 16 characters.
	/// </summary>
	public static string CheckInputNameAndPassword(string inputName, string inputPass, string inputConfirmPass) {
		if(string.IsNullOrEmpty(inputName) || inputName.Length == 0) {
			return SystemText.AccountInputNameEmpty.GetText();
		}
		else if(string.IsNullOrEmpty(inputPass) || inputPass.Length == 0) {
			return SystemText.AccountInputPasswordEmpty.GetText();
		}
		else if(inputName.Length > 16) {
			return string.Format(SystemText.AccountInputNameLimit.GetText(), 16);
		}
		else if(inputPass.Length > 16) {
			return string.Format(SystemText.AccountInputPasswordLimit.GetText(), 16);
		}
		else if(!testAccountCode(inputName)) {
			return SystemText.AccountInputNameIllegalCharacter.GetText();
		}
		else if(!testAccountCode(inputPass)) {
			return SystemText.AccountInputPasswordIllegalCharacter.GetText();
		}
		else if(!inputPass.Equals(inputConfirmPass)) {
			return SystemText.AccountInputNewPasswordMismatch.GetText();
		}

		return null;
	}
	/// <summary>
	/// Returns false at the first character not in okCode, so "ab-c" passes and "ab c" fails at the
	/// space. An empty string returns true, so callers must reject empty input first.
	/// </summary>
	private static bool testAccountCode(string str) {

		int Lenth = str.Length;
		for(int i = 0 ; i < Lenth ; ++i) {
			string Code = str.Substring(i, 1);

			if(AccountInputPanel.okCode.Contains(Code)) {
				continue;
			}
			else {
				return false;
			}
		}

		return true;
	}

	private void onSuccessCreateRequest(HttpRequest request) {

		// Setting finished blocks any further submission, even though request is not cleared on
		// this path.
		this.finished = true;
		GameSystem.Instance.LoadScene("CharacterCreate", 0.5f);
	}

	private void onErrorCreateRequest(HttpRequest request) {
		this.Root.AddAlertPanel(
			AbstractRoot.AlertType.Normal, SystemText.AccountInputNameOverlap.GetText(),
			new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "closeOkButton", true, AtlasImage.button_foot_green));
	}

	private void onFinishLoginRequest1(HttpRequest request) {

		this.finished = true;

		// Local save data is only considered when both the stored account and the response carry
		// user_name.
		if(this.localAccount != null && this.localAccount.ContainsKey("user_name")
		&& request.Response != null && request.Response.ContainsKey("user_name")) {

			// Names compare case-insensitively, so a local "Alice" and a server "alice" keep the
			// save unless isReread is set. A different name deletes it.
			if(this.isReread || !((string)request.Response["user_name"]).ToLower().Equals(this.localAccount["user_name"].ToLower())) {
				GameSystem.Instance.FileManager.DeleteLocalSaveData(true);
			}
		}

		// The reload happens after any deletion. If the loaded data has no enabled player, a world
		// recovery request is sent instead of loading user data.
		WorldData.Load(false);

		if(!HumanData.IsEnablePlayer) {
			this.request = new UserWorldRecovRequest(
				new HttpRequest.SuccessDelegate(this.onFinishRecovRequest),
				new HttpRequest.ErrorDelegate(this.onErrorRecovRequest));
            return;
		}

		this.loadUserData = new LoadUserData();
	}

	private void onFinishLoginRequest2(HttpRequest request) {

		this.request = new UserWorldRecovRequest(
			new HttpRequest.SuccessDelegate(this.onFinishRecovRequest),
			new HttpRequest.ErrorDelegate(this.onErrorRecovRequest));
	}

	private void onErrorLoginRequest(HttpRequest request) {

		// An "already signed in" refusal is recognised by its prefix. The message is cut to the
		// 14-character length of this text and compared, so "already login! (x)" matches, while a
		// shorter or different message falls through to the generic error.
		string alreadyLoginMessage = "already login!";

		string tempErrorMessage = null;
		if(request != null) {
			tempErrorMessage = request.ErrorMessage;

			if(tempErrorMessage != null && tempErrorMessage.Length > alreadyLoginMessage.Length) {
				tempErrorMessage = tempErrorMessage.Substring(0, alreadyLoginMessage.Length);
			}
		}

		// request stays non-null here, so input stays blocked until the player picks Login, which
		// sends a new request, or Close, which clears it through alreadyBackButton.
		if(!string.IsNullOrEmpty(tempErrorMessage) && tempErrorMessage == alreadyLoginMessage) {
			this.Root.AddAlertPanel(
				AbstractRoot.AlertType.Large,
				SystemText.LoginPowConfirm.GetText(),
				new AlertPanel.ButtonParam[] { 
					new AlertPanel.ButtonParam(SystemText.Login.GetText(), this.gameObject, "loginButtonClick", true, AtlasImage.button_foot_green),
					new AlertPanel.ButtonParam(SystemText.Close.GetText(), this.gameObject, "alreadyBackButton", true, AtlasImage.button_foot_green)
				}
			);
		}
		else {
			// Clearing request lets the player retry as soon as the alert is dismissed.
			this.request = null;

			this.Root.AddAlertPanel(
				AbstractRoot.AlertType.Normal, SystemText.LoginError.GetText(),
				new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "closeOkButton", true, AtlasImage.button_foot_green));
		}
	}

	/// <summary>
	/// alreadyBackButton and closeOkButton are reached by name through AlertPanel's SendMessage.
	/// Both clear request and unlock the fields, and they differ only in which alert-closing method
	/// they call.
	/// </summary>
	private void alreadyBackButton() {
		this.request = null;
		this.alertCloseButtonClick();
		this.NameInputField.enabled = true;
		this.PasswordInputField.enabled = true;
	}
	private void closeOkButton() {
		this.request = null;
		this.alertOKButtonClick();
		this.NameInputField.enabled = true;
		this.PasswordInputField.enabled = true;
	}

	private void onFinishRecovRequest(HttpRequest request) {
		// The local PC save is discarded before reloading, and IsLoadSaveDataFromServer is set. If
		// the reloaded data still has no enabled player, character creation starts instead of
		// LoadUserData.
		GameSystem.Instance.FileManager.DeleteLocalSavePC();

		WorldData.Load(false);

		WorldData.IsLoadSaveDataFromServer = true;

		if(!HumanData.IsEnablePlayer) {
			GameSystem.Instance.LoadScene("CharacterCreate", 0.5f);
            return;
		}

		this.loadUserData = new LoadUserData();
	}

	private void onErrorRecovRequest(HttpRequest request) {
		// Even when recovery fails, the local save is discarded and the flow continues into
		// character creation.
		GameSystem.Instance.FileManager.DeleteLocalSavePC();

		WorldData.IsLoadSaveDataFromServer = true;

		GameSystem.Instance.LoadScene("CharacterCreate", 0.5f);
	}
	
	private void loginButtonClick() {

		this.playSE("se_ok");

		// The stored login key is overwritten before the second login. On success,
		// onFinishLoginRequest2 goes straight to world recovery.
		PlayerPrefs.SetString("login_key", "New Global Session Key");
		this.request = new LoginRequest(
			this.inputName, this.inputPass,
			new HttpRequest.SuccessDelegate(this.onFinishLoginRequest2),
			new HttpRequest.ErrorDelegate(this.onErrorLoginRequest));
	}
}
