/*
 * Shows a floating number over a target. Initialize sets the text, color and marks. Update then
 * waits delayFrame frames, advances the timer and repositions the widget above the target. The
 * number rises for beginTime seconds, then holds, and the widget destroys itself after lifeTime
 * seconds or once the target is gone.
 */
using UnityEngine;

/// <summary>
/// 戦闘で頭上に出るダメージ・回復の数字. 浮かび上がって消える.
/// </summary>
public class DamageCell : AbstractWidget
{
	/// <summary>
	/// 浮かび上がる秒数(この間は出始め)
	/// </summary>
	private const float beginTime = 0.3f;
	/// <summary>
	/// 消えるまでの秒数
	/// </summary>
	private const float lifeTime = 1.0f;
	/// <summary>
	/// 浮かび上がる高さ
	/// </summary>
	private const float riseHeight = 40f;

	public UILabel NumLabel;
	/// <summary>
	/// 会心などの印
	/// </summary>
	public UISprite MarkSprite;
	/// <summary>
	/// ブレイク・カウンターの印
	/// </summary>
	public UISprite NumberTypeSprite;

	/// <summary>
	/// 同じ相手の数字を重ねないための高さ
	/// </summary>
	public float CorrectY = 0f;

	private Transform target;
	private int delayFrame;
	private float timer;

	public Transform Target
	{
		get { return target; }
	}

	/// <summary>
	/// 出始めか
	/// </summary>
	public bool IsBeginning
	{
		get { return timer < beginTime; }
	}

	/// <summary>
	/// 初期化. 値が負ならダメージ, 正なら回復, 0 ならミス.
	/// </summary>
	public void Initialize(Transform target, int value, AtlasImage markImage, AtlasImage missImage, int delayFrame, AtlasImage numberType)
	{
		this.target = target;
		this.delayFrame = delayFrame;
		this.timer = 0f;

		bool isMiss = (value == 0);
		if (NumLabel != null)
		{
			// A miss shows no number, only the miss image. For example, -25 shows "25" in white
			// and +25 shows "25" in green.
			NumLabel.text = isMiss ? null : Mathf.Abs(value).ToString();
			NumLabel.color = (value > 0) ? Color.green : Color.white;
		}
		if (MarkSprite != null)
		{
			AtlasImage mark = isMiss ? missImage : markImage;
			// AtlasImage.None hides the sprite instead of setting a name.
			MarkSprite.gameObject.SetActive(mark != AtlasImage.None);
			if (mark != AtlasImage.None)
			{
				MarkSprite.spriteName = mark.GetName();
			}
		}
		if (NumberTypeSprite != null)
		{
			NumberTypeSprite.gameObject.SetActive(numberType != AtlasImage.None);
			if (numberType != AtlasImage.None)
			{
				NumberTypeSprite.spriteName = numberType.GetName();
			}
		}
		updatePosition();
	}

	void Update()
	{
		// The timer does not run during the delay, so the full lifetime counts from the end of the
		// delay.
		if (delayFrame > 0)
		{
			delayFrame--;
			return;
		}
		timer += Time.deltaTime;
		if (timer >= lifeTime || target == null)
		{
			Destroy(gameObject);
			return;
		}
		updatePosition();
	}

	private void updatePosition()
	{
		if (target != null && Root != null)
		{
			Vector3 position = Root.WorldToRootPosition(target.position, Root.MainCamera);
			// Example: at timer 0.15 the rise is 40 × 0.5 = 20. From 0.3 onward it stays at 40, on
			// top of CorrectY.
			position.y += CorrectY + riseHeight * Mathf.Clamp01(timer / beginTime);
			transform.localPosition = position;
		}
	}
}
