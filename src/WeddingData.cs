/*
 * Keeps the wedding bookings: at most one live ceremony per day, booked no sooner than two days
 * ahead, each person stored as a ManID and turned back into HumanData when read. Days are
 * whole-day counts, found by dividing a GameDate value by dayValue, the value one day adds. The
 * changed flag marks unsaved edits and is cleared after loading. A booking whose couple is missing
 * or dead is skipped by findDay, so its day can be booked again.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 結婚式の予約（一日に一組、予約の二日後から）
/// </summary>
[Serializable]
public class WeddingData
{
	[Serializable]
	public class Info
	{
		private ManID male;
		private ManID female;
		private int day;		// 通算日

		public Info(HumanData male, HumanData female, int day)
		{
			this.male = (male != null) ? new ManID(male) : null;
			this.female = (female != null) ? new ManID(female) : null;
			this.day = day;
		}

		public HumanData Male { get { return (male != null) ? male.Data : null; } }
		public HumanData Female { get { return (female != null) ? female.Data : null; } }
		public int Day { get { return day; } }

		/// <summary>
		/// Multiplies back to a date value: day 5 gives GameDate(5 * dayValue), the start of that
		/// day.
		/// </summary>
		public string StrDate { get { return new GameDate(day * dayValue).YearDayString; } }

		/// <summary>相手がいない・亡くなった</summary>
		public bool IsDust {
			get {
				HumanData m = Male, f = Female;
				return m == null || f == null || !m.IsLiving || !f.IsLiving;
			}
		}

		/// <summary>まだ先の式</summary>
		public bool IsFuture { get { return day > today; } }

		public bool IsMember(HumanData man)
		{
			return man != null && ((male != null && male.Who == man.ManId) || (female != null && female.Who == man.ManId));
		}

		public void Save5792()
		{
			SaveManager.Write(male);
			SaveManager.Write(female);
			SaveManager.Write(day);
		}

		public static Info Load5792()
		{
			// Built empty and then filled field by field, so the ManIDs read from the save are
			// kept as they are, with no HumanData needed.
			var info = new Info(null, null, 0);
			info.male = SaveManager.ReadManID();
			info.female = SaveManager.ReadManID();
			info.day = SaveManager.ReadInt();
			return info;
		}
	}

	/// <summary>予約から式までの最短日数</summary>
	private const int waitDays = 2;
	/// <summary>予約表に並べる日数</summary>
	private const int listDays = 10;

	/// <summary>
	/// If one day adds D, a date value of 2.5 * D falls on day 2, because today divides with
	/// integer division.
	/// </summary>
	private static int dayValue { get { return new GameDate(0).AddDay(1); } }
	private static int today { get { return WorldData.SaveData.Today.Value / dayValue; } }

	[NonSerialized]
	private bool changed;
	public bool IsChanged { get { return changed; } set { changed = value; } }

	private List<Info> schedules;

	public WeddingData()
	{
		changed = true;
		schedules = new List<Info>();
	}

	/// <summary>
	/// Find does not skip dead or missing couples the way this does, so a person whose partner died
	/// still counts as booked until CleanupOldWedding or CancelWedding removes that booking.
	/// </summary>
	private Info findDay(int day) { return schedules.Find(s => s.Day == day && !s.IsDust); }

	public Info Today { get { return findDay(today); } }
	public Info Tomorrow { get { return findDay(today + 1); } }

	public Info TestMarryDay(int year, int day)
	{
		return findDay(new GameDate(year, day, GameDate.Hour.Morning, GameDate.Koku.First).Value / dayValue);
	}

	public Info Find(HumanData man)
	{
		return schedules.Find(s => s.IsMember(man));
	}

	/// <summary>空いている一番早い日に予約（どちらかが予約済みなら null）</summary>
	public Info SetWedding(HumanData a, HumanData b)
	{
		if (a == null || b == null || Find(a) != null || Find(b) != null) {
			return null;
		}
		// The male is a when a is male or b is female, otherwise b: a female with b male gives
		// male b, and two people of the same sex keep a first.
		HumanData male = (a.IsMale || b.IsFemale) ? a : b;
		HumanData female = (male == a) ? b : a;
		// Starts two days out and walks past taken days: with today 10 and day 12 taken, the
		// booking gets day 13.
		int day = today + waitDays;
		while (findDay(day) != null) {
			++day;
		}
		var info = new Info(male, female, day);
		schedules.Add(info);
		changed = true;
		return info;
	}

	public void CancelWedding(HumanData a, HumanData b)
	{
		if (schedules.RemoveAll(s => s.IsMember(a) || s.IsMember(b)) > 0) {
			changed = true;
		}
	}

	/// <summary>日が替わった：過ぎた式を消す</summary>
	public void CleanupOldWedding()
	{
		// Only days before today are removed, so today's booking stays and Today can still find
		// it.
		if (schedules.RemoveAll(s => s.Day < today) > 0) {
			changed = true;
		}
	}

	/// <summary>今日からの予約表（空いた日は相手のいない行）</summary>
	public List<Info> ReservedList {
		get {
			var list = new List<Info>();
			// Ten rows, today to today + 9, with an empty Info for each free day so the table has
			// no gaps.
			for (int day = today; day < today + listDays; ++day) {
				list.Add(findDay(day) ?? new Info(null, null, day));
			}
			return list;
		}
	}

	#region // 5792
	public void Save5792()
	{
		// The count goes first as a ushort and Load5792 reads it with ReadUShort; each Info then
		// writes male, female and day in that order.
		SaveManager.Write((ushort)schedules.Count);
		foreach (Info s in schedules) {
			s.Save5792();
		}
	}

	public static WeddingData Load5792()
	{
		var wd = new WeddingData();
		int num = SaveManager.ReadUShort();
		for (int i = 0; i < num; ++i) {
			wd.schedules.Add(Info.Load5792());
		}
		// Cleared because the constructor sets changed, and data just loaded has nothing unsaved.
		wd.changed = false;
		return wd;
	}
	#endregion
}
