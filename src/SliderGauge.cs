/*
 * Implements the gauge's get and set on the UISlider of the same object, caching it once found;
 * without a slider, reads give 0 and writes do nothing.
 */
using UnityEngine;

/// <summary>
/// スライダーで表すゲージ
/// </summary>
[RequireComponent(typeof(UISlider))]
public class SliderGauge : AbstractGauge
{
	private UISlider slider;

	private UISlider uiSlider
	{
		get
		{
			if (slider == null)
			{
				slider = GetComponent<UISlider>();
			}
			return slider;
		}
	}

	protected override void setGaugeValue(float value)
	{
		if (uiSlider != null)
		{
			uiSlider.value = value;
		}
	}

	protected override float getGaugeValue()
	{
		return (uiSlider != null) ? uiSlider.value : 0f;
	}
}
