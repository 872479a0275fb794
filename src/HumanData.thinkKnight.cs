/*
 * Decides whether a villager goes to apply for the Knights selection or for Gunners candidacy.
 * Each method returns true after setting its receipt action. Only People-group villagers younger
 * than ProfileData.AgeOld qualify, an entry with either company blocks applying to the other, and
 * each company's daily limit test must pass.
 */
using UnityEngine;

public partial class HumanData : AnimalData
{
    private bool thinkChooseKnight()
    {
        if ((Company != HumanData.Group.People) || Age >= ProfileData.AgeOld || !isChooseParam() || !WorldData.Companys.Knights.IsApplicationPeriod || !WorldData.Companys.Knights.IsApplicationQualification(this))
        {
            return false;
        }
        if ((WorldData.Companys.Knights.IsChoiceEntry(this)) || (WorldData.Companys.Gunners.IsCandidate(this)) || !WorldData.Companys.Knights.TestChooseLimitDaily())
        {
            return false;
        }
        setActionData(ActionData.ActionCode.ReceiptK, this, AreaName.unknown);
        return true;
    }

    /// <summary>
    /// A villager with the Spirit talent always qualifies. Otherwise Spirit must be at least 150
    /// and no lower than Agility or Strength, e.g. Spirit 160 against 150 and 155 passes.
    /// </summary>
    private bool isCandidateParam()
    {
        if (TalentsData.IsSpirit)
        {
            return true;
        }
        ushort spirit = GetParam(ParamCode.Spirit).Now;
        if (spirit >= 150 && spirit >= GetParam(ParamCode.Agility).Now && spirit >= GetParam(ParamCode.Strength).Now)
        {
            return true;
        }
        return false;
    }

    private bool thinkCandidateGunner()
    {
        if ((Company != HumanData.Group.People) || Age >= ProfileData.AgeOld || !isCandidateParam() || !WorldData.Companys.Gunners.IsApplicationPeriod || (WorldData.Companys.Gunners.IsCandidate(this)) || (WorldData.Companys.Knights.IsChoiceEntry(this)))
        {
            return false;
        }
        if (!WorldData.Companys.Gunners.IsApplicationQualification(this, false) || !WorldData.Companys.Gunners.TestCandidateLimitDaily())
        {
            return false;
        }
        setActionData(ActionData.ActionCode.ReceiptG, this, AreaName.unknown);
        return true;
    }
}
