/*
 * Shows the purchase details of one MasterShop article and answers the purchase checks the buy
 * flow needs. Initialize stores the record, resolves up to two material items, draws everything
 * for a count of 1 and fills the sale end date. SetBuyCount is the single redraw path: it stores
 * the count and recomputes each assigned label from derived properties. Those properties query the
 * player data and ShopData helpers on every read and keep no cached values. The currency decides
 * what counts as the balance (gems, money, held first material or remaining ad views) and whether
 * the before and after balance rows are shown.
 */
using UnityEngine;
using System;

public class ShopArticleInfoDrawer : ArticleInfoDrawer
{
	public UILabel PriceLabel;
	public UILabel PriceTotalLabel;
	public UILabel HaveCountLabel;
	public UILabel CurrencyBeforeTitleLabel;
	public UILabel CurrencyBeforeCountLabel;
	public UILabel CurrencyAfterTitleLabel;
	public UILabel CurrencyAfterCountLabel;

	public UITexture Material1Icon;
	public UILabel Material1NameLabel;
	public UILabel Material1CountLabel;
	public UILabel Material1NeedCountLabel;
	public UITexture Material2Icon;
	public UILabel Material2NameLabel;
	public UILabel Material2CountLabel;
	public UILabel Material2NeedCountLabel;

	public UILabel WarningLabel;
	public GameObject[] WarningObjects;

	public UILabel LimitDateLabel;

	/// <summary>
	/// Hidden by Initialize when the article's currency is Ad.
	/// </summary>
	public GameObject[] AdDisableObject;

	/// <summary>
	/// お店情報
	/// </summary>
	private MasterShop shop;

	private MasterItem materialItem_1;
	private MasterItem materialItem_2;

	/// <summary>
	/// 購入数
	/// </summary>
	private int buyNum = 1;

	/// <summary>
	/// When true, the price label uses the gem or money format from priceFormat instead of a plain
	/// grouped number.
	/// </summary>
	public bool PriceHeaderLabelAddFlag = false;

	public MasterShop Shop
	{
		get
		{
			return this.shop;
		}
	}

	private int materialNum_1
	{
		get
		{
			return shop != null ? shop.MaterialNum_1 : 0;
		}
	}

	private int materialNum_2 {
		get {
			return shop != null ? shop.MaterialNum_2 : 0;
		}
	}

	public MasterItem MaterialItem_1
	{
		get
		{
			return this.materialItem_1;
		}
	}
	
	private string materialItem_1Name
	{
		get
		{
			return this.materialItem_1 != null ? this.materialItem_1.Name : null;
		}
	}

	public MasterItem MaterialItem_2
	{
		get
		{
			return this.materialItem_2;
		}
	}
	
	private string materialItem_2Name
	{
		get
		{
			return this.materialItem_2 != null ? this.materialItem_2.Name : null;
		}
	}


	private int haveMaterialNum_1
	{
		get
		{
			return ShopData.HaveMaterialNum_1(playerData, shop);
		}
	}

	private int needMaterialNum_1
	{
		get
		{
			return ShopData.NeedMaterialNum_1(shop, this.buyNum);
		}
	}

	private bool isHaveMaterial_1
	{
		get
		{
			return ShopData.IsHaveMaterial_1(playerData, shop, this.buyNum);
		}
	}
	
	public bool IsNeedMaterial_1
	{
		get
		{
			return ShopData.IsNeedMaterial_1(shop);
		}
	}
	
	private int maxBuyMaterial_1
	{
		get
		{
			// Gives how many units the held material covers: haveNum divided by the per-unit
			// count, passed through UnityUtility.Range with 0 and haveNum. For example, 7 held at
			// 3 per unit gives 7 / 3 = 2 by integer division. It is 0 when the material isn't
			// needed or none is held.
			if (this.IsNeedMaterial_1)
			{
				int haveNum = this.haveMaterialNum_1;
				if (haveNum > 0)
					return UnityUtility.Range(0, haveNum, haveNum / this.materialNum_1);
			}
			return 0;
		}
	}


	private int haveMaterialNum_2
	{
		get
		{
			return ShopData.HaveMaterialNum_2(playerData, shop);
		}
	}
	
	private int needMaterialNum_2
	{
		get
		{
			return ShopData.NeedMaterialNum_2(shop, this.buyNum);
		}
	}
	
	private bool isHaveMaterial_2
	{
		get
		{
			return ShopData.IsHaveMaterial_2(playerData, shop, this.buyNum);
		}
	}
	
