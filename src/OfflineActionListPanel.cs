/*
 * Lists the away actions as cells, lets the player start one through a yes/no alert, and pays out
 * the reward once its time is up. Initialize pauses the world animals and Close resumes them, so
 * the two must stay paired. Update redraws the current action every frame, so the countdown and
 * the finish button follow OfflineData's saved state.
 */
using UnityEngine;

/// <summary>
/// 留守中の行動の一覧. 一つ選んで始め, 終わったら報酬を受け取る.
/// </summary>
public class OfflineActionListPanel : AbstractListPanel
{
	/// <summary>
	/// 今している行動と残り時間
	/// </summary>
	public UILabel CurrentLabel;
	public UIButton FinishButton;

	private OfflineData.OfflineInfo selectInfo;

	public void Initialize()
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Shop);
		addCommonParts(SystemText.Shop6.GetText(), true, true);
		setNoCellLabelText(SystemText.ListNoCell.GetText());
		initialize();
		createCellList();
		refleshCurrent();
	}

	void Update()
	{
		updateFade();
		// Runs every frame so the remaining time keeps counting down and the finish button turns
		// on as soon as LeftFinishSec reaches zero.
		refleshCurrent();
	}

	protected override void createCellList()
	{
		foreach (OfflineData.OfflineInfo info in UiUtility.Offline.ListInfo)
		{
			GameObject obj = createCell();
			if (obj != null)
			{
				OfflineActionListCell cell = obj.GetComponent<OfflineActionListCell>();
				if (cell != null)
				{
					cell.Initialize(this, info);
				}
			}
		}
		updateNoCellLabel();
	}

	private void refleshCurrent()
	{
		OfflineData.OfflineInfo current = OfflineData.Current;
		if (CurrentLabel != null)
		{
			CurrentLabel.text = (current != null) ? current.Name + " " + UiUtility.Offline.LeftTimeString : null;
		}
		if (FinishButton != null)
		{
			FinishButton.isEnabled = current != null && OfflineData.LeftFinishSec <= 0d;
		}
	}

	/// <summary>
	/// 選んだ行動を始めるか確かめる
	/// </summary>
	public void SelectCell(OfflineActionListCell cell)
	{
		// Starting is refused while any action is running, because OfflineData keeps only one at a
		// time.
		if (OfflineData.IsOfflineActive || !cell.Info.IsEnable(playerData))
		{
			playSE("se_cancel");
			return;
		}
		selectInfo = cell.Info;
		// The alert calls back by method name on this object, so renaming beginButtonClick or
		// alertCloseButtonClick breaks its buttons.
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, cell.Info.Name,
			new AlertPanel.ButtonParam[] {
				new AlertPanel.ButtonParam(SystemText.No.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
				new AlertPanel.ButtonParam(SystemText.Yes.GetText(), gameObject, "beginButtonClick", true, AtlasImage.button_foot_green),
			});
	}

	private void beginButtonClick()
	{
		// Begin checks the conditions again and can still fail. The cells are redrawn either way
		// because money and materials may have changed.
		if (selectInfo != null && UiUtility.Offline.Begin(selectInfo))
		{
			playSE("se_ok");
		}
		selectInfo = null;
		RefleshCellList();
		refleshCurrent();
	}

	/// <summary>
	/// 終わった行動の報酬を受け取る
	/// </summary>
	public void FinishButtonClick()
	{
		if (UiUtility.Offline.Finish())
		{
			playSE("se_get");
			RefleshCellList();
		}
		refleshCurrent();
	}

	public override void Close()
	{
		// isClosed stops the animals from being resumed twice when Close is called more than once.
		if (!isClosed)
		{
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Shop);
		}
		base.Close();
	}
}
