/*
 * Drives the dungeon main screen from DungeonController.Instance. Each frame it advances the panel
 * fade, shows queued short alerts one at a time, and refreshes the stage name and the party status
 * drawers. Whether the party is exploring decides what the buttons do: before departure only party
 * making opens, during exploration only the boost item list opens, and exit is always offered
 * behind a yes/no alert. Initialize must run first; it hides the alert label and every drawer so
 * Update can show them as state appears.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ダンジョンのメイン画面. 仲間の状態, 小さな通知, 補正アイテムと脱出のボタン.
/// </summary>
public class DungeonMainPanel : AbstractPanel
{
	/// <summary>
	/// 小さな通知の表示秒数
	/// </summary>
	private const float microAlertTime = 2.0f;

	public UILabel DungeonNameLabel;
	public UILabel StageNameLabel;
	public UILabel MicroAlertLabel;
	public DungeonStatusDrawer[] StatusDrawers;

	private Queue<string> microAlerts = new Queue<string>();
	private float microAlertTimer = 0f;
	private PartyManager.PartyData statusParty = null;

	private DungeonController controller
	{
		get { return DungeonController.Instance; }
	}

	private DungeonRoot dungeonRoot
	{
		get { return (DungeonRoot)Root; }
	}

	/// <summary>
	/// True only while the controller has a party whose result is Explore; a null party counts as
	/// not exploring.
	/// </summary>
	private bool isExploring
	{
		get
		{
			PartyManager.PartyData party = controller.Party;
			return party != null && party.PartyResult == PartyManager.PartyData.Result.Explore;
		}
	}

	public void Initialize()
	{
		initialize();
		if (DungeonNameLabel != null)
		{
			DungeonNameLabel.text = controller.DungeonData.DungeonName;
		}
		if (MicroAlertLabel != null)
		{
			MicroAlertLabel.gameObject.SetActive(false);
		}
		if (StatusDrawers != null)
		{
			foreach (DungeonStatusDrawer drawer in StatusDrawers)
			{
				if (drawer != null)
				{
					drawer.gameObject.SetActive(false);
				}
			}
		}
		// 出発前ならパーティを組む
		if (!isExploring)
		{
			dungeonRoot.AddPartyMakePanel();
		}
	}

	protected override void addMaskCollider()
	{
		// 画面の奥はタッチさせる
	}

	void Update()
	{
		updateFade();
		updateMicroAlert();
		updateStatus();
	}

	private void updateStatus()
	{
		// The stage label is rewritten every frame, with null when not exploring.
		PartyManager.PartyData party = isExploring ? controller.Party : null;
		if (StageNameLabel != null)
		{
			StageNameLabel.text = (party != null) ? party.Data.StageName : null;
		}
		// Drawers are rebuilt only when the party reference differs from statusParty, including a
		// change to or from null. With three members and five drawers, drawers 0 to 2 show members
		// 0 to 2 and drawers 3 and 4 are hidden.
		if (party == statusParty || StatusDrawers == null)
		{
			return;
		}
		statusParty = party;
		List<PartyManager.PartyData.PartyMember> members = (party != null) ? party.Members : null;
		for (int i = 0; i < StatusDrawers.Length; i++)
		{
			DungeonStatusDrawer drawer = StatusDrawers[i];
			if (drawer != null)
			{
				bool isActive = members != null && i < members.Count;
				drawer.gameObject.SetActive(isActive);
				if (isActive)
				{
					drawer.Initialize(members[i]);
				}
			}
		}
	}

	public void ShowMicroAlert(string message)
	{
		// Null or empty messages are dropped; the rest wait in the queue and only appear from
		// Update.
		if (!string.IsNullOrEmpty(message))
		{
			microAlerts.Enqueue(message);
		}
	}

	private void updateMicroAlert()
	{
		if (MicroAlertLabel == null)
		{
			return;
		}
		// Each message stays up for microAlertTime seconds. When its timer runs out the label is
		// hidden and, in the same frame, the next queued message replaces it, so two queued alerts
		// show for two seconds each, back to back.
		if (microAlertTimer > 0f)
		{
			microAlertTimer -= Time.deltaTime;
			if (microAlertTimer > 0f)
			{
				return;
			}
			MicroAlertLabel.gameObject.SetActive(false);
		}
		if (microAlerts.Count > 0)
		{
			MicroAlertLabel.text = microAlerts.Dequeue();
			MicroAlertLabel.gameObject.SetActive(true);
			microAlertTimer = microAlertTime;
		}
	}

	/// <summary>
	/// パーティを組む(出発前)
	/// </summary>
	public void PartyMakeButtonClick()
	{
		if (isEnableButtons && !isExploring)
		{
			playSE("se_ok");
			dungeonRoot.AddPartyMakePanel();
		}
	}

	/// <summary>
	/// 補正アイテムを使う
	/// </summary>
	public void BoostItemButtonClick()
	{
		if (isEnableButtons && isExploring)
		{
			playSE("se_ok");
			dungeonRoot.AddBoostItemListPanel();
		}
	}

	/// <summary>
	/// 街へ帰る
	/// </summary>
	public void ExitButtonClick()
	{
		if (isEnableButtons)
		{
			playSE("se_ok");
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.DungeonExitConfirm.GetText(),
				new AlertPanel.ButtonParam[] {
					new AlertPanel.ButtonParam(SystemText.No.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
					new AlertPanel.ButtonParam(SystemText.Yes.GetText(), gameObject, "exitYesButtonClick", true, AtlasImage.button_foot_green),
				});
		}
	}

	/// <summary>
	/// Reached only through the Yes button, which names this method by string, so renaming it
	/// breaks that link.
	/// </summary>
	private void exitYesButtonClick()
	{
		playSE("se_ok");
		controller.ExitDungeon();
	}
}