	public bool IsNeedMaterial_2
	{
		get
		{
			return ShopData.IsNeedMaterial_2(shop);
		}
	}
	
	private int maxBuyMaterial_2
	{
		get
		{
			if (this.IsNeedMaterial_2)
			{
				int haveNum = this.haveMaterialNum_2;
				if (haveNum > 0)
					return UnityUtility.Range(0, haveNum, haveNum / this.materialNum_2);
			}
			return 0;
		}
	}

	public bool IsLimitBuy
	{
		get
		{
			// The limit is tested with the record's Num, so the result does not change with
			// buyNum.
			return ShopData.IsLimitBuy(playerData, shop, this.shop.Num);
		}
	}

	private bool isHaveMoney
	{
		get
		{
			return ShopData.IsHaveMoney(playerData, shop, buyNum);
		}
	}

	private ShopLicense testLicense
	{
		get
		{
			return (this.shop != null ? ShopData.TestLicense(playerData, this.shop.License) : ShopLicense.None);
		}
	}

	/// <summary>
	/// 物を購入できるか
	/// （素材、料金、制限、ライセンスすべてを満たしている場合）
	/// </summary>
	public bool IsBuy
	{
		get
		{
			// For material-paid articles (Currency None), only the limit for buyNum and the first
			// material are checked; other currencies go through ShopData.IsBuy with true.
			if(this.shop.Currency == CurrencyUnit.None){
				if(ShopData.IsLimitBuy(playerData, shop, this.buyNum) == true){return false;}
				return this.isHaveMaterial_1;
			}
			return ShopData.IsBuy(playerData, this.shop, this.buyNum, true);
		}
	}

	/// <summary>
	/// 素材的な問題を無視したら購入できるか
	/// （制限、ライセンスを満たしている場合）
	/// </summary>
	public bool IsCanBuy
	{
		get
		{
			return ShopData.IsBuy(playerData, this.shop, this.buyNum, false);
		}
	}

	/// <summary>
	/// 購入できる数量の最大
	/// </summary>
	public int BuyMax
	{
		get
		{
			// Returns 0 when there is no record or the limit is reached. Weapons and skills can be
			// bought only once. For items, the free stack space is split by Num; a charges-paid
			// item stops there. Otherwise the result is also bounded by balance divided by price
			// and by the material maxima, and it returns 0 when the balance or price is 0.
			// Example: 20 free slots with Num 5 gives 4, then Range(0, 4, 300 / 100) applies a
			// balance of 300 at price 100.
			if (this.shop != null && !this.IsLimitBuy)
			{
				switch (this.shop.ArticleType)
				{
				case ArticleType.Item:

					if (this.shop.Num > 0)
					{
						int temp = playerData.RemainingStackItem(this.shop.ArticleId);
						// Integer division: 9 free slots with Num 5 allows 1 unit.
						temp /= this.shop.Num;

						if(this.shop.IsChargesPay)
						{
							return temp;
						}
						// お金で計算
						if (this.currencyBeforeCount > 0 && this.Price > 0)
						{
							temp = UnityUtility.Range(0, temp, this.currencyBeforeCount / this.Price);

							if (IsNeedMaterial_1)
							{
								temp = UnityUtility.Range(0, temp, maxBuyMaterial_1);
							}
							if (IsNeedMaterial_2)
							{
								temp = UnityUtility.Range(0, temp, maxBuyMaterial_2);
							}
							return temp;
						}
					}
					break;

				case ArticleType.Weapon:
				case ArticleType.Skill:
					return 1;
				}
			}
			return 0;
		}
	}

	/// <summary>
	/// 購入価格（１アイテム）
	/// </summary>
	public int Price
	{
		get
		{
			return ShopData.GetBuyPrice(playerData, shop, 1);
		}
	}

	/// <summary>
	/// 総額
	/// 素材の場合は素材数
	/// </summary>
	public int PriceTotal
	{
		get
		{
			// For material-paid articles the total is the per-unit material count, regardless of
			// buyNum.
			if (shop.Currency == CurrencyUnit.None) {
				//素材1の必要数
				return (materialNum_1);
			} else {
				return ShopData.GetBuyPrice (playerData, shop, buyNum);
			}
		}
	}

