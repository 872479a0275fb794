/// <summary>
/// Cell for auto move list on dungeon play
/// </summary>
public class DungeonAutoMoveListCell : AbstractListCell
{
	public UILabel NameLabel = null;
	public UILabel DifficultyLabel = null;
	public UILabel LicenseLabel = null;
	public UILabel DescriptionLabel = null;
	public UIButton GoButton = null;
	/// <summary>
	/// Panel whose SelectCell receives this cell when the go button is pressed; stored by
	/// Initialize.
	/// </summary>
	private DungeonAutoMoveListPanel parentPanel;
	private MasterDungeon dungeon;

	/// <summary>
	/// Reads the stored dungeon, so it can only be used after Initialize has run.
	/// </summary>
	public AreaName Area { get { return dungeon.Area; } }

	/// <summary>
	/// Initialize the specified parentPanel and dungeon.
	/// </summary>
	/// <param name="parentPanel">Parent panel.</param>
	/// <param name="dungeon">Dungeon.</param>
	public void Initialize(DungeonAutoMoveListPanel parentPanel, MasterDungeon dungeon)
	{
		this.parentPanel = parentPanel;
		this.dungeon = dungeon;
		
		if (NameLabel != null) {
			NameLabel.text = dungeon.Name;
		}

		if (DifficultyLabel != null) {
			string text = string.Empty;
			// One star per difficulty point, e.g. Difficulty 3 gives "★★★"; zero or less leaves
			// the label empty.
			for (int i = 0; i < dungeon.Difficulty; i++) {
				text += "★";
			}
			DifficultyLabel.text = text;
		}
		
		if(LicenseLabel != null) {
			LicenseLabel.text = dungeon.LicenseText;
		}

		if( DescriptionLabel != null ) {
			DescriptionLabel.text = dungeon.Description;
		}

		// The go button is shown only when the license test for this dungeon's area passes for
		// playerData.
		if(GoButton != null) {
			this.GoButton.gameObject.SetActive(
				AreaData.TestDungeonLicense(playerData, dungeon.Area, true));
		}
	}

	public void GoButtonClick()
	{
		// Hands this cell to the panel, which tries to start an auto move to its Area.
		parentPanel.SelectCell(this);
	}
}
