/*
 * Confirms issuing a migrant code for one character and then shows the issued code. reflesh reads
 * the player's count of the passport item and draws either the confirm state or, after a request
 * succeeds, the finished state with the code. Issuing needs at least one passport; without one a
 * shop button appears, and closing the shop redraws the panel. A successful request stores the
 * returned character, deducts one passport and switches to the finished state; closing the panel
 * then calls the finished delegate once.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ItemInfoDrawer))]
public class MigrantPasswordIssueConfirmPanel : AbstractPanel
{
	public delegate void FinishedDelegate();
	
	protected FinishedDelegate finishedDelegate;
	
	public GameObject ConfirmObject;
	public GameObject FinishedObject;
	
	public UILabel MessageLabel;
	public UILabel WarningLabel;
	public GameObject IssueButton;
	public GameObject ShopButton;
	
	public UILabel CodeLabel;
	
	private MigrantData migrantData;
	private MigrantData.MigrantCharacter character;
	
	private MigrantData request;
	private MigrantData.MigrantCharacter requestCharacter;
	
	private ItemData passport;
	/// <summary>
	/// The finished state is defined by having a returned character, not by a separate flag.
	/// </summary>
	private bool isFinished { get { return requestCharacter != null; } }
	private string code { get { return requestCharacter != null ? requestCharacter.Code : null; } }
	/// <summary>
	/// Needs both an existing item and a positive count. A count of 0 hides the issue button and
	/// shows the shop button.
	/// </summary>
	private bool isHavePassport { get { return this.passport.IsExist && this.passport.Count > 0; } }
	
	public void Initialize(MigrantData md, MigrantData.MigrantCharacter mc, FinishedDelegate finishedDelegate, CloseDelegate closeDelegate = null)
	{
		this.migrantData = md;
		this.character = mc;
		this.closeDelegate = closeDelegate;
		this.finishedDelegate = finishedDelegate;
		
		initialize();
		
		reflesh();
	}
	
	private void reflesh()
	{
		// Rebuilt on every refresh, so the count includes any purchases made in the shop.
		passport = new ItemData(4750, playerData.CountItem(4750));
		
		ItemInfoDrawer itemInfo = GetComponent<ItemInfoDrawer>();
		if (itemInfo != null)
			itemInfo.Initialize(passport);
		
		if (ConfirmObject != null)
			ConfirmObject.SetActive(!isFinished);
		if (FinishedObject != null)
			FinishedObject.SetActive(isFinished);
		
		if (!isFinished)
		{
			if (MessageLabel != null)
			{
				string message = string.Format(SystemText.MigrantPasswordIssueConfirmMessage.GetText(), passport.Name, character.FullName);
				// The message is wrapped in the default colour code and closed with "[-]".
				MessageLabel.text = AbstractRoot.DefaultTextColorHex + message + "[-]";
			}
			
			if (WarningLabel != null)
			{
				if (isHavePassport)
				{
					var mds = migrantData?.ListMigrants;
					// Matches by full name. If the migrant list already holds a character with the
					// same name, a different warning is shown in the warning colour.
					if (mds != null && mds.FindIndex(f => f.FullName.Equals(character.FullName)) >= 0)
					{
						WarningLabel.text = SystemText.MigrantPasswordIssueConfirmWarning3.GetText();
						WarningLabel.color = AbstractRoot.WarningTextColor;
					}
					else
					{
						WarningLabel.text = SystemText.MigrantPasswordIssueConfirmWarning1.GetText();
						WarningLabel.color = AbstractRoot.DefaultTextColor;
					}
				}
				else
				{
					WarningLabel.text = string.Format(SystemText.MigrantPasswordIssueConfirmWarning2.GetText(), passport.Name);
					WarningLabel.color = AbstractRoot.WarningTextColor;
				}
			}
			
			if (IssueButton != null)
				IssueButton.SetActive( isHavePassport );
			if (ShopButton != null)
				ShopButton.SetActive( !isHavePassport );
			
			// No code exists before issuing, so the code label is cleared.
			if (CodeLabel != null)
				CodeLabel.text = null;
		}
		else
		{
			if (MessageLabel != null)
			{
				string message = string.Format(SystemText.MigrantPasswordIssueSuccess.GetText(), character.FullName);
				// Adds a line in the warning colour with the copy prompt after the success text.
				message += AbstractRoot.WarningTextColorHex + "\n" + SystemText.CopyTapMessage.GetText() + "[-]";
				MessageLabel.text = AbstractRoot.DefaultTextColorHex + message + "[-]";
			}
			
			if (WarningLabel != null)
				WarningLabel.text = null;
			
			if (CodeLabel != null)
				CodeLabel.text = code;
		}
	}
	
	public void IssueButtonClick()
	{
		// Skipped when the code is already issued, when there is no passport or while a request is
		// pending, so repeated taps send only one request. The sound plays in every case.
		if (!isFinished && isHavePassport && request == null)
			request = MigrantData.Append( character
										, new MigrantData.CallbackSuccess(successMigrant)
										, new MigrantData.CallbackFailed(errorMigrant) );
		
		playSE("se_ok");
	}
	
	public void ShopButtonClick()
	{
		Root.AddShopPanel(117, shopClosed);
		playSE("se_ok");
	}
	
	private void shopClosed()
	{
		reflesh();
	}
	
	private void successMigrant()
	{
		if (request != null)
		{
			var mcs = request.ListMigrants;
			if (mcs != null && mcs.Count > 0)
			{
				MigrantData.MigrantCharacter newMigrantCharacter = mcs[0];
				if (newMigrantCharacter != null)
				{
					// Storing the returned character switches the panel to the finished state, and
					// one passport is then deducted locally.
					this.requestCharacter = newMigrantCharacter;
					
					// 入門許可証を使用
					playerData.AddItem(4750, -1);
					
					reflesh();
					return;
				}
			}
		}
		
		// A missing or empty response is reported as a communication error, and its OK button
		// closes this panel.
		errorMigrant();
	}
	
	/// <summary>
	/// 認証に失敗しました（通信エラー）
	/// </summary>
	private void errorMigrant()
	{
		string message = SystemText.CommunicationError.GetText();
		Root.AddAlertPanel( AbstractRoot.AlertType.Normal
						  , message
						  , new AlertPanel.ButtonParam[]{
						  		new AlertPanel.ButtonParam( SystemText.OK.GetText()
															, this.gameObject
															, "CloseButtonClick"
															, true
															, AtlasImage.button_foot_green )} );
	}
	
	public void CopyButtonClick()
	{
		// Does nothing until a code has been issued.
		if (code != null)
		{
			UuidPlugin.SetClipBoard(code);
			Root.AddAlertPanel(AbstractRoot.AlertType.Small, SystemText.CopyPasswordToClipBoard.GetText(), new AlertPanel.ButtonParam(SystemText.OK.GetText(), this.gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green));
			playSE("se_ok");
		}
	}
	
	public override void CloseButtonClick()
	{
		// The finished delegate fires only when the panel closes after a successful issue, and it
		// is cleared so it runs once.
		if (isFinished)
		{
			if (finishedDelegate != null)
			{
				finishedDelegate();
				finishedDelegate = null;
			}
		}
		
		base.CloseButtonClick();
	}
}
