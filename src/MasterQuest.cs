using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// One mission (quest) from the server JSON.
/// The four packet lists come as text, packets split by ',' and fields by ':' as
/// "type:what:count", e.g. "Item:2501:3,Gold:0:100"; an achievement packet names the kind in
/// place of the id, e.g. "Achievement:FirstHarvest:0".
/// "pre" must be held to be offered, "need" is taken on report, "ready" is handed out on accept
/// (and taken back on cancel), "reward" is paid on report.
/// </summary>
[Serializable]
public class MasterQuest : ISerializable
{
	/// <summary>
	/// How the quest repeats. Finished records store it as a byte.
	/// </summary>
	public enum Mode
	{
		Unknown,
		Normal,			// once
		Tutorial,
		Daily,			// again after the 10:00 day change
		DayOfWeek,		// on the weekday of PreWeekDaily
		Weekly,
		Achievement,
		Event,
	}

	/// <summary>
	/// Who offers the quest: nobody (any human), a human, the library or the tavern steward, or one
	/// of the shops 1-6.
	/// </summary>
	public enum OwnerType
	{
		Unknown,
		Human,
		Library,
		Tavern,
		Shop1,
		Shop2,
		Shop3,
		Shop4,
		Shop5,
		Shop6,
	}

	/// <summary>
	/// The sticker shown on the mission list.
	/// </summary>
	public enum ViewGroup
	{
		Unknown,
		Mission,
		Daily,
		Event,
		Tutorial,
	}

	/// <summary>
	/// The weekday values are DayOfWeek numbers, since a DayOfWeek quest casts them; finished records
	/// store them as an sbyte.
	/// </summary>
	public enum Daily
	{
		None = -1,
		Sun = 0,
		Mon,
		Tue,
		Wed,
		Thu,
		Fri,
		Sat,
		Day,
		Week,
	}

	/// <summary>
	/// The guide character who tells the mission; unknown names fall back to Wiala.
	/// </summary>
	public enum CharacterType
	{
		Wiala,
		Miala,
	}

	public enum RewardType
	{
		Unknown,
		Item,
		Gold,
		CountryLevel,
		CountryExp,
		Job,
		Explore,
		School,
		Speed,
		Stamina,
		Spirit,
		Achievement,
	}

	/// <summary>
	/// One thing held, taken or given. Achievement is Kind.Count unless the packet is an achievement.
	/// </summary>
	public class QuestPacket
	{
		public RewardType RewardType { get; private set; }
		public uint What { get; private set; }
		public int Count { get; private set; }
		public AchievementData.Kind Achievement { get; private set; }

		public QuestPacket(string text)
		{
			string[] f = text.Split(':');
			RewardType = EnumUtility.Parse<RewardType>(f[0].Trim());
			Achievement = AchievementData.Kind.Count;
			if (RewardType == RewardType.Achievement)
			{
				Achievement = EnumUtility.Parse<AchievementData.Kind>(f[1].Trim());
			}
			else if (f.Length > 1)
			{
				What = uint.Parse(f[1]);
			}
			Count = (f.Length > 2) ? int.Parse(f[2]) : 0;
		}
	}

	private static readonly string[] keyPacket = { "pre", "need", "ready", "reward" };

	private uint questId;
	private string title;
	private string message;
	private string talk;
	private string reqTalk;
	private string area;
	private ViewGroup group;
	private OwnerType owner;
	private uint ownerId;
	private CharacterType character;
	private Mode mode;
	private int limitDays;
	private uint preFinished;
	private uint preFinished2;
	private string preBegDate;
	private string preEndDate;
	private Daily preWeekDaily;
	private GameDate.Season preSeason;
	private uint preGuideId;
	private uint doneGuideId;
	private string[] packets;
	private string date;

	[NonSerialized]
	private List<QuestPacket>[] lists;

