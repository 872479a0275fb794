/*
 * Holds a person's current job title as one byte, plus a history list of earlier titles, and turns
 * them into display labels, social groups and saved data. Assigning Value moves the outgoing title
 * into the history. Some titles are converted first through a table read from the JobConvert text
 * resource, and special handling applies when a leader role receives a former-royal title or a
 * house leader becomes chairperson. Group, OldLabelIndex and IsTitle read both the current title
 * and the history. The PvP string pair and the Save5792/Load5792 pair write and read the same data
 * in matching order.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class JobTitle
{
	/// <summary>
	/// Both save formats write these numbers, so existing values must stay fixed. The gaps in the
	/// numbering are values that are not used, and every value fits in the byte held by jv.
	/// </summary>
	public enum Index
	{
		Unknown = 0,
		King = 1,
		KingHusband = 2,
		KingSuccessor = 3,
		KingChild = 4,
		KingHusbandOld = 5,
		KingChildOld = 6,
		Chairperson = 7,// 議長
		ChairpersonOld = 8, //（元）議長
		KnightCaptain = 9,// 騎士団長
		KnightHeavy = 10,// 重装騎士
		KnightLight = 11,// 軽装騎士
		StrikerCaptain = 14, // 鍛冶屋長
		StrikerLeader = 15, // 鍛冶屋リーダー
		Striker = 16, // 鍛冶屋
		StrikerHonorary = 17,// 名誉鍛冶屋？
		GunnerMaster = 19, // 紅師団長
		GunnerLeader = 20, // 紅師リーダー
		Gunner = 21, // 紅師
		FarmerLeader = 24, // 農家長
		FarmerSubLeader = 25,// 農家副官
		FarmerCaretakers = 26, // 農家管理人
		FarmerAdmin = 27, // 農家監督
		PriestMaster = 30, // 神官長
		Priest = 31, // 神官
		MikoMaster = 32, // 神子長
		Miko = 33, // 神子
		People = 38,// 町人
		Student = 39, // 学生
		Toddler = 40,// 子供［３－１５］
		Baby = 41, // 赤子
		Traveler = 42, // 旅人
		Imu = 43, // イム
		Mofu = 44, // モフ
		Rada = 45, // ラダ
		BeforeKing = 47,
	};
	[System.NonSerialized]
	static private Index[] oldLabels = new Index[]
	{
		Index.KingHusbandOld,
		Index.KingChildOld,
		Index.ChairpersonOld,
	};
	/// <summary>
	/// Backing byte for the current title; indexValue casts it to and from Index.
	/// </summary>
	protected byte jv;
	/// <summary>
	/// Earlier titles, oldest first. Null and an empty list both mean no history, and Load5792
	/// turns an empty list into null.
	/// </summary>
	protected List<Index> listOld;

	public JobTitle()
	{
		indexValue = Index.Unknown;
		listOld = null;
	}
	public JobTitle(Index init)
	{
		indexValue = init;
		listOld = null;
	}
	/// <summary>
	/// Copies the history into a new list, so later changes to one object's history do not touch
	/// the other's.
	/// </summary>
	public JobTitle(JobTitle copy)
	{
		indexValue = copy.indexValue;
		if(copy.listOld != null)
		{
			listOld = new List<Index>(copy.listOld);
		}
		else
		{
			listOld = null;
		}
	}

	/// <summary>
	/// インデックスから現在のラベルを取得。
	/// </summary>
	static public string GetIndexLabel(Index index, ProfileData.SexCode sex)
	{
		// Gendered titles use the male text only for SexCode.Male and the female text for every
		// other code. A value outside the enum returns null.
		switch(index)
		{
		case Index.Unknown:				return(SystemTextExt.GetText(SystemText.Unclear));
		case Index.King:				return((sex == ProfileData.SexCode.Male) ? SystemTextExt.GetText(SystemText.KingMale): SystemTextExt.GetText(SystemText.KingFemale));
		case Index.KingHusband:			return((sex == ProfileData.SexCode.Male) ? SystemTextExt.GetText(SystemText.KingHusbandMale): SystemTextExt.GetText(SystemText.KingHusbandFemale));
		case Index.KingSuccessor:		return((sex == ProfileData.SexCode.Male) ? SystemTextExt.GetText(SystemText.KingSuccessorMale): SystemTextExt.GetText(SystemText.KingSuccessorFemale));
		case Index.KingChild:			return((sex == ProfileData.SexCode.Male) ? SystemTextExt.GetText(SystemText.KingChildMale): SystemTextExt.GetText(SystemText.KingChildFemale));
		case Index.KingHusbandOld:		return((sex == ProfileData.SexCode.Male) ? SystemTextExt.GetText(SystemText.KingHusbandOldMale): SystemTextExt.GetText(SystemText.KingHusbandOldFemale));
		case Index.KingChildOld:		return((sex == ProfileData.SexCode.Male) ? SystemTextExt.GetText(SystemText.KingChildOldMale): SystemTextExt.GetText(SystemText.KingChildOldFemale));
		case Index.Chairperson:			return(SystemTextExt.GetText(SystemText.Chairperson));
		case Index.ChairpersonOld:		return(SystemTextExt.GetText(SystemText.ChairpersonOld));
		case Index.KnightCaptain:		return(SystemTextExt.GetText(SystemText.KnightCaptain));
		case Index.KnightHeavy:			return(SystemTextExt.GetText(SystemText.KnightHeavy));
		case Index.KnightLight:			return(SystemTextExt.GetText(SystemText.KnightLight));
		case Index.StrikerCaptain:		return(SystemTextExt.GetText(SystemText.StrikerCaptain));
		case Index.StrikerLeader:		return(SystemTextExt.GetText(SystemText.StrikerLeader));
		case Index.Striker:				return(SystemTextExt.GetText(SystemText.Striker));
		case Index.StrikerHonorary:		return(SystemTextExt.GetText(SystemText.StrikerHonorary));
		case Index.GunnerMaster:		return(SystemTextExt.GetText(SystemText.GunnerMaster));
		case Index.GunnerLeader:		return(SystemTextExt.GetText(SystemText.GunnerLeader));
		case Index.Gunner:				return(SystemTextExt.GetText(SystemText.Gunner));
		case Index.FarmerLeader:		return(SystemTextExt.GetText(SystemText.FarmerLeader));
		case Index.FarmerSubLeader:		return(SystemTextExt.GetText(SystemText.FarmerSubLeader));
		case Index.FarmerCaretakers:	return(SystemTextExt.GetText(SystemText.FarmerCaretakers));
		case Index.FarmerAdmin:			return(SystemTextExt.GetText(SystemText.FarmerAdmin));
		case Index.PriestMaster:		return(SystemTextExt.GetText(SystemText.PriestMaster));
		case Index.Priest:				return(SystemTextExt.GetText(SystemText.Priest));
		case Index.MikoMaster:			return(SystemTextExt.GetText(SystemText.MikoMaster));
		case Index.Miko:				return(SystemTextExt.GetText(SystemText.Miko));
		case Index.People:				return(SystemTextExt.GetText(SystemText.People));
		case Index.Student:				return(SystemTextExt.GetText(SystemText.Student));
		case Index.Toddler:				return(SystemTextExt.GetText(SystemText.Toddler));
		case Index.Baby:				return(SystemTextExt.GetText(SystemText.Baby));
		case Index.Traveler:			return(SystemTextExt.GetText(SystemText.Traveler));
		case Index.Imu:					return(SystemTextExt.GetText(SystemText.Imu));
		case Index.Mofu:				return(SystemTextExt.GetText(SystemText.Mofu));
		case Index.Rada:				return(SystemTextExt.GetText(SystemText.Rada));
		case Index.BeforeKing:			return(SystemTextExt.GetText(SystemText.BeforeKing));
		}
		return(null);
	}

	protected Index indexValue
	{
		get
		{
			return((Index)jv);
		}
		set
		{
			jv = (byte)value;
		}
	}
	public Index Value
	{
		get
		{
			return(indexValue);
		}
		set
		{
			Index next = value;
			// Setting the same title does nothing. Otherwise a non-Unknown outgoing title is
			// recorded in listOld before the switch, and Unknown is never recorded.
			if(indexValue != next)
			{
				// 現在設定されているインデックスをリストに保持
				if(indexValue != Index.Unknown)
				{
					// A title that has a JobConvert entry is recorded only in its converted form,
					// and is skipped if that form is already in the history.
					Index cvt = convertLabel(indexValue);
					// 該当しない場合は普通に保持
					if(cvt == Index.Unknown)
					{
						// 未作成なら破棄しないで成り上がる
						if(listOld == null)
						{
							listOld = new List<Index>();
						}
						// 直系継承は保持しない
						if(next == Index.KingHusbandOld || next == Index.KingChildOld)
						{
							switch(indexValue)
							{
							case Index.PriestMaster:
							case Index.Priest:
							case Index.MikoMaster:
							case Index.Miko:
							case Index.StrikerCaptain:
							case Index.StrikerLeader:
							case Index.GunnerMaster:
							case Index.Chairperson:
							case Index.KnightCaptain:
							case Index.FarmerLeader:
							// リーダーロール、直系不要
								listOld.RemoveAll(delegate(Index r)
								{
									return(r == Index.KingHusband || r == Index.KingChild);
								});
								// 再確認
								if(listOld.FindIndex(delegate(Index o)
								{
									return(o == next);
								}) < 0)
								{
									listOld.Add(next);
								}
								return;
							}
						}
						else if(next == Index.Chairperson)
						{
							switch(indexValue)
							{
							case Index.KnightCaptain:
							case Index.StrikerCaptain:
							case Index.GunnerMaster:
							case Index.FarmerLeader:
								Index history = getLastLeader;
								if(history != indexValue)
								{
									// 前回の履歴と違う場合はリーダーを保持
									listOld.Add(indexValue);
									indexValue = next;
									return;
								}
								break;
							}
						}
						// 再確認
						if(listOld.FindIndex(delegate(Index o)
						{
							return(o == indexValue);
						}) < 0)
						{
							listOld.Add(indexValue);
						}
					}
					else
					{
						// 既に対象になる前回ラベルはないか？
						if(listOld != null && listOld.FindIndex(delegate(Index f)
						{
							return(f == cvt);
						}) >= 0)
						{
							// 新しい方は破棄
							cvt = Index.Unknown;
						}
						// 変換して保持
						if(cvt != Index.Unknown)
						{
							if(listOld == null)
							{
								listOld = new List<Index>();
							}
							listOld.Add(cvt);
						}
					}
				}
				indexValue = next;
			}
		}
	}

	/// <summary>
	/// Scans the history from newest to oldest and returns the latest of the four house-leader
	/// titles, or Unknown if none is recorded.
	/// </summary>
	private Index getLastLeader
	{
		get
		{
			if(listOld != null)
			{
				for(int i = listOld.Count - 1; i >= 0; i --)
				{
					switch(listOld[i])
					{
					case Index.KnightCaptain:
					case Index.StrikerCaptain:
					case Index.GunnerMaster:
					case Index.FarmerLeader:
						return(listOld[i]);
					}
				}
			}
			return(Index.Unknown);
		}
	}

	[System.NonSerialized]
	static private Dictionary<Index, Index> dicConvert = null;
	/// <summary>
	/// 集団
	/// </summary>
	public HumanData.Group Group
	{
		get
		{
			// Only Chairperson and ChairpersonOld, which map to People, look further. The latest
			// house-leader title in the history decides first, then the newest history entry in
			// the Royal or Striker group. Example: Chairperson with history [Gunner, KingChild]
			// has no leader title, and scanning back reaches KingChild, so the group is Royal;
			// with history [Gunner] it stays People.
			HumanData.Group ret = cvtGroup(Value);
			if(ret == HumanData.Group.People)
			{
				// 自分でなく旦那が優位なら
				switch(Value)
				{
				case Index.Chairperson:
				case Index.ChairpersonOld:
					Index title;
					if((title = getLastLeader) != Index.Unknown)
					{
						return(cvtGroup(title));
					}
					// 旦那が結構な階級ならそっち基準に
					if(listOld != null)
					{
						for(int i = listOld.Count - 1; i >= 0; i --)
						{
							ret = cvtGroup(listOld[i]);
							// 当主経験済みなら最優先
							switch(listOld[i])
							{
							case Index.KnightCaptain:
							case Index.StrikerCaptain:
							case Index.GunnerMaster:
							case Index.FarmerLeader:
								return(ret);
							}
							switch(ret)
							{
							case HumanData.Group.Royal:
							case HumanData.Group.Striker:
								return(ret);
							}
						}
						// ここまで来たら強いやつはいない
						ret = HumanData.Group.People;
					}
					break;
				}
			}
			return(ret);
		}
	}
	/// <summary>
	/// 集団変換
	/// </summary>
	private HumanData.Group cvtGroup(Index g)
	{
		// Titles not listed here, such as Chairperson, People, Baby, Imu, Mofu, Rada and Unknown,
		// fall through to People.
		switch(g)
		{
		case Index.King:
		case Index.KingHusband:
		case Index.KingSuccessor:
		case Index.KingChild:
		case Index.KingHusbandOld:
		case Index.KingChildOld:
		case Index.BeforeKing:
			return(HumanData.Group.Royal);
		case Index.KnightCaptain:
		case Index.KnightHeavy:
		case Index.KnightLight:
			return(HumanData.Group.Knight);
		case Index.StrikerCaptain:
		case Index.StrikerLeader:
		case Index.Striker:
		case Index.StrikerHonorary:
			return(HumanData.Group.Striker);
		case Index.GunnerMaster:
		case Index.GunnerLeader:
		case Index.Gunner:
			return(HumanData.Group.Gunner);
		case Index.FarmerLeader:
		case Index.FarmerSubLeader:
		case Index.FarmerCaretakers:
		case Index.FarmerAdmin:
			return(HumanData.Group.Farmer);
		case Index.PriestMaster:
		case Index.Priest:
		case Index.MikoMaster:
		case Index.Miko:
			return(HumanData.Group.Temple);
		case Index.Student:
		case Index.Toddler:
			return(HumanData.Group.School);
		case Index.Traveler:
			return(HumanData.Group.Traveler);
		}
		return(HumanData.Group.People);
	}

	/// <summary>
	/// 職業ラベルを取得
	/// </summary>
	public string GetIndexLabel(ProfileData.SexCode sex)
	{
		Index index = indexValue;
		// King reads as BeforeKing until the saved king data records the coronation. The stored
		// title itself stays King.
		if(index == Index.King && WorldData.SaveData.KingData.IsCoronation == false)
		{
			index = Index.BeforeKing;
		}
		return(GetIndexLabel(index, sex));
	}
	public string GetOldIndexLabel(ProfileData.SexCode sex)
	{
		Index index;
		// Returns null when the history holds none of the oldLabels titles.
		if((index = OldLabelIndex) != Index.Unknown)
		{
			return(GetIndexLabel(index, sex));
		}
		return(null);
	}

	public bool TestOldLabel(Index old)
	{
		if(listOld != null && listOld.FindIndex(delegate(Index f)
		{
			return(f == old);
		}) >= 0)
		{
			return(true);
		}
		return(false);
	}

	public Index OldLabelIndex
	{
		get
		{
			if(oldLabels != null && listOld != null)
			{
				foreach(Index idx in oldLabels)
				{
					if(TestOldLabel(idx) == true)
					{
						return(idx);
					}
				}
			}
			return(Index.Unknown);
		}
	}

	/// <summary>
	/// イム、ラダ、モフは女実装はしないので、女子が持主で引き継ぎ対象になったら変換。
	/// </summary>
	static private Index convertLabel(Index index)
	{
		// Loaded once on first use. Each line holds two enum names separated by a comma and parsed
		// by EnumUtility.Parse. Lines with fewer than two fields are skipped, and a later line
		// overwrites an earlier one with the same key. If the resource yields nothing, the map
		// stays empty and is not reloaded.
		if(dicConvert == null)
		{
			dicConvert = new Dictionary<Index, Index>();
			string[] lines = ResourceLoad.Textlines("JobConvert");
			if(lines != null && lines.Length > 0)
			{
				foreach(string line in lines)
				{
					if(line.Length > 0)
					{
						string[] items = line.Split(',');
						if(items.Length >= 2)
						{
							Index key = EnumUtility.Parse<Index>(items[0]);
							Index val = EnumUtility.Parse<Index>(items[1]);
							dicConvert[key] = val;
						}
					}
				}
			}
		}
		if(dicConvert != null && dicConvert.ContainsKey(index) == true)
		{
			return(dicConvert[index]);
		}
		return(Index.Unknown);
	}

	public bool IsTitle(Index title)
	{
		// True when the title is the current one or appears anywhere in the history.
		if(indexValue == title)
		{
			return(true);
		}
		if(listOld != null && listOld.FindIndex(delegate(Index f)
		{
			return(f == title);
		}) >= 0)
		{
			return(true);
		}
		return(false);
	}
	/// <summary>
	/// セーブに渡す値を取得
	/// </summary>
	public string ToStringForSavePVP()
	{
		// Writes the numeric current title, then each history entry, separated by commas. Example:
		// Priest with history [Miko] gives 31,33.
		string strCv = ((int)indexValue).ToString();
		if(listOld != null && listOld.Count > 0)
		{
			foreach(var v in listOld)
			{
				strCv += string.Format(",{0}", ((int)v).ToString());
			}
		}
		return(strCv);
	}
	public void FromStringForLoadPVP(string pvp)
	{
		// Null or empty input leaves the object unchanged. Otherwise the history is always
		// replaced, possibly by an empty list, and a non-numeric field makes int.Parse throw.
		if(string.IsNullOrEmpty(pvp) == false)
		{
			string[] values = pvp.Split(',');
			if(values != null && values.Length > 0)
			{
				indexValue = (Index)int.Parse(values[0]);
				listOld = new List<Index>();
				for(int i = 1; i < values.Length; i ++)
				{
					listOld.Add((Index)int.Parse(values[i]));
				}
			}
		}
	}
	public void Save5792()
	{
		// The layout is the title byte, a count byte, then one byte per entry. Because the count
		// is a single byte, the layout can hold at most 255 entries.
		SaveManager.Write(jv);
		if(listOld != null && listOld.Count > 0)
		{
			// リストのカウント数を書き込む
			SaveManager.Write((byte)listOld.Count);
			for(int i = 0; i < listOld.Count; i ++)
			{
				SaveManager.Write((byte)listOld[i]);
			}
		}
		else
		{
			SaveManager.Write((byte)0);
		}
	}
	public static JobTitle Load5792()
	{
		var jobTitle = new JobTitle();
		// Reads in the order Save5792 writes; a zero count leaves listOld null.
		jobTitle.jv = SaveManager.ReadByte(false);
		jobTitle.listOld = null;
		int count = SaveManager.ReadByte(false);
		if(count > 0)
		{
			// リスト数保持
			jobTitle.listOld = new List<Index>();
			for(int i = 0; i < count; i ++)
			{
				jobTitle.listOld.Add((Index)(int)SaveManager.ReadByte(false));
			}
		}
		return(jobTitle);
	}
}
