/*
 * Shows one active notice of the given category that has not been shown before, and records its ID
 * at once so it is not picked again; with no such notice the panel closes straight away. The guide
 * button opens the notice's detailed guide only when the notice names one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 店の案内. まだ見せていない店のお知らせを一つ出す.
/// </summary>
public class ShopGuidePanel : AbstractPanel
{
	public UILabel MessageLabel;

	private MasterLocalNotice notice;

	public void Initialize(MasterLocalNotice.CategoryType category)
	{
		initialize();

		List<uint> shown = GameSystem.Instance.GetNoticeInfo();
		notice = Master.GetNoticeRecord(f => f.GetCategory == category && f.IsActiveDate && !shown.Contains(f.NoticeId));
		if (notice == null)
		{
			// 案内することがない
			Close();
			return;
		}
		GameSystem.Instance.SaveNoticeInfo(notice.NoticeId);

		if (MessageLabel != null)
		{
			MessageLabel.text = GetKinsokuText(MessageLabel, notice.Message);
		}
	}

	/// <summary>
	/// 詳しい案内を開く
	/// </summary>
	public void GuideButtonClick()
	{
		if (notice != null && notice.GuideId != 0)
		{
			playSE("se_ok");
			Root.AddGuidePanel(notice.GuideId);
		}
	}
}
