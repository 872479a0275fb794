/*
 * Generic enum helpers: a uniformly random value drawn with Unity's random generator, a per-type
 * cached count of values, and label parsing that falls back to the first value from Enum.GetValues
 * on failure. A failed parse stores a message that IsEnumError reports, and nothing in this class
 * clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class EnumUtility
{
	static private string	errorEnum;

	public static T Random<T>()
	{
        var data = Enum.GetValues(typeof(T));
        // The int overload of Range excludes its upper bound, so the index runs from 0 to Length -
        // 1.
        int select = UnityEngine.Random.Range(0, data.Length);
        return (T)data.GetValue(select);
	}

	static private Dictionary<Type, int> enumLength = null;

	public static int Length<T>()
	{
		int	res;
		Type type = typeof(T);
		if (enumLength == null) {
			enumLength = new Dictionary<Type, int>();
		}
		if (enumLength != null) {
			if (!enumLength.ContainsKey(type)) {
		        enumLength[type] = Enum.GetValues(type).Length;
			}
			res = enumLength[type];
		}
		else {
	        res = Enum.GetValues(type).Length;
		}
		return res;
	}

	public static bool	IsEnumError {
		get {
			return !string.IsNullOrEmpty(errorEnum);
		}
	}
	public static T Parse<T>(string str)
	{
		try {
			T used = (T)Enum.Parse(typeof(T), str);
			return used;
		}
		catch {
			errorEnum = string.Format("unknown enum label {0}", str);
			var data = Enum.GetValues(typeof(T));
			T used = (T)data.GetValue(0);
			return used;
		}
	}
}
