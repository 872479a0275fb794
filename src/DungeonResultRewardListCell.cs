/*
 * One row of the reward list. Initialize shows a closed box picked by treasure type and hides the
 * item icon, count and type badge. Open, called by the parent panel, swaps the box for the item
 * and fills in the count and badge. A click passes the reward to the parent panel so it can show
 * the details.
 */
using UnityEngine;

/// <summary>
/// The attribute makes Unity add an ArticleInfoDrawer whenever this cell is added, so the
/// GetComponent call in Initialize finds one.
/// </summary>
[RequireComponent(typeof(ArticleInfoDrawer))]
public class DungeonResultRewardListCell : AbstractListCell {

	public UITexture ItemIcon;
	public UISprite TreasureIcon;
	public UILabel NumLabel;
	public UISprite TypeIcon;
	public UILabel TypeLabel;

	/// <summary>
	/// Mission1Color tints the badge for weapons and skills, and Mission2Color tints it for items
	/// with the Mission attribute.
	/// </summary>
	public Color32 Mission1Color = new Color32(0xF2, 0xC2, 0x1C, 0xFF);
	public Color32 Mission2Color = new Color32(0xB0, 0xD6, 0xC6, 0xFF);

	private DungeonResultRewardPanel parentPanel;
	private RewardData reward;

	public void Initialize(DungeonResultRewardPanel parentPanel, RewardData reward) {
		this.parentPanel = parentPanel;
		this.reward = reward;

		ArticleInfoDrawer aiDrawer = GetComponent<ArticleInfoDrawer>();
		if(aiDrawer != null) {
			aiDrawer.Initialize(reward.Type, reward.Id, reward.Num);
		}

		if(TreasureIcon != null) {
			switch(reward.TreasureType){
				case RewardData.TreasureTypes.Monster:
				// Monster and Imu treasures share the enemy box icon; Normal and any other value
				// use the ordinary treasure box.
				case RewardData.TreasureTypes.Imu: {
					TreasureIcon.spriteName = AtlasImage.icon_enemybox.GetName();
				} break;
				case RewardData.TreasureTypes.Normal:
				default: {
					TreasureIcon.spriteName = AtlasImage.icon_treasurebox.GetName();
				} break;
			}
		}
		if(ItemIcon != null) {
			ItemIcon.gameObject.SetActive(false);
		}

		if(NumLabel != null) {
			NumLabel.text = null;
		}
		if(TypeIcon != null) {
			TypeIcon.gameObject.SetActive(false);
		}
		if(TypeLabel != null) {
			TypeLabel.text = null;
		}
	}

	public void Open() {
		if(ItemIcon != null) {
			ItemIcon.gameObject.SetActive(true);
		}
		if(TreasureIcon != null) {
			TreasureIcon.gameObject.SetActive(false);
		}
		if(NumLabel != null) {
			// Only item rewards show a count; other types leave the label empty, as Initialize set
			// it.
			if(reward.Type == ArticleType.Item) {
				NumLabel.text = reward.Num.ToString();
			}
		}

		bool isMission2 = false;
		if(reward.Type == ArticleType.Item) {
			MasterItem mi = Master.GetItemRecord(reward.Id);
			if(mi != null) {
				if(mi.Attribute == ItemAttribute.Mission) {
					isMission2 = true;
				}
			}
		}

		if(TypeIcon != null) {
			// The badge appears only for Mission items, weapons and skills; every other reward
			// keeps the badge that Initialize hid.
			if(isMission2 || reward.Type == ArticleType.Weapon || reward.Type == ArticleType.Skill) {
				TypeIcon.gameObject.SetActive(true);
				TypeIcon.color = (isMission2 ? Mission2Color : Mission1Color);
			}
		}
		if(TypeLabel != null) {
			string type = null;
			// Plain items and any type not listed here end up with a null label text.
			switch(reward.Type){
				case ArticleType.Item: {
					if(isMission2) {
						type = SystemText.Special.GetText();
					}
				} break;
				case ArticleType.Weapon: {
					type = SystemText.Weapon.GetText();
				} break;
				case ArticleType.Skill: {
					type = SystemText.Skill.GetText();
				} break;
			}

			TypeLabel.text = type;
		}
	}

	public override void OnClick() {
		base.OnClick();
		
		this.parentPanel.OpenRewardDetails(reward);
	}
}
