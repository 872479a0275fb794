// Stand-in for NGUI's UILabel: a widget holding its text. With no font to print with, text is measured at a fixed
// size: half the font size for an ASCII character, the whole size for any other, one font size a line.
using System.Text;
using UnityEngine;

public class UILabel : UIWidget {
	[SerializeField] string mText = "";
	[SerializeField] UIFont mFont;
	[SerializeField] int mFontSize = 16;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }

	/// <summary>Resizes the label to the printed size of its text.</summary>
	public void AssumeNaturalSize() {
		string[] lines = mText.Split('\n');
		float widest = 0f;
		foreach (string line in lines) { widest = Mathf.Max(widest, measure(line)); }
		width = Mathf.CeilToInt(widest);
		height = lines.Length * mFontSize;
	}

	/// <summary>Breaks text at spaces to the label's width; true when every line fits in its height.</summary>
	public bool Wrap(string text, out string final) {
		var sb = new StringBuilder();
		int lines = 0;
		float space = measure(" ");
		foreach (string paragraph in (text ?? "").Split('\n')) {
			if (lines++ > 0) { sb.Append('\n'); }
			float x = 0f;
			bool first = true;
			foreach (string word in paragraph.Split(' ')) {
				float w = measure(word);
				if (!first && x + space + w > width) {
					sb.Append('\n');
					lines++;
					x = 0f;
				} else if (!first) {
					sb.Append(' ');
					x += space;
				}
				sb.Append(word);
				x += w;
				first = false;
			}
		}
		final = sb.ToString();
		return lines * mFontSize <= height;
	}

	float measure(string s) {
		float w = 0f;
		foreach (char c in s) { w += c < 128 ? mFontSize * 0.5f : mFontSize; }
		return w;
	}
}
