/*
 * Runs the town assembly: four categories of three laws each, with one category debated on each
 * assembly day, plus the votes for the chair and for the red-division head. A member proposes a
 * law with SelectPolicy, and members answer yes or no through SetApprovalOrDisapproval or
 * TestApprovalOrDisapproval. TestResolution counts the answers, and either the majority or
 * KingSelectPolicy decides what FinalizeDiscussion writes into the laws and onto the board. Every
 * change sets IsChanged for the caller to save, and Save5792 and Load5792 move the fields in one
 * fixed order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 議会：四つの分野の法（2・10・18・26日の議題）、議員の賛否、議長と紅師団長の投票
/// </summary>
[Serializable]
public class ParliamentaryData
{
	/// <summary>
	/// The numeric order matters. Laws must stay contiguous from EmphasisMartial to WorkBudget in
	/// groups of three per category, and the member votes must run Knight, Striker, Gunner, Farmer.
	/// Values are also saved as single bytes, so reordering breaks both the arithmetic and old
	/// saves.
	/// </summary>
	public enum Policy
	{
		Unknown = 0,
		None,

		// 重視（2日）
		EmphasisMartial,
		EmphasisFarm,
		EmphasisLife,
		// 教育（10日）
		EducationQuick,
		EducationPower,
		EducationMind,
		// 振興（18日）
		PromoteMartial,
		PromoteProcessed,
		PromoteDragon,
		// 労働（26日）
		WorkFarm,
		WorkHarvest,
		WorkBudget,

		// 議長選挙の票
		KnightMember,
		StrikerMember,
		GunnerMember,
		FarmerMember,

		// 紅師団長選挙の票
		Gunner1,
		Gunner2,
		Gunner3,
		Gunner4,
	}

	public enum Resolution
	{
		Unknown = 0,
		Approval,			// 可決
		KingResolution,		// 王の裁決
	}

	/// <summary>掲示板の一行</summary>
	[Serializable]
	public class BoardMessage
	{
		public string TitleStr;
		public string OptionStr;
		public string DateStr;
		public string PolicyStr;
	}

	private const int countCategory = 4;
	private const int lawsPerCategory = 3;
	private const int limitBoard = 8;
	/// <summary>
	/// The index in this array is the category: day 18 gives category 2, and any other day gives
	/// -1.
	/// </summary>
	private static readonly int[] assemblyDays = { 2, 10, 18, 26 };

	/// <summary>
	/// Dirty flag, kept out of both serialization and Save5792. The constructor sets it and
	/// Load5792 clears it.
	/// </summary>
	[NonSerialized]
	private bool changed;
	public bool IsChanged { get { return changed; } set { changed = value; } }

	private Policy[] laws;
	/// <summary>
	/// Holds the bill under debate, or Unknown when there is none.
	/// </summary>
	private Policy target;
	/// <summary>
	/// Holds the ManId of the first member who proposed, or 0 when nobody has.
	/// </summary>
	private uint proposer;
	private Dictionary<uint, bool> approvals;
	/// <summary>
	/// Election votes per ManId; a member's later vote replaces the earlier one.
	/// </summary>
	private Dictionary<uint, Policy> votes;
	private List<BoardMessage> board;

	public ParliamentaryData()
	{
		changed = true;
		laws = new Policy[] { Policy.EmphasisLife, Policy.EducationQuick, Policy.PromoteProcessed, Policy.WorkBudget };
		target = Policy.Unknown;
		proposer = 0;
		approvals = new Dictionary<uint, bool>();
		votes = new Dictionary<uint, Policy>();
		board = new List<BoardMessage>();
	}

	#region 分野
	private static bool isLaw(Policy pol) { return Policy.EmphasisMartial <= pol && pol <= Policy.WorkBudget; }

	/// <summary>
	/// Example with lawsPerCategory 3: PromoteDragon sits 8 past EmphasisMartial, and 8 / 3 gives
	/// category 2, the promotion laws.
	/// </summary>
	private static int categoryOf(Policy pol) { return ((int)pol - (int)Policy.EmphasisMartial) / lawsPerCategory; }

	/// <summary>今日の議題の分野（議会の日でなければ -1）</summary>
	private int todayCategory { get { return Array.IndexOf(assemblyDays, WorldData.SaveData.Today.ValueDay); } }

	private bool isLaw(int category, Policy pol) { return isLaw(pol) && categoryOf(pol) == category; }

	public string Title {
		get {
			switch (todayCategory) {
			case 0:		return SystemTextExt.GetText(SystemText.PolicyTitleEmphasis);
			case 1:		return SystemTextExt.GetText(SystemText.PolicyTitleEducation);
			case 2:		return SystemTextExt.GetText(SystemText.PolicyTitlePromote);
			case 3:		return SystemTextExt.GetText(SystemText.PolicyTitleWork);
			default:	return string.Empty;
			}
		}
	}

	public string Policy2String(Policy pol)
	{
		switch (pol) {
		case Policy.EmphasisMartial:	return SystemTextExt.GetText(SystemText.PolicyEmphasisMartial);
		case Policy.EmphasisFarm:		return SystemTextExt.GetText(SystemText.PolicyEmphasisFarm);
		case Policy.EmphasisLife:		return SystemTextExt.GetText(SystemText.PolicyEmphasisLife);
		case Policy.EducationQuick:		return SystemTextExt.GetText(SystemText.PolicyEducationQuick);
		case Policy.EducationPower:		return SystemTextExt.GetText(SystemText.PolicyEducationPower);
		case Policy.EducationMind:		return SystemTextExt.GetText(SystemText.PolicyEducationMind);
		case Policy.PromoteMartial:		return SystemTextExt.GetText(SystemText.PolicyPromoteMartial);
		case Policy.PromoteProcessed:	return SystemTextExt.GetText(SystemText.PolicyPromoteProcessed);
		case Policy.PromoteDragon:		return SystemTextExt.GetText(SystemText.PolicyPromoteDragon);
		case Policy.WorkFarm:			return SystemTextExt.GetText(SystemText.PolicyWorkFarm);
		case Policy.WorkHarvest:		return SystemTextExt.GetText(SystemText.PolicyWorkHarvest);
		case Policy.WorkBudget:			return SystemTextExt.GetText(SystemText.PolicyWorkBudget);
		default:						return string.Empty;
		}
	}

	/// <summary>今日の議題の現行法（議題がなければ None）</summary>
	public Policy CurrentPolicy { get { int c = todayCategory; return (c >= 0) ? laws[c] : Policy.None; } }

	/// <summary>施行しようとしている法（提案がなければ現行法）</summary>
	public Policy TargetPolicy { get { return isLaw(target) ? target : CurrentPolicy; } }

	/// <summary>
	/// Example: on day 10 with EducationQuick in force, this gives EducationPower and
	/// EducationMind. On a non-assembly day the list is empty.
	/// </summary>
	public List<Policy> OtherPolicys {
		get {
			var list = new List<Policy>();
			int c = todayCategory;
			if (c >= 0) {
				for (int i = 0; i < lawsPerCategory; ++i) {
					var pol = (Policy)((int)Policy.EmphasisMartial + c * lawsPerCategory + i);
					if (pol != laws[c]) {
						list.Add(pol);
					}
				}
			}
			return list;
		}
	}

	public List<BoardMessage> GetBoardMessage { get { return board; } }

	public List<HumanData> ListMembers { get { return WorldData.Companys.Leaders.Members; } }

	/// <summary>
	/// Each flag tests the law in force for its category: index 0 is emphasis, 1 education, 2
	/// promotion and 3 work.
	/// </summary>
	public bool IsEmphasisMartial { get { return laws[0] == Policy.EmphasisMartial; } }
	public bool IsEmphasisFarm { get { return laws[0] == Policy.EmphasisFarm; } }
	public bool IsEmphasisLife { get { return laws[0] == Policy.EmphasisLife; } }
	public bool IsEducationQuick { get { return laws[1] == Policy.EducationQuick; } }
	public bool IsEducationPower { get { return laws[1] == Policy.EducationPower; } }
	public bool IsEducationMind { get { return laws[1] == Policy.EducationMind; } }
	public bool IsPromoteMartial { get { return laws[2] == Policy.PromoteMartial; } }
	public bool IsPromoteProcessed { get { return laws[2] == Policy.PromoteProcessed; } }
	public bool IsPromoteDragon { get { return laws[2] == Policy.PromoteDragon; } }
	public bool IsWorkFarm { get { return laws[3] == Policy.WorkFarm; } }
	public bool IsWorkHarvest { get { return laws[3] == Policy.WorkHarvest; } }
	public bool IsWorkBudget { get { return laws[3] == Policy.WorkBudget; } }
	#endregion

	#region 議題
	/// <summary>日が替わった：可決した法を施行し、議題と票を片付ける</summary>
	public void InitDiscussion()
	{
		// Only a bill passed by majority is written here. A bill that went to the king is dropped
		// unless FinalizeDiscussion was already called for it.
		if (isLaw(target) && TestResolution == Resolution.Approval) {
			FinalizeDiscussion();
		}
		target = Policy.Unknown;
		proposer = 0;
		approvals.Clear();
		votes.Clear();
		changed = true;
	}

	/// <summary>任期の始まり</summary>
	public void Init30thMorning()
	{
		votes.Clear();
		changed = true;
	}

	/// <summary>会社ごとの好み（賛成しやすい法）</summary>
	private static bool isFavorite(HumanData man, Policy pol)
	{
		// A member whose Company is none of the four groups falls to the default list.
		switch (man.Company) {
		case HumanData.Group.Knight:
		case HumanData.Group.Striker:
			return pol == Policy.EmphasisMartial || pol == Policy.EducationPower || pol == Policy.PromoteMartial || pol == Policy.PromoteDragon || pol == Policy.WorkBudget;
		case HumanData.Group.Gunner:
			return pol == Policy.EmphasisMartial || pol == Policy.EducationQuick || pol == Policy.PromoteMartial || pol == Policy.WorkBudget;
		case HumanData.Group.Farmer:
			return pol == Policy.EmphasisFarm || pol == Policy.EducationMind || pol == Policy.PromoteProcessed || pol == Policy.WorkFarm || pol == Policy.WorkHarvest;
		default:
			return pol == Policy.EmphasisLife || pol == Policy.EducationMind || pol == Policy.PromoteProcessed;
		}
	}

	/// <summary>票・提案・王の裁定を記録</summary>
	public Policy SelectPolicy(HumanData man, Policy selPol)
	{
		if (man == null || selPol == Policy.Unknown) {
			return Policy.Unknown;
		}
		changed = true;
		// Any law proposal replaces the bill, but proposer keeps the first member who proposed, so
		// a later counter-proposal is credited to them.
		if (isLaw(selPol)) {
			target = selPol;
			if (proposer == 0) {
				proposer = man.ManId;
			}
		} else if (selPol != Policy.None) {
			votes[man.ManId] = selPol;
		}
		return selPol;
	}

	/// <summary>NPC が自分で選ぶ（議会の日は法案、それ以外は議長の票）</summary>
	public Policy SelectPolicy(HumanData man, bool last30)
	{
		if (man == null) {
			return Policy.Unknown;
		}
		int c = todayCategory;
		// NPCs propose only on an assembly day, outside last30, and while no bill exists.
		// Otherwise they cast an election vote.
		if (c >= 0 && !last30 && !isLaw(target)) {
			var list = OtherPolicys;
			list.Add(laws[c]);
			// Favourites among the category's three laws are preferred. When there are none, any
			// of the three may be picked, including the law already in force.
			var fav = list.FindAll(p => isFavorite(man, p));
			var pick = (fav.Count > 0) ? fav : list;
			return SelectPolicy(man, pick[UnityUtility.RangeRandom(0, pick.Count)]);
		}
		Policy vote;
		switch (man.Company) {
		case HumanData.Group.Knight:	vote = Policy.KnightMember;		break;
		case HumanData.Group.Striker:	vote = Policy.StrikerMember;	break;
		case HumanData.Group.Gunner:	vote = Policy.GunnerMember;		break;
		case HumanData.Group.Farmer:	vote = Policy.FarmerMember;		break;
		default:
			// A member outside the four groups gets a vote offset from KnightMember by
			// RangeRandom(0, 4).
			vote = (Policy)((int)Policy.KnightMember + UnityUtility.RangeRandom(0, 4));
			break;
		}
		return SelectPolicy(man, vote);
	}

	public void SetApprovalOrDisapproval(HumanData pc, bool approval)
	{
		if (pc != null) {
			// A later call overwrites this member's earlier answer.
			approvals[pc.ManId] = approval;
			changed = true;
		}
	}

	/// <summary>賛否（NPC はまだなら決める）</summary>
	public bool TestApprovalOrDisapproval(HumanData man)
	{
		bool res;
		// man must not be null. A stored answer is returned unchanged; otherwise one is rolled
		// once and stored, so the member answers the same way until the approvals are cleared.
		if (!approvals.TryGetValue(man.ManId, out res)) {
			Policy pol = TargetPolicy;
			// The proposer always approves. A member favouring the bill approves when a roll of
			// RangeRandom(0, 100) is below 80, a member favouring the current law when it is below
			// 20, and anyone else on a coin flip.
			if (man.ManId == proposer) {
				res = true;
			} else if (isFavorite(man, pol)) {
				res = UnityUtility.RangeRandom(0, 100) < 80;
			} else if (isFavorite(man, CurrentPolicy)) {
				res = UnityUtility.RangeRandom(0, 100) < 20;
			} else {
				res = UnityUtility.RangeRandom(0, 2) == 0;
			}
			approvals[man.ManId] = res;
			changed = true;
		}
		return res;
	}

	/// <summary>賛成が過半数なら可決、そうでなければ王の裁決</summary>
	public Resolution TestResolution {
		get {
			if (!isLaw(target)) {
				return Resolution.Unknown;
			}
			int yes = 0, no = 0;
			foreach (var pair in approvals) {
				if (pair.Value) {
					++yes;
				} else {
					++no;
				}
			}
			// A strict majority is needed. Three yes against three no, or no answers at all, goes
			// to the king.
			return (yes > no) ? Resolution.Approval : Resolution.KingResolution;
		}
	}

	/// <summary>王による法案の選択（現行法か提案か）</summary>
	public Policy KingSelectPolicy(HumanData man)
	{
		// man must not be null. The bill is kept when it is among man's favourites or on a coin
		// flip; otherwise the current law is chosen. With no bill, TargetPolicy already equals the
		// current law.
		Policy pol = (isFavorite(man, TargetPolicy) || UnityUtility.RangeRandom(0, 2) == 0) ? TargetPolicy : CurrentPolicy;
		// target may now equal the law already in force, in which case FinalizeDiscussion writes
		// that same law again.
		target = pol;
		changed = true;
		return pol;
	}

	/// <summary>議題を確定して掲示板に載せる</summary>
	public void FinalizeDiscussion()
	{
		if (!isLaw(target)) {
			return;
		}
		// The category comes from the bill itself, not from today's date.
		int c = categoryOf(target);
		// This is read before approvals are cleared below, so the board message reflects the
		// actual vote.
		bool approved = TestResolution == Resolution.Approval;
		laws[c] = target;

		var msg = new BoardMessage();
		msg.TitleStr = Title;
		HumanData man = WorldData.FindHuman(proposer);
		msg.OptionStr = string.Format(SystemTextExt.GetText(approved ? SystemText.PolicyApproved : SystemText.PolicyKingResolution),
			(man != null) ? man.FullName : string.Empty);
		msg.DateStr = WorldData.SaveData.Today.YearDayString;
		msg.PolicyStr = Policy2String(target);
		// Newest entries go first. With limitBoard 8, a ninth entry trims the list back to eight
		// by removing the oldest.
		board.Insert(0, msg);
		if (board.Count > limitBoard) {
			board.RemoveRange(limitBoard, board.Count - limitBoard);
		}

		target = Policy.Unknown;
		proposer = 0;
		approvals.Clear();
		changed = true;
	}

	/// <summary>議長選挙の結果</summary>
	public HumanData TestNewPredident {
		get {
			// Indexes 0 to 3 follow KnightMember, StrikerMember, GunnerMember and FarmerMember;
			// all other votes are ignored.
			int[] counts = new int[4];
			foreach (var pair in votes) {
				int i = (int)pair.Value - (int)Policy.KnightMember;
				if (0 <= i && i < counts.Length) {
					++counts[i];
				}
			}
			CompanyLeaders.Groups[] groups = { CompanyLeaders.Groups.Knight, CompanyLeaders.Groups.Striker, CompanyLeaders.Groups.Gunner, CompanyLeaders.Groups.Farmer };
			HumanData best = null;
			int max = 0;
			for (int i = 0; i < counts.Length; ++i) {
				HumanData man = WorldData.Companys.Leaders.GetMember(groups[i]);
				// Strictly greater keeps the earlier group on a tie, and a group without a leader
				// is skipped. With no counted votes the result is null. Example: counts 2, 3, 3, 0
				// elect the Striker leader.
				if (man != null && counts[i] > max) {
					best = man;
					max = counts[i];
				}
			}
			return best;
		}
	}

	/// <summary>紅師団長選挙の票（Gunner1～4 の得票数）</summary>
	public int CountGunnerVote(int index)
	{
		int n = 0;
		foreach (var pair in votes) {
			// index 0 counts Gunner1, and index 3 counts Gunner4.
			if ((int)pair.Value - (int)Policy.Gunner1 == index) {
				++n;
			}
		}
		return n;
	}
	#endregion

	#region // 5792
	public void Save5792()
	{
		// The write order here must match the read order in Load5792; changing one without the
		// other misreads every later field.
		for (int i = 0; i < countCategory; ++i) {
			SaveManager.Write((byte)laws[i]);
		}
		SaveManager.Write((byte)target);
		SaveManager.Write(proposer);
		// Approval and vote counts are written as ushort and the board count as a byte, which fits
		// because the board never exceeds limitBoard.
		SaveManager.Write((ushort)approvals.Count);
		foreach (var pair in approvals) {
			SaveManager.Write(pair.Key);
			SaveManager.Write(pair.Value);
		}
		SaveManager.Write((ushort)votes.Count);
		foreach (var pair in votes) {
			SaveManager.Write(pair.Key);
			SaveManager.Write((byte)pair.Value);
		}
		SaveManager.Write((byte)board.Count);
		foreach (var msg in board) {
			SaveManager.Write(msg.TitleStr);
			SaveManager.Write(msg.OptionStr);
			SaveManager.Write(msg.DateStr);
			SaveManager.Write(msg.PolicyStr);
		}
	}

	public static ParliamentaryData Load5792()
	{
		// The constructor's default laws and its IsChanged value are overwritten by the loaded
		// data.
		var pd = new ParliamentaryData();
		for (int i = 0; i < countCategory; ++i) {
			pd.laws[i] = (Policy)SaveManager.ReadByte();
		}
		pd.target = (Policy)SaveManager.ReadByte();
		pd.proposer = SaveManager.ReadUInt();
		int num = SaveManager.ReadUShort();
		for (int i = 0; i < num; ++i) {
			uint key = SaveManager.ReadUInt();
			pd.approvals[key] = SaveManager.ReadBool();
		}
		num = SaveManager.ReadUShort();
		for (int i = 0; i < num; ++i) {
			uint key = SaveManager.ReadUInt();
			pd.votes[key] = (Policy)SaveManager.ReadByte();
		}
		num = SaveManager.ReadByte();
		for (int i = 0; i < num; ++i) {
			var msg = new BoardMessage();
			msg.TitleStr = SaveManager.ReadString();
			msg.OptionStr = SaveManager.ReadString();
			msg.DateStr = SaveManager.ReadString();
			msg.PolicyStr = SaveManager.ReadString();
			pd.board.Add(msg);
		}
		// Cleared because the object now matches what was saved.
		pd.changed = false;
		return pd;
	}
	#endregion
}
