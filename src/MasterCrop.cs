/*
 * Holds one read-only crop stage record. It is built either from a web data dictionary whose
 * values are all strings, or from .NET serialization data, and it is written back out through
 * GetObjectData. The web constructor, the restore constructor and GetObjectData all use the same
 * snake_case keys, so a record serialized here can be restored by the SerializationInfo
 * constructor. Renaming a key in one place but not the others breaks that round trip. Fields are
 * set only in the constructors and are exposed through plain getters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class MasterCrop : ISerializable
{
	private uint cropId;
	private uint stageId;
	private string name;
	/// <summary>
	/// Kept as the raw string. It is converted to the GardenType enum on every read of GardenType
	/// rather than once at construction.
	/// </summary>
	private string gardenType;
	private uint nextStageId;
	private uint itemLotteryId;
	private uint failItemLotteryId;
	private byte days;
	private byte care;
	private byte fatigue;
	private string modelName;
	private string date;
	
	/// <summary>
	/// Webデータからの生成時のコンストラクタ
	/// </summary>
	public MasterCrop (Dictionary<string,object> json)
	{
		// Every key is read with the dictionary indexer and cast to string, so a missing key
		// throws KeyNotFoundException and a non-string value throws InvalidCastException. No field
		// gets a default on this path.
		cropId = uint.Parse((string)json["crop_id"]);
		stageId = uint.Parse((string)json["stage_id"]);
		name = (string)json["name"];
		gardenType = (string)json["garden_type"];
		nextStageId = uint.Parse((string)json["next_stage_id"]);
		itemLotteryId = uint.Parse((string)json["item_lottery_id"]);
		failItemLotteryId = uint.Parse((string)json["fail_item_lottery_id"]);
		// byte.Parse limits days, care and fatigue to 0..255. A value such as "300" throws
		// OverflowException rather than wrapping.
		days = byte.Parse((string)json["days"]);
		care = byte.Parse((string)json["care"]);
		fatigue = byte.Parse((string)json["fatigue"]);
		modelName = (string)json["model_name"];
		date = (string)json["date"];
	}

	/// <summary>
	/// シリアライズからの生成時のコンストラクタ
	/// </summary>
	public MasterCrop (SerializationInfo info, StreamingContext context)
	{
		// Reads back the keys written by GetObjectData, passing the expected type for each. The
		// unboxing casts need the returned object to be exactly that type, so a byte field cannot
		// come back as an int.
		cropId = (uint)UnityUtility.GetSerializationInfoValue(info, "crop_id", typeof(uint));
		stageId = (uint)UnityUtility.GetSerializationInfoValue(info, "stage_id", typeof(uint));
		name = (string)UnityUtility.GetSerializationInfoValue(info, "name", typeof(string));
		gardenType = (string)UnityUtility.GetSerializationInfoValue(info, "garden_type", typeof(string));
		nextStageId = (uint)UnityUtility.GetSerializationInfoValue(info, "next_stage_id", typeof(uint));
		itemLotteryId = (uint)UnityUtility.GetSerializationInfoValue(info, "item_lottery_id", typeof(uint));
		failItemLotteryId = (uint)UnityUtility.GetSerializationInfoValue(info, "fail_item_lottery_id", typeof(uint));
		days = (byte)UnityUtility.GetSerializationInfoValue(info, "days", typeof(byte));
		care = (byte)UnityUtility.GetSerializationInfoValue(info, "care", typeof(byte));
		fatigue = (byte)UnityUtility.GetSerializationInfoValue(info, "fatigue", typeof(byte));
		modelName = (string)UnityUtility.GetSerializationInfoValue(info, "model_name", typeof(string));
		date = (string)UnityUtility.GetSerializationInfoValue(info, "date", typeof(string));
	}

	/// <summary>
	/// 耕作物ID.
	/// </summary>
	public uint CropId
	{
		get { return this.cropId; }
	}

	/// <summary>
	/// ステージID.
	/// </summary>
	public uint StageId
	{
		get { return this.stageId; }
	}

	/// <summary>
	/// 名称.
	/// </summary>
	public string Name
	{
		get { return this.name; }
	}

	/// <summary>
	/// 畑の種類.
	/// </summary>
	public GardenType GardenType
	{
		get { return EnumUtility.Parse<GardenType>(this.gardenType); }
	}

	/// <summary>
	/// 次の段階階.
	/// </summary>
	public uint NextStageId
	{
		get { return this.nextStageId; }
	}

	/// <summary>
	/// 耕作完了時の収穫アイテム抽選ID.
	/// </summary>
	public uint ItemLotteryId
	{
		get { return this.itemLotteryId; }
	}

	/// <summary>
	/// 耕作失敗時の収穫アイテム抽選ID.
	/// </summary>
	public uint FailItemLotteryId
	{
		get { return this.failItemLotteryId; }
	}

	/// <summary>
	/// 必要ミッション日数.
	/// </summary>
	public byte Days
	{
		get { return this.days; }
	}

	/// <summary>
	/// 必要手入れポイント.
	/// </summary>
	public byte Care
	{
		get { return this.care; }
	}

	/// <summary>
	/// 必要疲労ポイント.
	/// </summary>
	public byte Fatigue
	{
		get { return this.fatigue; }
	}

	/// <summary>
	/// モデル名.
	/// </summary>
	public string ModelName
	{
		get { return this.modelName; }
	}
	
	public string Date
	{
		get { return this.date; }
	}

	/// <summary>
	/// シリアライズの実行.
	/// </summary>
	public void GetObjectData (SerializationInfo info, StreamingContext context)
	{
		// Each value is stored under the same key the SerializationInfo constructor reads, with
		// the field's declared type. Adding a field means adding it in three places: here, in the
		// restore constructor and in the web constructor.
		info.AddValue("crop_id", this.cropId, typeof(uint));
		info.AddValue("stage_id", this.stageId, typeof(uint));
		info.AddValue("name", this.name, typeof(string));
		info.AddValue("garden_type", this.gardenType, typeof(string));
		info.AddValue("next_stage_id", this.nextStageId, typeof(uint));
		info.AddValue("item_lottery_id", this.itemLotteryId, typeof(uint));
		info.AddValue("fail_item_lottery_id", this.failItemLotteryId, typeof(uint));
		info.AddValue("days", this.days, typeof(byte));
		info.AddValue("care", this.care, typeof(byte));
		info.AddValue("fatigue", this.fatigue, typeof(byte));
		info.AddValue("model_name", this.modelName, typeof(string));
		info.AddValue("date", this.date, typeof(string));
	}
}
