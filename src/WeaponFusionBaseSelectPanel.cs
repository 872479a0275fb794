/*
 * Picks the base weapon for WeaponFusionPanel. The list leaves out the chosen weapon and any
 * weapon at its maximum level, and is sorted by weapon id. Update enables the decision button only
 * once a weapon is chosen. Back and decision move the parent panel to its previous or next state.
 */
using System.Collections.Generic;

public class WeaponFusionBaseSelectPanel : WeaponListPanel
{
	public WeaponInfoDrawer SelectedWeaponInfo;

	public WeaponFusionPanel ParentPanel;

	public UIButton DecisionButton;

	private bool isActiveDecisionButton
	{
		get { return SelectedWeaponInfo.Data.IsExist; }
	}

	protected override void initialize()
	{
		SelectedWeaponInfo.Initialize(WeaponData.None);
		changeTab(WeaponAttribute.Slash, false);
		IsInitializedDepth = true;
		base.initialize();
		createCellList();
	}

	protected override void addMaskCollider()
	{
		// マスクコライダー必要なし
	}

	private void OnEnable()
	{
		// The first enable builds the panel; later ones rebuild the list so it reflects changes
		// made since it was last shown.
		if (!isInitialize)
		{
			initialize();
		}
		else
		{
			RefleshCellList();
		}
	}

	protected override List<WeaponData> getWeaponList()
	{
		List<WeaponData> weaponList = base.getWeaponList();
		if ((weaponList != null) && (weaponList.Count > 0))
		{
			if (SelectedWeaponInfo.Data.IsExist)
			{
				WeaponData selectedWeaponData = weaponList.Find(f => (f.WeaponId == SelectedWeaponInfo.Data.WeaponId));
				if (selectedWeaponData.IsExist)
					weaponList.Remove(selectedWeaponData);
			}

			// 合成台に乗せられない武器(=限界レベルに到達している武器)はリストから除外
			weaponList.RemoveAll((f) => (f.Level >= f.LevelMax));
			// ソート
			weaponList.Sort((x, y) => (int)x.WeaponId - (int)y.WeaponId);
			return weaponList;
		}
		return null;
	}

	void Update()
	{
		NGUIUtility.UIButtonSetEnabled(DecisionButton, isActiveDecisionButton);
	}

	public override void SelectCell(WeaponListCell cell)
	{
		WeaponData selectedWeapon = SelectedWeaponInfo.Data;
		WeaponData cellData = cell.Data;
		SelectedWeaponInfo.Initialize(cell.Data);

		if (cellData.IsExist && selectedWeapon.IsExist && cellData.Attribute == selectedWeapon.Attribute)
		{
			//同じ属性を連続で選択した時は個別で処理
			cell.Initialize(this, selectedWeapon);
		}
		else
		{
			RefleshCellList();
		}

		// The parent's selected items are cleared on every pick, even when the same weapon is
		// picked again.
		if (this.ParentPanel.SelectedItems != null)
			this.ParentPanel.SelectedItems.Clear();
	}

	public void BackButtonClick()
	{
		playSE("se_cancel");

		ParentPanel.ChangePrevState();
	}
	public void DecisionButtonClick()
	{
		if (isActiveDecisionButton)
		{
			playSE("se_ok");

			ParentPanel.ChangeNextState();

			// Runs only when a weapon is chosen, after the parent has moved forward.
			WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.SelectShard);
		}
	}
}
