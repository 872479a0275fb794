/// <summary>
/// メール内容表示パネル
/// </summary>
public class MailDetailsPanel : AbstractPanel
{
	public UILabel		SubjectLabel;
	public UILabel		DateLabel;
	public UILabel		BodyLabel;

	private MailPanel	parentPanel;

	/// <summary>
	/// Reads the parent's current mail on every access, so the labels show whatever the parent has
	/// selected at that moment.
	/// </summary>
	private MailData	currentMail{ get{ return parentPanel.CurrentMail; } }

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( MailPanel parentPanel, AbstractPanel.CloseDelegate closeDelegate = null )
	{
		addCommonParts( SystemText.TitleMessageDetails.GetText(), true, true );

		base.initialize();

		// Set before the labels are filled, because currentMail reads through parentPanel.
		this.parentPanel = parentPanel;
		this.closeDelegate = closeDelegate;

		if ( SubjectLabel != null )
		{
			SubjectLabel.text = currentMail.Subject;
		}

		if ( DateLabel != null )
		{
			string dateTime = currentMail.Date;
			DateLabel.text = string.Format( SystemText.RealDateFormat.GetText(), GameSystem.ChangeFormatDateStringJST2EST( dateTime ) );
		}

		if ( BodyLabel != null )
		{
			int bodyWidth = BodyLabel.width;
			string body = currentMail.Body;
			// Non-English text gets kinsoku line breaking; English text is wrapped by the label's
			// own Wrap.
			if( !LanguageSettings.IsEnglish )
			{
				BodyLabel.text = GetKinsokuText( BodyLabel, body );
			}
			else
			{
				string ret;
				BodyLabel.Wrap( body,out ret );
				BodyLabel.text = ret;
			}

			// The label is sized to its text and then given back its original width, so only its
			// height grows with a long body.
			BodyLabel.AssumeNaturalSize();
			BodyLabel.width = bodyWidth;
		}
	}

	public void ReplyButtonClick()
	{
		playSE( "se_ok" );

		// The parent is notified before this panel closes.
		parentPanel.OnReplyDetailsPanel();

		Close();
	}

	public void DeleteButtonClick()
	{
		playSE( "se_ok" );
		
		// No only closes the alert; Yes calls deleteMailButtonClick by name.
		Root.AddAlertPanel( AbstractRoot.AlertType.Normal,
									SystemText.MailDeleteConfirm.GetText(),
									new AlertPanel.ButtonParam[]
									{ new AlertPanel.ButtonParam( SystemText.No.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green ),
									  new AlertPanel.ButtonParam( SystemText.Yes.GetText(), gameObject, "deleteMailButtonClick", true, AtlasImage.button_foot_green ),
									},
									null, true
									);
	}
	private void deleteMailButtonClick()
	{
		playSE( "se_ok" );
		
		// The parent performs the deletion; this panel then closes.
		parentPanel.OnDeleteDetailsPanel();
		
		Close();
	}
}
