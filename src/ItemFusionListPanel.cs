/*
 * Lists the fusion recipes for one FusionPlace and lets the player pick one to make. Initialize
 * fills the type and sort pulldowns, sets the title and tabs, pauses animals in ItemFusion mode,
 * builds the cells and shows a place-specific tutorial. createCellList takes recipes from
 * KitchenData, filters them by the type pulldown, sorts them by the sort pulldown, then keeps only
 * the current tab (Kitchen only) and either cooked items (read-only) or rank-permitted recipes.
 * Selecting a cell opens a confirmation panel whose callback, fusionDelegate, performs the fusion
 * and closes this panel; Close resumes the animals paused in Initialize.
 */
using UnityEngine;
using ExtensionMethods;

[RequireComponent(typeof(ToggleController))]
public class ItemFusionListPanel : AbstractListPanel
{
	protected enum TypePullDownCategory
	{
		All,
		PossibleMake,
		ImpossibleMake,
	}
	protected enum SortPullDownCategory
	{
		PriceAscending,
		PriceDescending,
	}

	private FusionPlace place;
	private bool isReadOnly;

	public GameObject[] Tabs;
	/// <summary>
	/// 1-based; starts at 0, so the changeTab(1) in Initialize passes its inequality check.
	/// </summary>
	private int currentTab;
	public UIPopupList TypePullDown;
	protected TypePullDownCategory typePullDownValue;
	public UIPopupList SortPullDown;
	protected SortPullDownCategory sortPullDownValue;

	/// <summary>
	/// Skip the first value-change notification, which the initialize*PullDown assignment of the
	/// default value can produce, so no extra refresh or sound occurs.
	/// </summary>
	private bool isFirstValueChangeTypePullDown = true;
	private bool isFirstValueChangeSortPullDown = true;

	public FusionPlace Place
	{
		get { return this.place; }
	}
	public bool IsReadOnly
	{
		get { return this.isReadOnly; }
	}

	private static string getTitle(FusionPlace place, bool isReadOnly)
	{
		switch(place)
		{
			case FusionPlace.Kitchen:
				// Only the Kitchen title depends on isReadOnly.
				return (isReadOnly ? SystemText.RecipeBook.GetText() : SystemText.Recipe.GetText());
			case FusionPlace.Loom:
				return SystemText.TitleLoom.GetText();
			case FusionPlace.Craft:
				return SystemText.TitleMakeCraft.GetText();
			case FusionPlace.Medicine:
				return SystemText.TitleMakeMedicine.GetText();
			case FusionPlace.Cheese:
				return SystemText.TitleMakeCheese.GetText();
			case FusionPlace.Perfume:
				return SystemText.TitleMakePerfume.GetText();
			default:
				return null;
		}
	}

	private static SystemText getTabText(FusionPlace place)
	{
		switch(place)
		{
			case FusionPlace.Loom: return SystemText.LoomTab;
			case FusionPlace.Craft: return SystemText.MakeCraftTab;
			case FusionPlace.Medicine: return SystemText.MakeMedicineTab;
			case FusionPlace.Cheese: return SystemText.MakeCheeseTab;
			case FusionPlace.Perfume: return SystemText.MakePerfumeTab;
			// Kitchen yields None, but its tab labels are never rewritten because Initialize skips
			// the tab setup for Kitchen.
			default: return SystemText.None;
		}
	}

	public void Initialize(FusionPlace place, bool isReadOnly)
	{
		// The pulldowns are set up first so their values are ready when createCellList reads them.
		this.initializeTypePullDown();
		this.initializeSortPullDown();

		string title = getTitle(place, isReadOnly);
		this.addCommonParts(title, true, true);
		this.setNoCellLabelText(SystemText.ListNoCell.GetText());
		base.initialize();

		this.place = place;
		this.isReadOnly = isReadOnly;
		// Places other than Kitchen use only the first tab, relabelled for the place, and hide the
		// rest; only Kitchen filters cells by tab.
		if(this.place != FusionPlace.Kitchen)
		{
			for(int n = 0; n < this.Tabs.Length; n++)
			{
				GameObject tab = this.Tabs[n];
				if(tab != null)
				{
					if(n == 0)
					{
						UILabel label = tab.GetComponentInChildren<UILabel>();
						if(label != null)
						{
							label.text = getTabText(place).GetText();
						}
					}
					else
					{
						tab.SetActive(false);
					}
				}
			}
		}

		// Selects tab 1 without refreshing, since createCellList runs below; the tab sound still
		// plays because currentTab was 0.
		changeTab(1, false);

		// Must be paired with ResumeAllAnimals, which Close performs with the same mode.
		WorldData.PauseAllAnimals(WorldData.PauseMode.ItemFusion);

		this.createCellList();

		// Kitchen has no opening tutorial here.
		switch(this.place)
		{
			case FusionPlace.Loom:
				WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.UsedLoom, null, true);
				break;

			case FusionPlace.Medicine:
				WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.UsedPharmacy, null, true);
				break;