	/// <summary>
	/// 購入価格通貨単語
	/// </summary>
	private string currencyUnit
	{
		get
		{
			switch (this.shop.Currency)
			{
			// Gold has no unit prefix, material currency uses the first material's name, and Ad
			// and any other currency give null.
			case CurrencyUnit.Gold: return null;
			case CurrencyUnit.Gem: return SystemTextExt.GetText(SystemText.Gem);
			case CurrencyUnit.None:
				return materialItem_1Name;
			}
			return null;
		}
	}

	public int BuyNum
	{
		get
		{
			return this.buyNum;
		}
	}

	private int currencyBeforeCount
	{
		get
		{
			switch (this.shop.Currency)
			{
			case CurrencyUnit.Gem: return ValbenixGem.GetGemCount ();
			case CurrencyUnit.Gold: return playerData.Money;
			case CurrencyUnit.None: return this.haveMaterialNum_1;
			// Ad articles count the remaining ad views as their balance.
			case CurrencyUnit.Ad: return AdManager.LeftCount;
			}
			return 0;
		}
	}

	private string priceFormat
	{
		get
		{
			switch (this.shop.Currency)
			{
			case CurrencyUnit.Gem: return SystemTextExt.GetText(SystemText.GemFormat);
			case CurrencyUnit.Gold: return SystemTextExt.GetText(SystemText.MoneyFormat);
			}
			// Currencies without their own format, such as None and Ad, show the bare number.
			return "{0}";
		}
	}

	private int currencyAfterCount
	{
		get
		{
			// Can go negative when the balance is short. For example, 250 gems with a total of 300
			// shows -50, drawn in the warning color because IsBuy is then false.
			return (this.currencyBeforeCount - this.PriceTotal);
		}
	}

	private int haveCount
	{
		get
		{
			// Type and Id come from the base Initialize call made with the shop's article type and
			// id.
			switch (this.Type)
			{
			case ArticleType.Item: return playerData.CountItem(this.Id);
			case ArticleType.Weapon: return (playerData.IsHaveWeapon(this.Id) ? 1 : 0);
			case ArticleType.Skill: return (playerData.IsHaveSkill(this.Id) ? 1 : 0);
			}
			return 0;
		}
	}

	/// <summary>
	/// お店情報で初期化
	/// </summary>
	/// <param name="shop">お店の情報</param>
	public void Initialize(MasterShop shop)
	{
		this.shop = shop;

		// 商品情報の初期化
		this.Initialize(shop.ArticleType, shop.ArticleId, shop.Num);

		if (shop.Currency == CurrencyUnit.Ad) {
			foreach (GameObject g in AdDisableObject) {
				g.SetActive (false);
			}
		}
		// Material records are looked up only when needed; otherwise they stay null, and every use
		// below is guarded by the matching IsNeedMaterial check.
		if(this.IsNeedMaterial_1)
		{
			materialItem_1 = Master.GetItemRecord(shop.MaterialItemId_1);
			
		}
		if (this.IsNeedMaterial_2) {
			materialItem_2 = Master.GetItemRecord(shop.MaterialItemId_2);
		}

		// 購入数1で表示
		this.SetBuyCount(1);

		this.setLimitDate(shop);
	}

