/*
 * Holds the per-person state the game reads and changes: quest lookup, money, job, explore and
 * school points, tournament scores, company membership, and handing the player role on at death.
 * Most properties forward to the lazily found ProfileData, to talentsData or to personality. Money
 * is capped at 9999999 and each point kind at 99999, and changes raise the shared static
 * HumanData.changeFlag; many mutators also call setDisableSimleSavePC. When the player earns money
 * or job points, a share also goes to humans returned by WorldData.PeekActiveHuman. Kill ends the
 * profile, passes the player role on through ScanNextPC and SetDeadPlayer, then clears world
 * links.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class HumanData : AnimalData
{

	#region クエスト

	/// <summary>
	/// Chooses a quest for you at position index. With req set, a new quest from ScanNewQuest is
	/// tried first. Otherwise the current quest is used, and a new one is picked only when there is
	/// none. A null you gives null.
	/// </summary>
	MasterQuest getHumanQuestData(HumanData you, bool req, int index = 0)
	{
		MasterQuest questData = null;
		
		if (you != null)
		{
			if (req)
			{
				// An early return here skips the current-quest lookup entirely, so req effectively
				// means prefer new over current.
				if ((questData = pickupNewQuestHuman(you, index)) != null)
				{
					return questData;
				}
			}
			
			questData = GetCurrentHumanQuest(you, index);
			
			if (questData == null)
			{
				questData = pickupNewQuestHuman(you, index);
			}
		}
		
		return questData;
	}

	/// <summary>
	/// Builds the candidate id list with ScanNewQuest and returns the master record at index. A
	/// null or empty list, or an index outside 0..Count-1, gives null instead of throwing.
	/// </summary>
	MasterQuest pickupNewQuestHuman(HumanData you, int index = 0)
	{
		MasterQuest questData = null;
		
		if (you != null)
		{
			List<uint> list = ScanNewQuest(you);
			
			if (list != null && list.Count > 0 && index >= 0 && index < list.Count)
			{
				questData = Master.GetQuestRecord(list[index]);
			}
		}

		return questData;
	}

	/// <summary>
	/// The local quest comes from getHumanQuestData, while questData here is this human's quest
	/// state, which builds the talk text. It returns null when you is null or no quest is found.
	/// </summary>
	public string GetQuestTalk(HumanData you, int index = 0)
	{
		if (you != null)
		{
			MasterQuest quest = getHumanQuestData(you, false, index);
			
			if (quest != null)
			{
				return questData.GetTalkQuestMessage(quest);
			}
		}
		
		return null;
	}
	#endregion

	// クエスト

	public int TestRealOverQuest()
	{
		// Only the player's quest state is tested; other humans always report 0.
		if (IsPlayer)
		{
			return questData.TestRealOver();
		}
		
		return 0;
	}

	public bool CancelDailyQuest()
	{
		// changeFlag is raised only when CancelDaily reports success, so a failed cancel leaves
		// the save state untouched.
		if (questData.CancelDaily(this))
		{
			HumanData.changeFlag = true;
			return true;
		}

		return false;
	}

	public List<uint> UpdateLeftDayQuest()
	{
		// The ids returned by UpdateLeftDay are passed through unchanged; changeFlag is raised
		// only when at least one id came back.
		List<uint> ids = questData.UpdateLeftDay(this);
		if (ids != null && ids.Count > 0) {
			HumanData.changeFlag = true;
		}
		
		return ids;
	}

	public QuestData.QuestArg GetRewardInfoQuest(uint qID)
	{
		return questData.GetRewardInfo(qID);
	}

	public QuestData.QuestArg GetNeedInfoQuest(uint qID)
	{
		return questData.GetNeedInfo(qID);
	}

	public List<AchievementData.Kind> GetTalkQuestAchievement(uint qID)
	{
		return questData.GetTalkQuestAchievement(this, qID);
	}
	
	public bool IsExistNewQuest()
	{
		// Returns true on the first current quest marked IsNew; a null list counts as no new
		// quest.
		if (questData.ListCurrent != null)
		{
			foreach (QuestData.Current it in questData.ListCurrent)
			{
				if (it.IsNew)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	public bool IsTutorialFinished
	{
		get
		{
			return questData.IsTutorialFinished;
		}
	}

	public ProfileData Profile
	{
		get
		{
			// The profile is looked up by ManId on first use and cached in profData. Kill clears
			// the cache, so the next access looks it up again. If FindProfile returns null, every
			// later call retries the lookup.
			if (profData == null)
			{
				profData = WorldData.FindProfile(ManId);
			}
			
			return profData;
		}
	}
	
	public FamilyData Familys
	{
		get
		{
			return Profile.CurFamilyData;
		}
	}
	
	public List<HumanData> ListFamily
	{
		get
		{
			// A new list is built on each read. It includes every company human except this one,
			// PvP enemies, hidden humans and fetuses, keeping those TestFamily accepts, sorted
			// with HumanListPanel.AgeDescendingSortFunc.
			List<HumanData> list = new List<HumanData>();
			
			foreach (HumanData it in WorldData.Companys.DictHumans.Values)
			{
				if (it.AnimalId != this.AnimalId && !it.IsEnemyPvP && !it.IsHide && !it.IsFetus && TestFamily(it))
				{
					list.Add(it);
				}
			}
			
			if (list != null)
			{
				list.Sort(HumanListPanel.AgeDescendingSortFunc);

				return list;
			}
			
			return null;
		}
	}
	
	public int Age
	{
		get
		{
			return Profile.Age;
		}
	}
	
	public GameDate BirthDay
	{
		get
		{
			return Profile.BirthDay;
		}
	}
	
	public bool IsBirthday
	{
		get
		{
			// True only when the ValueDay of the birth date equals the ValueDay of today's save
			// date.
			return BirthDay.ValueDay == WorldData.SaveData.Today.ValueDay ? true : false;
		}
	}

	public GameDate DeathDay
	{
		get
		{
			return Profile.DeathDay;
		}
	}
	
	public override bool IsLiving
	{
		get
		{
			return Profile.IsLiving;
		}
	}

	// money save

	public void RescueOldSave6018()
	{
		// Rebuilds the XOR mirror from the plain money field, so the check in the Money getter
		// passes again for the current amount.
		xorMoney = money ^ keyMoney;
	}

	#region Money
	/// <summary>
	/// Money is stored twice: as money and as xorMoney, which is money XORed with keyMoney. The
	/// getter checks that the two still agree.
	/// </summary>
	public int Money {
		get
		{
			if (money != 0)
			{
				// If the mirror no longer decodes to money, the balance is reset to 0 and
				// GameSystem.IsCheater is set. A balance of 0 skips the check.
				int xo = xorMoney ^ keyMoney;
				
				if (xo != money)
				{
					money = 0;
					GameSystem.IsCheater = true;
				}
			}
			
			return money;
		}
		set {
			// Reading Money here runs the getter check first, so a mismatched old balance is reset
			// before the new value is compared.
			int old = Money;
			// The incoming value is bounded by UnityUtility.Range to 0..9999999, the same ceiling
			// RemainingMaxMoney measures against.
			int val = UnityUtility.Range(0, 9999999, value);
			
			if (old != val)
			{
				HumanData.changeFlag = true;
			}
			
			money = val;

			// Both copies are written together so the getter's check keeps passing; writing money
			// alone would trip it on the next read.
			xorMoney = val ^ keyMoney;
		}
	}
	
	/// <summary>
	/// Adds value through the Money setter, so the total is capped and may be reduced by a negative
	/// value. Only positive gains by the player trigger the Rich achievement check, the sharing
	/// loop, the Gold count and the blink. The coin effect shows for any human's positive gain.
	/// </summary>
	public void AddMoney(int value)
	{
		bool isGet = value > 0 ? true : false;
		
		Money += value;
		
		if (IsPlayer && value > 0)
		{
			if (Money >= AreaData.GetFoutainPrice)
			{
				CompleteAchievement(AchievementData.Kind.Rich);
			}
			
			// The player keeps the full amount. In addition, up to value is handed out to peeked
			// humans in slices of at most 2000. For example, 4500 goes out as 2000, 2000 and 500
			// to three non-player humans.
			int rest = value;
			int cntm = 10; // max person

			// The body runs at most 11 times, because cntm counts down from 10 after each pass. A
			// peek that returns the player gives nothing that pass, and a null peek stops the
			// loop.
			do
			{
				HumanData human = WorldData.PeekActiveHuman();
				
				if (human != null)
				{
					if (!human.IsPlayer)
					{
						int devide = rest;
						
						if (devide > 2000)
						{
							devide = 2000;
						}

						// The recipient is not the player, so its own AddMoney adds the money and
						// effect without sharing any further.
						human.AddMoney(devide);
						rest -= devide;
					}
				}
				else
				{
					break;
				}
				
				if (rest <= 0)
				{
					break;
				}
			}
			while (cntm-- > 0);
			
			WorldData.Achievement.UpdateCount(AchievementData.Condition.Gold, 1);

			if (isGet)
			{
				testGoldBlink();
			}
		}
		
		if (value > 0)
		{
			AddEffectToTop("coin_1");
		}
	}
	
	public int RemainingMaxMoney {
		get {
			// The headroom left below the setter's 9999999 cap. For example, a balance of 9999000
			// leaves 999.
			int res = 9999999 - Money;
			return res;
		}
	}
	#endregion

	public float SaleMagnitude
	{
		get
		{
			// Starts at 1.0 and adds the equipped BusinessAcumen enchant value as a percentage.
			// For example, a value of 15 gives 1.15. Values of zero or below are ignored.
			float mv = 1.0f;
			
			// アイテム
			if (IsEquipEnchant)
			{
				float uv = GetEnchantEffectValue(ItemType.BusinessAcumen);
				
				if (uv > 0.0f)
				{
					mv += uv / 100.0f;
				}
			}
			
			return mv;
		}
	}

	// 走っている
	public override bool IsRunning
	{
		get
		{
			// Nobody runs in area_thermae, whatever their action.
			if (NowArea == AreaName.area_thermae)
			{
				return false;
			}
			
			if (IsPlayer)
			{
				// The player runs only while moving automatically to another area, outside a date
				// and outside dead view.
				if (!IsManual && actionData.TargetArea != NowArea &&
				    !IsDate && !IsDeadViewPC)
				{
					return true;
				}
			}
			else if (IsChild)
			{
				// A child runs only during a FreeRandom action that targets another area, with the
				// same date and dead-view exclusions. Other adult NPCs never run.
				if (actionData.Action == ActionData.ActionCode.FreeRandom &&
				    actionData.TargetArea != NowArea && !IsDate && !IsDeadViewPC)
				{
					return true;
				}
			}
			
			return false;
		}
	}

	// 男性か
	public override ProfileData.SexCode Sex
	{
		get
		{
			return Profile.Sex;
		}
	}
	
	public override bool IsFemale
	{
		get
		{
			return Profile.IsFemale;
		}
	}
	
	public override bool IsMale
	{
		get
		{
			return Profile.IsMale;
		}
	}
	
	public ProfileData.SexCode Isei
	{
		get
		{
			// Gives the opposite sex: female gives Male, male gives Female, and anything else
			// gives Unknown.
			return IsFemale ? ProfileData.SexCode.Male : IsMale ? ProfileData.SexCode.Female : ProfileData.SexCode.Unknown;
		}
	}

	public uint TestAfterDate {
		get { return afterDateMan; }
	}

	// 所属

	public bool IsTraveler
	{
		get
		{
			return Company == HumanData.Group.Traveler ? true : false;
		}
	}

	public bool IsTemple
	{
		get
		{
			return Company == HumanData.Group.Temple ? true : false;
		}
	}

	public bool IsTempleCostume
	{
		get
		{
			// The costume properties in this group also count a costume licence for the group, not
			// just actual membership.
			return IsTemple || IsCostumeLicence(HumanData.Group.Temple);
		}
	}
	
	public bool IsKnight
	{
		get
		{
			return Company == HumanData.Group.Knight ? true : false;
		}
	}
	
	public bool IsKnightCostume
	{
		get
		{
			return IsKnight || IsCostumeLicence(HumanData.Group.Knight);
		}
	}
	
	public bool IsStriker
	{
		get
		{
			return Company == HumanData.Group.Striker ? true : false;
		}
	}
	
	public bool IsTopStriker
	{
		get
		{
			if (IsStriker)
			{
				// Only a Striker who is the current leader or successor in
				// WorldData.Companys.Strikers counts as a top striker.
				if (WorldData.Companys.Strikers.IsLeader(this) || WorldData.Companys.Strikers.IsSuccessor(this))
				{
					return true;
				}
			}
			
			return false;
		}
	}
	
	public bool IsStrikerCostume
	{
		get
		{
			return IsStriker || IsCostumeLicence(HumanData.Group.Striker);
		}
	}
	
	public bool IsStrikerHome
	{
		get
		{
			return AreaData.GetAreaType(HomeArea) == AreaData.AreaType.Striker;
		}
	}
	
	public bool IsGunner
	{
		get
		{
			return Company == HumanData.Group.Gunner ? true : false;
		}
	}
	
	public bool IsGunnerCostume
	{
		get
		{
			return IsGunner || IsCostumeLicence(HumanData.Group.Gunner);
		}
	}
	
	public bool IsFarmer
	{
		get
		{
			return Company == HumanData.Group.Farmer ? true : false;
		}
	}

	public bool IsFarmerCostume
	{
		get
		{
			return IsFarmer || IsCostumeLicence(HumanData.Group.Farmer);
		}
	}

	public bool IsRoyal
	{
		get
		{
			// The checks run in order and return on the first match. They are the Royal company,
			// being the king, or a home area of King type.
			if (Company == HumanData.Group.Royal || IsKing ||
			    AreaData.GetAreaType(HomeArea) == AreaData.AreaType.King)
			{
				return true;
			}
			
			// The next checks cover a king husband and ties to the prince: being the prince, the
			// prince's spouse, his child or, through isGrandsonRoyal5590, a grandchild, or the
			// child of a husband whose parent is the prince.
			HumanData husband = GetHusband;
			
			if (husband != null && husband.IsKing)
			{
				return true;
			}
			
			HumanData prince = WorldData.SaveData.KingData.PrinceData;

			if (prince != null) {
				if (prince.ManId == ManId ||  (husband != null && prince.ManId == husband.ManId))
				{
					return true;
				}

				List<uint> parents = Profile.Parents;
				if (parents != null && parents.Count > 0) {
					foreach (uint par in parents) {
						// Parent ids of 0 are skipped so an unset parent slot can never match.
						if (par != 0 && prince.ManId == par) {
							return true;
						}
					}

					// This grandchild test is reached only when this human has a non-empty parent
					// list.
					if (isGrandsonRoyal5590(prince)) {
						return true;
					}
				}

				if (husband != null) {
					parents = husband.Profile.Parents;
					if (parents != null) {
						foreach (uint par in parents) {
							if (par != 0 && prince.ManId == par) {
								return true;
							}
						}
					}
				}
			}

			// Before a coronation, the children of a living current king also count as royal.
			if (!WorldData.SaveData.KingData.IsCoronation) {
				HumanData data = WorldData.SaveData.KingData.Data;
				if (data != null && data.IsLiving) {
					List<uint> children = data.Profile.Children;
					if (children != null && children.Count > 0) {
						foreach (uint cid in children) {
							if (cid == ManId) {
								return true;
							}
						}
					}
				}
			}
			
			return false;
		}
	}
	
	public bool IsRoyalCostume
	{
		get
		{
			return IsRoyal || IsCostumeLicence(HumanData.Group.Royal);
		}
	}

	// 年齢

	public bool IsAdult
	{
		get
		{
			return Profile.IsAdult;
		}
	}

	public bool IsChild
	{
		get
		{
			return Profile.IsChild;
		}
	}

	public bool IsStudent
	{
		get
		{
			return Profile.IsStudent;
		}
	}
	
	public bool IsToddler
	{
		get
		{
			return Profile.IsToddler;
		}
	}
	
	public bool IsBaby
	{
		get
		{
			// PvP enemies are never babies. Hidden humans count as babies unless they are fetuses.
			// Everyone else uses the profile's value.
			return IsEnemyPvP ? false : IsHide ? !IsFetus : Profile.IsBaby;
		}
	}
	
	public bool IsFetus
	{
		get
		{
			return Profile.IsFetus;
		}
	}
	
	public bool IsYoung
	{
		get
		{
			return Profile.IsYoung;
		}
	}
	
	public bool IsOld
	{
		get
		{
			return Profile.IsOld;
		}
	}
	
	public bool IsPrime
	{
		get
		{
			return Profile.IsPrime;
		}
	}
	
	public string AgeLevelText
	{
		get
		{
			return Profile.AgeLevelText;
		}
	}
	
	#region PC Dead View

	public bool IsDeadViewPC
	{
		get
		{
			// Dead view is active when this human is the player and still holds a reference to the
			// previous, dead player.
			return IsPlayer && deadPlayer != null ? true : false;
		}
	}
	
	public HumanData GetDeadPlayer
	{
		get
		{
			return IsDeadViewPC ? deadPlayer.Data : null;
		}
	}
	
	/// <summary>
	/// Called on the successor chosen by ScanNextPC. Only a dead human who was the player is
	/// accepted. This human becomes the save's PlayerId and keeps a ManID of the dead one for dead
	/// view.
	/// </summary>
	public void SetDeadPlayer(HumanData deadPC)
	{
		if (deadPC.IsPlayer)
		{
			HumanData.changeFlag = true;
			
			deadPlayer = new ManID(deadPC);
			
			WorldData.SaveData.PlayerId = ManId;
			ResetAction();
			
			// The stored current area is reset and switched only when the successor is in a
			// different area. The scene is reloaded in either case.
			if (!AreaNameExt.IsEqual(NowArea, deadPC.NowArea))
			{
				WorldData.ResetWaitDraw();
				WorldData.SaveCurrentAreaName(NowArea);
			}
			
			WorldData.LoadCurrentAreaScene();
			
			setDisableSimleSavePC();
		}
	}
	#endregion

	// 最近親for自動PC設定

	public HumanData ScanNextPC()
	{
		// Searches for a successor in fixed order: the first living non-baby child, then sibling,
		// then a living husband, then a parent. After that come friends who are living and not
		// babies, then any eligible company human who is not a traveler, then any eligible company
		// human at all.
		HumanData human;
		
		if ((human = scanNextPCbyList(Profile.Children)) == null)
		{
			if ((human = scanNextPCbyList(Profile.Brothers)) == null)
			{
				human = GetHusband;
				
				if (human != null && !human.IsLiving)
				{
					human = null;
				}
				
				if (human == null)
				{
					// This reads profData directly rather than Profile, so it depends on the cache
					// already being filled by the Profile reads above.
					human = scanNextPCbyList(profData.Parents);
					
					if (human == null && human == null)
					{
						if (ListFriends != null)
						{
							for (int i = 0; i < ListFriends.Length; ++i)
							{
								if (ListFriends[i].Data != null)
								{
									HumanData h = ListFriends[i].Data.GetHuman;
									
									// Friend slots without data are skipped; the first friend who
									// is alive and past the baby stage wins.
									if (h != null && h.IsLiving && !h.IsFetus && !h.IsBaby)
									{
										human = h;
										break;
									}
								}
							}
						}
						
						if (human == null && WorldData.Companys.DictHumans != null)
						{
							foreach (HumanData it in WorldData.Companys.DictHumans.Values)
							{
								if (it.IsLiving && !it.IsEnemyPvP && !it.IsFetus && !it.IsBaby && !it.IsTraveler)
								{
									human = it;
									break;
								}
							}
							
							if (human == null)
							{
								foreach (HumanData it in WorldData.Companys.DictHumans.Values)
								{
									if (it.IsLiving && !it.IsEnemyPvP && !it.IsFetus && !it.IsBaby)
									{
										human = it;
										break;
									}
								}
							}
						}
					}
				}
			}
		}
		
		return human;
	}

	// 称号破棄

	public void CancelQuestAchievement(MasterQuest qData) {
		// Runs only for the player. Need and reward achievements are paired by index, and only
		// when both lists are non-empty and the same length. A completed reward that matches the
		// need at the same index is cancelled.
		if (IsPlayer && qData != null)
		{
			List<AchievementData.Kind> need = qData.NeedAchievement;
			List<AchievementData.Kind> reward = qData.RewardAchievement;
			
			if (need != null && need.Count > 0 && reward != null && reward.Count > 0)
			{
				int cnt = need.Count;
				
				if (cnt == reward.Count)
				{
					for (int i = 0; i < cnt; ++i)
					{
						AchievementData.Kind rewardAchi = reward[i];
						
						if (need[i] == rewardAchi)
						{
							if (WorldData.Achievement.IsCompleted(rewardAchi))
							{
								WorldData.Achievement.Cancel(rewardAchi);
							}
						}
					}
				}
			}
		}
	}

	protected void clearDeadQuestPC(uint dead)
	{
		if (IsPlayer)
		{
			List<QuestData.Current> list = ListCurrentQuest;
			int i;
			
			if (list != null && list.Count > 0)
			{
				// The loop walks backwards so RemoveAt does not shift entries that have not been
				// visited yet.
				for (i = list.Count - 1; i >= 0; --i)
				{
					AnimalData owner = list[i].Owner;
					
					if (owner != null && owner.IsHuman)
					{
						// A dead id of 0 means every quest owned by a human who is no longer
						// living is removed, not one specific owner.
						if (owner.AnimalId == dead || (dead == 0 && !owner.IsLiving))
						{
							CancelQuestAchievement(list[i].GetMaster);
							list.RemoveAt(i);
						}
					}
				}
			}
		}
	}

	// 死亡
	
	public void Kill()
	{
		// HomeArea is read before Profile.Kill and before profData is cleared, so the house freed
		// at the end is the one the human lived in.
		AreaName area = HomeArea;
		HumanData.changeFlag = true;
		
		setDisableSimleSavePC();
		
		Profile.Kill(WorldData.SaveData.Today);
		// The profile cache is dropped after Profile.Kill, so later Profile reads fetch it again
		// by ManId.
		profData = null;
		
		// The successor and quest cleanup are skipped while the save date is before the start. The
		// world cleanup below always runs.
		if (!WorldData.SaveData.Today.IsBeforeStart)
		{
			if (IsPlayer)
			{
				HumanData next = ScanNextPC();
				
				if (next != null)
				{
					// A dead player hands control to the nearest relative or other eligible human.
					// If none is found, no successor is set.
					next.SetDeadPlayer(this);
				}
			}
			else
			{
				HumanData playerData = WorldData.PlayerData;
				if (playerData != null)
				{
					// When an NPC dies, the player's quests owned by that NPC are removed, along
					// with their paired achievements.
					playerData.clearDeadQuestPC(ManId);
				}
			}
		}
		
		//アニマルと関連づけられているデータを消去

		WorldData.DungeonPartys.GoneDungeon(this);		// パーティ
		WorldData.Companys.KillData(this);				// 所属データ
		WorldData.DeleteCurrentAreaAnimals(this);		// 現在エリアのAnimal save erase
		WorldData.EraseAnimalView(this);				// 現在エリアのView破棄
		
		WorldData.PushFreeHouse(area, this);			// 家をあけておく
	}

	// 死亡for自動PC設定

	HumanData scanNextPCbyList(List<uint> list)
	{
		// Returns the first id in list that WorldData.FindLifeHuman resolves to someone who is
		// neither a fetus nor a baby. An empty or null list gives null.
		HumanData human;
		
		if (list != null && list.Count > 0)
		{
			foreach (uint it in list)
			{
				if ((human = WorldData.FindLifeHuman(it)) != null && !human.IsFetus && !human.IsBaby)
				{
					return human;
				}
			}
		}
		
		return null;
	}

	// 家庭

	public bool IsMarriaged
	{
		get
		{
			return Profile.IsMarriaged;
		}
	}

	public bool IsNewMarriage
	{
		get
		{
			// True while fewer than GameDate.LimitDay days have passed since the family's marriage
			// day. It is false when the human is single or the day is missing.
			if (IsMarriaged && Familys.MarriageDay != null && GameDate.DiffDay(Familys.MarriageDay, WorldData.SaveData.Today) < GameDate.LimitDay)
			{
				return true;
			}
			
			return false;
		}
	}
	
	bool isWeddingInfo(WeddingData.Info wed)
	{
		// Matches if either partner's ManId equals this human's. A schedule entry with a missing
		// partner never matches.
		if (wed != null && wed.Male != null && wed.Female != null)
		{
			if (wed.Male.ManId == ManId || wed.Female.ManId == ManId)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool IsTodayWedding
	{
		get
		{
			return isWeddingInfo(WorldData.WeddingSchedules.Today);
		}
	}
	
	public bool IsTomorrowWedding
	{
		get
		{
			return isWeddingInfo(WorldData.WeddingSchedules.Tomorrow);
		}
	}
	
	public bool IsSingle
	{
		get
		{
			return !IsMarriaged;
		}
	}
	
	public uint FamilyId
	{
		get
		{
			return Profile.CurrentFamilyId;
		}
	}
	
	public uint ParentsHomeId {
		get {
			return Profile.OldFamilyId;
		}
	}

	// friend

	protected override int limitFriendCount
	{
		get
		{
			if (IsPlayer)
			{
				// The player's friend limit is the default plus the number of EnchantFriend items
				// held, kept between the PC default and LimitFriendCountMaxPC. NPCs always get the
				// NPC default.
				return UnityUtility.Range(HumanData.limitFriendCountDefaultPC,
				                          HumanData.LimitFriendCountMaxPC,
				                          CountItem((uint)ArtifactData.Index.EnchantFriend) + HumanData.limitFriendCountDefaultPC);
			}
			else
			{
				return HumanData.limitFriendCountDefaultNPC;
			}
		}
	}

	#region jobpoint

	public EarnedPoints JobPoint
	{
		get
		{
			return jobPoint;
		}
	}
	
	public int JobPointLocal
	{
		get
		{
			// The point readers in this group return 0 when the points object is missing, rather
			// than throwing.
			return jobPoint != null ? jobPoint.Local : 0;
		}
	}
	
	public int JobPointTotal
	{
		get
		{
			return jobPoint != null ? jobPoint.Total : 0;
		}
	}
	
	public float JobPointMagnitude
	{
		get
		{
			// 農業所属
			float mv = 1.0f;
			
			if (IsAgriculture)
			{
				mv += 0.2f;
			}
			
			// アイテム
			if (IsEquipEnchant)
			{
				float uv = GetEnchantEffectValue(ItemType.BoostJobPoint);
				
				if (uv > 0.0f)
				{
					mv += uv / 100.0f;
				}
			}
			
			return mv;
		}
	}

	/// <summary>
	/// Only adults with points get any. The amount is scaled by JobPointMagnitude and then trimmed
	/// so Local never exceeds 99999. With test set, the scaled amount is returned without being
	/// applied.
	/// </summary>
	public int AddJobPoint(int add, bool test = false)
	{
		if (IsAdult && jobPoint != null)
		{
			// For example, an add of 100 with a magnitude of 1.5 becomes 150. An add of 150 when
			// Local is 99900 becomes 99.
			add = UnityUtility.FloatToInt(UnityUtility.MultipleFloat(JobPointMagnitude, add));
			
			if (jobPoint.Local + add > 99999)
			{
				add = 99999 - jobPoint.Local;
			}
			
			if (!test && jobPoint.AddPoint(add))
			{
				HumanData.changeFlag = true;
				
				if (add > 0)
				{
					if (IsPlayer)
					{
						testPointBlink(MasterQuest.RewardType.Job);
						// The player passes the same scaled amount to one peeked non-player. That
						// human scales it again by its own magnitude and, not being the player,
						// does not share it on.
						HumanData it = WorldData.PeekActiveHuman();
						if (it != null && !it.IsPlayer) {
							it.AddJobPoint(add, false);
						}
					}
					
					AddEffectToTop("uppoint");
				}
			}
			
			return add;
		}
		
		return 0;
	}
	
	public int AddJobPoint(JobPointData.Type type)
	{
		return AddJobPoint(JobPointData.Value(type));
	}
	#endregion
	
	#region exploration
	public EarnedPoints ExplorePoint
	{
		get
		{
			return explorePoint;
		}
	}
	
	public int ExplorePointLocal
	{
		get
		{
			return explorePoint != null ? explorePoint.Local : 0;
		}
	}
	
	public int ExplorePointTotal
	{
		get
		{
			return explorePoint != null ? explorePoint.Total : 0;
		}
	}

	public bool AddExplorePoint(int add, bool inchiki = true)
	{
		if (explorePoint != null)
		{
			// Non-player humans get double explore points unless inchiki is false. For example, 40
			// becomes 80 before the 99999 cap.
			if (!IsPlayer && inchiki)
			{
				add *= 2;
			}
			
			if (explorePoint.Local + add > 99999)
			{
				add = 99999 - explorePoint.Local;
			}
			
			if (explorePoint.AddPoint(add))
			{
				HumanData.changeFlag = true;
				
				if (IsPlayer && add > 0)
				{
					testPointBlink(MasterQuest.RewardType.Explore);
				}
				
				return true;
			}
		}
		
		return false;
	}
	#endregion

	#region schoolpoint
	public EarnedPoints SchoolPoint
	{
		get
		{
			return schoolPoint;
		}
	}
	
	public int SchoolPointLocal
	{
		get
		{
			return schoolPoint != null ? schoolPoint.Local : 0;
		}
	}
	
	public int SchoolPointTotal
	{
		get
		{
			return schoolPoint != null ? schoolPoint.Total : 0;
		}
	}
	
	public bool AddSchoolPoint(int add)
	{
		// Only students earn school points. The total is trimmed so Local stays at or below 99999.
		if (IsStudent && schoolPoint != null)
		{
			if (schoolPoint.Local + add > 99999)
			{
				add = 99999 - schoolPoint.Local;
			}
			
			if (schoolPoint.AddPoint(add))
			{
				HumanData.changeFlag = true;
				
				if (IsPlayer && add > 0)
				{
					testPointBlink(MasterQuest.RewardType.School);
				}
				
				return true;
			}
		}
		
		return false;
	}
	#endregion

	#region match
	public WinLossRecord MatchPointLocal
	{
		get
		{
			return matchPointLocal;
		}
	}
	
	public WinLossRecord MatchPointTotal
	{
		get
		{
			return matchPointTotal;
		}
	}
	
	public WinLossRecord.ResultCode MatchResult
	{
		get
		{
			return MatchPointLocal.Result;
		}
	}
	
	/// <summary>
	/// 人間の強さ指数
	/// </summary>
	public int TournamentWinPoint
	{
		get
		{
			// A non-zero value stored by WorldData.PeekLocalMatchOld for this ManId replaces the
			// computed score.
			int oldmatch = WorldData.PeekLocalMatchOld(ManId);
			if (oldmatch != 0) {
				return oldmatch;
			}

			// The score combines the result code times 100 plus local wins, then shifts left five
			// digits and adds explore points capped at 99999. For example, result 3 with 2 wins
			// and 1234 explore points gives 30201234.
			int po = (int)this.MatchResult * 100 + this.MatchPointLocal.Win;
			int ageuse = ExplorePointLocal;

			if (ageuse >= 100000) {
				ageuse = 99999;
			}

			po = po * 100000 + ageuse;
			
			return po;
		}
	}

	/// <summary>
	/// 大会出場者の選定用の指標
	/// </summary>
	public int TournamentWinPointForChoose {
		get {
			int all = matchPointTotal.All;
			int win = matchPointTotal.Win;

			// The win ratio in thousandths dominates and total wins break ties. For example, 7
			// wins in 10 matches gives 700*10000+7 = 7000007. With no matches the ratio part is 0.
			int p = all == 0 ? 0 : (int)((float)win / (float)all * 1000);

			int result = p * 10000 + win;

			return result;
		}
	}

	/// <summary>
	/// リーグ戦の順位判定用勝ち点
	/// </summary>
	public int LeagueWinPoint
	{
		get
		{
			// Local wins weigh most, then local matches played, then local wins again, then total
			// wins. For example, 3 local wins in 4 matches with 12 total wins gives
			// ((30+4)*100+3)*100+12 = 340312.
			int mul = MatchPointLocal.Win * 10 + MatchPointLocal.All;
			mul = mul * 100 + MatchPointLocal.Win;
			mul = mul * 100 + MatchPointTotal.Win;
			return mul;
		}
	}
	
	public bool IsMatchWinner
	{
		get
		{
			// Winners are those whose local result is a win in rounds one, two or the semifinal,
			// or the championship itself.
			switch (MatchPointLocal.Result)
			{
			case WinLossRecord.ResultCode.FirstWin:				// 1回戦	勝者
			case WinLossRecord.ResultCode.SecondWin:			// 2回戦	勝者
			case WinLossRecord.ResultCode.SemifinalWin:			// 準決勝	勝者
			case WinLossRecord.ResultCode.Champion:				// 決勝戦	優勝者
				return true;
			}
			
			return false;
		}
	}
	
	public bool IsMatchLoser
	{
		get
		{
			// Losers are those whose local result is a loss in rounds one, two or the semifinal,
			// or second place in the final. Any other result is neither a winner nor a loser.
			switch (MatchPointLocal.Result)
			{
			case WinLossRecord.ResultCode.FirstLose:			// 1回戦	敗者
			case WinLossRecord.ResultCode.SecondLose:			// 2回戦	敗者
			case WinLossRecord.ResultCode.SemifinalLose:		// 準決勝	敗者
			case WinLossRecord.ResultCode.FinishSecond:			// 決勝戦	準優勝
				return true;
			}
			
			return false;
		}
	}

	public void MatchEntry()
	{
		HumanData.changeFlag = true;
		matchPointLocal.Entry();
		setDisableSimleSavePC();
	}

	public void SkipEntryForSeed()
	{
		HumanData.changeFlag = true;
		matchPointLocal.Seed();
		setDisableSimleSavePC();
	}
	
	public void IncWin()
	{
		setDisableSimleSavePC();
		HumanData.changeFlag = true;
		
		// Total and local records move together. The MatchWin achievement count is updated only
		// for the player and never while the initial world data is being made.
		matchPointTotal.IncWin();
		matchPointLocal.IncWin();
		
		if (IsPlayer && !WorldData.IsMakingInitialData)
		{
			WorldData.Achievement.UpdateCount(AchievementData.Condition.MatchWin, 1);
		}
	}
	
	public void IncLose()
	{
		HumanData.changeFlag = true;
		matchPointTotal.IncLoss();
		matchPointLocal.IncLoss();
		setDisableSimleSavePC();
	}
	#endregion

	// 頭身

	public override AppearanceData Appearance
	{
		get
		{
			return Profile.Appearance;
		}
	}
	
	public AppearanceData.SkinColors SkinColor
	{
		get
		{
			return Profile.SkinColor;
		}
	}
	
	public int Eyes
	{
		get
		{
			return Profile.Eyes;
		}
	}
	
	public int Eyebrow
	{
		get
		{
			return Profile.Eyebrow;
		}
	}
	
	public int Mouth
	{
		get
		{
			return Profile.Mouth;
		}
	}
	
	public int OriginalHairColor
	{
		get
		{
			return Profile.OriginalHairColor;
		}
	}
	
	public int CustomHairColor
	{
		get
		{
			return Profile.CustomHairColor;
		}
	}

	public AppearanceData.HairType HairStyle
	{
		get
		{
			return Profile.HairStyle;
		}
	}

	public AppearanceData.BeardType CurrentBeard
	{
		get
		{
			return Profile.CurrentBeard;
		}
	}
	
	public bool ChangeSkinColor(AppearanceData.SkinColors skinColor)
	{
		return Profile.ChangeSkinColor(skinColor);
	}
	
	public bool ChangeEyes(int eyes)
	{
		return Profile.ChangeEyes(eyes);
	}
	
	public bool ChangeEyebrow(int eyebrow)
	{
		return Profile.ChangeEyebrow(eyebrow);
	}
	
	public bool ChangeMouth(int mouth)
	{
		return Profile.ChangeMouth(mouth);
	}
	
	public bool ChangeHairColor(int hColor)
	{
		return Profile.ChangeHairColor(hColor);
	}
	
	public bool ChangeHairStyle(AppearanceData.HairType hType)
	{
		return Profile.ChangeHairStyle(hType);
	}
	
	public bool ChangeBeard(AppearanceData.BeardType newBeard)
	{
		return Profile.ChangeBeard(newBeard);
	}

	// 適性

	public NativeAbility TalentsData
	{
		get
		{
			return talentsData;
		}
	}

	NativeAbility.Talent randomTalent
	{
		get
		{
			return talentsData.RandomTalent;
		}
	}

	public string GetFortuneTalentString
	{
		get
		{
			return talentsData.GetFortuneString;
		}
	}

	public bool IsAgility
	{
		get
		{
			return talentsData.IsAgility;
		}
	}
	
	public bool IsStrength
	{
		get
		{
			return talentsData.IsStrength;
		}
	}
	
	public bool IsSpirit
	{
		get
		{
			return talentsData.IsSpirit;
		}
	}
	
	public int GetExpBoost3S(AnimalData.ParamCode code, int exp)
	{
		bool isB = false;

		switch (code)
		{
		case AnimalData.ParamCode.Agility:
			isB = IsAgility;
			break;
		case AnimalData.ParamCode.Strength:
			isB = IsStrength;
			break;
		case AnimalData.ParamCode.Spirit:
			isB = IsSpirit;
			break;
		}
		
		if (isB)
		{
			// Talented humans get 20% extra with integer division. For example, 47 becomes 47 +
			// 94/10 = 56. Parameter codes other than the three listed are never boosted.
			exp = exp + (exp * 2 / 10);	// 20%
		}
		
		return exp;
	}
	
	public bool IsCharisma
	{
		get
		{
			return talentsData.IsCharisma;
		}
	}
	
	public bool IsLucky
	{
		get
		{
			return talentsData.IsLucky;
		}
	}
	
	public bool IsAgriculture
	{
		get
		{
			return talentsData.IsAgriculture;
		}
	}

	public bool IsEnableTalent
	{
		get
		{
			return talentsData.IsEnable;
		}
	}

	public PersonalityData Personality
	{
		get
		{
			return personality;
		}
	}

	public bool SetPersonality(PersonalityData pd)
	{
		return personality.Copy(pd);
	}

	public string PersonalityLabel
	{
		get
		{
			return personality.ToString;
		}
	}


	public bool IsPositive
	{
		get
		{
			return personality.IsPositive;
		}
	}

	public bool IsDiligence
	{
		get
		{
			return personality.IsDiligence;
		}
	}

	public bool IsGentle
	{
		get
		{
			return personality.IsGentle;
		}
	}
	
	public bool IsPassive
	{
		get
		{
			return personality.IsPassive;
		}
	}

	public bool IsInactive
	{
		get
		{
			return personality.IsInactive;
		}
	}

	public bool IsCruel
	{
		get
		{
			return personality.IsCruel;
		}
	}

	public bool IsGentle3
	{
		get
		{
			return personality.GentleValue == 3 ? true : false;
		}
	}

	public bool IsGentle2
	{
		get
		{
			return personality.GentleValue == 2 ? true : false;
		}
	}
	
	public bool IsGentle1
	{
		get
		{
			return personality.GentleValue == 1 ? true : false;
		}
	}
	
	public bool IsGentle0
	{
		get
		{
			return personality.GentleValue == 0 ? true : false;
		}
	}
	
	public bool IsGentlePos
	{
		get
		{
			// The Pos and Neg properties in this group split each personality value at 2: 2 and
			// above is positive, below 2 is negative.
			return personality.GentleValue >= 2 ? true : false;
		}
	}
	
	public bool IsGentleNeg
	{
		get
		{
			return personality.GentleValue < 2 ? true : false;
		}
	}

	public int PositiveValue
	{
		get
		{
			return personality.PositiveValue;
		}
	}
	
	public bool IsPositive3
	{
		get
		{
			return personality.IsPositive3;
		}
	}

	public bool IsPositive2
	{
		get
		{
			return personality.IsPositive2;
		}
	}
	
	public bool IsPositive1
	{
		get
		{
			return personality.IsPositive1;
		}
	}
	
	public bool IsPositive0
	{
		get
		{
			return personality.IsPositive0;
		}
	}
	
	public int DiligenceValue
	{
		get
		{
			return personality.DiligenceValue;
		}
	}

	public bool IsDiligent3
	{
		get
		{
			return personality.IsDiligent3;
		}
	}
	
	public bool IsDiligent2
	{
		get
		{
			return personality.IsDiligent2;
		}
	}
	
	public bool IsDiligent1
	{
		get
		{
			return personality.IsDiligent1;
		}
	}
	
	public bool IsDiligent0
	{
		get
		{
			return personality.IsDiligent0;
		}
	}

	public bool IsDiligentPos
	{
		get
		{
			return personality.DiligenceValue >= 2 ? true : false;
		}
	}

	public bool IsDiligentNeg
	{
		get
		{
			return personality.DiligenceValue < 2 ? true : false;
		}
	}

	public bool IsRivalCharacter
	{
		get
		{
			// A rival character has positive and diligence values of at least 2 and a gentle value
			// of at most 1.
			if (personality.PositiveValue >= 2 && personality.DiligenceValue >= 2 && personality.GentleValue <= 1) {
				return true;
			} else {
				return false;
			}
		}
	}
	
	public void UseToyA()
	{
		personality.UseToyA();
	}
	
	public void UseToyB()
	{
		personality.UseToyB();
	}
	
	public void UseToyC()
	{
		personality.UseToyC();
	}
	
	public void UseToyD()
	{
		personality.UseToyD();
	}
	
	public bool TestChangeDiscussion
	{
		get
		{
			return personality.TestChangeDiscussion;
		}
	}

	public bool TestApprovalOrDisapproval
	{
		get
		{
			return personality.TestApprovalOrDisapproval;
		}
	}

	public static string GetGroupName(HumanData.Group group)
	{
		// Only the five listed groups have a display name; every other group returns null.
		switch (group)
		{
		case Group.Knight:
			return SystemTextExt.GetText(SystemText.CompanyKnight);
		case Group.Striker:
			return SystemTextExt.GetText(SystemText.CompanyStriker);
		case Group.Gunner:
			return SystemTextExt.GetText(SystemText.CompanyGunner);
		case Group.Farmer:
			return SystemTextExt.GetText(SystemText.CompanyFarmer);
		case Group.School:
			return SystemTextExt.GetText(SystemText.CompanySchool);
		}

		return null;
	}

	HumanData.Group companyGroup
	{
		get
		{
			// The company is stored as the byte hcg and cast to HumanData.Group on each read.
			return (HumanData.Group)hcg;
		}
	}

	public HumanData.Group Company
	{
		get
		{
			return companyGroup;
		}
		set
		{
			// Setting the same group does nothing. A real change resets the rank to -1, reloads
			// the model if the human is on screen, and grants the Royal achievement to the player
			// outside initial data creation.
			if (companyGroup != value)
			{
				HumanData.changeFlag = true;
				hcg = (byte)value;
				companyRank = -1;
				
				if (IsView)
				{
					ViewObject.ReloadModel();
				}
				
				if (companyGroup == HumanData.Group.Royal)
				{
					if (IsPlayer && !WorldData.IsMakingInitialData) {
						CompleteAchievement(AchievementData.Kind.Royal);
					}
				}

				setDisableSimleSavePC();
			}
		}
	}

	public CompanyLeaders.Groups LeadersGroup
	{
		get
		{
			return CompanyLeaders.ConvertGroup(companyGroup);
		}
	}
	
	public int Rank
	{
		get
		{
			return companyRank;
		}
		set
		{
			HumanData.changeFlag = true;
			// The rank is stored as sbyte, so only values from -128 to 127 keep their value after
			// the cast.
			companyRank = (sbyte)value;
		}
	}

	bool testRankGroup(List<JobTitle.Index> list)
	{
		// True when the human's current job title appears in list. A null list gives false.
		if (list != null && list.FindIndex(j => j == jobTitle.Value) >= 0)
		{
			return true;
		}
		
		return false;
	}

	bool isRankerA
	{
		get
		{
			// Each company has two titles that count as top rank; Temple has two master titles.
			// Groups not listed are never ranker A.
			List<JobTitle.Index> list = new List<JobTitle.Index>();
			
			switch (Company)
			{
			case HumanData.Group.Knight:
				list.Add(JobTitle.Index.KnightCaptain);
				list.Add(JobTitle.Index.Chairperson);
				break;

			case HumanData.Group.Striker:
				list.Add(JobTitle.Index.StrikerCaptain);
				list.Add(JobTitle.Index.Chairperson);
				break;

			case HumanData.Group.Gunner:
				list.Add(JobTitle.Index.GunnerMaster);
				list.Add(JobTitle.Index.Chairperson);
				break;
				
			case HumanData.Group.Farmer:
				list.Add(JobTitle.Index.FarmerLeader);
				list.Add(JobTitle.Index.Chairperson);
				break;
				
			case HumanData.Group.Temple:
				list.Add(JobTitle.Index.PriestMaster);
				list.Add(JobTitle.Index.MikoMaster);
				break;
				
			default:
				return false;
			}
			
			return testRankGroup(list);
		}
	}
}
