/*
 * Shows one migrant character's model and details in one of three modes, and each mode sets the
 * title, the confirmation message and the decision button text. In Registration mode the decision
 * button starts guest registration by code, in PasswordIssue mode it opens the issue confirmation
 * panel, and in Registered mode it does nothing. The model drawer is disabled while an alert or
 * child panel covers it, and it is re-enabled when that closes or when the model finishes loading.
 * The finished delegate is invoked at most once and then cleared.
 */
using UnityEngine;

[RequireComponent(typeof(HumanModelDrawer))]
[RequireComponent(typeof(MigrantCharacterInfoDrawer))]
public class MigrantCharacterProfilePanel : AbstractPanel
{
	public enum Modes
	{
		Registered,		// 登録済み
		Registration,	// 新規入門
		PasswordIssue,	// 入門許可証発行
	}
	
	public delegate void FinishedDelegate();
	protected FinishedDelegate finishedDelegate;
	
	public UILabel MessageLabel;
	public GameObject MessageObject;
	public UIButton DecisionButton;
	
	/// <summary>
	/// Indexed by the Modes value, and only the object at the current mode's index is active.
	/// </summary>
	public GameObject[] ModeOnlyObjects = new GameObject[EnumUtility.Length<Modes>()];
	
	private bool isRegistered { get { return this.mode == Modes.Registered; } }
	private bool isRegistration { get { return this.mode == Modes.Registration; } }
	private bool isPasswordIssue { get { return this.mode == Modes.PasswordIssue; } }
	
	private Modes mode;
	
	private MigrantData migrantData;
	private MigrantData.MigrantCharacter character;
	
	/// <summary>
	/// Looked up with GetComponent on every access; RequireComponent keeps the component on the
	/// object.
	/// </summary>
	private HumanModelDrawer modelDrawer { get { return GetComponent<HumanModelDrawer>(); } }
	
	public void Initialize(MigrantData md, MigrantData.MigrantCharacter mc, Modes mode, FinishedDelegate finishedDelegate = null)
	{
		// A null character only logs an error, and none of the panel state is set.
		if (mc != null)
		{
			this.migrantData = md;
			this.character = mc;
			this.mode = mode;
			this.finishedDelegate = finishedDelegate;
			
			initialize();
			
			string title, message, decision;
			switch (mode)
			{
			// Unknown values are treated as Registered, which has no message and no decision
			// button.
			default:
			case Modes.Registered:
				title = SystemText.MigrantCharacterListTitle.GetText();
				message = null;
				decision = null;
				break;
			case Modes.Registration:
				title = SystemText.MigrantPasswordInput.GetText();
				message = SystemText.MigrantPasswordInputCofirm.GetText();
				decision = SystemText.Receiving.GetText();
				break;
			case Modes.PasswordIssue:
				title = SystemText.MigrantPasswordIssue.GetText();
				message = SystemText.MigrantPasswordIssueConfirm.GetText();
				decision = SystemText.Issue.GetText();
				break;
			}
			addCommonParts(title, true, true);
			
			if (MessageLabel != null)
				MessageLabel.text = message;
			// The message object is shown only when the mode supplies a message, so Registered
			// mode hides it.
			if (MessageObject != null)
				MessageObject.SetActive(message != null);
			
			if (DecisionButton != null)
			{
				bool useDecision = decision != null;
				DecisionButton.gameObject.SetActive(useDecision);
				if (useDecision)
				{
					UILabel decisionLabel = DecisionButton.GetComponentInChildren<UILabel>();
					if (decisionLabel != null)
						decisionLabel.text = decision;
				}
			}
			
			// reloadModel disables the drawer before loading, so the model stays hidden until
			// modelLoaded enables it.
			reloadModel();
			
			MigrantCharacterInfoDrawer infoDrawer = GetComponent<MigrantCharacterInfoDrawer>();
			if (infoDrawer != null)
				infoDrawer.Initialize(mc);
			
			// For example, in PasswordIssue mode (index 2) only ModeOnlyObjects[2] is active, and
			// entries 0 and 1 are deactivated.
			for (int i = 0; i < ModeOnlyObjects.Length; i++)
			{
				GameObject target = ModeOnlyObjects[i];
				if (target != null)
					target.SetActive(i == (int)mode);
			}
		}
		else
		{
			Debug.LogError("MigrantCharacter is not found");
		}
	}
	
	private void loadModel()
	{
		if (modelDrawer != null)
		{
			modelDrawer.Initialize( character.GetAppearanceData()
								  , character.CostumeId
								  , character.GetAccessoryData()
								  , character.GetFaceBaseType
								  , character.GetFacePartsType
								  , modelLoaded );
			// The loading panel is added after the load request and is removed in modelLoaded.
			addNowLoadingPanel();
		}
	}
	
