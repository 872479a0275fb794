/*
 * A cell in the list of characters that a migrant code can be issued for. Initialize stores the
 * panel and the character, fills the shared info drawer and sets a title with the character's
 * relation or slot text, and a click asks the panel to open that character.
 */
using UnityEngine;

/// <summary>
/// 入門許可証発行の図鑑のセル
/// </summary>
[RequireComponent(typeof(MigrantCharacterInfoDrawer))]
public class MigrantPasswordIssueListCell : AbstractListCell
{
	public UILabel TitleLabel;
	
	private MigrantPasswordIssueListPanel parentPanel;
	
	public MigrantData.MigrantCharacter Character { get { return character; } }
	private MigrantData.MigrantCharacter character;
	
	public void Initialize(MigrantPasswordIssueListPanel parentPanel, MigrantData.MigrantCharacter mc, string title)
	{
		this.parentPanel = parentPanel;
		this.character = mc;
		
		MigrantCharacterInfoDrawer infoDrawer = GetComponent<MigrantCharacterInfoDrawer>();
		if (infoDrawer != null)
			infoDrawer.Initialize(mc);
		
		if (TitleLabel != null)
			TitleLabel.text = title;
	}
	
	// クリック時
	public override void OnClick()
	{
		base.OnClick();
		
		// parentPanel is set only by Initialize, so the cell must be initialized before it is
		// clicked.
		parentPanel.SelectCell(this);
	}
}
