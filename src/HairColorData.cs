/*
 * Builds one palette of six colors for a single color number from a parsed JSON dictionary whose
 * keys are color numbers written as strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class HairColorData
{
	public int ColorNo;
	public Color HairColor;
	public Color HairShadow;
	public Color AcceColor;
	public Color AcceShadow;
	public Color OptColor;
	public Color OptShadow;

	public HairColorData(Dictionary<string, object> json, int color)
	{
		this.ColorNo = color;
		this.HairColor = getColor(json, color, "HairColor");
		this.HairShadow = getColor(json, color, "HairShadow");
		this.AcceColor = getColor(json, color, "AcceColor");
		this.AcceShadow = getColor(json, color, "AcceShadow");
		this.OptColor = getColor(json, color, "OptColor");
		this.OptShadow = getColor(json, color, "OptShadow");
	}
	
	/// <summary>
	/// Example: json {"3": {"HairColor": "120,80,40"}} with color 3 and key HairColor gives r=120,
	/// g=80, b=40, alpha 255. A missing number entry, a missing key, or fewer than three components
	/// gives Color.clear instead, and components beyond the third are ignored.
	/// </summary>
	private static Color getColor(Dictionary<string, object> json, int color, string key)
	{
		int colorNo = color;
		if (json != null && json.ContainsKey(colorNo.ToString())) {
			// The entry must be a dictionary and each color value a string, or these casts throw.
			Dictionary<string, object> colorInfo = (Dictionary<string, object>)json [colorNo.ToString()];
			if (colorInfo != null) {
				string code = (colorInfo.ContainsKey (key)) ? (string)colorInfo [key] : null;
				if (code != null) {
					string[] split = code.Split (new char[] { ',' });
					if (split != null && 3 <= split.Length) {
						int r = UnityUtility.ParseInt (split [0]);
						int g = UnityUtility.ParseInt (split [1]);
						int b = UnityUtility.ParseInt (split [2]);
						return UnityUtility.MakeColor (r, g, b, 255);
					}
				}
			}
		}
		return Color.clear;
	}
}
