/*
 * Lists weapons for choosing one to equip; the current choice is shown in SelectedWeaponInfo and
 * is left out of the list. Picking a cell moves that weapon into the drawer. The decision button
 * then either hands the chosen id to the caller's delegate or, when there is no delegate, marks
 * that weapon as the only equipped one and saves.
 */
using System.Collections.Generic;

public class WeaponChangeListPanel : WeaponListPanel
{
	public delegate void DecisionDelegate(uint weaponId);

	private WeaponChangeListPanel.DecisionDelegate decisionDelegate;

	public WeaponInfoDrawer SelectedWeaponInfo;

	protected WeaponListCell selectedCell;

	protected WeaponData selectedWeapon
	{
		get
		{
			if (this.SelectedWeaponInfo != null)
			{
				return this.SelectedWeaponInfo.Data;
			}
			return WeaponData.None;
		}
	}

	protected uint selectedWeaponId
	{
		get
		{
			if (this.selectedWeapon.IsExist)
			{
				return this.selectedWeapon.WeaponId;
			}
			// 0 stands for no selection.
			return 0u;
		}
	}

	public void Initialize(WeaponData equipWeapon, string title = null, WeaponChangeListPanel.DecisionDelegate decisionDelegate = null, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		this.decisionDelegate = decisionDelegate;
		this.closeDelegate = closeDelegate;
		if (this.SelectedWeaponInfo != null)
		{
			// The drawer is filled only when a weapon is passed; otherwise it keeps its data.
			if (equipWeapon.IsExist)
			{
				this.SelectedWeaponInfo.Initialize(equipWeapon);
			}
		}
		// The tab opens on the shown weapon's attribute, or on Slash when no weapon is shown.
		this.changeTab((!this.selectedWeapon.IsExist) ? WeaponAttribute.Slash : this.selectedWeapon.Attribute, false);
		this.addCommonParts(title, true, true);
		this.setNoCellLabelText(SystemText.ListNoCell.GetText());
		base.initialize();
		this.createCellList();
	}

	protected override void addMaskCollider()
	{
		this.addMaskColliderClear(null);
	}

	protected override List<WeaponData> getWeaponList()
	{
		List<WeaponData> weaponList = base.getWeaponList();
		if (weaponList != null && weaponList.Count > 0)
		{
			// The shown weapon is removed so that it does not appear in the list as well.
			if (this.selectedWeaponId > 0u)
			{
				WeaponData weaponData = weaponList.Find((WeaponData f) => f.WeaponId == this.selectedWeaponId);
				if (weaponData.IsExist)
				{
					weaponList.Remove(weaponData);
				}
			}
			return weaponList;
		}
		return null;
	}

	public override void SelectCell(WeaponListCell cell)
	{
		this.selectedCell = cell;
		WeaponData weaponData = this.selectedWeapon;
		WeaponData data = cell.Data;
		this.SelectedWeaponInfo.Initialize(data);
		// With matching attributes, the cell that held the new choice is reused to show the
		// previous one, which swaps the two without a rebuild; otherwise the whole list is
		// rebuilt, and getWeaponList leaves out the new choice.
		if (data.IsExist && weaponData.IsExist && data.Attribute == weaponData.Attribute)
		{
			cell.Initialize(this, weaponData);
		}
		else
		{
			this.RefleshCellList();
		}
	}

	public void DecisionButtonClick()
	{
		this.playSE("se_ok");
		if (this.decisionDelegate != null)
		{
			this.decisionDelegate(this.selectedWeaponId);
			// Cleared so that a second click cannot run the delegate again.
			this.decisionDelegate = null;
		}
		else if (!User.EquippedWeapon.IsExist || User.EquippedWeapon.WeaponId != this.selectedWeaponId)
		{
			bool flag = false;
			// Afterwards only the matching weapon is equipped and all others are unequipped;
			// entries are stored back, and saving happens only if one of them actually changed.
			for (int i = 0; i < User.Weapon.Count; i++)
			{
				bool flag2 = User.Weapon[i].WeaponId == this.selectedWeaponId;
				if (User.Weapon[i].IsEquipped != flag2)
				{
					WeaponData value = User.Weapon[i];
					value.SetEquipped(flag2);
					User.Weapon[i] = value;
					flag = true;
				}
			}
			if (flag)
			{
				UserWeaponWriteRequest.SaveWeapon();
				WorldData.SavePC(false, true);
			}
		}
		this.Close();
	}
}
