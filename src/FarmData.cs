/*
 * Holds every garden plot in the world and decides who may tend it. The constructor lays out plots
 * in the eight farm areas, the greenhouse, the atrium and each home, and gives each farm block a
 * FarmPlate recording its owning family. Access depends on garden type: public types are open to
 * all, house types belong to whoever lives in the home, and farm types follow the plate's family.
 * LoadFarm moves saved plots into a fresh layout. The binary save appends incubator data, so
 * IsChanged also reports incubator changes.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 畑：農場（area_farm1～8、区画ごとに持ち主の家族）、家の花壇・麦畑、温室、アトリウム
/// </summary>
[Serializable]
public class FarmData
{
	/// <summary>農場の区画の持ち主</summary>
	[Serializable]
	public class FarmPlate
	{
		private ushort area;
		private int blockNo;
		private uint familyId;

		public FarmPlate(AreaName area, int blockNo)
		{
			this.area = (ushort)area;
			this.blockNo = blockNo;
			familyId = 0;
		}

		public AreaName Area { get { return (AreaName)area; } }
		public int BlockNo { get { return blockNo; } }
		public uint FamilyId { get { return familyId; } set { familyId = value; } }

		/// <summary>持ち主の家名（空きなら null）</summary>
		public string OwnerName {
			get {
				// A family id of 0, or one that no longer resolves, gives null.
				FamilyData fam = (familyId != 0) ? WorldData.FindFamily(familyId) : null;
				return (fam != null) ? fam.Name : null;
			}
		}

		public string Address { get { return string.Format("{0} {1}", Area.GetAreaName(), blockNo); } }
	}

	/// <summary>一つのエリアの畑</summary>
	[Serializable]
	public class Farm
	{
		private ushort area;
		public List<GardenData> Gardens;

		public Farm(AreaName area)
		{
			this.area = (ushort)area;
			Gardens = new List<GardenData>();
		}

		public AreaName Area { get { return (AreaName)area; } }
	}

	private static readonly AreaName[] farmAreas = {
		AreaName.area_farm1, AreaName.area_farm2, AreaName.area_farm3, AreaName.area_farm4,
		AreaName.area_farm5, AreaName.area_farm6, AreaName.area_farm7, AreaName.area_farm8,
	};
	private const int soilHouse = 4;

	[NonSerialized]
	private bool changed;
	/// <summary>孵卵器（農場のファイルの末尾に保存する）の変更も含む</summary>
	public bool IsChanged { get { return changed || WorldData.IncubatorDatas.IsChange; } set { changed = value; } }

	private List<Farm> farms;
	private List<FarmPlate> plates;

	public FarmData()
	{
		changed = true;
		farms = new List<Farm>();
		plates = new List<FarmPlate>();
		layout();
	}

	/// <summary>
	/// Skips layout and leaves changed false, so Load5792 can fill the lists from the save alone.
	/// </summary>
	private FarmData(bool load)
	{
		farms = new List<Farm>();
		plates = new List<FarmPlate>();
	}

	#region 畑の配置
	private Farm farm(AreaName area)
	{
		// Finds or creates the area's Farm, so several addBlock calls for one area share it.
		Farm f = farms.Find(x => x.Area == area);
		if (f == null) {
			f = new Farm(area);
			farms.Add(f);
		}
		return f;
	}

	private void addBlock(AreaName area, int blockNo, int soils, Func<int, GardenType> type)
	{
		if (area.IsUnknown()) {
			return;
		}
		Farm f = farm(area);
		for (int soil = 1; soil <= soils; ++soil) {
			f.Gardens.Add(new GardenData(blockNo, soil, type(soil)));
		}
	}

	/// <summary>世界の畑を作る</summary>
	private void layout()
	{
		foreach (AreaName area in farmAreas) {
			for (int block = 1; block <= AreaData.FarmBlockNum; ++block) {
				// The first half of the soils, by integer division, grow wheat and the rest
				// vegetables: with 5 soils, soils 1 and 2 are wheat and 3 to 5 are vegetables.
				addBlock(area, block, AreaData.FarmSoilNum, s => (s <= AreaData.FarmSoilNum / 2) ? GardenType.Wheat : GardenType.Vegetable);
				plates.Add(new FarmPlate(area, block));
			}
		}
		AreaName green = AreaData.GreenHouseArea;
		addBlock(green, 1, soilHouse, s => GardenType.TropicalBee);
		addBlock(green, 2, soilHouse, s => GardenType.TropicalFruit);
		addBlock(green, 3, soilHouse, s => GardenType.TropicalFlower);
		AreaName atrium = AreaData.AtriumGardenArea;
		addBlock(atrium, 1, soilHouse, s => GardenType.AtriumFlower1);
		addBlock(atrium, 2, soilHouse, s => GardenType.AtriumFlower2);
		foreach (AreaName home in AreaData.HomeAreas) {
			addBlock(home, 1, soilHouse, s => GardenType.Garden);
			// Only Unique homes get a second block of eight soils: 1 to 4 HouseWheat and 5 to 8
			// HouseVegetable.
			if (AreaData.GetHomeKeyword(home) == AreaData.HomeCategory.Unique) {
				addBlock(home, 2, soilHouse * 2, s => (s <= soilHouse) ? GardenType.HouseWheat : GardenType.HouseVegetable);
			}
		}
	}

	/// <summary>読み込んだ畑を今の配置に移す（配置が変わっても作物と持ち主は残す）</summary>
	public static FarmData LoadFarm(FarmData loaded)
	{
		// Always starts from the current layout. Each new garden is replaced by the saved one with
		// the same area, block, soil and type, keeping its crop. New gardens keep their fresh
		// state, and saved gardens with no match are dropped. A null input gives a fresh layout
		// that counts as unchanged.
		var res = new FarmData();
		if (loaded != null) {
			foreach (Farm f in res.farms) {
				Farm old = loaded.farms.Find(x => x.Area == f.Area);
				if (old == null) {
					continue;
				}
				for (int i = 0; i < f.Gardens.Count; ++i) {
					GardenData g = f.Gardens[i];
					GardenData o = old.Gardens.Find(x => x.BlockNo == g.BlockNo && x.SoilNo == g.SoilNo && x.Type == g.Type);
					if (o != null) {
						f.Gardens[i] = o;
					}
				}
			}
			foreach (FarmPlate p in res.plates) {
				// Plates match on area and block only, and carry over just the family id.
				FarmPlate o = loaded.plates.Find(x => x.Area == p.Area && x.BlockNo == p.BlockNo);
				if (o != null) {
					p.FamilyId = o.FamilyId;
				}
			}
		}
		res.changed = false;
		return res;
	}

	public List<Farm> AllFarms { get { return farms; } }

	public List<GardenData> Find(AreaName area)
	{
		Farm f = farms.Find(x => x.Area == area);
		// Returns the live list of that area's gardens, or a new empty list that is not stored.
		return (f != null) ? f.Gardens : new List<GardenData>();
	}
	#endregion

	#region 持ち主
	public FarmPlate GetFarmPlateFromBlockId(AreaName area, uint blockId)
	{
		return plates.Find(p => p.Area == area && p.BlockNo == (int)blockId);
	}

	public FarmPlate GetFarmPlateFromFamilyId(AreaName area, uint familyId)
	{
		// A familyId of 0 never matches, so unowned plates are not returned.
		return plates.Find(p => p.Area == area && p.FamilyId == familyId && familyId != 0);
	}

	private FarmPlate plateOf(HumanData man)
	{
		// Searches all areas and returns the first plate owned by the person's family.
		return (man != null && man.FamilyId != 0) ? plates.Find(p => p.FamilyId == man.FamilyId) : null;
	}

	private static bool isHouseType(GardenType type)
	{
		return type == GardenType.Garden || type == GardenType.HouseWheat || type == GardenType.HouseVegetable;
	}

	private static bool isPublicType(GardenType type)
	{
		switch (type) {
		case GardenType.TropicalBee:
		case GardenType.TropicalFruit:
		case GardenType.TropicalFlower:
		case GardenType.AtriumFlower1:
		case GardenType.AtriumFlower2:
			return true;
		}
		return false;
	}

	/// <summary>その人が手入れしてよい畑か（花壇・温室など区画のないもの）</summary>
	public bool IsMine(AreaName area, HumanData man, GardenType type, int soilNo)
	{
		// Public types only check that the plot exists, without looking at man; other types are
		// treated as block 1.
		if (isPublicType(type)) {
			return Find(area).Exists(g => g.Type == type && g.SoilNo == soilNo);
		}
		return IsMine(area, man, type, 1, soilNo);
	}

	public bool IsMine(AreaName area, HumanData man, GardenType type, int blockNo, int soilNo)
	{
		if (man == null || !Find(area).Exists(g => g.Type == type && g.BlockNo == blockNo && g.SoilNo == soilNo)) {
			return false;
		}
		if (isPublicType(type)) {
			return true;
		}
		// House plots belong to whoever TestHome places in that area; farm plots belong to the
		// family on that block's plate.
		if (isHouseType(type)) {
			return man.TestHome(area);
		}
		FarmPlate p = GetFarmPlateFromBlockId(area, (uint)blockNo);
		return p != null && p.FamilyId != 0 && p.FamilyId == man.FamilyId;
	}

	/// <summary>その人のその種類の畑のあるエリア</summary>
	public AreaName Find(HumanData man, GardenType type)
	{
		if (man == null) {
			return AreaName.unknown;
		}
		if (isPublicType(type)) {
			// Public types give the first area holding that type. House types give the person's
			// home only if it has that type, so a non-Unique home asked for HouseWheat gives
			// unknown. Farm types give the area of the family's plate.
			Farm f = farms.Find(x => x.Gardens.Exists(g => g.Type == type));
			return (f != null) ? f.Area : AreaName.unknown;
		}
		if (isHouseType(type)) {
			AreaName home = man.HomeArea;
			return Find(home).Exists(g => g.Type == type) ? home : AreaName.unknown;
		}
		FarmPlate p = plateOf(man);
		return (p != null) ? p.Area : AreaName.unknown;
	}

	/// <summary>
	/// その人の畑のうち、stage の仕事ができる区画（Harvest: 収穫以降、Growing_1: 育っている途中、それ以外: その段階まで）
	/// </summary>
	public List<GardenData> Find(HumanData man, GardenType type, GardenStage stage)
	{
		var res = new List<GardenData>();
		AreaName area = Find(man, type);
		if (area.IsUnknown()) {
			return res;
		}
		foreach (GardenData g in Find(area)) {
			if (g.Type != type || !IsMine(area, man, type, g.BlockNo, g.SoilNo)) {
				continue;
			}
			bool ok;
			// Depends on the GardenStage order. Harvest takes Harvest or later, Growing_1 takes
			// Seed up to just before Harvest, and any other stage takes plots at that stage or
			// earlier.
			switch (stage) {
			case GardenStage.Harvest:	ok = g.Stage >= GardenStage.Harvest; break;
			case GardenStage.Growing_1:	ok = g.Stage >= GardenStage.Seed && g.Stage < GardenStage.Harvest; break;
			default:					ok = g.Stage <= stage; break;
			}
			if (ok) {
				res.Add(g);
			}
		}
		return res;
	}

	/// <summary>花の世話をする場所（家の花壇）</summary>
	public static AreaName GetFlowerArea(HumanData man)
	{
		return WorldData.FarmDatas.Find(man, GardenType.Garden);
	}

	/// <summary>町に住む人の家族に空いた区画を渡す（single でなければ同居の家族の区画を使う）</summary>
	public void HaveOwn(HumanData man, bool single)
	{
		if (man == null || man.FamilyId == 0 || plateOf(man) != null) {
			return;
		}
		if (!single) {
			foreach (HumanData other in WorldData.Companys.DictHumans.Values) {
				// Unless single is true, a living housemate whose family already has a plate means
				// no plate is given.
				if (other.IsLiving && other.ManId != man.ManId && other.HomeArea == man.HomeArea && plateOf(other) != null) {
					return;
				}
			}
		}
		// A plate counts as free when it is unowned or its family no longer exists, so plates of
		// vanished families are reused. With no free plate, nothing changes.
		FarmPlate free = plates.Find(p => p.FamilyId == 0 || WorldData.FindFamily(p.FamilyId) == null);
		if (free != null) {
			free.FamilyId = man.FamilyId;
			changed = true;
			GardenData.ChangeOwner();
		}
	}

	/// <summary>結婚：連れ合いの家族の区画は、新しい家族に区画がなければ移し、あれば空ける</summary>
	public void MarriagedOwn(HumanData leader, HumanData partner)
	{
		FarmPlate old = plateOf(partner);
		if (old == null || partner.FamilyId == leader.FamilyId) {
			return;
		}
		// The plate moves to the leader's family if that family has none; otherwise it is freed to
		// 0, so the merged family keeps one plate.
		old.FamilyId = (plateOf(leader) == null) ? leader.FamilyId : 0;
		changed = true;
		GardenData.ChangeOwner();
	}
	#endregion

	#region // 5792
	public void Save5792()
	{
		// Counts and areas are ushort and block numbers a byte. Load5792 reads the same fields in
		// the same order, and the incubator data follows the plates.
		SaveManager.Write((ushort)farms.Count);
		foreach (Farm f in farms) {
			SaveManager.Write((ushort)f.Area);
			SaveManager.Write((ushort)f.Gardens.Count);
			foreach (GardenData g in f.Gardens) {
				g.Save5792();
			}
		}
		SaveManager.Write((ushort)plates.Count);
		foreach (FarmPlate p in plates) {
			SaveManager.Write((ushort)p.Area);
			SaveManager.Write((byte)p.BlockNo);
			SaveManager.Write(p.FamilyId);
		}
		WorldData.IncubatorDataSave();
	}

	public static FarmData Load5792()
	{
		var fd = new FarmData(true);
		int num = SaveManager.ReadUShort();
		for (int i = 0; i < num; ++i) {
			var f = new Farm((AreaName)SaveManager.ReadUShort());
			int gs = SaveManager.ReadUShort();
			for (int j = 0; j < gs; ++j) {
				f.Gardens.Add(GardenData.Load5792());
			}
			fd.farms.Add(f);
		}
		num = SaveManager.ReadUShort();
		for (int i = 0; i < num; ++i) {
			// Arguments are evaluated left to right, so the area is read before the block byte,
			// matching the save order.
			var p = new FarmPlate((AreaName)SaveManager.ReadUShort(), SaveManager.ReadByte());
			p.FamilyId = SaveManager.ReadUInt();
			fd.plates.Add(p);
		}
		// 孵卵器のない古いファイルなら空の孵卵器になる
		WorldData.IncubatorDataLoad();
		return fd;
	}
	#endregion
}
