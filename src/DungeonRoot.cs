/*
 * Scene root for the dungeon that creates panels by prefab name and initializes them. It also
 * shows the result panels as they are added. The main panel and the three result panels are kept
 * in fields, so each is created at most once. The stage clear, party and boost item panels are
 * created anew on every call. The result panels chain from experience to rewards (when there are
 * any) to points, with each panel's next button calling the next Add method here.
 */
using UnityEngine;

public class DungeonRoot : AbstractRoot {

	private DungeonController dungeon;

	public DungeonController Dungeon { get { return dungeon; } }

	protected override void initialize() {
		base.initialize();

		// The controller singleton is captured once and read through Dungeon by the party panel
		// methods.
		if(dungeon == null) {
			dungeon = DungeonController.Instance;
		}
	}

	private DungeonMainPanel mainPanel;
	public DungeonMainPanel MainPanel { get { return mainPanel; } }
	public void AddMainPanel() {
		if(mainPanel == null) {
			// The field is set only after the prefab and component are found, so a failed attempt
			// leaves it null and a later call tries again.
			GameObject go = AddPanel("DungeonMainPanel", true);
			if(go != null) {
				DungeonMainPanel p = go.GetComponent<DungeonMainPanel>();
				if(p != null) {
					p.Initialize();

					mainPanel = p;
				}
			}
		}
	}
	public void ShowMicroAlert(string message) {
		// Messages sent before the main panel exists are dropped.
		if(mainPanel != null) {
			mainPanel.ShowMicroAlert(message);
		}
	}

	/// <summary>
	/// The stage clear panel; a limited event dungeon has its own, which spends skips.
	/// </summary>
	public void AddStageClearPanel(bool isLimitedEvent, AbstractPanel.CloseDelegate closeDelegate) {
		if(isLimitedEvent) {
			GameObject go = AddPanel("LimitedEventDungeonStageClearPanel", true);
			LimitedEventDungeonStageClearPanel p = (go != null) ? go.GetComponent<LimitedEventDungeonStageClearPanel>() : null;
			if(p != null) {
				p.Initialize(closeDelegate);
			}
		} else {
			GameObject go = AddPanel("DungeonStageClearPanel", true);
			DungeonStageClearPanel p = (go != null) ? go.GetComponent<DungeonStageClearPanel>() : null;
			if(p != null) {
				p.Initialize(closeDelegate);
			}
		}
	}

	private DungeonResultExpPanel resultExpPanel;
	public void AddResultExpPanel() {
		if(resultExpPanel == null) {
			GameObject go = AddPanel("DungeonResultExpPanel", true);
			if(go != null) {
				DungeonResultExpPanel p = go.GetComponent<DungeonResultExpPanel>();
				if(p != null) {
					// Initialize runs before Show, so the content is filled in before the panel
					// slides in from its tween start position.
					p.Initialize();
					resultExpPanel = p;
					resultExpPanel.Show();
				}
			}
		}
	}

	private DungeonResultRewardPanel resultRewardPanel;
	public void AddResultRewardPanel() {
		if(resultRewardPanel == null) {
			GameObject go = AddPanel("DungeonResultRewardPanel", true);
			if(go != null) {
				DungeonResultRewardPanel p = go.GetComponent<DungeonResultRewardPanel>();
				if(p != null) {
					p.Initialize();
					resultRewardPanel = p;
					resultRewardPanel.Show();
				}
			}
		}
	}

	private DungeonResultPointPanel resultPointPanel;
	public void AddResultPointPanel() {
		if(resultPointPanel == null) {
			GameObject go = AddPanel("DungeonResultPointPanel", true);
			if(go != null) {
				DungeonResultPointPanel p = go.GetComponent<DungeonResultPointPanel>();
				if(p != null) {
					p.Initialize();
					resultPointPanel = p;
					resultPointPanel.Show();
				}
			}
		}
	}

	/// <summary>
	/// パーティ作り(期間限定イベントのダンジョンは専用のもの)
	/// </summary>
	public GameObject AddPartyMakePanel() {
		// Any event dungeon, job events included, uses the event prefab, but both prefabs are
		// looked up through the same DungeonPartyMakePanel component; the GameObject is returned
		// even when that component is missing.
		bool isEvent = Dungeon != null && Dungeon.DungeonData.IsEventDungeon;
		GameObject go = AddPanel(isEvent ? "LimitedEventDungeonPartyMakePanel" : "DungeonPartyMakePanel", true);
		if(go != null) {
			DungeonPartyMakePanel p = go.GetComponent<DungeonPartyMakePanel>();
			if(p != null) {
				p.Initialize();
			}
		}
		return go;
	}

	/// <summary>
	/// 誘った人で編成画面を開く
	/// </summary>
	public GameObject AddPartyPanel(System.Collections.Generic.List<AnimalData> members) {
		bool isEvent = Dungeon != null && Dungeon.DungeonData.IsEventDungeon;
		GameObject go = AddPanel(isEvent ? "LimitedEventDungeonPartyPanel" : "DungeonPartyPanel", true);
		if(go != null) {
			DungeonPartyPanel p = go.GetComponent<DungeonPartyPanel>();
			if(p != null) {
				// SelectedMembers is assigned before Initialize so that Initialize can build the
				// party from the invited members.
				p.SelectedMembers = members;
				p.Initialize();
			}
		}
		return go;
	}

	public GameObject AddBoostItemListPanel() {
		// This panel is not cached, so each call adds another instance.
		GameObject go = AddPanel("DungeonBoostItemListPanel", true);
		if(go != null) {
			DungeonBoostItemListPanel p = go.GetComponent<DungeonBoostItemListPanel>();
			if(p != null) {
				p.Initialize();
			}
		}
		return go;
	}
}
