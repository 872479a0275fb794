/*
 * Lists humans as cells, filtered by a type pull-down and ordered by a sort pull-down. Initialize
 * stores the source list, then either builds the pull-downs and cells the first time or refreshes
 * the existing cells. getHumanList produces the filtered, sorted list that cell creation uses,
 * reading the current pull-down categories. A pull-down change recomputes its category from the
 * selected text and refreshes the cells, and selecting a cell opens that human's family tree
 * profile panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HumanListPanel : AbstractListPanel
{
    protected enum SortPullDownCategory
    {
        None,
        AgeDescending,
        AgeAscending
    }

    protected enum TypePullDownCategory
    {
        All,
        Male,
        Female,
        SingleMale,
        SingleFemale,
        Migrant
    }

    /// <summary>
    /// Source list; it is not modified here, because filtering and sorting work on copies.
    /// </summary>
    protected List<HumanData> humans;

    /// <summary>
    /// Display texts whose positions match the TypePullDownCategory ordinals;
    /// updateTypePullDownValue turns a selected text back into a category by its index.
    /// </summary>
    protected string[] typePullDownTexts;
    public UIPopupList TypePullDown;
    protected TypePullDownCategory typePullDownValue;
    /// <summary>
    /// Turns the first OnValueChangeTypePullDown call into a no-op.
    /// </summary>
    private bool isFirstValueChangeTypePullDown = true;

    public UIPopupList SortPullDown;
    protected SortPullDownCategory sortPullDownValue;
    private bool isFirstValueChangeSortPullDown = true;

    public void Initialize(List<HumanData> humans, string title)
    {
        this.humans = humans;
        addCommonParts(title, true, true);
        setNoCellLabelText(SystemText.HumanListNoCell.GetText());
        // Once isInitialize is set, the pull-downs are not rebuilt, so their selections survive
        // and only RefleshCellList runs.
        if (!isInitialize)
        {
            initialize();
            createCellList();
        }
        else
        {
            RefleshCellList();
        }
    }

    protected override void initialize()
    {
        initializeTypePullDown();
        initializeSortPullDown();
        base.initialize();
    }

    /// <summary>
    /// Returns null for a null source and an empty copy for an empty one. Filtering happens only
    /// when TypePullDown exists, and All keeps everyone, including non-adults. Sorting happens only
    /// when SortPullDown exists, and with the None sort the list is still ordered by AnimalId.
    /// </summary>
    protected List<HumanData> getHumanList()
    {
        List<HumanData> list = (humans != null) ? new List<HumanData>(humans) : null;
        if (list != null && list.Count > 0)
        {
            if (TypePullDown != null)
            {
                switch (typePullDownValue)
                {
                    case TypePullDownCategory.Male:
                        // Each filter reads the full source list again and replaces the earlier
                        // copy.
                        list = humans.FindAll(f => f.IsAdult && f.IsMale);
                        break;
                    case TypePullDownCategory.Female:
                        list = humans.FindAll(f => f.IsAdult && f.IsFemale);
                        break;
                    case TypePullDownCategory.SingleMale:
                        list = humans.FindAll(f => f.IsSingle && f.IsAdult && f.IsMale);
                        break;
                    case TypePullDownCategory.SingleFemale:
                        list = humans.FindAll(f => f.IsSingle && f.IsAdult && f.IsFemale);
                        break;
                    case TypePullDownCategory.Migrant:
                        list = humans.FindAll(f => f.IsMigrantFlag);
                        break;
                    default:
                        break;
                }
            }
            if (SortPullDown != null)
            {
                list.Sort(new Comparison<HumanData>(pulldownSortFunc));
            }
        }
        return list;
    }

    protected override void createCellList()
    {
        List<HumanData> list = getHumanList();
        if (list != null && list.Count > 0)
        {
            foreach (HumanData data in list)
            {
                createCell(data);
            }
        }
        updateNoCellLabel();
    }

    /// <summary>
    /// Returns null, leaving the created object uninitialized, when the base cell has no
    /// HumanListCell component.
    /// </summary>
    protected virtual GameObject createCell(HumanData human)
    {
        GameObject gameObj = createCell();
        if (gameObj != null)
        {
            HumanListCell cell = gameObj.GetComponent<HumanListCell>();
            if (cell != null)
            {
                cell.Initialize(this, human);
                return gameObj;
            }
        }
        return null;
    }

    public virtual void SelectCell(HumanListCell cell)
    {
        Root.AddFamilyTreeProfilePanel(cell.Human.Profile, null);
    }

    /// <summary>
    /// The texts are built once and kept, and later calls only refill the pull-down. Their order
    /// must match TypePullDownCategory; for example, index 3 joins the unmarried and adult-male
    /// texts for SingleMale.
    /// </summary>
    protected void initializeTypePullDown()
    {
        if (typePullDownTexts == null)
        {
            typePullDownTexts = new string[]
            {
                SystemText.All.GetText(),
                SystemText.AdultMale.GetText(),
                SystemText.AdultFemale.GetText(),
                SystemText.Unmarried.GetText() + SystemText.AdultMale.GetText(),
                SystemText.Unmarried.GetText() + SystemText.AdultFemale.GetText(),
                SystemText.MigrantHuman.GetText()
            };
        }
        if (TypePullDown != null)
        {
            TypePullDown.Clear();
            for (int i = 0; i < typePullDownTexts.Length; i++)
            {
                TypePullDown.AddItem(typePullDownTexts[i]);
            }
            // Selects the first item, All, and sets typePullDownValue directly rather than through
            // the change handler.
            TypePullDown.value = TypePullDown.items[0];
            updateTypePullDownValue();
        }
    }

    /// <summary>
    /// Resets to All, then takes the index of the first text equal to the selection; a selection
    /// that matches no text stays All.
    /// </summary>
    protected void updateTypePullDownValue()
    {
        typePullDownValue = TypePullDownCategory.All;
        if (TypePullDown != null && TypePullDown.value != null)
        {
            string str = TypePullDown.value;
            for (int i = 0; i < typePullDownTexts.Length; i++)
            {
                if (str.Equals(typePullDownTexts[i]))
                {
                    typePullDownValue = (TypePullDownCategory)i;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Ignores only its first call; later calls re-read the category, refresh the cells and play
    /// the input sound.
    /// </summary>
    public virtual void OnValueChangeTypePullDown()
    {
        if (isFirstValueChangeTypePullDown)
        {
            isFirstValueChangeTypePullDown = false;
            return;
        }
        updateTypePullDownValue();
        RefleshCellList();
        playSE("se_input");
    }

    public void TypePullDownButtonClick()
    {
        playSE("se_node");
    }

    /// <summary>
    /// None and any unknown category share the None text.
    /// </summary>
    protected static string getSortPullDownText(SortPullDownCategory category)
    {
        switch (category)
        {
            case SortPullDownCategory.None:
            default:
                return SystemText.None.GetText();
            case SortPullDownCategory.AgeDescending:
                return SystemText.HighAgeOrder.GetText();
            case SortPullDownCategory.AgeAscending:
                return SystemText.LowAgeOrder.GetText();
        }
    }

    protected void initializeSortPullDown()
    {
        if (SortPullDown != null)
        {
            SortPullDown.Clear();
            // Items are added in enum order, so index 0 is None.
            foreach (Enum value in Enum.GetValues(typeof(SortPullDownCategory)))
            {
                SortPullDown.AddItem(getSortPullDownText((SortPullDownCategory)value));
            }
            SortPullDown.value = SortPullDown.items[0];
            updateSortPullDownValue();
        }
    }

    /// <summary>
    /// Matches the selection against each category's text; if nothing matches, the value stays
    /// None.
    /// </summary>
    protected void updateSortPullDownValue()
    {
        sortPullDownValue = SortPullDownCategory.None;
        if (SortPullDown != null && SortPullDown.value != null)
        {
            string str = SortPullDown.value;
            foreach (Enum value in Enum.GetValues(typeof(SortPullDownCategory)))
            {
                if (str.Equals(getSortPullDownText((SortPullDownCategory)value)))
                {
                    sortPullDownValue = (SortPullDownCategory)value;
                    break;
                }
            }
        }
    }

    public virtual void OnValueChangeSortPullDown()
    {
        if (isFirstValueChangeSortPullDown)
        {
            isFirstValueChangeSortPullDown = false;
            return;
        }
        updateSortPullDownValue();
        RefleshCellList();
        playSE("se_input");
    }

    public void SortPullDownButtonClick()
    {
        playSE("se_node");
    }

    /// <summary>
    /// Used as the Comparison in getHumanList; the None case orders by AnimalId ascending.
    /// </summary>
    protected int pulldownSortFunc(HumanData a, HumanData b)
    {
        switch (sortPullDownValue)
        {
            case SortPullDownCategory.AgeDescending:
                return AgeDescendingSortFunc(a, b);
            case SortPullDownCategory.AgeAscending:
                return AgeAscendingSortFunc(a, b);
            default:
                return (int)(a.AnimalId - b.AnimalId);
        }
    }

    /// <summary>
    /// Puts the smaller BirthDay.Value first and breaks ties by AnimalId; for example, birthdays 10
    /// and 30 give -20, so the entry with 10 comes first.
    /// </summary>
    public static int AgeDescendingSortFunc(HumanData x, HumanData y)
    {
        int num = x.BirthDay.Value - y.BirthDay.Value;
        if (num != 0)
        {
            return num;
        }
        return (int)(x.AnimalId - y.AnimalId);
    }

    /// <summary>
    /// Reverses only the birthday comparison; for example, birthdays 10 and 30 give 20, so the
    /// entry with 30 comes first, while ties still order by AnimalId ascending.
    /// </summary>
    public static int AgeAscendingSortFunc(HumanData x, HumanData y)
    {
        int num = y.BirthDay.Value - x.BirthDay.Value;
        if (num != 0)
        {
            return num;
        }
        return (int)(x.AnimalId - y.AnimalId);
    }
}
