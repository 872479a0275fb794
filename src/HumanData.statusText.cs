/*
 * Builds the short status labels shown for a villager; each property returns a localized text from
 * SystemTextExt, or null when nothing applies. Date, match, marriage, funeral, happiness, smell
 * and hunger are each settled by a priority chain, so only the first matching condition gives its
 * label. The funeral part also keeps mourning state. decMotyuCount counts leftMotyuDays down and
 * raises it when TomorrowDead names someone close, by an amount set by how close they are, and
 * isMotyu reads that counter. testNearFamily is the shared closeness test behind the today and
 * tomorrow funeral checks.
 */
using System.Collections.Generic;

public partial class HumanData : AnimalData
{
    /// <summary>
    /// A date arranged for today wins over one for tomorrow. A date record whose Data is null
    /// counts as no date.
    /// </summary>
    public string StrStatusDate
    {
        get
        {
            string text = null;
            if (TodayDate != null && TodayDate.Data != null)
            {
                text = SystemTextExt.GetText(SystemText.TodayDateLabel);
            }
            else if (TomorrowDate != null && TomorrowDate.Data != null)
            {
                text = SystemTextExt.GetText(SystemText.TomorrowDateLabel);
            }
            return text;
        }
    }

    /// <summary>
    /// Today's fight wins over tomorrow's, and both come from IsTodayFight and IsTomorrowFight.
    /// Because they read the schedules, each call queries the fight companies again.
    /// </summary>
    public string StrStatusMatch
    {
        get
        {
            if (IsTodayFight)
            {
                return SystemTextExt.GetText(SystemText.TodayBattleLabel);
            }
            if (IsTomorrowFight)
            {
                return SystemTextExt.GetText(SystemText.TomorrowBattleLabel);
            }
            return null;
        }
    }

