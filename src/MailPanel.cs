/*
 * Shows the gift box: unread, undeleted mails as list cells, rebuilt after a mailbox request to
 * the server finishes. Selecting a cell records it as the current mail and opens one details
 * panel. The reply and delete handlers act on that current mail, mark it read or deleted, clear it
 * and rebuild the list. Animals are paused while the box is open unless WorldData.IsMail already
 * reports a mail pause, and Close resumes only a pause that was started here.
 */
using UnityEngine;

/// <summary>
/// ギフトボックス(メール一覧). 贈り物は返信(受け取り)で手に入る.
/// </summary>
public class MailPanel : AbstractListPanel
{
	private MailData currentMail;
	private GameObject detailsPanel;
	private bool isPauseStart;

	/// <summary>
	/// 開いているメール
	/// </summary>
	public MailData CurrentMail
	{
		get { return currentMail; }
	}

	public void Initialize(CloseDelegate closeDelegate = null)
	{
		this.closeDelegate = closeDelegate;
		// isPauseStart remembers that this panel started the pause, so Close does not resume one
		// it did not start.
		if (!WorldData.IsMail)
		{
			WorldData.PauseAllAnimals(WorldData.PauseMode.Mail);
			isPauseStart = true;
		}
		addCommonParts(SystemText.Gift.GetText(), true, true);
		setNoCellLabelText(SystemText.ListNoCell.GetText());
		initialize();

		if (User.Mail == null)
		{
			User.LoadMail();
		}
		// サーバーに届いているメールを受け取ってから表示する
		addNowLoadingPanel();
		// The same callback handles success and failure, so the list is shown from the locally
		// held mail either way.
		new BonusRequest(BonusRequest.GiftMode.Mailbox, mailRequestFinished, mailRequestFinished);
	}

	private void mailRequestFinished(HttpRequest request)
	{
		removeNowLoadingPanel();
		RefleshCellList();
	}

	protected override void createCellList()
	{
		if (User.Mail != null)
		{
			foreach (MailData mail in User.Mail)
			{
				// Mails that are read or deleted get no cell.
				if (mail.IsReaded || mail.IsDelete)
				{
					continue;
				}
				GameObject obj = createCell();
				if (obj != null)
				{
					MailListCell cell = obj.GetComponent<MailListCell>();
					if (cell != null)
					{
						cell.Initialize(this, mail);
					}
				}
			}
		}
		updateNoCellLabel();
	}

	public void SelectCell(MailListCell cell)
	{
		// Clicks are ignored while a details panel is open. detailsPanelClosed clears the field so
		// that the next selection works.
		if (detailsPanel == null)
		{
			currentMail = cell.Mail;
			detailsPanel = Root.AddMailDetailsPanel(this, detailsPanelClosed);
		}
	}

	private void detailsPanelClosed()
	{
		detailsPanel = null;
	}

	/// <summary>
	/// 返信: 贈り物を受け取って既読にする
	/// </summary>
	public void OnReplyDetailsPanel()
	{
		if (currentMail == null)
		{
			return;
		}
		// Only the first matching kind is granted. A mail with none of these kinds is still marked
		// read.
		if (currentMail.IsItem)
		{
			playerData.AddItem(currentMail.Item);
			Root.AddItemGetPanel(currentMail.ItemId, ArticleType.Item, currentMail.Item.Count);
		}
		else if (currentMail.IsWeapon)
		{
			playerData.AddWeapon(currentMail.Weapon);
			Root.AddItemGetPanel(currentMail.WeaponId, ArticleType.Weapon, 1);
		}
		else if (currentMail.IsSkill)
		{
			playerData.AddSkill(currentMail.Skill);
			Root.AddItemGetPanel(currentMail.SkillId, ArticleType.Skill, 1);
		}
		User.SetReadedMail(currentMail.MessageId);
		// Cleared so that a second reply grants nothing.
		currentMail = null;
		RefleshCellList();
	}

	/// <summary>
	/// 削除
	/// </summary>
	public void OnDeleteDetailsPanel()
	{
		if (currentMail != null)
		{
			User.DeleteMail(currentMail.MessageId);
			currentMail = null;
			RefleshCellList();
		}
	}

	public override void Close()
	{
		if (isPauseStart)
		{
			isPauseStart = false;
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Mail);
		}
		base.Close();
	}
}
