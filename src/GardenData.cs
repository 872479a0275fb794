/*
 * Models one garden plot: its type, position, planted crop, growth stage, the day that stage
 * began, and daily care. Stage length and harvest lotteries come from the crop master record,
 * which is loaded lazily and dropped when the crop or stage changes. UpdateStage moves to the next
 * stage once the days run out, or empties the plot after the last stage. One static change flag is
 * shared by all plots. setCrop, Care, Reset and ChangeOwner raise it; loading and ChangeCancel
 * clear it. GardenTypeExt maps garden types to world tags and folds house plots into their outdoor
 * kind.
 */
using System;

internal static class GardenTypeExt {
	public static WorldData.Tag GetTag(this GardenType self) {
		// The enum's integer value indexes typeTag, so the array must follow GardenType's order.
		return typeTag[(int)self];
	}

	/// <summary>
	/// Scans every GardenType value and returns the first whose tag matches. If none matches, it
	/// returns None.
	/// </summary>
	public static GardenType TagToGardenType(WorldData.Tag tag) {
		foreach (GardenType gt in System.Enum.GetValues(typeof(GardenType))) {
			if (gt.GetTag() == tag) return gt;
		}
		return GardenType.None;
	}

	//種類の探索(同一種類扱い)
	public static GardenType Kind(this GardenType self) {
		switch(self) {
		case GardenType.HouseWheat:	return GardenType.Wheat;
		case GardenType.HouseVegetable: return GardenType.Vegetable;
		default:				return self;
		}
	}

	//畑の表示マネージャからのIndexの参照用
	private static readonly WorldData.Tag[] typeTag = new WorldData.Tag[] {
		WorldData.Tag.Untagged,						//"Untagged"
		WorldData.Tag.Wheat,							//"Wheat"
		WorldData.Tag.Vegetable,						//"Vegetable"
		WorldData.Tag.Garden,							//"Garden"
		WorldData.Tag.TropicalBee,					//"TropicalBee"
		WorldData.Tag.TropicalFruit,					//"TropicalFruit"
		WorldData.Tag.TropicalFlower,					//"TropicalFlower"
		WorldData.Tag.AtriumFlower1,					//"AtriumFlower1"
		WorldData.Tag.AtriumFlower2,					//"AtriumFlower2"
		WorldData.Tag.HouseWheat,						//"HouseWheat"
		WorldData.Tag.HouseVegetable,					//"HouseVegetable"
	};
}

[Serializable]
public class GardenData {
	private byte type;						//GardenType
	private short blockNo;
	private short soilNo;
	private uint cropId;					//作物ID
	private uint stageId;					//ステータスID(GardenStage)
	private GameDate stageDate;				//ステージ日付
	private short carePoint;				//現在日手入れポイント
	private GameDate careDate;				//手入れした日付

	[NonSerialized]
	private MasterCrop _masterCrop;			//作物のマスタ
	/// <summary>
	/// Static, so one flag covers every plot.
	/// </summary>
	[NonSerialized]
	private static bool changeFlag = false;		//所有者が変わり、書き出しが必要

//constructor
	//毎日生成するもの、最初に作るもの用
	//重いのでベッドで実行
	public GardenData(int blockNo, int soilNo, GardenType type) {
		// Reset leaves the new plot empty and raises the shared flag.
		this.blockNo = (short)blockNo;
		this.soilNo = (short)soilNo;
		this.type = (byte)type;
		Reset();
	}
	
	/// <summary>
	/// Reads fields in the order Save5792 writes them. Each plot loaded clears the shared flag.
	/// </summary>
	protected GardenData(bool load) {
		type = SaveManager.ReadByte();
		blockNo = SaveManager.ReadShort();
		soilNo = SaveManager.ReadShort();
		cropId = SaveManager.ReadUInt();
		stageId = SaveManager.ReadUInt();
		stageDate = SaveManager.ReadGameDate();
		carePoint = SaveManager.ReadShort();
		careDate = SaveManager.ReadGameDate();
		_masterCrop = null;
		changeFlag = false;		//新しく生成していないんで
	}

