/*
 * Tracks one party's run through a dungeon: the area, the current stage, the step reached in it,
 * explore points, the pre-rolled next event, per-type event counts and active boost items. Stage
 * settings come from Master records and are cached in non-serialized fields. The stage record is
 * fetched again whenever currentStageId changes. ChangeStage rolls the next-stage lottery, resets
 * progress and boosts, then calls LotteryNextEvent to pick which event happens at which later
 * step. Save5792 and the loading constructor handle the same fields in the same order, so they
 * must change together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DungeonData
{
	/// <summary>
	/// Values double as indexes into eventCounts; Boss (4) falls outside the four-slot array, so
	/// boss events are never counted.
	/// </summary>
	public enum Event
	{
		None = 0,
		Enemy = 1,
		Reward = 2,
		Trap = 3,
		Boss = 4
	}

	/// <summary>
	/// Kept as a ushort so it can be written and read directly; AreaName casts it back.
	/// </summary>
	private ushort areaName;

	private uint currentStageId;

	/// <summary>
	/// Id of the MasterDungeonLottery rolled when the current stage was entered; 0 means no result.
	/// </summary>
	private uint nextStageLotteryResultId;

	private int step;

	private int explorePoint;

	/// <summary>
	/// These caches are marked NonSerialized and rebuilt from Master on demand, so they never reach
	/// save data.
	/// </summary>
	[NonSerialized]
	private MasterDungeon _masterDungeon;

	[NonSerialized]
	private MasterDungeonStage _masterDungeonStage;

	[NonSerialized]
	private MasterLimitedEvent limitedEvent;

	private Event nextEvent;

	private int nextEventStep;

	/// <summary>
	/// Counts events of each kind rolled in the current stage and feeds the Enemy, Reward and Trap
	/// limits in LotteryNextEvent; ChangeStage zeroes it, and loading replaces it with the saved
	/// array.
	/// </summary>
	private int[] eventCounts = new int[4];

	private const int eventCountMax = 4;

	private List<ItemData> boostItems;

	public AreaName AreaName => (AreaName)areaName;

	public bool IsEventDungeon => AreaData.IsEventDungeon(AreaName);

	public bool IsEventJobDungeon
	{
		get
		{
			if (IsEventDungeon)
			{
				// Being an event dungeon is not enough; the current limited-event record must also
				// be of Job type.
				MasterLimitedEvent limitedEventRecord = Master.GetLimitedEventRecord();
				if (limitedEventRecord != null && limitedEventRecord.Type == LimitedEventType.Job)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// The stored result is returned only if it still passes TestLottery for this party, otherwise
	/// null; the stored id itself is left unchanged.
	/// </summary>
	public MasterDungeonLottery GetNextStageLotteryResult(PartyManager.PartyData pd)
	{
		if (nextStageLotteryResultId != 0)
		{
			MasterDungeonLottery dungeonLotteryRecord = Master.GetDungeonLotteryRecord(nextStageLotteryResultId);
			if (dungeonLotteryRecord != null && dungeonLotteryRecord.TestLottery(pd))
			{
				return dungeonLotteryRecord;
			}
		}
		return null;
	}

	public int Step => step;

	public void SetStep(int value)
	{
		// Bounded through UnityUtility.Range by 0 and StepMax, and StepMax is 0 when no stage
		// record is found.
		step = UnityUtility.Range(0, StepMax, value);
	}

	public bool IsStepMax => step >= StepMax;

	public void IncStep()
	{
		if (!IsStepMax)
		{
			step++;
		}
	}

	public void DecStep()
	{
		if (step > 0)
		{
			step--;
		}
	}

	public int ClearPointTotal => explorePoint;

	public void AddClearPoint(int value)
	{
		// Points are not collected in event job dungeons, so ClearPointTotal stays as it was
		// there.
		if (!IsEventJobDungeon)
		{
			explorePoint += value;
		}
	}

	private MasterDungeon masterDungeon
	{
		get
		{
			// A null lookup leaves the field null, so the lookup is tried again on the next
			// access.
			if (_masterDungeon == null)
			{
				_masterDungeon = Master.GetDungeonRecord(AreaName);
			}
			return _masterDungeon;
		}
	}

	public MasterDungeon.Categories Category
	{
		get
		{
			MasterDungeon masterDungeon = this.masterDungeon;
			return (masterDungeon != null) ? masterDungeon.Category : MasterDungeon.Categories.None;
		}
	}

	public string DungeonName
	{
		get
		{
			MasterDungeon masterDungeon = this.masterDungeon;
			return (masterDungeon != null) ? masterDungeon.Name : null;
		}
	}

	public uint FirstStageId
	{
		get
		{
			MasterDungeon masterDungeon = this.masterDungeon;
			return (masterDungeon != null) ? masterDungeon.FirstStageId : 0u;
		}
	}

	public uint DustItemId
	{
		get
		{
			MasterDungeon masterDungeon = this.masterDungeon;
			return (masterDungeon != null) ? masterDungeon.DustItemId : 0u;
		}
	}

	public uint SwapItemId
	{
		get
		{
			MasterDungeon masterDungeon = this.masterDungeon;
			return (masterDungeon != null) ? masterDungeon.SwapItemId : 0u;
		}
	}

	public bool IsEnableDungeon => FirstStageId != 0;

	public bool IsActiveDate
	{
		get
		{
			MasterDungeon masterDungeon = this.masterDungeon;
			return masterDungeon != null && masterDungeon.IsActiveDate;
		}
	}

	public MasterDungeonStage masterDungeonStage
	{
		get
		{
			// The cache is matched against currentStageId, so ChangeStage does not need to clear
			// it; without a dungeon record the previous value is returned as is.
			if (_masterDungeonStage == null || _masterDungeonStage.StageId != currentStageId)
			{
				MasterDungeon masterDungeon = this.masterDungeon;
				if (masterDungeon != null)
				{
					_masterDungeonStage = Master.GetDungeonStageRecord(masterDungeon.Id, currentStageId);
				}
			}
			return _masterDungeonStage;
		}
	}

	public uint StageId => (masterDungeonStage != null) ? masterDungeonStage.StageId : 0u;

	public uint NextStageId => (masterDungeonStage != null) ? masterDungeonStage.NextStageId : 0u;

	public uint NextStageLotteryId => (masterDungeonStage != null) ? masterDungeonStage.NextStageLotteryId : 0u;

	public bool IsNextStageLottery => NextStageLotteryId != 0;

	public bool IsFinalStage => NextStageId == 0;

	public string StageName => (masterDungeonStage != null) ? masterDungeonStage.Name : null;

	public int StepMax => (masterDungeonStage != null) ? ((int)masterDungeonStage.Step) : 0;

	public int BlankWait => (masterDungeonStage != null) ? masterDungeonStage.BlankWait : 0;

	public uint EnemyLotteryId => (masterDungeonStage != null) ? masterDungeonStage.EnemyLotteryId : 0u;

	public MasterEnemyLottery GetEnemyLotteryResult(HumanData hd)
	{
		uint enemyLotteryId = EnemyLotteryId;
		MasterEnemyLottery enemyLotteryResult = Master.GetEnemyLotteryResult(enemyLotteryId, hd);
		return enemyLotteryResult;
	}

	public int EnemyWait => (masterDungeonStage != null) ? masterDungeonStage.EnemyWait : 0;

	public uint EnemyLimit => (masterDungeonStage != null) ? masterDungeonStage.EnemyLimit : 0u;

	public uint RewardLotteryId => (masterDungeonStage != null) ? masterDungeonStage.RewardLotteryId : 0u;

	public MasterRewardLottery GetRewardLotteryResult(HumanData hd)
	{
		uint rewardLotteryId = RewardLotteryId;
		MasterRewardLottery rewardLotteryResult = Master.GetRewardLotteryResult(rewardLotteryId, hd, false);
		return rewardLotteryResult;
	}

	public int RewardWait => (masterDungeonStage != null) ? masterDungeonStage.RewardWait : 0;

	public uint RewardLimit => (masterDungeonStage != null) ? masterDungeonStage.RewardLimit : 0u;

	public string RewardEffectName => (masterDungeonStage != null) ? masterDungeonStage.RewardEffectName : null;

	public uint TrapLotteryId => (masterDungeonStage != null) ? masterDungeonStage.TrapLotteryId : 0u;

	public MasterTrapLottery TrapLotteryResult
	{
		get
		{
			uint trapLotteryId = TrapLotteryId;
			MasterTrapLottery trapLotteryResult = Master.GetTrapLotteryResult(trapLotteryId);
			return trapLotteryResult;
		}
	}

	public int TrapWait => (masterDungeonStage != null) ? masterDungeonStage.TrapWait : 0;

	public uint TrapLimit => (masterDungeonStage != null) ? masterDungeonStage.TrapLimit : 0u;

	public uint BossGroupId => (masterDungeonStage != null) ? masterDungeonStage.BossGroupId : 0u;

	public bool IsExistBoss => BossGroupId != 0;

	public int ClearPoint => (masterDungeonStage != null) ? ((int)masterDungeonStage.ClearPoint) : 0;

	public float ElapsedTime => (masterDungeonStage != null) ? masterDungeonStage.ElapsedTime : 0f;

	public int UseSkipCount => (masterDungeonStage != null) ? ((int)masterDungeonStage.ElapsedTime) : 0;

	public int ExitRate => (masterDungeonStage != null) ? masterDungeonStage.ExitRate : 0;

	public MasterLimitedEvent LimitedEvent
	{
		get
		{
			// Records that are neither job nor dungeon events, or are outside their active date,
			// are dropped and looked up again on the next access.
			if (limitedEvent == null)
			{
				limitedEvent = Master.GetLimitedEventRecord();
				if (limitedEvent != null)
				{
					if ((!limitedEvent.IsJob && !limitedEvent.IsDungeon) || !limitedEvent.IsActiveDate)
					{
						limitedEvent = null;
					}
				}
			}
			return limitedEvent;
		}
	}

	public bool IsHoldingPeriod
	{
		get
		{
			if (IsEventDungeon)
			{
				if (LimitedEvent != null && LimitedEvent.IsHoldingPeriod)
				{
					try
					{
						// A set world event dungeon id that names a different event ends the
						// holding period; any exception while reading it is ignored and the period
						// counts as active.
						uint eventDungeonId = WorldData.EventDungeonId5488;
						if (eventDungeonId != 0 && eventDungeonId != LimitedEvent.EventId)
						{
							return false;
						}
					}
					catch
					{
					}
					return true;
				}
				return false;
			}
			// Non-event dungeons always count as being in their holding period.
			return true;
		}
	}

	public void ChangeStage(uint stageId, PartyManager.PartyData pd)
	{
		// Passing the current stage id does nothing, so calling again does not reset progress or
		// reroll.
		if (currentStageId != stageId)
		{
			currentStageId = stageId;
			// Cleared before rolling, so a stage without a lottery, or a lottery that returns
			// null, leaves 0.
			nextStageLotteryResultId = 0u;
			if (IsNextStageLottery)
			{
				MasterDungeonLottery dungeonLotteryResult = Master.GetDungeonLotteryResult(NextStageLotteryId, pd);
				if (dungeonLotteryResult != null)
				{
					nextStageLotteryResultId = dungeonLotteryResult.Id;
				}
			}
			step = 0;
			for (int i = 0; i < eventCounts.Length; i++)
			{
				eventCounts[i] = 0;
			}
			initBoostItems();
			// Must run last, because the roll reads the new stage's waits and limits, the reset
			// step and the zeroed counts.
			LotteryNextEvent();
		}
	}

	public Event NextEvent => nextEvent;

	public int NextEventStep => nextEventStep;

	public bool IsArrivalEventStep => step >= nextEventStep;

	/// <summary>
	/// Builds cumulative thresholds from the wait weights; a type whose limit is reached adds no
	/// width. Example: EnemyWait 3, RewardWait 2, TrapWait 1, BlankWait 4 and no limits give
	/// enemyTop 3, rewardTop 5, trapTop 6 and totalWeight 10; a roll of 1–3 picks Enemy, 4–5
	/// Reward, 6 Trap, and 7–10 leaves None.
	/// </summary>
	public void LotteryNextEvent()
	{
		int enemyTop = 0;
		if (EnemyLimit == 0 || eventCounts[(int)Event.Enemy] < EnemyLimit)
		{
			enemyTop = EnemyWait;
		}
		int rewardTop = enemyTop;
		if (RewardLimit == 0 || eventCounts[(int)Event.Reward] < RewardLimit)
		{
			rewardTop = RewardWait + enemyTop;
		}
		int trapTop = rewardTop;
		if (TrapLimit == 0 || eventCounts[(int)Event.Trap] < TrapLimit)
		{
			trapTop = TrapWait + rewardTop;
		}
		int totalWeight = BlankWait + trapTop;
		int eventStep = step;
		Event @event = Event.None;
		// Each step after the current one gets one roll, and a blank roll moves on to the next
		// step; with totalWeight 0 the loop just runs to StepMax. StepMax itself is never rolled.
		while (@event == Event.None && ++eventStep < StepMax)
		{
			if (totalWeight > 0)
			{
				int roll = UnityUtility.RangeRandom(1, totalWeight + 1);
				if (enemyTop > 0 && roll > 0 && roll <= enemyTop)
				{
					@event = Event.Enemy;
				}
				else if (rewardTop > 0 && roll > enemyTop && roll <= rewardTop)
				{
					@event = Event.Reward;
				}
				else if (trapTop > 0 && roll > rewardTop && roll <= trapTop)
				{
					@event = Event.Trap;
				}
			}
		}
		// The boss appears only when the loop ran out exactly at StepMax; if step was already at
		// StepMax, eventStep passes it and the result is None.
		if (eventStep == StepMax && IsExistBoss)
		{
			@event = Event.Boss;
		}
		nextEvent = @event;
		nextEventStep = eventStep;
		int eventIndex = (int)@event;
		// None lands in slot 0 and Boss falls outside the array, so only the Enemy, Reward and
		// Trap slots limit later rolls.
		if (eventIndex >= 0 && eventIndex < eventCounts.Length)
		{
			eventCounts[eventIndex]++;
		}
	}

	public void ClearNextEvent()
	{
		// With nextEventStep 0, IsArrivalEventStep is true for any step from 0 upward.
		nextEvent = Event.None;
		nextEventStep = 0;
	}

	private void initBoostItems()
	{
		if (boostItems != null && boostItems.Count > 0)
		{
			boostItems.Clear();
		}
	}

	/// <summary>
	/// Returns the first existing entry of the type, or ItemData.None; UseBoostItem keeps at most
	/// one entry per type.
	/// </summary>
	public ItemData GetBoostItem(ItemType type)
	{
		if (boostItems != null)
		{
			for (int i = 0; i < boostItems.Count; i++)
			{
				ItemData itemData = boostItems[i];
				if (itemData.IsExist && itemData.Type == type)
				{
					return itemData;
				}
			}
		}
		return ItemData.None;
	}

	public float GetBoostValue(ItemType type)
	{
		ItemData boostItem = GetBoostItem(type);
		return boostItem.EffectValue;
	}

	public int GetBoostCount(ItemType type)
	{
		ItemData boostItem = GetBoostItem(type);
		return boostItem.Count;
	}

	public bool IsBoostItem(ItemType type)
	{
		return GetBoostItem(type).IsExist;
	}

	public bool IsStatusBoost => IsBoostItem(ItemType.StatusBoost);

	public bool IsExpBoost => IsBoostItem(ItemType.ExpBoost);

	public bool IsEnemyAvoid => IsBoostItem(ItemType.EnemyAvoid);

	public bool IsTrapAvoid => IsBoostItem(ItemType.TrapAvoid);

	public bool IsRegenerate => IsBoostItem(ItemType.Regenerate);

	public bool UseBoostItem(HumanData man, uint itemId)
	{
		// The boost is applied first, and one item is taken from the inventory only if that
		// succeeds.
		if (man != null && man.IsHaveItem(itemId) && UseBoostItem(itemId).IsExist)
		{
			man.AddItem(itemId, -1);
			return true;
		}
		return false;
	}

	public ItemData UseBoostItem(uint itemId)
	{
		MasterItem itemRecord = Master.GetItemRecord(itemId);
		if (itemRecord != null)
		{
			int count;
			switch (itemRecord.Type)
			{
			case ItemType.StatusBoost:
			case ItemType.ExpBoost:
			case ItemType.Regenerate:
				// Status, exp and regenerate boosts get Count -1, which ExpendBoostItem never
				// spends; an EffectValue of 0 gives count 0.
				count = ((int)itemRecord.EffectValue != 0) ? (-1) : 0;
				break;
			case ItemType.EnemyAvoid:
			case ItemType.TrapAvoid:
				// Avoid items take EffectValue as their number of charges, e.g. 3 gives Count 3.
				count = (int)itemRecord.EffectValue;
				break;
			default:
				return ItemData.None;
			}
			ItemData itemData = new ItemData(itemRecord.Id, count);
			if (itemData.IsExist)
			{
				if (boostItems == null)
				{
					boostItems = new List<ItemData>();
				}
				// Any earlier boost of this type is replaced; a count of 0 only removes the old
				// one.
				boostItems.RemoveAll((ItemData f) => f.Type == itemRecord.Type);
				if (count != 0)
				{
					boostItems.Add(itemData);
				}
				return itemData;
			}
		}
		return ItemData.None;
	}

	public bool ExpendBoostItem(ItemType type, int dec = 1)
	{
		if (dec > 0)
		{
			ItemData boostItem = GetBoostItem(type);
			// Boosts with Count -1 are not spent, and the method returns false. Example: Count 3
			// with dec 1 is added back with Count 2; Count 1 is removed.
			if (boostItem.IsExist && boostItem.Count != -1)
			{
				boostItems.RemoveAll((ItemData f) => f.Id == boostItem.Id);
				int num = boostItem.Count - dec;
				if (num > 0)
				{
					boostItems.Add(new ItemData(boostItem.Id, num));
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Write order must match the loading constructor; boost items go out as a ushort count
	/// followed by each item, and 0 stands for none.
	/// </summary>
	public void Save5792()
	{
		SaveManager.Write(areaName);
		SaveManager.Write(currentStageId);
		SaveManager.Write(nextStageLotteryResultId);
		SaveManager.Write(step);
		SaveManager.Write(explorePoint);
		SaveManager.Write((byte)nextEvent);
		SaveManager.Write(nextEventStep);
		SaveManager.Write(eventCounts);
		if (boostItems != null && boostItems.Count > 0)
		{
			SaveManager.Write((ushort)boostItems.Count);
			for (int i = 0; i < boostItems.Count; i++)
			{
				SaveManager.Write(boostItems[i]);
			}
		}
		else
		{
			SaveManager.Write((ushort)0);
		}
	}

	public static DungeonData Load5792()
	{
		return new DungeonData(load: true);
	}

	public DungeonData(AreaName areaName)
	{
		this.areaName = (ushort)areaName;
		explorePoint = 0;
		if (masterDungeon != null)
		{
		}
	}

	protected DungeonData(bool load)
	{
		// Reads fields in the order Save5792 writes them; the load argument only selects this
		// overload.
		areaName = SaveManager.ReadUShort();
		currentStageId = SaveManager.ReadUInt();
		nextStageLotteryResultId = SaveManager.ReadUInt();
		step = SaveManager.ReadInt();
		explorePoint = SaveManager.ReadInt();
		nextEvent = (Event)SaveManager.ReadByte(false);
		nextEventStep = SaveManager.ReadInt();
		eventCounts = SaveManager.ReadArrayInt();
		int num = SaveManager.ReadUShort();
		// With a stored count of 0, boostItems stays null, which every reader of it handles.
		if (num > 0)
		{
			boostItems = new List<ItemData>();
			for (int i = 0; i < num; i++)
			{
				boostItems.Add(SaveManager.ReadItemData());
			}
		}
	}
}
