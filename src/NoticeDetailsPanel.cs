/*
 * Shows a notice title and body under the common header, with the body passed through
 * GetKinsokuText for its label. closeDelegate is kept for the base panel.
 */
using UnityEngine;

/// <summary>
/// お知らせの詳細
/// </summary>
public class NoticeDetailsPanel : AbstractPanel
{
	public UILabel TitleLabel;
	public UILabel DetailsLabel;

	public void Initialize(string title, string details, CloseDelegate closeDelegate = null)
	{
		initialize();
		this.closeDelegate = closeDelegate;
		addCommonParts(SystemText.TitleMessageDetails.GetText(), true, true);

		if (TitleLabel != null)
		{
			TitleLabel.text = title;
		}
		if (DetailsLabel != null)
		{
			DetailsLabel.text = GetKinsokuText(DetailsLabel, details);
		}
	}
}
