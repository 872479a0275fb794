/*
 * Fills a profile view's labels from a ProfileData, touching each label only if it is assigned; a
 * null profile clears every label. Living characters with life data show their age, job and home
 * area. The dead show a death date instead, and AliveObject is toggled to match.
 */
using UnityEngine;

/// <summary>
/// プロフィール情報描画クラス
/// </summary>
public class ProfileInfoDrawer : MonoBehaviour
{
	/// <summary>
	/// ネームラベル
	/// </summary>
	public UILabel NameLabel;

	/// <summary>
	/// 性別ラベル
	/// </summary>
	public UILabel SexLabel;

	/// <summary>
	/// 誕生日プロフィール
	/// </summary>
	public UILabel BirthdayLabel;

	/// <summary>
	/// 関係性ラベル
	/// </summary>
	public UILabel RelationLabel;

	/// <summary>
	/// 年齢ラベル
	/// </summary>
	public UILabel AgeLabel;

	/// <summary>
	/// 職業ラベル
	/// </summary>
	public UILabel JobLabel;

	/// <summary>
	/// 住所ラベル
	/// </summary>
	public UILabel AddressLabel;

	/// <summary>
	/// 存命オブジェクト
	/// </summary>
	public GameObject AliveObject;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="profile">プロフィール</param>
	public void Initialize(ProfileData profile)
	{
		if (NameLabel != null)
		{
			NameLabel.text = (profile != null) ? profile.FullName : null;
		}

		if (SexLabel != null)
		{
			string sex;
			if (profile != null)
			{
				if (profile.IsAdult)
				{
					// Adults get their marital status followed by the adult sex text; children get
					// only the child sex text.
					sex = (profile.IsMarriaged ? SystemText.Marriaged.GetText() : SystemText.Unmarried.GetText()) +
							(profile.IsMale ? SystemText.AdultMale.GetText() : SystemText.AdultFemale.GetText());
				}
				else
				{
					sex = profile.IsMale ? SystemText.ChildMale.GetText() : SystemText.ChildFemale.GetText();
				}
			}
			else
			{
				sex = null;
			}
			SexLabel.text = sex;
		}

		if (BirthdayLabel != null)
		{
			BirthdayLabel.text = (profile != null) ? profile.BirthDay.YearDayString : null;
		}

		if (RelationLabel != null)
		{
			if (profile != null)
			{
				// The relation is worked out relative to the world's player profile.
				var position = BloodData.GetRelation(WorldData.PlayerData.Profile, profile);
				RelationLabel.text = BloodData.Label(position);
			}
			else
			{
				RelationLabel.text = null;
			}
		}

		var lifeData = (profile != null) ? profile.LifeData : null;

		if (AgeLabel != null)
		{
			string age = null;
			if (profile != null)
			{
				// A living character with life data gets the formatted age and age level.
				// Otherwise the death date is shown if one is recorded; failing both, the label is
				// cleared.
				if (profile.IsLiving && lifeData != null)
				{
					age = string.Format(SystemText.AgeDetailsFormat.GetText(), lifeData.Age, lifeData.AgeLevelText);
				}
				else if (profile.DeathDay != null)
				{
					age = SystemText.Deathday.GetText() + profile.DeathDay.YearDayString;
				}
			}
			AgeLabel.text = age;
		}

		// profile is non-null whenever lifeData is, because lifeData is read from it.
		bool isAlive = lifeData != null && profile.IsLiving;
		
		if(JobLabel != null)
		{
			string job = null;
			if (isAlive)
			{
				job = lifeData.JobTitleLabel;
				// An empty job title falls back to the none text.
				job = !string.IsNullOrEmpty(job) ? job : SystemText.None.GetText();
			}
			JobLabel.text = job;
		}

		if (AddressLabel != null)
		{
			string address = null;
			if (isAlive)
			{
				address = AreaData.GetAreaName(lifeData.HomeArea);
			}
			AddressLabel.text = address;
		}

		if (AliveObject != null)
		{
			AliveObject.SetActive(isAlive);
		}
	}
}
