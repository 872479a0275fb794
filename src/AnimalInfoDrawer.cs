/*
 * Fills a set of optional NGUI labels with the stats and profile of one AnimalData, and passes the
 * same data to an optional marker icon. Initialize is the only entry point: it stores the data,
 * reads the linked human record once through GetHuman, and then fills each assigned label in turn,
 * skipping any label left unassigned. Labels that need only the animal read ad directly. Labels
 * for age details, family relation, job, points, money, farm and similar values depend on the
 * human record and mostly fall back to null or a stock text when it is missing. The inspector
 * format strings pass through parseFormat before string.Format, so each label's layout is set per
 * label rather than in code.
 */
using UnityEngine;


/// <summary>動物情報表示</summary>
public class AnimalInfoDrawer : MonoBehaviour
{
	/// <summary>名前</summary>
	public UILabel NameLabel;
	/// <summary>俊敏度</summary>
	public UILabel AgilityLabel;
	/// <summary>
	/// Like the other format fields, this is converted by parseFormat and then used as the format
	/// whose {0} receives the value; a format without {0} shows only its fixed text.
	/// </summary>
	public string AgilityFormat;
	/// <summary>体力</summary>
	public UILabel StrengthLabel;
	public string StrengthFormat;
	/// <summary>精神力</summary>
	public UILabel SpiritLabel;
	public string SpiritFormat;
	/// <summary>3つの能力の合計</summary>
	public UILabel TotalValue3SLabel;
	public string TotalValue3SFormat;
	/// <summary>職業</summary>
	public UILabel JobLabel;
	public string JobFormat;
	/// <summary>得意と好み</summary>
	public UILabel HelpLabel;
	/// <summary>性別</summary>
	public UILabel SexLabel;
	/// <summary>性別詳細</summary>
	public UILabel SexDetailsLabel;
	/// <summary>
	/// Shared by SexLabel and SexDetailsLabel, so both labels use one layout.
	/// </summary>
	public string SexFormat;
	/// <summary>年齢</summary>
	public UILabel AgeLabel;
	/// <summary>年齢詳細</summary>
	public UILabel AgeDetailsLabel;
	/// <summary>
	/// Shared by AgeLabel and AgeDetailsLabel as an outer format; its {0} receives age text that
	/// was already built from the SystemText age formats.
	/// </summary>
	public string AgePrefixFormat;
	/// <summary>誕生日</summary>
	public UILabel BirthdayLabel;
	/// <summary>親子関係</summary>
	public UILabel RelationLabel;
	/// <summary>性格</summary>
	public UILabel PersonalityLabel;
	public string PersonalityFormat;
	/// <summary>前職の職業</summary>
	public UILabel JobOldLabel;

	/// <summary>仕事か学校の能力値(タイトル)</summary>
	public UILabel JobOrSchoolPointTitleLabel;
	/// <summary>仕事か学校の能力値(現在)</summary>
	public UILabel JobOrSchoolPointLocalLabel;
	public string JobOrSchoolPointLocalFormat;
	/// <summary>仕事か学校の能力値(累計)</summary>
	public UILabel JobOrSchoolPointTotalLabel;
	public string JobOrSchoolPointTotalFormat;
	/// <summary>採集の能力値(現在)</summary>
	public UILabel ExplorePointLocalLabel;
	public string ExplorePointLocalFormat;
	/// <summary>採集の能力値(累計)</summary>
	public UILabel ExplorePointTotalLabel;
	public string ExplorePointTotalFormat;

	/// <summary>家</summary>
	public UILabel AddressLabel;
	/// <summary>畑</summary>
	public UILabel MyFarmLabel;
	/// <summary>資金</summary>
	public UILabel MoneyLabel;
	public string MoneyFormat;
	/// <summary>失恋回数</summary>
	public UILabel BrokenHeartLabel;
	public string BrokenHeartFormat;
	/// <summary>マーカーアイコン</summary>
	public CharacterMarkerIcon MarkerIcon;

	/// <summary>動物データ</summary>
	private AnimalData data;
	/// <summary>動物データ</summary>
	public AnimalData Data { get { return data; } }


