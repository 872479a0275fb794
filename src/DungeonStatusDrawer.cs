/*
 * Heads-up display for one party member's name, HP and SP, redrawn every frame, plus a badge for
 * an active Regenerate or StatusBoost boost item. Each frame, reflesh writes the current boost
 * item id into statusLabelItemId. The callback added in Initialize shows the item and slides the
 * badge in for a nonzero id, or plays the slide in reverse for zero. The tween's finish handler
 * then hides the badge when no item is left.
 */
using UnityEngine;

public class DungeonStatusDrawer : AbstractWidget {

	private PartyManager.PartyData.PartyMember target;
	public PartyManager.PartyData.PartyMember Target { get { return target; } }

	public UILabel NameLabel;
	public UILabel HpLabel;
	public AbstractGauge HpGauge;
	public AbstractGauge SpGauge;
	public ItemInfoDrawer ItemInfoDrawerComp;
	public UISprite StatusBackGround;
	public TweenPosition Tween;

	public Color32 PoisonColor;
	public Color32 CursedColor;

	private PartyManager.PartyData partyData;
	private DungeonData dungeonData { get { return partyData.Data; } }

	private uint nowBoostItem = (uint)0;

	private ActionPropaty<uint> statusLabelItemId;

	private void OnDestroy() {
		// Clears the callbacks, whose closures capture this drawer's widgets.
		if(statusLabelItemId != null) { statusLabelItemId.RemoveAll(); }
	}

	private void Update() {
		reflesh(true);
	}

	public void Initialize(PartyManager.PartyData.PartyMember target) {
		this.target = target;

		// Only the first Initialize hides the badge; a later one keeps its current state and
		// replaces the callbacks.
		if(statusLabelItemId == null) {
			Tween.gameObject.SetActive(false);
			Tween.enabled = false;
		}

		partyData = WorldData.DungeonPartys.Find(HumanData.PlayerId);
		if(partyData != null) {
			if(ItemInfoDrawerComp != null) {
				if(statusLabelItemId == null) { statusLabelItemId = new ActionPropaty<uint>(0); }

				EventDelegate.Set(Tween.onFinished, new EventDelegate.Callback( () => {
					// A reverse slide that ends with id 0 leaves the badge hidden, while a forward
					// slide leaves it visible.
					Tween.gameObject.SetActive(statusLabelItemId.Value != 0);
					Tween.enabled = false;
				} ));

				statusLabelItemId.RemoveAll();
				statusLabelItemId.Add((uint id) => {
					if(id != 0) {
						ItemData item = new ItemData(id);
						// Regenerate items use PoisonColor for the background, and any other boost
						// uses CursedColor.
						StatusBackGround.color = (item.Type == ItemType.Regenerate ? PoisonColor : CursedColor);
						ItemInfoDrawerComp.Initialize(item);

						if(!Tween.gameObject.activeSelf){
							Tween.gameObject.SetActive(true);
							Tween.PlayForward();
						}
					} else {
						statusLabelItemId.DirectValue = 0;
						if(Tween.gameObject.activeSelf){
							Tween.enabled = true;
							Tween.PlayReverse();
						}
					}
				});

				reflesh(false);
			}
		}
	}

	private void reflesh(bool isAnimation) {
		// Nothing is drawn until Initialize has found the party and an ItemInfoDrawerComp, because
		// that is the only place statusLabelItemId is created.
		if(statusLabelItemId == null) { return; }

		if(NameLabel != null) {
			NameLabel.text = (target != null ? target.Name : null);
		}
		if(HpLabel != null) {
			HpLabel.text = (target != null ? target.NowHP.ToString() : null);
		}
		if(HpGauge != null) {
			if(target != null){
				int oldValue = (int)HpGauge.NowValue;
				// The gauge is updated only when the truncated current value differs from the
				// member's, so an animation is not restarted every frame.
				if(oldValue != target.NowHP) {
					HpGauge.SetValue(target.NowHP, target.MaxHP, isAnimation);
				}
			} else {
				HpGauge.gameObject.SetActive(false);
			}
		}
		if(SpGauge != null) {
			if(target != null){
				int oldValue = (int)SpGauge.NowValue;
				if(oldValue != target.NowSP) {
					SpGauge.SetValue(target.NowSP, target.MaxSP, isAnimation);
					// The SP gauge turns orange (247,148,29) when full and blue (47,111,191)
					// otherwise; the colour changes only together with a value change.
					SpGauge.SetSpriteColor(target.IsMaxSP ? UnityUtility.MakeColor(247, 148, 29, 255) : UnityUtility.MakeColor(47, 111, 191, 255));
				}
			} else {
				SpGauge.gameObject.SetActive(false);
			}
		}

		if(ItemInfoDrawerComp != null && partyData != null && statusLabelItemId != null) {
			// A Regenerate item takes priority over a StatusBoost one; with neither active, the id
			// is 0.
			ItemData item = dungeonData.GetBoostItem(ItemType.Regenerate);
			if(!item.IsExist) {
				item = dungeonData.GetBoostItem(ItemType.StatusBoost);
			}

			statusLabelItemId.Value = item.IsExist ? item.Id : 0;
		}
	}

	public void StatusButtonClick() {
	}
}
