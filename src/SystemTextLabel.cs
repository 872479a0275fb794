/*
 * On Start, reads the label's text as a SystemText member name and replaces it with that entry's
 * text.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class SystemTextLabel : AbstractWidget
{
	private void Start()
	{
		UILabel component = base.GetComponent<UILabel>();
		if (component != null)
		{
			component.text = SystemTextLabel.ParseText(component.text);
		}
	}

	public static string ParseText(string text)
	{
		SystemText e = EnumUtility.Parse<SystemText>(text);
		return e.GetText();
	}

	public static string ParseFormat(string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			return SystemTextLabel.ParseText(text);
		}
		// An empty or null format yields "{0}", which prints the argument alone.
		return "{0}";
	}
}
