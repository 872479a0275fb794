/*
 * The town's board menu. Each button opens another panel through the area root and plays a confirm
 * sound. If the world was not already in menu mode when this panel opened, it pauses all animals,
 * and it resumes them on close.
 */
using UnityEngine;

/// <summary>
/// 町の掲示板の一覧. 各掲示板を開く.
/// </summary>
public class BoardMenuPanel : AbstractPanel
{
	private bool isMenuPauseStart = false;

	private AreaRoot areaRoot
	{
		get { return Root as AreaRoot; }
	}

	public void Initialize()
	{
		if (!WorldData.IsMenu)
		{
			WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
			// Only the panel that started the pause ends it, so opening it inside another menu
			// leaves that menu's pause in place.
			isMenuPauseStart = true;
		}
		addCommonParts(SystemText.GossipBoard.GetText(), true, true);
		base.initialize();
	}

	public override void Close()
	{
		if (isMenuPauseStart)
		{
			// The flag is cleared before resuming, so a repeated Close does not resume twice.
			isMenuPauseStart = false;
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
		}
		base.Close();
	}

	public void KnightsBoardButtonClick()
	{
		areaRoot.AddKnightsMenuPanel();
		playSE("se_ok");
	}

	public void StrikersBoardButtonClick()
	{
		areaRoot.AddStrikersMenuPanel();
		playSE("se_ok");
	}

	public void GunnersBoardButtonClick()
	{
		areaRoot.AddGunnersMenuPanel();
		playSE("se_ok");
	}

	public void FarmersBoardButtonClick()
	{
		areaRoot.AddFarmersMenuPanel();
		playSE("se_ok");
	}

	public void SchoolBoardButtonClick()
	{
		areaRoot.AddSchoolMenuPanel();
		playSE("se_ok");
	}

	public void ParliamentaryBoardButtonClick()
	{
		areaRoot.AddParliamentaryPanel();
		playSE("se_ok");
	}

	public void GossipBoardButtonClick()
	{
		areaRoot.AddGossipMenuPanel();
		playSE("se_ok");
	}
}
