/*
 * Shows one battle member's name, HP text and HP gauge, and registers itself with the member. HP
 * is checked every frame but redrawn only when it differs from the last value drawn. Clicking the
 * status makes this member the lock-on target.
 */
using UnityEngine;

/// <summary>
/// 戦闘の参加者の状態(名前と体力). 弱点を突ける時は印を出す.
/// </summary>
public class BattleStatusDrawer : AbstractWidget
{
	public UILabel NameLabel;
	public UILabel HpLabel;
	public AbstractGauge HpGauge;
	/// <summary>
	/// 弱点の印
	/// </summary>
	public GameObject WeaknessObject;
	public UILabel WeaknessLabel;
	/// <summary>
	/// 照準を合わせた時の名前プレート前景
	/// </summary>
	public UISprite NamePlateForeGround;

	private BattlePanel parentPanel;
	private BattleMember target;
	/// <summary>
	/// The value -1 makes the first updateHp draw, unless HP itself is -1.
	/// </summary>
	private int prevHp = -1;

	public BattleMember Target
	{
		get { return target; }
	}

	public void Initialize(BattlePanel parentPanel, BattleMember member, bool isCell)
	{
		this.parentPanel = parentPanel;
		this.target = member;
		prevHp = -1;
		member.SetStatusDrawer(this);

		if (NameLabel != null)
		{
			NameLabel.text = member.FullName;
		}
		HideWeakness();
		SetEnabledNamePlateForeGround(false);
		updateHp();
	}

	void Update()
	{
		updateHp();
	}

	private void updateHp()
	{
		if (target == null || target.NowHP == prevHp)
		{
			return;
		}
		prevHp = target.NowHP;
		if (HpLabel != null)
		{
			// The text shows current HP over maximum HP, for example 30/120.
			HpLabel.text = string.Format("{0}/{1}", target.NowHP, target.MaxHP);
		}
		if (HpGauge != null)
		{
			HpGauge.SetValue(target.NowHP, target.MaxHP, true);
		}
	}

	public void ShowWeakness(SkillAttribute attribute)
	{
		if (WeaknessObject != null)
		{
			// SkillAttribute.None hides the mark, but the label is still set from the attribute
			// name.
			WeaknessObject.SetActive(attribute != SkillAttribute.None);
		}
		if (WeaknessLabel != null)
		{
			WeaknessLabel.text = attribute.ToString();
		}
	}

	public void HideWeakness()
	{
		if (WeaknessObject != null)
		{
			WeaknessObject.SetActive(false);
		}
	}

	public void SetEnabledNamePlateForeGround(bool enabled)
	{
		if (NamePlateForeGround != null)
		{
			NamePlateForeGround.gameObject.SetActive(enabled);
		}
	}

	/// <summary>
	/// 照準を合わせる
	/// </summary>
	public void OnClick()
	{
		if (parentPanel != null && target != null)
		{
			parentPanel.SetLockOnTarget(target);
		}
	}
}
