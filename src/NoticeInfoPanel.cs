/*
 * Shows one local notice's message and display date. The link button is shown only when the notice
 * has a URL, and clicking it opens that URL in a web panel.
 */
using UnityEngine;

/// <summary>
/// 運営からのお知らせ
/// </summary>
public class NoticeInfoPanel : AbstractPanel
{
	public UILabel MessageLabel;
	public UILabel DateLabel;
	public UIButton UrlButton;

	private MasterLocalNotice notice;

	public void Initialize(MasterLocalNotice notice, CloseDelegate closeDelegate = null)
	{
		initialize();
		this.notice = notice;
		this.closeDelegate = closeDelegate;
		addCommonParts(SystemText.Notice.GetText(), true, true);

		if (MessageLabel != null)
		{
			MessageLabel.text = GetKinsokuText(MessageLabel, notice.Message);
		}
		if (DateLabel != null)
		{
			DateLabel.text = notice.ViewDate;
		}
		if (UrlButton != null)
		{
			UrlButton.gameObject.SetActive(!string.IsNullOrEmpty(notice.Url));
		}
	}

	public void UrlButtonClick()
	{
		// Checked again on click, so a notice without a URL opens nothing. Initialize must run
		// first so that notice is set.
		if (!string.IsNullOrEmpty(notice.Url))
		{
			playSE("se_ok");
			Root.AddWebPanel(notice.Url);
		}
	}
}
