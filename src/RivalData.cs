/*
 * Picks a few rival NPCs for the player, kept as two lists of ManID entries (fight and work), and
 * helps those rivals keep pace with the player. InitialyzeRivals rebuilds both lists from company
 * member lists through scanRivals, which prefers candidates in the player's age bracket and then
 * the one whose 3S total is closest to the player's. HoseiDaily adds job points, explore points
 * and parameter experience to rivals that trail the player. UpdateWeapon and UpdateSkill give a
 * rival a weapon or skill one step beyond what it has. Save5792 and Load5792 write and read the
 * two lists in the same order, fight list first.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RivalData
{
  /// <summary>
  /// Both lists start null; every query and daily step treats a null list as having no rivals.
  /// </summary>
  public RivalData
  ()
  {
    this.listFightRivals = null;
    this.listWorkRivals = null;
  }

  // 対戦モード応援ライバルか？.
  public bool
  IsFightRival
  (
    HumanData man
  )
  {
    // Matches by comparing each entry's Who with the person's ManId, so a null person or an empty
    // or null list gives false.
    if (man != null &&
        this.listFightRivals != null &&
        this.listFightRivals.Count > 0 &&
        this.listFightRivals.FindIndex(f => f.Who == man.ManId) >= 0)
      return true;
    return false;
  }

  // 労働モードライバルか？.
  public bool
  IsWorkRival
  (
    HumanData man
  )
  {
    if (man != null &&
        this.listWorkRivals != null &&
        this.listWorkRivals.Count > 0 &&
        this.listWorkRivals.FindIndex(w => w.Who == man.ManId) >= 0)
      return true;
    return false;
  }

  // ライバルか？.
  public bool
  IsRival
  (
    HumanData man
  )
  {
    // scanRivals calls this to keep one person from being picked twice, across both lists.
    if (IsFightRival(man) || IsWorkRival(man))
      return true;
    return false;
  }

  //---------------------------------------------------------------------------
  //---------------------------------------------------------------------------
  public void
  InitialyzeRivals
  ()
  {
    // Before the game has started, the existing lists are left as they are.
    if (WorldData.SaveData.Today.IsBeforeStart)
      return;
    // Clearing first means IsRival inside scanRivals sees only the picks made in this pass. If the
    // player is not eligible, both lists stay null.
    this.listFightRivals = null;
    this.listWorkRivals  = null;
    HumanData pc = WorldData.PlayerData;
    if (this.testRivalEnablePC(pc))
    {
      this.setupFightRivals(pc);
      this.setupWorkRivals(pc);
    }
  }

  // ライバルに設定可能な主人公か？.
  bool
  testRivalEnablePC
  (
    HumanData pc
  )
  {
    // UpdateWeapon and UpdateSkill use the same check, so they do nothing for an ineligible
    // player.
    if (pc != null &&
        !pc.IsChild && !pc.IsTraveler && !pc.IsKing && !pc.IsTemple)
      return true;
    return false;
  }

  // 対戦モードライバルをセットアップ.
  void
  setupFightRivals
  (
    HumanData pc
  )
  {
    if (pc != null)
    {
      // Each pick is added before the next scan, so later scans skip earlier picks through
      // IsRival. The result is at most one rival per company, three or four in all.
      this.listFightRivals = new List<ManID>();
      HumanData rival;
      if ((rival = this.scanRivals(pc, WorldData.Companys.Knights.AllMembers)) != null)
        this.listFightRivals.Add(new ManID(rival));
      if ((rival = this.scanRivals(pc, WorldData.Companys.Strikers.AllMembers)) != null)
        this.listFightRivals.Add(new ManID(rival));
      if ((rival = this.scanRivals(pc, WorldData.Companys.Gunners.CurrentMembers)) != null)
        this.listFightRivals.Add(new ManID(rival));
      // PCが農場所属の場合はPCの所属からもライバルをスキャン.
      if (pc.Company == HumanData.Group.Farmer)
      {
        if ((rival = this.scanRivals(pc, this.getPcMember(pc))) != null)
          this.listFightRivals.Add(new ManID(rival));
      }
    }
  }

  // 労働モードライバルをセットアップ.
  void
  setupWorkRivals
  (
    HumanData pc
  )
  {
    if (pc != null)
    {
      // setupFightRivals runs first, so people already in the fight list cannot be picked here. A
      // farmer player gets at most one work rival. Any other player can also get one from their
      // own company, or none from it if getPcMember returns null.
      this.listWorkRivals = new List<ManID>();
      HumanData rival;
      if ((rival = this.scanRivals(pc, WorldData.Companys.Farmers.AllMembers)) != null)
        this.listWorkRivals.Add(new ManID(rival));
      // PCが農場以外の場合はPCが応援をしている所属からライバルをスキャン.
      if (pc.Company != HumanData.Group.Farmer)
      {
        if ((rival = this.scanRivals(pc, this.getPcMember(pc))) != null)
          this.listWorkRivals.Add(new ManID(rival));
      }
    }
  }

  // PCが応援している所属の全メンバー.
  List<HumanData>
  getPcMember
  (
    HumanData pc
  )
  {
    // Gunners use CurrentMembers and the others use AllMembers, matching the lists scanned in
    // setupFightRivals.
    switch (pc.Company)
    {
    case HumanData.Group.Knight:
      return WorldData.Companys.Knights.AllMembers;
    case HumanData.Group.Striker:
      return WorldData.Companys.Strikers.AllMembers;
    case HumanData.Group.Gunner:
      return WorldData.Companys.Gunners.CurrentMembers;
    case HumanData.Group.Farmer:
      return WorldData.Companys.Farmers.AllMembers;
    default:
      return null;
    }
  }

  //---------------------------------------------------------------------------
  // 年齢区分.
  enum ageRank
  {
    /// <summary>
    /// Brackets are listed from youngest to oldest. testAgeRank maps each age onto one of them.
    /// </summary>
    child,
    young,
    prime,
    old,
  };

  // 年齢区分を取得.
  ageRank
  testAgeRank
  (
    HumanData man
  )
  {
    if (man != null)
    {
      int age = man.Age;
      // Thresholds are checked from the oldest down, so the first one the age reaches decides the
      // bracket. A null person counts as child, which scanRivals always skips.
      if (age >= ProfileData.AgeOld)
        return ageRank.old;
      else if (age >= ProfileData.AgePrime)
        return ageRank.prime;
      else if (age >= ProfileData.AgeAdult)
        return ageRank.young;
      else
        return ageRank.child;
    }
    return ageRank.child;
  }
  

  //! リストを漁ってライバルを抽出.
  HumanData
  scanRivals
  (
    HumanData pc,
    List<HumanData> list
  )
  {
    if (list != null && list.Count > 0 && pc != null)
    {
      // rival is the best candidate so far. ageBest and totalBest hold its bracket and 3S total
      // for the comparisons below.
      HumanData rival = null;
      ageRank ageRivals = this.testAgeRank(pc);
      int total = pc.TotalValue3S;
      ageRank ageBest = ageRank.child;
      int totalBest = 0;
      foreach (var man in list)
      {
        // すでにライバル登録されているならスルー.
        if (this.IsRival(man))
          continue;

        // 死亡、重体、PC自身、PvP、旦那・恋人・婚約者はスルー.
        if (man.IsLiving == false ||
            man.IsCriticalCondition || 
            man.IsPlayer || 
            man.IsEnemyPvP ||
            pc.IsHusband(man) || pc.IsLover(man) || pc.IsFiance(man))
          continue;

        // 血縁関係が有効でなければスルー.
        var rel = BloodData.GetRelation(pc.Profile, man.Profile);
        // Only an Unknown relation, one from ElderAunt through Nephew, or one from FemaleCousin
        // upward lets a candidate through.
        if (rel == BloodData.Relation.Unknown ||
            (rel >= BloodData.Relation.ElderAunt && rel <= BloodData.Relation.Nephew) ||
            rel >= BloodData.Relation.FemaleCousin) 
        {
          // NOP.
        }
        else
          continue;

        // 年齢区分が無効ならスルー.
        bool flag = false;
        ageRank ageVal = this.testAgeRank(man);
        if (ageVal == ageRank.child)
          continue;
        // The first valid candidate is always taken. A candidate in the player's bracket replaces
        // a best that is outside it, without any comparison. A candidate outside the player's
        // bracket is skipped once the best is inside it. In every other case flag is set and the
        // two are compared.
        if (ageRivals == ageVal)
        {
          // 同じ年齢区分の候補同士なら比較.
          if (rival != null && ageRivals == ageBest)
            flag = true;
        }
        else if (rival != null)
        {
          // 同じ年齢区分の候補がすでにいるならスルー.
          if (ageRivals == ageBest)
            continue;
          flag = true;
        }
        if (flag)
        {
          bool isAll = false;
          // When compared, a rival-character best is never replaced by a non-rival-character
          // candidate. A non-rival-character best is always replaced by a rival-character
          // candidate. When both are the same kind, the closer 3S total wins.
          if (rival.IsRivalCharacter)
          {
            if (man.IsRivalCharacter)
              isAll = true;
            else
              continue;
          }
          else
          {
            if (man.IsRivalCharacter == false)
              isAll = true;
          }
          if (isAll)
          {
            // Example: the player has 500 and the best has 450 (distance 50). A candidate with 560
            // (distance 60) is skipped, and one with 520 (distance 20) replaces it. On a tie the
            // earlier best stays.
            int thisDist = Mathf.Abs(man.TotalValue3S - total);
            int bestDist = Mathf.Abs(totalBest - total);
            if (bestDist <= thisDist)
              continue;
          }
        }
        rival = man;
        ageBest = this.testAgeRank(man);
        totalBest = man.TotalValue3S;
      }
      return rival;
    }
    return null;
  }

  //---------------------------------------------------------------------------
  //! 労働モード 仕事ポイント補正値を取得.
  int
  getHoseiJobPoint
  (
    int npc,
    int pc
  )
  {
    // ライバルよりPCの方がポイントが多い場合補正あり.
    int diff = pc - npc;
    // Example: a gap of 1500 gives 300 and a gap of 500 gives 50. Any gap of 2000 or more gives
    // 416, while a gap of 1999 gives 399. A zero or negative gap gives 0.
    if (diff >= 2000) // かなりの差は固定値.
      return 416;
    else if (diff >= 1000) // 1000以上の差は20%
      return (int)(diff * 0.2f);
    else if (diff > 0) // それ以下は10%
      return (int)(diff * 0.1f);
    return 0;
  }

  //! 労働モード仕事ポイント補正.
  void
  hoseiJobPoint
  ()
  {
    // Only work rivals whose data resolves and whose IsView is false get the bonus. Each one is
    // compared with the player separately.
    if (this.listWorkRivals != null && this.listWorkRivals.Count > 0)
    {
      HumanData pc = WorldData.PlayerData;
      foreach (var rival in this.listWorkRivals)
      {
        if (rival.Data != null && rival.Data.IsView == false)
        {
          // PCとの差から補正値を取得.
          int hosei = this.getHoseiJobPoint(rival.Data.JobPointLocal, pc.JobPointLocal);
          if (hosei > 0)
            rival.Data.AddJobPoint(hosei, false);
        }
      }
    }
  }

  //! 対戦モード 冒険ポイント補正値を取得.
  int
  getHoseiExplorePoint
  (
    int npc,
    int pc
  )
  {
    // ライバルよりPCの方がポイントが多い場合補正あり.
    int diff = pc - npc;
    // Example: a gap of 1500 gives 22, because 22.5 is truncated. A gap of 500 gives 5 and a gap
    // of 99 gives 0. Any gap of 2000 or more gives 30.
    if (diff >= 2000) // かなりの差は固定値.
      return 30;
    else if (diff >= 1000) // 1000以上の差は1.5%
      return (int)(diff * 0.015f);
    else if (diff > 0) // それ以下は1%
      return (int)(diff * 0.01f);
    return 0;
  }

  //! 対戦モード冒険ポイント補正.
  void
  hoseiExplorePoint
  ()
  {
    // Same filter as hoseiJobPoint, applied to fight rivals using explore points.
    if (this.listFightRivals != null && this.listFightRivals.Count > 0)
    {
      HumanData pc = WorldData.PlayerData;
      foreach (var rival in this.listFightRivals)
      {
        if (rival.Data != null && rival.Data.IsView == false)
        {
          // PCとの差から補正値を取得.
          int hosei = this.getHoseiExplorePoint(rival.Data.ExplorePointLocal, pc.ExplorePointLocal);
          if (hosei > 0)
            rival.Data.AddExplorePoint(hosei, true);
        }
      }
    }
  }

  // データが失われたライバルを除去.
  public void
  Rescue5067
  ()
  {
    // Removes entries whose Data no longer resolves. Until they are removed, IsRival still matches
    // those entries by Who, while the daily steps skip them.
    if (this.listFightRivals != null && this.listFightRivals.Count > 0)
      this.listFightRivals.RemoveAll(f => f.Data == null);
    if (this.listWorkRivals != null && this.listWorkRivals.Count > 0)
      this.listWorkRivals.RemoveAll(w => w.Data == null);
  }

  //! 3S補正.
  void
  hosei3S
  ()
  {
    if (this.listFightRivals != null && this.listFightRivals.Count > 0)
    {
      HumanData pc = WorldData.PlayerData;
      foreach (var rival in this.listFightRivals)
      {
        // Each fight rival whose 3S total is below the player's gets 5000 experience in one
        // randomly chosen parameter, once per call.
        if (rival.Data != null && rival.Data.IsView == false && pc.TotalValue3S > rival.Data.TotalValue3S)
        {
          var param = (AnimalData.ParamCode)UnityUtility.RangeRandom(0, EnumUtility.Length<AnimalData.ParamCode>());
          rival.Data.AddParamExp(param, 5000);
        }
      }
    }
  }

  //---------------------------------------------------------------------------
  //! 装備更新.
  public bool
  UpdateWeapon
  (
    HumanData man
  )
  {
    HumanData pc = WorldData.PlayerData;
    if (pc != null && man != null && man.IsPlayer == false && this.testRivalEnablePC(pc))
    {
      var pcWpn = pc.Weapon;
      // Nothing happens unless the player holds a weapon.
      if (pcWpn.IsExist)
      {
        var rivalWpn = man.Weapon;
        int rareRival = 0;
        if (rivalWpn.IsExist)
        {
          // A rival whose weapon rarity is equal to or above the player's gets nothing. Otherwise
          // the target is one rarity above the rival's, or 1 if the rival has no weapon. Example:
          // player 4 and rival 2 gives a target of 3.
          if (pcWpn.Rarity <= rivalWpn.Rarity)
            return false; // 解析終了.
          rareRival = rivalWpn.Rarity;
        }
        rareRival++;

        // 取り扱っている武器リストを作成.
        var records = Master.GetShopRecords(2);
        if (records != null && records.Count > 0)
        {
          // Candidates are weapon articles from shop 2 whose attribute matches the player's weapon
          // and whose rarity equals the target. One is chosen at random, and false is returned if
          // none match.
          var wpn = records.FindAll(s => s.ArticleType == ArticleType.Weapon);
          if (wpn != null && wpn.Count > 0)
          {
            var trueList = new List<MasterWeapon>();
            foreach (var record in wpn)
            {
              var appWpn = Master.GetWeaponRecord(record.ArticleId);
              if (appWpn != null && appWpn.Attribute == pcWpn.Attribute && appWpn.Rarity == rareRival)
                trueList.Add(appWpn);
            }
            if (trueList.Count > 0)
            {
              var best = trueList[UnityUtility.RangeRandom(0, trueList.Count)];
              man.AddWeapon(best.Id);
              return true;
            }
          }
        }
      }
    }
    return false;
  }
  //---------------------------------------------------------------------------
  //! スキル更新.
  public bool
  UpdateSkill
  (
    HumanData man
  )
  {
    HumanData pc = WorldData.PlayerData;
    if (pc != null && man != null && man.IsPlayer == false && this.testRivalEnablePC(pc))
    {
      // PCの属性レア度合算値を作る.
      var pcAttrsTotalRareTable = new Dictionary<SkillAttribute, int>();
      // Sums the rarity of the player's non-SP skills for each attribute.
      var pcSkills = pc.Skills;
      if (pcSkills != null)
      {
        foreach (var pcSkill in pcSkills)
        {
          if (pcSkill.IsSpSkill)
            continue;
          if (pcAttrsTotalRareTable.ContainsKey(pcSkill.Attribute))
            pcAttrsTotalRareTable[pcSkill.Attribute] += pcSkill.Rarity;
          else
            pcAttrsTotalRareTable[pcSkill.Attribute] = pcSkill.Rarity;
        }
      }

      // ライバルの属性レア度合算値と各属性の最低レア度スキルを作る.
      var rivalAttrsTotalRareTable = new Dictionary<SkillAttribute, int>();
      var rivalSkills = man.Skills;
      var rivalAttrsBestRareTable = new Dictionary<SkillAttribute, SkillData>();
      if (rivalSkills != null)
      {
        foreach (var rs in rivalSkills)
        {
          if (rs.IsSpSkill)
            continue;
          if (rivalAttrsTotalRareTable.ContainsKey(rs.Attribute))
            rivalAttrsTotalRareTable[rs.Attribute] += rs.Rarity;
          else
            rivalAttrsTotalRareTable[rs.Attribute] = rs.Rarity;
          // Keeps the lowest-rarity skill per attribute, with the first one kept on ties; its
          // rarity becomes the rarity of the skill to grant.
          if (rivalAttrsBestRareTable.ContainsKey(rs.Attribute))
          {
            if (rivalAttrsBestRareTable[rs.Attribute].Rarity <= rs.Rarity)
              continue; // 登録済みのレア度以下でないのでスルー.
          }
          rivalAttrsBestRareTable[rs.Attribute] = rs;
        }
      }

      // PCの属性レア度合算値がライバルを超える属性を選出する.
      if (pcAttrsTotalRareTable != null)
      {
        var updateAttrs = new List<SkillAttribute>();
        // An attribute qualifies when the player has it and the rival either lacks it or has a
        // lower sum. Example: player 3+2=5 against rival 4 qualifies, but against rival 5 it does
        // not.
        foreach (SkillAttribute pcAttr in System.Enum.GetValues(typeof(SkillAttribute)))
        {
          if (pcAttrsTotalRareTable.ContainsKey(pcAttr) == false)
            continue;
          if (rivalAttrsTotalRareTable != null &&
            rivalAttrsTotalRareTable.ContainsKey(pcAttr) && 
            pcAttrsTotalRareTable[pcAttr] <= rivalAttrsTotalRareTable[pcAttr])
            continue;
          updateAttrs.Add(pcAttr);
        }
        if (updateAttrs.Count > 0)
        {
          var attrTarget = updateAttrs[UnityUtility.RangeRandom(0, updateAttrs.Count)];
          var disables = WorldData.Companys.PickupAllInitSkillList();
          byte rare = rivalAttrsBestRareTable.ContainsKey(attrTarget) ? rivalAttrsBestRareTable[attrTarget].Rarity : (byte)1;
          // Candidates exclude SP skills, skills with ExpId zero, and any ID in
          // PickupAllInitSkillList, at the rarity chosen above (1 when the rival has no skill of
          // that attribute).
          var skills = Master.Skill.FindAll(
            m =>
            !m.IsSpSkill &&
            m.Attribute == attrTarget && 
            rare == m.Rarity && 
            m.ExpId != 0u && 
            disables.FindIndex(
              d => d == m.Id) < 0);
          if (skills != null && skills.Count > 0)
          {
            var target = skills[UnityUtility.RangeRandom(0, skills.Count)];
            var targetIds = new List<uint>();
            targetIds.Add(target.Id);
            man.AddSkills(targetIds);
          }
        }
      }
    }
    // Returns false on every path, even when a skill was added.
    return false;
  }

  // 日単位補正.
  public void
  HoseiDaily
  ()
  {
    // The three steps do not depend on each other. The first uses the work list and the other two
    // use the fight list.
    this.hoseiJobPoint();
    this.hoseiExplorePoint();
    this.hosei3S();
  }
  
  //! 対戦モード応援ライバル.
  List<ManID> listFightRivals;

  //! 労働モードライバル.
  List<ManID> listWorkRivals;

  //---------------------------------------------------------------------------
  //! セーブ.
  public void
  Save5792
  ()
  {
    // Load5792 reads the lists back in this same order, so the two must stay matched.
    SaveManager.Write(this.listFightRivals);
    SaveManager.Write(this.listWorkRivals);
  }

  //! ロード.
  public static RivalData
  Load5792
  ()
  {
    var self = new RivalData();
    self.listFightRivals = SaveManager.ReadListManID();
    self.listWorkRivals = SaveManager.ReadListManID();
    return self;
  }
}
