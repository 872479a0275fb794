/*
 * Shows the player's parameters after a won battle and adds the experience earned in that battle.
 * An arrow appears on each parameter that gained. Closing the panel ends the battle through the
 * area controller.
 */
using UnityEngine;

/// <summary>
/// 戦闘に勝った後の経験値. 閉じると戦闘が終わる.
/// </summary>
public class BattleResultExpPanel : AbstractPanel
{
	/// <summary>
	/// Both arrays are sized by the number of parameter codes, and index i of each array is treated
	/// as code i.
	/// </summary>
	private static readonly int paramLength = EnumUtility.Length<AnimalData.ParamCode>();

	public ParamDrawer[] ParamDrawers = new ParamDrawer[paramLength];
	public GameObject[] UpArrows = new GameObject[paramLength];

	private AreaController controller;

	public void Initialize(AreaController controller)
	{
		this.controller = controller;
		addCommonParts(SystemText.BattleWinTitle.GetText(), true, true);
		base.initialize();

		HumanData humanData = playerData;
		BattleMember member = controller.CurrentBattleData.Members.Find(f => f.IsPlayer);
		for (int i = 0; i < ParamDrawers.Length; i++)
		{
			if (ParamDrawers[i] == null)
			{
				continue;
			}
			AnimalData.ParamCode code = (AnimalData.ParamCode)i;
			AnimalData.Param param = humanData.GetParam(code);
			ParamDrawers[i].Initialize(param, 0);

			// A parameter at its level limit earns nothing, and so does every parameter when there
			// is no player member. Positive experience goes through GetExpBoost3S before it is
			// added.
			int exp = (member != null && !param.IsLimitLevel) ? member.GetParamExp(code) : 0;
			if (exp > 0)
			{
				exp = humanData.GetExpBoost3S(code, exp);
				ParamDrawers[i].AddExp(exp, true);
			}
			if (i < UpArrows.Length && UpArrows[i] != null)
			{
				UpArrows[i].SetActive(exp > 0);
			}
		}
		playSE("se_levelup");
	}

	protected override void addMaskCollider()
	{
		addMaskColliderBlack();
	}

	/// <summary>
	/// 増え方を飛ばす
	/// </summary>
	public void ScreenButtonClick()
	{
		foreach (ParamDrawer drawer in ParamDrawers)
		{
			if (drawer != null)
			{
				drawer.IsSkip = true;
			}
		}
	}

	public void NextButtonClick()
	{
		playSE("se_ok");
		Close();
	}

	public override void Close()
	{
		bool wasClosed = isClosed;
		base.Close();
		// The close state is read before the base close, so a second Close does not end the battle
		// again.
		if (!wasClosed && controller != null)
		{
			controller.EndBattle();
		}
	}
}