	private void modelLoaded(AnimalModelDrawer amd)
	{
		setEnabledModel(true);
		removeNowLoadingPanel();
	}
	
	private void reloadModel()
	{
		setEnabledModel(false);
		loadModel();
	}
	
	private void setEnabledModel(bool enabled)
	{
		if (modelDrawer != null)
			modelDrawer.enabled = enabled;
	}
	
	protected override void alertCloseButtonClick()
	{
		base.alertCloseButtonClick();
		
		// Re-enables the model once the copy alert is dismissed, because CopyButtonClick disabled
		// it.
		setEnabledModel(true);
	}
	
	// 終了
	private void finished()
	{
		if (finishedDelegate != null)
		{
			finishedDelegate();
			// Cleared after the call, so later close paths do not invoke the delegate again.
			finishedDelegate = null;
		}
	}
	
	private void finishButtonClick()
	{
		finished();
		// finished runs before CloseButtonClick, so the caller is notified before the panel
		// closes.
		CloseButtonClick();
	}
	
#region Decision
	
	public void DecisionButtonClick()
	{
		playSE("se_ok");
		
		switch (this.mode)
		{
		case Modes.Registered:
		default:
			break;
		case Modes.Registration:
			makeGuestStart();
			break;
		case Modes.PasswordIssue:
			passwordIssueConfirm();
			break;
		}
	}
	
	public void CopyButtonClick()
	{
		playSE("se_ok");
		
		// Copies the character's code, then disables the model while the alert covers it.
		UuidPlugin.SetClipBoard(this.character.Code);
		
		setEnabledModel(false);
		Root.AddAlertPanel( AbstractRoot.AlertType.Small
						  , SystemText.CopyPasswordToClipBoard.GetText()
						  , new AlertPanel.ButtonParam( SystemText.OK.GetText()
													  , this.gameObject
													  , "alertCloseButtonClick"
													  , true
													  , AtlasImage.button_foot_green ) );
	}
	
	// 入門許可証発行開始
	private void passwordIssueConfirm()
	{
		playSE("se_ok");
		
		Root.AddMigrantPasswordIssueConfirmPanel( this.migrantData
												, this.character
												, new MigrantPasswordIssueConfirmPanel.FinishedDelegate(migrantPasswordIssueFinished)
												, new AbstractPanel.CloseDelegate(migrantPasswordIssueConfirmPanelClosed) );
		
		// The model stays disabled while the confirm panel is open, and
		// migrantPasswordIssueConfirmPanelClosed re-enables it.
		setEnabledModel(false);
	}
	
	// 入門許可証発行終了
	private void migrantPasswordIssueFinished()
	{
		finished();
		// Reached from the confirm panel's finished callback after a code has been issued, so the
		// caller's delegate runs before this profile closes.
		Close();
	}
	
	private void migrantPasswordIssueConfirmPanelClosed()
	{
		setEnabledModel(true);
	}
	
	private bool makeGuestStart()
	{
		// MakeGuest reports whether the request started. The model is hidden only in that case,
		// and makeGuestFinished later reports the outcome.
		if (WorldData.Companys.Traveler.MakeGuest(this.character.Code, makeGuestFinished))
		{
			setEnabledModel(false);
			return true;
		}
		return false;
	}
	
	private void makeGuestFinished(HumanData newTraveler)
	{
		// A null traveler counts as a failure and shows the communication error.
		if (newTraveler != null)
		{
			// The OK button of the success alert calls finishButtonClick by name, which notifies
			// the caller and then closes the panel.
			string message = string.Format(SystemText.MigrantPasswordInputSuccess.GetText(), newTraveler.FullName);
			Root.AddAlertPanel( AbstractRoot.AlertType.Small
							  , message
							  , new AlertPanel.ButtonParam[]{
							  		new AlertPanel.ButtonParam( SystemText.OK.GetText()
																, this.gameObject
																, "finishButtonClick"
																, true
																, AtlasImage.button_foot_green )} );
		}
		else
		{
			errorMigrant();
		}
	}
	
	private void errorMigrant()
	{
		setEnabledModel(false);
		
		string message = SystemText.CommunicationError.GetText();
		// The OK button closes this panel through CloseButtonClick, so the model is left disabled.
		Root.AddAlertPanel( AbstractRoot.AlertType.Normal
						  , message
						  , new AlertPanel.ButtonParam[]{
						  		new AlertPanel.ButtonParam( SystemText.OK.GetText()
															, this.gameObject
															, "CloseButtonClick"
															, true
															, AtlasImage.button_foot_green )} );
	}
#endregion
	
}
