/*
 * Keeps at most one scheduled bout per Group and stores them in save data. UpdateMatch maps a
 * first tournament event label to its Group and gathers today's fighters from the companies. It
 * records a fresh MatchInfo for them, which then either opens a visible battle or settles the bout
 * through the company's silent battle. When the bout is not viewed, the paired event label is also
 * sent to the schedule manager. Static helpers sort groups into categories, JudgeSilentMatch picks
 * a winner from parameters plus random noise, and a static flag marks unsaved changes.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MatchData
{
	/// <summary>
	/// This flag is static, so every instance shares it. Creating a new MatchData or settling a
	/// bout for the first time sets it, loading clears it, and IsChanged lets outside code reset
	/// it.
	/// </summary>
	[System.NonSerialized]
	private static bool changeFlag = false;

	public static bool IsChanged
	{
		get { return changeFlag; }
		set { changeFlag = value; }
	}

	/// <summary>
	/// One MatchInfo per Group. setMatchInfo overwrites the earlier bout of the same group.
	/// </summary>
	private Dictionary<Group, MatchInfo> data;

	public MatchData()
	{
		changeFlag = true;
		data = new Dictionary<Group, MatchInfo>();
	}

	/// <summary>
	/// Reads the layout written by Save5792: a count byte, then for each entry a group byte
	/// followed by that MatchInfo's fields. If a group byte repeats, the last entry wins. The bool
	/// only selects this overload.
	/// </summary>
	protected MatchData(bool load)
	{
		changeFlag = false;

		data = new Dictionary<Group, MatchInfo>();

		int len = SaveManager.ReadByte(false);
		if (len > 0) {
			for (int i = 0; i < len; i++) {
				Group g = (Group)SaveManager.ReadByte(false);
				MatchInfo mi = MatchInfo.Load5792();
				data[g] = mi;
			}
		}
	}

	/// <summary>
	/// Members are saved as single bytes. Reordering or inserting values would change how existing
	/// saves load.
	/// </summary>
	public enum Group
	{
		FreeBattle = 0,
		Mofu,
		Monster,
		KnightT,
		ChooseT,
		StrikerL,
		DDCup,
		VsDragon,
		Dungeon,
		DungeonBoss,
		EventDungeon,
		EventDungeonBoss,
		EventPvp,
		Pre1Dungeon,
		Pre1DungeonBoss,
		Pre2Dungeon,
		Pre2DungeonBoss,
		Pre3Dungeon,
		Pre3DungeonBoss,
		Pre4Dungeon,
		Pre4DungeonBoss,
	}
	public static bool IsMatch(Group group)
	{
		switch(group) {
		case Group.KnightT:
		case Group.ChooseT:
		case Group.StrikerL:
		case Group.DDCup:
		case Group.VsDragon:
			return true;
		default:
			return false;
		}
	}
	/// <summary>
	/// Covers the same groups as IsDungeon, plus Monster.
	/// </summary>
	public static bool IsMonster(Group group)
	{
		switch(group) {
		case Group.Dungeon:
		case Group.DungeonBoss:
		case Group.EventDungeon:
		case Group.EventDungeonBoss:
		case Group.Pre1Dungeon:
		case Group.Pre1DungeonBoss:
		case Group.Pre2Dungeon:
		case Group.Pre2DungeonBoss:
		case Group.Pre3Dungeon:
		case Group.Pre3DungeonBoss:
		case Group.Pre4Dungeon:
		case Group.Pre4DungeonBoss:
		case Group.Monster:
			return true;
		default:
			return false;
		}
	}
	public static bool IsMofu(Group group)
	{
		if(group == Group.Mofu) {
			return true;
		} else {
			return false;
		}
	}
	public static bool IsDungeon(Group group)
	{
		switch(group) {
		case Group.Dungeon:
		case Group.DungeonBoss:
		case Group.EventDungeon:
		case Group.EventDungeonBoss:
		case Group.Pre1Dungeon:
		case Group.Pre1DungeonBoss:
		case Group.Pre2Dungeon:
		case Group.Pre2DungeonBoss:
		case Group.Pre3Dungeon:
		case Group.Pre3DungeonBoss:
		case Group.Pre4Dungeon:
		case Group.Pre4DungeonBoss:
			return true;
		default:
			return false;
		}
	}
	public static bool IsBoss(Group group)
	{
		switch(group) {
		case Group.DungeonBoss:
		case Group.EventDungeonBoss:
		case Group.Pre1DungeonBoss:
		case Group.Pre2DungeonBoss:
		case Group.Pre3DungeonBoss:
		case Group.Pre4DungeonBoss:
			return true;
		default:
			return false;
		}
	}
	/// <summary>
	/// EventPvp counts here as an event and in IsPvp as pvp.
	/// </summary>
	public static bool IsEvent(Group group)
	{
		switch(group) {
		case Group.EventDungeon:
		case Group.EventDungeonBoss:
		case Group.EventPvp:
			return true;
		}
		return false;
	}
	public static bool IsPvp(Group group)
	{
		if(group == Group.EventPvp) {
			return true;
		} else {
			return false;
		}
	}
	public static bool IsFreeBattle(Group group)
	{
		if(group == Group.FreeBattle) {
			return true;
		} else {
			return false;
		}
	}
	public static bool IsPreDungeon(Group group)
	{
		switch(group) {
		case Group.Pre1Dungeon:
		case Group.Pre1DungeonBoss:
		case Group.Pre2Dungeon:
		case Group.Pre2DungeonBoss:
		case Group.Pre3Dungeon:
		case Group.Pre3DungeonBoss:
		case Group.Pre4Dungeon:
		case Group.Pre4DungeonBoss:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Clears each present fighter's current event. It goes through the view object's
	/// RecoverEventEnd when there is one, and otherwise sets Unknown directly. Then it replaces the
	/// group's record; VsDragon gets a one-sided record so that Right resolves to the dragon.
	/// </summary>
	private void setMatchInfo(Group g, HumanData l, HumanData r)
	{
		if(l != null) {
			if(l.ViewObject) {
				l.ViewObject.RecoverEventEnd();
			} else {
				l.CurrentEvent = ScheduleSystem.EventLabel.Unknown;
			}
		}
		if(r != null) {
			if(r.ViewObject) {
				r.ViewObject.RecoverEventEnd();
			} else {
				r.CurrentEvent = ScheduleSystem.EventLabel.Unknown;
			}
		}
		if(g == Group.VsDragon) {
			data[g] = new MatchInfo(l);
		} else {
			data[g] = new MatchInfo(l, r);
		}
	}
	/// <summary>
	/// Only the five listed labels start a bout. Any other label returns without touching data or
	/// sending a message.
	/// </summary>
	public void UpdateMatch(ScheduleSystem.EventLabel m, bool view)
	{
		Group g;
		ScheduleSystem.EventLabel match;

		switch(m) {
		case ScheduleSystem.EventLabel.KnightCup1:
			g = Group.KnightT;
			match = ScheduleSystem.EventLabel.KnightCup2;
			{
				HumanData left = WorldData.Companys.Knights.GetTodayLeftFighter(CompanyKnight.Category.Chivalric);
				HumanData right = WorldData.Companys.Knights.GetTodayRightFighter(CompanyKnight.Category.Chivalric);
				setMatchInfo(g, left, right);
			}
			break;
		case ScheduleSystem.EventLabel.ChooseCup1:
			g = Group.ChooseT;
			match = ScheduleSystem.EventLabel.ChooseCup2;
			{
				HumanData left = WorldData.Companys.Knights.GetTodayLeftFighter(CompanyKnight.Category.Choose);
				HumanData right = WorldData.Companys.Knights.GetTodayRightFighter(CompanyKnight.Category.Choose);
				setMatchInfo(g, left, right);
			}
			break;
		case ScheduleSystem.EventLabel.DragonDropCup1:
			g = Group.DDCup;
			match = ScheduleSystem.EventLabel.DragonDropCup2;
			{
				HumanData left = WorldData.Companys.DDCup.TodayLeft;
				HumanData right = WorldData.Companys.DDCup.TodayRight;
				setMatchInfo(g, left, right);
			}
			break;
		case ScheduleSystem.EventLabel.StrikersLeague1:
			g = Group.StrikerL;
			match = ScheduleSystem.EventLabel.StrikersLeague2;
			{
				HumanData left = WorldData.Companys.Strikers.TodayLeftFighter;
				HumanData right = WorldData.Companys.Strikers.TodayRightFighter;
				setMatchInfo(g, left, right);
			}
			break;
		case ScheduleSystem.EventLabel.DragonBattle1:
			g = Group.VsDragon;
			match = ScheduleSystem.EventLabel.DragonBattle2;
			{
				HumanData winner = WorldData.Companys.DDCup.TournamentWinner;
				setMatchInfo(g, winner, null);
			}
			break;
		default:
			return;
		}

		// On every switch path above, setMatchInfo has just written this key.
		if(data.ContainsKey(g)) {
			data[g].UpdateMatch(g, view);
		}

		// Example: for KnightCup1 with view false, the message sent is "silentEventKnightCup2".
		if(!view) {
			GameSystem.Instance.ScheduleManager.SendMessage("silentEvent" + match.ToString());
		}
	}

	/// <summary>
	/// True only for a non-null human under home restraint who has no baby.
	/// </summary>
	private static bool isHomeRestraint(HumanData man)
	{
		if(man != null && man.IsHomeRestraint && !man.IsHaveBaby) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Dead or home-restrained fighters are dropped first. A lone remaining fighter wins outright,
	/// and null means neither side can fight. If one side is the player, the non-player side wins.
	/// </summary>
	public static AnimalData JudgeSilentMatch(AnimalData left, AnimalData right)
	{
		AnimalData result;

		if(left != null) {
			if(!left.IsLiving) {
				left = null;
			} else if(isHomeRestraint(left.GetHuman)) {
				left = null;
			}
		}
		if(right != null) {
			if(!right.IsLiving) {
				right = null;
			} else if(isHomeRestraint(right.GetHuman)) {
				right = null;
			}
		}

		if(left == null && right == null) {
			result = null;
		} else if(left == null) {
			result = right;
		} else if(right == null) {
			result = left;
		} else if(left.IsPlayer) {
			result = right;
		} else if(right.IsPlayer) {
			result = left;
		} else {
			int lp = 0, rp = 0;
			float lr = 1.0f, rr = 1.0f;
			WeaponAttribute la = left.WeaponAttribute;
			WeaponAttribute ra = right.WeaponAttribute;
			// Slash beats Blow, Blow beats Shoot and Shoot beats Slash, and the side with the edge
			// has its stats scaled by 1.1. Equal or Unknown attributes leave both sides at 1.0.
			if(la != ra && la != WeaponAttribute.Unknown && ra != WeaponAttribute.Unknown) {
				if(la == WeaponAttribute.Slash && ra == WeaponAttribute.Blow
				|| la == WeaponAttribute.Blow && ra == WeaponAttribute.Shoot
				|| la == WeaponAttribute.Shoot && ra == WeaponAttribute.Slash) {
					lr = 1.1f;
				} else if(ra == WeaponAttribute.Slash && la == WeaponAttribute.Blow
				       || ra == WeaponAttribute.Blow && la == WeaponAttribute.Shoot
				       || ra == WeaponAttribute.Shoot && la == WeaponAttribute.Slash) {
					rr = 1.1f;
				}
			}
			// Each parameter code awards one point: the scaled value plus Random() % 16 is
			// compared, and equal totals go to a coin flip. Example: left 100 with the edge
			// becomes 110 against right's 105. Right then takes the point only if its noise
			// exceeds left's by more than 5.
			foreach(AnimalData.ParamCode code in AnimalData.ParamCodes) {
				int l = left.GetParam(code).Now;
				int r = right.GetParam(code).Now;
				int la2 = (int)(l * lr) + UnityUtility.Random() % 16;
				int ra2 = (int)(r * rr) + UnityUtility.Random() % 16;
				if(la2 > ra2) {
					lp++;
				} else if(la2 < ra2) {
					rp++;
				} else if(UnityUtility.Random() % 2 == 0) {
					lp++;
				} else {
					rp++;
				}
			}
			// An equal number of points is also settled by a coin flip.
			if(lp > rp) {
				result = left;
			} else if(lp < rp) {
				result = right;
			} else {
				result = (UnityUtility.Random() % 2 == 0) ? left : right;
			}
		}

		return result;
	}

	/// <summary>
	/// The count and each key are written as single bytes. Since the dictionary holds at most one
	/// entry for each of Group's 21 members, both values fit.
	/// </summary>
	public void Save5792()
	{
		if(data != null && data.Count > 0) {
			SaveManager.Write((byte)data.Count);
			foreach(KeyValuePair<Group, MatchInfo> pair in data) {
				SaveManager.Write((byte)pair.Key);
				pair.Value.Save5792();
			}
		} else {
			SaveManager.Write((byte)0);
		}
	}

	public static MatchData Load5792()
	{
		return new MatchData(true);
	}

	[System.Serializable]
	public class MatchInfo
	{
		/// <summary>
		/// Guards UpdateMatch so that each bout is resolved only once.
		/// </summary>
		private bool finished;
		/// <summary>
		/// When set, Right ignores the stored right fighter and returns the world's dragon.
		/// </summary>
		private bool vsDragon;
		private ManID left;
		private ManID right;

		public MatchInfo(HumanData l, HumanData r)
		{
			finished = false;
			vsDragon = false;
			left = l != null ? new ManID(l) : null;
			right = r != null ? new ManID(r) : null;
		}

		public MatchInfo(HumanData l)
		{
			finished = false;
			vsDragon = true;
			left = l != null ? new ManID(l) : null;
			right = null;
		}

		/// <summary>
		/// Reads the fields in the same order that Save5792 writes them.
		/// </summary>
		protected MatchInfo(bool load)
		{
			finished = SaveManager.ReadBool();
			vsDragon = SaveManager.ReadBool();
			left = SaveManager.ReadManID();
			right = SaveManager.ReadManID();
		}

		public HumanData Left
		{
			get {
				return left != null ? left.Data : null;
			}
		}
		public AnimalData Right
		{
			get {
				if(vsDragon) {
					return WorldData.SaveData.DragonData;
				} else {
					return right != null ? right.Data : null;
				}
			}
		}

		/// <summary>
		/// A non-player fighter in a tournament or boss group picks an amulet and the method
		/// returns true. In any other group the fighter drops the hand amulet. Players and null are
		/// left untouched, and both return false.
		/// </summary>
		private bool selectAmulet(Group g, HumanData hd)
		{
			if(hd != null && !hd.IsPlayer) {
				switch(g) {
				case Group.KnightT:
				case Group.ChooseT:
				case Group.StrikerL:
				case Group.DDCup:
				case Group.VsDragon:
				case Group.DungeonBoss:
				case Group.EventDungeonBoss:
				case Group.Pre1DungeonBoss:
				case Group.Pre2DungeonBoss:
				case Group.Pre3DungeonBoss:
				case Group.Pre4DungeonBoss:
					hd.SelectAmulet();
					return true;
				default:
					hd.RemoveHandAmulet();
					break;
				}
			}
			return false;
		}
		/// <summary>
		/// Sets finished and the shared change flag before resolving, so a later call does nothing.
		/// A viewed bout with both sides present picks amulets, opens the battle and saves.
		/// Otherwise the matching company settles the bout silently, and groups without a case here
		/// are only marked finished.
		/// </summary>
		public void UpdateMatch(Group g, bool view)
		{
			if(!finished) {
				changeFlag = true;
				finished = true;
				// A bout missing a fighter cannot be shown (CreateBattle reads both sides), so it is
				// settled silently.
				if(view && Left != null && Right != null) {
					selectAmulet(g, Left);
					selectAmulet(g, Right.GetHuman);
					AreaController.Instance.CreateBattle(g, Left, Right, 0);
					WorldData.SavePC(true, false);
				} else {
					switch(g) {
					case MatchData.Group.KnightT:
						WorldData.Companys.Knights.SilentBattle(CompanyKnight.Category.Chivalric);
						break;
					case MatchData.Group.ChooseT:
						WorldData.Companys.Knights.SilentBattle(CompanyKnight.Category.Choose);
						break;
					case MatchData.Group.StrikerL:
						WorldData.Companys.Strikers.SilentBattle();
						break;
					case MatchData.Group.DDCup:
						WorldData.Companys.DDCup.SilentBattle();
						break;
					case MatchData.Group.VsDragon:
						WorldData.Companys.DDCup.SilentVsDragon();
						break;
					}
				}
			}
		}

		/// <summary>
		/// The field order must match the loading constructor.
		/// </summary>
		public void Save5792()
		{
			SaveManager.Write(finished);
			SaveManager.Write(vsDragon);
			SaveManager.Write(left);
			SaveManager.Write(right);
		}

		public static MatchInfo Load5792()
		{
			return new MatchInfo(true);
		}

	}
}
