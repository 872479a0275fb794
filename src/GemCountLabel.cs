/*
 * Polls the gem count every frame and rewrites the label whenever it changes. Increases seen after
 * the first reading are passed to the achievement counter for Condition.Gem. The change callback
 * fires on every change except the one read by Initialize.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class GemCountLabel : MonoBehaviour
{
	public delegate void CountChangeDelegate();

	/// <summary>
	/// -1 marks that no count has been read yet, so the first reading is never counted as an
	/// increase.
	/// </summary>
	private int gemCount = -1;

	private string labelFormat;

	protected GemCountLabel.CountChangeDelegate countChangeDelegate;

	private UILabel label
	{
		get
		{
			return base.GetComponent<UILabel>();
		}
	}

	private bool isInitialized
	{
		get
		{
			return this.gemCount > -1;
		}
	}

	/// <summary>
	/// If Update reads the count before this call, the value is already current, and the format is
	/// not applied until the count next changes.
	/// </summary>
	public void Initialize(string format = null, GemCountLabel.CountChangeDelegate countChangeDelegate = null)
	{
		this.labelFormat = format;
		this.countChangeDelegate = countChangeDelegate;
		this.updateGemCount(true);
	}

	private void Update()
	{
		this.updateGemCount(false);
	}

	private void updateGemCount(bool isFirst)
	{
		int gemCount = ValbenixGem.GetGemCount();
		if (gemCount != this.gemCount)
		{
			bool wasInitialized = this.isInitialized;
			int count = gemCount - this.gemCount;
			this.gemCount = gemCount;
			if (wasInitialized && count > 0)
			{
				WorldData.Achievement.UpdateCount(AchievementData.Condition.Gem, count);
			}
			if (this.labelFormat != null)
			{
				this.label.text = string.Format(this.labelFormat, this.gemCount);
			}
			else
			{
				this.label.text = this.gemCount.ToString();
			}
			if (!isFirst && this.countChangeDelegate != null)
			{
				this.countChangeDelegate();
			}
		}
	}
}