	/// <summary>初期化</summary>
	public void Initialize(AnimalData ad)
	{
		// Stored before any label is touched, so Data reports the latest argument, including null.
		this.data = ad;

		// Fetched once and reused as the fallback for empty job titles and for the farm label when
		// no plot is found.
		var noneText = SystemTextExt.GetText(SystemText.None);
		// th is null whenever ad is null, so every later th check also covers a missing ad; labels
		// that need only the animal check ad instead.
		var th = (ad != null) ? ad.GetHuman : null;

		if(NameLabel != null)
		{
			// With a human record the name comes from AutoNameLong; otherwise the animal's own
			// Name is used.
			if(ad != null)
				NameLabel.text = (th != null) ? th.AutoNameLong : ad.Name;
			else
				NameLabel.text = null;
		}

		if(AgilityLabel != null)
		{
			if(ad != null)
				AgilityLabel.text = string.Format(parseFormat(AgilityFormat), ad.AgilityNow);
			else
				AgilityLabel.text = null;
		}

		if(StrengthLabel != null)
		{
			if(ad != null)
				StrengthLabel.text = string.Format(parseFormat(StrengthFormat), ad.StrengthNow);
			else
				StrengthLabel.text = null;
		}

		if(SpiritLabel != null)
		{
			if(ad != null)
				SpiritLabel.text = string.Format(parseFormat(SpiritFormat), ad.SpiritNow);
			else
				SpiritLabel.text = null;
		}

		if(TotalValue3SLabel != null)
		{
			if(ad != null)
				TotalValue3SLabel.text = string.Format(parseFormat(TotalValue3SFormat), ad.TotalValue3S);
			else
				TotalValue3SLabel.text = null;
		}

		if(JobLabel != null)
		{
			// When neither a human record nor animal data exists, this label is cleared.
			if(th != null)
			{
				// An empty or null job title falls back to the None text before formatting, so the
				// label never shows an empty slot.
				var job = th.JobTitleLabel;
				if(string.IsNullOrEmpty(job))
					job = noneText;

				JobLabel.text = string.Format(parseFormat(JobFormat), job);
			}
			else if(ad != null)
				JobLabel.text = ad.EasyProfileJob;
			else
				JobLabel.text = null;
		}

		if(HelpLabel != null)
		{
			if(ad != null)
				HelpLabel.text = AbstractWidget.GetKinsokuText(HelpLabel, ad.EasyProfileHelp);
			else
				HelpLabel.text = null;
		}

		if(SexLabel != null)
		{
			var sex = (string)null;
			// Without a human record sex stays null, and string.Format inserts an empty string for
			// a null argument, so the label shows only the fixed parts of SexFormat instead of
			// being cleared.
			if(th != null)
				sex = (th.IsMale) ? SystemTextExt.GetText(SystemText.Male) : SystemTextExt.GetText(SystemText.Female);
			else
				sex = null;

			SexLabel.text = string.Format(parseFormat(SexFormat), sex);
		}

		if(SexDetailsLabel != null)
		{
			var sex = (string)null;
			// The human record decides first: an adult gets a marital text followed by a sex text,
			// e.g. Marriaged then AdultMale, while a child gets only ChildMale or ChildFemale. A
			// steward without a human record shows AdultFemale, and any other animal shows
			// Unknown.
			if(ad != null)
			{
				if(th != null)
				{
					if(th.IsAdult)
						sex = ((th.IsMarriaged) ? SystemTextExt.GetText(SystemText.Marriaged) : SystemTextExt.GetText(SystemText.Unmarried) ) +
							((th.IsMale) ? SystemTextExt.GetText(SystemText.AdultMale) : SystemTextExt.GetText(SystemText.AdultFemale) );
					else
						sex = (th.IsMale) ? SystemTextExt.GetText(SystemText.ChildMale) : SystemTextExt.GetText(SystemText.ChildFemale);
				}
				else if(ad.IsSteward)
				{
					sex = SystemTextExt.GetText(SystemText.AdultFemale);
				}
				else
					sex = SystemTextExt.GetText(SystemText.Unknown);
			}
			else
				sex = null;

			SexDetailsLabel.text = string.Format(parseFormat(SexFormat), sex);
		}

		if(AgeLabel != null)
		{
			var age = (string)null;
			// Living humans use AgeFormat and dead ones DeathAgeFormat, both with Age as {0};
			// without a human record age stays null and only the fixed text of AgePrefixFormat
			// remains.
			if(th != null)
			{
				if(th.IsLiving)
					age = string.Format(SystemTextExt.GetText(SystemText.AgeFormat), th.Age);
				else
					age = string.Format(SystemTextExt.GetText(SystemText.DeathAgeFormat), th.Age);
			}

			AgeLabel.text = string.Format(parseFormat(AgePrefixFormat), age);
		}

		if(AgeDetailsLabel != null)
		{
			var ageLabel = (string)null;
			if(ad != null)
			{
				// Unlike AgeLabel, an animal without a human record shows Unknown here, and only a
				// null ad leaves the text null; living humans also get AgeLevelText as {1}.
				if(th != null)
				{
					if(th.IsLiving)
						ageLabel = string.Format(SystemTextExt.GetText(SystemText.AgeDetailsFormat), th.Age, th.AgeLevelText);
					else
						ageLabel = string.Format(SystemTextExt.GetText(SystemText.DeathAgeFormat), th.Age);
				}
				else
					ageLabel = SystemTextExt.GetText(SystemText.Unknown);
			}

			AgeDetailsLabel.text = string.Format(parseFormat(AgePrefixFormat), ageLabel);
		}

		if(BirthdayLabel != null)
		{
			// The birthday layout comes from SystemText, not from an inspector format field.
			if(th != null)
				BirthdayLabel.text = string.Format(SystemTextExt.GetText(SystemText.BirthdayFormat), th.BirthDay.YearDayString);
			else
				BirthdayLabel.text = null;
		}

		if(RelationLabel != null)
		{
			var relation = (string)null;
			if(ad != null)
			{
				// The relation is derived from the player's profile and this human's profile.
				// Without a human record, a steward is Acquaintance, an Imu is Pet only when
				// GetImu.IsOwner returns true for the player, and anything else is Unknown; a null
				// ad leaves relation null and clears the label.
				if(th != null)
					relation = BloodData.Label(BloodData.GetRelation(WorldData.PlayerData.Profile, th.Profile));
				else if(ad.IsSteward)
					relation = SystemTextExt.GetText(SystemText.Acquaintance);
				else if(ad.IsImu)
					relation = (ad.GetImu.IsOwner(WorldData.PlayerData)) ? SystemTextExt.GetText(SystemText.Pet) : SystemTextExt.GetText(SystemText.Unknown);
				else
					relation = SystemTextExt.GetText(SystemText.Unknown);
			}

			RelationLabel.text = relation;
		}

		if(PersonalityLabel != null)
		{
			if(th != null)
				PersonalityLabel.text = string.Format(parseFormat(PersonalityFormat), th.PersonalityLabel);
			else
				PersonalityLabel.text = null;
		}

		if(JobOldLabel != null)
		{
			if(th != null)
			{
				// Same None fallback as the current job title.
				var jobOld = th.JobTitleOldLabel;
				if(string.IsNullOrEmpty(jobOld))
					jobOld = noneText;

				JobOldLabel.text = jobOld;
			}
			else
			{
				JobOldLabel.text = null;
			}
		}

		if(JobOrSchoolPointTitleLabel != null)
		{
			if(th != null)
			{
				// The title and both point values below all branch on IsAdult, so the title and
				// the numbers shown beside it come from the same job or school set.
				var title = th.IsAdult ? SystemTextExt.GetText(SystemText.JobPoint) : SystemTextExt.GetText(SystemText.SchoolPoint);
				JobOrSchoolPointTitleLabel.text = title;
			}
			else
			{
				JobOrSchoolPointTitleLabel.text = null;
			}
		}

		if(JobOrSchoolPointLocalLabel != null)
		{
			if(th != null)
			{
				var value = th.IsAdult ? th.JobPointLocal : th.SchoolPointLocal;
				JobOrSchoolPointLocalLabel.text = string.Format(parseFormat(JobOrSchoolPointLocalFormat), value);
			}
			else
			{
				JobOrSchoolPointLocalLabel.text = null;
			}
		}

		if(JobOrSchoolPointTotalLabel != null)
		{
			if(th != null)
			{
				var value = th.IsAdult ? th.JobPointTotal : th.SchoolPointTotal;
				JobOrSchoolPointTotalLabel.text = string.Format(parseFormat(JobOrSchoolPointTotalFormat), value);
			}
			else
			{
				JobOrSchoolPointTotalLabel.text = null;
			}
		}

		if(ExplorePointLocalLabel != null)
		{
			if(th != null)
			{
				ExplorePointLocalLabel.text = string.Format(parseFormat(ExplorePointLocalFormat), th.ExplorePointLocal);
			}
			else
			{
				ExplorePointLocalLabel.text = null;
			}
		}

		if(ExplorePointTotalLabel != null)
		{
			if(th != null)
			{
				ExplorePointTotalLabel.text = string.Format(parseFormat(ExplorePointTotalFormat), th.ExplorePointTotal);
			}
			else
			{
				ExplorePointTotalLabel.text = null;
			}
		}

		if(AddressLabel != null)
		{
			if(th != null)
				AddressLabel.text = AreaData.GetAreaName(th.HomeArea);
			else
				AddressLabel.text = null;
		}

		if(MyFarmLabel != null)
		{
			if(th != null)
			{
				// Find is given th and GardenType.Wheat, and its result is checked with IsEnable;
				// only then is the plate looked up by FamilyId, and a missing plate keeps the None
				// text.
				var areaName = WorldData.FarmDatas.Find(th, GardenType.Wheat);
				var address = noneText;
				if(areaName.IsEnable())
				{
					var plate = WorldData.FarmDatas.GetFarmPlateFromFamilyId(areaName, th.FamilyId);
					if(plate != null)
						address = plate.Address;
				}

				MyFarmLabel.text = address;
			}
			else
			{
				MyFarmLabel.text = null;
			}
		}

		if(MoneyLabel != null)
		{
			if(th != null)
				MoneyLabel.text = string.Format(parseFormat(MoneyFormat), th.Money);
			else
				MoneyLabel.text = null;
		}

		if(BrokenHeartLabel != null)
		{
			if(th != null)
				BrokenHeartLabel.text = string.Format(parseFormat(BrokenHeartFormat), th.CountBrokenHeart);
			else
				BrokenHeartLabel.text = null;
		}

		// Runs for a null ad too, in which case CharacterMarkerIcon.Initialize destroys its own
		// component.
		if(MarkerIcon != null)
			MarkerIcon.Initialize(ad);
	}


	/// <summary>ラベルテキストの変換</summary>
	private static string parseFormat(string systemText)
	{
		// Every inspector format string in this class passes through here before it reaches
		// string.Format.
		return SystemTextLabel.ParseFormat(systemText);
	}
}
