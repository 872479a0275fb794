/*
 * Filters and sorts costume items for a list panel through two pull-downs. The type pull-down is
 * filled with the label of every TypePullDownCostume value, and the chosen label is mapped back to
 * the enum by text comparison. The sort pull-down works the same way with SortPullDownCostume.
 * getItemList filters the inherited itemList by the chosen type, and pulldownSortFunc orders the
 * cells.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TypePullDownCostumeExt
{
	/// <summary>
	/// Mapping back from label to value compares these texts and takes the first equal one, so two
	/// values with the same text would resolve to the earlier one.
	/// </summary>
	public static string GetLabelText(this TypePullDownCostume self)
	{
		switch( self){
		case TypePullDownCostume.All:	return SystemText.All.GetText();
		case TypePullDownCostume.Costume:return SystemText.Costume.GetText();
		case TypePullDownCostume.Head:	return SystemText.TypeCostumeHead.GetText();
		case TypePullDownCostume.Face:	return SystemText.TypeCostumeFace.GetText();
		case TypePullDownCostume.Back:	return SystemText.TypeCostumeBack.GetText();
		case TypePullDownCostume.Hip:	return SystemText.TypeCostumeHip.GetText();
		default:										return null;
		}
	}	
}

public class CostumeListPanel : ItemListPanel
{
	
	/// <summary>
	/// This array is rebuilt on each read, in enum declaration order, which sets the pull-down
	/// order and which value is the first item.
	/// </summary>
	protected TypePullDownCostume[] typeCostumeArray{ get{ return (TypePullDownCostume[])System.Enum.GetValues(typeof(TypePullDownCostume));} }

	protected enum SortPullDownCostume
	{
		NameAscending,
		NameDescending,
		RareAscending,
		RareDescending,
	}
	protected TypePullDownCostume	typePullDownValueCostume;
	protected SortPullDownCostume	sortPullDownValueCostume;

	/// <summary>
	/// Face is tested with IsGlass and Back with IsShoulder. All defers to the item's All sort
	/// flag.
	/// </summary>
	protected bool testCostumeType( ItemData what)
	{
		switch( typePullDownValueCostume) {
		case TypePullDownCostume.All:		return what.TestSortFlag(ItemSortFlags.All);
		case TypePullDownCostume.Costume:	return what.IsCostume;
		case TypePullDownCostume.Head:		return what.IsHead;
		case TypePullDownCostume.Face:		return what.IsGlass;
		case TypePullDownCostume.Back:		return what.IsShoulder;
		case TypePullDownCostume.Hip:		return what.IsHip;
		default:						return false;
		}
	}

	protected override List<ItemData> getItemList()
	{
		if (itemList != null) {
			// This returns a new filtered list; a null itemList gives null.
			return itemList.FindAll(f => testCostumeType(f));
		}
		return null;
	}

	protected override void initializeTypePullDown()
	{
		if( this.TypePullDown != null) {
			this.TypePullDown.Clear();
			foreach (var categoryPull in this.typeCostumeArray) {
				this.TypePullDown.AddItem(categoryPull.GetLabelText());
			}
			// The first item is selected, then the stored enum value is derived from it, so the
			// filter starts on the first value in declaration order.
			this.TypePullDown.value = this.TypePullDown.items[0];
			this.updateTypePullDownValue();
		}
	}

	protected override void updateTypePullDownValue()
	{
		// All is the fallback when the pull-down is missing, has no value, or no label matches.
		typePullDownValueCostume = TypePullDownCostume.All;
		if( this.TypePullDown != null && this.TypePullDown.value != null) {
			string label = this.TypePullDown.value;
			foreach (var category in this.typeCostumeArray) {
				var labelText = category.GetLabelText();
				if (label.Equals(labelText)) {
					typePullDownValueCostume = category;
					break;
				}
			}
		}
	}

	protected static string getSortPullDownText( SortPullDownCostume category)
	{
		switch( category) {
		case SortPullDownCostume.NameAscending:				return SystemText.SortNameAscending.GetText();
		case SortPullDownCostume.NameDescending:			return SystemText.SortNameDescending.GetText();
		case SortPullDownCostume.RareAscending:				return SystemText.SortRareAscending.GetText();
		case SortPullDownCostume.RareDescending:			return SystemText.SortRareDescending.GetText();
		default:
			break;
		}
		// Any value outside the four cases gets the RareAscending text.
		return SystemText.SortRareAscending.GetText();
	}

	protected override void initializeSortPullDown()
	{
		if( this.SortPullDown != null) {
			this.SortPullDown.Clear();
			foreach (var category in System.Enum.GetValues(typeof(SortPullDownCostume))) {
				this.SortPullDown.AddItem(getSortPullDownText((SortPullDownCostume)category));
			}
			SortPullDown.value = SortPullDown.items[0];
			this.updateSortPullDownValue();
		}
	}

	protected override void updateSortPullDownValue()
	{
		// RareAscending is the default when nothing matches. An empty pull-down value falls back
		// to its first item before matching.
		sortPullDownValueCostume = SortPullDownCostume.RareAscending;
		string pull = null;
		if (this.SortPullDown != null) {
				pull = this.SortPullDown.value;
				if (string.IsNullOrEmpty(pull) && this.SortPullDown.items.Count > 0) {
					pull = this.SortPullDown.items[0];
				}
		}
		if (!string.IsNullOrEmpty(pull)) {
			foreach (var category in System.Enum.GetValues(typeof(SortPullDownCostume))) {
				if (pull.Equals(getSortPullDownText((SortPullDownCostume)category))) {
					sortPullDownValueCostume = (SortPullDownCostume)category;
					break;
				}
			}
		}
	}

	protected override int pulldownSortFunc( ItemData a, ItemData b)
	{
		var sort = sortPullDownValueCostume;
		if( sort == SortPullDownCostume.NameAscending ||
		   sort == SortPullDownCostume.NameDescending) {
			// Equal names fall through to the Id tie-break. NameDescending swaps the operands
			// rather than negating the result.
			if( !a.Name.Equals( b.Name)) {
				return sort == SortPullDownCostume.NameAscending ? string.Compare(a.Name, b.Name) : string.Compare(b.Name, a.Name);
			}
		}else if( sort == SortPullDownCostume.RareAscending ||
		         sort == SortPullDownCostume.RareDescending){
			int rarityA = a.Rarity;
			int rarityB = b.Rarity;
			if( rarityA != rarityB) {
				// For rarities 3 and 5 ascending, 3 - 5 = -2 puts a first. Descending gives 2 and
				// puts b first.
				return sort == SortPullDownCostume.RareAscending ? rarityA - rarityB : rarityB - rarityA;
			}
		}

		// Ties in name or rarity are broken by Id, so items with equal keys keep a fixed order.
		return (int)(a.Id - b.Id);
	}
}
