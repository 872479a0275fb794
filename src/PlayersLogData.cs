/*
 * Keeps one life record per player generation. Each LogInfo holds dated events for one person plus
 * the costume and accessories last seen on them, so the ending screens can still draw someone who
 * has left the world. The Add methods send an event to the latest record, starting a new record
 * whenever the acting person differs from the last one, and stamp it with today's date. Name, life
 * span and face are read live from the profile, while costume and accessories are copied into the
 * record by UpdateLook. Save5792 and Load5792 move the records in one fixed order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// プレイヤーの人生の記録（世代ごとに一人。エンディングで振り返る）
/// </summary>
[Serializable]
public class PlayersLogData
{
	public enum LogType
	{
		Generation,		// 第何世代
		Fullname,		// 名前
		LifeRange,		// 生没年
		Born,			// 生まれた
		NewPeople,		// 町に住んだ
		Job,			// 職に就いた
		Marry,			// 結婚した
		DeadEnd,		// 生涯を終えた
	}

	/// <summary>一人分の記録</summary>
	[Serializable]
	public class LogInfo
	{
		private uint who;
		private int generation;
		/// <summary>
		/// types, dates and texts are parallel lists, kept aligned by index.
		/// </summary>
		private List<byte> types;
		private List<int> dates;
		private List<string> texts;

		// 最後に見た姿（本人がいなくなっても残す）
		private uint costumeId;
		/// <summary>
		/// Aligned with AccessoryTypeExt.Types. Each slot holds the equipped item id, or 0 for
		/// none.
		/// </summary>
		private uint[] accessories;

		public LogInfo(HumanData man, int generation)
		{
			// who is 0 when no person is given, as in Load5792 before the saved id is read.
			who = (man != null) ? man.ManId : 0;
			this.generation = generation;
			types = new List<byte>();
			dates = new List<int>();
			texts = new List<string>();
			accessories = new uint[AccessoryTypeExt.Types.Length];
			UpdateLook();
		}

		private ProfileData profile { get { return WorldData.FindProfile(who); } }
		private HumanData human { get { return WorldData.FindHuman(who); } }

		public uint Who { get { return who; } }

		/// <summary>今の姿を覚える</summary>
		public void UpdateLook()
		{
			// Nothing changes when the person can no longer be found, so the last seen look
			// remains.
			HumanData man = human;
			if (man != null) {
				costumeId = man.CurrentCostumeItemId;
				AccessoryData acc = man.Accessory;
				for (int i = 0; i < accessories.Length; ++i) {
					accessories[i] = (acc != null) ? acc.GetCurrentEquip(AccessoryTypeExt.Types[i]) : 0;
				}
			}
		}

		public void Add(LogType type, string text)
		{
			// Each LogType is kept at most once. Recording it again drops the old entry and
			// appends the new one, so the list is ordered by latest recording.
			int i = types.IndexOf((byte)type);
			if (i >= 0) {
				types.RemoveAt(i);
				dates.RemoveAt(i);
				texts.RemoveAt(i);
			}
			types.Add((byte)type);
			dates.Add(WorldData.SaveData.Today.Value);
			texts.Add(text);
			UpdateLook();
		}

		/// <summary>出来事の並び（古い順）</summary>
		public List<LogType> ListLog { get { return types.ConvertAll(t => (LogType)t); } }

		public string StrWhen(LogType type)
		{
			int i = types.IndexOf((byte)type);
			return (i >= 0) ? new GameDate(dates[i]).YearDayString : string.Empty;
		}

		public string Message(LogType type)
		{
			ProfileData pro = profile;
			switch (type) {
			// Generation, name and life span are built from current data and need no recorded
			// entry.
			case LogType.Generation:
				return string.Format(SystemTextExt.GetText(SystemText.PlayersLogGeneration), generation);
			case LogType.Fullname:
				return (pro != null) ? pro.FullName : string.Empty;
			case LogType.LifeRange:
				if (pro == null) {
					return string.Empty;
				}
				// The death date is blank while the profile's DeathDay is null.
				return string.Format(SystemTextExt.GetText(SystemText.PlayersLogLifeRange),
					pro.BirthDay.YearDayString, (pro.DeathDay != null) ? pro.DeathDay.YearDayString : string.Empty);
			}
			int i = types.IndexOf((byte)type);
			// Other types return empty text until they have been recorded.
			if (i < 0) {
				return string.Empty;
			}
			switch (type) {
			case LogType.Born:		return SystemTextExt.GetText(SystemText.PlayersLogBorn);
			case LogType.NewPeople:	return SystemTextExt.GetText(SystemText.PlayersLogNewPeople);
			case LogType.Job:		return string.Format(SystemTextExt.GetText(SystemText.PlayersLogJob), texts[i]);
			case LogType.Marry:		return string.Format(SystemTextExt.GetText(SystemText.PlayersLogMarry), texts[i]);
			// The default case serves DeadEnd.
			default:				return SystemTextExt.GetText(SystemText.PlayersLogDeadEnd);
			}
		}

		public AppearanceData Face { get { ProfileData pro = profile; return (pro != null) ? pro.Appearance : null; } }
		public uint CostumeId { get { return costumeId; } }
		public ProfileData.FaceBaseType GetFaceBaseType { get { ProfileData pro = profile; return (pro != null) ? pro.GetFaceBaseType : ProfileData.FaceBaseType.Normal; } }
		public ProfileData.FacePartsType GetFacePartsType { get { ProfileData pro = profile; return (pro != null) ? pro.GetFacePartsType : ProfileData.FacePartsType.AdultMale; } }

		public uint GetCurrentAccessory(AccessoryType type)
		{
			int i = Array.IndexOf(AccessoryTypeExt.Types, type);
			return (i >= 0) ? accessories[i] : 0;
		}

		public bool IsShowAccessory(AccessoryType type)
		{
			HumanData man = human;
			// A person still present decides by their own setting; otherwise an accessory shows
			// whenever one was remembered.
			return (man != null) ? man.IsShowAccessory(type) : GetCurrentAccessory(type) != 0;
		}

		public string AccessoryModelName(AccessoryType type)
		{
			MasterItem item = Master.GetItemRecord(GetCurrentAccessory(type));
			// For an accessory item, EffectValue is used as the accessory record id; any other
			// item gives null.
			MasterAccessory acc = (item != null && item.Type == ItemType.Accessory) ? Master.GetAccessoryRecord((uint)item.EffectValue) : null;
			return (acc != null) ? acc.ModelName : null;
		}

		public void Save5792()
		{
			SaveManager.Write(who);
			SaveManager.Write(generation);
			// One byte suffices because Add keeps at most one entry per LogType.
			SaveManager.Write((byte)types.Count);
			for (int i = 0; i < types.Count; ++i) {
				SaveManager.Write(types[i]);
				SaveManager.Write(dates[i]);
				SaveManager.Write(texts[i]);
			}
			SaveManager.Write(costumeId);
			SaveManager.Write(accessories);
		}

		public static LogInfo Load5792()
		{
			var info = new LogInfo(null, 0);
			info.who = SaveManager.ReadUInt();
			info.generation = SaveManager.ReadInt();
			int num = SaveManager.ReadByte();
			for (int i = 0; i < num; ++i) {
				info.types.Add(SaveManager.ReadByte());
				info.dates.Add(SaveManager.ReadInt());
				info.texts.Add(SaveManager.ReadString());
			}
			info.costumeId = SaveManager.ReadUInt();
			var acc = SaveManager.ReadArrayUInt();
			// The saved accessories are kept only when their count matches the current accessory
			// types; otherwise every slot stays 0.
			if (acc != null && acc.Length == info.accessories.Length) {
				info.accessories = acc;
			}
			return info;
		}
	}

	[NonSerialized]
	private bool changed;
	public bool IsChanged { get { return changed; } set { changed = value; } }

	private List<LogInfo> logs;

	public PlayersLogData()
	{
		changed = true;
		logs = new List<LogInfo>();
	}

	/// <summary>世代ごとの記録</summary>
	public List<LogInfo> ListPlayersLog {
		get {
			if (logs.Count > 0) {
				// Only the newest record has its look refreshed before the list is handed out.
				logs[logs.Count - 1].UpdateLook();
			}
			return logs;
		}
	}

	/// <summary>今のプレイヤーの記録を始める</summary>
	public void MakePlayerLog()
	{
		makeLog(WorldData.PlayerData);
	}

	private void makeLog(HumanData pc)
	{
		// Skipped when the latest record already belongs to this person, so repeated events do not
		// open extra records.
		if (pc == null || (logs.Count > 0 && logs[logs.Count - 1].Who == pc.ManId)) {
			return;
		}
		logs.Add(new LogInfo(pc, WorldData.SaveData.PlayersGeneration));
		changed = true;
	}

	private void add(LogType type, string text = null, HumanData pc = null)
	{
		// Uses the given person, or the current player when none is given.
		makeLog(pc ?? WorldData.PlayerData);
		if (logs.Count > 0) {
			logs[logs.Count - 1].Add(type, text);
			changed = true;
		}
	}

	public void AddBorn() { add(LogType.Born); }
	public void AddNewPeople() { add(LogType.NewPeople); }
	/// <summary>亡くなったプレイヤーの生涯を閉じる（今は跡を継いだ人がプレイヤー）</summary>
	public void AddDeadEnd()
	{
		HumanData pc = WorldData.PlayerData;
		// The dead player's record is targeted; if it is not the latest record, makeLog opens a
		// new one for them.
		add(LogType.DeadEnd, null, (pc != null) ? pc.GetDeadPlayer : null);
	}

	public void AddJob()
	{
		HumanData pc = WorldData.PlayerData;
		add(LogType.Job, (pc != null) ? pc.JobTitle.GetIndexLabel(pc.Sex) : null);
	}

	public void AddMarry()
	{
		HumanData pc = WorldData.PlayerData;
		HumanData partner = (pc != null) ? pc.GetHusband : null;
		add(LogType.Marry, (partner != null) ? partner.FullName : null);
	}

	#region // 5792
	public void Save5792()
	{
		// Written with a ushort count; records are written in order and read back in the same
		// order.
		SaveManager.Write((ushort)logs.Count);
		foreach (LogInfo info in logs) {
			info.Save5792();
		}
	}

	public static PlayersLogData Load5792()
	{
		var pl = new PlayersLogData();
		int num = SaveManager.ReadUShort();
		for (int i = 0; i < num; ++i) {
			pl.logs.Add(LogInfo.Load5792());
		}
		pl.changed = false;
		return pl;
	}
	#endregion
}
