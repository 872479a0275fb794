/*
 * Shows the cup winner's name, read once from WorldData.GetGossipHero, and opens that person's
 * profile on request. With no winner it shows the no-person text and hides the profile button.
 */
using UnityEngine;

/// <summary>
/// 噂の英雄(ドラゴンドロップカップの優勝者)
/// </summary>
public class GossipHeroPanel : AbstractPanel
{
	public UILabel NameLabel;
	public UIButton ProfileButton;

	private HumanData hero;

	public static string GetCategoryTitle()
	{
		return SystemText.TitleHero.GetText();
	}

	public void Initialize()
	{
		addCommonParts(GetCategoryTitle(), true, true);
		base.initialize();

		hero = WorldData.GetGossipHero;
		if (NameLabel != null)
		{
			NameLabel.text = (hero != null) ? hero.FullName : SystemText.NonePerson.GetText();
		}
		if (ProfileButton != null)
		{
			ProfileButton.gameObject.SetActive(hero != null);
		}
	}

	public void ProfileButtonClick()
	{
		// Checked again so a click with no hero does nothing.
		if (hero != null)
		{
			playSE("se_ok");
			openProfilePanel(hero);
		}
	}
}
