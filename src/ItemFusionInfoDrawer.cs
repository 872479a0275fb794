/*
 * Shows one fusion recipe: the finished item's icon, name and description, and for up to two
 * material slots how many the player holds against how many the chosen count needs, in a warning
 * colour when short. Initialize stores the recipe and the read-only flag, fills the fixed parts,
 * then resets the count to 1 through SetFusionCount, which recomputes the material colours and
 * "have/need" labels. The material, limit and maximum properties read playerData on every access,
 * so isFusion and FusionMax reflect the inventory at the moment they are queried. A slot whose
 * MasterItem is null is treated as not needed and as always satisfied.
 */
using UnityEngine;

public class ItemFusionInfoDrawer : AbstractWidget
{
	public UITexture Icon;
	public UILabel NameLabel;
	public UILabel DescriptionLabel;
	public UILabel CountLabel;
	public ItemInfoDrawer Material1Info;
	public UILabel Material1NumLabel;
	public ItemInfoDrawer Material2Info;
	public UILabel Material2NumLabel;

	/// <summary>
	/// Null until Initialize; FinishedItem, MaterialItem_1 and MaterialItem_2 dereference it
	/// without a check, so they must not be read before Initialize.
	/// </summary>
	private MasterItemFusion itemFusion;
	private bool isReadOnly = false;
	/// <summary>
	/// Multiplier for the per-fusion material amounts in needMaterialNum_1/_2; Initialize resets it
	/// to 1.
	/// </summary>
	private int fusionCount = 1;

	/// <summary>
	/// Rendered as held/needed, e.g. 3 held against 4 needed shows "3/4".
	/// </summary>
	private const string materialNumFormat = "{0}/{1}";

	public MasterItemFusion ItemFusion
	{
		get { return this.itemFusion; }
	}
	public MasterItem FinishedItem
	{
		get { return this.itemFusion.FinishedItem; }
	}
	public MasterItem MaterialItem_1
	{
		get { return this.itemFusion.MaterialItem_1; }
	}
	private int haveMaterialNum_1
	{
		get
		{
			// Returns 0 for an unused slot; the number label is blanked in that case anyway.
			return (this.IsNeedMaterial_1 ? this.playerData.CountItem(this.MaterialItem_1.Id) : 0);
		}
	}
	private int needMaterialNum_1
	{
		get
		{
			// Scales with the current count: MaterialNum_1 = 2 and fusionCount = 3 gives 6.
			return (this.IsNeedMaterial_1 ? this.itemFusion.MaterialNum_1 * this.fusionCount : 0);
		}
	}
	private bool isHaveMaterialItem_1
	{
		get
		{
			// Compares against needMaterialNum_1, so the answer changes with fusionCount; an
			// unused slot returns true so it never blocks IsHaveMaterialItem.
			return (this.IsNeedMaterial_1 ? (this.playerData.CountItem(this.itemFusion.MaterialItemId_1) >= this.needMaterialNum_1) : true);
		}
	}
	public bool IsNeedMaterial_1
	{
		get { return (this.MaterialItem_1 != null); }
	}

	public MasterItem MaterialItem_2
	{
		get { return this.itemFusion.MaterialItem_2; }
	}
	private int haveMaterialNum_2
	{
		get
		{
			return (this.IsNeedMaterial_2 ? this.playerData.CountItem(this.MaterialItem_2.Id) : 0);
		}
	}
	private int needMaterialNum_2
	{
		get
		{
			return (this.IsNeedMaterial_2 ? this.itemFusion.MaterialNum_2 * this.fusionCount : 0);
		}
	}
	public bool IsNeedMaterial_2
	{
		get { return (this.MaterialItem_2 != null); }
	}
	private bool isHaveMaterialItem_2
	{
		get
		{
			return (this.IsNeedMaterial_2 ? (this.playerData.CountItem(this.itemFusion.MaterialItemId_2) >= this.needMaterialNum_2) : true);
		}
	}

	public bool IsHaveMaterialItem
	{
		// Both slots must be satisfied for the current fusionCount.
		get { return (this.isHaveMaterialItem_1 && this.isHaveMaterialItem_2); }
	}

	public bool IsLimitStackItem
	{
		// Checks the stack limit for one more finished item; false before Initialize.
		get { return (this.itemFusion != null ? this.playerData.IsLimitStackItem(this.itemFusion.FinishedItemId, 1) : false); }
	}

	public bool IsReadOnly
	{
		get { return this.isReadOnly; }
	}
	
	public bool isFusion
	{
		// Fusion is allowed only when not read-only, every used material covers the current count,
		// and the finished item is not at its stack limit.
		get { return (!this.isReadOnly && this.IsHaveMaterialItem && !this.IsLimitStackItem); }
	}

