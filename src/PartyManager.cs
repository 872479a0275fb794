/*
 * Keeps the list of dungeon parties and a list of character ids waiting to be returned from a
 * dungeon, and runs unattended dungeon progress for those parties. PartyManager finds parties by
 * member id, skipping finished ones, passes join, departure, exit, death and finish requests to
 * the matching PartyData, and sets its change flag whenever it alters state. PartyData holds a
 * DungeonData, its PartyMember list and a Ready/Explore/Finished result, and SilentStep advances
 * it one step at a time through boss fights, enemy, reward and trap events, item use and NPC
 * retirement. PartyMember stores one member's condition, HP, SP and pending rewards, looks up its
 * character and party lazily through WorldData, and pays rewards out only when it exits or
 * finishes. Members who leave while still standing in their party's dungeon area are queued in the
 * waiting list, which RecoverArea drains later, and saving and loading write and read all three
 * levels in one fixed field order.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PartyManager
{
    /// <summary>
    /// Not serialized, so its value comes only from the constructors: true for a new manager and
    /// false right after loading. Every mutating method below sets it again.
    /// </summary>
    [System.NonSerialized]
    bool changeFlag;
    public bool IsChanged { get { return changeFlag; } set { changeFlag = value; } }

    /// <summary>
    /// Ids of characters who left a party while still in its dungeon area. An entry stays until
    /// RecoverArea moves the character out. AddWaitReturns does not check for duplicates, and each
    /// DelWaitReturns call removes only the first matching occurrence.
    /// </summary>
    List<uint> waitReturns;

    //-------------------------------------------------------------------------
    public PartyManager()
    {
        // A new manager reports IsChanged as true until a caller clears it. listPartys holds every
        // party, including finished ones, until CleanPartys or SilentDungeon removes them.
        changeFlag = true;
        listPartys = new List<PartyData>();
        waitReturns = new List<uint>();
    }

    //-------------------------------------------------------------------------
    protected PartyManager(bool load)
    {
        // 待機リストのロード
        waitReturns = SaveManager.ReadListUInt();
        // A null read is replaced by an empty list, so the later Add, Remove, FindIndex and Count
        // calls need no null checks.
        if (waitReturns == null) waitReturns = new List<uint>();

        // パーティデータのロード
        listPartys = new List<PartyData>();

        // The reads must follow the order Save5792 writes: the wait list, then a ushort party
        // count, then each party's own record.
        int num = SaveManager.ReadUShort();
        if (num > 0)
        {
            for (int i = 0; i < num; ++i)
            {
                listPartys.Add(PartyData.Load5792());
            }
        }

        // The loaded state matches what is on disk, so the flag starts cleared.
        changeFlag = false;
    }

    //-------------------------------------------------------------------------
    public void AddWaitReturns(uint who)
    {
        changeFlag = true;
        waitReturns.Add(who);
    }

    //-------------------------------------------------------------------------
    public void DelWaitReturns(uint who)
    {
        changeFlag = true;
        // List.Remove drops only the first occurrence, so an id queued twice needs two calls
        // before IsWaitReturns turns false.
        waitReturns.Remove(who);
    }

    //-------------------------------------------------------------------------
    public bool IsWaitReturns(uint who)
    {
        // This is a linear search that returns true on the first match, so duplicate entries make
        // no difference here.
        if (waitReturns.FindIndex(w => w == who) >= 0) return true;

        return false;
    }

    //-------------------------------------------------------------------------
    public int LeftWaitReturns()
    {
        return waitReturns.Count;
    }

	//-------------------------------------------------------------------------
	List<PartyData> listPartys;

    //-------------------------------------------------------------------------
    public List<PartyData> ReadyList(AreaName area)
    {
        // Returns only parties still in Ready state whose dungeon area equals the given area.
        // Exploring and finished parties are left out.
        return listPartys.FindAll(pd => pd.PartyResult == PartyData.Result.Ready && pd.Data.AreaName.IsEqual(area));
    }

    //-------------------------------------------------------------------------
    public void Rescue5584()
    {
        // For Ready parties, any active member whose character has moved out of the party's area
        // is sent through Exit. Exit finds that member's party again by id and marks them as
        // exited.
        var listParty = listPartys.FindAll(pd => pd.PartyResult == PartyData.Result.Ready);
        if (listParty != null && listParty.Count > 0)
        {
            foreach (var party in listParty)
            {
                foreach (var member in party.ActiveMember)
                {
                    if (member == null) continue;

                    var ad = member.GetData;
                    if (ad == null) continue;

                    // The character's current area is compared with the dungeon's area. Members
                    // still standing there stay in the party.
                    if (!party.Data.AreaName.IsEqual(ad.NowArea))
                    {
                        Exit(ad.AnimalId);
                    }
                }
            }
        }
    }

    //-------------------------------------------------------------------------
    public PartyData Find(uint who)
    {
        // Returns the first non-finished party in which the id is an active member. Exited, dead
        // and finished members do not match, so a character who left one party can be found in a
        // later one.
        foreach (PartyData pd in listPartys)
        {
            if (pd.PartyResult != PartyData.Result.Finished && pd.TestMember(who)) return pd;
        }

        return null;
    }

    //-------------------------------------------------------------------------
    public List<PartyData> FindAll(uint who)
    {
        // Uses the same match as Find, but collects every such party instead of only the first.
        return listPartys.FindAll(p => p.TestMember(who) && p.PartyResult != PartyData.Result.Finished);
    }

    //-------------------------------------------------------------------------
    public List<PartyData> ScanFreeParty(AreaName area)
    {
        var freeParty = new List<PartyData>();
        var readyList = ReadyList(area);

        foreach (var r in readyList)
        {
            // MembersCount counts every entry, including members who already left, against
            // HumanMembersLimit (3). A Ready party with 2 entries is listed and one with 3 is not.
            if (r.MembersCount < PartyData.HumanMembersLimit)
            {
                freeParty.Add(r);
            }
        }

        return freeParty;
    }

	//-------------------------------------------------------------------------
	public PartyData CreateParty(AreaName area, HumanData leader)
	{
		// A null leader gives null. If the leader is already active in a non-finished party, that
		// party is returned unchanged rather than creating a second one.
		if (leader != null)
		{
			var pd = Find(leader.ManId);
			if (pd == null)
			{
				pd = new PartyData(area, leader);
				// The PartyData constructor leaves Data null when the area has no usable dungeon.
				// Such a party is discarded and never stored.
				if (pd.Data == null) return null;
				listPartys.Add(pd);
				changeFlag = true;
			}
			return pd;
		}
		return null;
	}

	//-------------------------------------------------------------------------
	public bool AddParty(HumanData leader, AnimalData add)
	{
		// Both arguments must be non-null; otherwise nothing changes and false is returned.
		if (leader != null && add != null)
		{
			var pd = (PartyData)null;

			// A human who is still active in another party is pulled out only when the leader is
			// the player or the human's IsRescue5556 is true. Otherwise pd stays set and the add
			// fails with false.
			if (add.IsHuman)
			{
				pd = Find(add.AnimalId);
				if (pd != null)
				{
					if (leader.IsPlayer || add.GetHuman.IsRescue5556())
					{
						// Exiting the old party settles the human's pending rewards, and may queue
						// them for return, before they join the leader's party.
						pd.Exit(add.AnimalId);
						pd = null;
					}
				}
			}

			// pd is null here either because the human was in no party or because they were just
			// removed. The leader must already be active in a party, for example one made by
			// CreateParty.
			if (pd == null)
			{
				pd = Find(leader.ManId);
				if (pd != null)
				{
					// AllMembersLimit is 4 and counts every entry, so a party holding the leader
					// and three others rejects a fifth. AddMember ignores an id already listed in
					// the party, yet true is still returned in that case.
					if (pd.MembersCount < PartyData.AllMembersLimit)
					{
						pd.AddMember(add);
						changeFlag = true;
						return true;
					}
				}
			}
		}

		return false;
    }

    //-------------------------------------------------------------------------
    public bool Departure(PartyData pd)
    {
        // A null party, which Find returns for an unknown id, gives false.
        if (pd != null)
        {
            changeFlag = true;
            // StartExplore moves the members into the dungeon area, refills their HP, changes
            // mutual impressions and enters the first stage.
            pd.StartExplore();
            return true;
        }

        return false;
    }

    //-------------------------------------------------------------------------
    public bool Departure(uint who)
    {
        // Looks up the caller's active party; a character in no party simply gets false.
        return Departure(Find(who));
    }

    //-------------------------------------------------------------------------
    public bool DeadEnd(uint who)
    {
        // The party-level DeadEnd marks the member dead, discards their pending rewards, and ends
        // the exploration if no one active is left.
        var pd = Find(who);
        if (pd != null)
        {
            changeFlag = true;
            return pd.DeadEnd(who);
        }

        return false;
    }

    //-------------------------------------------------------------------------
    public bool Exit(uint who)
    {
        // Goes through PartyData.Exit, which pays out the member's rewards before switching their
        // condition.
        var pd = Find(who);
        if (pd != null)
        {
            changeFlag = true;
            return pd.Exit(who);
        }

        return false;
    }

    //-------------------------------------------------------------------------
    public void ExitPlayer()
    {
        // The player's id is taken from the save data rather than from a parameter.
        uint playerId = WorldData.SaveData.PlayerId;
        var pd = Find(playerId);
        if (pd != null)
        {
            changeFlag = true;
            pd.Exit(playerId);

            // With the player gone, the remaining NPCs may retire, using the rates stored at their
            // last update without recalculating them.
            pd.ThinkNextStageForNPC(false);
            // If anyone is still exploring after those retirements, the party moves straight on to
            // its next stage.
            if (pd.PartyResult == PartyData.Result.Explore)
            {
                pd.ChangeNextStage();
            }
        }
    }

    //-------------------------------------------------------------------------
    public bool Finish(uint who)
    {
        var pd = Find(who);
        if (pd != null)
        {
            changeFlag = true;
            // Captured before the loop because once the player's own Finish takes them out of
            // Active, IsPlayersParty would report false for the members that follow.
            bool isPlayersParty = pd.IsPlayersParty;
            for (int c = 0; c < pd.Members.Count; ++c)
            {
                PartyData.PartyMember p = pd.Members[c];
                // Each active member finishes on their own: they receive rewards and exploration
                // points, and the party ends exploring when its last active member finishes.
                if (p != null && p.IsActive) pd.Finish(p.Who, isPlayersParty);
            }
            return true;
        }

        return false;
    }

    //-------------------------------------------------------------------------
    public void AddReward(uint who, ArticleType type, uint id, int count, RewardData.TreasureTypes treasureType)
    {
        // Rewards with id 0 or a count of zero or less are dropped before any lookup.
        if (id != 0 && count > 0)
        {
            var pd = Find(who);
            if (pd != null)
            {
                changeFlag = true;
                // The party splits gold, or hands one of any other article to each eligible
                // member; see PartyData.AddReward.
                pd.AddReward(type, id, count, treasureType);
            }
        }
    }

    //-------------------------------------------------------------------------
    public int RewardExplorePointTotal(uint who)
    {
        // Gives 0 when the character is in no active party.
        var pd = Find(who);
        if (pd != null) return pd.RewardExplorePointTotal(who);

        return 0;
    }

    //-------------------------------------------------------------------------
    public List<RewardData> Rewards(uint who)
    {
        // Gives null when the character is in no active party. Otherwise it returns the member's
        // own list, which is itself null if nothing has been gained yet.
        var pd = Find(who);
        if (pd != null) return pd.Rewards(who);

        return null;
    }

    //-------------------------------------------------------------------------
    public bool GoneDungeon(HumanData man)
    {
        // Searches every party, finished ones included, for an active member with this human's id.
        // Only the first match is marked dead and the search stops there.
        if (man != null && listPartys.Count > 0)
        {
            foreach (var pd in listPartys)
            {
                foreach (var pm in pd.Members)
                {
                    if (pm != null && pm.IsActive && pm.AnimalId == man.ManId)
                    {
                        pd.DeadEnd(pm);
                        return true;
                    }
                }
            }
        }

        return false;
    }

    //-------------------------------------------------------------------------
    public void SilentDungeon()
    {
        // Runs over all parties. It strips members who can no longer continue, advances NPC-only
        // parties, and removes parties with no one active. The player's party is only pruned here
        // and is never stepped.
        if (listPartys.Count > 0)
        {
            // Removals are gathered and applied after the loop, because removing from listPartys
            // inside the foreach would break the enumeration.
            List<PartyData> removeParties = null;

            foreach (var pd in listPartys)
            {
                if (pd.IsPlayersParty)
                {
                    foreach (var pm in pd.Members)
                    {
                        if (pm == null || !pm.IsActive) continue;

                        // A member of the player's party leaves as dead when their character can't
                        // be found, is restrained at home, or is no longer living.
                        if (pm.GetData == null || pm.IsHomeRestraint || !pm.GetData.IsLiving)
                        {
                            // NPC離脱
                            pd.DeadEnd(pm.Who);
                            continue;
                        }
                    }

                    // The continue below also skips the empty-party removal further down, so the
                    // player's party stays in the list after it finishes.
                    if (pd.IsEmpty) pd.EndExplore();
                    continue;
                }
                else
                {
                    foreach (var pm in pd.Members)
                    {
                        if (pm == null || !pm.IsActive) continue;

                        // NPC parties also drop any Imu member, which player parties keep.
                        if (pm.GetData == null || pm.IsHomeRestraint || !pm.GetData.IsLiving || pm.IsImu)
                        {
                            // NPC離脱
                            pd.DeadEnd(pm.Who);
                            continue;
                        }
                    }

                    if (pd.IsEmpty) pd.EndExplore();
                    // Ready parties wait here for departure; only exploring parties advance.
                    if (pd.PartyResult == PartyData.Result.Ready) continue;

                    if (pd.PartyResult == PartyData.Result.Explore)
                    {
                        // ダンジョンを進める
                        int count = WorldData.IsSkipping ? 3 : 1;
                        // While the world is skipping, up to three steps run per call instead of
                        // one. The loop stops early when SilentStep reports a stage change, or
                        // once the party is no longer exploring.
                        for (int i = 0; i < count; ++i)
                        {
                            // イベントが発生してパーティメンバーが離脱したら終了
                            if (pd.SilentStep()) break;

                            // 離脱したパーティメンバー以下の処理はしない
                            if (pd.PartyResult != PartyData.Result.Explore) break;
                        }
                    }
                }

                // NPC parties left empty are dropped too. By then their members' rewards have
                // already been paid out on exit or discarded on death.
                if (pd.IsEmpty)
                {
                    if (removeParties == null)
                    {
                        removeParties = new List<PartyData>();
                    }
                    removeParties.Add(pd);
                }
            }

            if (removeParties != null)
            {
                foreach (var rp in removeParties)
                {
                    listPartys.Remove(rp);
                }
                removeParties.Clear();
                removeParties = null;
            }

            // Marks as changed the manager reached through WorldData.DungeonPartys, not this
            // instance's own flag.
            WorldData.DungeonPartys.IsChanged = true;
        }
    }

    //-------------------------------------------------------------------------
    public void RecoverArea()
    {
        // Drains the wait list. Characters who can be placed in a usable exit area are moved
        // there, cleared of their dungeon flag and removed from the list; the others stay for a
        // later call.
        if (waitReturns != null)
        {
            var returns = new List<AnimalData>();

            AnimalData dead = null;

            // 出来事等、ダンジョンと無関係な所にいる者たちは
            // 出れるエリアにして返す
            foreach (var ad in waitReturns)
            {
                // Ids whose character no longer exists are skipped and stay in the list.
                var who = WorldData.FindAnimal(ad);
                if (who == null) continue;

                AreaName area;
                // A living player who is still inside a dungeon is left waiting. Any other player
                // case is put aside and handled after the loop.
                if (who.IsPlayer && !who.GetHuman.IsDeadViewPC)
                {
                    if (who.GetHuman.IsDungeon) continue;

                    // プレイヤーの蘇生は後回し
                    dead = who;
                    continue;
                }

                // Characters in YomiArea stay there; everyone else is sent to the exit area linked
                // to their current area.
                if (who.NowArea.IsEqual(AreaData.YomiArea))
                {
                    area = AreaData.YomiArea;
                }
                else
                {
                    area = LinkAreaData.GetExitArea(who.NowArea);
                }

                // An unusable exit area leaves the character in the list for a later call. Event
                // characters outside a dungeon keep their current area but are still released.
                if (area.IsEnable())
                {
                    if (!(who.IsEvent && !AreaData.IsDungeon(who.NowArea))) who.NowArea = area;
                }
                else
                {
                    continue;
                }

                returns.Add(who);
            }

            // プレイヤーの蘇生処理
            if (dead != null)
            {
                // The player is marked dead in their party through WorldData.DungeonPartys and
                // then released like the others.
                WorldData.DungeonPartys.DeadEnd(dead.AnimalId);
                returns.Add(dead);
            }

            // DelWaitReturns runs only after the foreach over waitReturns has finished, since
            // changing that list during the enumeration would throw.
            foreach (var r in returns)
            {
                DelWaitReturns(r.AnimalId);
                r.SetDungeonFlag(false);
            }

            // 後始末
            returns.Clear();
            returns = null;

            // Parties that reached Finished are removed once their members are out.
            CleanPartys();
        }
    }

    //-------------------------------------------------------------------------
    public void CleanPartys()
    {
        if (listPartys != null)
        {
            // Only Finished parties are dropped; Ready and Explore parties stay even when empty.
            listPartys.RemoveAll(r => r.PartyResult == PartyData.Result.Finished);
        }
    }

    //-------------------------------------------------------------------------
    public void Save5792()
    {
        // 待機リストのセーブ
        SaveManager.Write(waitReturns);

        // パーティデータのセーブ
        if (listPartys != null && listPartys.Count > 0)
        {
            // Written after the wait list. The count is stored as a ushort, so it has to stay
            // within 0 to 65535 for the loader to read every party back.
            SaveManager.Write((ushort)listPartys.Count);

            for (int i = 0; i < listPartys.Count; ++i)
            {
                listPartys[i].Save5792();
            }
        }
        else
        {
            // A null or empty list writes a zero count, so the loader reads no parties.
            SaveManager.Write((ushort)0);
        }
    }

    //-------------------------------------------------------------------------
    public static PartyManager Load5792()
    {
        // The bool only selects the loading constructor; its value is not used.
        return new PartyManager(true);
    }

    //-------------------------------------------------------------------------
    [System.Serializable]
    public class PartyData
    {
        //---------------------------------------------------------------------
        public enum Result
        {
            /// <summary>
            /// Saved as a single byte, so these numeric values must stay as they are for existing
            /// saves to load correctly.
            /// </summary>
            Ready       = 0,
            Explore     = 1,
            Finished    = 2,
        }

        //---------------------------------------------------------------------
		DungeonData dungeonData;

        /// <summary>
        /// HumanMembersLimit sets which Ready parties ScanFreeParty offers as free, and
        /// AllMembersLimit caps AddParty.
        /// </summary>
        public const int HumanMembersLimit = 3;
        public const int AllMembersLimit = 4;

		/// <summary>
		/// List order matters: index 0 acts as the leader, and single-target traps hit only that
		/// member.
		/// </summary>
		List<PartyMember> listMembers;
		Result partyResult;

        //---------------------------------------------------------------------
        public PartyData(AreaName area, HumanData leader)
        {
            var tempData = new DungeonData(area);
            // If the area has no usable dungeon, the fields stay null and this party cannot be
            // used; CreateParty does not store it.
            if (tempData != null && tempData.IsEnableDungeon)
            {
                // Only a usable dungeon gets a member list and a leader, and the leader is flagged
                // as being in a dungeon right away.
                dungeonData = tempData;
                partyResult = Result.Ready;

                listMembers = new List<PartyMember>();

                var pm = new PartyMember(leader);
                listMembers.Add(pm);
                pm.SetDungeonFlag(true);
            }
        }

        //---------------------------------------------------------------------
        protected PartyData(bool load)
        {
            // DungeonDataのロード
            if (SaveManager.ReadBool())
            {
                // The bool read first says whether dungeon data was saved; if it is false,
                // dungeonData stays null.
                dungeonData = DungeonData.Load5792();
            }

            // PartyMemberのロード
            int num = SaveManager.ReadUShort();
            if (num > 0)
            {
                listMembers = new List<PartyMember>();
                for (int i = 0; i < num; ++i)
                {
                    listMembers.Add(PartyMember.Load5792());
                }
            }

            // The result byte is read last, matching the order in Save5792.
            partyResult = (Result)SaveManager.ReadByte();
        }

        //---------------------------------------------------------------------
        uint dustItemId { get { return dungeonData.DustItemId; } }
		public DungeonData Data { get { return dungeonData; } }

		//-------------------------------------------------------------------------
		public List<PartyMember> Members { get { return listMembers; } }

		//-------------------------------------------------------------------------
		public PartyMember GetMember(int ofs)
		{
			// An offset out of range gives null instead of throwing.
			if (ofs >= 0 && ofs < listMembers.Count)
			{
				return listMembers[ofs];
			}

			return null;
		}

		//-------------------------------------------------------------------------
		public Result PartyResult { get { return partyResult; } }

		//-------------------------------------------------------------------------
		public int MembersCount { get { return listMembers.Count; } }

		//-------------------------------------------------------------------------
		public void StartExplore()
		{
			partyResult = Result.Explore;
			for (int i = 0; i < listMembers.Count; ++i)
			{
				var pm = listMembers[i];
				// Every member with a character is moved into the dungeon area, flagged as being
				// in a dungeon, and healed to MaxHP.
				if (pm != null && pm.GetData != null)
				{
					if (pm.GetData.NowArea != dungeonData.AreaName)
					{
						pm.GetData.NowArea = dungeonData.AreaName;
					}

					if (!pm.IsDungeon) pm.SetDungeonFlag(true);

					// The NowHP setter clamps the value to MaxHP and records the previous value.
					pm.NowHP = pm.MaxHP;
					var hd1 = pm.GetHuman;
					if (hd1 != null)
					{
						// お互いに好感度アップ
						var hd2 = (HumanData)null;
						// Each pair of distinct humans is visited twice, once as A with B and once
						// as B with A, and each visit raises both directions by 25. With two
						// humans, each one's impression of the other therefore rises by 50 in
						// total.
						for (int j = 0; j < listMembers.Count; ++j)
						{
							var pm2 = listMembers[j];
							hd2 = pm2.GetHuman;
							if (hd1 != null && hd2 != null && hd1.AnimalId != hd2.AnimalId)
							{
                                hd1.CancelTogetherDungeon(hd2, false);
                                hd1.AddImpression(hd2, 25);
                                hd2.AddImpression(hd1, 25);
							}
						}
					}
				}
			}

			// The first stage is entered only after every member is in place.
			ChangeStage(dungeonData.FirstStageId);
		}

		//-------------------------------------------------------------------------
		public void EndExplore()
		{
			// Called once the last active member has left. From then on, Find no longer returns
			// this party.
			partyResult = Result.Finished;
		}

		//-------------------------------------------------------------------------
		public HumanData Leader
		{
			get
			{
				// The leader is the entry at index 0, and only while it is still active. Once it
				// leaves, Leader is null even if other members remain.
				var pm = GetMember(0);
				if (pm != null && pm.IsActive) return pm.GetHuman;
				return null;
			}
		}

		//-------------------------------------------------------------------------
		public List<PartyMember> ActiveMember
		{
			get
			{
				// A new list is built on each call, so callers may change it without affecting the
				// party.
				var listActive = new List<PartyMember>();
				for (int i = 0; i < listMembers.Count; ++i)
				{
					var pm = listMembers[i];
					if (pm != null && pm.IsActive) listActive.Add(pm);
				}

				return listActive;
			}
		}

		//-------------------------------------------------------------------------
		public int ActiveMemberCount
		{
			get
			{
				int cnt = 0;
				for (int i = 0; i < listMembers.Count; ++i)
				{
					var pm = listMembers[i];
					if (pm != null && pm.IsActive) ++cnt;
				}

				return cnt;
			}
		}

		//-------------------------------------------------------------------------
		public bool IsEmpty
		{
			get
			{
				// True when no member is active, and also when the list is empty.
				for (int i = 0; i < listMembers.Count; ++i)
				{
					var pm = listMembers[i];
					if (pm != null && pm.IsActive) return false;
				}

				return true;
			}
		}

		//-------------------------------------------------------------------------
		public PartyMember GetPlayer
		{
			get
			{
				for (int i = 0; i < listMembers.Count; ++i)
				{
					var pm = listMembers[i];
					// Only an active player counts, so IsPlayersParty turns false once the player
					// has left.
					if (pm != null && pm.IsActive && pm.IsPlayer) return pm;
				}

				return null;
			}
		}

		//-------------------------------------------------------------------------
		public PartyMember GetImu
		{
			get
			{
				for (int i = 0; i < listMembers.Count; ++i)
				{
					var pm = listMembers[i];
					if (pm != null && pm.IsActive && pm.IsImu) return pm;
				}

				return null;
			}
		}

		//-------------------------------------------------------------------------
		public bool IsImu { get { return (GetImu != null); } }

		//-------------------------------------------------------------------------
		public bool IsPlayersParty { get { return (GetPlayer != null); } }

        //-------------------------------------------------------------------------
        public void AddMember(AnimalData add)
		{
			if (add != null)
			{
				// FindMember matches members in any condition, so an id that once left this party
				// is not added again.
				var member = FindMember(add.AnimalId);
				if (member == null)
				{
					var pm = new PartyMember(add);
					listMembers.Add(pm);
                    // A new member is flagged as being in a dungeon as soon as they join.
                    pm.SetDungeonFlag(true);
                }
			}
		}

		//-------------------------------------------------------------------------
		public bool TestMember(uint who)
		{
			foreach (var pm in listMembers)
			{
				// Matches only active members, unlike FindMember.
				if (pm.IsActive && pm.Who == who) return true;
			}

			return false;
		}

		//-------------------------------------------------------------------------
		public PartyMember FindMember(uint who)
		{
			foreach (var pm in listMembers)
			{
				// Matches regardless of condition, so exited and dead members are found too.
				if (pm.Who == who) return pm;
			}

			return null;
		}

		//-------------------------------------------------------------------------
		public PartyMember FindImu()
		{
			foreach (var pm in listMembers)
			{
				if (pm.IsActive && pm.IsImu) return pm;
			}

			return null;
		}

		//-------------------------------------------------------------------------
		public MasterDungeonLottery NextStageLotteryResult
		{
			// Gives null when there is no dungeon data.
			get { return dungeonData != null ? dungeonData.GetNextStageLotteryResult(this) : null; }
		}

		//-------------------------------------------------------------------------
		public void ChangeStage(uint stageId)
		{
			// Does nothing when there is no dungeon data; otherwise the dungeon changes its own
			// stage, with this party passed along.
			if(dungeonData != null) dungeonData.ChangeStage(stageId, this);
		}

		//-------------------------------------------------------------------------
		public bool ChangeNextStage()
		{
			// The stage lottery wins when it yields a non-zero stage; otherwise the dungeon's
			// fixed next stage is used. If both give 0 there is no further stage, and false is
			// returned.
			uint next = 0;
			var mdl = NextStageLotteryResult;
			if (mdl != null) next = mdl.StageId;
			if (next == 0) next = dungeonData.NextStageId;

			if (next != 0)
			{
				ChangeStage(next);
				return true;
			}

			return false;
		}

		//-------------------------------------------------------------------------
		public bool StageClear(uint who)
		{
			var pm = FindMember(who);
			if (pm != null)
			{
				// The Active condition keeps the member in the party and only grants the
				// stage-clear happiness.
				pm.FinishStage(Condition.Active, IsPlayersParty);

				return true;
			}

			return false;
		}

		//-------------------------------------------------------------------------
		public bool Exit(uint who)
		{
			var pm = FindMember(who);
			if (pm != null)
			{
				// IsPlayersParty is evaluated before FinishStage changes the member's condition,
				// so a leaving player still counts as in the party for reward handling.
				pm.FinishStage(Condition.Exit, IsPlayersParty);
				// Only members still standing in the dungeon's area are queued for return through
				// WorldData.DungeonPartys; members already elsewhere are not queued.
				if (pm.GetData.NowArea == Data.AreaName)
				{
					WorldData.DungeonPartys.AddWaitReturns(who);
				}

				// When the last active member leaves, the exploration ends.
				if(IsEmpty) EndExplore();

				return true;
			}

			return false;
		}

		//-------------------------------------------------------------------------
        public bool DeadEnd(uint who)
        {
            return DeadEnd(FindMember(who));
        }

		//-------------------------------------------------------------------------
		public bool DeadEnd(PartyMember pm)
		{
			if (pm != null)
			{
				// A dead member's pending rewards are discarded, so the party flag argument is
				// left at its default.
				pm.FinishStage(Condition.Dead);
				if (pm.GetData.NowArea == Data.AreaName)
				{
					WorldData.DungeonPartys.AddWaitReturns(pm.Who);
				}

				if (IsEmpty) EndExplore();

				return true;
			}

			return false;
		}

		//-------------------------------------------------------------------------
		public bool Finish(uint who, bool isPlayersParty)
		{            
            var pm = FindMember(who);
			if (pm != null)
			{
				pm.FinishStage(Condition.Finish, isPlayersParty);
				// The member is queued for return under the same area rule as Exit.
				if (pm.GetData.NowArea == Data.AreaName)
				{
					WorldData.DungeonPartys.AddWaitReturns(who);
				}

                // ダンジョン初クリアの実績
                if(pm.IsPlayer) pm.GetHuman.CompleteAchievement(AchievementData.Kind.FirstDungeon);

				// As with Exit, the last active member finishing ends the exploration.
				if (IsEmpty) EndExplore();

				return true;
			}

			return false;
		}

		//-------------------------------------------------------------------------
		public bool CancelEnd(AnimalData ad)
		{
			// Only a character flagged as being in a dungeon is considered. A member of this party
			// is marked dead and queued; for a non-member only the dungeon flag is cleared.
			if (ad != null && ad.IsDungeon)
			{
				uint who = ad.AnimalId;
				var pm = FindMember(who);
				if (pm != null)
				{
					pm.FinishStage(Condition.Dead);
					if (pm.GetData.NowArea == Data.AreaName)
					{
						WorldData.DungeonPartys.AddWaitReturns(who);
					}

					return true;
				}

				ad.SetDungeonFlag(false);
			}

			// Humans who are not members of this party are then sent home; members returned above
			// and are not.
			if (ad.IsHuman)
			{
				ad.GetHuman.GoHome();
			}

			return false;
		}

		//-------------------------------------------------------------------------
		public void AddReward(ArticleType type, uint id, int count, RewardData.TreasureTypes treasureType)
		{
			if (id != 0 && count > 0)
			{
				var listActive = new List<PartyMember>();
				var dicList = new Dictionary<uint, List<RewardData>>();

				for (int i = 0; i < listMembers.Count; ++i)
				{
					var pm = listMembers[i];
					// Eligible members are active humans who are either the player or not
					// IsWrapSlotPC. Each gets an empty reward list keyed by id.
					if (pm != null && pm.IsActive && pm.IsHuman)
					{
						if (pm.IsPlayer || !pm.IsWrapSlotPC)
						{
							listActive.Add(pm);
							dicList.Add(pm.AnimalId, new List<RewardData>());
						}
					}
				}

				if (listActive.Count > 0)
				{
					// Gold is split evenly among eligible members, and the remainder is handed out
					// one at a time below; any other article gives each eligible member one. For
					// example, 10 gold among 3 members gives part 3 and a remainder of 1, so one
					// random member ends with 4 and the others with 3.
					int part = type == ArticleType.Gold ? count / listActive.Count : 1;
					if (part != 0)
					{
						for (int i = 0; i < listActive.Count; ++i)
						{
							var pm = listActive[i];
							if (pm != null)
							{
								var rd = (RewardData)null;
								// A member who already owns the weapon or skill gets a single item
								// instead of a duplicate. That item is the dungeon's swap item if
								// it has one, otherwise a random power-up item of matching rarity,
								// otherwise the dust item.
								if ((type == ArticleType.Weapon && pm.IsHaveWeapon(id)) ||
									(type == ArticleType.Skill && pm.IsHaveSkill(id)))
								{
									var itemId = dungeonData.SwapItemId;
									if (itemId == 0)
									{
										// ランダムに取得

										int rarity = 0;
										if (type == ArticleType.Weapon)
										{
											var weaponData = Master.GetWeaponRecord(id);
											if (weaponData != null)
											{
												rarity = weaponData.Rarity;
											}
										}
										else if (type == ArticleType.Skill)
										{
											var skillData = Master.GetSkillRecord(id);
											if (skillData != null)
											{
												// レア度は１スター始まりのため、１足す
												rarity = skillData.Rarity + 1;
											}
										}

										if(rarity != 0)
										{
											// Candidates are non-charge power-up items of exactly
											// that rarity; if none exist, the dust item is used
											// instead.
											var itemList = Master.Item.FindAll(itm => itm.Type == ItemType.Powerup &&
																					  itm.IsCharges == false &&
																					  itm.Rarity == rarity);
											if (itemList != null && itemList.Count > 0)
											{
												itemId = itemList[UnityUtility.RangeRandom(0, itemList.Count)].Id;
											}
										}

										if(itemId == 0 && dustItemId > 0)
										{
											itemId = dustItemId;
										}
									}

									// If no substitute could be found, the member gets nothing for
									// this article.
									if (itemId > 0)
									{
										rd = new RewardData(ArticleType.Item, itemId, 1, treasureType);
									}
								}
								else
								{
									rd = new RewardData(type, id, part, treasureType);
								}

								if (rd != null)
								{
									dicList[pm.AnimalId].Add(rd);
								}
							}
						}
					}

					// When there is less gold than members, part is 0 and the first pass gave
					// nothing. For example, 2 gold among 3 members: after shuffling, the first two
					// get 1 gold each, and the third gets one dust item if the dungeon has one.
					int mod = type == ArticleType.Gold ? count % listActive.Count : 0;
					if (mod != 0)
					{
						// The comparer returns a random -1, 0 or 1, so the order, and with it who
						// receives the extra coins, is shuffled.
						listActive.Sort((x, y) => UnityUtility.RangeRandom(-1, 2));
						for (int i = 0; i < listActive.Count; ++i)
						{
							var pm = listActive[i];
							if (pm != null)
							{
								if (mod > 0)
								{
									// An existing reward with the same id is incremented instead
									// of adding a second entry.
									var rd = dicList[pm.AnimalId].Find(f => f.Id == id);
									if (rd != null)
									{
										++rd.Num;
									}
									else
									{
										rd = new RewardData(type, id, 1, treasureType);
										dicList[pm.AnimalId].Add(rd);
									}
									--mod;
								}
								else if (part == 0 && dustItemId > 0)
								{
									var rd = dicList[pm.AnimalId].Find(f => f.Id == id);
									if (rd != null)
									{
										++rd.Num;
									}
									else
									{
										rd = new RewardData(ArticleType.Item, dustItemId, 1, treasureType);
										dicList[pm.AnimalId].Add(rd);
									}
								}
							}
						}
					}

					// Rewards go only into each member's pending list; they reach the character
					// when the member exits or finishes.
					foreach (var pm in listActive)
					{
						var list = dicList[pm.AnimalId];
						if (list != null)
						{
							foreach (var l in list)
							{
								pm.AddReward(l);
							}
						}
					}
				}
			}
		}
		
		//-------------------------------------------------------------------------
		public int RewardExplorePointTotal(uint who)
		{
            var member = FindMember(who);
            if (member != null)
            {
                return member.RewardExplorePointTotal;
            }

			return 0;
		}

		//-------------------------------------------------------------------------
		public int GetRewardExp(uint who, AnimalData.ParamCode code)
		{
            var member = FindMember(who);
            if (member != null)
            {
                // The member's pending exp for this parameter is passed through the character's
                // weapon-based conversion before being returned.
                return member.GetParamExpFromWeapon(code, member.GetRewardExp(code));
            }

			return 0;
		}

		//-------------------------------------------------------------------------
		public void AddRewardExp(uint who, AnimalData.ParamCode code, int value)
		{
            var member = FindMember(who);
            // Only the members who would receive rewards in AddReward gain pending exp here.
            if (member.IsActive && member.IsHuman)
            {
                if (member.IsPlayer || !member.IsWrapSlotPC)
				{
					member.AddRewardExp(code, value);
				}
            }
		}

		//-------------------------------------------------------------------------
		public List<RewardData> Rewards(uint who)
		{
            var member = FindMember(who);
            if (member != null)
            {
                return member.Rewards;
            }

			return null;
		}

		//-------------------------------------------------------------------------
        public List<PartyMember> ThinkNextStageForNPC(bool isUpdateRate)
        {
            // Returns null rather than an empty list when nobody retired.
            List<PartyMember> retireMembers = null;

            for (int i = 0; i < listMembers.Count; ++i)
            {
                var pm = listMembers[i];
                if (pm != null && pm.IsActive)
                {
                    // With isUpdateRate false, the rates stored at the last update are used. Those
                    // rates are not serialized, so after loading they are 0 until the next update.
                    if (isUpdateRate) pm.UpdateRetireRate();
                    int rate = pm.RetireRate;
                    // Each active member rolls against their rate; a rate of 0 never triggers. A
                    // retiring member exits normally and keeps their rewards.
                    if (UnityUtility.RangeRandom(0, 100) < rate)
                    {
                        Exit(pm.AnimalId);
                        if (retireMembers == null) retireMembers = new List<PartyMember>();
                        retireMembers.Add(pm);
                    }
                }
            }

			return retireMembers;
        }

        //-------------------------------------------------------------------------
        public bool SilentStep()
        {
			// Jumps to the dungeon's next event step. A result of 0 or less becomes step 1, unless
			// it equals StepMax.
			int nextStep = dungeonData.NextEventStep;
            if (nextStep <= 0 && nextStep != dungeonData.StepMax) nextStep = 1;
            dungeonData.SetStep(nextStep);

            //----------------------------------

            for (int i = 0; i < listMembers.Count; ++i)
            {
                var pm = listMembers[i];
                if (pm != null && pm.IsActive)
                {
                    // Each active member may use at most one boost item per step.
                    thinkUseBoostItem(pm);      // 補正アイテムの使用
                }
            }

            //----------------------------------

            // NPCが離脱したら、ここでループを抜ける
            // そうでなければ、現在のストーリーにそってイベントを進める

            if (dungeonData.IsStepMax)
            {
                // At the last step, a boss group, if one is set, must be beaten before the stage
                // counts as cleared. Without a boss, the stage clears directly.
                var bossId = dungeonData.BossGroupId;
                if (bossId > 0)
                {
                    for (int i = 0; i < listMembers.Count; ++i)
                    {
                        var pm = listMembers[i];
                        if (pm != null && pm.IsActive)
                        {
                            thinkUseAmulet(pm); // ボス戦前にお守りを持つかを考える
                        }
                    }

                    if (battle(bossId))
                    {
                        // Returning true here makes SilentDungeon stop stepping this party for the
                        // current call.
                        if (silentStageClear()) return true;
                    }
                }
                else
                {
                    if(silentStageClear()) return true;
                }
			}
            else if (dungeonData.IsArrivalEventStep)
            {
                // The pending event resolves only on an event step, and the dungeon then draws its
                // next event.
                switch(dungeonData.NextEvent)
                {
				case DungeonData.Event.Enemy:
					silentEnemyEvent();
					break;
				case DungeonData.Event.Reward:
					silentRewardEvent();
					break;
				case DungeonData.Event.Trap:
					silentTrapEvent();
					break;
				}

				// すべてのイベント抽選を行う
				dungeonData.LotteryNextEvent();
			}

			return false;
        }

		//-------------------------------------------------------------------------
		bool silentStageClear()
		{
			// Clear points are added first; NPC retire rates are then recalculated and rolled.
			dungeonData.AddClearPoint(dungeonData.ClearPoint);

			// NPCを離脱させる
			ThinkNextStageForNPC(true);

			// プレイヤーが離脱してなければ先に進める
			if (partyResult == Result.Explore)
			{
				// If a next stage exists, members still active get the stage-clear happiness. If
				// none is left, everyone remaining exits with their rewards, which ends the
				// exploration.
				if (ChangeNextStage())
				{
					for (int i = 0; i < listMembers.Count; ++i)
					{
						var pm = listMembers[i];
						if (pm != null && pm.IsActive)
						{
							StageClear(pm.Who);
						}
					}
					return true;
				}
				else
				{
					for (int i = 0; i < listMembers.Count; ++i)
					{
						var pm = listMembers[i];
						if (pm != null && pm.IsActive)
						{
							Exit(pm.Who);
						}
					}
				}
			}
			return false;
		}

		//-------------------------------------------------------------------------
		void silentEnemyEvent()
		{
			// モンスター回避
            if (dungeonData.IsEnemyAvoid)
            {
                // 戦闘効果アイテムの有効回数を減らす
                dungeonData.ExpendBoostItem(ItemType.EnemyAvoid, 1);
            }
            // モンスターと交戦
            else
            {
                // The enemy lottery is drawn using the current leader, which is null if the first
                // member has left.
                var mel = dungeonData.GetEnemyLotteryResult(Leader);
                if (mel != null)
                {
                    var egid = mel.EnemyGroupId;
                    // The battle result is not used here; members at 0 HP are already removed
                    // inside battle.
                    if (egid > 0) battle(egid);
                }
            }

		}

		//-------------------------------------------------------------------------
		void silentRewardEvent()
		{
			var mrl = dungeonData.GetRewardLotteryResult(Leader);
			if(mrl != null)
			{
				// Treasure from a reward event is shared out through AddReward, like battle loot.
				AddReward(mrl.ArticleType, mrl.ArticleId, mrl.Num, RewardData.TreasureTypes.Normal);
			}
		}

		//-------------------------------------------------------------------------
		void silentTrapEvent()
		{
			// トラップ回避
            if (dungeonData.IsTrapAvoid)
            {
                // トラップ回避アイテムの有効回数を減らす
                dungeonData.ExpendBoostItem(ItemType.TrapAvoid, 1);
			}
            // トラップ発動
            else
            {
                var ttl = dungeonData.TrapLotteryResult;
                if (ttl != null)
                {
                    uint tid = ttl.TrapId;
                    var tr = Master.GetTrapRecord(tid);
                    if (tr != null)
                    {
                        // Party-wide traps hit every active member, while PC-range traps hit only
                        // the member at index 0, if still active. Anyone brought down to 0 HP is
                        // marked dead.
                        if (tr.Range == TrapRange.Party)
                        {
                            for (int i = 0; i < listMembers.Count; ++i)
                            {
                                var pm = listMembers[i];
                                if (pm != null && pm.IsActive)
                                {
                                    pm.Trap(tr);
                                    if (pm.IsEmptyHP)
                                    {
                                        DeadEnd(pm.Who);
                                    }
                                }
                            }
                        }
                        else if (tr.Range == TrapRange.PC)
                        {
                            var pc = GetMember(0);
                            if (pc != null && pc.IsActive)
                            {
                                pc.Trap(tr);
                                if (pc.IsEmptyHP)
                                {
                                    DeadEnd(pc.Who);
                                }
                            }
                        }
                    }
                }
            }

		}

		//-------------------------------------------------------------------------
		public bool SilentBattle(uint enemyGroupId)
		{
			var mEnemyGroup = Master.GetEnemyGroupRecord(enemyGroupId);
			if (mEnemyGroup == null)
			{
				return false;
			}
			return SilentBattle(mEnemyGroup);
		}

		//-------------------------------------------------------------------------
		public bool SilentBattle(MasterEnemyGroup masterEnemyGroup)
		{
			// anti is how far a member's stat average falls below the exit rate, deepened by a
			// tenth of that rate; a member at or above the rate takes only the random part. For
			// example, exit rate 100, average 80 and 3 active members give anti = -20 - 10 = -30,
			// and with a roll of -15 the damage is ceil(-45 / 3) = -15 HP.
			int exitRate = dungeonData.ExitRate;
			int alive = 0;
			int memberCount = ActiveMemberCount;
			for (int i = 0; i < listMembers.Count; ++i)
			{
				var pm = listMembers[i];
				if (pm != null && pm.IsActive)
				{
					int ave = pm.GetAverageValue3S(false);
					int anti = ave - exitRate;

					if (anti < 0)
					{
						if (exitRate > 0) anti -= exitRate / 10;
					}
					else
					{
						anti = 0;
					}

					// Adds a random extra damage of 0 to 30 for each member, shared out by the
					// member count.
					int avertjob = UnityUtility.RangeRandom(0, 31) * -1;
					int dmg = Mathf.CeilToInt((float)(anti + avertjob) / (float)memberCount);

					pm.AddHP(dmg);
					// The battle counts as won if at least one member still has HP.
					if (!pm.IsEmptyHP) ++alive;

					// 戦闘中、お守りが使用される場合
					pm.RemoveAmulet();
				}
			}

			if (alive > 0)
			{
				// 戦闘報酬
				var rewardId = masterEnemyGroup.RewardLotteryId;
				// Loot from the enemy group is drawn only on a win and shared out through
				// AddReward.
				if (rewardId != 0)
				{
					var mrl = Master.GetRewardLotteryResult(rewardId, Leader, false);
					if (mrl != null)
					{
						AddReward(mrl.ArticleType, mrl.ArticleId, mrl.Num, RewardData.TreasureTypes.Monster);
					}
				}
				for (int i = 0; i < listMembers.Count; ++i)
				{
					var pm = listMembers[i];
					if (pm != null && pm.IsActive && !pm.IsEmptyHP)
					{
						foreach (var paramCode in AnimalData.ParamCodes)
						{
							// The group's exp is converted per parameter through the weapon and
							// then raised by 20%. For example, a converted 50 becomes 60.
							int value = pm.GetParamExpFromWeapon(paramCode, (int)masterEnemyGroup.Exp);
							if (value > 0)
							{
								// +20%
								value *= 120;
								value /= 100;

								// 増加値を保持
								pm.AddRewardExp(paramCode, value);
							}
						}

						var skills = pm.Skills;
						if (skills != null)
						{
							var attr = pm.WeaponAttribute;
							for (int j = 0; j < skills.Length; ++j)
							{
								// スキルがあるのか？
								if (skills[j].IsExist)
								{
									// アクティブスキルなのか？
									if (skills[j].IsActiveSkill(attr))
									{
										// Each existing active skill gains 0 to 5 pending skill
										// exp; a roll of 0 is skipped.
										int value = UnityUtility.RangeRandom(0, 6);
										if (value > 0)
										{
											pm.AddRewardSkillExp(skills[j].Slot, value);
										}
									}
								}
							}
						}
					}
				}

				return true;
			}

			return false;
		}

		//-------------------------------------------------------------------------
		bool battle(uint enemyGroupId)
		{
			// An unknown enemy group counts as a loss, and nobody takes damage.
			var mEnemyGroup = Master.GetEnemyGroupRecord(enemyGroupId);
			if(mEnemyGroup == null)
			{
				return false;
			}
            
			// Members at 0 HP are marked dead only after the whole battle is resolved.
			bool is_wins = SilentBattle(mEnemyGroup);

            // HPが尽きたメンバーは離脱
            for (int i = 0; i < listMembers.Count; ++i)
            {
                var pm = listMembers[i];
                if (pm != null && pm.IsActive && pm.IsEmptyHP)
                {
                    DeadEnd(pm.Who);
                }
            }

            return is_wins;
		}

		//-------------------------------------------------------------------------
		// 補正アイテムの使用
		bool thinkUseBoostItem(PartyMember pm)
		{
			// Only humans use items. Types are tried in the order of silentUseBoostItemTypes, and
			// the first item actually used ends the check with true.
			var hd = pm != null ? pm.GetHuman : null;
			if (hd != null)
			{
				int exitRate = dungeonData.ExitRate;
				int ave = pm.GetAverageValue3S(false);
				int nowPer = pm.NowHPPersent;
				foreach (var itemType in silentUseBoostItemTypes)
				{
					var item = ItemData.None;
					switch (itemType)
					{
					case ItemType.Trap:
						// && binds tighter than ||, so this reads: a boss is present and HP is
						// below 75%, or HP is below 50% in any case. The first id range is tried
						// only when at least two members are active.
						if (dungeonData.IsExistBoss && nowPer < 75 ||
							nowPer < 50)
						{
							// ボスがいる場合はHP75％未満、それ以外はHP50％未満の時に使用
							if (ActiveMemberCount >= 2) item = pm.FindBagItem(3820u, 3822u);
							if (!item.IsExist) item = pm.FindBagItem(3800u, 3803u);
						}

						// Falls back to another id range when nothing was found, a boss exists,
						// the stat margin is within 5, and SP is under half.
						if (!item.IsExist && dungeonData.IsExistBoss &&
							exitRate >= ave - 5 && 
							pm.NowSPPersent < 50)
						{
							// SP回復: MAXSPの５０％以下の時に使用
							item = pm.FindBagItem(3970u, 3972u);
						}

						break;
					case ItemType.EnemyAvoid:
						// 敵避け: 基礎力が所定の層の基礎力よりも低い、且つHPの50％以下の時に使用
						if (nowPer < 50 && exitRate >= ave)
						{
							item = pm.FindBagItem(itemType);
						}
						break;
					case ItemType.TrapAvoid:
						// トラップ回避: パラメータが敵よりも低い状態で、4層目以降の時に使用
						if (exitRate >= ave - 5 && dungeonData.TrapLimit >= 4)
						{
							item = pm.FindBagItem(itemType);
						}
						break;
					case ItemType.StatusBoost:
						// ステータスブースト: パラメータが敵よりも低い状態の時に使用
						if (exitRate >= ave - 5)
						{
							item = pm.FindBagItem(itemType);
						}
						break;
					case ItemType.ExpBoost:
						// 経験値ブースト: パラメータが敵よりも低い状態の時に使用
						if (exitRate >= ave - 10)
						{
							item = pm.FindBagItem(itemType);
						}
						break;
					}

					if (item.IsExist)
					{
						// Dungeon boost items are handed to the dungeon. If it refuses one, the
						// next type is tried.
						if (item.IsDungeonBoost)
						{
							if (dungeonData.UseBoostItem(hd, item.Id))
							{
								// １ターンで一つだけ使用する
								return true;
							}
						}
						else if (itemType == ItemType.Trap)
						{
							// Other Trap-type items apply the trap record named by their effect
							// value, to the whole party or to the user alone, and one is then
							// removed from the bag.
							var trap = Master.GetTrapRecord((uint)item.EffectValue);
							if (trap != null)
							{
								if (trap.Range == TrapRange.Party)
								{
									for (int i = 0; i < listMembers.Count; ++i)
									{
										var member = listMembers[i];
										if (member != null && member.IsActive)
										{
											member.Trap(trap);
										}
									}
								}
								else if (trap.Range == TrapRange.PC)
								{
									pm.Trap(trap);
								}
							}

							pm.AddItem(item.Id, -1);
							return true;
						}
					}
				}
			}

			return false;
		}

		//-------------------------------------------------------------------------
		// ボス戦前のお守り使用
		bool thinkUseAmulet(PartyMember pm)
		{
			var hd = pm != null ? pm.GetHuman : null;
			if (hd != null)
			{
				int exitRate = dungeonData.ExitRate;
				int ave = pm.GetAverageValue3S(false);

				var use = ItemData.None;
				// An amulet is taken only when none is already held and the member's stat average
				// is at or below the exit rate.
				if (!pm.IsUseAmulet && exitRate >= ave)
				{
					// 使用する
					use = pm.FindBagItem(ItemType.Amulet);
				}

				if (use.IsExist)
				{
					// お守りは１ダンジョンで一度だけ使用可能
					pm.UseAmulet(use);
					return true;
				}
			}

			return false;
		}

		//-------------------------------------------------------------------------
		// ダンジョン更新時に使用を検討する補正アイテムの種類
		static readonly ItemType[] silentUseBoostItemTypes = new ItemType[] 
		{
			ItemType.Trap,
			ItemType.EnemyAvoid,
			ItemType.TrapAvoid,
			ItemType.StatusBoost,
			ItemType.ExpBoost,
		};
		
		//-------------------------------------------------------------------------
		public void Save5792()
		{
			// DungeonDataのセーブ
			if (dungeonData != null)
			{
				// A leading bool marks whether dungeon data follows, so the loader knows whether
				// to read it.
				SaveManager.Write(true);
				dungeonData.Save5792();
			}
			else
			{
				SaveManager.Write(false);
			}

			// PartyMemberのセーブ
			if (listMembers != null && listMembers.Count > 0)
			{
				// The member count is stored as a ushort, and each member then writes its own
				// record.
				SaveManager.Write((ushort)listMembers.Count);

				for (int i = 0; i < listMembers.Count; ++i)
				{
					listMembers[i].Save5792();
				}
			}
			else
			{
				SaveManager.Write((ushort)0);
			}

			// The result byte comes last.
			SaveManager.Write((byte)partyResult);
		}

		//-------------------------------------------------------------------------
		public static PartyData Load5792()
		{
			return new PartyData(true);
		}

		//-------------------------------------------------------------------------
		[System.Serializable]
		public class PartyMember
		{
			//---------------------------------------------------------------------
			Condition condition;
			/// <summary>
			/// The character's id. Everything else about the character is looked up through
			/// WorldData when needed.
			/// </summary>
			uint member;

			/// <summary>
			/// Pending exp arrays, sized by the number of enum values and indexed by each value's
			/// integer. This relies on the enum values running 0, 1, 2 and so on without gaps.
			/// </summary>
			int[] rewardExps;
			int[] rewardSkillExps;

			/// <summary>
			/// Stays null until the first reward arrives.
			/// </summary>
			List<RewardData> rewards;

			//-----------------------------------------------------------------
			[System.NonSerialized]
			PartyData pData;
			/// <summary>
			/// Cached lookups that are not serialized; they are filled on first access after
			/// creation or loading.
			/// </summary>
			[System.NonSerialized]
			AnimalData aData;

			//-----------------------------------------------------------------
			int prevHP;
			/// <summary>
			/// prevHP and prevSP keep the value from before the last real change.
			/// </summary>
			int nowHP;

			int prevSP;
			int nowSP;

			//-----------------------------------------------------------------
			[System.NonSerialized]
			int retireRate;

			//-------------------------------------------------------------------------
			public PartyMember(AnimalData ad)
			{
				// A new member starts Active with zeroed exp arrays and 0 HP, which counts as
				// empty HP until StartExplore heals them.
				member = ad.AnimalId;
				condition = Condition.Active;

				rewardExps = new int[EnumUtility.Length<AnimalData.ParamCode>()];
				rewardSkillExps = new int[EnumUtility.Length<SkillSlot>()];
				rewards = null;
			}

			//-------------------------------------------------------------------------
			protected PartyMember(bool load)
			{
				// Fields are read in the same order that Save5792 writes them.
				condition = (Condition)SaveManager.ReadByte();
				member = SaveManager.ReadUInt();

				rewardExps = SaveManager.ReadArrayInt();
				rewardSkillExps = SaveManager.ReadArrayInt();

				// Save:rewards
				int num = SaveManager.ReadUShort();
				if (num > 0)
				{
					rewards = new List<RewardData>();
					for (int i = 0; i < num; ++i)
					{
						rewards.Add(RewardData.Load5792());
					}
				}

				prevHP = SaveManager.ReadInt();
				nowHP = SaveManager.ReadInt();

				prevSP = SaveManager.ReadInt();
				nowSP = SaveManager.ReadInt();
			}

			//-------------------------------------------------------------------------
			public Condition Condition { get { return condition; } }

			//-------------------------------------------------------------------------
			public uint AnimalId { get { return member; } }

			//-------------------------------------------------------------------------
			public List<RewardData> Rewards { get { return rewards; } }

			//-------------------------------------------------------------------------
			public int RewardCount { get { return rewards != null ? rewards.Count : 0; } }

			//-------------------------------------------------------------------------
			PartyData partyData
			{
				get
				{
					if (pData == null)
					{
						// Filled by asking WorldData.DungeonPartys for the party in which this id
						// is active. If the cache is still empty after the member has left, this
						// lookup gives null.
						pData = WorldData.DungeonPartys.Find(member);
					}

					return pData;
				}
			}

			//-------------------------------------------------------------------------
			DungeonData dungeonData
			{
				get { return partyData != null ? partyData.Data : null; }
			}

			//-------------------------------------------------------------------------
			public AnimalData GetData
			{
				get
				{
					if (aData == null)
					{
						// The character is cached on first successful lookup; a null result is
						// looked up again on the next access.
						aData = WorldData.FindAnimal(member);
					}

					return aData;
				}
			}

			//-------------------------------------------------------------------------
			public bool IsView { get { return GetData != null ? GetData.IsView : false; } }

			//-------------------------------------------------------------------------
			public Animal ViewObject { get { return GetData != null ? GetData.ViewObject : null; } }

			//-------------------------------------------------------------------------
			public bool IsPlayer { get { return GetData != null ? GetData.IsPlayer : false; } }

			//-------------------------------------------------------------------------
			public bool IsHuman { get { return GetData != null ? GetData.IsHuman : false; } }

			//-------------------------------------------------------------------------
			public bool IsKnight
			{
				get
				{
					if (IsHuman)
					{
						// Wrap-slot characters are classified by their wrap company, all others by
						// their costume.
						if (IsWrapSlotPC)
						{
							return GetHuman.WrapCompany == HumanData.Group.Knight;
						}
						else
						{
							return GetHuman.IsKnightCostume;
						}
					}
					return false;
				}
			}

			//-------------------------------------------------------------------------
			public bool IsStriker
			{
				get
				{
					if (IsHuman)
					{
						if (IsWrapSlotPC)
						{
							return GetHuman.WrapCompany == HumanData.Group.Striker;
						}
						else
						{
							return GetHuman.IsStrikerCostume;
						}
					}
					return false;
				}
			}

			//-------------------------------------------------------------------------
			public bool IsGunner
			{
				get
				{
					if (IsHuman)
					{
						if (IsWrapSlotPC)
						{
							return GetHuman.WrapCompany == HumanData.Group.Gunner;
						}
						else
						{
							return GetHuman.IsGunnerCostume;
						}
					}
					return false;
				}
			}

            //-------------------------------------------------------------------------
            public bool IsImu { get { return GetData != null ? GetData.IsImu : false; } }

            //-------------------------------------------------------------------------
            public string Name { get { return GetData != null ? GetData.WrapName : null; } }

			//-------------------------------------------------------------------------
			public string FullName { get { return GetData != null ? GetData.WrapFullName : null; } }

			//-------------------------------------------------------------------------
			public AnimalData.Param GetParam(AnimalData.ParamCode code)
			{
				return GetData != null ? GetData.WrapParam(code) : AnimalData.Param.None;
			}

			//-------------------------------------------------------------------------
			public int GetParamValue(AnimalData.ParamCode code, bool isStatusBoost)
			{
				int result = 0;

				if (GetData != null)
				{
					switch (code)
					{
					case AnimalData.ParamCode.Agility: result = GetData.WrapAgilityBoost; break;
					case AnimalData.ParamCode.Strength: result = GetData.WrapStrengthBoost; break;
					case AnimalData.ParamCode.Spirit: result = GetData.WrapSpiritBoost; break;
					}
				}

				// With isStatusBoost set, an active dungeon status boost adds its value. The
				// player also gets the Imu member's enchant bonus for this stat.
				if (isStatusBoost && dungeonData.IsStatusBoost)
				{
					result += UnityUtility.FloatToInt(dungeonData.GetBoostValue(ItemType.StatusBoost));
				}

                if (IsPlayer)
                {
                    var imu = partyData != null ? partyData.GetImu : null;
                    if (imu != null)
                    {
                        ItemType itemType = ItemType.None;
                        switch (code)
                        {
                        case AnimalData.ParamCode.Agility: itemType = ItemType.BoostPCAgility; break;
                        case AnimalData.ParamCode.Strength: itemType = ItemType.BoostPCStrength; break;
                        case AnimalData.ParamCode.Spirit: itemType = ItemType.BoostPCSpirit; break;
                        }

                        if(itemType != ItemType.None)
                        {
                            result += UnityUtility.FloatToInt(imu.GetEnchantEffectValue(itemType));
                        }
                    }
                }

				// The final value is clamped to 0..384.
				return UnityUtility.Range(0, 384, result);
			}

			//-------------------------------------------------------------------------
			public int GetAgility(bool isStatusBoost)
			{
				return GetParamValue(AnimalData.ParamCode.Agility, isStatusBoost);
			}

			//-------------------------------------------------------------------------
			public int GetStrength(bool isStatusBoost)
			{
				return GetParamValue(AnimalData.ParamCode.Strength, isStatusBoost);
			}

			//-------------------------------------------------------------------------
			public int GetSpirit(bool isStatusBoost)
			{
				return GetParamValue(AnimalData.ParamCode.Spirit, isStatusBoost);
			}

			//-------------------------------------------------------------------------
			public int GetTotalValue3S(bool isStatusBoost)
			{
				return GetAgility(isStatusBoost) +
					GetStrength(isStatusBoost) +
					GetSpirit(isStatusBoost);
			}

			//-------------------------------------------------------------------------
			public int GetAverageValue3S(bool isStatusBoost)
			{
				int ave = GetTotalValue3S(isStatusBoost);
				// Integer average, so a total of 170 gives 56.
				return ave != 0 ? ave / 3 : 0;
			}

			//-------------------------------------------------------------------------
			public int MaxHP
			{
				get
				{
					if (GetData != null)
					{
						int maxHP = 0;
						int ag = GetAgility(false);
						int st = GetStrength(false);
						int sp = GetSpirit(false);
						// Strength counts three times, and then 80% is kept. For example, agility
						// 30, strength 40 and spirit 20 give 170, then 680, then 136.
						maxHP = ag + (st * 3) + sp;
						maxHP *= 4;
						maxHP /= 5;

						return maxHP;
					}

					return 0;
				}
			}

			//-------------------------------------------------------------------------
			public int MaxSP
			{
				get
				{
					int sp = GetAverageValue3S(false);
					// Half the stat average plus 75; an average of 60 gives 105.
					sp = sp != 0 ? sp / 2 : 0;
					return sp + 75;
				}
			}

			//-------------------------------------------------------------------------
			public GamePoint NowPoint
			{
				get
				{
					return GetData != null ? GetData.NowPoint : null;
				}
			}

			//-------------------------------------------------------------------------
			public void SetNowPoint(Vector3 position, Vector3 angle)
			{
				if (GetData != null)
				{
					GetData.SetNowPoint(position, angle);
				}
			}

			//-------------------------------------------------------------------------
			public int GetParamExpFromWeapon(AnimalData.ParamCode code, int total)
			{
				return GetData != null ? GetData.GetParamExpFromWeapon(code, total) : 0;
			}

			//-------------------------------------------------------------------------
			public WeaponData Weapon
			{
				get { return GetData != null ? GetData.Weapon : WeaponData.None; }
			}

			//-------------------------------------------------------------------------
			public WeaponAttribute WeaponAttribute
			{
				get { return GetData != null ? GetData.WeaponAttribute : WeaponAttribute.None; }
			}

			//-------------------------------------------------------------------------
			int weaponPower
			{
				get { return GetData != null ? GetData.WeaponPower(dungeonData.IsEventDungeon) : 0; }
			}

			//-------------------------------------------------------------------------
			int weaponDefense
			{
				get { return GetData != null ? GetData.WeaponDefense(dungeonData.IsEventDungeon) : 0; }
			}

			//-------------------------------------------------------------------------
			public bool IsHaveWeapon(uint weaponId)
			{
				return GetData != null ? GetData.IsHaveWeapon(weaponId) : false;
			}

			//-------------------------------------------------------------------------
            public SkillData GetActiveSkill(SkillSlot slot)
			{
                return GetData != null ? GetData.GetActiveSkill(slot) : SkillData.None;
			}

            //-------------------------------------------------------------------------
            public SkillData[] Skills { get { return GetData != null ? GetData.Skills : null; } }

			//-------------------------------------------------------------------------
			public bool IsHaveSkill(uint skillId)
			{
				return GetData != null ? GetData.IsHaveSkill(skillId) : false;
			}

			//-------------------------------------------------------------------------
            public bool IsDungeon { get { return GetData != null ? GetData.IsDungeon : false; } }

            //-------------------------------------------------------------------------
			public void SetDungeonFlag(bool value)
			{
				if (GetData != null)
				{
					GetData.SetDungeonFlag(value);
				}
			}

			//-------------------------------------------------------------------------
			public bool IsWrapSlotPC
			{
				get { return GetData != null ? GetData.IsWrapSlotPC : false; }
			}

			//-------------------------------------------------------------------------
			public float GetEnchantEffectValue(ItemType type)
			{
				return GetData != null ? GetData.GetEnchantEffectValue(type) : 0.0f;
			}

			//-------------------------------------------------------------------------
			public HumanData GetHuman
			{
				get { var ad = GetData; return ad != null ? ad.GetHuman : null; }
			}

			//-------------------------------------------------------------------------
			public ImuData GetImu
			{
				get { var ad = GetData; return ad != null ? ad.GetImu : null; }
			}

            //-------------------------------------------------------------------------
            public bool IsAdult { get { return GetHuman != null ? GetHuman.WrapIsAdult : false; } }

            //-------------------------------------------------------------------------
            public bool IsMale { get { return GetHuman != null ? GetHuman.WrapIsMale : false; } }

            //-------------------------------------------------------------------------
            public AppearanceData AppearanceData { get { return GetHuman != null ? GetHuman.WrapAppearance : null; } }

            //-------------------------------------------------------------------------
            public ProfileData.FaceBaseType GetFaceBaseType { get { return GetHuman != null ? GetHuman.WrapFaceBaseType : ProfileData.FaceBaseType.Normal; } }

            //-------------------------------------------------------------------------
            public ProfileData.FacePartsType GetFacePartsType { get { return GetHuman != null ? GetHuman.WrapFacePartsType : ProfileData.FacePartsType.AdultMale; } }

            //-------------------------------------------------------------------------
			public int GetDungeonAbortValue
			{
				get { return GetHuman != null ? GetHuman.GetDungeonAbortValue : 0; }
			}

			//-------------------------------------------------------------------------
			public ItemData FindBagItem(uint id_min, uint id_max)
			{
				if(GetHuman != null)
				{
					return GetHuman.FindBagItem(id_min, id_max);
				}
				return ItemData.None;
			}
			
			//-------------------------------------------------------------------------
			public ItemData FindBagItem(ItemType type)
			{
				if(GetHuman != null)
				{
					return GetHuman.FindBagItem(type);
				}
				return ItemData.None;
			}

			//-------------------------------------------------------------------------
			public int AddItem(uint what, int count)
			{
				return GetHuman != null ? GetHuman.AddItem(what, count, false) : 0;
			}

			//-------------------------------------------------------------------------
			public bool IsHomeRestraint
			{
				get { return GetHuman != null ? GetHuman.IsHomeRestraint : false; }
			}

			//-------------------------------------------------------------------------
			public bool UseAmulet(ItemData item)
			{
				var hd = GetHuman;
				if (hd != null && item.Type == ItemType.Amulet)
				{
					return hd.SetHandItem(item, true);
				}
				return false;
			}

			//-------------------------------------------------------------------------
			public bool IsUseAmulet
			{
				get
				{
					var hd = GetHuman;
					if (hd != null)
					{
						var item = hd.HandItem;
						if (item.IsExist && item.Type == ItemType.Amulet)
						{
							return true;
						}
					}
					return false;
				}
			}

			//-------------------------------------------------------------------------
			public void RemoveAmulet()
			{
				var hd = GetHuman;
				if (hd != null)
				{
					var item = hd.HandItem;
					if (item.IsExist && item.Type == ItemType.Amulet)
					{
						hd.RemoveHandItem(true);
						hd.AddItem(item.Id, -1, false);
					}
				}
			}

			//-------------------------------------------------------------------------
			public int PrevHP { get { return prevHP; } }

			//-------------------------------------------------------------------------
			public int NowHP
			{
				get
				{
					return nowHP;
				}
				set
				{
					// Clamped to 0..MaxHP. An unchanged value skips the update, so prevHP keeps
					// the last real change.
					value = UnityUtility.Range(0, MaxHP, value);
					if (nowHP != value)
					{
						prevHP = nowHP;
						nowHP = value;

                        // A visible character's wound animation follows the current HP ratio.
                        if (IsView) {
                            ViewObject.SetWoundedAnimation(NowHPPersentF);
                        }
					}
				}
			}

			//-------------------------------------------------------------------------
			public int NowHPPersent
			{
				get
				{
					int result = 0;
					int hp = NowHP;
					int mhp = MaxHP;
					if (hp > 0 && mhp > 0)
					{
						// The percentage is truncated, so 45 of 136 HP gives 33.
						result = (int)(((float)hp / (float)mhp) * 100.0f);
					}
					return UnityUtility.Range(0, 100, result);
				}
			}

            //-------------------------------------------------------------------------
            public float NowHPPersentF
            {
                get
                {
                    float result = 0;
                    int hp = NowHP;
                    int mhp = MaxHP;
                    if (hp > 0 && mhp > 0)
                    {
                        result = ((float)hp / (float)mhp);
                    }
                    return UnityUtility.Range(0.0f, 1.0f, result);
                }
            }

            //-------------------------------------------------------------------------
            public bool IsMaxHP
			{
				get { return nowHP >= MaxHP; }
			}

			//-------------------------------------------------------------------------
			public bool IsEmptyHP
			{
				// Checks the stored value, which for a new member stays 0 until StartExplore sets
				// it.
				get { return nowHP == 0; }
			}

			//-------------------------------------------------------------------------
			public void AddHP(int value)
			{
				// The change goes through the clamping setter, so damage can't push HP below 0.
				if (value != 0)
				{
					NowHP += value;
				}
			}

			//-------------------------------------------------------------------------
			public int PrevSP { get { return prevSP; } }

			//-------------------------------------------------------------------------
			public int NowSP
			{
				get
				{
					return nowSP;
				}
				set
				{
					value = UnityUtility.Range(0, MaxSP, value);
					if (nowSP != value)
					{
						prevSP = nowSP;
						nowSP = value;
					}
				}
			}

            //-------------------------------------------------------------------------
            public int NowSPPersent
            {
                get
                {
                    int result = 0;
                    int sp = NowSP;
                    int msp = MaxSP;
                    if (sp > 0 && msp > 0)
                    {
                        result = (int)(((float)sp / (float)msp) * 100.0f);
                    }
                    return UnityUtility.Range(0, 100, result);
                }
            }

            //-------------------------------------------------------------------------
            public void AddSP(int value)
			{
				if (value != 0)
				{
					NowSP += value;
				}
			}

			//-------------------------------------------------------------------------
			public bool IsMaxSP
			{
				get { return nowSP >= MaxSP; }
			}

			//-------------------------------------------------------------------------
			public bool IsActive { get { return condition == Condition.Active ? true : false; } }

			//-------------------------------------------------------------------------
			public bool IsExit { get { return condition == Condition.Exit ? true : false; } }

			//-------------------------------------------------------------------------
			public bool IsDead { get { return condition == Condition.Dead ? true : false; } }
			
			//-------------------------------------------------------------------------
			public uint Who { get { return member; } }

			//-------------------------------------------------------------------------
			public void FinishStage(Condition cond, bool isPlayersParty = false)
			{
				// Side effects apply only to humans. The condition is updated for every member,
				// but only after the switch, so the member is still Active during it and partyData
				// and dungeonData can still be found.
				var hd = GetHuman;
				if (hd != null)
				{
					switch (cond)
					{
						case Condition.Exit:
						case Condition.Finish:
						{
							// 報酬の取得
							receiveRewards(isPlayersParty);

							// 冒険ポイント
							if (!dungeonData.IsEventDungeon)
							{
								// Exit and Finish grant the dungeon's total clear points, unless
								// it is an event dungeon.
								int point = dungeonData.ClearPointTotal;
								hd.AddExplorePoint(point, true);	
							}

							break;
						}
						case Condition.Dead:
						{
							// 取得した報酬の破棄
							removeRewards();

							// 疲労度ＭＡＸアップ
							hd.AddFatigueMax();

							// 幸福度アップ
							hd.AddHappy(HappyData.Type.DungeonDead);

							// 死亡時の冒険ポイントはプレイヤー以外の限定
							if (!hd.IsPlayer)	
							{
								// Dead NPCs get half, rounded down (61 points give 30), and the
								// player gets none.
								int point = dungeonData.ClearPointTotal / 2;
								hd.AddExplorePoint(point, true);
							}
							break;
						}
						case Condition.Active:
						{
							// Stage clears use Active: the final stage grants the area-clear
							// happiness, and any other stage the stage-clear happiness.
							if (dungeonData.IsFinalStage)
							{
								// 幸福度アップ（ダンジョン攻略）
								hd.AddHappy(HappyData.Type.DungeonAreaClear);
							}
							else
							{
								// 幸福度アップ（エリア攻略）
								hd.AddHappy(HappyData.Type.DungeonStageClear);
							}

							break;
						}
					}
				}

				condition = cond;
			}

			//-------------------------------------------------------------------------
			void removeRewards()
			{
				if (rewards != null && rewards.Count > 0)
				{
					rewards.Clear();
				}
			}

			//-------------------------------------------------------------------------
			void receiveRewards(bool isPlayersParty)
			{
				var hd = GetHuman;
				if (hd != null)
				{
					// Pending parameter and skill exp are applied first, and the player's skills
					// are then saved.
					foreach (var paramCode in AnimalData.ParamCodes)
					{
						var v = rewardExps[(int)paramCode];
						if (v > 0) hd.AddParamExp(paramCode, v);
					}

					foreach (SkillSlot sk in System.Enum.GetValues(typeof(SkillSlot)))
					{
						var rewardSkillValue = rewardSkillExps[(int)sk];
						if (rewardSkillValue > 0) hd.AddSkillExp(hd.WeaponAttribute, sk, rewardSkillValue);
					}
					if (hd.IsPlayer) UserSkillWriteRequest.SaveSkill();

					if (rewards != null)
					{
						var skills = (List<uint>)null;
						foreach (RewardData rd in rewards)
						{
							if (rd != null && rd.Num > 0)
							{
								switch (rd.Type)
								{
									case ArticleType.Item:
									{
										// A non-player whose bag is limited and who does not
										// already hold the dust item does not receive it, but the
										// exploration points for it are still granted.
										if (!IsPlayer && rd.Id == dungeonData.DustItemId && hd.IsLimitBag && !hd.IsHaveItem(dungeonData.DustItemId))
										{
											// ダストアイテムはバッグがいっぱいの場合、バッグに持たせない
										}
										else
										{
											// それ以外なら正常にバッグに加える
											hd.AddItem(rd.Id, rd.Num, false);
										}

										// アイテム取得による冒険ポイント
										if (!dungeonData.IsEventDungeon)
										{
											var exp = rd.ExplorePoint;
											if (exp > 0) hd.AddExplorePoint(exp, true);
										}
									}
									break;
									case ArticleType.Weapon:
									{
										// The event report is sent only when AddWeapon succeeds
										// for the player.
										if (hd.AddWeapon(rd.Id) && hd.IsPlayer)
										{
											// KPI送信: 武器入手
											ValbenixKPI.SendDungeonAreaClear(dungeonData.DungeonName, dungeonData.StageId, rd.Id, true);
										}
									}
									break;
									case ArticleType.Skill:
									{
										// Skill ids are collected without duplicates and added in
										// a single call after the loop.
										if (skills == null)
										{
											skills = new List<uint>();
										}

										if (!skills.Contains(rd.Id))
										{
											skills.Add(rd.Id);
										}
									}
									break;
								}

								// 実績：宝箱
								if (IsPlayer) WorldData.Achievement.UpdateCount(AchievementData.Condition.Treasure, 1);
							}
						}

						if (skills != null)
						{
							if (hd.AddSkills(skills))
							{
								if (hd.IsPlayer && skills.Count > 0)
								{
									// KPI送信: スキル入手
									for (int i = 0; i < skills.Count; ++i)
									{
										ValbenixKPI.SendDungeonAreaClear(dungeonData.DungeonName, dungeonData.StageId, skills[i], false);
									}
								}
							}
						}

						// The list is emptied after payout, so the same rewards can't be paid
						// twice.
						rewards.Clear();
					}
				}
			}

			//-------------------------------------------------------------------------
			public void AddRewardExp(AnimalData.ParamCode code, int value)
			{
				if (value > 0)
				{
					// ダンジョンのパラメータ倍率
					float param = 0.0f;
					// Each listed dungeon category boosts one stat (x1.2) and lowers another
					// (x0.8). Any other category leaves param at 0, and the value is left
					// unscaled.
					switch (dungeonData.Category)
					{
					case MasterDungeon.Categories.NorthForest:
					{
                        if(code == AnimalData.ParamCode.Agility)
                        {
                            param = 1.2f;
                        }
                        else if(code == AnimalData.ParamCode.Strength)
                        {
                            param = 1.0f;
                        }
                        else if(code == AnimalData.ParamCode.Spirit)
                        {
                            param = 0.8f;
                        }
					}
					break;
					case MasterDungeon.Categories.Mountain:
					{
						if (code == AnimalData.ParamCode.Agility)
						{
							param = 0.8f;
						}
						else if (code == AnimalData.ParamCode.Strength)
						{
							param = 1.2f;
						}
						else if (code == AnimalData.ParamCode.Spirit)
						{
							param = 1.0f;
						}
					}
					break;
					case MasterDungeon.Categories.OldCity:
					{
						if (code == AnimalData.ParamCode.Agility)
						{
							param = 1.0f;
						}
						else if (code == AnimalData.ParamCode.Strength)
						{
							param = 0.8f;
						}
						else if (code == AnimalData.ParamCode.Spirit)
						{
							param = 1.2f;
						}
					}
					break;
					}

					if (param > 0.0f)
					{
						value = (int)((float)value * param);
					}

					// 経験値ブースト
					int addExp = 0;
					if (dungeonData.IsExpBoost)
					{
						addExp = (int)dungeonData.GetBoostValue(ItemType.ExpBoost);
						// For example, 50 agility exp in NorthForest becomes 60; with an exp boost
						// of 20, another 12 is added and 72 is stored.
						addExp = (addExp > 0) ? (value * addExp) / 100 : 0;
					}

					rewardExps[(int)code] += value + addExp;
				}
			}

			//-------------------------------------------------------------------------
			public int GetRewardExp(AnimalData.ParamCode code)
			{
				return rewardExps[(int)code];
			}

			//-------------------------------------------------------------------------
			public void AddRewardSkillExp(SkillSlot slot, int value)
			{
				if (value > 0)
				{
					rewardSkillExps[(int)slot] += value;
				}
			}

			//-------------------------------------------------------------------------
			public int GetRewardSkillExp(SkillSlot slot)
			{
				return rewardSkillExps[(int)slot];
			}

			//-------------------------------------------------------------------------
			public void AddReward(RewardData newReward)
			{
				if (rewards == null) rewards = new List<RewardData>();
				rewards.Add(newReward);
			}

			//-------------------------------------------------------------------------
			public int RewardExplorePointTotal
			{
				get
				{
					int total = 0;
					if (rewards != null)
					{
						// Set for event dungeons that are not event job dungeons. Those dungeons
						// total EventPoint, and all others total ExplorePoint.
						bool isEventJobDungeon = dungeonData.IsEventDungeon && !dungeonData.IsEventJobDungeon;
						for (int i = 0; i < rewards.Count; ++i)
						{
							var reward = rewards[i];
							if (reward != null)
							{
								total += isEventJobDungeon ? reward.EventPoint : reward.ExplorePoint;
							}
						}
					}

					return total;
				}
			}

			//-------------------------------------------------------------------------
			// 罠のパラメーター
			int getTrapParam(TrapParamator trapParamator)
			{
				// Unavoidable gives 0, and any other parameter kind uses the average of the three
				// boosted stats.
				int param;
				switch (trapParamator)
				{
				case TrapParamator.Agility: param = GetAgility(true); break;
				case TrapParamator.Strength: param = GetStrength(true); break;
				case TrapParamator.Spirit: param = GetSpirit(true); break;
				case TrapParamator.Unavoidable: param = 0; break;
				default:
					param = GetAgility(true);
					param += GetStrength(true);
					param += GetSpirit(true);
					param /= 3;
					break;
				}
				return param;
			}

			//-------------------------------------------------------------------------
			// 罠　自分を罠にかける（又は罠のかかりを判定する）
			public int Trap(MasterTrap trap, bool test = false)
			{
				var hd = GetHuman;
				if (hd != null && trap != null)
				{
					const float safeValue = 0.5f;
					bool safe = false;
					int c = 0;

					int param = getTrapParam(trap.Paramator);
					int luck = hd.IsLucky ? 25 : 0;

					if (trap.Paramator == TrapParamator.Unavoidable)
					{
						safe = false; // 回避無効
					}
					else if (trap.Difficulty > 0)
					{
						// The avoid chance is 50 minus how far the difficulty exceeds stat plus
						// luck, clamped to 0..100. For example, difficulty 80, stat 40 and lucky
						// (+25) give 50 - 15 = 35, so a roll of 35 or less avoids the trap.
						c = 50 - (trap.Difficulty - (param + luck));
						c = UnityUtility.Range(0, 100, c);
						int random = UnityUtility.RangeRandom(1, 100);
						safe = (random <= c);
					}
					else
					{
						safe = true; // 難易度0以下は当たらない
					}

					int plusMinus = 0;
					int damage = 0;
					var w = weaponDefense;

					if (!safe)
					{
						switch (trap.Type)
						{
							case TrapType.AddHPVal:
								{
									plusMinus = (int)trap.Value;
									// A negative HP change is softened by two thirds of weapon
									// defense, but never by more than half. For example, -60 with
									// defense 30 gives min(-30, -40) = -40, and with defense 120
									// it gives min(-30, 20) = -30.
									damage = plusMinus < 0 ? (int)Mathf.Min(plusMinus * safeValue, plusMinus + (w != 0 ? w * 2/3 : 0)) : plusMinus;
								}
								break;

							case TrapType.AddHPPer:
								{
									plusMinus = (int)(MaxHP * trap.Value);
									damage = plusMinus < 0 ? (int)Mathf.Min(plusMinus * safeValue, plusMinus + (w != 0 ? w * 2/3 : 0)) : plusMinus;
								}
								break;

							case TrapType.AddSPVal:
								{
									damage = (int)trap.Value;
								}
								break;

							case TrapType.AddSPPer:
								{
									damage = (int)(MaxSP * trap.Value);
								}
								break;

							case TrapType.Encounter:
								{
									// These types return -1; whether HP or SP actually changes
									// depends only on the trap's IsAddHP and IsAddSP flags.
									damage = -1;
								}
								break;

                            case TrapType.BoostItem:
                                {
                                    var item = Master.GetItemRecord((uint)trap.Value);
                                    if(item != null && item.IsDungeonBoost)
                                    {
                                        var boost = dungeonData.GetBoostItem(item.Type);
                                        // -1 is returned when the dungeon has no such boost, or
                                        // that boost has no charges.
                                        if(!boost.IsExist || !boost.IsCharges)
                                        {
                                            damage = -1;
                                        }
                                    }
                                }
                                break;

						default:
							break;
						}

						// With test set, the result is computed but HP and SP are left alone.
						if (!test)
						{
							if (trap.IsAddHP)
							{
								AddHP(damage);
							}
							else if (trap.IsAddSP)
							{
								AddSP(damage);
							}
						}
					}

					return damage;
				}
				return 0;
			}

            //-------------------------------------------------------------------------
            public int RetireRate { get { return retireRate; } }
            public void UpdateRetireRate(bool isKeep = false)
            {
                // The player never retires, every NPC does at midnight, and isKeep forces a rate
                // of 0.
                if (IsPlayer)
                {
                    retireRate = 0;
                }
                else if (WorldData.SaveData.Today.IsMidNight)
                {
                    retireRate = 100;
                }
                else if (isKeep)
                {
                    retireRate = 0;
                }
                else
                {
                    retireRate = 0;

                    int ave = GetAverageValue3S(false);
                    int relation = 0;
                    if (IsHuman)
                    {
                        var member = partyData.GetPlayer;
                        if (member != null)
                        {
                            if (BloodData.TestSpeakRelation3(member.GetHuman, GetHuman))
                            {
                                // Being a relative the player can speak to lowers the rate by 30,
                                // and being a best friend lowers it by 20.
                                relation = -30;
                            }
                            else if (member.GetHuman.TestOverFriend(GetHuman, FriendRank.BestFriend))
                            {
                                relation = -20;
                            }
                        }

                        int nowHP = NowHPPersent;
                        if (nowHP < 50)
                        {
                            int abort = GetDungeonAbortValue;
                            // Below 50% HP, the rate grows as HP approaches the abort value. For
                            // example, HP 30%, abort 10 and a best friend give (20 / 40) x 100 -
                            // 20 = 30.
                            retireRate = UnityUtility.Range(0, 100, (int)(((float)(50 - nowHP) / (float)(50 - abort)) * 100.0f) + relation);
                        }
                    }
                    else if (IsImu)
                    {
                        // 100層探索するためのおまけ
                        ave = 140;
                        // Imu members use a fixed average of 140.
                        relation = 0;
                    }

                    int exit = dungeonData.ExitRate;
                    int angry = ave + UnityUtility.RangeRandom(0, 10);
                    // A second rate compares the exit rate with the average plus 0 to 9, and the
                    // larger of the two rates wins. For example, exit rate 100, average 80, roll 5
                    // and relation -20 give -5, clamped to 0, so the earlier 30 stays.
                    int r = UnityUtility.Range(0, 100, exit - angry + relation);
                    if (r > retireRate)
                    {
                        retireRate = r;
                    }
                }
            }
			
		// セーブを行う
			public void Save5792()
			{
				// The write order must match the loading constructor: condition byte, id, both exp
				// arrays, reward count and records, then HP and SP.
				SaveManager.Write((byte)condition);
				SaveManager.Write(member);
				SaveManager.Write(rewardExps);
				SaveManager.Write(rewardSkillExps);

				// Save:rewards
				if (rewards != null && rewards.Count > 0)
				{
					SaveManager.Write((ushort)rewards.Count);
					for (int i=0; i<rewards.Count; ++i)
					{
						rewards[i].Save5792();
					}
				}
				else
				{
					SaveManager.Write((ushort)0);
				}

				SaveManager.Write(prevHP);
				SaveManager.Write(nowHP);
				
				SaveManager.Write(prevSP);
				SaveManager.Write(nowSP);
			}
			
			//-------------------------------------------------------------------------
            public static PartyMember Load5792()
            {
                return new PartyMember(true);
            }	
			//-------------------------------------------------------------------------
		}

		//-----------------------------------------------------------------
		public enum Condition
		{
			/// <summary>
			/// Saved as a byte, so reordering these values would change the meaning of saved
			/// conditions.
			/// </summary>
			Active,		// 冒険中
			Exit,		// 脱出した
			Dead,		// 死亡した
			Finish,		// 脱出、最深部踏破
		}
	}
}
