/*
 * Keeps one list of every item placed in the world. Each DropInfo records the kind, position, item
 * id, owner id and the day it was placed. Placing goes through put, which takes one item from the
 * owner's inventory if they hold it, and taking goes through take, which gives one back. Lookups
 * by point compare the area and the position. Every change sets changed, and Save writes only when
 * something changed or when forced. Load reads either the newer binary layout or the older
 * serialized object.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 世界に置かれたアイテム（落とし物・餌・料理・露店・麦・種・インテリア・糞）
/// </summary>
[Serializable]
public class DropData
{
	public enum Kind
	{
		Normal,			// 落とし物
		Feed,			// 家畜の餌
		Food,			// 食卓の料理
		Bazaar,			// 露店の品
		Seed,			// 麦の種（作付け日）
		Delivery,		// 納品された麦（収穫日）
		Interior,		// インテリア
		Poo,			// 糞
	}

	[Serializable]
	public class DropInfo
	{
		private Kind kind;
		private GamePoint point;
		private uint itemId;
		private uint owner;
		private int date;

		public DropInfo(Kind kind, GamePoint point, uint itemId, uint owner)
		{
			this.kind = kind;
			this.point = point;
			this.itemId = itemId;
			this.owner = owner;
			// Construction always stamps today's date. Load5792 then overwrites it with the saved
			// day.
			date = WorldData.SaveData.Today.Value;
		}

		public Kind Kind { get { return kind; } }
		public GamePoint Point { get { return point; } set { point = value; } }
		public uint ItemId { get { return itemId; } }
		/// <summary>
		/// Builds a new item with count 1 on every read.
		/// </summary>
		public ItemData Item { get { return new ItemData(itemId, 1); } }
		public uint Owner { get { return owner; } }
		public int Date { get { return date; } }

		public void Save5792()
		{
			// This field order must match Load5792: kind byte, item id, owner, date, then the
			// point.
			SaveManager.Write((byte)kind);
			SaveManager.Write(itemId);
			SaveManager.Write(owner);
			SaveManager.Write(date);
			point.Save5792();
		}

		public static DropInfo Load5792()
		{
			var kind = (Kind)SaveManager.ReadByte();
			uint itemId = SaveManager.ReadUInt();
			uint owner = SaveManager.ReadUInt();
			int date = SaveManager.ReadInt();
			// The point is read inside the constructor call, after the four fields, which matches
			// the write order.
			var info = new DropInfo(kind, GamePoint.Load5792(), itemId, owner);
			info.date = date;
			return info;
		}
	}

	/// <summary>一つのエリアに置ける落とし物の数</summary>
	private const int limitNormal = 20;

	[NonSerialized]
	private bool changed;
	public bool IsChanged { get { return changed; } }

	private List<DropInfo> drops;

	public DropData()
	{
		drops = new List<DropInfo>();
		changed = false;
	}

	#region 探す
	private static bool samePoint(GamePoint a, GamePoint b)
	{
		// A null point never matches, so Find and IsDropped with a null point find nothing.
		return a != null && b != null && AreaNameExt.IsEqual(a.Area, b.Area) && a.SamePosition(b.Point);
	}

	public DropInfo Find(GamePoint point, Kind kind)
	{
		return drops.Find(d => d.Kind == kind && samePoint(d.Point, point));
	}

	private DropInfo find(GamePoint point)
	{
		// Ignores the kind, so IsDropped is true for any drop at the point.
		return drops.Find(d => samePoint(d.Point, point));
	}

	public bool IsDropped(GamePoint point) { return find(point) != null; }

	public bool IsPutFood(GamePoint point) { return Find(point, Kind.Food) != null; }

	/// <summary>エリアのアイテム（normalOnly: 落とし物だけ）</summary>
	public List<DropInfo> List(AreaName area, bool normalOnly = false)
	{
		return drops.FindAll(d => AreaNameExt.IsEqual(d.Point.Area, area) && (!normalOnly || d.Kind == Kind.Normal));
	}

	public List<DropInfo> ListNormal(AreaName area) { return List(area, true); }

	public List<DropInfo> ListPoo(AreaName area) { return drops.FindAll(d => d.Kind == Kind.Poo && AreaNameExt.IsEqual(d.Point.Area, area)); }

	private List<AreaName> listArea(Kind kind)
	{
		var res = new List<AreaName>();
		foreach (DropInfo d in drops) {
			// Each area is listed once, in the order it is first seen.
			if (d.Kind == kind && !res.Contains(d.Point.Area)) {
				res.Add(d.Point.Area);
			}
		}
		return res;
	}

	public List<AreaName> ListAreaNormal() { return listArea(Kind.Normal); }
	public List<AreaName> ListAreaPoo() { return listArea(Kind.Poo); }

	public List<DropInfo> FindFeeds(AreaName area) { return drops.FindAll(d => d.Kind == Kind.Feed && AreaNameExt.IsEqual(d.Point.Area, area)); }
	public List<DropInfo> GetListFeed() { return drops.FindAll(d => d.Kind == Kind.Feed); }
	public List<DropInfo> GetListBazaar() { return drops.FindAll(d => d.Kind == Kind.Bazaar); }

	/// <summary>その人のいる場所の食卓の料理</summary>
	public List<DropInfo> FindFoods(HumanData man)
	{
		// Matches the person's current area rather than a point. DinnerMessage uses the first of
		// these dishes.
		return drops.FindAll(d => d.Kind == Kind.Food && AreaNameExt.IsEqual(d.Point.Area, man.NowArea));
	}

	/// <summary>イムが食べられる物（料理と、落ちている食べ物）</summary>
	public List<DropInfo> FindImuFood(AreaName area)
	{
		// Normal drops count only when their item is table food.
		return drops.FindAll(d => AreaNameExt.IsEqual(d.Point.Area, area) && (d.Kind == Kind.Food || (d.Kind == Kind.Normal && d.Item.IsTableFood)));
	}

	/// <summary>露店の品（food: 料理／それ以外）</summary>
	public DropInfo FindBazaar(HumanData man, bool food)
	{
		// Items that no longer exist are skipped. One match is picked at random, or null is
		// returned when none remain.
		var list = drops.FindAll(d => d.Kind == Kind.Bazaar && d.Item.IsExist && d.Item.IsTableFood == food);
		return list.Count > 0 ? list[UnityUtility.RangeRandom(0, list.Count)] : null;
	}
	#endregion

	#region 置く
	private DropInfo put(AnimalData owner, GamePoint point, uint itemId, Kind kind)
	{
		// With a null point or item id 0, nothing is placed.
		if (point == null || itemId == 0) {
			return null;
		}
		HumanData man = (owner != null) ? owner.GetHuman : null;
		// One item is removed only if the owner holds it. The drop is made either way, and with no
		// owner its owner id is 0.
		if (man != null && man.CountItem(itemId) > 0) {
			man.AddItem(itemId, -1, false);
		}
		// The point is rebuilt, so the drop does not share the caller's object.
		var info = new DropInfo(kind, new GamePoint(point.Area, point.Point, point.Angle), itemId, (owner != null) ? owner.AnimalId : 0);
		drops.Add(info);
		changed = true;
		return info;
	}

	/// <summary>手に持つ物を足元に置く（持てない物もここへ）</summary>
	public DropInfo Add(HumanData man, GamePoint point, uint itemId)
	{
		// Rejected when the area's Normal limit has been reached or the point is already occupied.
		if (point == null || ListNormal(point.Area).Count >= limitNormal || IsDropped(point)) {
			return null;
		}
		// An item that is not the one in hand is placed without touching the inventory. Only the
		// hand item, or any item when man is null, goes through put.
		if (man != null && man.HandItemId != itemId) {
			var info = new DropInfo(Kind.Normal, new GamePoint(point.Area, point.Point, point.Angle), itemId, man.ManId);
			drops.Add(info);
			changed = true;
			return info;
		}
		return put(man, point, itemId, Kind.Normal);
	}

	/// <summary>餌・料理・糞などを置く</summary>
	public DropInfo Drop(AnimalData owner, GamePoint point, uint itemId, Kind kind)
	{
		// Random points skip the occupied check, so several drops can share such a point.
		if (point == null || (!point.IsRandomPoint && IsDropped(point))) {
			return null;
		}
		return put(owner, point, itemId, kind);
	}

	public DropInfo StoreBazaar(HumanData man, GamePoint point, uint itemId)
	{
		// The seller must hold at least one of the item.
		return (man != null && man.CountItem(itemId) > 0 && !IsDropped(point)) ? put(man, point, itemId, Kind.Bazaar) : null;
	}

	public DropInfo StoreWheatSeed(HumanData man, GamePoint point)
	{
		uint id = man.HandItemId;
		return (id != 0 && !IsDropped(point)) ? put(man, point, id, Kind.Seed) : null;
	}

	/// <summary>麦を納品する（代金を受け取る）</summary>
	public DropInfo StoreBarley(HumanData man, GamePoint point)
	{
		ItemData hand = man.HandItem;
		if (!hand.IsExist || !hand.IsBarley || IsDropped(point)) {
			return null;
		}
		// The seller is paid the item price at once. The drop then stays until GetBarley or
		// CleanupDelivery removes it.
		DropInfo info = put(man, point, hand.Id, Kind.Delivery);
		man.AddMoney(hand.Price);
		return info;
	}

	public DropInfo StoreInterior(HumanData man, GamePoint point)
	{
		uint id = man.HandItemId;
		return (id != 0 && !IsDropped(point)) ? put(man, point, id, Kind.Interior) : null;
	}
	#endregion

	#region 取る
	private DropInfo take(HumanData man, DropInfo info)
	{
		// With null info, nothing changes and null is returned.
		if (info == null) {
			return null;
		}
		drops.Remove(info);
		changed = true;
		if (man != null) {
			man.AddItem(info.ItemId, 1, false);
		}
		return info;
	}

	public bool Pickup(HumanData man, GamePoint point)
	{
		return take(man, Find(point, Kind.Normal)) != null;
	}

	public DropInfo PickupInterior(HumanData man, GamePoint point)
	{
		return take(man, Find(point, Kind.Interior));
	}

	public DropInfo GetBarley(HumanData man, GamePoint point)
	{
		return take(man, Find(point, Kind.Delivery));
	}

	/// <summary>糞を掃除する</summary>
	public bool Sweeping(HumanData man, GamePoint point)
	{
		// Sweeping poo gives no item to anyone.
		DropInfo info = Find(point, Kind.Poo);
		if (info != null) {
			drops.Remove(info);
			changed = true;
			return true;
		}
		return false;
	}

	/// <summary>家畜やイムが食べる</summary>
	public bool Eat(AnimalData mob, GamePoint point)
	{
		// Poo, Interior and Bazaar drops are never eaten. The first other drop at the point is
		// offered, and it is removed only if the animal accepts it.
		DropInfo info = drops.Find(d => samePoint(d.Point, point) && d.Kind != Kind.Poo && d.Kind != Kind.Interior && d.Kind != Kind.Bazaar);
		if (info != null && mob.EatItem(Master.GetItemRecord(info.ItemId))) {
			drops.Remove(info);
			changed = true;
			return true;
		}
		return false;
	}

	/// <summary>食卓の料理を食べる</summary>
	public bool FoodEat(HumanData man, GamePoint point)
	{
		DropInfo info = Find(point, Kind.Food);
		// The dish stays in place if EatItem refuses it.
		if (info != null && man.EatItem(Master.GetItemRecord(info.ItemId))) {
			drops.Remove(info);
			changed = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The owner pays 0, so buying from one's own stall takes the item back. Without exec, the
	/// price is returned with no money check. With exec, a price of 120 against money of 100
	/// returns 0 and changes nothing. A result of 0 is also returned for a free item or when
	/// nothing was found.
	/// </summary>
	private int buy(HumanData man, DropInfo info, bool exec)
	{
		if (info == null) {
			return 0;
		}
		int price = (info.Owner == man.ManId) ? 0 : info.Item.Price;
		if (!exec) {
			return price;
		}
		if (man.Money < price) {
			return 0;
		}
		if (price > 0) {
			man.AddMoney(-price);
			// The owner is paid only if still alive.
			HumanData owner = WorldData.FindLifeHuman(info.Owner);
			if (owner != null) {
				owner.AddMoney(price);
			}
		}
		take(man, info);
		return price;
	}

	/// <summary>露店の品を買う（exec=false なら値段を返すだけ）。持ち主なら引き取り</summary>
	public int BuyBazaar(HumanData man, GamePoint point, bool exec = true)
	{
		return buy(man, Find(point, Kind.Bazaar), exec);
	}

	public int BuyWheatSeed(HumanData man, GamePoint point, bool exec = true)
	{
		return buy(man, Find(point, Kind.Seed), exec);
	}

	/// <summary>古い位置のインテリアを新しい位置へ</summary>
	public bool RescuePointInterior(uint itemId, GamePoint oldPoint, GamePoint newPoint)
	{
		// The drop must match both the item id and the old point, and the move fails if the new
		// point is taken.
		DropInfo info = drops.Find(d => d.Kind == Kind.Interior && d.ItemId == itemId && samePoint(d.Point, oldPoint));
		if (info != null && newPoint != null && !IsDropped(newPoint)) {
			info.Point = new GamePoint(newPoint.Area, newPoint.Point, newPoint.Angle);
			changed = true;
			return true;
		}
		return false;
	}
	#endregion

	#region 片付け
	private void removeAll(Predicate<DropInfo> match)
	{
		// Changed is set only when something was actually removed.
		if (drops.RemoveAll(match) > 0) {
			changed = true;
		}
	}

	/// <summary>今日より前の料理（食卓に残ったごみ）</summary>
	public void CleanupDustFood()
	{
		GameDate today = WorldData.SaveData.Today;
		// Food is removed when DiffDay from the day it was placed to today is positive, so today's
		// dishes (difference 0) stay.
		removeAll(d => d.Kind == Kind.Food && GameDate.DiffDay(new GameDate(d.Date), today) > 0);
	}

	public void CleanupDelivery() { removeAll(d => d.Kind == Kind.Delivery); }

	public void CleanupSeed() { removeAll(d => d.Kind == Kind.Seed); }

	/// <summary>落ちているギブル</summary>
	public void CleanupGibble()
	{
		// Removes drops of any kind whose item id is in Gibbles.
		removeAll(d => Array.IndexOf(ItemLabel.Gibbles, d.ItemId) >= 0);
	}

	/// <summary>売れ残った露店の品を持ち主に返す</summary>
	public void RecalledBazaar()
	{
		// Each unsold item returns to its living owner. The items of owners who are no longer
		// alive are removed anyway.
		foreach (DropInfo d in GetListBazaar()) {
			HumanData owner = WorldData.FindLifeHuman(d.Owner);
			if (owner != null) {
				owner.AddItem(d.ItemId, 1, false);
			}
		}
		removeAll(d => d.Kind == Kind.Bazaar);
	}
	#endregion

	#region セーブ
	private static string fileName { get { return WorldData.GetSaveFileName(WorldData.SaveFileName.Drops); } }

	public bool Save(bool force)
	{
		// With no change and no force, this reports success without writing.
		if (!changed && !force) {
			return true;
		}
		if (SaveManager.CreateOpen(fileName)) {
			// The count is written as a ushort, which Load reads back with ReadUShort.
			SaveManager.Write((ushort)drops.Count);
			foreach (DropInfo d in drops) {
				d.Save5792();
			}
			SaveManager.CloseSave();
			changed = false;
			return true;
		}
		// If the file cannot be opened, changed stays set, so a later Save tries again.
		return false;
	}

	/// <summary>読み込んだ数</summary>
	public int Load(bool new5792)
	{
		// Starts empty, so a missing file or a null object leaves zero drops.
		drops = new List<DropInfo>();
		if (new5792) {
			if (SaveManager.LoadOpen(fileName, true)) {
				int num = SaveManager.ReadUShort();
				for (int i = 0; i < num; ++i) {
					drops.Add(DropInfo.Load5792());
				}
				SaveManager.Dispose();
			}
		} else {
			// In the older format the whole list is a single serialized object.
			var obj = GameSystem.Instance.FileManager.ReadCompressObj(fileName);
			if (obj != null) {
				drops = (List<DropInfo>)obj;
			}
		}
		// Loaded data counts as saved whichever path read it.
		changed = false;
		return drops.Count;
	}
	#endregion
}