	public MasterQuest(Dictionary<string, object> json)
	{
		this.questId = json.ContainsKey("quest_id") ? uint.Parse((string)json["quest_id"]) : 0;
		this.title = json.ContainsKey("title") ? (string)json["title"] : null;
		this.message = json.ContainsKey("message") ? (string)json["message"] : null;
		this.talk = json.ContainsKey("talk") ? (string)json["talk"] : null;
		this.reqTalk = json.ContainsKey("req_talk") ? (string)json["req_talk"] : null;
		this.area = json.ContainsKey("area") ? (string)json["area"] : null;
		this.group = json.ContainsKey("group") ? EnumUtility.Parse<ViewGroup>((string)json["group"]) : ViewGroup.Unknown;
		this.owner = json.ContainsKey("owner") ? EnumUtility.Parse<OwnerType>((string)json["owner"]) : OwnerType.Unknown;
		this.ownerId = json.ContainsKey("owner_id") ? uint.Parse((string)json["owner_id"]) : 0;
		this.character = json.ContainsKey("character") ? EnumUtility.Parse<CharacterType>((string)json["character"]) : CharacterType.Wiala;
		this.mode = json.ContainsKey("mode") ? EnumUtility.Parse<Mode>((string)json["mode"]) : Mode.Unknown;
		this.limitDays = json.ContainsKey("limit_days") ? int.Parse((string)json["limit_days"]) : 0;
		this.preFinished = json.ContainsKey("pre_finished") ? uint.Parse((string)json["pre_finished"]) : 0;
		this.preFinished2 = json.ContainsKey("pre_finished2") ? uint.Parse((string)json["pre_finished2"]) : 0;
		// Empty dates count as absent, so the quest has no real-time window.
		this.preBegDate = json.ContainsKey("pre_beg_date") && !string.IsNullOrEmpty((string)json["pre_beg_date"]) ? (string)json["pre_beg_date"] : null;
		this.preEndDate = json.ContainsKey("pre_end_date") && !string.IsNullOrEmpty((string)json["pre_end_date"]) ? (string)json["pre_end_date"] : null;
		this.preWeekDaily = json.ContainsKey("pre_week") ? EnumUtility.Parse<Daily>((string)json["pre_week"]) : Daily.None;
		this.preSeason = json.ContainsKey("pre_season") ? EnumUtility.Parse<GameDate.Season>((string)json["pre_season"]) : GameDate.Season.None;
		this.preGuideId = json.ContainsKey("pre_guide_id") ? uint.Parse((string)json["pre_guide_id"]) : 0;
		this.doneGuideId = json.ContainsKey("done_guide_id") ? uint.Parse((string)json["done_guide_id"]) : 0;
		this.packets = new string[keyPacket.Length];
		for (int i = 0; i < keyPacket.Length; i++)
		{
			this.packets[i] = json.ContainsKey(keyPacket[i]) ? (string)json[keyPacket[i]] : null;
		}
		this.date = json.ContainsKey("date") ? (string)json["date"] : null;
	}

