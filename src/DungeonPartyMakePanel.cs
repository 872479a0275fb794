/*
 * Lets the player pick companions for a dungeon run before moving on to the party panel.
 * getWaitList gathers eligible family and close friends once, and createCellList draws one cell
 * per candidate, marked by whether it is in members. Cell clicks come back through SelectCell,
 * which toggles membership under the size limits and redraws both the list and the name label.
 * StartDungeon then hands members to the party panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// ダンジョンのパーティ作り. 家族や友達を誘って編成画面へ進む.
/// </summary>
public class DungeonPartyMakePanel : AbstractListPanel
{
	/// <summary>
	/// 誘った人
	/// </summary>
	public UILabel MemberLabel;

	/// <summary>
	/// 誘える人
	/// </summary>
	protected List<AnimalData> waits;
	/// <summary>
	/// 誘った人(プレイヤーを除く)
	/// </summary>
	protected List<AnimalData> members = new List<AnimalData>();

	protected DungeonController controller
	{
		get { return DungeonController.Instance; }
	}

	private DungeonRoot dungeonRoot
	{
		get { return (DungeonRoot)Root; }
	}

	public void Initialize()
	{
		addCommonParts(SystemText.TitleDungeonPartyMake.GetText(), true, true);
		setNoCellLabelText(SystemText.ListNoCell.GetText());
		initialize();
		createCellList();
		refleshMemberLabel();
	}

	/// <summary>
	/// 誘える人の一覧(家族と仲の良い友達)
	/// </summary>
	protected virtual List<AnimalData> getWaitList()
	{
		// Built once and cached in waits, so later calls return the same list. The Contains checks
		// add each person only once, even when they are both family and a friend, and the player
		// is removed at the end.
		if (waits == null)
		{
			waits = new List<AnimalData>();
			List<HumanData> family = playerData.ListFamily;
			if (family != null)
			{
				foreach (HumanData human in family)
				{
					if (human != null && human.IsCanDungeon && !waits.Contains(human))
					{
						waits.Add(human);
					}
				}
			}
			if (playerData.ListFriends != null)
			{
				foreach (FriendInfo friend in playerData.ListFriends)
				{
					AnimalData animal = friend.Data;
					if (animal != null && animal.IsCanDungeon && animal.IsHuman && friend.IsOverGoodFriend && !waits.Contains(animal))
					{
						waits.Add(animal);
					}
				}
			}
			waits.Remove(playerData);
		}
		return waits;
	}

	protected override void createCellList()
	{
		List<AnimalData> list = getWaitList();
		if (list != null)
		{
			foreach (AnimalData ad in list)
			{
				GameObject obj = createCell();
				if (obj != null)
				{
					DungeonPartyMemberCell cell = obj.GetComponent<DungeonPartyMemberCell>();
					if (cell != null)
					{
						cell.Initialize(this, ad, members.Contains(ad));
					}
				}
			}
		}
		updateNoCellLabel();
	}

	private void refleshMemberLabel()
	{
		if (MemberLabel != null)
		{
			// The player's name always comes first, followed by each invited member on its own
			// line.
			StringBuilder text = new StringBuilder(playerData.FullName);
			foreach (AnimalData ad in members)
			{
				text.Append("\n").Append(ad.FullName);
			}
			MemberLabel.text = text.ToString();
		}
	}

	/// <summary>
	/// 誘う・誘うのをやめる
	/// </summary>
	public void SelectCell(DungeonPartyMemberCell cell)
	{
		// A click on an invited person removes them; otherwise it tries to invite them. A refused
		// invite plays no sound but still redraws.
		if (members.Remove(cell.Data))
		{
			playSE("se_cancel");
		}
		else if (InvitationMember(cell.Data))
		{
			playSE("se_ok");
		}
		RefleshCellList();
		refleshMemberLabel();
	}

	/// <summary>
	/// パーティに誘う. 人数の上限を超えるなら誘えない.
	/// </summary>
	public virtual bool InvitationMember(AnimalData ad)
	{
		// members excludes the player, so members.Count + 1 is the current party size. With a
		// limit of 4, two invited gives 3 and a third is accepted; three invited gives 4 and the
		// call returns false.
		if (ad == null || members.Contains(ad) || members.Count + 1 >= PartyManager.PartyData.AllMembersLimit)
		{
			return false;
		}
		if (ad.IsHuman && members.FindAll(f => f.IsHuman).Count + 1 >= PartyManager.PartyData.HumanMembersLimit)
		{
			return false;
		}
		members.Add(ad);
		return true;
	}

	/// <summary>開始する</summary>
	/// <returns>陣形設定画面に行った場合はtrueを返す</returns>
	public virtual bool StartDungeon()
	{
		// True when the party panel was opened with members.
		if (dungeonRoot.AddPartyPanel(members) != null)
		{
			return true;
		}
		return false;
	}

	public void StartButtonClick()
	{
		playSE("se_ok");
		StartDungeon();
	}
}
