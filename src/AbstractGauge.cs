/*
 * Drives a fill gauge towards a target fraction, either at once or by animation. SetValue stores
 * the current and maximum values, and the private gaugeValue property turns them into a target
 * between 0 and GaugeValueLimit. Each frame, Update moves the displayed value towards that target
 * through the abstract getGaugeValue and setGaugeValue pair, which subclasses supply. The target
 * and the displayed value are kept apart, so IsAnimation is true whenever they differ.
 */
using UnityEngine;

/// <summary>
/// ゲージWディジット基底クラス
/// </summary>
public abstract class AbstractGauge : AbstractWidget {

	/// <summary>
	/// Both values start at -1. Because gaugeValue returns 0 for any nowValue that is not above 0,
	/// the target starts at 0.
	/// </summary>
	private float nowValue = -1.0f;
	private float maxValue = -1.0f;

	/// <summary>
	/// 現在の値取得
	/// </summary>
	public float NowValue {
		get { return nowValue; }
	}

	public float GaugeValueLimit = 1.0f;
	
	/// <summary>
	/// As a side effect, this getter clamps GaugeValueLimit into [0,1]. For example, with
	/// SetValue(30, 120) and a limit of 1, the target is 0.25. When nowValue is 0, the guard
	/// returns 0 before the division, so Empty's 0/0 never divides.
	/// </summary>
	private float gaugeValue {
		get {
			if(GaugeValueLimit > 1.0f) {
				GaugeValueLimit = 1.0f;
			}
			if(GaugeValueLimit < 0.0f) {
				GaugeValueLimit = 0.0f;
			}
			return (nowValue > 0.0f) ? GaugeValueLimit * (nowValue / maxValue) : 0.0f;
		}
	}
	
	/// <summary>
	/// ゲージを動的に動かしている途中かどうか返す
	/// </summary>
	public bool IsAnimation {
		// This uses exact float equality. It works because Update clamps the displayed value onto
		// the target exactly when it reaches it.
		get { return getGaugeValue() == gaugeValue ? false : true; }
	}
	
	private UISprite sprite;
	/// <summary>
	/// ゲージスプライト
	/// </summary>
	public UISprite Sprite { 
		get { 
			if(sprite == null){ sprite = GetComponent<UISprite>(); }
			return sprite;
		}
	}
	
	public void SetSpriteColor(Color color) {
		if(Sprite != null) {
			Sprite.color = color;
		}
	}

	private float timer = 0.0f;
	/// <summary>
	/// ゲージ動的アニメーション秒数
	/// </summary>
	private float timerLimit = 0.01f;
	private const float animationAddValue = 0.5f;

	/// <summary>
	/// ゲージ値を設定(ゲージを動かしている途中の値を設定)
	/// </summary>
	/// <param name="value">値</param>
	protected abstract void setGaugeValue(float value);
	
	/// <summary>
	/// ゲージ値取得(ゲージを動かしている途中の値を取得)
	/// </summary>
	/// <returns>The gauge value.</returns>
	protected abstract float getGaugeValue();
	
	protected AbstractGauge() {
		
	}
	
	/// <summary>
	/// The step is timer * 0.5, so the gauge moves at 0.5 per second whatever the frame rate. A
	/// frame of 0.016 s adds 0.008, and an empty-to-full move at a limit of 1 takes about 2 s.
	/// </summary>
	private void Update () {
		// ゲージがアニメーション中なら
		if(IsAnimation) {
			timer += Time.deltaTime;
			if(timer >= timerLimit){
				float nowValue = getGaugeValue();
				float gaugeValue = this.gaugeValue;
				float gaugeAddValue = timer * animationAddValue;
				
				if(nowValue < gaugeValue) {
					// 増加
					nowValue += gaugeAddValue;
					// ゲージ値が現在値を超えたら現在値で固定
					if(nowValue > gaugeValue){ nowValue = gaugeValue; }
				}
				else if(nowValue > gaugeValue){
					// 減少
					// ゲージ値が現在値を下回ったら現在値で固定
					nowValue -= gaugeAddValue;
					if(nowValue < gaugeValue) { nowValue = gaugeValue; }
				}
				// The step is clamped on both sides, so the last frame lands exactly on the target
				// and IsAnimation turns false.
				setGaugeValue(nowValue);
				
				timer = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// ゲージ値を設定W全参照用
	/// </summary>
	/// <param name="nowValue">Now value.</param>
	/// <param name="maxValue">Max value.</param>
	/// <param name="isAnimation">If set to <c>true</c> is animation.</param>
	public void SetValue(float nowValue, float maxValue, bool isAnimation) {
		// nowValue is first passed through UnityUtility.Range with the bounds 0 and maxValue. The
		// call does nothing when neither value changes. When isAnimation is false, the display
		// jumps straight to the target; otherwise Update animates towards it.
		nowValue = UnityUtility.Range(0f, maxValue, nowValue);
		if(nowValue != this.nowValue || maxValue != this.maxValue) {
			this.nowValue = nowValue;
			this.maxValue = maxValue;
			if(!isAnimation) {
				setGaugeValue(gaugeValue);
			}
		}
	}

	public void SetValue(float nowValue, float maxValue) {
		SetValue(nowValue, maxValue, true);
	}

	public void Full(bool isAnimation) {
		// The ratio 1/1 makes the target equal to GaugeValueLimit.
		SetValue(1f, 1f, isAnimation);
	}

	public void Empty(bool isAnimation) {
		SetValue(0f, 0f, isAnimation);
	}

	/// <summary>
	/// スケールアニメーション
	/// </summary>
	/// <param name="isReverse">If set to <c>true</c> is reverse.</param>
	public void ScaleAnimation(bool isReverse) {
		// This does nothing when the object has no TweenScale component.
		TweenScale tween = GetComponent<TweenScale>();
		if(tween != null) {
			if(!isReverse) {
				tween.PlayForward();
			}
			else {
				tween.PlayReverse();
			}
		}
	}
}
