/*
 * Handles traveler arrivals: the player's first character, guests built from a migration password
 * fetched through MigrantData, and the traveler homes they are placed in. The freeHomes property
 * recomputes free homes each time from AreaData.TravelerHomes, minus the home areas of living,
 * visible humans. MakeGuest is asynchronous. It returns once the request has started, and later
 * the created guest, or null on failure, is handed to the callback. CleanOldTravelPC removes
 * hidden non-player travelers from both world dictionaries.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 旅人：プレイヤーの誕生、入門許可証（移住コード）で来る客、宿屋の空き
/// </summary>
[Serializable]
public class CompanyTraveler
{
	/// <summary>
	/// Receives the created guest, or null if none could be made.
	/// </summary>
	public delegate void MakeGuestDelegate(HumanData newTraveler);

	/// <summary>入門許可証の書式（英数字 4～16 文字）</summary>
	public static bool CheckMakeGuestPassword(string password)
	{
		// Accepts only ASCII letters and digits, 4 to 16 characters long. For example "ab12"
		// passes, while "ab1" and "ab-12" fail.
		if (string.IsNullOrEmpty(password) || password.Length < 4 || password.Length > 16) {
			return false;
		}
		foreach (char c in password) {
			if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))) {
				return false;
			}
		}
		return true;
	}

	/// <summary>誰も泊まっていない宿</summary>
	private List<AreaName> freeHomes {
		get {
			var list = AreaData.TravelerHomes;
			// A hidden human does not occupy a home, so a hidden traveler's area counts as free.
			foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
				if (man.IsLiving && !man.IsHide) {
					list.Remove(man.HomeArea);
				}
			}
			return list;
		}
	}

	public int CountFreeHome { get { return freeHomes.Count; } }

	/// <summary>新しいプレイヤーを港に着いた旅人として作る</summary>
	public void MakePlayer(string name, string family, ProfileData.SexCode sex, AppearanceData appearance, PersonalityData personality, bool isSetGlass)
	{
		var homes = freeHomes;
		// When every home is taken, the first traveler home is used anyway.
		AreaName home = (homes.Count > 0) ? homes[0] : AreaData.TravelerHomes[0];
		HumanData hd = WorldData.CreateTraveler(home, sex, ProfileData.AgeAdult, appearance, personality, name, family, null, null);
		if (hd != null) {
			// Nothing is set up if CreateTraveler returned null.
			HumanData.PlayerId = hd.ManId;
			// 初代のプレイヤーとして人生の記録を始める
			WorldData.SaveData.ResetPlayersLog();
			hd.AddInitialItem();
			// The glasses are equipped only if the initial items included that item.
			if (isSetGlass && hd.IsHaveItem(2401)) {
				hd.SetAccessory(AccessoryType.Glass, 2401, true);
			}
			WorldData.SaveCurrentAreaName(hd.NowArea);
			// 続きから始めたときと同じく、モフのエリアにモフを揃える
			WorldData.RecoverMofu();
		}
	}

	/// <summary>旅先に残った（隠れた）旅人を世界から消す</summary>
	public void CleanOldTravelPC()
	{
		// Ids are collected first because removing entries from DictAnimals while enumerating it
		// would throw.
		var removes = new List<uint>();
		foreach (AnimalData ad in WorldData.DictAnimals.Values) {
			HumanData man = ad.GetHuman;
			if (man != null && !man.IsPlayer && man.IsTraveler && man.IsHide) {
				removes.Add(man.ManId);
			}
		}
		foreach (uint id in removes) {
			WorldData.DictAnimals.Remove(id);
			// The same id is removed from both dictionaries so they stay in step.
			WorldData.Companys.DictHumans.Remove(id);
		}
	}

	/// <summary>入門許可証の人物を旅人として迎える（通信を始めたら真）</summary>
	public bool MakeGuest(string code, MakeGuestDelegate finished)
	{
		// With no free home or a malformed code, the method returns false and the callback is
		// never called.
		if (CountFreeHome <= 0 || !CheckMakeGuestPassword(code)) {
			return false;
		}
		// Declared before the call so that the success lambda can read the object ViewOne returns.
		MigrantData data = null;
		data = MigrantData.ViewOne(code, () => {
			HumanData guest = null;
			var list = data.ListMigrants;
			// Homes are recomputed here because they may have filled while waiting. If none
			// remain, finished receives null.
			var homes = freeHomes;
			if (list != null && list.Count > 0 && homes.Count > 0) {
				// Only the first migrant in the list is used.
				var mc = list[0];
				guest = WorldData.CreateTraveler(homes[0], mc.Sex, mc.Age, mc.GetAppearanceData(), mc.Personality,
					mc.NameFirst, mc.NameFamily, mc.TalentData, mc.GetEnchantData());
				if (guest != null) {
					guest.ChangeFromPassword(mc);
					guest.AddWeapon(mc.GetWeapon());
					guest.IsMigrantFlag = true;
				}
			}
			if (finished != null) {
				finished(guest);
			}
		}, () => {
			if (finished != null) {
				finished(null);
			}
		});
		// True means only that the request was started, not that a guest was made.
		return true;
	}

	/// <summary>町に住むと決めた旅人</summary>
	public void SetupDefaultLife(HumanData man)
	{
		// A job is assigned only when the conversion to people reports success.
		if (man != null && man.ChangeFromTravelerToPeople()) {
			WorldData.Companys.DistributionByNewJob(man);
		}
	}
}
