/*
 * Static helpers shared across the game. They cover clamped and weighted random picks, clamping
 * values to ranges, float arithmetic done through decimal, culture-independent parsing that falls
 * back to zero, and reading server date fields at fixed positions. They also handle colour
 * scaling, recursive transform search and layer setting, a null test that also catches destroyed
 * Unity objects, and thin wrappers over SerializationInfo getters.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// 汎用の小道具（乱数・範囲・文字列変換・色・Transform 探索・シリアライズ補助）
/// </summary>
public static class UnityUtility
{
	#region 乱数
	/// <summary>min 以上 max 未満</summary>
	public static int RangeRandom(int min, int max)
	{
		// An empty or reversed range returns min without calling Unity, so RangeRandom(5, 5) gives
		// 5.
		if (max <= min)
		{
			return min;
		}
		return UnityEngine.Random.Range(min, max);
	}

	/// <summary>0 以上の乱数（% n で使う）</summary>
	public static int Random()
	{
		// The integer overload of Random.Range excludes its upper bound, so the result runs from 0
		// to int.MaxValue - 1.
		return UnityEngine.Random.Range(0, int.MaxValue);
	}

	/// <summary>重みで添字を一つ選ぶ（重みの合計が 0 なら 0）</summary>
	public static int Lottery(int[] weights)
	{
		// Zero and negative weights are left out of both the total and the walk below, so they are
		// never chosen.
		int total = 0;
		foreach (int w in weights)
		{
			if (w > 0)
			{
				total += w;
			}
		}
		if (total <= 0)
		{
			return 0;
		}
		// Worked case: weights {3, 0, 2} give a total of 5. A hit of 3 passes index 0 (3 - 3 = 0,
		// not below zero), skips index 1, and stops at index 2 (0 - 2 = -2).
		int hit = RangeRandom(0, total);
		for (int i = 0; i < weights.Length; ++i)
		{
			if (weights[i] > 0)
			{
				hit -= weights[i];
				if (hit < 0)
				{
					return i;
				}
			}
		}
		// Fallback index, used only if the walk never drops below zero.
		return weights.Length - 1;
	}
	#endregion

	#region 範囲
	/// <summary>value を min..max に収める</summary>
	public static int Range(int min, int max, int value)
	{
		return (value < min) ? min : ((value > max) ? max : value);
	}

	public static float Range(float min, float max, float value)
	{
		return (value < min) ? min : ((value > max) ? max : value);
	}

	public static Vector3 Range(Vector3 min, Vector3 max, Vector3 value)
	{
		return new Vector3(Range(min.x, max.x, value.x), Range(min.y, max.y, value.y), Range(min.z, max.z, value.z));
	}
	#endregion

	#region 計算
	/// <summary>小数の誤差で 1 少なくならないように丸めて整数にする</summary>
	public static int FloatToInt(float value)
	{
		// The small offset lets float error such as 6.99999 count as 7. Floor still rounds down
		// toward negative infinity, so -1.5 gives -2.
		return (int)Math.Floor(value + 0.0001f);
	}

	public static float MultipleFloat(float value, int mul)
	{
		// The float becomes a decimal of about seven significant digits, the multiply is done in
		// decimal, and the result is rounded back to float once. NaN or infinity makes the decimal
		// conversion throw OverflowException.
		return (float)((decimal)value * mul);
	}

	public static float DivisionFloat(int value, float div)
	{
		// A zero divisor returns 0 instead of throwing a decimal divide-by-zero.
		return (div != 0f) ? (float)((decimal)value / (decimal)div) : 0f;
	}

	public static float AddFloat(float a, float b)
	{
		return (float)((decimal)a + (decimal)b);
	}
	#endregion

	#region 文字列変換
	public static int ParseInt(string text)
	{
		int res;
		// Parsing uses the invariant culture. Null, blank, non-numeric or out-of-range text all
		// give 0, so a real 0 cannot be told apart from a failure.
		return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out res) ? res : 0;
	}

	public static uint ParseUInt(string text)
	{
		uint res;
		return uint.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out res) ? res : 0u;
	}

	public static float ParseFloat(string text)
	{
		float res;
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out res) ? res : 0f;
	}

	/// <summary>"1" / "true"（大小文字不問）なら true</summary>
	public static bool ParseBool(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		text = text.Trim();
		// Surrounding whitespace is trimmed first. Other text, such as "yes" or "2", gives false.
		return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>"\n" と書かれた改行を改行にする</summary>
	public static string ReplaceLineCode(string text)
	{
		// Replaces the two-character sequence backslash-n with a real newline. Null stays null.
		return (text != null) ? text.Replace("\\n", "\n") : null;
	}

	// サーバー日付 "yyyy-MM-dd HH:mm:ss" の各部
	public static int ConvertServerDateYear(string date) { return serverDatePart(date, 0, 4); }
	public static int ConvertServerDateMonth(string date) { return serverDatePart(date, 5, 2); }
	public static int ConvertServerDateDay(string date) { return serverDatePart(date, 8, 2); }
	public static int ConvertServerDateHour(string date) { return serverDatePart(date, 11, 2); }
	public static int ConvertServerDateMinute(string date) { return serverDatePart(date, 14, 2); }

	private static int serverDatePart(string date, int start, int length)
	{
		// Text too short for the requested slice gives 0. For example, a 10-character string
		// yields a day but 0 for the hour and the minute.
		if (date == null || date.Length < start + length)
		{
			return 0;
		}
		return ParseInt(date.Substring(start, length));
	}

	/// <summary>販売期限（空なら期限なし = DateTime.MaxValue）</summary>
	public static DateTime TestLimitDate(string date)
	{
		if (string.IsNullOrEmpty(date))
		{
			// Empty or null text means there is no limit.
			return DateTime.MaxValue;
		}
		return GameSystem.DateString2Time(date, DateTime.MaxValue);
	}
	#endregion

	#region 色
	/// <summary>0-255 の値から色を作る</summary>
	public static Color MakeColor(int r, int g, int b, int a)
	{
		// Each channel is divided by 255 without clamping, so inputs above 255 give components
		// above 1.
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	public static Color HalfColor(Color color)
	{
		return new Color(color.r * 0.5f, color.g * 0.5f, color.b * 0.5f, color.a);
	}

	public static Color DoubleColor(Color color)
	{
		// Each colour channel is capped at 1 and alpha is kept, so bright colours saturate at full
		// instead of going past 1.
		return new Color(Mathf.Min(color.r * 2f, 1f), Mathf.Min(color.g * 2f, 1f), Mathf.Min(color.b * 2f, 1f), color.a);
	}
	#endregion

	#region GameObject
	/// <summary>名前で子孫を探す（isRecursive でなければ直下のみ）</summary>
	public static Transform FindChild(Transform parent, string name, bool isRecursive = true)
	{
		if (parent == null)
		{
			return null;
		}
		// A direct child is checked first. After that, children are searched depth first in child
		// order, and the first match wins.
		Transform direct = parent.Find(name);
		if (direct != null)
		{
			return direct;
		}
		if (isRecursive)
		{
			for (int i = 0; i < parent.childCount; ++i)
			{
				Transform found = FindChild(parent.GetChild(i), name, true);
				if (found != null)
				{
					return found;
				}
			}
		}
		return null;
	}

	/// <summary>子孫を含めてレイヤーを設定する</summary>
	public static void SetLayer(GameObject obj, int layer)
	{
		if (obj == null)
		{
			return;
		}
		obj.layer = layer;
		// Enumerating a Transform visits only its direct children. The recursive call reaches
		// deeper ones.
		foreach (Transform child in obj.transform)
		{
			SetLayer(child.gameObject, layer);
		}
	}

	public static bool IsPlayingAnimation(Animator animator, string name)
	{
		return animator != null && animator.GetCurrentAnimatorStateInfo(0).IsName(name);
	}

	/// <summary>一つでも null（破棄済みを含む）があれば true</summary>
	public static bool AnyNull(params object[] objects)
	{
		if (objects == null)
		{
			return true;
		}
		foreach (object o in objects)
		{
			UnityEngine.Object uo = o as UnityEngine.Object;
			// The Unity object comparison uses Unity's overloaded equality, which treats a
			// destroyed object as null even though the reference is still set.
			if (o == null || (uo is UnityEngine.Object && uo == null))
			{
				return true;
			}
		}
		return false;
	}
	#endregion

	#region シリアライズ
	public static object GetSerializationInfoValue(SerializationInfo info, string name, Type type)
	{
		// Passes straight through to SerializationInfo, so a missing name throws just as the
		// library does.
		return info.GetValue(name, type);
	}

	public static string GetSerializationInfoString(SerializationInfo info, string name)
	{
		return info.GetString(name);
	}

	public static int GetSerializationInfoInt32(SerializationInfo info, string name)
	{
		return info.GetInt32(name);
	}

	public static uint GetSerializationInfoUInt32(SerializationInfo info, string name)
	{
		return info.GetUInt32(name);
	}
	#endregion
}
