/*
 * Defines the gossip categories and their sub-categories, and maps each sub-category to a display
 * title and to its current holder read from WorldData. Initialize chooses a fixed, ordered array
 * of sub-categories for the chosen category, and createCellList then makes one cell per entry.
 * Each cell fills itself through the static lookups here. Selecting a cell opens the profile of
 * that cell's holder. GossipMenuPanel also calls GetCategoryTitle to label its buttons.
 */
using UnityEngine;

public class GossipMemberListPanel : AbstractListPanel
{
    /// <summary>
    /// Initialize maps each category to its sub-categories: PopularOfKingdom to 4, RecordOfKingdom
    /// to 3, RecordOfPeople to 4, Enacon to 2 and FishMaster to 1.
    /// </summary>
    public enum Category
    {
        PopularOfKingdom,
        RecordOfKingdom,
        RecordOfPeople,
        Enacon,
        FishMaster,
    }
    public enum SubCategory
    {
        LoversMostMale,
        LoversMostFemale,
        PeopleFriendsMost,
        AnimalFriendsMost,
        AgeMax,
        HeartbreakMax,
        MoneyMax,
        AgilityMax,
        StrengthMax,
        SpiritMax,
        TotalValue3SMax,
        EnaconMale,
        EnaconFemale,
        FishMaster,
    }

    public UILabel CategoryLabel;

    /// <summary>
    /// The final null is reached only by a value outside the five named members.
    /// </summary>
    public static string GetCategoryTitle(Category category)
    {
        switch (category)
        {
            case GossipMemberListPanel.Category.PopularOfKingdom:
                return SystemText.PopularOfKingdom.GetText();
            case GossipMemberListPanel.Category.RecordOfKingdom:
                return SystemText.RecordOfKingdom.GetText();
            case GossipMemberListPanel.Category.RecordOfPeople:
                return SystemText.RecordOfPeople.GetText();
            case Category.Enacon:
                return SystemText.EnaChild.GetText();
            case GossipMemberListPanel.Category.FishMaster:
                return SystemText.TitleFishMaster.GetText();
        }
        return null;
    }

    /// <summary>
    /// The four stat titles append a king or queen word: a male or null holder gets GossipKing, a
    /// female gets GossipQueen. For example, AgilityMax with a female holder gives the Speed text
    /// followed by the GossipQueen text. Both Enacon sub-categories share a single title.
    /// </summary>
    public static string GetSubCategoryTitle(HumanData man,SubCategory sb)
    {
        switch (sb)
        {
            case GossipMemberListPanel.SubCategory.LoversMostMale:
                return SystemText.MoteKing.GetText();
            case GossipMemberListPanel.SubCategory.LoversMostFemale:
                return SystemText.MoteQueen.GetText();
            case GossipMemberListPanel.SubCategory.PeopleFriendsMost:
                return SystemText.PeopleFriendsMost.GetText();
            case GossipMemberListPanel.SubCategory.AnimalFriendsMost:
                return SystemText.AnimalFriendsMost.GetText();
            case GossipMemberListPanel.SubCategory.AgeMax:
                return SystemText.Longevity.GetText();
            case GossipMemberListPanel.SubCategory.HeartbreakMax:
                return SystemText.HeartbreakKing.GetText();
            case GossipMemberListPanel.SubCategory.MoneyMax:
                return SystemText.Millionaire.GetText();
            case GossipMemberListPanel.SubCategory.AgilityMax:
                return SystemText.Speed.GetText() + ((man == null || man.IsMale) ? SystemText.GossipKing.GetText() : SystemText.GossipQueen.GetText());
            case GossipMemberListPanel.SubCategory.StrengthMax:
                return SystemText.Power.GetText() + ((man == null || man.IsMale) ? SystemText.GossipKing.GetText() : SystemText.GossipQueen.GetText());
            case GossipMemberListPanel.SubCategory.SpiritMax:
                return SystemText.Soul.GetText() + ((man == null || man.IsMale) ? SystemText.GossipKing.GetText() : SystemText.GossipQueen.GetText());
            case GossipMemberListPanel.SubCategory.TotalValue3SMax:
                return SystemText.Warrior.GetText() + ((man == null || man.IsMale) ? SystemText.GossipKing.GetText() : SystemText.GossipQueen.GetText());
            case SubCategory.EnaconMale:
            case SubCategory.EnaconFemale:
                return SystemText.EnaChild.GetText();
            case GossipMemberListPanel.SubCategory.FishMaster:
                return SystemText.TitleFishMaster.GetText();
        }
        return null;
    }

