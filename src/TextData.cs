/*
 * A cursor over one string for subclasses that parse comma-separated fields, quoted text and
 * brace-delimited integer lists. reset sets the text and rewinds the cursor to 0. Each getter
 * reads from the cursor, moves it past what it consumed, and returns null or 0 when nothing
 * matches. Only the character-level readers skip spaces and tabs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TextData
{
	private int		tmpCur;
	private string	tmpStr;

	public TextData(string ini = null)
	{
		reset(ini);
	}

// Data
	protected void reset(string txt = null)
	{
		tmpCur = 0;
		tmpStr = txt;
	}

	protected int	currentIndex {
		get { return tmpCur; }
		set { tmpCur = value; }
	}
	protected string	currentString {
		get { return tmpStr; }
		set { tmpStr = value; }
	}

	/// <summary>
	/// Returns the next character that is not a space or tab, moving the cursor just past it; null
	/// at the end or when no text is set.
	/// </summary>
	protected string		getCurrentChar {
		get {
			if (tmpStr != null) {
				for (int i = currentIndex; i >= 0  && i < tmpStr.Length; ++i) {
					string	s = tmpStr.Substring(i,1);
					if (s != " " && s != "\t") {
						currentIndex = i + 1;
						return s;
					}
				}
			}
			return null;
		}
	}
	/// <summary>
	/// Peeks only: reports whether the next non-blank character is a comma, without moving the
	/// cursor.
	/// </summary>
	private bool	testComma {
		get {
			if (tmpStr != null) {
				for (int i = currentIndex; i >= 0  && i < tmpStr.Length; ++i) {
					string	s = tmpStr.Substring(i,1);
					if (s != " " && s != "\t") {
						return (s == ",")? true : false;
					}
				}
			}
			return false;
		}
	}
	protected List<int>		getCurrentSimpleIntArray {
		get {
			string	str = getCurrentChar;
			if (str == "{") {
				string str2 = currentString;
				int max = str2.IndexOf('}', currentIndex);
				List<int>	res = new List<int>();
				// For "{1, 2,3},x" the values 1, 2 and 3 are read; at the last entry max becomes
				// -1, ending the loop, and the trailing comma is consumed so the cursor stops on
				// "x". Entries that fail to parse are skipped.
				while(currentIndex < max) {
					int	end = str2.IndexOf(',', currentIndex);
					if (end < 0 || max <= end) {
						end = max;
						max = -1;
					}
					try {
						int	num = int.Parse(str2.Substring(currentIndex, end - currentIndex));
						res.Add(num);
					} catch (Exception ) {
					}
					currentIndex = end + 1;
					if (max < 0 && testComma) {
						string str3 = getCurrentChar;
					}
				}
				// Reached when max was not reset, for example "{}" or "{1,}", where the cursor is
				// moved past the closing brace.
				if (max >= 0) {
					currentIndex = max + 1;
					if (testComma) {
						string str3 = getCurrentChar;
					}
				}
				return res;
			}
			return null;
		}
	}

	protected string	getCurrentText {
		get {
			string	str = getCurrentChar;
			// One leading comma is skipped, then a double quote must follow; text runs to the next
			// quote with no escapes, or to the end if unterminated.
			if (str == ",") {
				str = getCurrentChar;
			}
			if (str == "\"") {
				string str2 = currentString;
				int end = str2.IndexOf('"', currentIndex);
				string	res;
				if (end < 0) {
					res = str2.Substring(currentIndex);
					currentIndex = str2.Length;
				}
				else {
					res = str2.Substring(currentIndex, end - currentIndex);
					currentIndex = end + 1;
				}
				return res;
			}
			return null;
		}
	}
	protected int	getCurrentInt {
		get {
			string	str = currentString;
			// The field ends at the next comma, else a closing brace, else an opening brace. An
			// empty field returns 0 without moving the cursor; an unparsable one returns 0 but
			// still advances.
			int end = str.IndexOf(',', currentIndex);
			if (end < 0) {
				end = str.IndexOf('}', currentIndex);
				if (end < 0) {
					end = str.IndexOf('{', currentIndex);
				}
			}
			if (end > currentIndex) {
				int	res;
				try {
					res = int.Parse(str.Substring(currentIndex, end - currentIndex));
				}
				catch (System.Exception ) {
					res = 0;
				}
				currentIndex = end + 1;
				return res;
			}
			return 0;
		}
	}
	protected float	getCurrentFloat {
		get {
			string	str = currentString;
			// Only a comma ends the field, so a last field with no trailing comma returns 0 and
			// leaves the cursor in place; parsing follows the current culture.
			int	end = str.IndexOf(',', currentIndex);
			if (end > currentIndex) {
				float	res;
				try {
					res = float.Parse(str.Substring(currentIndex, end - currentIndex));
				}
				catch (System.Exception ) {
					res = 0f;
				}
				currentIndex = end + 1;
				return res;
			}
			return 0f;
		}
	}
}
