/*
 * Manages a human's inventory, its three equipment slots, and queries about partners, names,
 * titles and pregnancy. AddItem routes each change by item kind. Character-slot items and most
 * player items of category Ticket or above go to the shared User.Item list through
 * updateChargesItem. Arena tickets go to UserArenaData counters, and premium items go to
 * PremiumData. Lower-category items go to the bagItems dictionary, which is capped at limitBag;
 * when the bag is full, NPCs evict items to make room. UseItem checks IsUseItem, applies the
 * effect for the item's type, then consumes one unit through AddItem with count -1. Slot 0 (hand),
 * slot 1 (fishing bait) and slot 2 (move speed) live in equipItem, and removeEquipItem clears a
 * slot whenever an item's stored count reaches zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class HumanData : AnimalData
{
	/// <summary>
	/// Applies a signed delta to the user-wide UserItem record for item, saves through
	/// UserItemWriteRequest, and returns the new stored total. Example: holding 5 with count -7
	/// gives -2, which Range(0, 999) brings to 0; the equip slots are cleared and the record stays
	/// in the list with Count 0. When no record exists, only a positive count creates one;
	/// otherwise the method returns 0.
	/// </summary>
	private int updateChargesItem (MasterItem item, int count, bool chargesHttpBlockMode)
	{
		UserItem userItem;
		if (User.Item != null) {
			userItem = User.Item.Find ((UserItem f) => {
				return f.ItemId == item.Id;
			});
		} else {
			// Creates the list on first use so the Add below has a target.
			User.Item = new List<UserItem> ();
			userItem = null;
		}
		if (userItem != null) {
			// Keeps the original delta, because count is overwritten with the total before the use
			// check below.
			int addCount = count;
			count += userItem.Count;
			// Range(0, 999, count) bounds the new total to 0..999, the same ceiling the ticket
			// counters use.
			count = UnityUtility.Range (0, 999, count);
			userItem.Count = count;
			UserItemWriteRequest.SaveChages (chargesHttpBlockMode);
			// An item that runs out must not stay in any equipment slot.
			if (count == 0) {
				this.removeEquipItem (item.Id);
			}
			// changeBagChecker is incremented on every bag or user-item change in this file.
			this.changeBagChecker++;
			// Only a player's consumption, not a gain, is reported as a use.
			if (base.IsPlayer && addCount < 0) {
				ValbenixKPI.SendUse (ArticleType.Item, item.Id);
			}
			return count;
		}
		// A new record is created only for a positive count, and the item is marked discovered.
		if (count > 0) {
			count = UnityUtility.Range (0, 999, count);
			userItem = new UserItem (item.Id, count);
			User.Item.Add (userItem);
			UserItemWriteRequest.SaveChages (chargesHttpBlockMode);
			User.DiscoverItem (this, item.Id);
			this.changeBagChecker++;
			return count;
		}
		return 0;
	}

	/// <summary>
	/// Adds (positive count) or removes (negative count) units of item id what. It returns the
	/// resulting stored count, or the applied amount for ticket and premium items, and 0 when the
	/// change is refused. Unknown ids, NPCs that cannot hold the item, and a full player bag all
	/// yield 0.
	/// </summary>
	public int AddItem (uint what, int count, bool chargesHttpBlockMode = false)
	{
		MasterItem masterItem = Master.GetItemRecord (what);
		if (masterItem != null) {
			// Character-slot items held by the player or a dead PC skip the NPC checks and go
			// straight to the user item list.
			if (masterItem.Type == ItemType.CharacterSlot && this.IsCharacterSlotPlayer) {
				this.RefreshBagCache (false);
				return this.updateChargesItem (masterItem, count, chargesHttpBlockMode);
			}
			// NPCs accept nothing when not living, and never accept items flagged
			// IsMustNotHaveNPC.
			if (!base.IsPlayer && (!this.IsLiving || masterItem.IsMustNotHaveNPC)) {
				return 0;
			}
			this.RefreshBagCache (false);
			// For either of these two ids SetBadSmell runs whatever the sign of count.
			if (what == 962u || what == 961u) {
				this.SetBadSmell ();
			}
			if (base.IsPlayer && count > 0) {
				this.testItemBlink (what);
			}
			// A live player's premium item is never stored here. A positive count is bought
			// through PremiumData and reported, and count is returned either way.
			if (base.IsPlayer && !this.IsDeadViewPC && Master.IsPremium (masterItem.Id)) {
				if (count > 0) {
					PremiumData.Buy (masterItem.Id, count);
					ValbenixKPI.SendBuyPremium (masterItem.Id, count);
					return count;
				}
				return count;
			} else {
				// Items of category Ticket or above are handled only for a live player. For anyone
				// else the method falls through to return 0.
				if (masterItem.Category >= ArticleCategory.Ticket) {
					if (base.IsPlayer && !this.IsDeadViewPC) {
						if (masterItem.Category == ArticleCategory.Ticket) {
							if (count > 0) {
								if (masterItem.Id == 4700u) {
									// Caps the counter at 999. With 995 tickets and count 10,
									// count becomes 4. Negative counts skip these four ids and are
									// returned unchanged.
									count = Math.Min (count, 999 - UserArenaData.CountTickets);
									if (count > 0) {
										UserArenaData.AddTicket (count);
										ValbenixKPI.SendTicket (masterItem.Id, count, UserArenaData.CountTickets);
									}
								} else if (masterItem.Id == 4702u) {
									count = Math.Min (count, 999 - UserArenaData.CountComplimentary);
									if (count > 0) {
										UserArenaData.AddComplimentary (count);
										ValbenixKPI.SendTicket (masterItem.Id, count, UserArenaData.CountComplimentary);
									}
								} else if (masterItem.Id == 4701u) {
									count = Math.Min (count, 999 - UserArenaData.CountPreferential);
									if (count > 0) {
										UserArenaData.AddPreferential (count);
										ValbenixKPI.SendTicket (masterItem.Id, count, UserArenaData.CountPreferential);
									}
								} else if (masterItem.Id == 4703u) {
									count = Math.Min (count, 999 - UserArenaData.CountExperience);
									if (count > 0) {
										UserArenaData.AddFreeExperienceTicket (count);
										ValbenixKPI.SendTicket (masterItem.Id, count, UserArenaData.CountExperience);
									}
								}
							}
							// This id accepts both signs. A gain is capped at 999 minus the
							// current stock, and a loss at the current stock. Example: holding 3
							// with count -5 gives -3, leaving 0.
							if (masterItem.Id == 4603u && count != 0) {
								if (count > 0) {
									count = Math.Min (count, 999 - UserArenaData.CountAnnihilation);
									if (count < 0) {
										count = 0;
									}
								} else if (count < 0) {
									count = -Math.Min (-count, UserArenaData.CountAnnihilation);
								}
								if (count != 0) {
									UserArenaData.AddAnnihilation (count);
									ValbenixKPI.SendTicket (masterItem.Id, count, UserArenaData.CountAnnihilation);
								}
							}
							// Ticket-category items return the applied delta, not a stored total.
							return count;
						}
						// Other categories at or above Ticket use the shared user item list.
						return this.updateChargesItem (masterItem, count, chargesHttpBlockMode);
					}
				} else {
					// Created on first use, so the null check that follows always passes.
					if (this.bagItems == null) {
						this.bagItems = new Dictionary<uint, int> ();
					}
					if (this.bagItems != null) {
						// For an existing entry, the delta is added and bounded to 0..999.
						// Example: 3 held with count -1 stores 2 and returns 2. At zero the entry
						// is removed and any slot holding it is cleared.
						if (this.bagItems.ContainsKey (what)) {
							count += this.bagItems [what];
							count = UnityUtility.Range (0, 999, count);
							if (count == 0) {
								this.bagItems.Remove (what);
								this.removeEquipItem (what);
							} else {
								this.bagItems [what] = count;
							}
							// AnimalData.changeFlag is a static flag, raised here alongside the
							// per-instance counter.
							AnimalData.changeFlag = true;
							this.changeBagChecker++;
							return count;
						}
						// An id not yet in the bag can only be added with a positive count; a
						// negative count for it returns 0.
						if (count > 0) {
							// A full bag refuses the player outright. An NPC instead picks items
							// to evict before the capacity check is repeated below.
							if (this.bagItems.Count >= this.limitBag) {
								if (base.IsPlayer) {
									return 0;
								}
								// Eviction candidates are bag entries with a positive quantity and
								// a known master record.
								List<MasterItem> list = new List<MasterItem> ();
								foreach (KeyValuePair<uint,int> keyValuePair in this.bagItems) {
									if (keyValuePair.Value > 0) {
										MasterItem itemRecord = Master.GetItemRecord (keyValuePair.Key);
										if (itemRecord != null) {
											list.Add (itemRecord);
										}
									}
								}
								// First choice: evict every candidate flagged IsMustNotHaveNPC.
								List<MasterItem> list2 = new List<MasterItem> ();
								foreach (MasterItem current in list) {
									if (current.IsMustNotHaveNPC) {
										list2.Add (current);
									}
								}
								if (list2.Count <= 0) {
									// Otherwise, for each of these types held more than once, only
									// the highest id is kept. Example: two Trap items with ids
									// 3001 and 3005 sort to [3005, 3001], and 3001 is evicted.
									ItemType[] array = new ItemType[] {
										ItemType.Amulet,
										ItemType.Trap,
										ItemType.EnemyAvoid,
										ItemType.TrapAvoid,
										ItemType.StatusBoost,
										ItemType.ExpBoost
									};
									ItemType[] array2 = array;
									for (int i = 0; i < array2.Length; i++) {
										ItemType type = array2 [i];
										List<MasterItem> list3 = list.FindAll ((MasterItem f) => {
											return f.Type == type;
										});
										if (list3 != null && list3.Count > 1) {
											list3.Sort ((MasterItem x, MasterItem y) => {
												return (int)(y.Id - x.Id);
											});
											for (int j = 1; j < list3.Count; j++) {
												list2.Add (list3 [j]);
											}
										}
									}
								}
								// If no rule matched, one candidate is picked at random.
								if (list2.Count <= 0 && list.Count > 0) {
									list2.Add (list [UnityUtility.RangeRandom (0, list.Count)]);
								}
								if (list2.Count > 0) {
									foreach (MasterItem current2 in list2) {
										this.bagItems.Remove (current2.Id);
										this.removeEquipItem (current2.Id);
										AnimalData.changeFlag = true;
										this.changeBagChecker++;
									}
								}
							}
							// Capacity is checked again after eviction. If nothing could be
							// evicted the bag is still full and the call returns 0.
							if (this.bagItems.Count < this.limitBag) {
								count = UnityUtility.Range (0, 999, count);
								this.bagItems [what] = count;
								AnimalData.changeFlag = true;
								this.changeBagChecker++;
								// Discovery is recorded only for the player and only for a nonzero
								// id.
								if (base.IsPlayer && what != 0u) {
									User.DiscoverItem (this, what);
								}
								return count;
							}
						}
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Forwards an ItemData's id and count; an item that does not exist adds nothing and returns 0.
	/// </summary>
	public int AddItem (ItemData item)
	{
		if (item.IsExist) {
			return this.AddItem (item.Id, item.Count, false);
		}
		return 0;
	}

	/// <summary>
	/// An item with none of the Baby, Child, Adult or Imu flags is allowed for everyone. Otherwise
	/// the human's life stage must match one of the item's stage flags. An item carrying only Imu
	/// matches no branch and returns false.
	/// </summary>
	public override bool TestItemFlag (MasterItem what)
	{
		if (!what.TestFlag (MasterItem.Flags.Baby | MasterItem.Flags.Child | MasterItem.Flags.Adult | MasterItem.Flags.Imu)) {
			return true;
		}
		if (what.TestFlag (MasterItem.Flags.Adult) && this.IsAdult) {
			return true;
		}
		if (what.TestFlag (MasterItem.Flags.Child) && this.IsChild) {
			return true;
		}
		if (what.TestFlag (MasterItem.Flags.Baby) && this.IsBaby) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Decides whether this human may use the item now. It requires a non-null item, at least one
	/// held unit when checkHave is set, and a passing TestItemFlag. NPCs are barred from
	/// Ticket-category items and above. The remaining rules depend on the item type, and any case
	/// not listed returns false.
	/// </summary>
	public bool IsUseItem (MasterItem what, bool checkHave = true)
	{
		if (what != null && (!checkHave || this.CountItem (what.Id) > 0) && this.TestItemFlag (what)) {
			if (!base.IsPlayer && what.Category >= ArticleCategory.Ticket) {
				return false;
			}
			switch (what.Type) {
			case ItemType.Costume:
				return this.IsCanEquipCostume (what.Id);
			case ItemType.Accessory:
				return true;
			case ItemType.Dye:
				// A dye counts as usable only if it would actually change the current hair colour.
				return this.CustomHairColor != getDyeColor (what);
			case ItemType.Barber:
			case ItemType.FishingBait:
			case ItemType.Perfume:
			case ItemType.Toy:
			case ItemType.Personality:
			case ItemType.FatigueRecovery:
				return true;
			case ItemType.Skip:
			case ItemType.Summons:
			case ItemType.MoveSpeed:
				return base.IsPlayer;
			case ItemType.CharacterSlot:
				return this.IsCharacterSlotPlayer;
			default:
				// Lunch items need a baby or a standing human; in any other state they fall
				// through to false.
				if (what.IsLunch) {
					if (this.IsBaby || this.IsStanding) {
						return true;
					}
				} else {
					int id = (int)what.Id;
					// Id 2210 is usable only while stinking, matching UseItem's ResetSmell for it.
					// Ids 2501 and 2502 are player-only, and any other id here is unusable.
					if (id != 2210) {
						switch (id) {
						case 2501:
							return base.IsPlayer;
						case 2502:
							return base.IsPlayer;
						}
					} else {
						return this.IsStinking;
					}
				}
				break;
			}
		}
		return false;
	}

	public bool IsUseItem(uint what, bool checkHave = true)
	{
		return this.IsUseItem (Master.GetItemRecord (what), checkHave);
	}

	/// <summary>
	/// Treats a dead PC like the player, so character-slot items stay usable after the player
	/// character dies.
	/// </summary>
	public bool IsCharacterSlotPlayer {
		get {

			if (base.IsPlayer || this.IsDeadPC) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Applies the item's effect and returns true if it took effect. Only then is a non-equipment
	/// item consumed and the view given feedback.
	/// </summary>
	public bool UseItem (MasterItem what)
	{
		bool flag = false;
		if (this.IsUseItem (what, true)) {
			// For a visible human, a bag-attribute item is first moved into the hand so the model
			// shows what is being used.
			if (base.IsView && this.HandItemId != what.Id && what.Attribute == ItemAttribute.Bag) {
				this.SetHandItem (what.Id, true);
			}
			// These id and lunch checks run before the type switch, so matching items never reach
			// it.
			if (what.Id == 4300u) {
				flag = this.EatItem (what);
			} else if (what.Id == 2210u) {
				this.ResetSmell ();
				flag = true;
			} else if (what.TestFlag (MasterItem.Flags.Lunch)) {
				flag = this.EatItem (what);
			} else {
				switch (what.Type) {
				case ItemType.Costume:
					flag = this.SetCostume (what.Id);
					break;
				case ItemType.Accessory:
					flag = this.SetAccessory (what.Id, true);
					break;
				case ItemType.Barber:
					// Barber items only restyle NPCs, at random. For the player flag stays false,
					// so nothing is consumed.
					if (!base.IsPlayer) {
						AppearanceData.HairType style = (AppearanceData.HairType)UnityUtility.RangeRandom (0, 8);
						flag = this.ChangeHairStyle (style);
					}
					break;
				case ItemType.Dye:
					flag = this.ChangeHairColor (getDyeColor (what));
					break;
				case ItemType.FishingBait:
					this.SetFishingBaitItem (what.Id);
					flag = true;
					break;
				case ItemType.MoveSpeed:
					this.SetMoveSpeedItem (what.Id);
					flag = true;
					break;
				case ItemType.Perfume:
					this.IncPerfume ();
					if (base.IsPlayer) {
						WorldData.SaveData.AddBoostCharmPC ((int)what.EffectValue);
					}
					flag = true;
					break;
				case ItemType.Toy:
					this.useToy (what);
					flag = true;
					break;
				case ItemType.Summons:
					// EffectValue is scaled by 60 before being passed to ResetBoost. The
					// achievement is granted only when the reset succeeds.
					flag = WorldData.SaveData.ResetBoost (what.EffectValue * 60f, true);
					if (flag) {
						this.CompleteAchievement (AchievementData.Kind.Summon);
					}
					break;
				case ItemType.Skip:
					if (base.IsPlayer) {
						flag = WorldData.AddSkipCount ((int)what.EffectValue);
					}
					break;
				case ItemType.Amulet:
					flag = false;
					break;
				case ItemType.CharacterSlot:
					if (this.IsCharacterSlotPlayer) {
						flag = WorldData.SaveData.AddLimitSlot ((int)what.EffectValue);
					}
					break;
				case ItemType.FatigueRecovery:
					// Negates EffectValue so the item lowers fatigue.
					this.AddFatigue ((int)what.EffectValue * -1);
					flag = true;
					break;
				}
			}
			if (flag) {
				// Equipment is kept. Anything else loses one unit through AddItem, which also
				// clears equip slots when the count hits zero.
				if (!what.IsEquipment) {
					this.AddItem (what.Id, -1, false);
				}
				// Sounds, model reloads and effects play only for a viewed human, and the hand
				// item is refreshed afterwards in every such case.
				if (base.IsView) {
					switch (what.Type) {
					case ItemType.Costume:
						base.ViewObject.ReloadModel ();
						GameSystem.Instance.AudioManager.PlaySE ("se_dressdo");
						break;
					case ItemType.Barber:
						GameSystem.Instance.AudioManager.PlaySE ("se_hairdo");
						break;
					case ItemType.Dye:
						this.HumanObject.UpdateHairColor ();
						break;
					case ItemType.Perfume:
						GameSystem.Instance.AudioManager.PlaySE ("se_perfumedo");
						break;
					case ItemType.Skip:
						GameSystem.Instance.AudioManager.PlaySE ("se_skipcharge");
						break;
					case ItemType.FatigueRecovery:
						Effect effect = Effect.Create ("trap_2", 10, null);
						if (effect != null) {
							effect.transform.parent = base.ViewObject.transform;
							effect.transform.position = base.ViewObject.transform.position;
						}
						break;
					}
					this.HumanObject.UpdateHandItem ();
				}
			}
		}
		return flag;
	}

	public bool UseItem(uint what)
	{
		return this.UseItem (Master.GetItemRecord (what));
	}

	public bool UseHandItem ()
	{
		return this.UseItem (this.HandItemId);
	}

	/// <summary>
	/// Maps the four toy ids to their actions. Any other toy id does nothing, yet UseItem still
	/// reports success and consumes it.
	/// </summary>
	private void useToy (MasterItem toy)
	{
		if (toy.Id == 4301u) {
			this.UseToyA ();
		} else if (toy.Id == 4302u) {
			this.UseToyB ();
		} else if (toy.Id == 4303u) {
			this.UseToyC ();
		} else if (toy.Id == 4304u) {
			this.UseToyD ();
		}
	}

	/// <summary>
	/// The player always receives the InitializePC_1 distribution. An NPC receives a random
	/// category drawn by RangeRandom(1, 17).
	/// </summary>
	public void AddInitialItem ()
	{
		MasterDistribution.CategoryIDs cate;
		if (base.IsPlayer) {
			cate = MasterDistribution.CategoryIDs.InitializePC_1;
		} else {
			cate = (MasterDistribution.CategoryIDs)UnityUtility.RangeRandom (1, 17);
		}
		WorldData.Companys.Distribution (this, cate, false);
	}

	/// <summary>
	/// Returns the item id in a slot, or 0 for a missing array or an out-of-range index. NPCs see 0
	/// instead of any Ticket-category item or above.
	/// </summary>
	private uint getEquipItem (int type)
	{
		if (this.equipItem != null && type >= 0 && type < this.equipItem.Length) {
			uint num = this.equipItem [type];
			if (num != 0u && !base.IsPlayer) {
				MasterItem itemRecord = Master.GetItemRecord (num);
				if (itemRecord != null && itemRecord.Category >= ArticleCategory.Ticket) {
					return 0u;
				}
			}
			return num;
		}
		return 0u;
	}

	/// <summary>
	/// Writes a slot only when the value changes, and only to clear it or to hold an item this
	/// human has. Older or missing arrays are grown to 3 slots, copying the existing entries.
	/// </summary>
	private void setEquipItem (int type, uint what)
	{
		if (this.getEquipItem (type) != what && (what == 0u || this.IsHaveItem (what))) {
			int num = 3;
			if (this.equipItem == null) {
				this.equipItem = new uint[num];
			} else if (this.equipItem.Length < num) {
				uint[] array = new uint[num];
				for (int i = 0; i < num; i++) {
					array [i] = ((i >= this.equipItem.Length) ? 0u : this.equipItem [i]);
				}
				this.equipItem = array;
			}
			this.equipItem [type] = what;
			AnimalData.changeFlag = true;
		}
	}

	/// <summary>
	/// Clears each of the three slots that holds the item. Id 0 means empty, so it is ignored.
	/// </summary>
	private void removeEquipItem (uint what)
	{
		if (this.equipItem != null && what != 0u) {
			for (int i = 0; i < 3; i++) {
				if (this.getEquipItem (i) == what) {
					this.setEquipItem (i, 0u);
				}
			}
		}
	}

	public uint HandItemId {
		get {
			return this.getEquipItem (0);
		}
	}

	/// <summary>
	/// Builds the hand item with its current count. If the item can no longer be held, the getter
	/// clears the hand slot as a side effect and returns ItemData.None.
	/// </summary>
	public ItemData HandItem {
		get {
			uint handItemId = this.HandItemId;
			if (handItemId > 0u) {
				ItemData itemData = new ItemData (handItemId, this.CountItem (handItemId));
				if (this.IsCanHandItem (itemData)) {
					return itemData;
				}
				this.RemoveHandItem (true);
			}
			return ItemData.None;
		}
	}

	public ItemType HandItemType {
		get {
			return this.HandItem.Type;
		}
	}

	/// <summary>
	/// A hand item must exist, be held, and have the Bag attribute.
	/// </summary>
	public bool IsCanHandItem (ItemData item)
	{
		return item.IsExist && this.IsHaveItem (item.Id) && item.Attribute == ItemAttribute.Bag;
	}

	public bool SetHandItem (uint itemId, bool isUpdateObject = true)
	{
		// Id 0 means empty the hand; any other id is looked up in the bag.
		ItemData item = (itemId != 0u) ? this.FindBagItem (itemId) : ItemData.None;
		return this.SetHandItem (item, isUpdateObject);
	}

	public bool SetHandItem (ItemData item, bool isUpdateObject = true)
	{
		// Clearing the hand is always allowed. Any other item must pass IsCanHandItem.
		if (item.Id == 0u || this.IsCanHandItem (item)) {
			this.setEquipItem (0, item.Id);
			if (isUpdateObject && this.HumanObject != null) {
				this.HumanObject.UpdateHandItem ();
			}
			return true;
		}
		return false;
	}

	public void RemoveHandItem (bool isUpdateObject = true)
	{
		this.SetHandItem (0u, isUpdateObject);
	}

	public ItemData FishingBaitItem {
		get {
			uint num = this.getEquipItem (1);
			return (num <= 0u) ? ItemData.None : new ItemData (num, this.CountItem (num));
		}
	}

	public uint FishingBaitItemId {
		get {
			return this.getEquipItem (1);
		}
	}

	public void SetFishingBaitItem (uint itemId)
	{
		this.setEquipItem (1, itemId);
	}

	public ItemData MoveSpeedItem {
		get {
			uint num = this.getEquipItem (2);
			// The cached ItemData is rebuilt only when the slot's id changes.
			if (this.cacheMoveSpeedItem.Id != num) {
				this.cacheMoveSpeedItem = ((num <= 0u) ? ItemData.None : new ItemData (num, this.CountItem (num)));
			}
			return this.cacheMoveSpeedItem;
		}
	}

	public uint MoveSpeedItemId {
		get {
			return this.getEquipItem (2);
		}
	}

	public void SetMoveSpeedItem (uint itemId)
	{
		this.setEquipItem (2, itemId);
	}

	/// <summary>
	/// Falls back to AreaName.unknown when the human has no family.
	/// </summary>
	public override AreaName HomeArea {
		get {
			FamilyData familys = this.Familys;
			if (familys != null) {
				return familys.HomeArea;
			}
			return AreaName.unknown;
		}
	}

	public AreaName FarmArea {
		get {
			return WorldData.FarmDatas.Find (this, GardenType.Wheat);
		}
	}

	/// <summary>
	/// Derives the bed area from the home area's enum name. A name ending in "1F" is rewritten to
	/// end in "2F" and parsed back into an AreaName; any other home is its own bed area.
	/// </summary>
	public override AreaName BedArea {
		get {
			string text = this.HomeArea.ToString ();
			if (!string.IsNullOrEmpty (text)) {
				int length = text.Length;
				if (length > 2) {
					int num = length - 2;
					string a = text.Substring (num);
					if (a == "1F") {
						string str = text.Substring (0, num);
						text = str + "2F";
						return EnumUtility.Parse<AreaName> (text);
					}
				}
			}
			return this.HomeArea;
		}
	}

	/// <summary>
	/// Picks the closest partner: husband first, then fiance, then lover.
	/// </summary>
	public HumanData GetAllLover {
		get {
			HumanData humanData = this.GetHusband;
			if (humanData == null) {
				humanData = this.GetFiance;
				if (humanData == null) {
					humanData = this.GetLover;
				}
			}
			return humanData;
		}
	}

	public HumanData GetHusband {
		get {
			HumanData humanData = WorldData.FindHuman (this.Profile.HusbandID);
			if (humanData != null) {
				return humanData;
			}
			return null;
		}
	}

	/// <summary>
	/// Returns null whenever a husband exists; otherwise returns the first existing human friend
	/// marked as a lover.
	/// </summary>
	public HumanData GetLover {
		get {
			HumanData humanData = this.GetHusband;
			if (humanData == null && this.ListFriends != null) {
				FriendInfo[] listFriends = this.ListFriends;
				for (int i = 0; i < listFriends.Length; i++) {
					FriendInfo friendInfo = listFriends [i];
					if (friendInfo.IsExist && friendInfo.Data != null && friendInfo.Data.IsHuman && friendInfo.IsLover) {
						return friendInfo.Data.GetHuman;
					}
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Gives the MyLabel of the first friend entry that is a husband, fiance or lover, or null if
	/// there is none.
	/// </summary>
	public string LoversLabel {
		get {
			if (this.ListFriends != null) {
				FriendInfo[] listFriends = this.ListFriends;
				for (int i = 0; i < listFriends.Length; i++) {
					FriendInfo friendInfo = listFriends [i];
					if (friendInfo.IsHusband || friendInfo.IsFiance || friendInfo.IsLover) {
						return friendInfo.MyLabel;
					}
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Formats the name plate from the saved NamePlate setting. FamilyName shows the family name
	/// alone. OldFullName puts the given name first, and JapFullName puts the family name first.
	/// Any other setting shows only the given name.
	/// </summary>
	public string AutoName {
		get {
			GameSystem.LocalSaveData.NameType namePlate = GameSystem.Instance.SaveDataInfo.NamePlate;
			switch (namePlate) {
			case GameSystem.LocalSaveData.NameType.FamilyName:
				return this.FamilyName;
			default:
				if (namePlate == GameSystem.LocalSaveData.NameType.OldFullName) {
					return string.Format (SystemTextExt.GetText (SystemText.FullNameFormat), this.Name, this.FamilyName);
				}
				if (namePlate != GameSystem.LocalSaveData.NameType.JapFullName) {
					return this.Name;
				}
				return string.Format (SystemTextExt.GetText (SystemText.FullNameFormat), this.FamilyName, this.Name);
			}
		}
	}

	/// <summary>
	/// Always produces a full name. The family name comes first under the FamilyName and
	/// JapFullName settings, and the given name comes first otherwise.
	/// </summary>
	public string AutoNameLong {
		get {
			GameSystem.LocalSaveData.NameType namePlate = GameSystem.Instance.SaveDataInfo.NamePlate;
			if (namePlate != GameSystem.LocalSaveData.NameType.FamilyName) {
				if (namePlate != GameSystem.LocalSaveData.NameType.JapFullName) {
					return string.Format (SystemTextExt.GetText (SystemText.FullNameFormat), this.Profile.Name, this.FamilyName);
				}
			}
			return string.Format (SystemTextExt.GetText (SystemText.FullNameFormat), this.FamilyName, this.Profile.Name);
		}
	}

	public override string PlateName {
		get {
			return this.AutoName;
		}
	}

	public string FamilyName {
		get {
			return this.Profile.FamilyName;
		}
	}

	public override string FullName {
		get {
			return this.Profile.FullName;
		}
	}

	/// <summary>
	/// True for a crowned king, or for the spouse of a king once crowned. If the husband is a king
	/// who is not yet crowned, this returns false without checking the title. Otherwise the
	/// KingHusbandOld title decides.
	/// </summary>
	private bool isMajesty {
		get {
			if (this.IsKing && WorldData.SaveData.KingData.IsCoronation) {
				return true;
			}
			HumanData humanData = this.GetHusband;
			if (humanData != null && humanData.IsKing) {
				return WorldData.SaveData.KingData.IsCoronation;
			}
			return this.IsHandTitle (JobTitle.Index.KingHusbandOld);
		}
	}

	/// <summary>
	/// True for the king, the recorded successor, or a holder of KingChildOld. A royal counts when
	/// unmarried, or when the husband is the king or the successor.
	/// </summary>
	private bool isHighness {
		get {
			if (this.IsKing || WorldData.SaveData.KingData.SuccessorId == this.ManId || this.IsHandTitle (JobTitle.Index.KingChildOld)) {
				return true;
			}
			if (this.IsRoyal) {
				HumanData humanData = this.GetHusband;
				if (humanData != null) {
					if (humanData.IsKing || WorldData.SaveData.KingData.SuccessorId == humanData.ManId) {
						return true;
					}
				} else {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// True only when this human is the current leader of the companies.
	/// </summary>
	private bool isExcellency {
		get {
			return WorldData.Companys.Leaders.Leader != null && WorldData.Companys.Leaders.Leader.ManId == this.ManId;
		}
	}

	public override string Name {
		get {
			return this.Profile.Name;
		}
	}

	public bool RenameBaby (string newName)
	{
		return this.Profile.BabyRename (newName);
	}

	public bool IsEngaged {
		get {
			return this.GetFiance != null;
		}
	}

	public bool IsPregnancy {
		get {
			return this.chkHumanFlags (HumanData.humanFlags.Pregnant);
		}
	}

	public bool IsHaveBaby {
		get {
			return this.chkHumanFlags (HumanData.humanFlags.HaveBaby);
		}
	}

	/// <summary>
	/// Records this human in TodayBorn and updates the lasting effect before turning off simple
	/// saving.
	/// </summary>
	public void SetHaveBaby ()
	{
		AnimalData.changeFlag = true;
		this.setHumanFlags (HumanData.humanFlags.HaveBaby);
		WorldData.SaveData.TodayBorn = new ManID (this);
		this.updatePermanencyEffect ();
		this.setDisableSimleSavePC ();
	}

	public void ClrHaveBaby ()
	{
		AnimalData.changeFlag = true;
		this.clrHumanFlags (HumanData.humanFlags.HaveBaby);
		this.updatePermanencyEffect ();
	}

	public bool IsCriticalCondition {
		get {
			return this.chkHumanFlags (HumanData.humanFlags.Dangerously);
		}
	}

	public void SetCriticalCondition ()
	{
		this.setHumanFlags (HumanData.humanFlags.Dangerously);
		AnimalData.changeFlag = true;
		this.updatePermanencyEffect ();
	}

	/// <summary>
	/// Clears the day's pregnancy record, which IsEnablePregnancy otherwise treats as a block for
	/// everyone.
	/// </summary>
	public static void ResetDailyPregnancy ()
	{
		WorldData.SaveData.PregnancyTodayID = 0u;
	}

	public bool IsHomeRestraint {
		get {
			// Being in a Fomos area lifts the restraint. Otherwise a critical condition always
			// restrains, and a new baby restrains from Night onward.
			return !AreaData.IsFomosArea (base.NowArea) && (this.IsCriticalCondition || (this.IsHaveBaby && WorldData.SaveData.Today.ValueHour >= GameDate.Hour.Night));
		}
	}

	/// <summary>
	/// Requires that no pregnancy has been recorded today, that neither partner is pregnant, has a
	/// new baby or is in critical condition, and that a husband exists. humanData3 is the male
	/// partner and humanData2 the female. If either partner is king, only the female must be over 2
	/// years. Otherwise the male must be over 2 years and the female over 6.
	/// </summary>
	public bool IsEnablePregnancy {
		get {
			if (WorldData.SaveData.PregnancyTodayID != 0u) {
				return false;
			}
			if (this.IsPregnancy || this.IsCriticalCondition) {
				return false;
			}
			HumanData humanData = this.GetHusband;
			if (humanData == null) {
				return false;
			}
			if (humanData.IsHaveBaby || humanData.IsCriticalCondition) {
				return false;
			}
			HumanData humanData2;
			HumanData humanData3;
			if (this.IsMale) {
				humanData3 = this;
				humanData2 = humanData;
			} else {
				humanData2 = this;
				humanData3 = humanData;
			}
			if (this.IsKing || humanData.IsKing) {
				if (!humanData2.IsLifeOver2Year) {
					return false;
				}
			} else {
				if (!humanData3.IsLifeOver2Year) {
					return false;
				}
				if (!humanData2.IsLifeOver6Year) {
					return false;
				}
			}
			return true;
		}
	}

	public bool IsEnaChild {
		get {
			return this.TestTitles (HumanData.Titles.EnaChild);
		}
	}

	/// <summary>
	/// Does nothing if the title is already held, so the achievement is granted only once.
	/// </summary>
	public void SetEnaChild ()
	{
		if (this.TestTitles (HumanData.Titles.EnaChild)) {
			return;
		}
		AnimalData.changeFlag = true;
		this.SetTitles (HumanData.Titles.EnaChild);
		this.CompleteAchievement (AchievementData.Kind.EnaChild);
	}

	public bool IsDragonSlayer {
		get {
			return this.TestTitles (HumanData.Titles.DragonSlayer);
		}
	}

	/// <summary>
	/// Has no already-held guard, so each call writes history and runs the dragon-slayer
	/// distribution again.
	/// </summary>
	public void SetDragonSlayer ()
	{
		WorldData.SetDisableSimleSavePC ();
		AnimalData.changeFlag = true;
		this.SetTitles (HumanData.Titles.DragonSlayer);
		WorldData.History.AddHistoryString (HistoryData.Kind.LoseDragon, this.FullName, null);
		WorldData.Companys.DistributionByDragonSlayer (this);
		this.CompleteAchievement (AchievementData.Kind.DragonSlayer);
	}

	/// <summary>
	/// Comparison delegates for List.Sort. Each returns a plain difference, so the sign gives the
	/// order. The Age pair compares BirthDay.Value in reverse of its name, with Ascending putting
	/// the larger value first. The ManId pair casts an unsigned difference to int.
	/// </summary>
	public static int SortAgeAscendingOrder (HumanData x, HumanData y)
	{
		return y.BirthDay.Value - x.BirthDay.Value;
	}

	public static int SortAgeDescendingOrder (HumanData x, HumanData y)
	{
		return x.BirthDay.Value - y.BirthDay.Value;
	}

	public static int SortOlderAscendingOrder (HumanData x, HumanData y)
	{
		return (int)(x.ManId - y.ManId);
	}

	public static int SortOlderDescendingOrder (HumanData x, HumanData y)
	{
		return (int)(y.ManId - x.ManId);
	}

	public static int SortAgilityAscendingOrder (HumanData x, HumanData y)
	{
		return x.AgilityNow - y.AgilityNow;
	}

	public static int SortAgilityDescendingOrder (HumanData x, HumanData y)
	{
		return y.AgilityNow - x.AgilityNow;
	}

	public static int SortStrengthAscendingOrder (HumanData x, HumanData y)
	{
		return x.StrengthNow - y.StrengthNow;
	}

	public static int SortStrengthDescendingOrder (HumanData x, HumanData y)
	{
		return y.StrengthNow - x.StrengthNow;
	}

	public static int SortSpiritAscendingOrder (HumanData x, HumanData y)
	{
		return x.SpiritNow - y.SpiritNow;
	}

	public static int SortSpiritDescendingOrder (HumanData x, HumanData y)
	{
		return y.SpiritNow - x.SpiritNow;
	}

	public static int SortJobPointYearAscendingOrder (HumanData x, HumanData y)
	{
		return x.jobPoint.Local - y.jobPoint.Local;
	}

	public static int SortJobPointYearDescendingOrder (HumanData x, HumanData y)
	{
		return y.jobPoint.Local - x.jobPoint.Local;
	}

	public static int SortExplorePointYearAscendingOrder (HumanData x, HumanData y)
	{
		return x.ExplorePoint.Local - y.ExplorePoint.Local;
	}

	public static int SortExplorePointYearDescendingOrder (HumanData x, HumanData y)
	{
		return y.ExplorePoint.Local - x.ExplorePoint.Local;
	}

	public override bool IsCanEngagement {
		get {
			return this.IsAdult && !this.IsTraveler && !this.IsTemple && this.IsSingle;
		}
	}

	/// <summary>
	/// Only the first friend entry's rank is checked: a rank of Fiance or above there blocks a new
	/// lover.
	/// </summary>
	public override bool IsCanLover {
		get {
			if (this.IsAdult) {
				if (this.ListFriends != null && this.ListFriends.Length > 0 && this.ListFriends [0].Rank >= FriendRank.Fiance) {
					return false;
				}
				return true;
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// False when married, or when you is not of sex Isei; otherwise the friend entry's lover flag
	/// decides.
	/// </summary>
	public bool IsLover (HumanData you)
	{
		if (you != null) {
			HumanData humanData = this.GetHusband;
			if (humanData == null && this.ListFriends != null && this.Isei == you.Sex) {
				int num = base.FindFriendIndex (you.ManId);
				if (num >= 0) {
					return this.ListFriends [num].IsLover;
				}
			}
		}
		return false;
	}

	public HumanData GetOldLover {
		get {
			if (this.ListFriends != null) {
				for (int i = 0; i < this.ListFriends.Length; i++) {
					if (this.ListFriends [i].IsOldLover) {
						return this.ListFriends [i].Data.GetHuman;
					}
				}
			}
			return null;
		}
	}

	public HumanData GetFiance {
		get {
			if (this.ListFriends != null) {
				for (int i = 0; i < this.ListFriends.Length; i++) {
					if (this.ListFriends [i].IsExist && this.ListFriends [i].IsFiance && this.ListFriends [i].Data != null) {
						return this.ListFriends [i].Data.GetHuman;
					}
				}
			}
			return null;
		}
	}

	public bool IsFiance (HumanData you)
	{
		HumanData humanData = this.GetHusband;
		if (humanData == null && this.ListFriends != null && this.Isei == you.Sex) {
			FriendInfo friendInfo = base.FindFriend (you.ManId);
			if (friendInfo.IsExist) {
				return friendInfo.IsFiance;
			}
		}
		return false;
	}

	public bool IsHusband (HumanData you)
	{
		HumanData humanData = this.GetHusband;
		return humanData != null && humanData.ManId == you.ManId;
	}

	public bool IsParent (HumanData you)
	{
		if (you != null) {
			List<uint> parents = this.Profile.Parents;
			if (parents != null && parents.Count > 0 && parents.FindIndex ((uint p) => {
				return p == you.ManId;
			}) >= 0) {
				return true;
			}
		}
		return false;
	}

	public bool IsBestFriend (HumanData you)
	{
		if (you != null) {
			FriendInfo friendInfo = base.FindFriend (you.ManId);
			if (friendInfo.IsExist) {
				return friendInfo.IsBestFriend;
			}
		}
		return false;
	}

	public bool IsRival (HumanData you)
	{
		if (you != null) {
			FriendInfo friendInfo = base.FindFriend (you.ManId);
			if (friendInfo.IsExist) {
				return friendInfo.IsRival;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first living GoodFriend of sex Isei, or FriendInfo.None when there is none.
	/// </summary>
	public FriendInfo GetTopGoodFriendIsei ()
	{
		if (this.ListFriends != null) {
			ProfileData.SexCode sexCode = this.Isei;
			FriendInfo[] array = this.ListFriends;
			for (int i = 0; i < array.Length; i++) {
				FriendInfo result = array [i];
				if (result.IsExist && result.Data != null && result.Rank == FriendRank.GoodFriend) {
					HumanData human = result.Data.GetHuman;
					if (human != null && human.IsLiving && human.Sex == sexCode) {
						return result;
					}
				}
			}
		}
		return FriendInfo.None;
	}

	public bool IsGoodFriend (HumanData you)
	{
		if (you != null) {
			FriendInfo friendInfo = base.FindFriend (you.ManId);
			if (friendInfo.IsExist) {
				return friendInfo.IsGoodFriend;
			}
		}
		return false;
	}

	public bool IsFriend (HumanData you)
	{
		if (you != null) {
			FriendInfo friendInfo = base.FindFriend (you.ManId);
			if (friendInfo.IsExist) {
				return friendInfo.IsFriend;
			}
		}
		return false;
	}

	/// <summary>
	/// True when a friend entry exists for you and its rank is at least rank.
	/// </summary>
	public bool TestOverFriend (HumanData you, FriendRank rank)
	{
		if (you != null) {
			FriendInfo friendInfo = base.FindFriend (you.ManId);
			if (friendInfo.IsExist && friendInfo.Rank >= rank) {
				return true;
			}
		}
		return false;
	}

	public bool IsAcquaintance (HumanData you)
	{
		if (you != null) {
			FriendInfo friendInfo = base.FindFriend (you.ManId);
			if (friendInfo.IsExist) {
				return friendInfo.IsAcquaintance;
			}
		}
		return false;
	}

	public bool IsOldLover (HumanData you)
	{
		if (you != null) {
			FriendInfo friendInfo = base.FindFriend (you.ManId);
			if (friendInfo.IsExist) {
				return friendInfo.IsOldLover;
			}
		}
		return false;
	}

	/// <summary>
	/// Drops today's and tomorrow's dates with you, then asks you to drop its dates with this
	/// human. The chain stops once a call finds nothing to clear.
	/// </summary>
	protected void cleanDateReserve (HumanData you)
	{
		if (you != null) {
			bool flag = false;
			if (this.TodayDate != null && this.TodayDate.Who == you.ManId) {
				this.TodayDate = null;
				flag = true;
			}
			if (this.TomorrowDate != null && this.TomorrowDate.Who == you.ManId) {
				this.TomorrowDate = null;
				flag = true;
			}
			if (flag) {
				you.cleanDateReserve (this);
			}
		}
	}

	/// <summary>
	/// The broken-heart count rises even when no lover entry is cleared. On success, both sides'
	/// dates are dropped, the friend list is marked, and happiness drops.
	/// </summary>
	public bool Lover2Friend (HumanData man, bool brokenHeartFlag)
	{
		if (brokenHeartFlag) {
			this.incBrokenHeart ();
		}
		int num = base.FindFriendIndex (man.ManId);
		if (num >= 0 && this.ListFriends [num].ClearLover ()) {
			HumanData human = this.ListFriends [num].Data.GetHuman;
			if (human != null) {
				this.cleanDateReserve (human);
				human.cleanDateReserve (this);
			}
			this.changeMarkFriendList ();
			this.AddHappy (HappyData.Type.DownFriend);
			return true;
		}
		return false;
	}
}
