/*
 * One selectable candidate row in the party making list: it draws the person through its
 * AnimalInfoDrawer, shows the invited mark, and forwards clicks to the owning panel.
 */
using UnityEngine;

/// <summary>
/// ダンジョンに誘える人のセル
/// </summary>
[RequireComponent(typeof(AnimalInfoDrawer))]
public class DungeonPartyMemberCell : AbstractListCell
{
	/// <summary>
	/// 誘った印
	/// </summary>
	public GameObject SelectedMark;

	private DungeonPartyMakePanel parentPanel;
	private AnimalData data;

	public AnimalData Data { get { return data; } }

	public void Initialize(DungeonPartyMakePanel parentPanel, AnimalData data, bool isSelected)
	{
		this.parentPanel = parentPanel;
		this.data = data;
		GetComponent<AnimalInfoDrawer>().Initialize(data);
		if (SelectedMark != null)
		{
			SelectedMark.SetActive(isSelected);
		}
	}

	/// <summary>
	/// Initialize must have run first so that parentPanel is set.
	/// </summary>
	public override void OnClick()
	{
		base.OnClick();
		parentPanel.SelectCell(this);
	}
}
