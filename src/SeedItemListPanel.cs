/*
 * Lists the bag's seed items that can be planted in a given garden kind. Initialize stores the
 * kind normalized by GardenTypeExt.Kind, chooses the title from the raw type, and hands both to
 * the base list initializer. getItemList keeps a seed only when its stage-1 crop record matches
 * that kind.
 */
using System.Collections.Generic;
using System;


/// <summary>畑の苗アイテム使用パネル</summary>
public class SeedItemListPanel : ItemSelectListPanel
{
	private GardenType type;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( GardenType type, UseDelegate useDelegate )
	{
		// The filter uses this normalized kind, while the title check below compares the raw
		// argument.
		this.type = GardenTypeExt.Kind( type );

		string title;
		if ( type == GardenType.Garden ) {
			title = SystemTextExt.GetText( SystemText.GardenSeedSelectTitle );
		} else {
			title = SystemTextExt.GetText( SystemText.TitleSeedSelect );
		}
		Initialize(
			null,
			useDelegate,
			true,
			title,
			null,
			3
		);		
	}

	/// <summary>
	/// 表示するアイテムリストを取得
	/// </summary>
	protected override List<ItemData> getItemList() {
		List<ItemData> retItems = playerData.FindBagItemList (delegate(ItemData f) { return f.Type == ItemType.Seed; });
		if (retItems != null) {
			List<ItemData> temp = new List<ItemData> ();
			foreach (ItemData item in retItems) {
				// EffectValue is read as the crop id. For example, a seed with value 12 is checked
				// against crop 12 at stage 1, and seeds with no record are dropped.
				uint cropId = (uint)item.EffectValue;
				uint stage = 1;
				MasterCrop record = Master.GetCropRecord(cropId, stage);
				if (record != null) {
					if (GardenData.IsPlantType(record.GardenType, type)) {
						temp.Add (item);
					}
				}
			}
			return temp;
		}
		return null;
	}
}