	/// <summary>
	/// The record is fetched on first use and kept until setCrop drops it.
	/// </summary>
	private MasterCrop masterCrop {
		get {
			if (_masterCrop == null) {
				_masterCrop = Master.GetCropRecord(cropId, stageId);
			}
			return _masterCrop;
		}
	}

	public static bool IsChanged { get { return changeFlag; } }
	public static void ChangeCancel() { changeFlag=false; }

//user methods
	public GardenType Type { get { return (GardenType)type; } }
	public int BlockNo { get { return blockNo; } }
	public int SoilNo { get { return soilNo; } }

	public uint CropId { get { return cropId; } }
	public uint StageId { get { return stageId; } }
	public GardenStage Stage { get { return (GardenStage)stageId; } }
	public GameDate StageDate { get { return stageDate; } }

	private int progressDays {
		get {
			return (stageDate != null) ? GameDate.DiffDay(stageDate, WorldData.SaveData.Today) : 0;
		}
	}
	/// <summary>
	/// Equals Days minus progressDays, floored at 0. For example, Days 3 and progressDays 2 give 1,
	/// and progressDays 5 gives 0.
	/// </summary>
	public int RemainDays {
		get {
			int days = Days - progressDays;
			return days > 0 ? days : 0;
		}
	}

	public int CarePoint { get { return carePoint; } }
	public GameDate CareDate { get { return careDate; } }

	public string ModelName { get { return (masterCrop != null) ? masterCrop.ModelName : null; } }
	public string CropName { get { return (masterCrop != null) ? masterCrop.Name : null; } }
	public GardenType CropType { get { return (masterCrop != null) ? masterCrop.GardenType : GardenType.None; } }
	public int Days { get { return (masterCrop != null) ? masterCrop.Days : 0; } }
	private byte care { get { return (masterCrop != null) ? masterCrop.Care : (byte)0; } }
	public int Fatigue { get { return (masterCrop != null) ? masterCrop.Fatigue : 0; } }
	public uint ItemLotteryId { get { return (masterCrop != null) ? masterCrop.ItemLotteryId : 0; } }
	public uint FailItemLotteryId { get { return (masterCrop != null) ? masterCrop.FailItemLotteryId : 0; } }

	public bool IsExistHarvestItem { get { return ItemLotteryId != 0 || FailItemLotteryId != 0; } }
	/// <summary>
	/// Setting carePoint to care means a later Harvest takes the care bonus.
	/// </summary>
	public void ForceHarvest() {
		setCrop(cropId, 5);		//収穫済(固定)
		carePoint = care;
	}

	/// <summary>
	/// A stage date is set only when both ids are nonzero, and IsCrop needs all three. carePoint is
	/// not touched here, so care builds up across stages.
	/// </summary>
	private void setCrop(uint cropId, uint stageId) {
		this.cropId = cropId;
		this.stageId = stageId;
		_masterCrop = null;
		if (this.cropId != 0 && this.stageId != 0) {
			stageDate = new GameDate(WorldData.SaveData.Today.Value);
		} else {
			stageDate = null;
		}
		changeFlag = true;
	}

	public bool IsCrop { 
		get {
			if (cropId == 0 || stageId == 0 || stageDate == null) return false;
			return true;
		}
	}

	/// <summary>
	/// When the days run out, the plot moves to NextStageId. A next id of 0 empties the plot.
	/// </summary>
	public void UpdateStage() {
		if (IsCrop && RemainDays == 0) {		//次のステージ
			var nextId = masterCrop.NextStageId;
			if (nextId > 0) {
				setCrop(cropId, nextId);
			} else {
				Reset();
			}
		}
	}