	public MasterQuest(SerializationInfo info, StreamingContext context)
	{
		try { this.questId = (uint)info.GetValue("quest_id", typeof(uint)); } catch (SerializationException) { this.questId = 0; }
		try { this.title = (string)info.GetValue("title", typeof(string)); } catch (SerializationException) { this.title = null; }
		try { this.message = (string)info.GetValue("message", typeof(string)); } catch (SerializationException) { this.message = null; }
		try { this.talk = (string)info.GetValue("talk", typeof(string)); } catch (SerializationException) { this.talk = null; }
		try { this.reqTalk = (string)info.GetValue("req_talk", typeof(string)); } catch (SerializationException) { this.reqTalk = null; }
		try { this.area = (string)info.GetValue("area", typeof(string)); } catch (SerializationException) { this.area = null; }
		try { this.group = EnumUtility.Parse<ViewGroup>((string)info.GetValue("group", typeof(string))); } catch (SerializationException) { this.group = ViewGroup.Unknown; }
		try { this.owner = EnumUtility.Parse<OwnerType>((string)info.GetValue("owner", typeof(string))); } catch (SerializationException) { this.owner = OwnerType.Unknown; }
		try { this.ownerId = (uint)info.GetValue("owner_id", typeof(uint)); } catch (SerializationException) { this.ownerId = 0; }
		try { this.character = EnumUtility.Parse<CharacterType>((string)info.GetValue("character", typeof(string))); } catch (SerializationException) { this.character = CharacterType.Wiala; }
		try { this.mode = EnumUtility.Parse<Mode>((string)info.GetValue("mode", typeof(string))); } catch (SerializationException) { this.mode = Mode.Unknown; }
		try { this.limitDays = (int)info.GetValue("limit_days", typeof(int)); } catch (SerializationException) { this.limitDays = 0; }
		try { this.preFinished = (uint)info.GetValue("pre_finished", typeof(uint)); } catch (SerializationException) { this.preFinished = 0; }
		try { this.preFinished2 = (uint)info.GetValue("pre_finished2", typeof(uint)); } catch (SerializationException) { this.preFinished2 = 0; }
		try { this.preBegDate = (string)info.GetValue("pre_beg_date", typeof(string)); } catch (SerializationException) { this.preBegDate = null; }
		try { this.preEndDate = (string)info.GetValue("pre_end_date", typeof(string)); } catch (SerializationException) { this.preEndDate = null; }
		try { this.preWeekDaily = EnumUtility.Parse<Daily>((string)info.GetValue("pre_week", typeof(string))); } catch (SerializationException) { this.preWeekDaily = Daily.None; }
		try { this.preSeason = EnumUtility.Parse<GameDate.Season>((string)info.GetValue("pre_season", typeof(string))); } catch (SerializationException) { this.preSeason = GameDate.Season.None; }
		try { this.preGuideId = (uint)info.GetValue("pre_guide_id", typeof(uint)); } catch (SerializationException) { this.preGuideId = 0; }
		try { this.doneGuideId = (uint)info.GetValue("done_guide_id", typeof(uint)); } catch (SerializationException) { this.doneGuideId = 0; }
		try { this.packets = (string[])info.GetValue("packets", typeof(string[])); } catch (SerializationException) { this.packets = new string[keyPacket.Length]; }
		try { this.date = (string)info.GetValue("date", typeof(string)); } catch (SerializationException) { this.date = null; }
	}

	// ------ properties

	public uint QuestId { get { return this.questId; } }
	public string Title { get { return this.title; } }
	public string Message { get { return this.message; } }
	public string Talk { get { return this.talk; } }
	public string ReqTalk { get { return this.reqTalk; } }

	/// <summary>
	/// Where the quest is done: an AreaName, or "$MyHome$" and the like for the taker's own places.
	/// </summary>
	public string Area { get { return this.area; } }
	public ViewGroup Group { get { return this.group; } }
	public OwnerType Owner { get { return this.owner; } }
	public CharacterType Character { get { return this.character; } }
	public Mode QuestMode { get { return this.mode; } }

	/// <summary>
	/// Game days to finish it; 0 for no limit.
	/// </summary>
	public int LimitDays { get { return this.limitDays; } }
	public uint PreFinished { get { return this.preFinished; } }
	public uint PreFinished2 { get { return this.preFinished2; } }
	public string PreBegDate { get { return this.preBegDate; } }
	public string PreEndDate { get { return this.preEndDate; } }
	public Daily PreWeekDaily { get { return this.preWeekDaily; } }
	public GameDate.Season PreSeason { get { return this.preSeason; } }
	public uint PreGuideId { get { return this.preGuideId; } }
	public uint DoneGuideId { get { return this.doneGuideId; } }

	public List<QuestPacket> ListPre { get { return getList(0); } }
	public List<QuestPacket> ListNeeds { get { return getList(1); } }
	public List<QuestPacket> ListReadys { get { return getList(2); } }
	public List<QuestPacket> ListRewards { get { return getList(3); } }

	public List<AchievementData.Kind> PreAchievement { get { return achievements(ListPre); } }
	public List<AchievementData.Kind> NeedAchievement { get { return achievements(ListNeeds); } }
	public List<AchievementData.Kind> RewardAchievement { get { return achievements(ListRewards); } }

