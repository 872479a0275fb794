/*
 * Base panel shown after a stage is cleared. It lists one cell per active party member and lets
 * the player mark who should stay. checkPremiumOut and showCannotExploreAlert show an alert and
 * return true when the party cannot go on, and their OK button only closes the panel.
 * showKeepItemUseAlert asks whether to proceed; on yes, changeNextStage passes the marked members
 * to the controller and closes. showNextStageLotteryResult and setModelDrawerEnabled adjust the
 * display.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ステージクリアで次へ進むかを決めるパネルの基底. 仲間ごとのセルで残ってほしい人を選ぶ.
/// </summary>
public class DungeonThinkNextStagePanel : AbstractListPanel
{
	/// <summary>
	/// 次のステージの名前
	/// </summary>
	public UILabel NextStageNameLabel;

	protected DungeonController controller
	{
		get { return DungeonController.Instance; }
	}

	public DungeonController Controller
	{
		get { return controller; }
	}

	/// <summary>
	/// 最後のステージをクリアした
	/// </summary>
	protected bool isFinish
	{
		get { return controller.IsFinish; }
	}

	/// <summary>
	/// このステージのクリアポイント
	/// </summary>
	protected int clearPoint
	{
		get { return controller.DungeonData.ClearPoint; }
	}

	/// <summary>
	/// 残ってほしい人を選んだか
	/// </summary>
	public bool IsKeepMember
	{
		get { return keepMembers.Count > 0; }
	}

	private List<PartyManager.PartyData.PartyMember> keepMembers
	{
		get
		{
			// Rebuilt from the cells on every read, taking only initialized cells marked IsKeep.
			// When no cell is marked the list is empty, which makes IsKeepMember false.
			List<PartyManager.PartyData.PartyMember> result = new List<PartyManager.PartyData.PartyMember>();
			if (cellList != null)
			{
				foreach (GameObject obj in cellList)
				{
					DungeonThinkNextStageCell cell = (obj != null) ? obj.GetComponent<DungeonThinkNextStageCell>() : null;
					if (cell != null && cell.IsInitialized && cell.IsKeep)
					{
						result.Add(cell.PartyMember);
					}
				}
			}
			return result;
		}
	}

	protected override void initialize()
	{
		base.initialize();
		createCellList();
	}

	protected override void addMaskCollider()
	{
		addMaskColliderBlack();
	}

	protected override void createCellList()
	{
		PartyManager.PartyData party = controller.Party;
		if (party != null)
		{
			// One cell per ActiveMember, in the party's order.
			foreach (PartyManager.PartyData.PartyMember pm in party.ActiveMember)
			{
				GameObject obj = createCell();
				if (obj != null)
				{
					DungeonThinkNextStageCell cell = obj.GetComponent<DungeonThinkNextStageCell>();
					if (cell != null)
					{
						cell.Initialize(pm);
					}
				}
			}
		}
		updateNoCellLabel();
	}

	/// <summary>
	/// 次のステージの抽選結果を見せる
	/// </summary>
	protected void showNextStageLotteryResult()
	{
		if (NextStageNameLabel == null)
		{
			return;
		}
		// The label is cleared when the last stage is done or there is no party.
		string name = null;
		PartyManager.PartyData party = controller.Party;
		if (!isFinish && party != null)
		{
			MasterDungeonLottery branch = party.NextStageLotteryResult;
			// A lottery result with a nonzero StageId overrides the dungeon's NextStageId. When
			// either the dungeon record or the stage record is missing, the name stays null.
			uint stageId = (branch != null && branch.StageId != 0) ? branch.StageId : controller.DungeonData.NextStageId;
			MasterDungeon dungeon = Master.GetDungeonRecord(controller.CurrentArea);
			MasterDungeonStage stage = (dungeon != null) ? Master.GetDungeonStageRecord(dungeon.Id, stageId) : null;
			name = (stage != null) ? stage.Name : null;
		}
		NextStageNameLabel.text = name;
	}

	/// <summary>
	/// プレミアムの切れたプレミアムダンジョンでは進めない
	/// </summary>
	protected bool checkPremiumOut()
	{
		// Blocks only while stages remain, in a premium area, without premium; true tells the
		// caller not to proceed.
		if (!isFinish && AreaData.IsPremiumArea(controller.CurrentArea) && !PremiumData.IsPremium)
		{
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.PremiumNotMemberInfoCaution.GetText(),
				new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "cannotExploreOKButtonClick", true, AtlasImage.button_foot_green));
			return true;
		}
		return false;
	}

	/// <summary>
	/// 探索を続けられない理由があれば知らせる
	/// </summary>
	protected bool showCannotExploreAlert()
	{
		// CheckDungeonLicense gives a reason text or null; after the last stage no check is made.
		string reason = isFinish ? null : AreaData.CheckDungeonLicense(controller.CurrentArea, playerData);
		if (reason != null)
		{
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, reason,
				new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "cannotExploreOKButtonClick", true, AtlasImage.button_foot_green));
			return true;
		}
		return false;
	}

	/// <summary>
	/// 進めないので結果へ
	/// </summary>
	private void cannotExploreOKButtonClick()
	{
		// Shared OK handler of both blocking alerts; it closes this panel without moving to the
		// next stage.
		playSE("se_ok");
		Close();
	}

	/// <summary>
	/// 残ってほしい人を引き止めて進むか確かめる
	/// </summary>
	protected void showKeepItemUseAlert()
	{
		// No only closes the alert and leaves this panel open; the go-next button runs
		// keepYesButtonClick.
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.DungeonStageClearMessage.GetText(),
			new AlertPanel.ButtonParam[] {
				new AlertPanel.ButtonParam(SystemText.No.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
				new AlertPanel.ButtonParam(SystemText.GoNext.GetText(), gameObject, "keepYesButtonClick", true, AtlasImage.button_foot_green),
			});
	}

	private void keepYesButtonClick()
	{
		playSE("se_ok");
		changeNextStage();
	}

	/// <summary>
	/// 次のステージへ
	/// </summary>
	protected virtual void changeNextStage()
	{
		// keepMembers is read at the moment of moving on, so it reflects the cells' current marks.
		controller.ChangeNextStage(keepMembers);
		Close();
	}

	protected void setModelDrawerEnabled(bool enabled)
	{
		if (cellList != null)
		{
			foreach (GameObject obj in cellList)
			{
				DungeonThinkNextStageCell cell = (obj != null) ? obj.GetComponent<DungeonThinkNextStageCell>() : null;
				if (cell != null && cell.ModelDrawer != null)
				{
					cell.ModelDrawer.enabled = enabled;
				}
			}
		}
	}
}