	/// <summary>
	/// Moves the crop, stage and care state from copy into this plot and leaves copy empty. Type,
	/// block and soil stay as they are.
	/// </summary>
	public void MoveGarden(GardenData copy) {
		cropId = copy.cropId;
		copy.cropId = 0;
		stageId = copy.stageId;
		copy.stageId = 0;
		stageDate = copy.stageDate;
		copy.stageDate = null;
		carePoint = copy.carePoint;
		copy.carePoint = 0;
		careDate = copy.careDate;
		copy.careDate = null;
	}

	//植えれるタイプか？
	public static bool IsPlantType(GardenType seedType, GardenType farmType) {
		seedType = seedType.Kind();
		farmType = farmType.Kind();

		if (seedType == GardenType.Wheat && !WorldData.SaveData.Today.IsWinter) {		//冬以外は植えれない
			return false;
		}
		//同じ種類はOK
		if (seedType == farmType || seedType == GardenType.Wheat && farmType == GardenType.Vegetable || seedType == GardenType.Vegetable && farmType == GardenType.Wheat) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// An occupied plot, or a crop id and stage with no record, refuses planting.
	/// </summary>
	public bool IsPlant(uint cropId, uint stageId) {
		if (IsCrop) return false;
		var csv = Master.GetCropRecord(cropId, stageId);		//植え付け可能なタイプかどうか
		if (csv != null) {
			if (IsPlantType(csv.GardenType, Type)) return true;
		}
		return false;
	}

	public bool Plant(uint cropId, uint stageId) {
		if (IsPlant(cropId, stageId)) {
			setCrop(cropId, stageId);
			return true;
		} else {
			return false;
		}
	}

	//今日の手入れ前か？
	public bool IsCare {
		// True if the plot has never been cared for, or if careDate's day value differs from
		// today's.
		get {
			return careDate == null || careDate.ValueDay != WorldData.SaveData.Today.ValueDay;
		}
	}

	public bool IsCareFinished {
		get {
			return !IsCare;
		}
	}
		
	//水やりなどの手入れ
	public bool Care() {
		// At most one point per day. The count runs until Reset and is compared with the record's
		// care value at harvest.
		if (IsCare) {
			careDate = new GameDate(WorldData.SaveData.Today.Value);
			++carePoint;
			changeFlag = true;
			return true;
		} else {
			return false;
		}
	}

	//収穫する
	public ItemData Harvest(HumanData man) {
		// With enough care, HitOrMiss gets 35, otherwise 0. A hit draws from ItemLotteryId, and a
		// miss draws from FailItemLotteryId.
		if (IsCrop) {
			//手入れアリナシで場合分け
			int careHit = (carePoint >= care) ? 35 : 0;		//手入れの補正
			bool isHit = man.HitOrMiss(careHit);		//手入れアリナシで判定

			var lotId = isHit ? ItemLotteryId : FailItemLotteryId;
			// A lottery id of 0 empties the plot with no item. A lottery that yields no result
			// leaves the plot untouched and returns None.
			if (lotId > 0) {
				var csv = Master.GetItemLotteryResult(lotId, false);		//アイテム抽選から
				if (csv != null) {
					Reset();		//収穫して種をまく前の状態に
					return new ItemData(csv.ItemId, csv.Num);
				}
			} else {
				Reset();
			}
		}
		return ItemData.None;
	}

	//リセットして種をまく前の状態に
	public void Reset() {
		// setCrop(0, 0) already clears the stage date. The care state is cleared after it.
		setCrop(0, 0);
		careDate = null;
		carePoint = 0;
		changeFlag = true;
	}

	//所有者が変わった場合
	public static void ChangeOwner() {
		changeFlag = true;
	}

	//5792以降使用= Serializable外し
	public void Save5792() {
		// Must match the read order of the load constructor.
		SaveManager.Write(type);
		SaveManager.Write(blockNo);
		SaveManager.Write(soilNo);

		SaveManager.Write(cropId);
		SaveManager.Write(stageId);
		SaveManager.Write(stageDate);
		SaveManager.Write(carePoint);
		SaveManager.Write(careDate);
	}
	//5792以降使用
	public static GardenData Load5792() {
		return new GardenData(true);
	}
}
