/*
 * Extends the human side of the animal data with NPC decision making and the item queries it
 * relies on. The main entry is npcSystemThink, which tries a fixed chain of think steps and stops
 * at the first one that starts an action and returns true. The branches for adults and children
 * call helpers here for delivery, selling, temple succession, gate park outings and star day
 * events. Those helpers read bag contents through lookups such as GetItemDeliveryList, getHandIn
 * and the lazily built pickup lists. The pickup lists and the travel gift cache stay stored on the
 * object until their Clear methods reset them.
 */
using System;
using System.Collections.Generic;

/// <summary>人間用データ</summary>
public partial class HumanData : AnimalData {

	/// <summary>
	/// 子供が生者の中にいる状態で取得する
	/// </summary>
	/// <param name="hide">false = 生誕した子供も含めて取得する</param>
	/// <returns></returns>
	public List<HumanData> GetBabys(bool hide=true) {
		
		// Children are listed as IDs. Each one is resolved through WorldData.FindAnimal, and only
		// the entries that resolve to a HumanData are kept.
		List<uint> list = Profile.Children;
		if (list != null) {
			List<HumanData> babys = new List<HumanData>();
			
			// データレベルに落として子供を取得
			foreach (uint w in list) {
				// A zero ID marks an empty slot, so it is skipped before any lookup.
				if (w != 0) {
					AnimalData data = WorldData.FindAnimal(w);
					if (data != null) {
						HumanData human = data.GetHuman;
						if (human != null) {
                            // With hide true, only children whose IsHide is set are collected.
                            // With hide false, the filter changes to children that are both IsBaby
                            // and IsBirthday, so the two modes select by different properties.
                            if (hide) {
                                if (human.IsHide) {
                                    babys.Add(human);
                                }
                            } else {
                                if (human.IsBaby && human.IsBirthday) {
                                    babys.Add(human);
                                }
                            }
						}
					}
				}
			}
			
			// 要素数ゼロは内部仕様と合わないのでそのことは返しておかない
			if (babys.Count > 0) {
				// Callers test the result for null rather than for Count, so a list is returned
				// only when it has at least one child.
				return babys;
			}
		}
		
		// Null covers both a missing Children list and a list in which no child passed the filter.
		return null;
	}

	/// <summary>
	/// 今日生誕した子供のみ取得する
	/// </summary>
	/// <returns></returns>
	public List<HumanData> GetTodayBabys(bool hide=true) {
		
		// The world records one TodayBorn entry, so only the human whose ManId matches its Who
		// gets a result. Everyone else gets null without their children being scanned.
		if (WorldData.SaveData.TodayBorn != null && WorldData.SaveData.TodayBorn.Who == ManId) {
			return GetBabys(hide);
		}

		return null;
	}
	
	/// <summary>アイテム配達で請け負う配達アイテム数量（倉庫配達などは除く）</summary>
	public ResultDelivery ItemDelivery(ItemData what) {

        // Null tells the caller that nothing can be delivered.
        ResultDelivery result = null;
		
		// All three conditions must hold: the human is an adult, the item exists, and the stock
		// counted by CountItem reaches the requested Count. For example, a request for 5 with 4 in
		// stock gives null.
		if (IsAdult && what.IsExist && CountItem(what.Id) >= what.Count) {
            // The single item is wrapped in a one-element array so it uses the same ResultDelivery
            // constructor as the tag-based overload. It is always tagged as a normal Delivery.
            ItemData[] input = { what };
            result = new HumanData.ResultDelivery(this, input, WorldData.Tag.Delivery);
		}
		
		return result;
	}
    
    /// <summary>手に大麦を持つか、バックパックの中から出してきて持つようにして成功状態を返却する</summary>
    public bool SetHandBarley() {

        // If barley is already in hand, the method reports success without touching the bag.
        if (HandItem.IsBarley) { return true; }

        // The bag lookup returns an ItemData whose IsExist is tested instead of null.
        ItemData knock = FindBagItem(h => h.IsBarley);
        if (knock.IsExist) {
            // The result of SetHandItem is passed back, so a failed equip reports false.
            return SetHandItem(knock.Id, true);
        }
        
        // Barley is neither in hand nor in the bag.
        return false;
    }

    /// <summary>所持アイテムから返却手に持てるアイテムを探してリストにまとめて返却する</summary>
    ItemData[] getHandIn(uint[] input) {

        // One entry is made for each requested ID that is held, with its full held count. For
        // example, input {A, B} while holding 3 of A and none of B gives [A x3].
        List<ItemData> listOwn = new List<ItemData>();
        
        // The IDs are not deduplicated, so a repeated ID in input produces repeated entries.
        foreach (uint id in input) {

            int count = CountItem(id);
            if (count > 0) {
                listOwn.Add(new ItemData(id, count));
            }
        }

		// An empty result is turned into null, following the same null-means-none rule used across
		// this file.
		if (listOwn.Count > 0) {
            return listOwn.ToArray();
		}

        return null;
    }

    /// <summary>集客場所にカラバリなしで返却できるアイテムのリストを返却する</summary>
    public ItemData[] GetItemDeliveryList(WorldData.Tag tag) {

        // Each tag chooses its own accepted item source. FarmTable and Granary share the barley
        // label list, and ExtractPerfume uses the ResultDelivery helper instead of getHandIn.
        switch (tag) {

        case WorldData.Tag.BlastFurnace:
            return getHandIn(listBlastFurmaceIn);
            
        case WorldData.Tag.MatureCheese:
            return getHandIn(listMatureCheeseIn);
            
        case WorldData.Tag.ExtractPerfume:
            return ResultDelivery.GetPefumeIn(this);

        case WorldData.Tag.FarmTable:
        case WorldData.Tag.Granary:
            return getHandIn(ItemLabel.ListBarley);
            
        case WorldData.Tag.StockApple:
            return getHandIn(listStockAppleIn);
			
		// For a player the Delivery tag breaks out of the switch and ends up returning null. Only
		// NPCs deliver the bag items flagged IsDeliveryNPC.
		case WorldData.Tag.Delivery:
			if (! IsPlayer) {
                return FindBagItems(d=>d.IsDeliveryNPC);
			}
			break;
        }
        
        // Any tag not handled above has nothing to deliver.
        return null;
    }

