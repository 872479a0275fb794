/*
 * Before a match, pauses animals while the player opens the weapon change or skill set panels,
 * then closes and calls the start callback once. The isClosed check means only the first Close
 * resumes the animals.
 */
using UnityEngine;

/// <summary>
/// 試合の前の準備. 武器とスキルを整えてから始める.
/// </summary>
public class MatchPreparePanel : AbstractPanel
{
	private CloseDelegate startDelegate;

	public void Initialize(CloseDelegate startDelegate)
	{
		this.startDelegate = startDelegate;
		WorldData.PauseAllAnimals(WorldData.PauseMode.WaitBattle);
		base.initialize();
	}

	public void WeaponChangeButtonClick()
	{
		playSE("se_ok");
		Root.AddWeaponChangeListPanel((CloseDelegate)null);
	}

	public void SkillSetButtonClick()
	{
		playSE("se_ok");
		Root.AddSkillSetPanel();
	}

	/// <summary>
	/// 試合を始める
	/// </summary>
	public void StartButtonClick()
	{
		playSE("se_ok");
		// Closing first lifts the pause before the match callback runs. The callback is then
		// cleared so it fires at most once.
		Close();
		if (startDelegate != null)
		{
			startDelegate();
			startDelegate = null;
		}
	}

	public override void Close()
	{
		if (!isClosed)
		{
			WorldData.ResumeAllAnimals(WorldData.PauseMode.WaitBattle);
		}
		base.Close();
	}
}
