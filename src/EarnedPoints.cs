/*
 * Keeps a yearly and a lifetime point count plus the number of closed years, with a binary save
 * and load that handle the fields in the same order.
 */
using System;

/// <summary>
/// 獲得ポイント（今年分・通算・年数）
/// </summary>
[Serializable]
public class EarnedPoints
{
	private int local;
	private int total;
	private int year;

	public EarnedPoints()
	{
		local = 0;
		total = 0;
		year = 0;
	}

	/// <summary>今年のポイント</summary>
	public int Local { get { return local; } }

	/// <summary>通算ポイント</summary>
	public int Total { get { return total; } }

	/// <summary>積み重ねた年数</summary>
	public int Year { get { return year; } }

	/// <summary>加算（今年分は 0 未満にならない）。変化があれば真</summary>
	public bool AddPoint(int add)
	{
		if (add == 0) {
			return false;
		}
		// Only local is floored at zero, and total moves by the same clamped amount. With local 5
		// and total 20, an add of -8 becomes -5, leaving 0 and 15 and returning true. With local
		// 0, any negative add becomes 0 and the call returns false.
		if (local + add < 0) {
			add = -local;
		}
		local += add;
		total += add;
		return add != 0;
	}

	/// <summary>年が替わった：今年分を締めて年数を数える</summary>
	public void ResetLocal()
	{
		local = 0;
		++year;
	}

	/// <summary>数え直し（就職・入学）</summary>
	public void ResetYear()
	{
		local = 0;
		total = 0;
		year = 0;
	}

	#region // 5792
	public void Save()
	{
		SaveManager.Write(local);
		SaveManager.Write(total);
		// year is stored as a ushort, so only 0 to 65535 survives a save.
		SaveManager.Write((ushort)year);
	}

	public static EarnedPoints Load5792()
	{
		var ep = new EarnedPoints();
		ep.local = SaveManager.ReadInt();
		ep.total = SaveManager.ReadInt();
		ep.year = SaveManager.ReadUShort();
		return ep;
	}
	#endregion
}
