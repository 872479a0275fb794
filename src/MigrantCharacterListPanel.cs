/*
 * Lists the registered migrant characters. Initialize sets the title and the empty-list text and
 * requests the list from MigrantData, and both the success and failure callbacks rebuild the
 * cells. Each cell gets this panel and one character, and selecting a cell opens that character's
 * profile in Registered mode.
 */
using UnityEngine;

public class MigrantCharacterListPanel : AbstractListPanel
{
	private MigrantData migrantData;
	
	public void Initialize()
	{
		initialize();
		
		addCommonParts(SystemText.MigrantCharacterListTitle.GetText(), true, true);
		setNoCellLabelText(SystemText.HumanListNoCell.GetText());
		
		migrantData = MigrantData.ViewList(new MigrantData.CallbackSuccess(viewListSuccess), new MigrantData.CallbackFailed(viewListError));
	}
	
	private void viewListSuccess()
	{
		refleshCellList();
	}
	
	private void viewListError()
	{
		// Rebuilding on failure still updates the empty-list label, because createCellList accepts
		// missing data and then creates no cells.
		refleshCellList();
	}
	
	protected override void createCellList()
	{
		if (migrantData != null && migrantData.ListMigrants != null)
		{
			foreach (MigrantData.MigrantCharacter character in migrantData.ListMigrants)
			{
				GameObject cell = createCell();
				if (cell != null)
				{
					MigrantCharacterListCell listCell = cell.GetComponent<MigrantCharacterListCell>();
					if (listCell != null)
						listCell.Initialize(this, character);
				}
			}
		}
		updateNoCellLabel();
	}
	
	public void SelectCell(MigrantCharacterListCell cell)
	{
		Root.AddMigrantCharacterProfilePanel(this.migrantData, cell.Character, MigrantCharacterProfilePanel.Modes.Registered, null);
	}
}
