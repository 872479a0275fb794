/*
 * Keeps the student roster, three teacher slots parallel to subjects, and the day's lunch entries,
 * which are never saved. InitSchoolEnv chooses the teachers. The lesson calendar maps a day to a
 * subject index, which selects the teacher and the lesson text. The roster repair methods re-sync
 * the list with the people who really are students. The swap checks record in SaveData any child
 * of the player who is about to start or leave school.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 学校：在籍する生徒、三教科の先生と授業日、給食、生徒会
/// </summary>
[Serializable]
public class CompanySchool
{
	/// <summary>
	/// The order fixes each teacher slot and the lesson rotation: teachers[i] teaches subjects[i].
	/// </summary>
	private static readonly AnimalData.ParamCode[] subjects = { AnimalData.ParamCode.Agility, AnimalData.ParamCode.Strength, AnimalData.ParamCode.Spirit };

	[NonSerialized]
	private bool changed;
	public bool IsChanged { get { return changed; } set { changed = value; } }

	private List<ManID> students;
	private uint[] teachers;

	/// <summary>今日の給食（生徒と料理）</summary>
	[NonSerialized]
	private Dictionary<uint, uint> lunchList;

	public CompanySchool()
	{
		changed = true;
		students = new List<ManID>();
		teachers = new uint[subjects.Length];
		lunchList = new Dictionary<uint, uint>();
	}

	#region 生徒
	public List<HumanData> AllStudents {
		get {
			var res = new List<HumanData>();
			foreach (ManID id in students) {
				HumanData man = id.Data;
				if (man != null && man.IsLiving && man.IsStudent) {
					res.Add(man);
				}
			}
			return res;
		}
	}

	/// <summary>卒業を控えた三年生</summary>
	public List<HumanData> Student3rd { get { return AllStudents.FindAll(s => s.Age >= ProfileData.AgeAdult - 1); } }

	/// <summary>入学予定の子</summary>
	public List<HumanData> Kindergarten()
	{
		var res = new List<HumanData>();
		foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
			// Lists living children of student age who are not yet admitted and not flagged
			// IsEnemyPvP.
			if (man.IsLiving && !man.IsEnemyPvP && man.Profile.IsStudentAge && !man.Profile.IsAdmission) {
				res.Add(man);
			}
		}
		return res;
	}

	public void AddStudent(HumanData man)
	{
		// Duplicates are ignored, so the recover methods can call this for anyone.
		if (man != null && students.FindIndex(s => s.Who == man.ManId) < 0) {
			students.Add(new ManID(man));
			changed = true;
		}
	}

	public void Kill(HumanData man)
	{
		if (man == null) {
			return;
		}
		if (students.RemoveAll(s => s.Who == man.ManId) > 0) {
			changed = true;
		}
		for (int i = 0; i < teachers.Length; ++i) {
			if (teachers[i] == man.ManId) {
				teachers[i] = 0;
				changed = true;
			}
		}
	}

	/// <summary>名簿を実際の生徒に合わせる</summary>
	public void RecoverStudents()
	{
		// Prunes stale entries first, then adds every living School-group student; AddStudent
		// skips those already listed.
		students.RemoveAll(s => s.Data == null || !s.Data.IsLiving || !s.Data.IsStudent);
		foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
			if (man.IsLiving && man.IsStudent && man.Company == HumanData.Group.School) {
				AddStudent(man);
			}
		}
		changed = true;
	}

	/// <summary>名簿から漏れた生徒を戻す</summary>
	public void Recover4202(List<HumanData> orphans)
	{
		foreach (HumanData man in orphans) {
			// People outside the School group are moved into it, as Student, before being listed.
			if (man.Company != HumanData.Group.School) {
				man.Company = HumanData.Group.School;
				man.CurrentJob = JobTitle.Index.Student;
			}
			AddStudent(man);
		}
	}

	/// <summary>操作キャラが替わった</summary>
	public void ChangedPlayerControl()
	{
		HumanData pc = WorldData.PlayerData;
		if (pc != null && pc.IsStudent) {
			AddStudent(pc);
		}
	}

	private HumanData childOfPlayer(List<HumanData> list)
	{
		HumanData pc = WorldData.PlayerData;
		if (pc == null || pc.Profile.Children == null) {
			return null;
		}
		// Picks the first person in the list who is not the player and whose id is among the
		// player's Children.
		return list.Find(c => !c.IsPlayer && pc.Profile.Children.Contains(c.ManId));
	}

	/// <summary>入学するプレイヤーの子がいれば覚える（交代の候補）</summary>
	public bool IsSwapNewStudentPC()
	{
		HumanData child = childOfPlayer(Kindergarten());
		// SaveData is written even when no child is found, so any earlier choice is reset to null.
		WorldData.SaveData.TodayStudent = (child != null) ? new ManID(child) : null;
		return child != null;
	}

	/// <summary>卒業するプレイヤーの子がいれば覚える（交代の候補）</summary>
	public bool IsSwapNewAdultPC()
	{
		HumanData child = childOfPlayer(Student3rd);
		WorldData.SaveData.TodayAdult = (child != null) ? new ManID(child) : null;
		return child != null;
	}

	/// <summary>年度末：学校の点の一番の生徒を表彰</summary>
	public void UpdateSchoolTop()
	{
		HumanData top = null;
		foreach (HumanData man in AllStudents) {
			// The strict > keeps the first student on a tie.
			if (top == null || man.SchoolPointTotal > top.SchoolPointTotal) {
				top = man;
			}
		}
		if (top != null) {
			top.SetTitles(HumanData.Titles.TopStudent);
		}
	}
	#endregion

	#region 先生と授業
	/// <summary>新年・王の交代：教科ごとに一番優れた大人を先生に</summary>
	public void InitSchoolEnv()
	{
		changed = true;
		var used = new List<uint>();
		for (int i = 0; i < subjects.Length; ++i) {
			HumanData best = null;
			foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
				// used stops one person from teaching two subjects. Because subjects are filled in
				// order, Agility chooses first, and a subject with nobody eligible gets 0.
				if (!man.IsLiving || !man.IsAdult || man.IsPlayer || man.IsKing || man.IsTraveler || man.IsEnemyPvP || man.IsCriticalCondition || used.Contains(man.ManId)) {
					continue;
				}
				if (best == null || man.GetParam(subjects[i]).Now > best.GetParam(subjects[i]).Now) {
					best = man;
				}
			}
			teachers[i] = (best != null) ? best.ManId : 0;
			if (best != null) {
				used.Add(best.ManId);
			}
		}
	}

	/// <summary>授業の日（入学の後、3日ごと）</summary>
	public bool IsLessonDay(int day)
	{
		// Lessons fall on days after AdmissionDay where day % 3 == 2, for example days 5, 8 and 11
		// when admission is earlier.
		return day > GameDate.AdmissionDay && day % 3 == 2;
	}

	/// <summary>
	/// Day 5 gives index 1 (Strength), day 8 gives 2 (Spirit) and day 11 gives 0 (Agility).
	/// </summary>
	private int subjectIndex(int day) { return (day / 3) % subjects.Length; }

	public HumanData GetDayTeacher(int day)
	{
		return IsLessonDay(day) ? WorldData.FindLifeHuman(teachers[subjectIndex(day)]) : null;
	}

	public HumanData GetTodayTeacher { get { return GetDayTeacher(WorldData.SaveData.Today.ValueDay); } }

	public List<HumanData> ListTeachers {
		get {
			var res = new List<HumanData>();
			foreach (uint id in teachers) {
				HumanData man = WorldData.FindLifeHuman(id);
				if (man != null) {
					res.Add(man);
				}
			}
			return res;
		}
	}

	private static string subjectName(AnimalData.ParamCode code)
	{
		switch (code) {
		case AnimalData.ParamCode.Agility:	return SystemTextExt.GetText(SystemText.Agility);
		case AnimalData.ParamCode.Strength:	return SystemTextExt.GetText(SystemText.Strength);
		default:							return SystemTextExt.GetText(SystemText.Spirit);
		}
	}

	public string GetSubjectByDay(int day) { return subjectName(subjects[subjectIndex(day)]); }

	public string GetDescription(int day)
	{
		switch (subjects[subjectIndex(day)]) {
		case AnimalData.ParamCode.Agility:	return SystemTextExt.GetText(SystemText.SchoolLessonAgility);
		case AnimalData.ParamCode.Strength:	return SystemTextExt.GetText(SystemText.SchoolLessonStrength);
		default:							return SystemTextExt.GetText(SystemText.SchoolLessonSpirit);
		}
	}

	public string TeacherCourse(HumanData man)
	{
		// Gives null for anyone who holds no slot; man must not be null.
		int i = Array.IndexOf(teachers, man.ManId);
		return (i >= 0) ? subjectName(subjects[i]) : null;
	}
	#endregion

	#region 給食
	public void InitLunchList()
	{
		lunchList = new Dictionary<uint, uint>();
	}

	/// <summary>給食を置いた生徒（一人一品）。置けたら学校の点</summary>
	public void AppendLunchList(uint manId, uint itemId)
	{
		// The field is not serialized, so it can be null after a restore that skips the
		// constructor.
		if (lunchList == null) {
			lunchList = new Dictionary<uint, uint>();
		}
		// Only the first dish per student is kept, and only that one earns the 10 school points.
		if (!lunchList.ContainsKey(manId)) {
			lunchList[manId] = itemId;
			HumanData man = WorldData.FindLifeHuman(manId);
			if (man != null) {
				man.AddSchoolPoint(10);
			}
		}
	}
	#endregion

	#region // 5792
	public void Save5792()
	{
		SaveManager.Write(students);
		SaveManager.Write(teachers);
	}

	public static CompanySchool Load5792()
	{
		var cs = new CompanySchool();
		cs.students = SaveManager.ReadListManID() ?? new List<ManID>();
		var t = SaveManager.ReadArrayUInt();
		// A missing or wrong-length array leaves all slots at 0, and lunch entries always start
		// empty after a load.
		if (t != null && t.Length == cs.teachers.Length) {
			cs.teachers = t;
		}
		cs.changed = false;
		return cs;
	}
	#endregion
}
