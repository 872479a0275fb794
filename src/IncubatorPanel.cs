/*
 * Shows every incubator in WorldData.IncubatorDatas and lets the player plant seeds and harvest
 * them, with animals paused in Etc mode while open. Node objects hold only an index and read
 * status and text live, and Update refreshes the labels each frame, so remaining times tick down
 * on screen. Clicking an empty slot remembers its index and opens a seed picker whose callback
 * plants there. Clicking a finished slot harvests into the player's items.
 */
using UnityEngine;
using System;

/// <summary>
/// 孵卵器. 種を入れて育て, 育ったら取り出す.
/// </summary>
public class IncubatorPanel : AbstractPanel
{
	/// <summary>
	/// 孵卵器一台の状態
	/// </summary>
	public class IncubatorNodeData
	{
		public enum IncubatorStatus
		{
			Empty,		// 空き
			InUse,		// 育成中
			Finished,	// 育った
		}

		private int index;

		public IncubatorNodeData(int index)
		{
			this.index = index;
		}

		/// <summary>
		/// Empty is checked first; otherwise IsFinished decides between Finished and InUse.
		/// </summary>
		public IncubatorStatus Status
		{
			get
			{
				if (WorldData.IncubatorDatas.IsEmpty(index))
				{
					return IncubatorStatus.Empty;
				}
				return WorldData.IncubatorDatas.IsFinished(index) ? IncubatorStatus.Finished : IncubatorStatus.InUse;
			}
		}

		/// <summary>
		/// 表示する文
		/// </summary>
		public string Text
		{
			get
			{
				MasterItem item = WorldData.IncubatorDatas.GetMasterItemData(index);
				switch (Status)
				{
				case IncubatorStatus.InUse:
					// Hours come from TotalHours, so long waits show in full: 26 hours 5 minutes
					// left reads as "name 26:05".
					TimeSpan left = WorldData.IncubatorDatas.GetRemainsTime(index);
					return string.Format("{0} {1}:{2:00}", (item != null) ? item.Name : null, (int)left.TotalHours, left.Minutes);
				case IncubatorStatus.Finished:
					return (item != null) ? item.Name : null;
				default:
					// Empty and any other status show the empty-garden text.
					return SystemText.GardenEmpty.GetText();
				}
			}
		}
	}

	/// <summary>
	/// 孵卵器ごとの表示
	/// </summary>
	public UILabel[] NodeLabels;

	private IncubatorNodeData[] nodes;
	private int selectIndex = -1;

	private IncubatorData incubators
	{
		get { return WorldData.IncubatorDatas; }
	}

	public void Initialize()
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
		base.initialize();

		// One node per incubator, indexed from 0.
		nodes = new IncubatorNodeData[incubators.IncubatorCount];
		for (int i = 0; i < nodes.Length; i++)
		{
			nodes[i] = new IncubatorNodeData(i);
		}
		reflesh();
	}

	void Update()
	{
		updateFade();
		reflesh();
	}

	private void reflesh()
	{
		if (NodeLabels == null || nodes == null)
		{
			return;
		}
		for (int i = 0; i < NodeLabels.Length; i++)
		{
			if (NodeLabels[i] != null)
			{
				// Labels without a matching incubator are cleared.
				NodeLabels[i].text = (i < nodes.Length) ? nodes[i].Text : null;
			}
		}
	}

	/// <summary>
	/// The four buttons map to indices 0 to 3; nodeClick ignores indices past the incubator count.
	/// </summary>
	public void Node1ButtonClick() { nodeClick(0); }
	public void Node2ButtonClick() { nodeClick(1); }
	public void Node3ButtonClick() { nodeClick(2); }
	public void Node4ButtonClick() { nodeClick(3); }

	private void nodeClick(int index)
	{
		if (nodes == null || index >= nodes.Length)
		{
			return;
		}
		switch (nodes[index].Status)
		{
		case IncubatorNodeData.IncubatorStatus.Empty:
			// 入れる種を選ぶ
			playSE("se_ok");
			// The index must be kept here because the picker's callback receives only the item.
			selectIndex = index;
			Root.AddItemSelectListPanel(f => f.Type == ItemType.Seed, seedSelected, false, SystemText.TitleSeedSelect.GetText());
			break;
		case IncubatorNodeData.IncubatorStatus.Finished:
			ItemData item = incubators.Harvest(index, playerData);
			// The change flag is set on every harvest, even when the harvested item does not
			// exist.
			incubators.SetChangeFlag();
			if (item.IsExist)
			{
				playSE("se_get");
				playerData.AddItem(item);
				Root.AddItemGetPanel(item);
			}
			break;
		default:
			playSE("se_cancel");
			break;
		}
	}

	private void seedSelected(ItemData item)
	{
		// Planting uses the slot remembered when the picker opened; one seed leaves the inventory
		// only if Plant succeeds.
		if (selectIndex >= 0 && item.IsExist && incubators.Plant(selectIndex, item.Id))
		{
			incubators.SetChangeFlag();
			playerData.AddItem(item.Id, -1, false);
			playSE("se_ok");
		}
		// Cleared after every selection, so a later callback cannot plant into a stale slot.
		selectIndex = -1;
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		base.Close();
	}
}
