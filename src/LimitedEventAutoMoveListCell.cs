/*
 * Represents one area row in the limited-event auto-move list. Initialize stores the parent panel
 * and area, fills the name, description, difficulty and license labels, and shows the GO button
 * only when entry is allowed. GoButtonClick depends on Initialize having set parentPanel; it
 * passes the cell to the panel's SelectCell, which starts auto move to Area.
 */
using UnityEngine;

public class LimitedEventAutoMoveListCell : AbstractListCell
{
	/// <summary>名前ラベル</summary>
	public UILabel NameLabel;

	/// <summary>説明ラベル</summary>
	public UILabel DescriptionLabel;

	/// <summary>難易度ラベル</summary>
	public UILabel DifficultyLabel;

	/// <summary>免許ラベル</summary>
	public UILabel LicenseLabel;

	/// <summary>GOボタン</summary>
	public UIButton GoButton;

	private LimitedEventAutoMoveListPanel parentPanel;
	private AreaName area;

	/// <summary>対象エリア</summary>
	public AreaName Area { get { return area; } }
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(
		LimitedEventAutoMoveListPanel parentPanel, AreaName area, string description, string difficultyText)
	{
		this.parentPanel = parentPanel;

		this.area = area;
		if (NameLabel != null) { NameLabel.text = AreaData.GetAreaName(area); }
		if (DescriptionLabel != null) { DescriptionLabel.text = AbstractWidget.GetKinsokuText(DescriptionLabel, description); }
		if (DifficultyLabel != null) { DifficultyLabel.text = string.Format( SystemTextExt.GetText ( SystemText.DifficultyFormat ), difficultyText); }
		
		if ( GoButton != null ) {
			// GoButtonのセット
			bool canEnterDungeon;
			// PvP areas ignore the time of day. Every other area also needs the current day not to
			// be in its midnight state.
			if (AreaData.IsPvpArea( area ) ) {
				canEnterDungeon = AreaData.TestDungeonLicense(playerData, area, true, false );
			} else {
				canEnterDungeon = AreaData.TestDungeonLicense(playerData, area, true, false ) && ! WorldData.SaveData.Today.IsMidNight;
			}
			// 拘束中や気絶中はダンジョン開始できなくする
			if( WorldData.PlayerData.IsHomeRestraint || WorldData.PlayerData.IsDeadViewPC )
			{
				// Home restraint or IsDeadViewPC hides the button regardless of the license
				// result.
				canEnterDungeon = false;
			}
			GoButton.gameObject.SetActive( canEnterDungeon );
		}

		// 免許欄
		if ( LicenseLabel != null ) {
			// Dungeons use their master record's license, showing the shared "all" text for
			// DungeonLicense.All. PvP areas always show that text, and other areas show an empty
			// string.
			if ( AreaData.IsDungeon( area ) ) {
				MasterDungeon record = Master.GetDungeonRecord(area);
				if ( record.License == DungeonLicense.All ) {
					LicenseLabel.text =  SystemTextExt.GetText ( SystemText.DungeonLicenseAll );
				} else {
					LicenseLabel.text = record.LicenseText;
				}
			}
			else if ( AreaData.IsPvpArea( area ) ) {
				LicenseLabel.text =  SystemTextExt.GetText ( SystemText.DungeonLicenseAll );
            } else {
                LicenseLabel.text = string.Empty;
            }
		}
	}

	/// <summary>GOボタンが押された</summary>
	public void GoButtonClick() {
		OnClick();

		parentPanel.SelectCell(this);
	}
}
