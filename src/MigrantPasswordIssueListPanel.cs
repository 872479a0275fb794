/*
 * Lists the characters that a migrant code can be issued for, under three tabs: player characters
 * from save slots, good friends, and family. Opening the panel pauses all animals, and Close
 * resumes them. The registered migrant list is requested once, and both callbacks rebuild the
 * cells. Selecting a cell opens a PasswordIssue profile, and when that finishes the list is
 * dropped and requested again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MigrantPasswordIssueListPanel : AbstractListPanel
{
	public UILabel MessageLabel;
	
	private MigrantData migrantData;
	
	private int currentTab;
	
	public void Initialize()
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
		
		if (MessageLabel != null)
			MessageLabel.text = SystemText.MigrantPasswordIssueMessage.GetText();
		
		addCommonParts(SystemText.MigrantPasswordIssue.GetText(), true, true);
		setNoCellLabelText(SystemText.ListNoCell.GetText());
		
		// currentTab starts at 0, so changing to tab 1 always takes effect. Passing false skips an
		// immediate rebuild, because the list request below triggers one.
		changeTab(1, false);
		
		startViewList();
		
		base.initialize();
	}
	
	private void startViewList()
	{
		if (migrantData == null)
		{
			migrantData = MigrantData.ViewList( new MigrantData.CallbackSuccess(viewListSuccess)
											  , new MigrantData.CallbackFailed(viewListError) );
		}
	}
	
	private void viewListSuccess()
	{
		RefleshCellList();
	}
	
	private void viewListError()
	{
		RefleshCellList();
	}
	
	protected override void createCellList()
	{
		// Tracks the characters already given a cell in this build, so a character that appears
		// twice gets only one cell.
		List<HumanData> companys = new List<HumanData>();
		
		if (currentTab == 1)	// PCたち
		{
			// The player's own character is listed first, followed by the save slots from 1 to
			// LimitSlot.
			if (createCell(playerData))
				companys.Add(playerData);
			
			for (int i = 1; i <= WorldData.SaveData.LimitSlot; i++)
			{
				SaveInfo.SlotPC slotPC = WorldData.SaveData.GetSlotPC(i);
				if (slotPC != null && !slotPC.IsEmpty)
				{
					MigrantData.MigrantCharacter newMigrantCharacter = new MigrantData.MigrantCharacter(slotPC);
					// A slot holding the current player shows the "now" text, and the other slots
					// show their generation text.
					string title = !slotPC.IsPlayer ? slotPC.GenerationText : SystemText.NowPC.GetText();
					createCell(newMigrantCharacter, title);
				}
			}
		}
		else if (currentTab == 2)	// 友人たち
		{
			if (playerData.ListFriends != null)
			{
				for (int i = 0; i < playerData.ListFriends.Length; i++)
				{
					// Only friends with data that are marked IsOverGoodFriend qualify.
					if (playerData.ListFriends[i].Data != null && playerData.ListFriends[i].IsOverGoodFriend)
					{
						HumanData companyFriend = playerData.ListFriends[i].Data.GetHuman;
						if (companyFriend != null)
						{
							if (!companys.Contains(companyFriend))
							{
								if (createCell(companyFriend))
									companys.Add(companyFriend);
							}
						}
					}
				}
			}
		}
		else if (currentTab == 3)	// 家族たち
		{
			List<HumanData> listFamily = playerData.ListFamily;
			if (listFamily != null)
			{
				foreach(HumanData companyFamily in listFamily)
				{
					if (!companys.Contains(companyFamily))
					{
						if (createCell(companyFamily))
							companys.Add(companyFamily);
					}
				}
			}
		}
		
		updateNoCellLabel();
	}
	
	private bool createCell(HumanData hd)
	{
		// Only living, visible adults get a cell. Any other character returns false and is not
		// recorded.
		if (hd != null && hd.IsLiving && !hd.IsHide && hd.IsAdult)
		{
			MigrantData.MigrantCharacter newMigrantCharacter = new MigrantData.MigrantCharacter(hd);
			if (newMigrantCharacter != null)
			{
				// The player gets the "now" text as title; anyone else gets the label for their
				// blood relation to the world's player.
				string title = hd.IsPlayer ? SystemText.NowPC.GetText() : BloodData.Label(BloodData.GetRelation(WorldData.PlayerData.Profile, hd.Profile));
				return createCell(newMigrantCharacter, title);
			}
		}
		return false;
	}
	
	private bool createCell(MigrantData.MigrantCharacter mc, string title)
	{
		if (mc != null)
		{
			GameObject cell = createCell();
			if (cell != null)
			{
				MigrantPasswordIssueListCell listCell = cell.GetComponent<MigrantPasswordIssueListCell>();
				if (listCell != null)
				{
					listCell.Initialize(this, mc, title);
					return true;
				}
			}
		}
		return false;
	}
	
	public override void Close()
	{
		// Resumes the animals paused in Initialize before the base close runs.
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		
		base.Close();
	}
	
	public void SelectCell(MigrantPasswordIssueListCell cell)
	{
		// The list data is passed along so the profile and the confirm panel can compare against
		// existing migrants.
		if (cell != null)
			Root.AddMigrantCharacterProfilePanel(migrantData, cell.Character, MigrantCharacterProfilePanel.Modes.PasswordIssue, passwordIssueFinished);
	}
	
	private void passwordIssueFinished()
	{
		// Cleared so startViewList sends a fresh request instead of reusing the old data.
		migrantData = null;
		startViewList();
	}
	
	public void Tab1ButtonClick()
	{
		changeTab(1, true);
	}
	public void Tab2ButtonClick()
	{
		changeTab(2, true);
	}
	public void Tab3ButtonClick()
	{
		changeTab(3, true);
	}
	
	private void changeTab(int tab, bool isReflesh)
	{
		// Reselecting the current tab does nothing, not even play the sound.
		if (tab != this.currentTab)
		{
			this.currentTab = tab;
			// Toggle indexes start at zero, so tab 1 selects toggle 0.
			toggleController.SetActiveToggle(tab - 1);
			
			if (isReflesh)
				RefleshCellList();
			
			playSE("se_tab");
		}
	}
}
