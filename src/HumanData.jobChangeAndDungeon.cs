/*
 * Reassigns a human's job and company for arena opponents, commoners, farmers, gunners and
 * settling travelers, and runs the daily rollover and NPC upkeep. The job changers share a
 * pattern: set CurrentJob, then Company and Rank, then redistribute through WorldData.Companys,
 * set changeFlag, call setDisableSimleSavePC and reload the model when IsView. ToZeroImpression is
 * the daily step: it advances dates, shortens Life through decLife1day, handles schooling, feeds
 * hungry NPCs and rebalances their gear. UpdateActionNPC is the per-tick dispatcher. It sends
 * party members to thinkDungeonParty and humans waiting in a dungeon area to thinkDungeonReady,
 * which uses IsRescue5556 and MakeDungeonTeam to leave, join or create parties through
 * WorldData.DungeonPartys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class HumanData : AnimalData
{
    /// <summary>
    /// Turns this human into an arena opponent built from uad. Stats and job are read first, then
    /// the company is chosen from the copied job and age. Equipment, skills, costume and enchant
    /// are replaced, and the model is reloaded if visible. IsEnemyPvP set here makes
    /// ToZeroImpression return at once, so the opponent skips daily life loss and upkeep.
    /// </summary>
    public void ChangeToEnemyPvP(UserArenaData uad)
    {
        int newSpeed = uad.EnemySpeed();
        int newStamina = uad.EnemyStamina();
        int newSpirit = uad.EnemySpirit();
        JobTitle newTitle = uad.EnemyJob();
        changeFlag = true;
        this.IsEnemyPvP = true;
        this.IsHide = false;
        // With no job from the source, the opponent falls back to the Traveler job and group and
        // counts as graduated.
        if (newTitle != null)
        {
            this.jobTitle = new JobTitle(newTitle);
            // The People title is tested before age, so a holder of it joins the People group even
            // when underage.
            if (this.IsHandTitle(JobTitle.Index.People))
            {
                this.Company = HumanData.Group.People;
                this.Profile.IsGraduation = true;
            }
            else if (this.Age >= ProfileData.AgeAdult)
            {
                this.Company = HumanData.Group.Traveler;
                this.Profile.IsGraduation = true;
            }
            else if (this.Age == ProfileData.AgeAdult - 1)
            {
                // Any age below ProfileData.AgeAdult ends in the School group with IsGraduation
                // false.
                this.Company = HumanData.Group.School;
                this.Profile.IsGraduation = false;
            }
            else
            {
                this.Company = HumanData.Group.School;
                this.Profile.IsGraduation = false;
            }
        }
        else
        {
            this.CurrentJob = JobTitle.Index.Traveler;
            this.Company = HumanData.Group.Traveler;
            this.Profile.IsGraduation = true;
        }
        // Slot 0 holds speed, 1 stamina and 2 spirit. The first two Param arguments both get the
        // read value and the rest are zero, so speed 120 becomes Param(120, 120, 0, 0, 0).
        this.param[0] = new Param(newSpeed, newSpeed, 0, 0, 0);
        this.param[1] = new Param(newStamina, newStamina, 0, 0, 0);
        this.param[2] = new Param(newSpirit, newSpirit, 0, 0, 0);
        // Runs after jobTitle and Company are set, so the redistribution sees the opponent's job
        // and not the previous one.
        WorldData.Companys.DistributionByNewJob(this, false, false, false);
        setDisableSimleSavePC();
        // Friend data is dropped; CleanPregnancyFlag tests friendInfos for null before walking it.
        this.listFriends = null;
        this.friendInfos = null;
        this.costumeData = new CostumeData(uad.EnemyCostume());
        // The costume licence end date is reset to a new GameDate and the cached costume is
        // cleared together with the new costume data.
        this.endLicenceCostume = new GameDate();
        this.cacheCostume = null;
        this.accessoryData = uad.EnemyAccessory();
        // Removal runs before addition, so the opponent's weapon is added to an emptied set.
        this.RemoveWeaponAll();
        this.AddWeapon(uad.EnemyWeapon());
        this.RemoveSkillAll();
        // Slots Skill_1 through SpSkill are walked in order. Empty slots and skill id 0 are
        // skipped.
        for (SkillSlot ss = SkillSlot.Skill_1; ss <= SkillSlot.SpSkill; ++ss)
        {
            SkillData skillem = uad.EnemySkill(ss);
            if (skillem.IsExist && skillem.SkillId != 0u)
            {
                this.AddSkill(skillem, true);
            }
        }
        this.enchantData = new EnchantData(uad.EnemyEnchantData());
        // ViewObject is used only when IsView is true; an unviewed human just keeps the changed
        // data.
        if (this.IsView)
        {
            this.ViewObject.ReloadModel();
        }
    }

    /// <summary>
    /// Same conversion as the other overload, but the stats, job, costume, accessory and enchant
    /// come from a saved slot, while the weapon and skills are passed in separately. A null
    /// argSkills leaves the opponent with no skills after RemoveSkillAll.
    /// </summary>
    public void ChangeToEnemyPvP(SaveInfo.SlotPC slot, WeaponData argWeapon, Dictionary<SkillSlot, SkillData> argSkills)
    {
        // Agility feeds speed, Strength feeds stamina and Spirit feeds spirit, each taken from its
        // Now value.
        int newSpeed = slot.GetParam(ParamCode.Agility).Now;
        int newStamina = slot.GetParam(ParamCode.Strength).Now;
        int newSpirit = slot.GetParam(ParamCode.Spirit).Now;
        JobTitle newTitle = slot.Job;
        changeFlag = true;
        this.IsEnemyPvP = true;
        this.IsHide = false;
        if (newTitle != null)
        {
            this.jobTitle = new JobTitle(newTitle);
            if (this.IsHandTitle(JobTitle.Index.People))
            {
                this.Company = HumanData.Group.People;
                this.Profile.IsGraduation = true;
            }
            else if (this.Age >= ProfileData.AgeAdult)
            {
                this.Company = HumanData.Group.Traveler;
                this.Profile.IsGraduation = true;
            }
            else if (this.Age == ProfileData.AgeAdult - 1)
            {
                this.Company = HumanData.Group.School;
                this.Profile.IsGraduation = false;
            }
            else
            {
                this.Company = HumanData.Group.School;
                this.Profile.IsGraduation = false;
            }
        }
        else
        {
            this.CurrentJob = JobTitle.Index.Traveler;
            this.Company = HumanData.Group.Traveler;
            this.Profile.IsGraduation = true;
        }
        this.param[0] = new Param(newSpeed, newSpeed, 0, 0, 0);
        this.param[1] = new Param(newStamina, newStamina, 0, 0, 0);
        this.param[2] = new Param(newSpirit, newSpirit, 0, 0, 0);
        WorldData.Companys.DistributionByNewJob(this, false, false, false);
        setDisableSimleSavePC();
        this.listFriends = null;
        this.friendInfos = null;
        this.costumeData = new CostumeData(slot.CostumeId);
        this.endLicenceCostume = new GameDate();
        this.cacheCostume = null;
        this.accessoryData = slot.Accessory;
        this.RemoveWeaponAll();
        this.AddWeapon(argWeapon);
        this.RemoveSkillAll();
        if (argSkills != null)
        {
            for (SkillSlot ss = SkillSlot.Skill_1; ss <= SkillSlot.SpSkill; ++ss)
            {
                // Slots missing from the dictionary are skipped before indexing, because the
                // indexer would throw KeyNotFoundException for an absent key.
                if (argSkills.ContainsKey(ss))
                {
                    SkillData skillem = argSkills[ss];
                    if (skillem.IsExist && skillem.SkillId != 0u)
                    {
                        this.AddSkill(skillem, true);
                    }
                }
            }
        }
        this.enchantData = new EnchantData(slot.Enchant);
        if (this.IsView)
        {
            this.ViewObject.ReloadModel();
        }
    }

    /// <summary>
    /// Tries to give back a royal-related job. It returns true after setting CurrentJob, or false
    /// with CurrentJob untouched. Checks run in a fixed order and the first match wins. Several
    /// matches set the People job yet still return true, so ChangeToPeople puts those humans in the
    /// Royal group.
    /// </summary>
    private bool recoverRoyal()
    {
        // The successor test comes before the king null check, so it works even when KingData.Data
        // is null.
        if (WorldData.SaveData.KingData.SuccessorId == this.ManId)
        {
            this.CurrentJob = JobTitle.Index.KingSuccessor;
            return true;
        }
        HumanData king = WorldData.SaveData.KingData.Data;
        // Every remaining rule needs a living king record.
        if (king != null)
        {
            HumanData couple = this.GetHusband;
            if (couple != null)
            {
                if (couple.IsKing)
                {
                    this.CurrentJob = JobTitle.Index.KingHusband;
                    return true;
                }
                // The spouse of the successor gets the People job, but the true result still marks
                // the spouse as royal.
                if (couple.ManId == WorldData.SaveData.KingData.SuccessorId)
                {
                    this.CurrentJob = JobTitle.Index.People;
                    return true;
                }
            }
            // Humans sharing the king's home area are judged by old titles and parentage; all
            // others are judged through the prince's family.
            if (this.HomeArea == king.HomeArea)
            {
                if (this.IsHandTitle(JobTitle.Index.KingHusbandOld))
                {
                    this.CurrentJob = JobTitle.Index.KingHusbandOld;
                    return true;
                }
                List<uint> parents = this.profData.Parents;
                if (parents != null && parents.Count > 0)
                {
                    // A match means one of this human's parents is the king, which gives the
                    // KingChild job.
                    if (parents.FindIndex((uint p) => p == king.ManId) >= 0)
                    {
                        this.CurrentJob = JobTitle.Index.KingChild;
                        return true;
                    }
                    // KingChildOld is only tested when the parent list is non-empty, so a human
                    // with no recorded parents cannot regain it here.
                    if (this.IsHandTitle(JobTitle.Index.KingChildOld))
                    {
                        this.CurrentJob = JobTitle.Index.KingChildOld;
                        return true;
                    }
                }
            }
            else
            {
                // A null prince record ends the search with false.
                HumanData prince = WorldData.SaveData.KingData.PrinceData;
                if (prince != null)
                {
                    List<uint> IdList = prince.Profile.Children;
                    if (IdList != null && IdList.Count > 0)
                    {
                        foreach (uint id in IdList)
                        {
                            // A match for either this human or the spouse among the prince's
                            // children gives the People job with a royal result.
                            if (id == this.ManId || (couple != null && id == couple.ManId))
                            {
                                this.CurrentJob = JobTitle.Index.People;
                                return true;
                            }
                        }
                    }
                    // The grandson test is applied to this human first, then to the spouse.
                    if (this.isGrandsonRoyal5590(prince))
                    {
                        this.CurrentJob = JobTitle.Index.People;
                        return true;
                    }
                    if (couple != null && couple.isGrandsonRoyal5590(prince))
                    {
                        this.CurrentJob = JobTitle.Index.People;
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Walks the prince's Brothers in list order and considers only dead ones with a profile. It
    /// returns true at the first such brother born before the prince who is also one of this
    /// human's parents. The scan stops at the first dead brother not born before the prince.
    /// Example: with dead brothers A older, B younger and C older, the scan checks A, stops at B
    /// and never reaches C.
    /// </summary>
    protected bool isGrandsonRoyal5590(HumanData prince)
    {
        if (prince != null)
        {
            List<uint> parents = this.Profile.Parents;
            if (parents != null && parents.Count > 0)
            {
                List<uint> brothers = prince.Profile.Brothers;
                if (brothers != null && brothers.Count > 0)
                {
                    foreach (uint b in brothers)
                    {
                        ProfileData prof = WorldData.FindProfile(b);
                        // Living brothers and ids with no profile are skipped without ending the
                        // scan.
                        if (prof != null && !prof.IsLiving)
                        {
                            // A lower BirthDay.Value counts as an earlier birth here.
                            if (prof.BirthDay.Value < prince.BirthDay.Value)
                            {
                                if (parents.FindIndex((uint p) => p == b) >= 0)
                                {
                                    return true;
                                }
                                continue;
                            }
                            // Leaves the loop at the first dead brother who is not older than the
                            // prince, so later entries are never checked.
                            break;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Demotes to commoner. On resignation the costume is cancelled first. recoverRoyal may set a
    /// royal job, and then the company becomes Royal; otherwise the job and group both become
    /// People.
    /// </summary>
    public void ChangeToPeople(bool resignation = false)
    {
        if (resignation)
        {
            this.cancelCostume();
        }
        changeFlag = true;
        if (this.recoverRoyal())
        {
            this.Company = HumanData.Group.Royal;
        }
        else
        {
            this.CurrentJob = JobTitle.Index.People;
            this.Company = HumanData.Group.People;
        }
        if (this.IsView)
        {
            this.ViewObject.ReloadModel();
        }
        setDisableSimleSavePC();
    }

    /// <summary>
    /// Maps newRank onto a farm job. Rank 0 is the leader, then blocks of CountArank, CountBrank
    /// and CountCrank ranks follow. If those counts were 3, 5 and 10, ranks 1-2 would be
    /// sub-leaders, 3-7 caretakers and 8-17 admins, and rank 18 would change nothing.
    /// </summary>
    public void ChangeToFarmer(int newRank)
    {
        // The president test comes before the rank test. The MasterFarmer title is granted while
        // the job is FarmerLeader, and the final job is Chairperson.
        if (WorldData.Companys.Leaders.TestPresident(this))
        {
            this.CurrentJob = JobTitle.Index.FarmerLeader;
            this.SetTitles(Titles.MasterFarmer);
            this.CurrentJob = JobTitle.Index.Chairperson;
        }
        else if (newRank == 0)
        {
            this.CurrentJob = JobTitle.Index.FarmerLeader;
            this.SetTitles(Titles.MasterFarmer);
        }
        else if (newRank < CompanyFarmer.CountArank)
        {
            this.CurrentJob = JobTitle.Index.FarmerSubLeader;
            this.SetTitles(Titles.MasterFarmer);
        }
        else if (newRank < CompanyFarmer.CountArank + CompanyFarmer.CountBrank)
        {
            this.CurrentJob = JobTitle.Index.FarmerCaretakers;
        }
        else if (newRank < CompanyFarmer.CountArank + CompanyFarmer.CountBrank + CompanyFarmer.CountCrank)
        {
            this.CurrentJob = JobTitle.Index.FarmerAdmin;
        }
        else
        {
            // An out-of-range rank returns before any title, flag, company or rank is set.
            return;
        }
        // Every accepted rank gets BestWorker, in addition to MasterFarmer for the top three jobs.
        this.SetTitles(Titles.BestWorker);
        changeFlag = true;
        this.Company = HumanData.Group.Farmer;
        this.Rank = newRank;
        // Achievements build on each other: a higher job also completes those of the lower jobs.
        // FarmerAdmin completes none. Here setDisableSimleSavePC runs only for the player.
        if (this.IsPlayer)
        {
            WorldData.SaveData.PlayersLog.AddJob();
            switch (this.CurrentJob)
            {
                case JobTitle.Index.Chairperson:
                    WorldData.Achievement.SetComplete(AchievementData.Kind.FarmerSenior);
                    WorldData.Achievement.SetComplete(AchievementData.Kind.FarmerVice);
                    WorldData.Achievement.SetComplete(AchievementData.Kind.FarmerLeader);
                    WorldData.Achievement.SetComplete(AchievementData.Kind.Chairman);
                    break;
                case JobTitle.Index.FarmerLeader:
                    WorldData.Achievement.SetComplete(AchievementData.Kind.FarmerSenior);
                    WorldData.Achievement.SetComplete(AchievementData.Kind.FarmerVice);
                    WorldData.Achievement.SetComplete(AchievementData.Kind.FarmerLeader);
                    break;
                case JobTitle.Index.FarmerSubLeader:
                    WorldData.Achievement.SetComplete(AchievementData.Kind.FarmerSenior);
                    WorldData.Achievement.SetComplete(AchievementData.Kind.FarmerVice);
                    break;
                case JobTitle.Index.FarmerCaretakers:
                    WorldData.Achievement.SetComplete(AchievementData.Kind.FarmerSenior);
                    break;
            }
            setDisableSimleSavePC();
        }
        if (this.IsView)
        {
            this.ViewObject.ReloadModel();
        }
    }

    /// <summary>
    /// Gunner counterpart of ChangeToFarmer. Rank 0 is the master, ranks below CountExective are
    /// leaders, and the next CountMember ranks are plain gunners. Higher ranks return without
    /// change. The president test wins over rank and ends at the Chairperson job.
    /// </summary>
    public void ChangeToGunner(int newRank)
    {
        if (WorldData.Companys.Leaders.TestPresident(this))
        {
            this.CurrentJob = JobTitle.Index.GunnerMaster;
            this.CurrentJob = JobTitle.Index.Chairperson;
        }
        else if (newRank == 0)
        {
            this.CurrentJob = JobTitle.Index.GunnerMaster;
        }
        else if (newRank < CompanyGunner.CountExective)
        {
            this.CurrentJob = JobTitle.Index.GunnerLeader;
        }
        else if (newRank < CompanyGunner.CountExective + CompanyGunner.CountMember)
        {
            this.CurrentJob = JobTitle.Index.Gunner;
        }
        else
        {
            return;
        }
        changeFlag = true;
        this.Company = HumanData.Group.Gunner;
        this.Rank = newRank;
        this.SetTitles(Titles.Gunner);
        // The human is taken off the gunner candidate list before redistribution, now that the job
        // is held.
        WorldData.Companys.Gunners.DelCandidate(this);
        WorldData.Companys.DistributionByNewJob(this, false, false, false);
        if (this.IsPlayer)
        {
            WorldData.SaveData.PlayersLog.AddJob();
            // A plain Gunner completes the Gunner achievement rather than GunnerSenior; the higher
            // jobs complete all senior achievements beneath them.
            switch (this.CurrentJob)
            {
                case JobTitle.Index.Chairperson:
                    WorldData.Achievement.SetComplete(AchievementData.Kind.GunnerSenior);
                    WorldData.Achievement.SetComplete(AchievementData.Kind.GunnerLeader);
                    WorldData.Achievement.SetComplete(AchievementData.Kind.Chairman);
                    break;
                case JobTitle.Index.GunnerMaster:
                    WorldData.Achievement.SetComplete(AchievementData.Kind.GunnerSenior);
                    WorldData.Achievement.SetComplete(AchievementData.Kind.GunnerLeader);
                    break;
                case JobTitle.Index.GunnerLeader:
                    WorldData.Achievement.SetComplete(AchievementData.Kind.GunnerSenior);
                    break;
                case JobTitle.Index.Gunner:
                    WorldData.Achievement.SetComplete(AchievementData.Kind.Gunner);
                    break;
            }
        }
        if (this.IsView)
        {
            this.ViewObject.ReloadModel();
        }
        setDisableSimleSavePC();
    }

    /// <summary>
    /// Makes the job point record lazily. If it already exists, only its yearly part is reset, so
    /// the object is reused.
    /// </summary>
    private void createJobPoint()
    {
        if (this.jobPoint == null)
        {
            this.jobPoint = new EarnedPoints();
        }
        else
        {
            this.jobPoint.ResetYear();
        }
    }

    /// <summary>
    /// Settles a traveler in WorldData.FreeHouse as a commoner. It returns false without any change
    /// when the human is not a traveler or no free house is enabled.
    /// </summary>
    public bool ChangeFromTravelerToPeople()
    {
        if (this.IsTraveler)
        {
        }
        else
        {
            return false;
        }
        AreaName free = WorldData.FreeHouse;
        if (free.IsEnable())
        {
            // peopleDays is decremented once per day by ToZeroImpression until it reaches zero.
            this.peopleDays = 2;
            changeFlag = true;
            this.Familys.ChangeHome(free);
            this.CurrentJob = JobTitle.Index.People;
            this.Company = HumanData.Group.People;
            // Job, local match and total match point records are made or reset after the job
            // switch, so the new commoner starts with fresh tallies.
            this.createJobPoint();
            this.createLocalMatchPoint();
            this.createTotalMatchPoint();
            WorldData.FarmDatas.HaveOwn(this, true);
            if (this.IsPlayer)
            {
                WorldData.SaveData.PlayersLog.AddNewPeople();
            }
            WorldData.CleanInchikiList();
            if (this.IsView)
            {
                this.ViewObject.ReloadModel();
            }
            setDisableSimleSavePC();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Acts only when today's ValueDay is 0. Adults archive their tournament points, then reset
    /// their local job and explore points and remake the local match point. Students reset explore
    /// and school points. Other humans are left as they are.
    /// </summary>
    public void ResetLocalPoint1st()
    {
        int discipleness = WorldData.SaveData.Today.ValueDay;
        if (discipleness != 0)
        {
            return;
        }

        if (IsAdult)
        {
            // Pushed before createLocalMatchPoint, so TournamentWinPoint is recorded before its
            // record is remade.
            WorldData.PushLocalMatchOld(ManId, this.TournamentWinPoint);
            if (jobPoint != null)
            {
                jobPoint.ResetLocal();
            }
            if (explorePoint != null)
            {
                explorePoint.ResetLocal();
            }
            this.createLocalMatchPoint();
        }
        else if (IsStudent)
        {
            if (explorePoint != null)
            {
                explorePoint.ResetLocal();
            }
            if (schoolPoint != null)
            {
                schoolPoint.ResetLocal();
            }
        }
    }

    /// <summary>
    /// True only when the human is married and the last child exists as a living animal with human
    /// data at Age 0. decLife1day uses it to decide whether a pregnancy keeps its protection.
    /// </summary>
    private bool testSafePregnancyLife()
    {
        if (IsMarriaged)
        {
            uint lastChildID = Familys.GetLastChildID;
            if (lastChildID != 0u)
            {
                AnimalData data = WorldData.FindAnimal(lastChildID);
                if (data != null)
                {
                    HumanData child = data.GetHuman;
                    if (child != null && child.Age == 0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Sets the Pregnant flag again when the last child's profile shows Age 0 and IsLiving false.
    /// The test uses FindProfile, not FindAnimal, so the child need not exist as an animal.
    /// </summary>
    public void RecoverPregnant3619()
    {
        if (IsMarriaged)
        {
            uint lastChildID = Familys.GetLastChildID;
            if (lastChildID != 0u)
            {
                ProfileData child = WorldData.FindProfile(lastChildID);
                if (child != null && child.Age == 0 && !child.IsLiving)
                {
                    setHumanFlags(humanFlags.Pregnant);
                }
            }
        }
    }

    /// <summary>
    /// Clears this human's pregnancy and baby flags and the pregnancy reports shared with the
    /// spouse in both directions. Then it clears reports held by friends, and sets changeFlag at
    /// the end.
    /// </summary>
    public void CleanPregnancyFlag()
    {
        this.clrHumanFlags(humanFlags.Pregnant);
        this.ClrHaveBaby();
        HumanData couple = this.GetHusband;
        if (couple != null)
        {
            this.cleanReportPregnancy(couple);
            couple.cleanReportPregnancy(this);
        }
        if (this.friendInfos != null)
        {
            for (int fg = 0; fg < this.friendInfos.Length; fg++)
            {
                if (this.friendInfos[fg].IsExist)
                {
                    AnimalData guest = this.friendInfos[fg].Data;
                    if (guest != null && guest.IsHuman)
                    {
                        HumanData hostguest = guest.GetHuman;
                        if (hostguest != null)
                        {
                            // The spouse is skipped here because both sides of its report were
                            // already cleared above.
                            if (couple != null && couple.ManId == hostguest.ManId)
                            {
                            }
                            else if (!hostguest.IsFemale || !hostguest.IsPregnancy)
                            {
                                // A friend who is a pregnant female keeps her report; any other
                                // friend has its report of this human cleared and the friend
                                // entry's flag reset.
                                hostguest.cleanReportPregnancy(this);
                                this.friendInfos[fg].ResetPregnancyReportFlag();
                            }
                        }
                    }
                }
            }
        }
        changeFlag = true;
    }

    /// <summary>
    /// Takes one point of daily Life, then applies protections and penalties to adults who are not
    /// in critical condition. A safe pregnancy floors Life at 4 * GameDate.LimitDay. An unsafe one
    /// clears the pregnancy; at age 25-29 Life is halved and at 30 or older it drops to zero.
    /// Example: Life 41 at age 27 becomes 40, then 20.
    /// </summary>
    private void decLife1day()
    {
        this.Life--;
        if (this.IsAdult && !this.IsCriticalCondition)
        {
            if (this.IsPregnancy)
            {
                if (this.testSafePregnancyLife())
                {
                    int endurance = 4 * GameDate.LimitDay;
                    if (this.Life < endurance)
                    {
                        this.Life = endurance;
                    }
                }
                else
                {
                    this.CleanPregnancyFlag();
                    if (this.Age >= 25)
                    {
                        if (this.Age < 30)
                        {
                            this.Life /= 2;
                        }
                        else
                        {
                            this.Life = 0;
                        }
                    }
                    return;
                }
            }
            else if (this.Age <= GameDate.BaseLimitAge)
            {
                // A non-pregnant adult at or below BaseLimitAge whose Life falls below half of
                // LimitDay gains one full LimitDay, if TestCountPeople allows it for the current
                // company.
                int lifeBoundary = GameDate.LimitDay / 2;
                if (this.Life < lifeBoundary)
                {
                    if (WorldData.Companys.TestCountPeople(this.Company))
                    {
                        this.Life += GameDate.LimitDay;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Daily rollover, skipped entirely for PvP opponents. The order matters: today's date is ended
    /// before TomorrowDate replaces TodayDate, and Life drops before the calendar-day events run.
    /// </summary>
    public override void ToZeroImpression()
    {
        if (IsEnemyPvP)
        {
            return;
        }
        base.ToZeroImpression();
        // Counts peopleDays down to zero and no further.
        if (this.peopleDays != 0)
        {
            this.peopleDays--;
        }
        if (this.IsNewPeople)
        {
            WorldData.Companys.Traveler.SetupDefaultLife(this);
        }
        if (this.TodayDate != null)
        {
            // The day's date is closed from the side this human took, leader or chaser, before it
            // is replaced.
            if (this.IsDateLeader)
            {
                this.EndDateMarkLeader(0u);
            }
            else if (this.IsDateChaser)
            {
                this.EndDateMarkChaser(0u);
            }
        }
        this.countLover = -1;
        this.TodayDate = this.TomorrowDate;
        this.TomorrowDate = null;
        if (!IsEnemyPvP)
        {
            this.decLife1day();
        }
        this.decMotyuCount();
        changeFlag = true;
        this.personality.Reset();
        this.IsFinishedVoteM = false;
        this.IsFinishedVoteF = false;
        // Calendar events keyed on today's ValueDay: day 0 removes every item 100 held by an NPC,
        // day 4 gives one item 200 to adult non-player residents, and day 19 calls clearEnaChild.
        switch (WorldData.SaveData.Today.ValueDay)
        {
            case 0:
                if (!IsPlayer)
                {
                    int clrCount = this.CountItem(100u);
                    if (clrCount > 0)
                    {
                        AddItem(100u, -clrCount, false);
                    }
                }
                break;
            case 4:
                if (this.IsAdult && !this.IsPlayer && !this.IsTraveler)
                {
                    this.AddItem(200u, 1, false);
                }
                break;
            case 19:
                this.clearEnaChild();
                break;
        }
        // Runs every day, before babies are revealed and schooling is updated.
        CancelTogetherDungeon(null, true);
        // A hidden baby born before today is unhidden if already of adult or student status;
        // otherwise ChangeToBaby is called.
        if (IsBaby && IsHide && BirthDay.Value < WorldData.SaveData.Today.Value)
        {
            if (IsAdult || IsStudent)
                IsHide = false;
            else
                ChangeToBaby();
        }
        // After GraduationDay, adult-age students still in the School group graduate, and
        // student-age humans with no group and no admission are enrolled.
        if (WorldData.SaveData.Today.ValueDay > GameDate.GraduationDay)
        {
            if (Profile.IsAdultAge && Company == Group.School && Profile.IsStudent)
            {
                ChangeToAdult();
            }
            else if (Profile.IsStudentAge && Company == Group.Unknown && !Profile.IsAdmission)
            {
                ChangeToStudent();
            }
        }
        HumanData player = WorldData.PlayerData;
        // Rival gear is left alone while the player is a child, traveler, king or temple member.
        // Otherwise a rival in a fight gets new weapon and skills when RangeRandom returns below
        // 20 of its 0-1000 range, about a 2 percent chance.
        if (player.IsChild || player.IsTraveler || player.IsKing || player.IsTemple)
        {
        }
        else if (WorldData.Companys.Rivals.IsFightRival(this) && UnityUtility.RangeRandom(0, 1000) < 20)
        {
            WorldData.Companys.Rivals.UpdateWeapon(this);
            WorldData.Companys.Rivals.UpdateSkill(this);
        }
        if (!this.IsPlayer && this.IsAdult)
        {
            this.updateFaceStar();
            if (!this.IsActive)
            {
                // An inactive NPC adult with no table food in the bag who is hungry gets a random
                // adult, non-event table food. It gets 3 when IsZeroHungry, 2 when IsTalkHungry
                // and otherwise 1.
                ItemData exist_food_item = this.FindBagItem((ItemData f) => f.Count > 0 && f.IsTableFood);
                if (!exist_food_item.IsExist && this.IsHungry)
                {
                    List<MasterItem> list = Master.Item.FindAll((MasterItem m) => m.IsTableFood && m.IsAdult && !m.IsEvent);
                    if (list != null && list.Count > 0)
                    {
                        // The bag is trimmed first so a full bag has room for the food added
                        // below.
                        this.CleanBagNPC();
                        exist_food_item = new ItemData(list[UnityUtility.RangeRandom(0, list.Count)].Id, 1);
                        int add_cnt;
                        if (IsZeroHungry)
                        {
                            add_cnt = 3;
                        }
                        else if (IsTalkHungry)
                        {
                            add_cnt = 2;
                        }
                        else
                        {
                            add_cnt = 1;
                        }
                        this.AddItem(exist_food_item.Id, add_cnt, false);
                    }
                }
            }
            if (this.IsMarriaged)
            {
                KitchenData.MakeMaterialCook(this);
            }
        }
        // NPC adults and students with no weapon, a null skill array or fewer than 3 skills are
        // re-equipped through DistributionByNewJob with its first flag true.
        if (!this.IsPlayer)
        {
            if (this.IsAdult || this.IsStudent)
            {
                if (!this.Weapon.IsExist || this.Skills == null || this.Skills.Length < 3)
                {
                    WorldData.Companys.DistributionByNewJob(this, true, false, false);
                }
            }
        }
        // An NPC still marked as in a dungeon at day change is moved back to its home area.
        if (!this.IsPlayer && this.IsDungeon)
        {
            this.ChangeCurrentArea(this.HomeArea, true);
        }
    }

    /// <summary>
    /// Picks a random bag item to discard from generic bag items that cannot be delivered and are
    /// not lunches. Gifts are dropped from the choice whenever a non-gift exists, so a gift is
    /// picked only when all candidates are gifts. With no candidate it returns ItemData.None.
    /// </summary>
    private ItemData unneededItem
    {
        get
        {
            List<ItemData> unneeded = this.FindBagItemList((ItemData f) => f.Attribute == ItemAttribute.Bag && f.Type == ItemType.Generic && !f.IsCanDelivery(ItemPointType.Delivery) && !f.IsLunch);
            if (unneeded != null && unneeded.Count > 0)
            {
                if (unneeded.FindIndex((ItemData f) => !f.IsGift) >= 0)
                {
                    unneeded.RemoveAll((ItemData f) => f.IsGift);
                }
                return unneeded[UnityUtility.RangeRandom(0, unneeded.Count)];
            }
            return ItemData.None;
        }
    }

    /// <summary>
    /// Acts only when the bag count has reached limitBag, and removes at most one item kind per
    /// call. It first tries to sell through ShopData. Failing that, it discards the whole stack
    /// from unneededItem. As a last resort it discards the first stack with a positive count that
    /// is not food, in dictionary enumeration order.
    /// </summary>
    public void CleanBagNPC()
    {
        if (this.bagItems != null && this.bagItems.Count >= this.limitBag)
        {
            if (!ShopData.ChoiceItemAndSale(this))
            {
                ItemData unneeded = this.unneededItem;
                if (unneeded.IsExist)
                {
                    this.AddItem(unneeded.Id, -unneeded.Count, false);
                }
                else
                {
                    foreach (KeyValuePair<uint, int> item in this.bagItems)
                    {
                        if (item.Value > 0)
                        {
                            if (Master.GetItemRecord(item.Key).Type != ItemType.Food)
                            {
                                this.AddItem(item.Key, -item.Value, false);
                                // The break right after AddItem ends the enumeration, so a change
                                // AddItem makes to bagItems is never followed by another step of
                                // the same loop.
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    public void BoostFoodNPC(ItemData mat1, ItemData mat2)
    {
        // Called twice because each call removes at most one item kind, which makes room for both
        // materials added below.
        this.CleanBagNPC();
        this.CleanBagNPC();
        if (mat1.IsExist)
        {
            this.AddItem(mat1);
        }
        if (mat2.IsExist)
        {
            this.AddItem(mat2);
        }
    }

    /// <summary>
    /// After the base rescue, a stopped date leader away from its goal resumes walking, and so does
    /// any stopped human in an entrance area.
    /// </summary>
    protected override void rescueStopWalk()
    {
        base.rescueStopWalk();
        if (this.IsStoppedWalk)
        {
            if (this.IsDateLeader)
            {
                if (!AreaNameExt.IsEqual(this.NowArea, this.GoalArea))
                {
                    this.ResumeWalk();
                }
            }
            if (AreaData.IsEntranceArea(this.NowArea))
            {
                this.ResumeWalk();
            }
        }
    }

    /// <summary>
    /// Per-tick NPC step. rescueStopWalk and TestOutLicence run before any early return. Babies are
    /// kept in the bed area, party members and humans waiting in a dungeon area take the dungeon
    /// paths, and hidden humans move by area. Any other human is updated through actionData. It
    /// returns false on every early path.
    /// </summary>
    public override bool UpdateActionNPC(bool hide)
    {
        this.rescueStopWalk();
        this.TestOutLicence();
        if (!this.IsLiving || this.IsManual || this.IsEvent)
        {
            return false;
        }
        if (this.IsView && this.IsStoppedWalk && this.ViewObject.IsCalled)
        {
            return false;
        }
        if (this.IsBaby)
        {
            if (AreaNameExt.IsEqual(NowArea, BedArea) == false)
            {
                this.ChangeCurrentArea(BedArea, true);
            }
            return false;
        }
        if (this.IsDungeon)
        {
            this.thinkDungeonParty();
            return false;
        }
        if (AreaData.IsDungeon(this.NowArea))
        {
            this.thinkDungeonReady();
            return false;
        }
        if (hide)
        {
            // A hidden NPC at home, not on a date, whom the player is talking to is not moved by
            // HideMoverArea.
            if (!this.IsPlayer && this.IsArrivedHome && !this.IsDate && WorldData.PlayerData.actionData.TalkWho == this.ManId)
            {
                return false;
            }
            return this.actionData.HideMoverArea(this);
        }
        return this.actionData.UpdateNPC(this);
    }

    /// <summary>
    /// Heads for a random dungeon picked by AreaData; it returns false when none is chosen and
    /// otherwise returns the result of StartFreeMove.
    /// </summary>
    private bool goDungeon()
    {
        AreaName area = AreaData.ChoiceRandomDungeon(this);
        if (area != AreaName.unknown)
        {
            return this.StartFreeMove(area);
        }
        return false;
    }

    /// <summary>
    /// A party member uses the leader's TogetherDungeon, and a leader with members uses its own.
    /// The action is set only when the area is enabled.
    /// </summary>
    public bool GoTogetherDungeon()
    {
        AreaName dungeon = AreaName.unknown;
        if (this.IsDungeonMember)
        {
            HumanData leader = this.dungeonLeader.Data;
            if (leader != null)
            {
                dungeon = leader.TogetherDungeon;
            }
        }
        else if (this.dungeonMember != null && this.dungeonMember.Count > 0)
        {
            dungeon = this.TogetherDungeon;
        }
        if (dungeon.IsEnable())
        {
            this.setActionData(dungeon);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only a Ready party led by this human acts. wait starts at 3 minus the current hour. It is 0
    /// when preference passes, and one less for a positive leader. Being stopped for 3 or more sets
    /// it to 0. The party departs once MembersCount reaches wait. Example: at hour 1 a positive
    /// leader gets wait 1, so one member is enough.
    /// </summary>
    protected override void thinkDungeonParty()
    {
        PartyManager.PartyData party = this.findDungeonParty();
        if (party != null)
        {
            HumanData leader = party.Leader;
            switch (party.PartyResult)
            {
                case PartyManager.PartyData.Result.Ready:
                    int stop = this.StoppedTime(WorldData.SaveData.Today);
                    if (leader != null && leader.ManId == this.ManId)
                    {
                        int wait = 3 - (int)WorldData.SaveData.Today.ValueHour;
                        if (ActionData.TestPreference(this, false))
                        {
                            wait = 0;
                        }
                        else if (this.IsPositive)
                        {
                            wait--;
                        }
                        if (stop >= 3)
                        {
                            wait = 0;
                        }
                        if (party.MembersCount >= wait)
                        {
                            if (WorldData.DungeonPartys.Departure(party))
                            {
                                if (!this.IsPlayer && this.IsGunner)
                                {
                                    // A departing NPC gunner is topped up to 10 of item 3803;
                                    // holding 4 adds 6.
                                    int stockOut = 10 - this.CountItem(3803u);
                                    if (stockOut > 0)
                                    {
                                        AddItem(3803u, stockOut, false);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case PartyManager.PartyData.Result.Explore: break;
                case PartyManager.PartyData.Result.Finished: break;
                default: break;
            }
        }
    }

    /// <summary>
    /// Returns true when it handled this human as a leader or member of a planned party, even if no
    /// party was joined. A rescue case first resets the action and leaves any old party. Plain
    /// humans return false, so thinkDungeonReady falls through to free matching.
    /// </summary>
    public bool MakeDungeonTeam()
    {
        if (this.IsRescue5556())
        {
            this.ResetAction();
            PartyManager.PartyData oldpd = WorldData.DungeonPartys.Find(this.ManId);
            if (oldpd != null)
            {
                oldpd.Exit(this.ManId);
            }
            return true;
        }
        List<PartyManager.PartyData> joinParty = null;
        if (this.dungeonMember != null && this.dungeonMember.Count > 0)
        {
            if (AreaNameExt.IsEqual(this.NowArea, (AreaName)this.wantDungeon))
            {
                // When the player is among the planned members, this human only joins a free party
                // that holds the player and is led by the player; otherwise it creates a new party
                // at the wanted dungeon.
                if (this.dungeonMember.FindIndex(p => p.Data.IsPlayer) >= 0)
                {
                    joinParty = WorldData.DungeonPartys.ScanFreeParty(this.NowArea);
                    if (joinParty != null)
                    {
                        PartyManager.PartyData pd = joinParty.Find(p => p.ActiveMember.FindIndex(a => a.IsPlayer) >= 0);
                        if (pd != null)
                        {
                            if (pd.Leader != null)
                            {
                                if (pd.Leader.IsPlayer)
                                {
                                    if (WorldData.DungeonPartys.AddParty(pd.Leader, this))
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (WorldData.DungeonPartys.CreateParty(this.NowArea, this) != null)
                    {
                    }
                }
            }
            return true;
        }
        else if (this.dungeonLeader != null)
        {
            HumanData member = this.dungeonLeader.Data;
            if (member != null)
            {
                if (AreaNameExt.IsEqual(this.NowArea, member.TogetherDungeon))
                {
                    joinParty = WorldData.DungeonPartys.ScanFreeParty(this.NowArea);
                    if (joinParty != null)
                    {
                        // The member looks for a free party holding its planned leader and joins
                        // through that party's current leader.
                        PartyManager.PartyData pd = joinParty.Find(p => p.ActiveMember.FindIndex(a => a.Who == this.dungeonLeader.Who) >= 0);
                        if (pd != null)
                        {
                            member = pd.Leader;
                            if (member != null)
                            {
                                if (WorldData.DungeonPartys.AddParty(member, this))
                                {
                                }
                            }
                        }
                    }
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when this human's current party contains a human who is not in the leader's
    /// dungeonMember list. Without a party it is false.
    /// </summary>
    private bool testDungeonCancel(HumanData leader)
    {
        PartyManager.PartyData pmd = WorldData.DungeonPartys.Find(this.ManId);
        if (pmd != null)
        {
            foreach (PartyManager.PartyData.PartyMember p in pmd.Members)
            {
                if (p != null && p.Who != 0u)
                {
                    AnimalData data = p.GetData;
                    if (data != null && data.IsHuman)
                    {
                        if (leader.dungeonMember.FindIndex(m => m.Who == p.Who) < 0)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Decides whether a planned dungeon outing has broken down. A leader away from the wanted
    /// dungeon, or a leader whose party holds outsiders, counts as broken. A member away from the
    /// leader's dungeon, or whose party holds outsiders, also counts.
    /// </summary>
    public bool IsRescue5556()
    {
        if (this.dungeonMember != null && this.dungeonMember.Count > 0)
        {
            if (AreaNameExt.IsEqual(this.NowArea, (AreaName)this.wantDungeon))
            {
                if (this.testDungeonCancel(this))
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        if (this.dungeonLeader != null)
        {
            HumanData member = this.dungeonLeader.Data;
            if (member != null)
            {
                if (AreaNameExt.IsEqual(this.NowArea, member.TogetherDungeon))
                {
                    if (this.testDungeonCancel(member))
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Runs while waiting in a dungeon area. At midnight, on a passing preference test, in a rescue
    /// case, or after being stopped for 3 or more, the human steps out to the exit area. Otherwise
    /// planned parties go through MakeDungeonTeam. Others try free parties once they have been
    /// stopped for 1 or more.
    /// </summary>
    private void thinkDungeonReady()
    {
        int stop = this.StoppedTime(WorldData.SaveData.Today);
        if (WorldData.SaveData.Today.IsMidNight || ActionData.TestPreference(this, false) || this.IsRescue5556() || stop >= 3)
        {
            AreaName outdoor = LinkAreaData.GetExitArea(this.NowArea);
            if (outdoor.IsEnable())
            {
                // leave is computed before NowArea changes. Only a human whose goal was this
                // dungeon area resets its action and cancels its party place.
                bool leave = (this.NowArea == this.GoalArea) ? true : false;
                this.NowArea = outdoor;
                if (leave)
                {
                    this.ResetAction();
                    if (this.IsDungeon)
                    {
                        PartyManager.PartyData pd = WorldData.DungeonPartys.Find(this.ManId);
                        if (pd != null)
                        {
                            pd.CancelEnd(this);
                        }
                    }
                }
            }
        }
        else
        {
            List<PartyManager.PartyData> joinParty = null;
            if (this.MakeDungeonTeam())
            {
                return;
            }
            else
            {
                List<AnimalData> wait = WorldData.GetDungeonWaitFreeAnimals(this.NowArea);
                // Five or more free animals waiting here count as one extra stop, so a human can
                // start matching without having been stopped.
                if (wait != null && wait.Count >= 5)
                {
                    stop++;
                }
            }
            if (stop >= 1)
            {
                if (joinParty == null)
                {
                    joinParty = WorldData.DungeonPartys.ScanFreeParty(this.NowArea);
                    if (joinParty != null)
                    {
                        // Parties containing a planned leader or member are removed, so free
                        // humans do not break into planned groups.
                        joinParty.RemoveAll(pd => pd.ActiveMember.FindIndex(pm => pm.GetHuman != null && (pm.GetHuman.IsDungeonLeader || pm.GetHuman.IsDungeonMember)) >= 0);
                    }
                }
                if (joinParty != null)
                {
                    // The player's party is tried first; other parties are tried in list order
                    // only when at least 2 candidates remain.
                    PartyManager.PartyData pd = joinParty.Find(p => p.IsPlayersParty);
                    if (pd != null)
                    {
                        HumanData member = pd.Leader;
                        if (member != null)
                        {
                            if (WorldData.DungeonPartys.AddParty(member, this))
                            {
                                return;
                            }
                        }
                    }
                    if (joinParty.Count >= 2)
                    {
                        foreach (PartyManager.PartyData p in joinParty)
                        {
                            HumanData member = p.Leader;
                            if (member != null)
                            {
                                if (WorldData.DungeonPartys.AddParty(member, this))
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
                // When no join succeeds, this human creates a new party at the current area.
                if (WorldData.DungeonPartys.CreateParty(this.NowArea, this) != null)
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// True when the goal area is enabled and TestHome accepts it.
    /// </summary>
    public bool IsGoHome
    {
        get
        {
            AreaName go = this.GoalArea;
            if (go.IsEnable())
            {
                return this.TestHome(go);
            }
            return false;
        }
    }

    /// <summary>
    /// A bed is needed at night or when home restraint applies.
    /// </summary>
    private bool isNeedBed
    {
        get
        {
            return (WorldData.SaveData.Today.IsNight || this.IsHomeRestraint) ? true : false;
        }
    }

    /// <summary>
    /// Returns false when already home; otherwise it returns whether a move home was set.
    /// </summary>
    public bool GoHome()
    {
        if (!this.IsArrivedHome)
        {
            return this.setActionData(this.HomeArea);
        }
        return false;
    }

    /// <summary>
    /// At home and on the bed area it starts sleeping. At home elsewhere it walks to the bed area.
    /// Away from home it first heads home through GoHome.
    /// </summary>
    private bool goBed()
    {
        if (this.IsArrivedHome)
        {
            if (this.BedArea.IsEqual(this.NowArea))
            {
                return this.StartSleep();
            }
            else
            {
                return this.setActionData(this.BedArea);
            }
        }
        return this.GoHome();
    }

    /// <summary>
    /// Exposes the stored dateMode value as the DateType enum.
    /// </summary>
    public HumanData.DateType NowDateType
    {
        get
        {
            return (HumanData.DateType)this.dateMode;
        }
    }
}
