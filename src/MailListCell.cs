/// <summary>
/// ギフトボックスのメールのセル
/// </summary>
public class MailListCell : AbstractListCell
{
	public UILabel SubjectLabel;
	public UILabel SenderLabel;
	public UILabel DateLabel;
	/// <summary>
	/// 贈り物が付いている印
	/// </summary>
	public UnityEngine.GameObject GiftObject;

	private MailPanel parentPanel;
	private MailData mail;

	public MailData Mail { get { return mail; } }

	/// <summary>
	/// Every widget is optional and a missing one is skipped. The date label gets the converted
	/// mail date through the localized format text.
	/// </summary>
	public void Initialize(MailPanel parentPanel, MailData mail)
	{
		this.parentPanel = parentPanel;
		this.mail = mail;
		if (SubjectLabel != null)
		{
			SubjectLabel.text = mail.Subject;
		}
		if (SenderLabel != null)
		{
			SenderLabel.text = mail.Sender;
		}
		if (DateLabel != null)
		{
			DateLabel.text = string.Format(SystemText.RealDateFormat.GetText(), GameSystem.ChangeFormatDateStringJST2EST(mail.Date));
		}
		if (GiftObject != null)
		{
			GiftObject.SetActive(mail.IsGift);
		}
	}

	/// <summary>
	/// The owning panel decides what happens; it ignores the click while a details panel is already
	/// open. Initialize must run first so parentPanel is set.
	/// </summary>
	public override void OnClick()
	{
		base.OnClick();
		parentPanel.SelectCell(this);
	}
}
