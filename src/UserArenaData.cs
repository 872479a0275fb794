/*
 * Talks to the arena server for player-versus-player matches and keeps its latest reply. The
 * constructor asks for status right away. Every command goes through send, whose success handler
 * runs parse before the caller's callback. parse updates the status, battle count and boost, and
 * replaces the opponent copy when the reply includes one. EnemyHumanData turns that copy into an
 * in-world person, reusing a hidden arena opponent when one exists, and FinishdEnemy and CancelPVP
 * hide such people again. Ticket counts live in device preferences, clamped to 0 through 999.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 闘技場（PvP）：pvp.php との受け渡し（pvp_cmd: status・entry・pay・win・lose・next・abort）、
/// 相手の写し（移住キャラと同じ形）、券の枚数
/// 返答: status（StatusArena の名前）, battles（戦った数）, boost（倍率）, enemy（相手）
/// </summary>
public class UserArenaData
{
	public enum StatusArena
	{
		Unknown,
		Entry,		// 受付済み
		Start,		// 対戦中
		Next,		// 勝って次へ
		Wait,		// 終了
	}

	public delegate void Callback();

	/// <summary>闘技場に出るキャラの写し</summary>
	public class UserArenaPlayer
	{
		/// <summary>
		/// The character copy's field names and values, kept as strings and serialized to JSON on
		/// demand.
		/// </summary>
		private Dictionary<string, string> json;

		/// <summary>extra: 写しに足す項目（なければ null）</summary>
		public UserArenaPlayer(HumanData pc, Dictionary<string, string> extra)
		{
			json = merge(new MigrantData.MigrantCharacter(pc).ToJson(), extra);
		}

		public UserArenaPlayer(SaveInfo.SlotPC slot, Dictionary<string, string> extra)
		{
			json = merge(new MigrantData.MigrantCharacter(slot).ToJson(), extra);
		}

		private static Dictionary<string, string> merge(Dictionary<string, string> dat, Dictionary<string, string> extra)
		{
			if (extra != null) {
				foreach (var pair in extra) {
					// Entries in extra overwrite fields of the character copy that have the same
					// name.
					dat[pair.Key] = pair.Value;
				}
			}
			return dat;
		}

		public string ToJsonString() { return MiniJSON.Json.Serialize(json); }
	}

	private StatusArena status;
	private int countBattles;
	private float boostValue;
	private MigrantData.MigrantCharacter enemy;
	private HumanData enemyHuman;

	public UserArenaData(uint eventId, Callback success, Callback error)
	{
		status = StatusArena.Unknown;
		countBattles = 0;
		boostValue = 1f;
		// The reply arrives later through the callback, so Status stays Unknown until then.
		send("status", eventId, null, success, error);
	}

	public StatusArena Status { get { return status; } }
	public int CountBattles { get { return countBattles; } }
	public float BoostValue { get { return boostValue; } }

	#region 通信
	private bool send(string cmd, uint eventId, Dictionary<string, string> arg, Callback success, Callback error)
	{
		// A dictionary passed by the caller is written into directly, and pvp_cmd and event_id
		// always overwrite any keys of the same name it holds.
		var data = (arg != null) ? arg : new Dictionary<string, string>();
		data["pvp_cmd"] = cmd;
		data["event_id"] = eventId.ToString();
		// The request object is created but not kept. This method returns true whatever happens
		// later, and an error only calls the error callback without changing any state.
		new PvpArenaRequest(data,
			req => { parse(req.Response); if (success != null) success(); },
			req => { if (error != null) error(); });
		return true;
	}

	private void parse(Dictionary<string, object> res)
	{
		if (res == null) {
			status = StatusArena.Unknown;
			return;
		}
		// A reply without a status key resets the status to Unknown. Missing battles or boost keys
		// keep their previous values.
		status = res.ContainsKey("status") ? EnumUtility.Parse<StatusArena>((string)res["status"]) : StatusArena.Unknown;
		if (res.ContainsKey("battles")) {
			countBattles = UnityUtility.ParseInt((string)res["battles"]);
		}
		if (res.ContainsKey("boost")) {
			boostValue = UnityUtility.ParseFloat((string)res["boost"]);
		}
		var json = res.ContainsKey("enemy") ? res["enemy"] as Dictionary<string, object> : null;
		if (json != null) {
			// The old opponent, and any person built from it, is hidden before the new copy is
			// stored, so EnemyHumanData builds a fresh person for the new opponent.
			FinishdEnemy();
			enemy = new MigrantData.MigrantCharacter(json);
		}
	}

	public bool StartEntry(uint eventId, UserArenaPlayer player, Callback success, Callback error)
	{
		var arg = new Dictionary<string, string>();
		arg["player"] = player.ToJsonString();
		return send("entry", eventId, arg, success, error);
	}

	/// <summary>参加券で払う</summary>
	public bool StartPay(uint eventId, int ticket, Callback success, Callback error, int complimentary, int preferential, int experience)
	{
		// All four counts are checked before any is taken, so a shortfall in any one of them
		// changes nothing and sends nothing.
		if (ticket > CountTickets || complimentary > CountComplimentary || preferential > CountPreferential || experience > CountExperience) {
			return false;
		}
		// The counts are deducted on the device before the request is sent.
		AddTicket(-ticket);
		AddComplimentary(-complimentary);
		AddPreferential(-preferential);
		AddFreeExperienceTicket(-experience);
		var arg = new Dictionary<string, string>();
		arg["ticket"] = ticket.ToString();
		arg["complimentary"] = complimentary.ToString();
		arg["preferential"] = preferential.ToString();
		arg["experience"] = experience.ToString();
		return send("pay", eventId, arg, success, error);
	}

	public bool StartWin(uint eventId, Callback success, Callback error) { return send("win", eventId, null, success, error); }
	public bool StartLose(uint eventId, Callback success, Callback error) { return send("lose", eventId, null, success, error); }
	public bool StartNext(uint eventId, Callback success, Callback error) { return send("next", eventId, null, success, error); }
	public bool StartAbort(uint eventId, Callback success, Callback error) { return send("abort", eventId, null, success, error); }
	#endregion

	#region 相手
	/// <summary>
	/// Only EnemyId allows a missing opponent. The getters below assume a reply has already
	/// supplied one.
	/// </summary>
	public uint EnemyId() { return (enemy != null) ? enemy.Owner : 0; }
	public int EnemySpeed() { return enemy.GetParam(AnimalData.ParamCode.Agility); }
	public int EnemyStamina() { return enemy.GetParam(AnimalData.ParamCode.Strength); }
	public int EnemySpirit() { return enemy.GetParam(AnimalData.ParamCode.Spirit); }
	public JobTitle EnemyJob() { return enemy.Job(); }
	public uint EnemyCostume() { return enemy.CostumeItemId; }
	public AccessoryData EnemyAccessory() { return enemy.GetAccessoryData(); }
	public WeaponData EnemyWeapon() { return enemy.GetWeapon(); }
	public SkillData EnemySkill(SkillSlot slot) { return enemy.GetSkill(slot); }
	public EnchantData EnemyEnchantData() { return enemy.GetEnchantData(); }

	/// <summary>相手を戦える人にする（隠れている闘技場の人を使い回す）</summary>
	public HumanData EnemyHumanData()
	{
		// The built person is cached until FinishdEnemy clears it, so repeated calls return the
		// same person.
		if (enemyHuman != null || enemy == null) {
			return enemyHuman;
		}
		HumanData pc = WorldData.PlayerData;
		HumanData man = null;
		// Uses the first hidden arena opponent in the animal dictionary, so a person from an
		// earlier match is reused instead of adding a new one each time.
		foreach (AnimalData ad in WorldData.DictAnimals.Values) {
			if (ad.IsHuman && ad.IsEnemyPvP && ad.IsHide) {
				man = ad.GetHuman;
				break;
			}
		}
		if (man == null) {
			// A new person is created only when none can be reused. Both the new and the reused
			// person then go through the same reset steps with the opponent's sex, age, names and
			// appearance.
			man = new HumanData(enemy.NameFirst, enemy.NameFamily, WorldData.SaveData.Today, enemy.Sex, enemy.Age,
				enemy.GetAppearanceData(), null, pc.HomeArea, null);
		}
		man.Happy = 0;
		man.ResetWrapSlotPC();
		man.RecycleEnemyPvP(enemy.Sex, enemy.Age, pc.HomeArea, enemy.NameFirst, enemy.GetAppearanceData());
		man.Profile.CurFamilyData.Name = enemy.NameFamily;
		man.ChangeToEnemyPvP(this);
		// Both new and reused people go through these registration calls and are placed in the
		// player's current area.
		WorldData.AddAnimal(man);
		WorldData.Companys.AddListHuman(man);
		man.InitNowArea(pc.NowArea);
		enemyHuman = man;
		return man;
	}

	/// <summary>戦い終えた相手を隠す</summary>
	public void FinishdEnemy()
	{
		if (enemyHuman != null) {
			hide(enemyHuman);
			enemyHuman = null;
		}
		// The copy is dropped even when no person was built from it.
		enemy = null;
	}

	private static void hide(HumanData man)
	{
		// Hidden people stay in the animal dictionary, which is how EnemyHumanData and CancelPVP
		// find them. Only the view object is scheduled for destruction.
		man.IsHide = true;
		if (man.IsView) {
			man.ViewObject.SetDelayDestroyMyself();
			man.ViewObject = null;
		}
	}

	/// <summary>世界を戻したとき：残っている闘技場の相手を隠す</summary>
	public static void CancelPVP()
	{
		foreach (AnimalData ad in WorldData.DictAnimals.Values) {
			// Opponents that are already hidden are skipped.
			if (ad.IsHuman && ad.IsEnemyPvP && !ad.IsHide) {
				hide(ad.GetHuman);
			}
		}
	}
	#endregion

	#region 券（端末に保存）
	/// <summary>
	/// Upper bound for every stored count.
	/// </summary>
	private const int limitTicket = 999;

	private static int count(string key) { return PlayerPrefs.GetInt(key, 0); }

	private static void add(string key, int add)
	{
		// Worked case: 998 plus 5 stores 999, and 3 minus 5 stores 0. Each change is saved
		// straight away.
		PlayerPrefs.SetInt(key, Mathf.Clamp(count(key) + add, 0, limitTicket));
		PlayerPrefs.Save();
	}

	public static int CountTickets { get { return count("pvp_ticket"); } }
	public static int CountComplimentary { get { return count("pvp_complimentary"); } }
	public static int CountPreferential { get { return count("pvp_preferential"); } }
	public static int CountExperience { get { return count("pvp_experience"); } }
	public static int CountAnnihilation { get { return count("pvp_annihilation"); } }

	public static void AddTicket(int n) { add("pvp_ticket", n); }
	public static void AddComplimentary(int n) { add("pvp_complimentary", n); }
	public static void AddPreferential(int n) { add("pvp_preferential", n); }
	public static void AddFreeExperienceTicket(int n) { add("pvp_experience", n); }
	public static void AddAnnihilation(int n) { add("pvp_annihilation", n); }
	#endregion
}
