/// <summary>
/// Keeps the current language in a static field and maps it to the suffix and folder used for
/// language-specific resources.
/// </summary>
public enum Languages {
    Japanese, English
}

public static class LanguageSettings {
    public static Languages CurrentLanguage = Languages.Japanese;

	public static string ResourceFooter {
		get {
			// Any language other than Japanese gets the English suffix and folder.
			switch (CurrentLanguage) {
			case Languages.Japanese:
				return "_jp";
			default:
				return "_en";
			}
		}
	}
	public static string ResourceFolder {
		get {
			switch (CurrentLanguage) {
			case Languages.Japanese:
				return "jp/";
			default:
				return "en/";
			}
		}
	}

	public static bool IsJapanese{
		get{
			return CurrentLanguage == Languages.Japanese;
		}
	}
	public static bool IsEnglish{
		get{
			return CurrentLanguage == Languages.English;
		}
	}
}