    /// <summary>アイテム配達先で請け負う配達アイテム数量（倉庫配達なども含む）</summary>
    public ResultDelivery ItemDelivery(WorldData.Tag tag) {

        // The item list is built first. A null list skips every branch and returns null, so each
        // tag below can assume at least one input item.
        ItemData[] input = GetItemDeliveryList(tag);
        if (input != null) {

            // The six workplace tags build a ResultDelivery with no side effects. Only Delivery
            // has extra handling.
            switch (tag) {

            case WorldData.Tag.FarmTable:
            case WorldData.Tag.BlastFurnace:
            case WorldData.Tag.MatureCheese:
            case WorldData.Tag.Granary:
            case WorldData.Tag.ExtractPerfume:
            case WorldData.Tag.StockApple:
                return new ResultDelivery(this, input, tag);
				
			case WorldData.Tag.Delivery:
				// The result is built before the fish check because the weights are read from
				// result.ListInput, not from the raw input array.
				ResultDelivery result = new ResultDelivery(this, input, tag);

                // 釣りコンペ参加で魚の重量があれば更新する
                if (! IsPlayer && IsAdult && WorldData.SaveData.Today.IsFishingCompetition) {

                    // Only the heaviest fish among the delivered items counts. Items that are not
                    // fish get 0 from GetFishWeight and are skipped.
                    int weight = 0;

                    foreach (ItemData knock in result.ListInput) {

                        // GetFishWeight rolls random numbers, so each call for the same fish can
                        // give a different weight.
                        int current = GetFishWeight(knock.Id);
                        if (current == 0) { continue; }

                        if (weight < current) {
                            weight = current;
                        }
                    }

                    // The rank is updated only when at least one fish was delivered.
                    if (weight > 0) {
                        WorldData.Companys.FishCompe.UpdateRank(this, weight);
                    }
                }
					
				// The Delivery result is returned whether or not a fishing competition was
				// running.
				return result;
			}
        }
        
        return null;
    }
	
	/// <summary>羊の毛を取得を代行する</summary>
	public bool GetMofuFur() {
		
		// One unit of item 600 is added and put in hand. The method has no failure path and always
		// returns true.
		uint id = 600;
		AddItem(id, 1);
		SetHandItem(id, true);
		
		// Members of the Knight group get the MofuKnight job point type, and everyone else gets
		// Mofu.
		if (Company == Group.Knight) {
			AddJobPoint(JobPointData.Type.MofuKnight);
		} else {
			AddJobPoint(JobPointData.Type.Mofu);
		}
		
		return true;
	}
	
	/// <summary>働き者が大麦を取得を代行する</summary>
	public bool GetLadaGrass() {

		// The item is given only to someone wearing the farmer costume who holds none of item 960
		// yet. This keeps repeated calls from piling up copies.
		if (IsFarmerCostume && CountItem(960u) == 0) {
			AddItem(960, 1);
			SetHandItem(960, true);
			
			// 成人のみ抜粋したジョブポイントを加える
			if (IsAdult) {
				AddJobPoint(JobPointData.Type.Fodder);
			}
			
			// 主人公は押せ押せが面倒なので
			if (! IsPlayer) {
				// Only NPCs start the follow-up farm move, so the player keeps control of their
				// own movement.
				StartFarmMove("Lada");
			}
			
			// False means the costume or holding condition failed and nothing changed.
			return true;
		}
		
		return false;
	}

    /// <summary>釣りコンペで更新されるかもしれない重量を返却する</summary>
    /// 失敗した場合はゼロを返却する
    public int GetFishWeight(uint itemFishId) {

        // kind scales the personal part of the weight for each fish ID. IDs not listed here return
        // 0, which callers read as not a fish.
        float kind;

        // 標準的な魚
        if (itemFishId == 318) {
            kind = 1;
        }
        // リザードフィッシュ
        else if(itemFishId == 319) {
            kind = 3;
        }
        // パーリスオクトパス
        else if(itemFishId == 320) {
            kind = 6;
        }
        // キングシエール
        else if(itemFishId == 321) {
            kind = 3.5f;
        }
        else {
            return 0;
        }

        // Two separate random rolls are made. work is scaled by kind along with the stats, while
        // liner is added after scaling.
        int work = UnityUtility.RangeRandom(0, 10);
        int liner = UnityUtility.RangeRandom(0, 10);

        // For example, kind 3, DiligenceValue 2, TotalValue3S 40 and rolls work 5 and liner 4 give
        // 3 * (6 + 4 + 5) + 4 = 49. The float is truncated toward zero when cast to int.
        int weight = (int)(kind * (personality.DiligenceValue * 3 + TotalValue3S/10f + work) + liner);

        return weight;
    }

	/// <summary>優先姓か
	/// <br>名前を持った存在で姓がない存在は将来の暗黙的外交官になる</summary>
	public bool IsPriorityFamilyName {
		// True for the king, the prince or any child of the prince (see isPrinceFamilyName), and
		// the Strikers patriarch, successor and next successor.
		get {
			// 以下は名前を持っていれば名前持ちの王様が姓を持つことはない
			if (IsKing || isPrinceFamilyName(ManId) 
			|| WorldData.Companys.Strikers.IsPatriarch(this) || WorldData.Companys.Strikers.IsSuccessor(this) || WorldData.Companys.Strikers.IsNextSuccessor(this)) {
				return true;
			}

			return false;
		}
	}

