/// <summary>
/// Dungeon auto move list panel.
/// </summary>
public class DungeonAutoMoveListPanel : AbstractListPanel
{
	public UnityEngine.GameObject Tabs = null;
	/// <summary>
	/// Tab number, 1 to 3 from the buttons, cast to MasterDungeon.Categories when the list is
	/// built; it starts at 0, so the first changeTab(1, ...) always counts as a change.
	/// </summary>
	private int currentTab;
	#region AbstractListPanel
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(AbstractPanel.CloseDelegate closeDelegate = null)
	{
		this.closeDelegate = closeDelegate;
		addCommonParts( SystemText.TitleDungeonAutoMove.GetText() );
		// Selects tab 1 without a refresh, because createCellList is called right after
		// base.initialize.
		changeTab( 1, false );
		base.initialize();
		createCellList();
	}
	
	/// <summary>
	/// セルリスト生成
	/// </summary>
	protected override void createCellList()
	{
		// One cell per area of the current category; areas with no dungeon record get no cell.
		foreach( var area in MasterDungeon.GetCategoryAreas( (MasterDungeon.Categories)this.currentTab ) )
		{
			var dungeon = Master.GetDungeonRecord( area );
			if ( dungeon != null )
			{
				var cellObj = createCell();
				if(cellObj != null) {
					var cell = cellObj.GetComponent<DungeonAutoMoveListCell>();
					if (cell != null) {
						cell.Initialize(this, dungeon);
					}
				}
			}
		}
	}
	#endregion
	
	/// <summary>
	/// 自動移動先一覧でセルが選択された
	/// </summary>
	/// <param name="cell">Cell.</param>
	public void SelectCell(DungeonAutoMoveListCell cell)
	{
		// The panel closes only if the auto move actually starts.
		if (playerData.StartAutoMove(cell.Area)) {
			Close();
		}
	}

	#region Button
	/// <summary>
	/// 戻る
	/// </summary>
	public void AutoMoveButtonClick()
	{
		playSE("SE_ok");
		// closeDelegate is cleared before Close, so no delegate is left for Close to call on this
		// path.
		closeDelegate = null;
		Close ();
	}

	public void Tab1ButtonClick()
	{
		changeTab( 1, true );
	}
	public void Tab2ButtonClick()
	{
		changeTab( 2, true );
	}
	public void Tab3ButtonClick()
	{
		changeTab( 3, true );
	}
	private void changeTab( int tab, bool isReflesh )
	{
		// Pressing the tab already shown does nothing, not even the sound; the toggle index is the
		// tab number minus one.
		if ( tab != this.currentTab )
		{
			this.currentTab = tab;
			toggleController.SetActiveToggle( tab - 1 );
			if ( isReflesh ) RefleshCellList();
			playSE("SE_tab");
		}
	}
	#endregion
}
