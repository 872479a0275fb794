/*
 * Builds a shop's stock from master records, keeping only records whose sale range is enabled,
 * whose season matches today, whose country level is reached and whose required quest the player
 * has finished. Static helpers decide whether a person may buy a record in a given quantity
 * (license, holding limits, money and up to two materials) and carry out the purchase by charging
 * currency and materials and granting the item, weapon or skill. The rest drives NPC shopping:
 * buying a random item, buying the strongest affordable weapon, picking the cheapest seed or bait,
 * and selling the cheapest held stack.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// お店：並んでいる品（販売期間・季節・国力・前提クエスト・ライセンスで絞る）、値段と素材、NPC の買い物と売却
/// </summary>
public class ShopData
{
	/// <summary>町の店の番号（1 酒場 2 武器 3 雑貨 4 食料・釣具 5 贈り物 6 隊商）</summary>
	public static class Id
	{
		public const int Pub = 1;
		public const int Weapon = 2;
		public const int Other = 3;
		public const int Fisher = 4;
		public const int Gift = 5;
		public const int Import = 6;
	}

	private uint shopId;
	private List<MasterShop> listShop;

	public ShopData(uint shopId, HumanData man)
	{
		this.shopId = shopId;
		// The stock is filtered once here, so a ShopData keeps the conditions of its construction;
		// build a new one after the day, season or country level changes.
		listShop = listAvailable(shopId, man);
	}

	public uint ShopId { get { return shopId; } }

	public string ShopName {
		get {
			switch (shopId) {
			case 2:		return SystemTextExt.GetText(SystemText.Shop2);
			case 3:		return SystemTextExt.GetText(SystemText.Shop3);
			case 4:		return SystemTextExt.GetText(SystemText.Shop4);
			case 5:		return SystemTextExt.GetText(SystemText.Shop5);
			case 6:		return SystemTextExt.GetText(SystemText.Shop6);
			default:	return SystemTextExt.GetText(SystemText.Shop);
			}
		}
	}

	/// <summary>今並んでいる品</summary>
	public List<MasterShop> ListShop { get { return listShop; } }

	public bool IsExist { get { return listShop.Count > 0; } }

	/// <summary>買える品（needMoney: 手持ちで払えるものだけ）</summary>
	public List<MasterShop> ListBuy(HumanData man, int num, bool needMoney, ArticleType type)
	{
		// Works on the already-available stock; needMoney false skips the money and material
		// checks and keeps only the type, limit and license tests.
		return listShop.FindAll(s => s.ArticleType == type && IsBuy(man, s, num, needMoney));
	}

	#region 品ぞろえ
	private static bool isOnSale(MasterShop s, HumanData man)
	{
		if (s.Range != null && !s.Range.IsEnable) {
			return false;
		}
		if (!WorldData.SaveData.Today.IsMatchLotterySeason(s.Season)) {
			return false;
		}
		if (s.CountryLevel > WorldData.SaveData.CurrentCountryLevel) {
			return false;
		}
		// The quest requirement is tested on the player from WorldData, whoever is shopping, and
		// the record is hidden when there is no player.
		if (s.FinishedQuestId != 0) {
			HumanData pc = WorldData.PlayerData;
			if (pc == null || !pc.IsCompletedQuest(s.FinishedQuestId, false)) {
				return false;
			}
		}
		return true;
	}

	private static List<MasterShop> listAvailable(uint shopNo, HumanData man)
	{
		return Master.GetShopRecords(shopNo).FindAll(s => isOnSale(s, man));
	}

	/// <summary>
	/// Town shops are IDs 1 to 6 and IDs from 100 up are charge shops, so 7 to 99 are neither.
	/// </summary>
	public static bool IsNormalShop(uint shopNo) { return 1 <= shopNo && shopNo <= Id.Import; }
	public static bool IsChargesShop(uint shopNo) { return shopNo >= 100; }
	#endregion

	#region 条件
	/// <summary>満たしていないライセンス（満たしていれば None）</summary>
	public static ShopLicense TestLicense(HumanData man, ShopLicense license)
	{
		bool ok;
		switch (license) {
		case ShopLicense.OnlyKnight:		ok = man.IsKnight; break;
		case ShopLicense.OnlyStriker:		ok = man.IsStriker; break;
		case ShopLicense.OnlyGunner:		ok = man.IsGunner; break;
		case ShopLicense.OnlyFarmer:		ok = man.IsFarmer; break;
		case ShopLicense.DisableTraveler:	ok = !man.IsTraveler; break;
		case ShopLicense.DisableChild:		ok = !man.IsChild; break;
		case ShopLicense.DisableAdult:		ok = !man.IsAdult; break;
		case ShopLicense.OnlyPlayer:		ok = man.IsPlayer; break;
		case ShopLicense.OnlyAdultPC:		ok = man.IsPlayer && man.IsAdult; break;
		case ShopLicense.OnlyChildPC:		ok = man.IsPlayer && man.IsChild; break;
		default:							ok = true; break;
		}
		// Returns the failing license rather than a bool, None on success; license values without
		// a case, None included, always pass.
		return ok ? ShopLicense.None : license;
	}

	/// <summary>
	/// A material counts only when both its item ID and per-unit count are set; otherwise the
	/// needed and held amounts are both 0 and the IsHaveMaterial check passes. Needed amounts scale
	/// with num, e.g. 3 per unit for 4 units needs 12.
	/// </summary>
	public static bool IsNeedMaterial_1(MasterShop shop) { return shop.MaterialItemId_1 != 0 && shop.MaterialNum_1 > 0; }
	public static bool IsNeedMaterial_2(MasterShop shop) { return shop.MaterialItemId_2 != 0 && shop.MaterialNum_2 > 0; }
	public static int NeedMaterialNum_1(MasterShop shop, int num) { return IsNeedMaterial_1(shop) ? shop.MaterialNum_1 * num : 0; }
	public static int NeedMaterialNum_2(MasterShop shop, int num) { return IsNeedMaterial_2(shop) ? shop.MaterialNum_2 * num : 0; }
	public static int HaveMaterialNum_1(HumanData man, MasterShop shop) { return IsNeedMaterial_1(shop) ? man.CountItem(shop.MaterialItemId_1) : 0; }
	public static int HaveMaterialNum_2(HumanData man, MasterShop shop) { return IsNeedMaterial_2(shop) ? man.CountItem(shop.MaterialItemId_2) : 0; }
	public static bool IsHaveMaterial_1(HumanData man, MasterShop shop, int num) { return HaveMaterialNum_1(man, shop) >= NeedMaterialNum_1(shop, num); }
	public static bool IsHaveMaterial_2(HumanData man, MasterShop shop, int num) { return HaveMaterialNum_2(man, shop) >= NeedMaterialNum_2(shop, num); }

	/// <summary>値段（お金の品は商才の付加効果で割り引き）</summary>
	public static int GetBuyPrice(HumanData man, MasterShop shop, int num)
	{
		// The discount applies only to gold prices and is truncated toward zero, e.g. price 150
		// for 2 units is 300 and a 15 percent effect removes 45, giving 255; 10 percent of 99
		// removes 9.9, truncated to 9, giving 90.
		int price = shop.Price * num;
		if (shop.Currency == CurrencyUnit.Gold && man != null) {
			float off = man.GetEnchantEffectValue(ItemType.BusinessAcumen);
			if (off > 0f) {
				price -= (int)(price * off / 100f);
			}
		}
		return price;
	}

	/// <summary>
	/// Gem and ad prices can only ever be met by the player, and the ad case ignores the price and
	/// needs just a remaining ad count. Currencies without a case count as free.
	/// </summary>
	public static bool IsHaveMoney(HumanData man, MasterShop shop, int num)
	{
		int price = GetBuyPrice(man, shop, num);
		switch (shop.Currency) {
		case CurrencyUnit.Gold:	return man.Money >= price;
		case CurrencyUnit.Gem:	return man.IsPlayer && ValbenixGem.GetGemCount() >= price;
		case CurrencyUnit.Ad:	return man.IsPlayer && AdManager.LeftCount > 0;
		default:				return true;
		}
	}

	/// <summary>これ以上持てない（持てる数・持っている武器やスキル）</summary>
	public static bool IsLimitBuy(HumanData man, MasterShop shop, int num)
	{
		// Weapons and skills block a second purchase once owned regardless of num, while items
		// test the stack limit against Num times num.
		switch (shop.ArticleType) {
		case ArticleType.Item:		return man.IsLimitStackItem(shop.ArticleId, shop.Num * num);
		case ArticleType.Weapon:	return man.IsHaveWeapon(shop.ArticleId);
		case ArticleType.Skill:		return man.IsHaveSkill(shop.ArticleId);
		default:					return false;
		}
	}

	/// <summary>買えるか（payment: お金と素材も見る）</summary>
	public static bool IsBuy(HumanData man, MasterShop shop, int num, bool payment)
	{
		if (man == null || shop == null || num <= 0 || IsLimitBuy(man, shop, num) || TestLicense(man, shop.License) != ShopLicense.None) {
			return false;
		}
		return !payment || (IsHaveMoney(man, shop, num) && IsHaveMaterial_1(man, shop, num) && IsHaveMaterial_2(man, shop, num));
	}
	#endregion

	#region 買う・売る
	/// <summary>買う（お金・ジェム・素材で払う。広告の品は広告を見せる）</summary>
	public static bool Buy(HumanData man, MasterShop shop, int num = 1)
	{
		if (!IsBuy(man, shop, num, true)) {
			return false;
		}
		// Ad purchases end here: this method then charges nothing, takes no materials and grants
		// no article, returning the flag the ad panel leaves.
		if (shop.Currency == CurrencyUnit.Ad) {
			return showAd();
		}
		if (shop.Currency == CurrencyUnit.Gold) {
			man.AddMoney(-GetBuyPrice(man, shop, num));
		}
		if (shop.Currency == CurrencyUnit.Gem) {
			ValbenixGem.UseGem(GetBuyPrice(man, shop, num), shop.ArticleType, shop.ArticleId, shop.Num * num);
		}
		if (IsNeedMaterial_1(shop)) {
			man.AddItem(shop.MaterialItemId_1, -NeedMaterialNum_1(shop, num), false);
		}
		if (IsNeedMaterial_2(shop)) {
			man.AddItem(shop.MaterialItemId_2, -NeedMaterialNum_2(shop, num), false);
		}
		switch (shop.ArticleType) {
		case ArticleType.Item:		man.AddItem(shop.ArticleId, shop.Num * num, false); break;
		case ArticleType.Weapon:	man.AddWeapon(shop.ArticleId); break;
		case ArticleType.Skill:		man.AddSkill(shop.ArticleId); break;
		}
		if (man.IsPlayer) {
			ValbenixKPI.SendBuy(shop.ArticleType, shop.ArticleId, shop.Num * num, GetBuyPrice(man, shop, num));
		}
		return true;
	}

	/// <summary>広告の品：広告ネットワークに広告を頼む（AdPanel）。広告が出なければ、その答えでもうフラグが下りていて買えない</summary>
	private static bool showAd()
	{
		AbstractRoot root = AbstractRoot.Find();
		if (root == null) {
			return false;
		}
		root.AddAdPanel(AdPanel.Modes.ListView);
		return GameSystem.Instance.IsAdListFlg;
	}

	/// <summary>NPC：店の品からお金で買える物を一つ選んで買い、手に持つ</summary>
	public static MasterShop ChoiceRandomAndBuy(HumanData man, uint shopNo, int num)
	{
		// Only gold-priced items remain; items flagged as not for NPCs or failing the person's
		// item flag test are dropped, and records without an Item entry are kept.
		var list = new ShopData(shopNo, man).ListBuy(man, num, true, ArticleType.Item);
		list.RemoveAll(s => s.Currency != CurrencyUnit.Gold || (s.Item != null && (s.Item.IsMustNotHaveNPC || !man.TestItemFlag(s.Item))));
		if (list.Count == 0) {
			return null;
		}
		MasterShop shop = list[UnityUtility.RangeRandom(0, list.Count)];
		if (Buy(man, shop, num)) {
			man.SetHandItem(shop.ArticleId, true);
			return shop;
		}
		return null;
	}

	/// <summary>NPC：隊商の武器のうち、今の武器より強く買える物</summary>
	public static List<MasterShop> BuyWeaponList(HumanData man, int shopNo)
	{
		int power = man.Weapon.IsExist ? man.Weapon.Power : 0;
		var list = new ShopData((uint)shopNo, man).ListBuy(man, 1, true, ArticleType.Weapon);
		// Each record's power comes from a fresh WeaponData built from its article ID, and only
		// strictly stronger weapons are kept, so with no weapon any positive power qualifies.
		list.RemoveAll(s => s.Currency != CurrencyUnit.Gold || s.Weapon == null || new WeaponData(s.ArticleId, 0, 0).Power <= power);
		return list;
	}

	public static MasterShop ChoiceWeaponAndBuy(HumanData man, uint shopNo)
	{
		var list = BuyWeaponList(man, (int)shopNo);
		if (list.Count == 0) {
			return null;
		}
		// Sorting by power, highest first, means only the strongest affordable weapon is tried.
		list.Sort((x, y) => new WeaponData(y.ArticleId, 0, 0).Power - new WeaponData(x.ArticleId, 0, 0).Power);
		return Buy(man, list[0], 1) ? list[0] : null;
	}

	/// <summary>NPC：その畑に蒔ける一番安い種</summary>
	public static MasterShop ChoiceSeed(HumanData man, GardenType type)
	{
		MasterShop best = null;
		// Scans all six town shops and keeps the first record with the strictly lowest price, so
		// ties go to the lower shop ID and earlier record; no affordability or license check is
		// made.
		for (uint no = 1; no <= Id.Import; ++no) {
			foreach (MasterShop s in listAvailable(no, man)) {
				if (s.Currency == CurrencyUnit.Gold && s.Item != null && ActionData.TestSeed(s.Item, type)
					&& (best == null || s.Price < best.Price)) {
					best = s;
				}
			}
		}
		return best;
	}

	/// <summary>NPC：一番安い釣り餌</summary>
	public static MasterShop ChoiceFishingBait(HumanData man)
	{
		MasterShop best = null;
		foreach (MasterShop s in listAvailable(Id.Fisher, man)) {
			if (s.Currency == CurrencyUnit.Gold && s.Item != null && s.Item.IsFishingBait && (best == null || s.Price < best.Price)) {
				best = s;
			}
		}
		return best;
	}

	/// <summary>贈り物の店で何か買えるお金があるか</summary>
	public static bool IsHavePresentMoney(HumanData man)
	{
		foreach (MasterShop s in listAvailable(Id.Gift, man)) {
			if (s.Currency == CurrencyUnit.Gold && man.Money >= GetBuyPrice(man, s, 1)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>NPC が売ってよい持ち物（なければ null）</summary>
	public static List<ItemData> ListSale(HumanData man)
	{
		// Charge items, items with no price and the item currently in hand are never offered.
		var list = man.FindBagItemList(f => f.IsExist && f.Item != null && !f.IsCharges && f.Price > 0 && f.Id != man.HandItemId);
		return list.Count > 0 ? list : null;
	}

	/// <summary>NPC：持ち物を一つ半値で売る</summary>
	public static bool ChoiceItemAndSale(HumanData man)
	{
		var list = ListSale(man);
		if (list == null) {
			return false;
		}
		// Sells the whole cheapest stack at half price with integer division, e.g. 3 items at 7
		// give 21 / 2 = 10 gold.
		list.Sort((x, y) => x.Price - y.Price);
		ItemData item = list[0];
		man.AddItem(item.Id, -item.Count, false);
		man.AddMoney(item.Price * item.Count / 2);
		return true;
	}
	#endregion
}
