/*
 * Lists the player's recyclable weapons and trades a selected weapon for a fixed currency item.
 * Initialize pauses animals in shop mode, and Close resumes them, so the two calls bracket the
 * panel's lifetime. Selecting a cell opens a confirm panel, and its decision callback,
 * weaponRecycleStart, removes the weapon, adds the currency, reports it and refreshes both the
 * currency label and the list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 武器リサイクル一覧.
/// </summary>
public class WeaponRecycleListPanel : WeaponChangeListPanel
{
	/// <summary>
	/// 通貨ラベル.
	/// </summary>
	public UILabel CurrencyLabel;

	/// <summary>課金通貨データ</summary>
	private MasterItem cashCurrencyItem;

	/// <summary>確認パネル.</summary>
	private GameObject confirmPanel;

    /// <summary>通貨ID.</summary>
    private uint currencyId { get { return 3202u; } }

	/// <summary>通貨の所持数.</summary>
	private int currencyCount { get { return playerData.CountItem(currencyId); } }

	/// <summary>通貨データ.</summary>
    private MasterItem currencyItem
    {
        // Looks up the master record on first access and caches it.
        get
        {
            if (cashCurrencyItem == null)
            {
                cashCurrencyItem = Master.GetItemRecord(currencyId);
            }
            return cashCurrencyItem;
        }
    }

    /// <summary>通貨の名称.</summary>
    private string currencyName
    {
        get
        {
            return (currencyItem != null) ? currencyItem.Name : null;
        }
    }

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="closeDelegate">閉じる処理.</param>
	public void Initialize(CloseDelegate closeDelegate = null)
	{
        // Pauses animals in shop mode, and Close resumes the same mode.
        WorldData.PauseAllAnimals(WorldData.PauseMode.Shop);
		Initialize(WeaponData.None, SystemText.WeaponRecycle.GetText(), null, closeDelegate);
		updateCurrency();
	}

	/// <summary>
	/// マスクコライダー追加.
	/// </summary>
	protected override void addMaskCollider()
	{
        addMaskColliderWhite(null);
    }

	/// <summary>
	/// 終了.
	/// </summary>
	public override void Close()
	{
		// 終了処理
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Shop);
        base.Close();
	}

	/// <summary>
	/// 通貨の更新.
	/// </summary>
	private void updateCurrency()
	{
		if (CurrencyLabel != null)
		{
			CurrencyLabel.text = string.Format(SystemText.HaveCurrencyFormat.GetText(), currencyName, currencyCount);
		}
	}

	/// <summary>
	/// 属性に対応した武器リストの取得.
	/// </summary>
	protected override List<WeaponData> getWeaponList()
	{
		// Narrows the inherited attribute list to recyclable weapons, and returns null instead of
		// an empty list.
		List<WeaponData> list = base.getWeaponList();

		if (list != null && list.Count > 0)
		{
			list.RemoveAll(f =>
			{
                return f.IsCanRecycle == false;
			});

			return list;
		}

		return null;
	}

	/// <summary>
	/// 武器が選択された時の処理.
	/// </summary>
	/// <param name="cell">Cell.</param>
	public override void SelectCell(WeaponListCell cell)
	{
        selectedCell = cell;

		// リサイクル確認パネル
		if (confirmPanel == null)
		{
			// Opens at most one confirm panel at a time. A destroyed panel object compares equal
			// to null in Unity, so a new one can open after the old one is gone.
			confirmPanel = Root.AddWeaponRecycleConfirmPanel(cell.Data, currencyItem, weaponRecycleStart);
		}
	}

	/// <summary>
	/// 武器リサイクル開始.
	/// </summary>
	/// <param name="weapon">Weapon.</param>
	private void weaponRecycleStart(WeaponData weapon)
	{
		if (weapon.IsExist)
		{
			// The reward is weapon.Point units of the fixed currency. The weapon is removed before
			// the currency is added, and the same item is then reported and shown in the item-get
			// panel.
			ItemData link = new ItemData(currencyId, (int)weapon.Point);
			playerData.RemoveWeapon(weapon.WeaponId);
			playerData.AddItem(link);
            ValbenixKPI.SendRecycle(weapon.WeaponId, link);
            Root.AddItemGetPanel(link);

			updateCurrency();
			RefleshCellList();
		}
	}
}
