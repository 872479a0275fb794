/*
 * Draws random first and family names from per-language text resources. Each list is loaded on
 * first use with blank lines skipped. A draw is retried while WorldData reports the name as taken,
 * up to a fixed number of attempts. After that the last draw is returned even if used, and null is
 * returned when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public static class NameData
{
	private static List<string>		listNameMale = null;
	private static List<string>		listNameFemale = null;
	private static List<string>		listNameFamily = null;
	
	private static List<string> loader (string fname) {
		List<string>	l = new List<string> ();
		string[]		bufs = ResourceLoad.Textlines (fname);
		if (bufs != null && bufs.Length > 0) {
			foreach (string b in bufs) {
				if (string.IsNullOrEmpty (b)) { continue; }
				l.Add (b);
			}
		}
		return l;
	}
	static public string Family {
		get {
			if (listNameFamily == null) { listNameFamily = loader ("NameFamily" + LanguageSettings.ResourceFooter); }
			int		count = 16;
			string	ret;
			// count starts at 16 and is decremented after each used name, so at most 16 names are
			// drawn.
			while ((ret = rndName (listNameFamily)) != null) {
				if (!WorldData.IsAlreadyUsedFamilyName (ret)) { break; }
				if ((--count) <= 0) { break; }
			}
			return ret;
		}
	}
	static public string Name (ProfileData.SexCode sex) {
		List<string>	l = null;
		switch (sex) {
		case ProfileData.SexCode.Female:
			if (listNameFemale == null) { listNameFemale = loader ("NameFemale" + LanguageSettings.ResourceFooter); }
			l = listNameFemale;
			break;
		case ProfileData.SexCode.Male:
			if (listNameMale == null) { listNameMale = loader ("NameMale" + LanguageSettings.ResourceFooter); }
			l = listNameMale;
			break;
		default:
			// Only Male and Female have name lists; any other sex gets null.
			return null;
		}
		int		count = 32;
		string	ret;
		while ((ret = rndName (l)) != null) {
			if (!WorldData.IsAlreadyUsedFirstName (ret)) { break; }
			if ((--count) <= 0) { break; }
		}
		return ret;
	}

	private static string rndName (List<string> list) {
		if (list != null && list.Count > 0) {
			return list [UnityUtility.RangeRandom (0, list.Count)];
		}
		return null;
	}
}
