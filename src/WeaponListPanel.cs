/*
 * Shows the player's weapons of one attribute as a list of cells that can be sorted from a
 * pull-down. Tab clicks call changeTab, which stores the attribute and rebuilds the list.
 * createCellList then gets the weapons of that attribute, sorts them with pulldownSortFunc and
 * makes one cell per weapon. The pull-down is filled before base initialization runs, and its
 * selected text is mapped back to a SortPullDownCategory that pulldownSortFunc reads. Subclasses
 * can narrow the list by overriding getWeaponList and handle a chosen cell by overriding
 * SelectCell.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// 武器一覧.
/// </summary>
[RequireComponent(typeof(ToggleController))]
public class WeaponListPanel : AbstractListPanel
{
	/// <summary>
	/// Attribute whose weapons are listed. Only changeTab sets it, and getWeaponList filters on it.
	/// </summary>
	protected WeaponAttribute currentAttribute;

	/// <summary>
	/// ソートプルダウン.
	/// </summary>
	public UIPopupList SortPullDown;

	/// <summary>
	/// ソートプルダウンカテゴリ.
	/// </summary>
	private enum SortPullDownCategory
	{
		/// <summary>
		/// Declaration order sets the pull-down item order, so AttackDescending becomes items[0],
		/// the default selection.
		/// </summary>
		AttackDescending = 0,
		DefenseDescending,
		RareDescending,
		LevelDescending
	}

	/// <summary>
	/// ソートプルダウンカテゴリ値.
	/// </summary>
	private SortPullDownCategory sortPullDownValue = SortPullDownCategory.AttackDescending;

	/// <summary>
	/// ソートプルダウンの値が変更された後の初回処理か判定すフラグ.
	/// </summary>
	private bool isFirstValueChangeSortPullDown = true;

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void initialize()
	{
		// The pull-down is filled and the sort category set before base initialization, so any
		// cells built then are sorted by a known category.
		initializeSortPullDown();
		base.initialize();
	}

	/// <summary>
	/// タブ切り替えボタンクリック処理.
	/// </summary>
	public void Tab1ButtonClick()
	{
		changeTab(WeaponAttribute.Slash, true);
	}

	/// <summary>
	/// タブ切り替えボタンクリック処理.
	/// </summary>
	public void Tab2ButtonClick()
	{
		changeTab(WeaponAttribute.Blow, true);
	}

	/// <summary>
	/// タブ切り替えボタンクリック処理.
	/// </summary>
	public void Tab3ButtonClick()
	{
		changeTab(WeaponAttribute.Shoot, true);
	}

	/// <summary>
	/// セルを選択した時に何かするものがここに来る.
	/// </summary>
	/// <param name="cell">選択したセル.</param>
    public virtual void SelectCell(WeaponListCell cell)
	{
	}

	/// <summary>
	/// タブの切り替え.
	/// </summary>
	/// <param name="attribute">Attribute.</param>
	protected void changeTab(WeaponAttribute attribute, bool isReflesh)
	{
		// The toggle index is the attribute's integer value minus one. The toggle is set even when
		// the tab is unchanged, but the list rebuild and tab sound happen only when the attribute
		// actually changes.
		GetComponent<ToggleController>().SetActiveToggle((int)attribute - 1);
		if (attribute != currentAttribute)
		{
			currentAttribute = attribute;
			if (isReflesh == true)
			{
				RefleshCellList();
			}
			playSE("se_tab");
		}
	}

	/// <summary>
	/// 属性に対応した武器リストの取得.
	/// </summary>
	protected virtual List<WeaponData> getWeaponList()
	{
		// Works on a copy of the user's weapons, so filtering never changes User.Weapon. The
		// result is null when the user has no weapons, and may be an empty list when none match.
		List<WeaponData> list = new List<WeaponData>(User.Weapon);

		if (list != null && list.Count > 0)
		{
			return list.FindAll(f =>
			{
				// Keeps only weapons that are not deleted and match the current tab's attribute.
				return f.IsDelete == false && f.Attribute == currentAttribute;
			});
		}

		return null;
	}
    
	/// <summary>
	/// セル一覧の作成.
	/// </summary>
	protected override void createCellList()
	{
		var list = getWeaponList();

		if (list != null)
		{
            // A null list skips cell creation, but the no-cell label is still updated.
            list.Sort(pulldownSortFunc);
			foreach (WeaponData weapon in list)
			{
                createCell(weapon);
			}
		}

		updateNoCellLabel();
	}

	/// <summary>
	/// セルを作成.
	/// </summary>
	/// <param name="weapon">Weapon.</param>
	protected void createCell(WeaponData weapon)
	{
		// The base class creates the cell object, and a cell is filled in only when both the
		// object and its WeaponListCell component exist.
		GameObject cellObject = createCell();

		if (cellObject != null)
		{
			WeaponListCell cell = cellObject.GetComponent<WeaponListCell>();

			if (cell != null)
			{
				cell.Initialize(this, weapon);
			}
		}
	}

	/// <summary>
	/// ソートプルダウンのテキストの取得.
	/// </summary>
	/// <returns>The sort pull down text.</returns>
	/// <param name="category">Category.</param>
	private string getSortPullDownText(SortPullDownCategory category)
	{
		switch (category)
		{
			case SortPullDownCategory.AttackDescending:
				return SystemText.AttackOrder.GetText();

			case SortPullDownCategory.DefenseDescending:
				return SystemText.DefenseOrder.GetText();

			case SortPullDownCategory.RareDescending:
				return SystemText.RareOrder.GetText();

			case SortPullDownCategory.LevelDescending:
				return SystemText.LevelOrder.GetText();
		}

		// Reached only for a category with no case above.
		return null;
	}

	/// <summary>
	/// ソートプルダウンの初期化.
	/// </summary>
	private void initializeSortPullDown()
	{
		if (SortPullDown != null)
		{
			SortPullDown.Clear();

			foreach (SortPullDownCategory category in Enum.GetValues(typeof(SortPullDownCategory)))
			{
				SortPullDown.AddItem(getSortPullDownText(category));
			}

			// Always selects the first item, which is the attack order.
			SortPullDown.value = SortPullDown.items[0];

			updateSortPullDownValue();
		}
	}

	/// <summary>
	/// ソートプルダウンの値の更新.
	/// </summary>
	private void updateSortPullDownValue()
	{
		// Falls back to attack order when nothing is selected or the text matches no category. The
		// match compares against the same localized texts used to fill the list.
		sortPullDownValue = SortPullDownCategory.AttackDescending;

		if (SortPullDown != null && SortPullDown.value != null)
		{
			string value = SortPullDown.value;

			foreach (SortPullDownCategory category in Enum.GetValues(typeof(SortPullDownCategory)))
			{
				if (value.Equals(getSortPullDownText(category)))
				{
					sortPullDownValue = category;
					break;
				}
			}
		}
	}

	/// <summary>
	/// ソートプルダウンの値が変更された時の処理.
	/// </summary>
	public void OnValueChangeSortPullDown()
	{
		// The first notification only clears the flag. Every later one re-reads the category,
		// rebuilds the list and plays the input sound.
		if (isFirstValueChangeSortPullDown == true)
		{
			// ソートプルダウンの値が変更された後の初回処理
			isFirstValueChangeSortPullDown = false;
		}
		else
		{
			updateSortPullDownValue();
			RefleshCellList();
			playSE("se_input");
		}
	}

	/// <summary>
	/// ソートプルダウンのビューが開いた時の処理.
	/// </summary>
	public void SortPullDownButtonClick()
	{
		playSE("se_node");
	}

	/// <summary>
	/// プルダウンの並び順の比較.
	/// </summary>
	private int pulldownSortFunc(WeaponData a, WeaponData b)
	{
		// Weapons with the default mark always sort after the others. If both carry the mark, they
		// are ordered by the selected category like any other pair.
		if (a.DefaultMark == true && b.DefaultMark != true)
		{
			return 1;
		}
		if (b.DefaultMark == true && a.DefaultMark != true)
		{
			return -1;
		}

		// Sorts in descending order on the chosen stat, and ties or attack order fall through to
		// power descending. For example, under DefenseDescending with a.Defense 30 and b.Defense
		// 50, the result is 20, which is positive, so b comes first.
		switch (sortPullDownValue)
		{
			case SortPullDownCategory.DefenseDescending:
				var defSub = b.Defense - a.Defense;
				if (defSub != 0)
				{
					return defSub;
				}
				break;

			case SortPullDownCategory.RareDescending:
				var raritySub = b.Rarity - a.Rarity;
				if (raritySub != 0)
				{
					return raritySub;
				}
				break;

			case SortPullDownCategory.LevelDescending:
				var levelSub = b.Level - a.Level;
				if (levelSub != 0)
				{
					return levelSub;
				}
				break;
		}

		return b.Power - a.Power;
	}
}
