/*
 * Draws one ItemData into whichever UI parts are assigned. Initialize stores the item, shows or
 * hides ExistOnlyObjects by item.IsExist, and hands the icon and each label to the matching
 * UiUtility.Item helper, formatting the count label itself. The count format is resolved on the
 * first Initialize and cached in numFormat for later calls.
 */
using UnityEngine;

public class ItemInfoDrawer : MonoBehaviour
{
	public UITexture Icon;
	public UILabel NameLabel;
	public UILabel NumLabel;
	public string NumFormat;
	/// <summary>
	/// Resolved once; later changes to NumFormat or to the label's text are not picked up.
	/// </summary>
	private string numFormat;
	public UILabel DescriptionLabel;
	public UILabel EffectValueLabel;
	public UILabel PointLabel;
	public UILabel WarningLabel;
	public GameObject[] ExistOnlyObjects;
	public UILabel EnchantNameLabel;
	public UILabel EnchantEffectLabel;
	public string EffectValueLabelFormat;
	public bool NameAndNumFlag;
	public UILabel TypeLabel;

	private ItemData item = ItemData.None;

	public Color NameLabelColor
	{
		get
		{
			if(this.NameLabel != null)
			{
				return this.NameLabel.color;
			}
			else
			{
				// Color.clear is returned when no name label is assigned.
				return Color.clear;
			}
		}
		set
		{
			if(this.NameLabel != null)
			{
				this.NameLabel.color = value;
			}
		}
	}

	public ItemData Item
	{
		get { return this.item; }
	}

	private HumanData playerData
	{
		get { return WorldData.PlayerData; }
	}

	public void Initialize(ItemData item)
	{
		this.item = item;

		if(this.ExistOnlyObjects != null)
		{
			foreach(var gameObject in this.ExistOnlyObjects)
			{
				gameObject.SetActive(this.item.IsExist);
			}
		}

		UiUtility.Item.Icon(this, this.Icon, item);

		uint? num = null;

		if(this.NumLabel != null)
		{
			if(this.numFormat == null)
			{
				// Priority: NumFormat parsed by SystemTextLabel.ParseText, else the label's own
				// text if it holds "{0}", else bare "{0}"; e.g. label text "x{0}" with count 5
				// shows "x5".
				if(!string.IsNullOrEmpty(this.NumFormat))
				{
					this.numFormat = SystemTextLabel.ParseText(this.NumFormat);
				}
				else if(this.NumLabel.text != null && this.NumLabel.text.Contains("{0}"))
				{
					this.numFormat = this.NumLabel.text;
				}
				else
				{
					this.numFormat = "{0}";
				}
			}

			// With NameAndNumFlag set and an existing item, the count is also passed to the name
			// label helper; otherwise null.
			num = (this.NameAndNumFlag && item.IsExist ? (uint?)item.Count : null);
			// A non-existent item clears the count label.
			this.NumLabel.text = (this.item.IsExist ? string.Format(this.numFormat, item.Count) : null);
		}

		UiUtility.Item.NameLabel(this.NameLabel, item, num);
		UiUtility.Item.DescriptionLabel(this.DescriptionLabel, item);
		UiUtility.Item.EffectValueLabel(this.EffectValueLabel, item, this.EffectValueLabelFormat);
		UiUtility.Item.PointLabel(this.PointLabel, item);
		UiUtility.Item.WarningLabel(this.WarningLabel, item);
		UiUtility.Item.EnchantNameLabel(this.EnchantNameLabel, item);
		UiUtility.Item.EnchantEffectLabel(this.EnchantEffectLabel, item);
		UiUtility.Item.TypeLabel(this.TypeLabel, item);
	}

	public void Initialize(uint itemId, int count)
	{
		this.Initialize(new ItemData(itemId, count));
	}
}