	/// <summary>
	/// Parsed on first use, since the cache restores only the text.
	/// </summary>
	private List<QuestPacket> getList(int index)
	{
		if (this.lists == null)
		{
			this.lists = new List<QuestPacket>[keyPacket.Length];
			for (int i = 0; i < keyPacket.Length; i++)
			{
				this.lists[i] = new List<QuestPacket>();
				if (!string.IsNullOrEmpty(this.packets[i]))
				{
					foreach (string text in this.packets[i].Split(','))
					{
						this.lists[i].Add(new QuestPacket(text));
					}
				}
			}
		}
		return this.lists[index];
	}

	private static List<AchievementData.Kind> achievements(List<QuestPacket> packets)
	{
		List<AchievementData.Kind> kinds = new List<AchievementData.Kind>();
		foreach (QuestPacket packet in packets)
		{
			if (packet.Achievement != AchievementData.Kind.Count)
			{
				kinds.Add(packet.Achievement);
			}
		}
		return kinds;
	}

	public bool IsShopOwner { get { return UiUtility.QuestOwnerTypeToShopId(this.owner) != 0; } }

	/// <summary>
	/// Shop missions are offered only while their shop has something in the master.
	/// </summary>
	public bool IsShopMissionOwnerCheck()
	{
		return IsShopOwner && Master.GetShopRecords(UiUtility.QuestOwnerTypeToShopId(this.owner)).Count > 0;
	}

	/// <summary>
	/// True when any human may offer it (owner_id 0), or when man is the one named.
	/// </summary>
	public bool IsHumanOwner(HumanData man)
	{
		return this.ownerId == 0 || (man != null && man.ManId == this.ownerId);
	}

	public bool IsStewardOwner(StewardData steward)
	{
		return this.ownerId == 0 || (steward != null && steward.StewardId == this.ownerId);
	}

	public bool IsNeedGoldQuest()
	{
		return ListNeeds.Exists(p => p.RewardType == RewardType.Gold && p.Count > 0);
	}

	public bool IsNeedItemQuest(uint what)
	{
		return ListNeeds.Exists(p => p.RewardType == RewardType.Item && p.What == what);
	}

	public bool IsNeedPointQuest(RewardType type)
	{
		return ListNeeds.Exists(p => p.RewardType == type && p.Count > 0);
	}

	/// <summary>
	/// Null for Unknown, which hides the sticker.
	/// </summary>
	public static string GetViewGroupText(ViewGroup group)
	{
		return (group != ViewGroup.Unknown) ? group.ToString() : null;
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("quest_id", this.questId, typeof(uint));
		info.AddValue("title", this.title, typeof(string));
		info.AddValue("message", this.message, typeof(string));
		info.AddValue("talk", this.talk, typeof(string));
		info.AddValue("req_talk", this.reqTalk, typeof(string));
		info.AddValue("area", this.area, typeof(string));
		info.AddValue("group", this.group.ToString(), typeof(string));
		info.AddValue("owner", this.owner.ToString(), typeof(string));
		info.AddValue("owner_id", this.ownerId, typeof(uint));
		info.AddValue("character", this.character.ToString(), typeof(string));
		info.AddValue("mode", this.mode.ToString(), typeof(string));
		info.AddValue("limit_days", this.limitDays, typeof(int));
		info.AddValue("pre_finished", this.preFinished, typeof(uint));
		info.AddValue("pre_finished2", this.preFinished2, typeof(uint));
		info.AddValue("pre_beg_date", this.preBegDate, typeof(string));
		info.AddValue("pre_end_date", this.preEndDate, typeof(string));
		info.AddValue("pre_week", this.preWeekDaily.ToString(), typeof(string));
		info.AddValue("pre_season", this.preSeason.ToString(), typeof(string));
		info.AddValue("pre_guide_id", this.preGuideId, typeof(uint));
		info.AddValue("done_guide_id", this.doneGuideId, typeof(uint));
		info.AddValue("packets", this.packets, typeof(string[]));
		info.AddValue("date", this.date, typeof(string));
	}
}
