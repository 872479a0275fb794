using System.Collections.Generic;

/// <summary>
/// Looks up the text of a SystemText id in the table Text/SystemText + language footer, a JSON
/// object keyed by the id's name. A language without its own table uses the English one.
/// </summary>
public static class SystemTextExt
{
	private const string tableName = "SystemText";
	private const string defaultFooter = "_en";

	private static Dictionary<string, object> texts = null;

	/// <summary>
	/// An id missing from the table, or a table that could not be loaded yet, gives the id's name.
	/// </summary>
	public static string GetText(this SystemText self)
	{
		if (texts == null) {
			texts = ResourceLoad.Json(tableName + LanguageSettings.ResourceFooter);
			if (texts == null) {
				texts = ResourceLoad.Json(tableName + defaultFooter);
			}
		}
		string name = self.ToString();
		object text;
		if (texts != null && texts.TryGetValue(name, out text) && text is string) {
			return (string)text;
		}
		return name;
	}
}
