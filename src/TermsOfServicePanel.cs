/*
 * The terms button opens the terms web page over this panel. The agree button closes the panel and
 * then runs the decision callback, clearing it so a second click cannot run it again.
 */
using UnityEngine;

/// <summary>
/// 利用規約. 同意すると先へ進む.
/// </summary>
public class TermsOfServicePanel : AbstractPanel
{
	public delegate void DecisionDelegate();

	private DecisionDelegate decisionDelegate;

	public void Initialize(DecisionDelegate decisionDelegate)
	{
		initialize();
		this.decisionDelegate = decisionDelegate;
	}

	/// <summary>
	/// 規約を読む
	/// </summary>
	public void TermsButtonClick()
	{
		playSE("se_ok");
		Root.AddWebPanel(GameSystem.URLType.TermsOfService);
	}

	/// <summary>
	/// 同意する
	/// </summary>
	public void AgreeButtonClick()
	{
		playSE("se_ok");
		Close();
		if (decisionDelegate != null)
		{
			decisionDelegate();
			decisionDelegate = null;
		}
	}
}
