/*
 * Lets the player pick a count up to max with plus, minus, min and max buttons or the text field.
 * For delivery modes it also shows the points the count is worth. Every change goes through
 * setNum, which clamps the value and refreshes the labels and the field. Decide hands the count to
 * the callback once and then closes.
 */
using UnityEngine;

/// <summary>
/// 個数入力パネル
/// </summary>
public class NumInputPanel : AbstractPanel
{
	/// <summary>
	/// 何の個数か
	/// </summary>
	public enum Mode
	{
		ItemFusion,			// 調理・細工
		WeaponFusion,		// 武器強化の素材
		DeliveryAmber,		// 琥珀で売る
		DeliveryJobPoint,	// 仕事ポイントの報告
	}

	public delegate void InputDelegate(int num);

	public UILabel NumLabel;
	public UILabel MaxLabel;
	/// <summary>
	/// 報告の時のポイント
	/// </summary>
	public UILabel PointLabel;
	public UIInput NumInputField;

	private Mode mode;
	private int num;
	private int max;
	private float point;
	private int totalMax;
	private InputDelegate inputDelegate;

	private bool isDelivery
	{
		get { return mode == Mode.DeliveryAmber || mode == Mode.DeliveryJobPoint; }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="now">報告前のポイント</param>
	/// <param name="select">初めの個数</param>
	/// <param name="max">個数の上限</param>
	/// <param name="point">一つのポイント</param>
	/// <param name="totalMax">ポイントの上限(0は無制限)</param>
	public void Initialize(Mode mode, int now, int select, int max, float point, int totalMax, InputDelegate inputDelegate)
	{
		initialize();
		this.mode = mode;
		this.max = max;
		this.point = point;
		this.totalMax = totalMax;
		this.inputDelegate = inputDelegate;
		// A select of 0 or less starts at 1.
		setNum((select > 0) ? select : 1);
	}

	private void setNum(int value)
	{
		// The lower bound is 1 when max is positive and 0 otherwise, so a panel with max 0 can
		// only return 0.
		num = UnityUtility.Range((max > 0) ? 1 : 0, max, value);
		if (NumLabel != null)
		{
			NumLabel.text = num.ToString();
		}
		if (NumInputField != null)
		{
			NumInputField.value = num.ToString();
		}
		if (MaxLabel != null)
		{
			MaxLabel.text = max.ToString();
		}
		if (PointLabel != null)
		{
			// Only the two delivery modes show the point label; the total is still computed for
			// other modes.
			PointLabel.gameObject.SetActive(isDelivery);
			int total = UnityUtility.FloatToInt(UnityUtility.MultipleFloat(point, num));
			if (totalMax != 0)
			{
				// Example: point 2.5 and num 4 give 10, and a totalMax of 8 caps the shown total
				// at 8.
				total = UnityUtility.Range(0, totalMax, total);
			}
			// #,0 groups thousands with the current culture's separator, for example 12345 as
			// 12,345.
			PointLabel.text = string.Format("{0:#,0}", total);
		}
	}

	public void PlusButtonClick()
	{
		playSE("se_switch");
		setNum(num + 1);
	}

	public void MinusButtonClick()
	{
		playSE("se_switch");
		setNum(num - 1);
	}

	public void MaxButtonClick()
	{
		playSE("se_switch");
		setNum(max);
	}

	public void MinButtonClick()
	{
		playSE("se_switch");
		setNum(1);
	}

	/// <summary>
	/// 入力欄の数を読む
	/// </summary>
	public void OnSubmit()
	{
		int value;
		if (NumInputField != null && int.TryParse(NumInputField.value, out value))
		{
			setNum(value);
		}
		else
		{
			// Text that does not parse puts the current count back into the field.
			setNum(num);
		}
	}

	public void DecisionButtonClick()
	{
		playSE("se_ok");
		if (inputDelegate != null)
		{
			inputDelegate(num);
			// Cleared so the count is delivered only once.
			inputDelegate = null;
		}
		Close();
	}
}