			case FusionPlace.Craft:
				WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.UseCraft, null, true);
				break;

			case FusionPlace.Cheese:
				WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.MakeCheese, null, true);
				break;

			case FusionPlace.Perfume:
				WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.MakeBottle, null, true);
				break;

		}
	}

	protected override void createCellList()
	{
		var list = KitchenData.FindAll(this.place, WorldData.PlayerData);
		if(list != null)
		{
			// All leaves the list unchanged; the other two keep recipes by the result of
			// KitchenData.TestCooking.
			switch(this.typePullDownValue)
			{
				case TypePullDownCategory.PossibleMake:
					list = list.FindAll(f => KitchenData.TestCooking(this.playerData, f));
					break;

				case TypePullDownCategory.ImpossibleMake:
					list = list.FindAll(f => !KitchenData.TestCooking(this.playerData, f));
					break;
			}

			// Without a sort pulldown the order stays as KitchenData returned it.
			if(this.SortPullDown != null)
			{
				list.Sort(pulldownSortFunc);
			}

			foreach(var itemFusion in list)
			{
				if(this.place != FusionPlace.Kitchen || itemFusion.Tab == this.currentTab)
				{
					// Read-only shows only recipes whose finished item has been cooked; otherwise
					// recipes failing KitchenData.CheckRank for this place are hidden.
					if(this.isReadOnly)
					{
						if(!WorldData.Achievement.IsCooked(itemFusion.FinishedItemId))
						{
							continue;
						}
					}
					else
					{
						if(!KitchenData.CheckRank(WorldData.PlayerData, itemFusion.Rank, this.place))
						{
							continue;
						}
					}

					this.createCell(itemFusion);
				}
			}
		}

		// Runs even when KitchenData returns null, so the no-cell message reflects the empty list.
		this.updateNoCellLabel();
	}

	private void createCell(MasterItemFusion itemFusion)
	{
		var obj = this.createCell();
		if(obj != null)
		{
			var cell = obj.GetComponent<ItemFusionListCell>();
			if(cell != null)
			{
				cell.Initialize(this, itemFusion);
			}
		}
	}

	public void SelectCell(ItemFusionListCell cell)
	{
		// fusionDelegate is handed to the confirmation panel as its callback with the chosen
		// count.
		this.Root.AddItemFusionConfirmPanel(cell.ItemFusion, this.fusionDelegate, this.place, this.isReadOnly);
	}

	/// <summary>
	/// Cooks count times through KitchenData.Cooking; only on success does it play the place's
	/// sound and, for Cheese and Perfume, a follow-up tutorial. The panel is closed whether
	/// itemFusion is null, cooking fails or succeeds.
	/// </summary>
	private void fusionDelegate(MasterItemFusion itemFusion, FusionPlace place, int count)
	{
		if(itemFusion != null)
		{
			if(KitchenData.Cooking(this.playerData, itemFusion, count))
			{
				switch(place)
				{
					case FusionPlace.Kitchen:
						this.playSE("se_foodmake");
						break;

					case FusionPlace.Craft:
						this.playSE("se_metalmake");
						break;

					case FusionPlace.Cheese:
						this.playSE("se_cheesemake");
						WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.FinishedCheese, null, true);
						break;
                	case FusionPlace.Loom:
    					this.playSE("se_fabricmake");
						break;

					case FusionPlace.Medicine:
						this.playSE("se_magicmake");
						break;

					case FusionPlace.Perfume:
						this.playSE("se_perfumemake");

						WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.FinishedBottle, null, true);
						break;
				}
			}
		}

		this.Close();
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.ItemFusion);

		base.Close();
	}

	public void Tab1ButtonClick()
	{
		this.changeTab(1);
	}

	public void Tab2ButtonClick()
	{
		this.changeTab(2);
	}

	public void Tab3ButtonClick()
	{
		this.changeTab(3);
	}

	public void Tab4ButtonClick()
	{
		this.changeTab(4);
	}

	/// <summary>
	/// Repeating the current tab does nothing, with no refresh or sound; the toggle index is tab -
	/// 1, so tab 1 maps to toggle 0.
	/// </summary>
	private void changeTab(int tab, bool isReflesh = true)
	{
		if(tab != this.currentTab)
		{
			this.currentTab = tab;
			this.toggleController.SetActiveToggle(tab - 1);

			if(isReflesh)
			{
				this.RefleshCellList();
			}

			this.playSE("se_tab");
		}
	}

	protected static string getTypePullDownText(TypePullDownCategory category)
	{
		switch(category)
		{
			case TypePullDownCategory.All:				return SystemText.All.GetText();
			case TypePullDownCategory.PossibleMake:		return SystemText.ItemFusionSortOrderPossibleMake.GetText();
			case TypePullDownCategory.ImpossibleMake:	return SystemText.ItemFusionSortOrderImpossibleMake.GetText();
			default: return null;
		}
	}
	protected void initializeTypePullDown()
	{
		if(this.TypePullDown != null)
		{
			this.TypePullDown.Clear();

			foreach(TypePullDownCategory category in System.Enum.GetValues(typeof(TypePullDownCategory)))
			{
				this.TypePullDown.AddItem(getTypePullDownText(category));
			}

			this.TypePullDown.value = this.TypePullDown.items[0];
			this.updateTypePullDownValue();
		}
	}
	protected void updateTypePullDownValue()
	{
		// Falls back to All when the popup has no value or the text matches no category; matching
		// is by displayed text, so the first category with equal text wins.
		this.typePullDownValue = TypePullDownCategory.All;

		if(this.TypePullDown != null && this.TypePullDown.value != null)
		{
			string value = this.TypePullDown.value;
			foreach(TypePullDownCategory category in System.Enum.GetValues(typeof(TypePullDownCategory)))
			{
				if(value.Equals(getTypePullDownText(category)))
				{
					this.typePullDownValue = category;
					break;
				}
			}
		}
	}
	public void OnValueChangeTypePullDown()
	{
		if(this.isFirstValueChangeTypePullDown)
		{
			this.isFirstValueChangeTypePullDown = false;
		}
		else
		{
			this.updateTypePullDownValue();
			this.RefleshCellList();
			this.playSE("se_input");
		}
	}
	public void TypePullDownButtonClick()
	{
		this.playSE("se_node");
	}
	protected static string getSortPullDownText(SortPullDownCategory category)
	{
		switch(category)
		{
			case SortPullDownCategory.PriceAscending:	return SystemText.LowPriceOrder.GetText();
			case SortPullDownCategory.PriceDescending:	return SystemText.HighPriceOrder.GetText();
			default: return null;
		}
	}
	protected void initializeSortPullDown()
	{
		if(this.SortPullDown != null)
		{
			this.SortPullDown.Clear();

			foreach(SortPullDownCategory category in System.Enum.GetValues(typeof(SortPullDownCategory)))
			{
				this.SortPullDown.AddItem(getSortPullDownText(category));
			}

			this.SortPullDown.value = this.SortPullDown.items[0];
			this.updateSortPullDownValue();
		}
	}
	protected void updateSortPullDownValue()
	{
		// Falls back to PriceAscending under the same conditions as the type pulldown.
		this.sortPullDownValue = SortPullDownCategory.PriceAscending;

		if(this.SortPullDown != null && this.SortPullDown.value != null)
		{
			string value = this.SortPullDown.value;
			foreach(SortPullDownCategory category in System.Enum.GetValues(typeof(SortPullDownCategory)))
			{
				if(value.Equals(getSortPullDownText(category)))
				{
					this.sortPullDownValue = category;
					break;
				}
			}
		}
	}
	public void OnValueChangeSortPullDown()
	{
		if(this.isFirstValueChangeSortPullDown)
		{
			this.isFirstValueChangeSortPullDown = false;
		}
		else
		{
			this.updateSortPullDownValue();
			this.RefleshCellList();
			this.playSE("se_input");
		}
	}
	public void SortPullDownButtonClick()
	{
		this.playSE("se_node");
	}
	protected int pulldownSortFunc(MasterItemFusion a, MasterItemFusion b)
	{
		switch(this.sortPullDownValue)
		{
			case SortPullDownCategory.PriceAscending:
			case SortPullDownCategory.PriceDescending:
			{
				int price_a = a.FinishedItem.Price;
				int price_b = b.FinishedItem.Price;
				if(price_a != price_b)
				{
					// Positive puts a after b: ascending with prices 120 and 80 returns 40, so the
					// 80 recipe comes first.
					return ((this.sortPullDownValue == SortPullDownCategory.PriceAscending) ? price_a - price_b : price_b - price_a);
				}
				break;
			}
		}

		// Equal prices fall back to ascending Id in both directions.
		return (int)(a.Id - b.Id);
	}
}
