/*
 * Confirms the chosen companions and departs. SelectedMembers must be set before the labels are
 * filled. startDungeon charges any skip cost, creates the party with the player as leader, adds
 * each member and departs. It then closes every party making panel and finally itself, while
 * currentMode guards against a second departure.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// ダンジョンの編成画面. 誘った人を確かめて出発する.
/// </summary>
public class DungeonPartyPanel : AbstractPanel
{
	public enum Mode
	{
		Make,	// 編成中
		Start,	// 出発した
	}

	public UILabel MemberLabel;
	/// <summary>
	/// 出発に使うスキップの数
	/// </summary>
	public UILabel CostLabel;

	protected Mode currentMode = Mode.Make;
	/// <summary>
	/// 誘った人(プレイヤーを除く)
	/// </summary>
	protected List<AnimalData> selectedMembers;

	protected DungeonController controller
	{
		get { return DungeonController.Instance; }
	}

	/// <summary>
	/// 誘った人を渡す(Initialize の前に)
	/// </summary>
	public List<AnimalData> SelectedMembers
	{
		set { selectedMembers = value; }
	}

	/// <summary>
	/// 誘った人のうちスロットのキャラクター
	/// </summary>
	protected int npcWrapMemberCount
	{
		// Counts the selected members flagged IsWrapSlotPC; 0 when no list was passed.
		get { return (selectedMembers != null) ? selectedMembers.FindAll(f => f.IsWrapSlotPC).Count : 0; }
	}

	/// <summary>ダンジョン開始に必要なスキップチケットの枚数</summary>
	public virtual int StartDungeonCost
	{
		// Zero here, so startDungeon skips the skip ticket check and charges nothing.
		get { return 0; }
	}

	public virtual void Initialize()
	{
		addCommonParts(SystemText.TitleDungeonPartyMake.GetText(), true, true);
		base.initialize();
		currentMode = Mode.Make;
	}

	protected override void initialize()
	{
		base.initialize();
		if (MemberLabel != null)
		{
			// The player's name comes first, then each selected member on its own line; CostLabel
			// shows StartDungeonCost.
			StringBuilder text = new StringBuilder(playerData.FullName);
			if (selectedMembers != null)
			{
				foreach (AnimalData ad in selectedMembers)
				{
					text.Append("\n").Append(ad.FullName);
				}
			}
			MemberLabel.text = text.ToString();
		}
		if (CostLabel != null)
		{
			CostLabel.text = StartDungeonCost.ToString();
		}
	}

	public virtual void ConfirmStartButtonClick()
	{
		if (isClosed)
		{
			return;
		}
		startDungeon();
	}

	/// <summary>
	/// パーティを組んで出発する
	/// </summary>
	protected void startDungeon()
	{
		// After one departure currentMode is Start, so a repeated tap cannot create a second
		// party.
		if (currentMode != Mode.Make)
		{
			return;
		}
		int cost = StartDungeonCost;
		if (cost > 0)
		{
			// A shortfall shows an alert and returns before anything is spent or created.
			// Otherwise the cost is deducted before the party exists.
			if (WorldData.GetLeftSkipCount < cost)
			{
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.LimitedEventDungeonSkipShortage.GetText(),
					new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green));
				return;
			}
			WorldData.DecSkipCount(cost);
		}

		playSE("se_ok");
		PartyManager partys = WorldData.DungeonPartys;
		PartyManager.PartyData party = partys.CreateParty(controller.CurrentArea, playerData);
		if (selectedMembers != null)
		{
			foreach (AnimalData ad in selectedMembers)
			{
				partys.AddParty(playerData, ad);
			}
		}
		partys.Departure(party);
		currentMode = Mode.Start;

		// 編成の画面を閉じる
		foreach (DungeonPartyMakePanel makePanel in Root.FindPanels<DungeonPartyMakePanel>())
		{
			makePanel.Close();
		}
		Close();
	}
}