	/// <summary>優先屋敷所有是非を問う</summary>
	public bool IsPriorityHouse {
		// Uses the same set as IsPriorityFamilyName except for the prince check, so the prince's
		// line does not get house priority from this property.
		get {
			if (IsKing || WorldData.Companys.Strikers.IsPatriarch(this) || WorldData.Companys.Strikers.IsSuccessor(this) || WorldData.Companys.Strikers.IsNextSuccessor(this)) {
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// The prince case compares the given who with SuccessorId. The child case instead searches
	/// this object's own Profile.Parents for the successor, whatever who is.
	/// </summary>
	bool isPrinceFamilyName(uint who) {
		
		uint prince = WorldData.SaveData.KingData.SuccessorId;
		// A SuccessorId of zero means there is no successor, so both checks are skipped.
		if (prince != 0) {
			
			// 王子本人
			if (prince == who) {
				return true;
			}
			
			// 王子の子供
			List<uint> e = Profile.Parents;
			// An ID that FindIndex finds at index zero or above counts as a match. A null or empty
			// Parents list never matches.
			if (e != null && e.Count > 0 && e.FindIndex(p=>p==prince) >= 0) {
				return true;
			}
		}

		return false;
	}
	
	/// <summary>畑の住人であるかどうか</summary>
	public bool IsMyGarden(GardenType type, int soilNo, int blockNo=0) {

		// The garden and tropical or atrium types identify a plot by soilNo alone. All other types
		// also pass blockNo, which defaults to 0.
		switch (type) {
		case GardenType.Garden:
        case GardenType.TropicalBee:
        case GardenType.TropicalFruit:
        case GardenType.TropicalFlower:
        case GardenType.AtriumFlower1:
        case GardenType.AtriumFlower2:
			if (WorldData.FarmDatas.IsMine(NowArea, this, type, soilNo)) {
				return true;
			}
			break;
        default:
			if (WorldData.FarmDatas.IsMine(NowArea, this, type, blockNo, soilNo)) {
				return true;
			}
            break;
		}
		return false;
	}
	
	/// <summary>アバター情報の更新からの流用</summary>
	public override void SetIdle(IdleCode idle) {

        // 赤ちゃんは無情
        if (IsBaby) { return; }

        // The previous idle code has to be read before base.SetIdle and the assignment overwrite
        // it. It is needed to tell a wake-up from any other change to Standing.
        IdleCode old = idleCondition;
		
		base.SetIdle(idle);
		// idleCondition is set after the base call, so it holds the new code for the face logic
		// below and for the next call.
		idleCondition = idle;

		// The view object and face updates apply only while the human is visible. The idle state
		// itself is stored either way.
		if (IsView) {
			// The navigation agent runs only while standing, so sleeping or sitting humans are not
			// moved by it.
			ViewObject.AgentEnabled = idle == IdleCode.Standing;

			int change = 0;

			// 寝ている時は寝オーラである
			if (idle == IdleCode.Sleeping) {
				// Expression code 13 is applied whenever the new state is Sleeping.
				change = 13;
			}
			// 起きた時は見開きモード
			else if (idle == IdleCode.Standing && old == IdleCode.Sleeping) {
				// Expression code 1 is used only for the change from Sleeping to Standing.
				// Standing from any other state keeps the current face.
				change = 1;
			}
			
			// Zero means no expression change was chosen.
			if (change > 0) {
				ChangeFace(change);
			}
		}
	}
	
	/// <summary>赤ちゃんは絶対に真ではない</summary>
	public override bool IsStanding{ get {
        // 赤ちゃんは無情
        if (IsBaby) { return false; }
        return base.IsStanding;
    } }
	/// <summary>赤ちゃんは絶対に偽ではない</summary>
	public override bool IsSitting{ get {
        // 赤ちゃんは無情
        if (IsBaby) { return false; }
        return base.IsSitting;
    } }
	/// <summary>赤ちゃんは色々疎いので寝ていることになっている</summary>
	public override bool IsSleeping{ get {
        // 赤ちゃんは無情
        if (IsBaby) { return true; }
        return base.IsSleeping;
    } }

    public bool IsFighter { get {
        // Only the Knight and Striker groups count as fighters.
        if (Company == Group.Knight || Company == Group.Striker) { return true; }
        return false;
    } }

	/// <summary>手土産の売却価値計算の結果</summary>
    TravelPrice valueSaleTravelGift { get {

        // The price class is rolled once and cached in saleTravelGift. Later reads return the
        // cached value until ClearTravelGifts sets it back to Unknown.
        if (saleTravelGift == TravelPrice.Unknown) {

            int gentle = personality.GentleValue;
            int diligence = personality.DiligenceValue;
            int work = UnityUtility.RangeRandom(1, 16);

            // For example, gentle 2, diligence 3 and roll 8 give 50*4 + 60 + 8 = 268, which is
            // Low. Gentle 1, diligence 2 and roll 5 give 100 + 40 + 5 = 145, which is High. Higher
            // personality values lead to the lower price class.
            int result = 50*(gentle*2) + 20*diligence + work;
            if (result >= 250) {
                saleTravelGift = TravelPrice.Low;
            } else if (result > 150) {
                saleTravelGift = TravelPrice.Regular;
            } else {
                saleTravelGift = TravelPrice.High;
            }
        }

        return saleTravelGift;
    } }
    /// <summary>
    /// All three properties read the same cached class, so exactly one of them is true once the
    /// value has been rolled.
    /// </summary>
    public bool IsSaleTravelGiftLow { get { return valueSaleTravelGift == TravelPrice.Low ? true : false; } }
    public bool IsSaleTravelGiftRegular { get { return valueSaleTravelGift == TravelPrice.Regular ? true : false; } }
    public bool IsSaleTravelGiftHigh { get { return valueSaleTravelGift == TravelPrice.High ? true : false; } }

    /// <summary>他の住民への手土産を購入するか</summary>
    public bool IsBuyTravelGift { get {

        // Nothing is cached here, so each read rolls again, and two reads in a row can disagree.
        int gentle = personality.GentleValue;
        int positive = personality.PositiveValue;
        int work = UnityUtility.RangeRandom(1, 16);
        
        // For example, positive 1, gentle 3 and roll 10 give 100 + 60 - 10 = 150, which meets the
        // threshold. The roll is subtracted, so it can only pull the score down.
        int result = 50*(positive*2) + 20*gentle - work;

        return result >= 150 ? true : false;
    } }

    /// <summary>手土産リストをクリアする</summary>
    public void ClearTravelGifts() {
        // Clearing both fields makes the next PickupTravelGift rebuild the list from the bag and
        // the next price read roll again.
        listTravelGift = null;
        saleTravelGift = TravelPrice.Unknown;
    }

    /// <summary>手土産リストからアイテムを取り出す</summary>
    public MasterItem PickupTravelGift(int index) {

        // The list is built on the first call and reused until ClearTravelGifts. Items gained or
        // lost in between are not reflected in it.
        if (listTravelGift == null) {
		
            listTravelGift = new List<MasterItem>();

            // Eligible items must be in a category below Charges, have a price above 1, and be
            // Perfume, Food or Seed type or carry the Gift, Lunch or Ingredient flag.
            ItemData[] listData = FindBagItems(p=>p.Category < ArticleCategory.Charges && p.Price > 1 && (p.Type == ItemType.Perfume || p.Type == ItemType.Food || p.Type == ItemType.Seed || p.TestFlag(MasterItem.Flags.Gift|MasterItem.Flags.Lunch|MasterItem.Flags.Ingredient)));
            if (listData != null) {
                for (int i=0; i<listData.Length; i++) {
                    listTravelGift.Add(listData[i].Item);
                }
            }
        }

        // The index is bounds-checked, so callers can step through indexes until null comes back.
        if (index >= 0 && index < listTravelGift.Count) {
            return listTravelGift[index];
        }

        return null;
    }

	/// <summary>
	/// Reading this property builds listPickupFoods as a side effect if it does not exist yet.
	/// </summary>
	public bool IsHavePickupFood { get { return GetPickupFood(0) != null; } }

    /// <summary>配達先で食べ物を配達出来るかどうか</summary>
    public MasterItem GetPickupFood(int index) {
        
        // だいぶん手間になるので初期化するための存在を避けた
        if (listPickupFoods == null) {

            // Eligible foods are non-charge table foods with both the Adult and Child flags set.
            listPickupFoods = new List<MasterItem>();

            ItemData[] listData = FindBagItems(f=>f.IsCharges == false && f.IsTableFood && f.TestFlag(MasterItem.Flags.Adult)&& f.TestFlag(MasterItem.Flags.Child));
            if (listData != null) {
                for (int i=0; i<listData.Length; i++) {
                    listPickupFoods.Add(listData[i].Item);
                }

                // かぶらないことによって受け渡しが容易になる
                listPickupFoods.Sort(delegate(MasterItem x, MasterItem y) {
                    if (x.Id == HandItemId) { return -1; }
                    if (y.Id == HandItemId) { return 1; }
                if (x.IsLunch == false && y.IsLunch) { return -1; }
                if (y.IsLunch == false && x.IsLunch) { return 1; }
                // The comparison does not stay consistent for the same pair. The order is fixed
                // only once it is stored in the cached list.
                return UnityUtility.RangeRandom(-1, 2);
                });
            }
        }
        
        // リストから指定アイテムを返却する
        if (index >= 0 && index < listPickupFoods.Count) {
            return listPickupFoods[index];
        }
        
        return null;
    }

    /// <summary>間食アイテムのデータリストを初期化する</summary> 
    public void ClearPickupFoods() {
        // Setting the list to null makes the next GetPickupFood or IsHavePickupFood scan the bag
        // again.
        listPickupFoods = null;
    }

    /// <summary>
    /// Unlike IsHavePickupFood, this does a direct bag lookup with the two bounds 1600 and 1699 and
    /// does not build or read listPickupSweets.
    /// </summary>
    public bool IsHavePickupSweets { get { return FindBagItem(1600, 1699).IsExist; } }

    /// <summary> 間食アイテムのデータリストからの回収</summary>
    public MasterItem GetPickupSweets(int index) {
        
        // だいぶん手間になるので初期化するための存在を避けた
        if (listPickupSweets == null) {

            // Built on the first call from the bag items whose IsSweets is set, then cached until
            // ClearPickupSweets.
            listPickupSweets = new List<MasterItem>();
			
            ItemData[] listData = FindBagItems(f=>f.IsSweets);
            if (listData != null) {
                for (int i=0; i<listData.Length; i++) {
                    listPickupSweets.Add(listData[i].Item);
                }

                // かぶらないことによって受け渡しが容易になる
                listPickupSweets.Sort(delegate(MasterItem x, MasterItem y) {
                    if (x.Id == HandItemId) { return -1; }
                    if (y.Id == HandItemId) { return 1; }
                return UnityUtility.RangeRandom(-1, 2);
                });
            }
        }
        
        // リストから指定アイテムを返却する
        if (index >= 0 && index < listPickupSweets.Count) {
            return listPickupSweets[index];
        }
        
        return null;
    }
    
    /// <summary>間食アイテムのデータリストを初期化する</summary> 
    public void ClearPickupSweets() {
        // The next GetPickupSweets call rebuilds the list from the bag.
        listPickupSweets = null;
    }

    /// <summary>昼食をもっているか</summary>
    public bool IsHavePickupLunch { get { return GetPickupLunch(0) != null; } }

    /// <summary>食事アイテムのデータリストから昼食の回収</summary>
    public MasterItem GetPickupLunch(int index) {
        
        // The filter is the same as GetPickupFood plus the Lunch flag, so this list contains
        // exactly the lunch items that GetPickupFood sorts to the end.
        if (listPickupLunches == null) {

            listPickupLunches = new List<MasterItem>();

            ItemData[] listData = FindBagItems(f=>{
                                                    if (f.IsCharges == false && f.IsTableFood
                                                        && f.TestFlag(MasterItem.Flags.Adult) && f.TestFlag(MasterItem.Flags.Child)
                                                        && f.TestFlag(MasterItem.Flags.Lunch)
                                                    ) {
                                                        return true;
                                                    }
                                                    return false;
                                                });
            if (listData != null) {
                for (int i=0; i<listData.Length; i++) {
                    listPickupLunches.Add(listData[i].Item);
                }
                // The held item comes first and the rest are in random order.
                listPickupLunches.Sort(delegate(MasterItem x, MasterItem y) {
                    if (x.Id == HandItemId) { return -1; }
                    if (y.Id == HandItemId) { return 1; }
                    return UnityUtility.RangeRandom(-1, 2);
                });
            }
        }

        // Out-of-range indexes return null. IsHavePickupLunch relies on this at index 0.
        if (index >= 0 && index < listPickupLunches.Count) {
            return listPickupLunches[index];
        }

        return null;
    }
    
    /// <summary>昼食アイテムのデータリストを初期化する</summary> 
    public void ClearPickupLunches() {
        // The next GetPickupLunch call scans the bag again.
        listPickupLunches = null;
    }
    
    /// <summary>相手との親密度を通常確認を通さず調べる</summary>
    public FriendRank TestFriendRank(HumanData you) {

		// The lookup is by ManId, and an entry that is not found is shown by IsExist rather than
		// null.
		FriendInfo friend = FindFriend(you.ManId);
        if (friend.IsExist) {
			return friend.Rank;
        }
        
        // Unknown is returned when the other human is not in this human's friend list.
        return FriendRank.Unknown;
    }

	/// <summary>サイン会イベントに登場するメガネスター先頭</summary>
	static uint starFace { get { return starFaces[0]; } }
	
	/// <summary>メガネスターのいずれかか</summary>
	static bool isStarFace(uint what) {

		// A linear search of starFaces.
		foreach (uint ch in starFaces) {
			if (what == ch) {
				return true;
			}
		}

		return false;
	}
	
	/// <summary>メガネスターのいずれかを所持している</summary>
	bool isHaveStarFace { get {

		// Goes through each star face ID and stops at the first one that IsHaveItem reports.
		foreach (uint ch in starFaces) {
			if (IsHaveItem(ch)) {
				return true;
			}
		}

		return false;
	} }
	
	/// <summary>メガネスターのいずれかを所持しているデータ参照</summary>
	ItemData haveStarFace { get { return FindBagItem(f=>isStarFace(f.Id)); } }
	
	/// <summary>手に取っているものがメガネスターであるかチェックする</summary>
	public bool IsHandFaces(bool del) {

		// Only the hand slot is checked, not the bag.
		ItemData hand = HandItem;
		if (hand.IsExist && isStarFace(hand.Id)) {
			if (del) {
				// With del set, a negative count equal to the full holding is passed to AddItem,
				// which brings the count of that ID down to zero, not just the one in hand.
				AddItem(hand.Id, -CountItem(hand.Id));
			}
			// True means a star face was in hand, whether or not it was removed.
			return true;
		}
		
		return false;
	}
	
	/// <summary>メガネスターのイベントを更新する
	/// <br>false = イベント干渉で置き換え必須</summary>
	bool updateFaceStar() {
		
		// マスクイベントを優先するためそちらにハンドラを渡す
		if (IsChild && WorldData.SaveData.Today.IsStarDay) {
			
			// メガネ　置き換えを目的とするため常にセットである
			uint oldId = GetCurrentAccessory(AccessoryType.Glass);
			
			// 既にメガネスター以外をつけていて
			if (! isStarFace(oldId)) {

				// A star face already in the bag is reused. Only when none exists is a single copy
				// of the first star face created.
				ItemData fc = haveStarFace;
				if (! fc.IsExist) {
					fc = new ItemData(starFace, 1);
					AddItem(fc);
				}
				
				// メガネスターをつける
				if (fc.IsExist) {
					// Wearing the glasses counts as this turn's action, so true stops the child's
					// think chain.
					SetAccessory(AccessoryType.Glass, fc.Id, true);
					return true;
				}
			}
		}
		// 置き換えるメガネすたーを外して
		else {
			// Outside star day, glasses of star type still worn are taken off and one unit is
			// removed from the stock.
			uint old = GetCurrentAccessory(AccessoryType.Glass);
			if (isStarFace(old)) {
				RemoveAccessory(AccessoryType.Glass);
				AddItem(old, -1);

				// 手に持っていれば後始末で廃棄する
				IsHandFaces(true);

				// もっと他もあれば好みのメガネをつける
				ItemData[] listBag = FindBagItems(f=>f.IsGlass && ! f.IsFaceMask);
				// A random bag item that is a glass but not a face mask is used as a replacement,
				// if there is one. RangeRandom is given the array length as its upper bound for
				// the index.
				if (listBag != null && listBag.Length > 0) {
					UseItem(listBag[UnityUtility.RangeRandom(0, listBag.Length)].Id);
				}
				// Removing the glasses uses up the turn even when no replacement was found.
				return true;
			}
			
			// 保険で邪魔になるのでドラッグパックから捨てる
			else if (IsHandFaces(true)) {
				return true;
			}
		}

		// False means nothing about the glasses changed.
		return false;
	}
	
	/// <summary>ランダム外出でゲートパークに行く</summary>
	public bool GoGatePark() {

		// The caller always gets true. A visible human or one already at the gate park does no
		// extra area change.
		AreaName area = AreaName.area_gatepark;

		// 視界なので直当てが安全である
		if (IsView) {
			// A visible human has its current destination cancelled first so the new action is not
			// blocked by an earlier path.
			ViewObject.CancelDestination();
			setActionData(area);
		}
		
		// 視界外でゲートパークに未到着の時だけ移動する
		else if (! IsArrivedGatePark) {
			// An unseen human is moved straight into the area with ChangeCurrentArea instead of
			// walking there.
			setActionData(area);
			ChangeCurrentArea(area, true);
		}
		
		return true;
	}
	
	/// <summary>夕方の午後外出でデイトスポットに行く</summary>
	public bool GoDatePark() {
		
		// 告白成功状態の主人公がいれば行ける
		if (TodayDate!=null && TodayDate.Data != null && TodayDate.Data.IsLiving) {

			HumanData player = TodayDate.Data;

			if (WorldData.SaveData.Today.IsAfternoon) {
				// Once both are at the gate park they start talking. Until then this human keeps
				// heading there, and GoGatePark always returns true.
				if (IsArrivedGatePark && player.IsArrivedGatePark) {
					StartTalkMove(player);
					return true;
				}
				return GoGatePark();
			}
		}
		// Outside the afternoon, or without a living partner, nothing happens and the think chain
		// goes on.
		return false;
	}

	/// <summary>神殿を退く年齢又は状態であるか</summary>
	public bool IsTempleRetire() {

		// Near the end of life, retirement is required whatever the relationships.
		if (Life <= GameDate.LimitDay) {
			return true;
		}

		HumanData husband = GetHusband;
		// Only an unmarried human goes on to the lover check.
		if (husband == null) {
			if (ListFriends != null) {
				foreach (FriendInfo f in ListFriends) {
					if (f.IsLover) {
						// Only the first lover in the friend list is examined, because the loop
						// breaks after it whatever its rank. A rank value of 10 or more requires
						// retirement.
						if ((int)f.Rank >= 10) {
							return true;
						}
						break;
					}
				}
			}
		}

		return false;
	}

	/// <summary>リタイア専用のシステム思考</summary>
	bool thinkTempleRetire() {

		// Each temple role has its own successor search, chosen by sex and by whether this human
		// holds the master or the subordinate post.
		if(IsTempleRetire()) {
			HumanData friend = null;
			
			if (IsMale) {
				if (WorldData.Companys.Temples.WhoPriestMaster == ManId) {
					friend = scanNextPriestMaster();
				}
				else if(WorldData.Companys.Temples.WhoPriestSlave == ManId) {
					friend = scanNextPriestSlave();
				}
			}
			else if (IsFemale) {
				if (WorldData.Companys.Temples.WhoMikoMaster == ManId) {
					friend = scanNextMikoMaster();
				}
				else if(WorldData.Companys.Temples.WhoMikoSlave == ManId) {
					friend = scanNextMikoSlave();
				}
			}
			
			// The human walks to talk only when the successor is in another area. A successor in
			// the same area, or none found, gives false.
			if (friend != null && ! NowArea.IsEqual(friend.NowArea)) {
				return StartTalkMove(friend);
			}
		}
		
		return false;
	}

	/// <summary>次の司祭長を見つける</summary>
	HumanData scanNextPriestMaster() {

		// The first friend in list order who passes every check is returned.
		if (ListFriends != null) {
			foreach (FriendInfo f in ListFriends) {
				if (f.Data != null) {
					HumanData m = f.Data.GetHuman;
					// The friend must be a living male adult who is not in critical condition, not
					// carrying a baby, and accepted by the Temples candidate test.
					if (m != null && m.IsLiving && m.IsAdult && ! m.IsCriticalCondition && ! m.IsHaveBaby && m.IsMale && WorldData.Companys.Temples.TestPriestMasterCandidate(f.Data)) {
						return f.Data.GetHuman;
					}
				}
			}
		}
		// With no suitable friend, the choice goes to the Temples scan for a new candidate. Its
		// result may be null.
		return WorldData.Companys.Temples.ScanNewPriestMasterCandidate;
	}

	/// <summary>次の巫女長を見つける</summary>
	HumanData scanNextMikoMaster() {

		// The same search order as scanNextPriestMaster.
		if (ListFriends != null) {
			foreach (FriendInfo f in ListFriends) {
				if (f.Data != null) {
					HumanData m = f.Data.GetHuman;
					// The same filter as the priest master search, but for females and using the
					// miko master candidate test.
					if (m != null && m.IsLiving && m.IsAdult && ! m.IsCriticalCondition && ! m.IsHaveBaby && m.IsFemale && WorldData.Companys.Temples.TestMikoMasterCandidate(f.Data)) {
						return f.Data.GetHuman;
					}
				}
			}
		}
		// The Temples scan for a new miko master is used when no friend qualifies.
		return WorldData.Companys.Temples.ScanNewMikoMasterCandidate;
	}

	/// <summary>次の司祭を見つける</summary>
	HumanData scanNextPriestSlave() {
		
		// The same friend-first search, this time for the subordinate priest post.
		if (ListFriends != null) {
			foreach (FriendInfo f in ListFriends) {
				if (f.Data != null) {
					HumanData m = f.Data.GetHuman;
					// The filter matches the priest master search, but the test used is
					// TestPriestSlaveCandidate.
					if (m != null && m.IsLiving && m.IsAdult && ! m.IsCriticalCondition && ! m.IsHaveBaby && m.IsMale && WorldData.Companys.Temples.TestPriestSlaveCandidate(f.Data)) {
						return f.Data.GetHuman;
					}
				}
			}
		}
		// The Temples scan for a subordinate priest is used when no friend qualifies.
		return WorldData.Companys.Temples.ScanNewPriestSlaveCandidate;
	}

	/// <summary>次の巫女を見つける</summary>
	HumanData scanNextMikoSlave() {
		
		// The same friend-first search, for the subordinate miko post.
		if (ListFriends != null) {
			foreach (FriendInfo f in ListFriends) {
				if (f.Data != null) {
					HumanData m = f.Data.GetHuman;
					// Only female adults that pass TestMikoSlaveCandidate qualify.
					if (m != null && m.IsLiving && m.IsAdult && ! m.IsCriticalCondition && ! m.IsHaveBaby && m.IsFemale && WorldData.Companys.Temples.TestMikoSlaveCandidate(f.Data)) {
						return f.Data.GetHuman;
					}
				}
			}
		}
		// The Temples scan for a subordinate miko is used when no friend qualifies.
		return WorldData.Companys.Temples.ScanNewMikoSlaveCandidate;
	}
	
	/// <summary>残念ながら実際に動いてしまった動作再試行システム</summary>
	bool retryWorkingMotion() {

		// ここに来るのは再思指令の時とは限らず、再来した時に同じ動作をしなければいけなくなったかもしれない
		if (IsView && ! TestFatigueByGather && ! WorldData.SaveData.Today.IsNight) {
			// The work is resumed from the previous action code. Each gathering action needs a
			// zone of the matching tag on the human object to start again.
			switch (actionData.OldActionCode) {
			// 釣り再開
			case ActionData.ActionCode.Fishing:
				if (HumanObject.ZoneAction(WorldData.Tag.Fishing)) {
					return true;
				}
				break;
			// 採取再開
			case ActionData.ActionCode.PickFree:
				if (HumanObject.ZoneAction(WorldData.Tag.Plant)) {
					return true;
				}
				break;
			// 探鉱再開
			case ActionData.ActionCode.Mine:
				if (HumanObject.ZoneAction(WorldData.Tag.Mine)) {
					return true;
				}
				break;
			// 薬草取り再開
			case ActionData.ActionCode.Herb:
				if (HumanObject.ZoneAction(WorldData.Tag.Herb)) {
					return true;
				}
				break;

			// 毛刈り再開
			case ActionData.ActionCode.Shearing:

                // Shearing restarts only when a target is found in the current area and
                // StartShearing succeeds.
                if (ActionData.GetShearingTargetMofu(NowArea) != null && StartShearing(NowArea)) {
					return true;
				}
				break;
			}
		}
		
		// 再試行回避
		ResetAction();
		actionData.ClrOldAction();
		
		return false;
	}

    /// <summary>NPCのシステム思考</summary>
    protected override bool npcSystemThink() {

		// Players skip the whole chain and always get false.
		if (! IsPlayer) {

            // A baby only has its action reset, and true ends the chain for it.
            if (IsBaby) {
                ResetAction();
                return true;
            }

            // Steps with higher priority run before any age-specific logic. The first step that
            // returns true decides this pass.
            if (systemThinkHumanPriority()) {
                return true;
            }

			if (IsAdult) {
				if (systemThinkAdult()) {
					return true;
				}
			}
			else if (IsChild) {
				if (systemThinkChild()) {
					return true;
				}
			}
			
			if (talkNPC2PC(false)) {
				return true;
			}
			
			if (thinkBuyBazaar()) {
				return true;
			}
			
			// A gaya area is tried only if it is enabled and a free move there starts.
			AreaName gaya = getGayaArea();
            if (AreaNameExt.IsEnable(gaya) && StartFreeMove(gaya)) {
				return true;
			}
			
			// Dropping an unneeded item is the last thing tried.
			if (thinkPutItem()) {
				return true;
			}
		}

        return false;
    }

    /// <summary>大人だけのシステム思考</summary>
    bool systemThinkAdult() {

        // When a bed is needed, the human first tries talking to a husband, then to a child, then
        // going to bed.
        if (isNeedBed) {
            if (talkToHusband()) {
                return true;
            }
            if (talkToChild()) {
                return true;
            }
            if (goBed()) {
                return true;
            }
        }

        if (IsTemple && thinkTempleRetire()) {
            return true;
        }

		// A pending date comes before work.
		if (GoDatePark()) {
			return true;
		}

		// ここで仕事先の確認を
		if (retryWorkingMotion()) {
			return true;
		}
		
        // 腹が減っては戦はできない
        if (systemThinkHungry()) {
            return true;
        }
		
		if (thinkSaleBazaar()) {
			return true;
		}
        
        if (IsStinking && StartBathing()) {
            return true;
        }

        // 寿命間近なら以降は考えない
        if (Life <= GameDate.LimitDay) {
            return false;
        }

		if (thinkFarmerEvent()) {
			return true;
		}
		
		if (goCaravan()) {
			return true;
		}
		
		// 集客場所に届ける
		if (goDelivery()) {
			return true;
		}
		
		// 商人に売る
		if (goToSaleItems()) {
			return true;
		}
		
		if (thinkChooseKnight()) {
			return true;
		}

		if (thinkCandidateGunner()) {
			return true;
		}
		
		// A gunner candidate may go to the dungeon only outside a DD cup year and outside the
		// application period.
		if (! WorldData.SaveData.Today.IsDDCupYear && ! WorldData.Companys.Gunners.IsApplicationPeriod && WorldData.Companys.Gunners.IsCandidate(this)) {

			// Without any of the time checks, a candidate whose local explore points are below
			// their age goes straight to the dungeon.
			if (ExplorePoint.Local < Age && goDungeon()) {
				return true;
			}

			if (IsArrivedHome) {
				// && binds tighter than ||. At home this means: in the morning if diligent, in the
				// afternoon if positive, and every evening.
				if (WorldData.SaveData.Today.IsMorning && IsDiligence || WorldData.SaveData.Today.IsAfternoon && IsPositive || WorldData.SaveData.Today.IsEvening) {
					if (goDungeon()) {
						return true;
					}
				}
			}
		}

		if (talkToLover()) {
			return true;
		}
        
        if (talkToHusband()) {
            return true;
        }

        // Talking to a child is tried only at home.
        if (IsArrivedHome) {
            if (talkToChild()) {
                return true;
            }
        }
		
		// ギブル引き換え券
		if (thinkGibble()) {
			return true;
		}

        return false;
    }

    /// <summary>子供だけのシステム思考</summary>
    bool systemThinkChild() {

        // A child who needs a bed tries parents, then a brother, then bed.
        if (isNeedBed) {
            if (talkToParents()) {
                return true;
            }
            if (talkToBrother()) {
                return true;
            }
            if (goBed()) {
                return true;
            }
        }

        // 着替えで集中できなくなった場合を想定
        if (! IsSleeping && updateFaceStar()) {
            return true;
        }

        // 優先順位は絶対餓えなので
        if (systemThinkHungry()) {
            return true;
        }

        // When stinking, a child first tries talking to a player character with the flag true, and
        // only then bathes.
        if (IsStinking) {
            if (talkNPC2PC(true)) {
                return true;
            }
            if (StartBathing()) {
                return true;
            }
        }

        if (talkToParents()) {
            return true;
        }
        if (talkToBrother()) {
            return true;
        }

		// 星の日会話は常に発生しないと困る
		if (talkStarDayChild()) {
			return true;
		}
		
        return false;
    }

	/// <summary>星の日会話が可能なら発生させる</summary>
	bool talkStarDayChild() {
		
		// Only on star day, and never at night.
		if (WorldData.SaveData.Today.IsStarDay && ! WorldData.SaveData.Today.IsNight) {
			HumanData other = findStarChildTarget();
			if (other != null) {
				// False from StartTalkMove lets the chain go on.
				if (StartTalkMove(other)) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>星の日会話のターゲット取得</summary>
	HumanData findStarChildTarget() {
		
		// Friends that do not exist, have already talked or have no data are skipped, and so are
		// dead or non-human ones.
		if (ListFriends != null && ListFriends.Length > 0) {
			
			HumanData npc = null;
			
			for (int i=0; i<ListFriends.Length; i++) {
				
				FriendInfo friend = ListFriends[i];
				if (! friend.IsExist || friend.IsAlreadyTalk || friend.Data == null) {
					continue;
				}
				
				HumanData other = friend.Data.GetHuman;
				if (other == null || ! other.IsLiving) {
					continue;
				}
				
				
				// 主人公は最優先
				if (other.IsPlayer) {
					return other;
				}
				
				// NPCを記録しておく
				if (npc == null) {
					npc = other;
				}
				else {
					// 記録済みが間食アイテムを持っていればそのまま
					if (npc.IsHavePickupSweets) {
						continue;
					}
					// 優先条件：間食アイテムを持っている
					if (other.IsHavePickupSweets) {
						npc = other;
					}
				}
			}
			
			// Null is returned when only skipped or non-human entries were found.
			if (npc != null) {
				return npc;
			}
		}

		return null;
	}
	
	/// <summary>大人・子供向けのシステム思考のひとつ</summary>
	bool thinkPutItem() {

		// Items are dropped only by visible humans whose bag is at its limit.
		if (IsView && IsLimitBag) {

			List<DropData.DropInfo> listTown = WorldData.DropData.FindImuFood(NowArea);

            // Dropping goes ahead only when FindImuFood returns no drop entries for the current
            // area.
            if (listTown == null || listTown.Count == 0) {

				if (HumanObject.IsCanPutItemAction) {
					// The item is put down only if it can be held. Holding it is what allows
					// StartPutItemAction to place it.
					ItemData put = unneededItem;
					if (IsCanHandItem(put)) {
						SetHandItem(put, true);
						HumanObject.StartPutItemAction();
						return true;
					}
				}
			}
		}
		
		return false;
	}
	
	/// <summary>ギブル引き換えをする</summary>
	bool thinkGibble() {

		// Gibble exchange happens only in a DD cup year.
		if (WorldData.SaveData.Today.IsDDCupYear) {
			// Travellers and humans already at the pub are excluded, and the pub must have traffic
			// under 20. ManId % 4 spreads residents over days, for example ManId 13 on day 9
			// qualifies since 1 == 1.
			if (! IsTraveler && ! NowArea.IsEqual(AreaData.PubArea) && WorldData.GetAreaTraffic(AreaData.PubArea) < 20 && ManId % 4 == WorldData.SaveData.Today.ValueDay % 4) {
				switch (WorldData.SaveData.Today.TestDragonDrop) {
				case GameDate.PeriodDD.Subscription:

                    // In the subscription period a passive human must have ten times the base
                    // price. A price of zero or less never buys.
                    int price = GambleData.Price;
                    if (IsPassive) {
                        price *= 10;
                    }
                    if (price > 0 && Money >= price) {
                        foreach (uint gibbleItemId in ItemLabel.Gibbles) {
                            int count = CountItem(gibbleItemId);

                            // バックパック又は倉庫にギブルが存在していればひかえおろう
                            if (count > 0) {
                                return false;
                            }
                        }
                        if (StartGambleGibble()) {
                            return true;
                        }
                    }
					break;
				// In the cash period any gibble held is enough to start the exchange.
				case GameDate.PeriodDD.Cash:
                    foreach (uint gibbleItemId in ItemLabel.Gibbles) {
                        int count = CountItem(gibbleItemId);
                        if (count > 0 && StartGambleGibble()) {
                            return true;
                        }
                    }
					break;
				}
			}
		}

		return false;
	}

	/// <summary>納品を開始する</summary>
	bool goDelivery() {
		
		// Only NPCs deliver, and only bag items flagged IsDeliveryNPC count.
		if (! IsPlayer) {
			List<ItemData> listBag = FindBagItemList(f=>f.IsDeliveryNPC);
			
			if (listBag != null && listBag.Count > 0) {
				
				// 件数・総量は直接でもいいので調べておく
				int total = 0;
				foreach (ItemData bd in listBag) {
					total += bd.Count;
				}
			
				// The trip starts once there are 8 or more item stacks or 50 or more units. For
				// example, three stacks of 20, 20 and 15 total 55 and qualify.
				if (listBag.Count >= 8 || total >= 50) {
					
					// Workplace deliveries are checked before a normal one, in the order Striker,
					// then temple, then farmer.
					if (IsStriker) {
                        if (listBag.FindIndex(f=>f.Type == ItemType.Mature) >= 0) {
							// While skipping, the delivery is settled at once with no movement and
							// false is returned, so the think chain goes on in the same pass.
							if (WorldData.IsSkipping) {
								ItemDelivery(WorldData.Tag.BlastFurnace);
								return false;
							}
							return StartStockCraft();
                        }
					}
					
					if (IsTemple) {
                        // Temple members with jar items go to perfume extraction.
                        if (listBag.FindIndex(f =>(f.Type == ItemType.Jar1 || f.Type == ItemType.Jar2)) >= 0) {
							if (WorldData.IsSkipping) {
								ItemDelivery(WorldData.Tag.ExtractPerfume);
								return false;
							}
							return StartExtractPerfume();
                        }
					}

					if (IsFarmer) {
						// Farmers holding item 920 or 921 go to cheese maturing.
						if (listBag.FindIndex(f=> (f.Id == 920 || f.Id == 921)) >= 0) {
							if (WorldData.IsSkipping) {
								ItemDelivery(WorldData.Tag.MatureCheese);
								return false;
							}
							return StartMatureCheese();
						}
					}
					
					// While skipping, a normal delivery is settled at once and the method falls
					// through to false.
					if (WorldData.IsSkipping) {
						ItemDelivery(WorldData.Tag.Delivery);
					}
					else {
						return StartNormalDelivery();
					}
				}			
			}
		}
		
		return false;
	}

    /// <summary>売却を開始する</summary>
    bool goToSaleItems() {

        // An NPC sells only when its bag is at its limit and ShopData offers something it can
        // sell.
        if (! IsPlayer && IsLimitBag && ShopData.ListSale(this) != null) {

            // While skipping, the sale happens at once and the method returns false.
            if (WorldData.IsSkipping) {
                ShopData.ChoiceItemAndSale(this);
            }
            else {
                return StartShop(0);
            }
        }

        return false;
    }

    /// <summary>隊商買付を開始する</summary>
    bool goCaravan() {

		// Buying starts when BuyWeaponList, called with 6, returns at least one shop. The action
		// is set with no target area.
		List<MasterShop> shops = ShopData.BuyWeaponList(this, 6);
		if (shops != null && shops.Count > 0) {
			return setActionData(ActionData.ActionCode.ShopImport, this, AreaName.unknown);
		}
		
		return false;
	}

    /// <summary>闘技場へ行くかどうかを判定する</summary>
    public bool TestGayaDD5() {

		if (WorldData.SaveData.Today.IsDDCupYear) {
			// In a DD cup year a positive human always qualifies. Others qualify when ManId and
			// the day number have the same parity, and in every case the arena must have traffic
			// under 30.
			if (IsPositive || ManId % 2 == WorldData.SaveData.Today.ValueDay % 2) {
				if (WorldData.GetAreaTraffic(AreaName.area_arena1) < 30) {
                    return true;
				}
			}
		}

		return false;
	}
	
	/// <summary>ギブル交換を開始する</summary>
	public bool StartGambleGibble() {

        // The exchange is always done at the pub area, and the result of setActionData is passed
        // back.
        if (setActionData(ActionData.ActionCode.GambleGibble, this, AreaData.PubArea)) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>親のいない第一世代か</summary>
	public bool IsFirstGeneration { get {
		// Only a null Parents list counts, so an empty list does not make a human first
		// generation.
		if (Profile.Parents == null) {
			return true;
		}
        return false;
	} }
	
	/// <summary>条件を満たす相手と無言で恋人関係を結ぶ</summary>
	public bool MakeSilentCouple(HumanData love) {

        // The partner must be living, a single non-player adult, with Isei equal to this human's
        // Sex. Both sides must have no lover, and BloodData must allow the pairing.
        if (love != null && love.IsLiving && love.Isei == Sex && love.IsSingle && ! love.IsPlayer && love.IsAdult) {
            if (GetAllLover == null && love.GetAllLover == null && BloodData.IsCanLover(this, love)) {

            // 王族は初代でない市民とのみ結ばれる
            if (IsRoyal) {
                if (love.Company != Group.People || love.IsFirstGeneration) {
                    return false;
                }
            }
            if (love.IsRoyal) {
                if (Company != Group.People || IsFirstGeneration) {
                    return false;
                }
            }
			
			// 親密側
			AddImpression(love, 1000);
			// 親友側
			love.AddImpression(this, 1000);
			
			// Impressions go up by 1000 on both sides, and then each is set as the other's lover,
			// so the relationship is symmetric.
			SetLover(love);
			love.SetLover(this);
			// A traveller who gains a lover this way is marked IsNewPeople.
			if (IsTraveler) {
				IsNewPeople = true;
			}
			if (love.IsTraveler) {
				love.IsNewPeople = true;
			}

			return true;
			}
		}

		return false;
	}

	/// <summary>指定された数値自身が高いかどうか</summary>
	bool isChooseParam() {
		
		// The Agility talent alone is enough.
		if (TalentsData.IsAgility) {
			return true;
		}
		
		ushort param = GetParam(ParamCode.Agility).Now;
		// Otherwise agility must be at least 150 and not below strength or spirit. For example,
		// agility 160, strength 150 and spirit 155 gives true, and equal values also pass.
		if (param >= 150 && param >= GetParam(ParamCode.Strength).Now && param >= GetParam(ParamCode.Spirit).Now) {
			return true;
		}
		
		return false;
	}
}
