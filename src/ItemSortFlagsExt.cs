/// <summary>
/// Maps the sixteen listed ItemSortFlags members to their localized sort-tab labels through
/// SystemText. Plant and Fish reuse the DictionaryType labels, so those tabs match the dictionary
/// categories. Any other value skips every case and returns null, so callers must be ready for a
/// null label.
/// </summary>
public static class ItemSortFlagsExt
{
	public static string GetLabelText( this ItemSortFlags self )
	{
		switch( self )
		{
		case ItemSortFlags.All :				return SystemText.All.GetText();
		case ItemSortFlags.Seed :				return SystemText.Seed.GetText();
		case ItemSortFlags.FishingBait :		return SystemText.FishingBait.GetText();
		case ItemSortFlags.Food :				return SystemText.Food.GetText();
		case ItemSortFlags.Deliverables :		return SystemText.Deliverables.GetText();
		case ItemSortFlags.Plant :				return SystemText.DictionaryTypePlant.GetText();
		case ItemSortFlags.Fish :				return SystemText.DictionaryTypeFish.GetText();
		case ItemSortFlags.Foodstuff :			return SystemText.Foodstuff.GetText();
		case ItemSortFlags.Foppery :			return SystemText.Foppery.GetText();
		case ItemSortFlags.Costume :			return SystemText.Costume.GetText();
		case ItemSortFlags.Fitment :			return SystemText.Fitment.GetText();
		case ItemSortFlags.Excavation :			return SystemText.Excavation.GetText();
		case ItemSortFlags.Material :			return SystemText.Material.GetText();
		case ItemSortFlags.Gift :				return SystemText.Gift.GetText();
		case ItemSortFlags.Interior :			return SystemText.Interior.GetText();
		case ItemSortFlags.Etc :				return SystemText.Etc.GetText();
		}

		return null;
	}
}