    /// <summary>
    /// Each sub-category reads its own WorldData property; the result may be null when no one holds
    /// the title, and the cell handles that.
    /// </summary>
    public static HumanData GetSubCategoryHuman(SubCategory sb)
    {
        switch (sb)
        {
            case GossipMemberListPanel.SubCategory.LoversMostMale:
                return WorldData.GetGossipMoteKing;
            case GossipMemberListPanel.SubCategory.LoversMostFemale:
                return WorldData.GetGossipMoteQueen;
            case GossipMemberListPanel.SubCategory.PeopleFriendsMost:
                return WorldData.GetGossipMotePublic;
            case GossipMemberListPanel.SubCategory.AnimalFriendsMost:
                return WorldData.GetGossipMoteAnimal;
            case GossipMemberListPanel.SubCategory.AgeMax:
                return WorldData.GetGossipOldman;
            case GossipMemberListPanel.SubCategory.HeartbreakMax:
                return WorldData.GetGossipBrokenHeart;
            case GossipMemberListPanel.SubCategory.MoneyMax:
                return WorldData.GetGossipGoldman;
            case GossipMemberListPanel.SubCategory.AgilityMax:
                return WorldData.GetGossipSpeed;
            case GossipMemberListPanel.SubCategory.StrengthMax:
                return WorldData.GetGossipStrong;
            case GossipMemberListPanel.SubCategory.SpiritMax:
                return WorldData.GetGossipSpirit;
            case GossipMemberListPanel.SubCategory.TotalValue3SMax:
                return WorldData.GetGossip3S;
            case GossipMemberListPanel.SubCategory.EnaconMale:
                return WorldData.GetGossipEnaKing;
            case GossipMemberListPanel.SubCategory.EnaconFemale:
                return WorldData.GetGossipEnaQueen;
            case GossipMemberListPanel.SubCategory.FishMaster:
                return WorldData.GetGossipFishMaster;
        }
        return null;
    }

    private Category category;
    /// <summary>
    /// Stays null when Initialize gets a category outside the switch, and createCellList then
    /// builds no cells.
    /// </summary>
    private SubCategory[] subCategorys;

    public void Initialize(Category category)
    {
        addCommonParts(SystemText.TitleGossipList.GetText(), true, true);
        this.initialize();

        this.category = category;

        // The label is optional on the prefab, hence the null check.
        if (CategoryLabel != null) CategoryLabel.text = GetCategoryTitle(category);

        switch (this.category)
        {
            case Category.PopularOfKingdom:
                subCategorys = new SubCategory[] {
                    SubCategory.LoversMostMale, SubCategory.LoversMostFemale, SubCategory.PeopleFriendsMost, SubCategory.AnimalFriendsMost };
                break;
            case Category.RecordOfKingdom:
                subCategorys = new SubCategory[] { SubCategory.AgeMax, SubCategory.HeartbreakMax, SubCategory.MoneyMax };
                break;
            case Category.RecordOfPeople:
                subCategorys = new SubCategory[] { SubCategory.AgilityMax, SubCategory.StrengthMax, SubCategory.SpiritMax, SubCategory.TotalValue3SMax };
                break;
            case Category.Enacon:
                subCategorys = new SubCategory[] { SubCategory.EnaconMale, SubCategory.EnaconFemale };
                break;
            case Category.FishMaster:
                subCategorys = new SubCategory[] { SubCategory.FishMaster };
                break;
            default:
                break;
        }

        // Runs after subCategorys is set, so the array order becomes the order of the cells.
        this.createCellList();

        return;
    }

    protected override void createCellList()
    {
        if (this.subCategorys != null)
        {
            foreach (SubCategory sub in this.subCategorys)
            {
                GameObject cellObj = createCell();
                // Cells that fail to create, or that lack a GossipMemberListCell, are skipped
                // without error.
                if (cellObj != null)
                {
                    GossipMemberListCell cell = cellObj.GetComponent<GossipMemberListCell>();
                    if (cell != null)
                    {
                        cell.Initialize(this, sub);
                    }
                }
            }
        }
    }

    public void SelectCell(GossipMemberListCell cell)
    {
        // The holder may be null when the title is vacant; the value is passed on as it is.
        openProfilePanel(cell.HumanData);
    }
}
