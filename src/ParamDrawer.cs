/*
 * Shows one stat's level, bonus and experience. When animating, it feeds added experience in one
 * point per frame so the numbers visibly climb.
 */
using UnityEngine;

/// <summary>
/// 能力値(3S)一つの表示. 経験値を足すと少しずつ増えて見せる.
/// </summary>
public class ParamDrawer : AbstractWidget
{
	public UILabel LevelLabel;
	public UILabel BoostLabel;
	public UILabel ExpLabel;

	private AnimalData.Param param;
	private int addExp;
	private bool isAnimation;

	/// <summary>
	/// 残りの経験値を一度に足す
	/// </summary>
	public bool IsSkip { get; set; }

	public void Initialize(AnimalData.Param param, int boost)
	{
		this.param = new AnimalData.Param(param);
		this.addExp = 0;
		if (BoostLabel != null)
		{
			BoostLabel.text = (boost != 0) ? string.Format("+{0}", boost) : null;
		}
		reflesh();
	}

	/// <summary>
	/// 経験値を足す
	/// </summary>
	public void AddExp(int exp, bool isAnimation)
	{
		this.isAnimation = isAnimation;
		addExp += exp;
		// Without animation, the whole pending total is applied at once, including any part still
		// being animated.
		if (!isAnimation)
		{
			step(addExp);
		}
	}

	void Update()
	{
		if (addExp > 0)
		{
			// Example: AddExp(5, true) adds 1 on each of five frames. Setting IsSkip applies
			// whatever remains in a single step.
			step((IsSkip || !isAnimation) ? addExp : 1);
		}
	}

	private void step(int exp)
	{
		addExp -= exp;
		// A positive result from param.AddExp plays the level-up sound and gives the level label
		// the warning colour; this code never resets that colour.
		if (param.AddExp(exp) > 0)
		{
			playSE("se_levelup");
			if (LevelLabel != null)
			{
				LevelLabel.color = AbstractRoot.WarningTextColor;
			}
		}
		reflesh();
	}

	private void reflesh()
	{
		if (LevelLabel != null)
		{
			LevelLabel.text = param.Now.ToString();
		}
		if (ExpLabel != null)
		{
			ExpLabel.text = string.Format("{0}/{1}", param.Exp, param.NextExp);
		}
	}
}