	public int FusionCount
	{
		get { return this.fusionCount; }
	}
	public int FusionMax
	{
		get
		{
			// Starts from the finished item's remaining stack room, then each used material passes
			// its number of complete sets (held / per-fusion amount, e.g. 7 held at 2 each gives
			// 3; 0 when either is 0) with the running limit through UnityUtility.Range.
			int r = 0;
			// Returns 0 before Initialize or when the finished item is already at its stack limit.
			if(this.itemFusion != null && !this.IsLimitStackItem)
			{
				r = this.playerData.RemainingStackItem(this.FinishedItem.Id);

				if(this.IsNeedMaterial_1)
				{
					int a = this.playerData.CountItem(this.MaterialItem_1.Id);
					int b = this.itemFusion.MaterialNum_1;
					r = UnityUtility.Range(0, (a > 0 && b > 0) ? a / b : 0, r);
				}

				if(this.IsNeedMaterial_2)
				{
					int a = this.playerData.CountItem(this.MaterialItem_2.Id);
					int b = this.itemFusion.MaterialNum_2;
					r = UnityUtility.Range(0, (a > 0 && b > 0) ? a / b : 0, r);
				}
			}
			return r;
		}
	}

	public void Initialize(MasterItemFusion itemFusion, bool isReadOnly)
	{
		this.itemFusion = itemFusion;
		this.isReadOnly = isReadOnly;

		// When the recipe has no finished item, nothing is redrawn and the count is not reset, so
		// labels keep their previous content.
		if(this.FinishedItem != null)
		{
			if(this.Icon != null)
			{
				// The icon is hidden and its texture cleared before the new one is requested, so a
				// previous picture does not stay visible; UiUtility.Icon receives this widget as
				// its owner.
				this.Icon.enabled = false;
				this.Icon.mainTexture = null;
				UiUtility.Icon(this, this.Icon, this.FinishedItem.PictureName, AssetBundleManager.FileType.ItemTexture, false);

				// Items never cooked are drawn as a dark silhouette (black, alpha 50 of 255);
				// cooked ones are untinted white.
				this.Icon.color = (WorldData.Achievement.IsCooked(itemFusion.FinishedItemId) ? UnityUtility.MakeColor(255, 255, 255, 255) : UnityUtility.MakeColor(0, 0, 0, 50));
			}

			if(this.NameLabel != null)
			{
				this.NameLabel.text = this.FinishedItem.Name;
			}

			if(this.DescriptionLabel != null)
			{
				this.DescriptionLabel.text = GetKinsokuText(this.DescriptionLabel, this.FinishedItem.Description);
			}

			if(this.Material1Info != null)
			{
				// The material drawers get a count of 0 because held and needed amounts are shown
				// in the separate number labels; an unused slot is drawn as ItemData.None.
				if(this.IsNeedMaterial_1)
				{
					this.Material1Info.Initialize(new ItemData(this.MaterialItem_1.Id, 0));
				}
				else
				{
					this.Material1Info.Initialize(ItemData.None);
				}
			}

			if(this.Material2Info != null)
			{
				if(this.IsNeedMaterial_2)
				{
					this.Material2Info.Initialize(new ItemData(this.MaterialItem_2.Id, 0));
				}
				else
				{
					this.Material2Info.Initialize(ItemData.None);
				}
			}

			// The assignment inside the argument resets the stored count to 1 and then refreshes
			// all count-dependent labels.
			this.SetFusionCount(this.fusionCount = 1);
		}
	}

	/// <summary>
	/// Stores count as given, without clamping, and recomputes labels and colours from it; callers
	/// wanting a valid count must limit it themselves, e.g. by FusionMax.
	/// </summary>
	public void SetFusionCount(int count)
	{
		this.fusionCount = count;

		if(this.CountLabel != null)
		{
			this.CountLabel.text = this.fusionCount.ToString();
		}

		// Read-only mode never shows the warning colour, even when materials are short.
		Color color_1 = (this.isReadOnly || this.isHaveMaterialItem_1 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);
		Color color_2 = (this.isReadOnly || this.isHaveMaterialItem_2 ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor);


		if(this.Material1Info != null)
		{
			this.Material1Info.NameLabelColor = color_1;
		}

		if(this.Material2Info != null)
		{
			this.Material2Info.NameLabelColor = color_2;
		}


		if(this.Material1NumLabel != null)
		{
			// A null text empties the label for an unused slot.
			this.Material1NumLabel.text = (this.IsNeedMaterial_1 ? string.Format(ItemFusionInfoDrawer.materialNumFormat, this.haveMaterialNum_1, this.needMaterialNum_1) : null);
			this.Material1NumLabel.color = color_1;
		}

		if(this.Material2NumLabel != null)
		{
			this.Material2NumLabel.text = (this.IsNeedMaterial_2 ? string.Format(ItemFusionInfoDrawer.materialNumFormat, this.haveMaterialNum_2, this.needMaterialNum_2) : null);
			this.Material2NumLabel.color = color_2;
		}
	}
}