	/// <summary>
	/// 販売期間の表示設定
	/// </summary>
	/// <param name="shop">Shop.</param>
	private void setLimitDate(MasterShop shop)
	{
		if (this.LimitDateLabel != null)
		{
			// A result of DateTime.MaxValue empties the label. Any other date is formatted with
			// SaleUntilFormat after GameSystem.ChangeFormatDateStringJST2EST.
			DateTime temp = UnityUtility.TestLimitDate(shop.EndDate);
			if (temp != DateTime.MaxValue)
			{
				this.LimitDateLabel.text = string.Format(SystemTextExt.GetText(SystemText.SaleUntilFormat), GameSystem.ChangeFormatDateStringJST2EST(GameSystem.Date2String(temp), false));
			}
			else
			{
				this.LimitDateLabel.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// 購入数の設定
	/// </summary>
	/// <param name="count">Count.</param>
	public void SetBuyCount(int count)
	{
		// The count is stored without range checks, and every value drawn below reads it through
		// the derived properties.
		this.buyNum = count;

		// お金
		if (this.PriceLabel != null)
		{
			// The default form groups thousands, so 12345 becomes "12,345".
			string s = string.Format("{0:#,0}",this.Price);

			if (PriceHeaderLabelAddFlag == true) {
					s =  string.Format(this.priceFormat, this.Price);
			}

			this.PriceLabel.text =s;
		}

		// 合計
		if (this.PriceTotalLabel != null)
		{
						this.PriceTotalLabel.text = string.Format("{0:#,0}", this.PriceTotal);
		}

		// 数
		if (this.CountLabel != null)
		{
			this.CountLabel.text = this.buyNum.ToString();
		}

		// 購入前通貨単語
		if (this.CurrencyBeforeTitleLabel != null)
		{
			// For Ad the unit is null, and concatenating null with text in C# yields just the
			// AdShowCount text. Other non-Gold currencies prefix their unit to HaveNum, and Gold
			// clears the title.
			if (this.shop.Currency == CurrencyUnit.Ad) {
					this.CurrencyBeforeTitleLabel.text = this.currencyUnit + SystemTextExt.GetText(SystemText.AdShowCount);
			} else if (this.shop.Currency != CurrencyUnit.Gold)
			{
				this.CurrencyBeforeTitleLabel.text = this.currencyUnit + SystemTextExt.GetText(SystemText.HaveNum);
			}
			else
			{
				this.CurrencyBeforeTitleLabel.text = null;
			}
		}

		// 購入前通貨数
		if (this.CurrencyBeforeCountLabel != null)
		{
			// Gold articles leave the before and after balance rows empty.
			if (this.shop.Currency != CurrencyUnit.Gold)
			{
				this.CurrencyBeforeCountLabel.text = string.Format("{0:#,0}",this.currencyBeforeCount);
			}
			else
			{
				this.CurrencyBeforeCountLabel.text = null;
			}
		}

		// 購入後通貨単語
		if (this.CurrencyAfterTitleLabel != null)
		{
			if (this.shop.Currency == CurrencyUnit.Ad) {
					this.CurrencyAfterTitleLabel.text = string.Empty;
					this.CurrencyAfterTitleLabel.color = this.IsBuy ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
			}
			else if (this.shop.Currency != CurrencyUnit.Gold)
			{
				this.CurrencyAfterTitleLabel.text = SystemTextExt.GetText(SystemText.AfterPurchaseBalance);
				this.CurrencyAfterTitleLabel.color = this.IsBuy ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
			}
			else
			{
				this.CurrencyAfterTitleLabel.text = null;
			}
		}

		// 購入後通貨数
		if (this.CurrencyAfterCountLabel != null)
		{
			if (this.shop.Currency != CurrencyUnit.Gold)
			{
				this.CurrencyAfterCountLabel.text = string.Format("{0:#,0}",this.currencyAfterCount);
				this.CurrencyAfterCountLabel.color = (this.IsBuy ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);
			}
			else
			{
				this.CurrencyAfterCountLabel.text = null;
			}
		}

		// 所持数
		this.RefleshHaveCount();

		// 素材1アイコン
		if (this.Material1Icon != null)
		{
			// The icon is cleared before any load, so a picture from an earlier draw does not
			// remain when no material is needed.
			this.Material1Icon.alpha = 0;
			this.Material1Icon.mainTexture = null;

			//アイテムの画像をファイルから採用
			if (this.IsNeedMaterial_1)
			{
				UiUtility.Icon(this, this.Material1Icon, this.MaterialItem_1.PictureName, AssetBundleManager.FileType.ItemTexture, true);
			}
		}

		// 素材1名前
		if (this.Material1NameLabel != null)
		{

			if (this.IsNeedMaterial_1)
			{
				this.Material1NameLabel.text = this.MaterialItem_1.Name;
				this.Material1NameLabel.color = (this.isHaveMaterial_1 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);
			}
			else
			{
				this.Material1NameLabel.text = "-";
				this.Material1NameLabel.color = AbstractRoot.DefaultTextColor;
			}
		}

		// 素材1所持数
		if (this.Material1CountLabel != null)
		{
			if (this.IsNeedMaterial_1)
			{
				this.Material1CountLabel.text = string.Format(SystemTextExt.GetText(SystemText.MaterialNumFormat), this.haveMaterialNum_1, this.needMaterialNum_1);
				this.Material1CountLabel.color = (this.isHaveMaterial_1 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);
			}
			else
			{
				this.Material1CountLabel.text = SystemTextExt.GetText(SystemText.MaterialEmpty);
				this.Material1CountLabel.color = AbstractRoot.DefaultTextColor;
			}
		}

		// 素材1購入数
		if (this.Material1NeedCountLabel != null)
		{
			if (this.IsNeedMaterial_1)
			{
				this.Material1NeedCountLabel.text = this.needMaterialNum_1.ToString();
				this.Material1NeedCountLabel.color = (this.isHaveMaterial_1 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);
			}
			else
			{
				this.Material1NeedCountLabel.text = null;
			}
		}

		// 素材2アイコン
		if (this.Material2Icon != null)
		{
			this.Material2Icon.alpha = 0;
			this.Material2Icon.mainTexture = null;

			//アイテムの画像をファイルから採用
			if (this.IsNeedMaterial_2) {
				UiUtility.Icon(this, this.Material2Icon, this.MaterialItem_2.PictureName, AssetBundleManager.FileType.ItemTexture, true);
			}
		}
		
		// 素材2名前
		if (this.Material2NameLabel != null)
		{
			
			if (this.IsNeedMaterial_2)
			{
				this.Material2NameLabel.text = this.MaterialItem_2.Name;
				this.Material2NameLabel.color = (this.isHaveMaterial_2 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);
			}
			else
			{
				this.Material2NameLabel.text = "-";
				this.Material2NameLabel.color = AbstractRoot.DefaultTextColor;
			}
		}
		
		// 素材2所持数
		if (this.Material2CountLabel != null)
		{
			if (this.IsNeedMaterial_2)
			{
				this.Material2CountLabel.text = string.Format(SystemTextExt.GetText(SystemText.MaterialNumFormat), this.haveMaterialNum_2, this.needMaterialNum_2);
				this.Material2CountLabel.color = (this.isHaveMaterial_2 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);
			}
			else
			{
				this.Material2CountLabel.text = SystemTextExt.GetText(SystemText.MaterialEmpty);
				this.Material2CountLabel.color = AbstractRoot.DefaultTextColor;
			}
		}
		
		// 素材2購入数
		if (this.Material2NeedCountLabel != null)
		{
			if (this.IsNeedMaterial_2)
			{
				this.Material2NeedCountLabel.text = this.needMaterialNum_2.ToString();
				this.Material2NeedCountLabel.color = (this.isHaveMaterial_2 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);
			}
			else
			{
				this.Material2NeedCountLabel.text = null;
			}
		}
		// With a count of 0, the warning label and warning objects keep whatever they showed
		// before. Warnings are chosen in this order: purchase limit, material shortage, currency
		// shortage, then license.
		if (this.buyNum != 0)
		{
			if (this.WarningLabel != null)
			{
				string warning;
				
				if (this.IsLimitBuy)
				{
					warning = SystemTextExt.GetText(SystemText.WarningItemLimit);
				}
				else if (!this.isHaveMaterial_1 || !this.isHaveMaterial_2)
				{
					// For material-paid articles the first material acts as the currency, so the
					// shortage message names it.
					if (this.shop.Currency == CurrencyUnit.None)
					{
						warning = string.Format(SystemTextExt.GetText(SystemText.WarningCurrencyShortage), materialItem_1Name);
					}
					else
					{
						warning = SystemTextExt.GetText(SystemText.WarningMaterialShortage);
					}
				}
				else if (!this.isHaveMoney)
				{
					switch (this.shop.Currency)
					{
					case CurrencyUnit.Gem:
						warning = SystemTextExt.GetText(SystemText.WarningGemShortage);
						break;
					case CurrencyUnit.Gold:
						warning = SystemTextExt.GetText(SystemText.WarningMoneyShortage);
						break;
					// Material and ad currencies get no money warning here.
					case CurrencyUnit.None:
					default:
						warning = null;
						break;
					}
				}
				else
				{
					ShopLicense license = this.testLicense;
					if (license != ShopLicense.None)
					{
						warning = ShopLicenseExt.GetWarningText(license);
					}
					else
					{
						warning = null;
					}
				}
				
				this.WarningLabel.text = warning;
			}

			// 警告対象表示
			foreach (GameObject go in this.WarningObjects)
			{
				if (go != null)
				{
					// Warning objects are shown exactly when the article cannot be bought at the
					// current count.
					go.SetActive(!this.IsBuy);
				}
			}
		}
	}

	/// <summary>
	/// 所持数の表示更新
	/// </summary>
	public void RefleshHaveCount()
	{
		// 所持数
		if (this.HaveCountLabel != null)
		{
			// Public so the held count can be redrawn on its own, without redrawing the rest of
			// the labels.
			this.HaveCountLabel.text = string.Format(SystemTextExt.GetText(SystemText.HaveNumFormat), this.haveCount);
		}
	}
}
