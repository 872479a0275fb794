/// <summary>
/// Maps the six listed DictionaryType values to their localized labels through the matching
/// SystemText entries. Any other value falls out of the switch and returns null, so callers must
/// handle a missing label.
/// </summary>
internal static class DictionaryTypeExt
{
	public static string GetText(this DictionaryType self)
	{
		switch(self)
		{
		case DictionaryType.Insect:		return SystemText.DictionaryTypeInsect.GetText();
		case DictionaryType.Fish:		return SystemText.DictionaryTypeFish.GetText();
		case DictionaryType.Plant:		return SystemText.DictionaryTypePlant.GetText();
		case DictionaryType.Mineral:	return SystemText.DictionaryTypeMineral.GetText();
		case DictionaryType.Fossil:		return SystemText.DictionaryTypeFossil.GetText();
		case DictionaryType.Relic:		return SystemText.DictionaryTypeRelic.GetText();
		}

		return null;
	}
}
