/*
 * Fetches one master table from the server, sending the table's name and the cache date kept for
 * it. On success every value in the response is taken as one row object, turned into the record
 * class for the requested type and added to Master. The table is then saved to its cache before
 * the base success handling runs. addRecord ties each Master.Type to its record class and add
 * method, so a type without a case adds no rows.
 */
using System.Collections.Generic;

/// <summary>
/// マスターの取得。One table per request: the server answers the table's rows, keyed "1".."n",
/// each a JSON object of strings. The rows replace the local records with the same key and the
/// table is written back to its cache.
/// </summary>
public class MasterRequest : HttpRequest
{
	/// <summary>
	/// Set at construction and used twice: to build the request parameters and to route each
	/// returned row to the right record class.
	/// </summary>
	private Master.Type type;

	public MasterRequest(Master.Type type) : base(makeParam(type), null, null)
	{
		this.type = type;
	}

	public override string File { get { return "master.php"; } }

	private static Dictionary<string, string> makeParam(Master.Type type)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param["name"] = Master.GetName(type);
		// The value comes from Master.GetCashDate for the same type that names the table.
		param["date"] = Master.GetCashDate(type);
		return param;
	}

	protected override void success()
	{
		// Each value is cast to a row dictionary. A value that is not one throws
		// InvalidCastException, which ends the loop before the cache is saved.
		foreach (object value in Response.Values)
		{
			addRecord((Dictionary<string, object>)value);
		}
		// Saved after all rows are added, so the cache holds the merged table. base.success runs
		// last, after Master already has the new records.
		Master.SaveCash(type);
		base.success();
	}

	private void addRecord(Dictionary<string, object> row)
	{
		// A type with no case here adds nothing, yet the cache for it is still saved.
		switch (type)
		{
			case Master.Type.Version: Master.AddVersionRecord(new MasterVersion(row)); break;
			case Master.Type.Skill: Master.AddSkillRecord(new MasterSkill(row)); break;
			case Master.Type.Weapon: Master.AddWeaponRecord(new MasterWeapon(row)); break;
			case Master.Type.Enemy: Master.AddEnemyRecord(new MasterEnemy(row)); break;
			case Master.Type.EnemyGroup: Master.AddEnemyGroupRecord(new MasterEnemyGroup(row)); break;
			case Master.Type.EnemyLottery: Master.AddEnemyLotteryRecord(new MasterEnemyLottery(row)); break;
			case Master.Type.Trap: Master.AddTrapRecord(new MasterTrap(row)); break;
			case Master.Type.TrapLottery: Master.AddTrapLotteryRecord(new MasterTrapLottery(row)); break;
			case Master.Type.Dungeon: Master.AddDungeonRecord(new MasterDungeon(row)); break;
			case Master.Type.DungeonStage: Master.AddDungeonStageRecord(new MasterDungeonStage(row)); break;
			case Master.Type.DungeonLottery: Master.AddDungeonLotteryRecord(new MasterDungeonLottery(row)); break;
			case Master.Type.Item: Master.AddItemRecord(new MasterItem(row)); break;
			case Master.Type.ItemLottery: Master.AddItemLotteryRecord(new MasterItemLottery(row)); break;
			case Master.Type.ItemFusion: Master.AddItemFusionRecord(new MasterItemFusion(row)); break;
			case Master.Type.RewardLottery: Master.AddRewardLotteryRecord(new MasterRewardLottery(row)); break;
			case Master.Type.Shop: Master.AddShopRecord(new MasterShop(row)); break;
			case Master.Type.Crop: Master.AddCropRecord(new MasterCrop(row)); break;
			case Master.Type.Exp: Master.AddExpRecord(new MasterExp(row)); break;
			case Master.Type.Costume: Master.AddCostumeRecord(new MasterCostume(row)); break;
			case Master.Type.Accessory: Master.AddAccessoryRecord(new MasterAccessory(row)); break;
			case Master.Type.Fish: Master.AddFishRecord(new MasterFish(row)); break;
			case Master.Type.FishLottery: Master.AddFishLotteryRecord(new MasterFishLottery(row)); break;
			case Master.Type.Loginbonus: Master.AddLoginbonusRecord(new MasterLoginbonus(row)); break;
			case Master.Type.Quest: Master.AddQuestRecord(new MasterQuest(row)); break;
			case Master.Type.Message: Master.AddMessageRecord(new MasterMessage(row)); break;
			case Master.Type.Fortune: Master.AddFortuneRecord(new MasterFortune(row)); break;
			case Master.Type.Food: Master.AddFoodRecord(new MasterFood(row)); break;
			case Master.Type.Guide: Master.AddGuideRecord(new MasterGuide(row)); break;
			case Master.Type.Book: Master.AddBookRecord(new MasterBook(row)); break;
			case Master.Type.Distribution: Master.AddDistributionRecord(new MasterDistribution(row)); break;
			case Master.Type.History: Master.AddHistoryRecord(new MasterHistory(row)); break;
			case Master.Type.GuideBook: Master.AddGuideBookRecord(new MasterGuideBook(row)); break;
			case Master.Type.Gem: Master.AddGemRecord(new MasterGem(row)); break;
			case Master.Type.LimitedEvent: Master.AddLimitedEventRecord(new MasterLimitedEvent(row)); break;
			case Master.Type.LocalNotice: Master.AddLocalNoticeRecord(new MasterLocalNotice(row)); break;
			case Master.Type.Effect: Master.AddEffectRecord(new MasterEffect(row)); break;
			case Master.Type.Interior: Master.AddInteriorRecord(new MasterInterior(row)); break;
			case Master.Type.Gacha: Master.AddGachaRecord(new MasterGacha(row)); break;
			case Master.Type.Premium: Master.AddPremiumRecord(new MasterPremium(row)); break;
		}
	}
}