    /// <summary>
    /// A female villager checks herself. For a male, the person returned by GetHusband is checked
    /// in her place. The result is true when that person is pregnant and any child ID resolves to
    /// an unborn HumanData whose DiffDay from today to its BirthDay is 1 to 5, e.g. 3 counts but 0
    /// or 6 does not.
    /// </summary>
    public bool TestNearBorn
    {
        get
        {
            HumanData wife = this;
            if (IsMale)
            {
                wife = GetHusband;
            }
            if (wife != null && wife.IsPregnancy)
            {
                List<uint> list = wife.Familys.GetChildrenID;
                if (list != null && list.Count > 0)
                {
                    // IDs that no longer resolve, non-human entries and already-born children are
                    // skipped. The first child in range ends the search.
                    foreach (uint who in list)
                    {
                        AnimalData child = WorldData.FindAnimal(who);
                        if (child != null)
                        {
                            HumanData baby = child.GetHuman;
                            if (baby != null && baby.IsFetus)
                            {
                                int diff = GameDate.DiffDay(WorldData.SaveData.Today, baby.BirthDay);
                                if (diff > 0 && diff <= 5)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// A married man can only get the new-marriage label. A married woman is checked in order:
    /// giving birth today, birth near, pregnancy reported, then new marriage. An unmarried villager
    /// gets the engaged label only if adult and engaged.
    /// </summary>
    public string StrStatusMarriage
    {
        get
        {
            string text = null;
            if (IsMarriaged)
            {
                if (IsMale)
                {
                    if (IsNewMarriage)
                    {
                        text = SystemTextExt.GetText(SystemText.NewMarryLabel);
                    }
                }
                else if (IsHaveBaby)
                {
                    text = SystemTextExt.GetText(SystemText.TodayHaveBaby);
                }
                else if (TestNearBorn)
                {
                    text = SystemTextExt.GetText(SystemText.NearHaveBaby);
                }
                else
                {
                    HumanData husband = GetHusband;
                    if (husband != null)
                    {
                        // The pregnancy label needs the pregnancy to be reported between the
                        // couple in either direction. A woman whose husband cannot be found gets
                        // no label at all.
                        if (IsPregnancy && (IsAlreadyReportPregnancy(husband, true) || husband.IsAlreadyReportPregnancy(this, true)))
                        {
                            text = SystemTextExt.GetText(SystemText.PregnancyLabel);
                        }
                        else if (IsNewMarriage)
                        {
                            text = SystemTextExt.GetText(SystemText.NewMarryLabel);
                        }
                    }
                }
            }
            else if (IsAdult && IsEngaged)
            {
                text = SystemTextExt.GetText(SystemText.EngagedLabel);
            }
            return text;
        }
    }

    /// <summary>
    /// Closeness test for funerals: sharing a HomeArea, any relation whose numeric value is at most
    /// 23, or a fiance, lover or best friend. A relation value of 0 is treated as no relation.
    /// </summary>
    private bool testNearFamily(HumanData man)
    {
        if (HomeArea == man.HomeArea)
        {
            return true;
        }

        BloodData.Relation rel = BloodData.GetRelation(Profile, man.Profile);
        if (rel != 0)
        {
            if ((int)rel <= 23)
            {
                return true;
            }
            switch (rel)
            {
                case BloodData.Relation.Fiance:
                case BloodData.Relation.Lover:
                case BloodData.Relation.BestFriend:
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the person in TodayDead passes testNearFamily; a null entry or null Data gives
    /// false.
    /// </summary>
    private bool isTodayFuneral
    {
        get
        {
            if (WorldData.SaveData.TodayDead != null)
            {
                HumanData man = WorldData.SaveData.TodayDead.Data;
                if (man != null && testNearFamily(man))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Same test for TomorrowDead. StrStatusFuneral shows its label only at night.
    /// </summary>
    private bool isTomorrowFuneral
    {
        get
        {
            if (WorldData.SaveData.TomorrowDead != null)
            {
                HumanData clr = WorldData.SaveData.TomorrowDead.Data;
                if (clr != null && testNearFamily(clr))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Mourning lasts while leftMotyuDays is above zero.
    /// </summary>
    private bool isMotyu
    {
        get
        {
            return (leftMotyuDays > 0) ? true : false;
        }
    }
    /// <summary>
    /// First counts mourning down by one, never below zero. Then, if TomorrowDead names someone, it
    /// works out how many days to mourn them. A housemate or a relation value of 14 or below gets
    /// GameDate.LimitDay. Values 15 to 23, the listed in-law relations, and a fiance, lover or best
    /// friend get 5. Anyone else gets 0.
    /// </summary>
    private void decMotyuCount()
    {
        if (leftMotyuDays > 0)
        {
            leftMotyuDays--;
        }
        if (WorldData.SaveData.TomorrowDead != null)
        {
            HumanData clr = WorldData.SaveData.TomorrowDead.Data;
            if (clr != null)
            {
                int cnt = 0;
                if (HomeArea == clr.HomeArea)
                {
                    cnt = GameDate.LimitDay;
                }
                else
                {
                    BloodData.Relation rel = BloodData.GetRelation(Profile, clr.Profile);
                    if (rel != 0)
                    {
                        if ((int)rel <= 14)
                        {
                            cnt = GameDate.LimitDay;
                        }
                        else if ((int)rel <= 23)
                        {
                            cnt = 5;
                        }
                        else
                        {
                            switch (rel)
                            {
                                case BloodData.Relation.BigSisterInLaw:
                                case BloodData.Relation.BigBrotherInLaw:
                                case BloodData.Relation.LittleSisterInLaw:
                                case BloodData.Relation.LittleBrotherInLaw:
                                case BloodData.Relation.AuntInLaw:
                                case BloodData.Relation.UncleInLaw:
                                case BloodData.Relation.NieceInLaw:
                                case BloodData.Relation.NephewInLaw:
                                case BloodData.Relation.MotherInLaw:
                                case BloodData.Relation.FatherInLaw:
                                case BloodData.Relation.DaughterInLaw:
                                case BloodData.Relation.SonInLaw:
                                    cnt = 5;
                                    break;

                                case BloodData.Relation.Fiance:
                                case BloodData.Relation.Lover:
                                case BloodData.Relation.BestFriend:
                                    cnt = 5;
                                    break;
                            }
                        }
                    }
                }
                // The counter only ever grows here. With 7 days left and 5 due nothing changes,
                // but with 2 left and 5 due it becomes 5. Each raise sets changeFlag and drops
                // Happy to -127.
                if (cnt > 0 && leftMotyuDays < cnt)
                {
                    leftMotyuDays = (byte)cnt;

                    changeFlag = true;
                    Happy = -127;
                }
            }
        }
    }

    /// <summary>
    /// Order decides the single label: dead, critical condition, funeral today, funeral tomorrow
    /// (only at night), then mourning.
    /// </summary>
    public string StrStatusFuneral
    {
        get
        {
            if (!IsLiving)
            {
                return (SystemTextExt.GetText(SystemText.DeadLabel));
            }
            else if (IsCriticalCondition)
            {
                return (SystemTextExt.GetText(SystemText.CriticalConditionLabel));
            }
            else if (isTodayFuneral)
            {
                return (SystemTextExt.GetText(SystemText.FuneralTodayLabel));
            }
            else if (isTomorrowFuneral && WorldData.SaveData.Today.IsNight)
            {
                return (SystemTextExt.GetText(SystemText.FuneralTomorrowLabel));
            }
            else if (isMotyu)
            {
                return (SystemTextExt.GetText(SystemText.MotyuLabel));
            }
            return null;
        }
    }

    /// <summary>
    /// IsUnHappy and IsHappy come first. Otherwise Happy at -96 or lower, or 96 or higher, gives
    /// the milder labels, and values in between give none. For example, the -127 set by mourning
    /// yields at least the unhappy label.
    /// </summary>
    public string StrStatusHappy
    {
        get
        {
            if (IsUnHappy)
            {
                return (SystemTextExt.GetText(SystemText.VeryUnhappyLabel));
            }
            else if (IsHappy)
            {
                return (SystemTextExt.GetText(SystemText.VeryHappyLabel));
            }
            else if (Happy <= -96)
            {
                return (SystemTextExt.GetText(SystemText.UnhappyLabel));
            }
            else if (96 <= Happy)
            {
                return (SystemTextExt.GetText(SystemText.HappyLabel));
            }
            return null;
        }
    }

    /// <summary>
    /// Any smell other than Hell, Bad or Good gives no label.
    /// </summary>
    public string StrStatusSmell
    {
        get
        {
            switch (MySmell)
            {
                case HumanData.Smell.Hell:
                    return (SystemTextExt.GetText(SystemText.HellSmellLabel));
                case HumanData.Smell.Bad:
                    return (SystemTextExt.GetText(SystemText.BadSmellLabel));
                case HumanData.Smell.Good:
                    return (SystemTextExt.GetText(SystemText.GoodSmellLabel));
            }
            return null;
        }
    }

    public string StrStatusHungry
    {
        get
        {
            string text;
            // IsTalkHungry is checked before IsFullyFed, so a villager who meets both shows the
            // hungry label.
            if (IsTalkHungry)
            {
                text = (SystemTextExt.GetText(SystemText.HungryLabel));
            }
            else if (IsFullyFed)
            {
                text = (SystemTextExt.GetText(SystemText.FullyFedLabel));
            }
            else
            {
                text = null;
            }
            return text;
        }
    }

    public string StrStatusTired
    {
        get
        {
            return null;
        }
    }
}
