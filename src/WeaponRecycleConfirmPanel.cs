/*
 * Confirms recycling one weapon in exchange for an amount of a currency item. Initialize stores
 * the weapon, currency and decision callback, draws the weapon's info, then shows either the
 * exchange message or a warning and enables the button to match. IsCanRecycle is checked again on
 * click, so the callback runs only if recycling is still allowed at that moment.
 */
using UnityEngine;

/// <summary>
/// 武器リサイクル確認パネル.
/// </summary>
[RequireComponent(typeof(WeaponInfoDrawer))]
public class WeaponRecycleConfirmPanel : AbstractPanel
{
    public delegate void DecisionDelegate(WeaponData weapon);
    protected DecisionDelegate decisionDelegate;

#pragma warning disable 0649   // 「041: Editor上で設定」なので、警告非表示
	/// <summary>
	/// 決めるボタン
	/// </summary>
	public UIButton DecisionButton;

	/// <summary>
	/// メッセージラベル.
	/// </summary>
	public UILabel MessageLabel;
#pragma warning restore 0649

	private WeaponData weapon;
	private MasterItem currency;

    /// <summary>
    /// リサイクル可能な判断.
    /// </summary>
    private bool IsCanRecycle
    {
        get
        {
            // Allowed only when the weapon exists, is recyclable and is not equipped, and adding
            // weapon.Point of the currency would not hit the player's stack limit.
            if (weapon.IsExist && weapon.IsCanRecycle &&
                !weapon.IsEquipped &&
                !playerData.IsLimitStackItem(currency.Id, (int)weapon.Point))
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="weapon">表示するウェポン.</param>
    /// <param name="currency">通貨データ</param>
    /// <param name="decisionDelegate">決めたこと処理</param>
    public void Initialize(WeaponData weapon, MasterItem currency, DecisionDelegate decisionDelegate)
	{
		this.weapon = weapon;
        this.currency = currency;
        this.decisionDelegate = decisionDelegate;
		base.initialize();
		WeaponInfoDrawer drawer = GetComponent<WeaponInfoDrawer>();
		if (drawer != null)
		{
			drawer.Initialize(weapon);
		}

        bool isCanRecycle = IsCanRecycle;

        // メッセージを変更
		if (MessageLabel != null)
		{
			string message;
			Color color;
            if (isCanRecycle)
			{
				// Format arguments are the currency name and then the amount gained, weapon.Point.
				message = string.Format(SystemText.WeaponRecycleConfirm.GetText(), currency.Name, weapon.Point);
				color = AbstractRoot.DefaultTextColor;
			}
			else
			{
				// An equipped weapon gets its own warning. Every other failing case shows the
				// item-limit warning.
				if (this.weapon.IsEquipped) {
					message = SystemText.WarningWeaponEquipped.GetText();
				} else {
					message = SystemText.WarningItemLimit.GetText();
				}
				color = AbstractRoot.WarningTextColor;
			}
			MessageLabel.text = message;
			MessageLabel.color = color;
		}

		// 決定ボタンを有効
		if (DecisionButton != null)
		{
			DecisionButton.isEnabled = isCanRecycle;
		}
	}

	/// <summary>
	/// 決定ボタンクリックイベント.
	/// </summary>
	public void DecisionButtonClick()
	{
		if (IsCanRecycle) {
            playSE("se_ok");
            if (decisionDelegate != null)
            {
                decisionDelegate(this.weapon);
                // Cleared after the first call, so a repeated click cannot trigger a second
                // recycle.
                decisionDelegate = null;
            }
            Close();
		}
	}
}
