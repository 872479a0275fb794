/*
 * Shows a one-unit purchase dialog for a dropped Bazaar or Seed item. Initialize computes the
 * price and fills the item info, price, warning and count labels. It enables the buy button only
 * when no warning applies. For any other kind it stops after the base initialize, leaving labels
 * and delegate unset. The buy button runs the caller's delegate and then closes the panel. Close
 * resumes animals paused under Shop mode.
 */
using UnityEngine;

[RequireComponent(typeof(ItemInfoDrawer))]
public class DropItemBuyPanel : AbstractPanel
{
	public UILabel PriceLabel;
	public UILabel CountLabel;
	public UILabel WarningLabel;
	public UIButton BuyButton;

	private int price;

	private BuyDelegate buyDelegate;

	public delegate void BuyDelegate();

	/// <summary>
	/// When the day value is 24 the price comes from BuyWheatSeed; on every other day it comes from
	/// BuyBazaar. Both calls get the drop point and false.
	/// </summary>
	private int getPrice(DropData.DropInfo info)
	{
		int num = WorldData.SaveData.Today.ValueDay;
		if (num != 24)
		{
			return WorldData.DropData.BuyBazaar(playerData, info.Point, false);
		}
		return WorldData.DropData.BuyWheatSeed(playerData, info.Point, false);
	}


	/// <summary>
	/// お店の初期化
	/// </summary>
	/// <param name="info">ドロップ情報</param>
	/// <param name="func">購入ボタンの押下デリゲート</param>
	public void Initialize(DropData.DropInfo info,BuyDelegate func)
	{
		this.initialize();
		if (info.Kind != DropData.Kind.Bazaar && info.Kind != DropData.Kind.Seed)
		{
			return;
		}
		// The pause happens only after the kind check has passed.
		WorldData.PauseAllAnimals(WorldData.PauseMode.Shop);
		// 購入ボタンを押したときのデリゲートを設定
		this.buyDelegate = func;
		// 購入価格
		price = getPrice(info);

		// アイテム情報を表示
		GetComponent<ItemInfoDrawer>().Initialize(info.Item);
		// 価格
		if (PriceLabel != null)
		{
			PriceLabel.text = string.Format(SystemTextExt.GetText(SystemText.MoneyFormat), price);
		}

		string warning = null;
		// Warnings are evaluated only when WarningLabel is assigned. Without it, warning stays
		// null and the buy button is enabled. The item-limit warning takes precedence over the
		// money shortage.
		if (this.WarningLabel != null)
		{
			// バッグ満杯警告
			if (playerData.IsLimitStackItem(info.ItemId, 1))
			{
				warning = SystemTextExt.GetText(SystemText.WarningItemLimit);
			}
			else if (playerData.Money < price)
			{
				warning = SystemTextExt.GetText(SystemText.WarningMoneyShortage);
			}
			else
			{
				warning = null;
			}

			this.WarningLabel.text = warning;
		}

		// 数量ラベル
		if (this.CountLabel != null)
		{
			this.CountLabel.text = string.Format(SystemTextExt.GetText(SystemText.AmountFormat), 1);
		}

		// 購入ボタンのイネーブル設定
		if (BuyButton != null)
		{
			// The button is enabled exactly when no warning text was chosen.
			NGUIUtility.UIButtonSetEnabled(this.BuyButton, warning==null);
		}
	}

	public override void Close()
	{
		// 商店が閉じられたら銅貨を落としていた動物を再開させる
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Shop);
		base.Close();
	}

	/// <summary>
	/// 購入ボタン
	/// </summary>
	public void BuyButtonClick()
	{
		// 購入ボタン押したデリゲートの呼び出し
		if (this.buyDelegate != null)
		{
			// The delegate runs before Close, while the animals are still paused.
			this.buyDelegate();
		}
		// 画面を閉じる
		this.Close();
	}
}
