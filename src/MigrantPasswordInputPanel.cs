/*
 * Accepts a migrant code typed by the player. Input is allowed only while at least two free homes
 * exist; otherwise the field and the decision button are hidden and a warning is shown. A code
 * that passes the local check is sent to MigrantData.ViewOne. The first returned character then
 * opens in a Registration profile, whose finish callback checks the home count again.
 */
using System.Collections.Generic;
using UnityEngine;

public class MigrantPasswordInputPanel : AbstractPanel
{
	public UILabel WarningLabel;
	public UIInput PasswordInputField;
	
	private bool isCanPasswordInput;
	public UIButton DecisionButton;
	
	private MigrantData migrantData;
	
	public void Initialize()
	{
		initialize();
		
		reflesh();
	}
	
	private void reflesh()
	{
		int freeCount = WorldData.Companys.Traveler.CountFreeHome;
		// For example, a CountFreeHome of 1 disables input and shows the warning, while 2 or more
		// enables input and clears the warning.
		if (freeCount >= 2)
		{
			isCanPasswordInput = true;
		}
		else
		{
			isCanPasswordInput = false;
		}
		
		if (WarningLabel != null)
		{
			string message = null;
			if (!isCanPasswordInput)
				message = SystemText.MigrantPasswordCanNotInput.GetText();
			WarningLabel.text = message;
		}
		
		if (PasswordInputField != null)
		{
			// Clears any previously typed code on each refresh.
			PasswordInputField.value = null;
			PasswordInputField.gameObject.SetActive(isCanPasswordInput);
		}
		
		if (DecisionButton != null)
			DecisionButton.gameObject.SetActive(isCanPasswordInput);
	}
	
	/// <summary>
	/// 決定
	/// </summary>
	public void DecisionButtonClick()
	{
		playSE("se_ok");
		
		string password = PasswordInputField != null ? PasswordInputField.value : null;
		
		// A code that fails the local check shows an error without any network request.
		if (CompanyTraveler.CheckMakeGuestPassword(password))
		{
			// 通信開始
			startViewOne(password);
		}
		else
		{
			// 通信せずに入力エラー。
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.MigrantPasswordError.GetText(), new AlertPanel.ButtonParam[]{ new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green) });
		}
	}
	
	private void startViewOne(string pass)
	{
		// Only one lookup runs at a time, and the field is reset after a successful hand-off so a
		// new lookup can start.
		if (migrantData == null)
		{
			migrantData = MigrantData.ViewOne( pass
											, new MigrantData.CallbackSuccess(successViewOne)
											, new MigrantData.CallbackFailed(errorViewOne));
		}
	}
	
	/// <summary>
	/// 認証完了（入門申請を表示）
	/// </summary>
	private void successViewOne()
	{
		if (migrantData != null)
		{
			List<MigrantData.MigrantCharacter> list = migrantData.ListMigrants;
			if (list != null && list.Count > 0)
			{
				MigrantData.MigrantCharacter mc = list[0];
				if (mc != null)
				{
					Root.AddMigrantCharacterProfilePanel( migrantData
														, mc
														, MigrantCharacterProfilePanel.Modes.Registration
														, registrationSuccess );
					// Cleared so that another code can be looked up later.
					migrantData = null;
					return;
				}
			}
		}
		// Falls through to the same error alert when no data or no character came back.
		errorViewOne();
	}
	
	// 認証に失敗しました（通信エラー）
	private void errorViewOne()
	{
		string message = SystemText.MigrantPasswordError.GetText();
		// The OK button closes this input panel.
		Root.AddAlertPanel( AbstractRoot.AlertType.Normal
						  , message
						  , new AlertPanel.ButtonParam[]{
						  		new AlertPanel.ButtonParam( SystemText.OK.GetText()
															, this.gameObject
															, "CloseButtonClick"
															, true
															, AtlasImage.button_foot_green )} );
	}
	
	// 入門成功（閉じたら入門制限になっている。）
	private void registrationSuccess()
	{
		// Checks the free homes again after a registration, which may now block further input.
		reflesh();
	}
}
