/*
 * One row in the migrant character list. Initialize records the owning panel and the character and
 * hands the character to the required info drawer on the same object, and a click reports the row
 * back to the panel.
 */
using UnityEngine;

[RequireComponent(typeof(MigrantCharacterInfoDrawer))]
public class MigrantCharacterListCell : AbstractListCell
{
	private MigrantCharacterListPanel parentPanel;
	
	public MigrantData.MigrantCharacter Character { get { return character; } }
	private MigrantData.MigrantCharacter character;
	
	public void Initialize(MigrantCharacterListPanel parentPanel, MigrantData.MigrantCharacter mc)
	{
		this.parentPanel = parentPanel;
		this.character = mc;
		
		MigrantCharacterInfoDrawer infoDrawer = GetComponent<MigrantCharacterInfoDrawer>();
		if (infoDrawer != null)
			infoDrawer.Initialize(this.character);
	}
	
	public override void OnClick()
	{
		base.OnClick();
		
		// The panel opens the profile for Character, so Initialize must have run before the row is
		// clicked.
		parentPanel.SelectCell(this);
	}
}
