/*
 * Confirmation dialog for using one item. It draws the item through ItemInfoDrawer and shows the
 * owned count, description and warning; the use button calls the use delegate once and closes the
 * dialog. Animals are paused with the Alert mode while it is open and resumed in Close.
 */
using UnityEngine;

/// <summary>
/// アイテム使用確認パネル
/// </summary>
[RequireComponent(typeof(ItemInfoDrawer))]
public class ItemUseConfirmPanel : AbstractPanel
{
	/// <summary> アイテムを使用する場合に発火するデリゲート </summary>
	public delegate void UseDelegate(ItemData item);

    /// <summary> 使用ボタン </summary>
    public UIButton UseButton;

    /// <summary> 閉じるボタン </summary>
    public UIButton CloseButton;

    /// <summary> アイテム個数ラベル </summary>
    public UILabel NumLabel;

    /// <summary> アイテム説明ラベル </summary>
    public UILabel MessageLabel;

    /// <summary> アイテム注意書きラベル </summary>
    public UILabel WarningLabel;


    /// <summary> 使用デリゲート </summary>
    private UseDelegate useDelegate;

    /// <summary> 対象アイテム </summary>
    private ItemData item;


    /// <summary>
    /// 表示初期化
    /// message == null -> item.Description
    /// </summary>
    /// <param name="item"></param>
    public void Initialize(
		ItemData item, UseDelegate useDelegate,
		string warning = null,
		string useButtonText = null, string backButtonText = null,
		AbstractPanel.CloseDelegate closeDelegate = null,
		string message = null)
    {
		initialize();

        this.useDelegate = useDelegate;
		this.closeDelegate = closeDelegate;

        this.item = item;

        WorldData.PauseAllAnimals(WorldData.PauseMode.Alert);

		var drawer = GetComponent<ItemInfoDrawer>();
		if (drawer != null) drawer.Initialize(item);


		// A null useButtonText hides the use button entirely; otherwise the button is disabled
		// when Count is 0.
		if (UseButton != null)
		{
			if (useButtonText != null)
			{
				UILabel label = UseButton.GetComponentInChildren<UILabel>();
				if (label != null) label.text = useButtonText;

                // 所持数が0の場合ボタンを押せなくする
                UseButton.isEnabled = (item.Count > 0);
            }
            else
            {
                UseButton.gameObject.SetActive(false);
            }
        }

		if (CloseButton != null)
		{
			UILabel label = CloseButton.GetComponentInChildren<UILabel>();
			if (label != null)
            {
                // A null backButtonText becomes the generic Back text, while an empty string is
                // kept.
                if(backButtonText == null)
                {
                    backButtonText = SystemText.Back.GetText();
                }
                label.text = backButtonText;
            }
		}

        // 個数表示
		if (NumLabel != null)
		{
			// With Count 0, the label names the missing item in the warning color instead of
			// showing a count.
			if (item.Count > 0)
			{
                NumLabel.text = string.Format(SystemText.HaveNumFormat.GetText(), item.Count);
                NumLabel.color = AbstractRoot.DefaultTextColor;
            }
            else
			{
				NumLabel.text = string.Format(SystemText.DontHaveFormat.GetText(), item.Name);
				NumLabel.color = AbstractRoot.WarningTextColor;	// ボタン無効化色
			}
		}

		// アイテム説明
		if (MessageLabel != null)
		{
            // Both null and empty messages fall back to the item description.
            if (string.IsNullOrEmpty(message))
            {
                message = item.Description;
            }
			MessageLabel.text = GetKinsokuText(MessageLabel, message);
		}

		// アイテム注意
		if (WarningLabel != null)
		{
			// The warning text is wrapped in a color prefix and the [-] closing tag, using the
			// warning color only when no use delegate is set. The label's own color is white, so
			// the inline color shows as is.
			var headHex = (this.useDelegate != null) ? AbstractRoot.DefaultTextColorHex : AbstractRoot.WarningTextColorHex;
			WarningLabel.text = headHex + GetKinsokuText(WarningLabel, warning) + "[-]";
			WarningLabel.color = Color.white;
		}
	}


    public void UseButtonClick()
    {
        playSE("se_ok");

        if (useDelegate != null)
        {
            useDelegate(item);
            // Cleared after calling, so repeated taps skip the delegate.
            useDelegate = null;
        }
        Close();
    }

    public override void Close()
    {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Alert);
        base.Close();
    }
}
