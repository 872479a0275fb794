/*
 * Holds one master item record and answers questions about it: its grouping, labels, prices,
 * points, enchant and power-up values, and the records it links to through its effect values. A
 * record is built either from a JSON dictionary whose values are all strings, or by the
 * serialization constructor from data written by GetObjectData, and both use the same key names.
 * After construction the fields are only read. Several results also depend on shared game state
 * read on each call: User.RenameItem for the display name, WorldData.IsBoost and the limited event
 * for event points, and Master lookups for crop, accessory and trap records.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

///////////////////////////////////////////////////////////////
//                    Entity ////
///////////////////////////////////////////////////////////////

//アイテム
[Serializable]
public class MasterItem : ISerializable
{
	/// <summary>
	/// Bit flags stored in the int flags field and tested with TestFlag. No member uses bit 1
	/// (value 2), so a stored value with that bit set matches none of them.
	/// </summary>
	[Flags]
	public enum Flags
	{
		None = 0,
		Rename = 1 << 0,
		Gift = 1 << 2,
		Lunch = 1 << 3,
		SalePriority = 1 << 4,
		Ingredient = 1 << 5,
		Baby = 1 << 6,
		Child = 1 << 7,
		Adult = 1 << 8,
		HighQuality = 1 << 9,
		FaceMask = 1 << 10,
		Insect = 1 << 11,
		LowQuality = 1 << 12,
		Imu = 1 << 13,
		Event = 1 << 14,
	}
	
	/// <summary>
	/// Parsed from the raw size string each time Size is read.
	/// </summary>
	public enum ItemSize : int
	{
		S = 0,
		M = 1,
		L = 2,
	}
	
	public const int BoostCountUnlimited = (-1);
	
	//アイテムステータス
	uint id;
	string name;
	ItemType type;
	ArticleCategory category;
	ItemAttribute attribute;
	float effectValue;
	float effectValue2;
	byte rarity;
	int price;
	ItemPointType pointType;
	int point;
	int eventPoint;
	string pictName;
	string size;
	DictionaryType dictType;
	string description;
	int flags;
	string date;
	
	/// <summary>
	/// Upper bounds on an enchant's effect value, chosen by GetEnchantEffectMax from the item type;
	/// any type without its own cap gets EnchantEffectValueMax.
	/// </summary>
	public const float EnchantEffectValueMax = 25f;
	public const float FishingRecoveryEffectValueMax = 30f;
	public const float BoostJobPointEffectValueMax = 20f;
	public const float BusinessAcumenEffectValueMax = 20f;
	const float SpecializeWeaponStanceValueMax = 50f;
	public const float BoostAddSpEffectValueMax = 0.25f;
	
	/// <summary>
	/// Every value in the dictionary is cast to string and then parsed, so a value of any other
	/// type throws. A missing key leaves the field at zero, null or the enum's None.
	/// </summary>
	public MasterItem(Dictionary<string,object> json)
	{
		id			= (json.ContainsKey("item_id"))		 ? uint.Parse((string)json["item_id"])		: 0;
		name		= (json.ContainsKey("name"))		 ? (string)json["name"]						: null;
		type		= (json.ContainsKey("type"))		 ? EnumUtility.Parse<ItemType>((string)json["type"])	: ItemType.None;
		category	= (json.ContainsKey("category"))	 ? EnumUtility.Parse<ArticleCategory>((string)json["category"])	: ArticleCategory.None;
		attribute	= (json.ContainsKey("attribute"))	 ? EnumUtility.Parse<ItemAttribute>((string)json["attribute"])	: ItemAttribute.None;
		// The invariant culture is used so a value like "1.5" parses the same on any device
		// locale; the integer parses use the current culture.
		effectValue	= (json.ContainsKey("effect_value")) ? float.Parse((string)json["effect_value"], System.Globalization.CultureInfo.InvariantCulture)	: 0f;
		effectValue2 = (json.ContainsKey("effect_value2")) ? float.Parse((string)json["effect_value2"], System.Globalization.CultureInfo.InvariantCulture) : 0f;
		rarity		= (json.ContainsKey("rarity"))		 ? byte.Parse((string)json["rarity"])			: (byte)0;
		price		= (json.ContainsKey("price"))		 ? int.Parse((string)json["price"])			: 0;
		pointType	= (json.ContainsKey("point_type"))	 ? EnumUtility.Parse<ItemPointType>((string)json["point_type"]) : ItemPointType.None;
		point		= (json.ContainsKey("point"))		 ? int.Parse((string)json["point"])			: 0;
		eventPoint	= (json.ContainsKey("event_point"))	 ? int.Parse((string)json["event_point"])		: 0;
		pictName	= (json.ContainsKey("picture"))		 ? (string)json["picture"]					: null;
		size		= (json.ContainsKey("size"))		 ? (string)json["size"]					: null;
		dictType	= (json.ContainsKey("dict_type"))	 ? EnumUtility.Parse<DictionaryType>((string)json["dict_type"]): DictionaryType.None;
		description	= (json.ContainsKey("description"))	 ? (string)json["description"]				: null;
		flags		= (json.ContainsKey("flags"))		 ? int.Parse((string)json["flags"])			: 0;
		date		= (json.ContainsKey("date"))		 ? (string)json["date"]						: null;
	}

	/// <summary>
	/// Each field is read in its own try block, so a missing entry resets only that field to its
	/// default and the other fields still load. Only SerializationException is caught, so any other
	/// exception leaves the constructor.
	/// </summary>
	public MasterItem(SerializationInfo info, StreamingContext context)
	{
		try { id				= (uint)info.GetValue("item_id", typeof(uint)); }						catch(SerializationException) {id = 0;}
		try { name				= (string)info.GetValue("name", typeof(string)); }						catch(SerializationException) {name = null;}
		// Enums are stored as their names by GetObjectData and parsed back here.
		try { type				= EnumUtility.Parse<ItemType>(info.GetString("type")); }				catch(SerializationException) {type = ItemType.None;}
		try { category			= EnumUtility.Parse<ArticleCategory>(info.GetString("category")); }		catch(SerializationException) {category = ArticleCategory.None;}
		try { attribute			= EnumUtility.Parse<ItemAttribute>(info.GetString("attribute")); }		catch(SerializationException) {attribute = ItemAttribute.None;}
		try { effectValue		= (float)info.GetValue("effect_value", typeof(float)); }				catch(SerializationException) {effectValue	= 0f;}
		try { effectValue2		= (float)info.GetValue("effect_value2", typeof(float)); }				catch(SerializationException) {effectValue2	= 0f;}
		try { rarity			= (byte)info.GetValue("rarity", typeof(byte)); }							catch(SerializationException) {rarity = 0;}
		try { price				= (int)info.GetValue("price", typeof(int)); }							catch(SerializationException) {price = 0;}
		try { pointType			= EnumUtility.Parse<ItemPointType>(info.GetString("point_type")); }		catch(SerializationException) {pointType = ItemPointType.None;}
		try { point				= (int)info.GetValue("point", typeof(int)); }							catch(SerializationException) {point = 0;}
		try { eventPoint		= (int)info.GetValue("event_point", typeof(int)); }						catch(SerializationException) {eventPoint = 0;}
		try { pictName			= (string)info.GetValue("picture", typeof(string)); }					catch(SerializationException) {pictName = null;}
		try { size				= (string)info.GetValue("size", typeof(string)); }						catch(SerializationException) {size = null;}
		try { dictType			= EnumUtility.Parse<DictionaryType>(info.GetString("dict_type")); }		catch(SerializationException) {dictType = DictionaryType.None;}
		try { description		= (string)info.GetValue("description", typeof(string)); }				catch(SerializationException) {description = null;}
		try { flags				= (int)info.GetValue("flags", typeof(int)); }							catch(SerializationException) {flags = 0;}
		try { date				= (string)info.GetValue("date", typeof(string)); }						catch(SerializationException) {date = null;}
	}

	/// <summary>
	/// Only items in the Charges category can qualify. Item 3203 and the Powerup, Skip, Summons and
	/// Gacha types return false. Any other type in that category returns true; for example, a
	/// Charges item of type ExpBoost returns true.
	/// </summary>
	public bool IsRollbackTarget
	{
		get
		{
			bool result = false;

			if( IsCharges ) {
				switch( Id ) {
				case 3203:	// デイリー達成回数アップ
					break;

				default:
					switch( Type ) {
					case ItemType.Powerup:	result = false;break;	//強化素材
					case ItemType.Skip:		result = false;break;	//クエストスキップ
					case ItemType.Summons:	result = false;break;	//プリティオモニトル
					case ItemType.Gacha:	result = false;break;	//課金ガチャチケ
					default:				result = true; break;	//ブーストアイテム
					}
					break;
				}
			}

			return result;
		}
	}

	/// <summary>
	/// Groups are added together, so one item can belong to several. For example, a Seed in the
	/// Plant dictionary gets both Seed and Plant.
	/// </summary>
	public ItemSortFlags SortFlag
	{
		get
		{
			// The value starts from All and each matching test ORs in one more group.
			ItemSortFlags sortFlag = ItemSortFlags.All;

			if( Type == ItemType.Seed )					sortFlag |= ItemSortFlags.Seed;

			if( Type == ItemType.FishingBait )			sortFlag |= ItemSortFlags.FishingBait;


			if( Type == ItemType.Food || Type == ItemType.StatusUp ) {
				sortFlag |= ItemSortFlags.Food;
			}
			
			if( PointType == ItemPointType.Delivery )	sortFlag |= ItemSortFlags.Deliverables;

			if( DictType == DictionaryType.Plant )		sortFlag |= ItemSortFlags.Plant;

			if( DictType == DictionaryType.Fish )		sortFlag |= ItemSortFlags.Fish;

			// The Ingredient flag splits Materials: flagged items go to Foodstuff and unflagged
			// ones go to Material, so a Materials item never lands in both.
			if( Type == ItemType.Materials && TestFlag(Flags.Ingredient) ) {
				sortFlag |= ItemSortFlags.Foodstuff;
			}

			// Item 2502 is put in Foppery by its id, whatever its type.
			if( Type == ItemType.Perfume || Type == ItemType.Dye || Type == ItemType.Barber || Type == ItemType.ImuDye || Id == 2502 ) {
				sortFlag |= ItemSortFlags.Foppery;
			}

			if( Type == ItemType.Costume )				sortFlag |= ItemSortFlags.Costume;

			if( Type == ItemType.Accessory || Type == ItemType.MoveSpeed ) {
				sortFlag |= ItemSortFlags.Fitment;
			}

			if( DictType == DictionaryType.Mineral
			 || DictType == DictionaryType.Relic
			 || DictType == DictionaryType.Fossil ) {
				sortFlag |= ItemSortFlags.Excavation;
			}

			if( (Type == ItemType.Materials && !TestFlag(Flags.Ingredient))
			 || (Type == ItemType.Jar1 || Type == ItemType.Jar2 || Type == ItemType.Essence1 || Type == ItemType.Essence2 )
			 ) {
				sortFlag |= ItemSortFlags.Material;
			}

			if( TestFlag(Flags.Gift) ) {
				sortFlag |= ItemSortFlags.Gift;
			}

			if( Type == ItemType.Interior ) {
				sortFlag |= ItemSortFlags.Interior;
			}

			// Etc is added only when the built value equals ItemSortFlags.None.
			if( sortFlag == ItemSortFlags.None ) {
				sortFlag |= ItemSortFlags.Etc;
			}

			return sortFlag;
		}
	}

	/// <summary>
	/// None works as "no filter" and matches every item. Otherwise one shared bit between f and
	/// SortFlag is enough for a match.
	/// </summary>
	public bool TestSortFlag( ItemSortFlags f )
	{
		if( f == ItemSortFlags.None ) {
			return true;
		}

		return (SortFlag & f) != 0 ? true : false;
	}

	/// <summary>
	/// The type switch is checked before the Lunch flag, so a Costume that also has Lunch still
	/// gets PutOn. Only items that fall through the switch can get Eat.
	/// </summary>
	public string UseButtonText
	{
		get
		{
			switch(this.Type) {
			case ItemType.Costume:			return(SystemTextExt.GetText(SystemText.PutOn));
			case ItemType.Accessory:		return(SystemTextExt.GetText(SystemText.Wear));
			case ItemType.FishingBait:		return(SystemTextExt.GetText(SystemText.Equip));
			case ItemType.MoveSpeed:		return(SystemTextExt.GetText(SystemText.Equip));
			case ItemType.Summons:			return(SystemTextExt.GetText(SystemText.Summon));
			case ItemType.StatusUp:			return(SystemTextExt.GetText(SystemText.Use));
			default: break;
			}
			
			if(TestFlag(Flags.Lunch)) {
				return(SystemTextExt.GetText(SystemText.Eat));
			}

			return(SystemTextExt.GetText(SystemText.Use));
		}
	}
	
	/// <summary>
	/// Uses the same order as UseButtonText: type first, then Lunch, then the generic use text.
	/// MoveSpeed gets the generic equip confirm, not a text of its own.
	/// </summary>
	public string UseConfirmText
	{
		get
		{
			switch(this.Type) {
			case ItemType.Costume:			return(SystemTextExt.GetText(SystemText.ItemCostumeConfirm));
			case ItemType.Accessory:		return(SystemTextExt.GetText(SystemText.ItemAccessoryConfirm));
			case ItemType.FishingBait:		return(SystemTextExt.GetText(SystemText.ItemFishingBaitConfirm));
			case ItemType.MoveSpeed:		return(SystemTextExt.GetText(SystemText.ItemEquipConfirm));
			case ItemType.Summons:			return(SystemTextExt.GetText(SystemText.ItemSummonConfirm));
			case ItemType.StatusUp:			return(SystemTextExt.GetText(SystemText.ItemUseConfirm));
			default:break;
			}
			
			if(TestFlag(Flags.Lunch)) {
				return(SystemTextExt.GetText(SystemText.ItemEatConfirm));
			}

			return(SystemTextExt.GetText(SystemText.ItemUseConfirm));
		}
	}

	public uint Id		{ get { return id; } }

	/// <summary>
	/// Returns the first entry in User.RenameItem with this item's id. A missing or empty rename
	/// falls back to the master name, which OrdinalName always returns.
	/// </summary>
	public string Name
	{
		get
		{
			if(User.RenameItem != null)
			{
				UserRename rename = User.RenameItem.Find(r => r.ItemId == id);
				
				if(rename != null && !string.IsNullOrEmpty(rename.Name)) {
					return rename.Name;
				}
			}
			return name;
		}
	}
	
	public string OrdinalName { get { return name; } }

	public ItemType Type		{ get { return type; } }
	public ArticleCategory Category	{ get { return category; } }
	public bool IsRightToUse		{ get { return Category == ArticleCategory.RightToUse; } }
	public bool IsCharges			{ get { return Category == ArticleCategory.Charges; } }
	public ItemAttribute Attribute	{ get { return attribute; } }
	public float EffectValue	{ get { return effectValue; } }
	public float EffectValue2	{ get { return effectValue2; } }
	public int	Rarity			{ get { return rarity; } }
	public int Price			{ get { return price; } }
	/// <summary>
	/// Scales Price by rate and truncates toward zero, and only when Price is positive. A zero or
	/// negative price comes back unchanged. The result is never below 1, and any rate above 1 adds
	/// at least 1. For example, price 100 at rate 0.5 gives 50, price 1 at rate 0.3 gives 1, and
	/// price 1 at rate 1.5 gives (int)1.5 = 1, which equals Price, so it becomes 2.
	/// </summary>
	public int RatePrice(float rate) {
		int result = Price;

		if( result > 0 ) {
			result = (int)(result * rate);
			if( result < 1 ) {
				result = 1;
			}
			if( result == Price && rate > 1f ) {
				result++;
			}
		}

		return result;
	}
	public ItemPointType PointType	{ get { return pointType; } }
	public int Point			{ get { return point; } }
	/// <summary>
	/// Multiplies the stored event points by 5 while WorldData.IsBoost is set, unless the current
	/// limited event record says it is a dungeon. A missing record counts as not a dungeon. For
	/// example, 12 becomes 60.
	/// </summary>
	public int EventPoint		
	{ 
		get
		{
			int eventPoint = this.eventPoint;
			
			if( WorldData.IsBoost ) {
				bool isDungeon = false;
				var mle = Master.GetLimitedEventRecord();
				if( mle != null ) {
					isDungeon = mle.IsDungeon;
				}
				if( !isDungeon ) {
					eventPoint *= 5;
				}
			}
			
			return eventPoint;
		}
	}
	public string PictureName	{ get { return pictName; } }
	public ItemSize Size {
		get {
			return( EnumUtility.Parse<ItemSize>(size) );
		}
	}
	public DictionaryType DictType	{ get { return dictType; } }
	public bool IsDictionary	{ get { return (DictType != DictionaryType.None); } }
	public string Description	{ get { return description; } }
	/// <summary>
	/// True when any bit of f is set, so a combined mask passes if just one of its flags is
	/// present.
	/// </summary>
	public bool TestFlag(Flags f)	{ return (flags & ((int)f)) != 0 ? true : false; }
	public string Date			{ get { return date; } }
	

	public bool IsEvent			{ get { return TestFlag(Flags.Event); } }
	public bool IsGift			{ get { return TestFlag(Flags.Gift); } }
	public bool IsLunch			{ get { return TestFlag(Flags.Lunch); } }

	public bool IsAdult			{ get { return TestFlag(Flags.Adult); } }
	public bool IsChild			{ get { return TestFlag(Flags.Child); } }
	public bool IsBaby			{ get { return TestFlag(Flags.Baby); } }

	public bool IsHighQuality	{ get { return TestFlag(Flags.HighQuality); } }

	public bool IsFaceMask		{ get { return TestFlag(Flags.FaceMask); } }
	public bool IsInsect		{ get { return TestFlag(Flags.Insect); } }

	public bool IsLowQuality	{ get { return TestFlag(Flags.LowQuality); } }
	public bool IsTableFood	{ get { return Type == ItemType.Food; } }
	public bool IsThanksGivingDish { get { return TestThanksGivingDish(Id); } }
	
	/// <summary>
	/// True when Imu is set and none of Baby, Child or Adult is. The combined mask makes TestFlag
	/// report whether any one of the three is present.
	/// </summary>
	public  bool IsImuOnly
	{
		get
		{
			if( TestFlag(Flags.Imu) && !TestFlag(Flags.Baby|Flags.Child|Flags.Adult) ) {
				return( true );
			}
			return( false );
		}
	}
	
	/// <summary>
	/// For seeds, EffectValue holds a crop id, truncated to uint. The result is None when the item
	/// is not a seed, when the id is 0, or when Master has no crop record for it.
	/// </summary>
	public GardenType GardenType
	{
		get
		{
			if(Type == ItemType.Seed)
			{
				uint cropId = (uint)EffectValue;
				
				if(cropId != 0)
				{
					MasterCrop master = Master.GetCropRecord(cropId, 1);
					
					if(master != null) {
						return(master.GardenType);
					}
				}
			}

			return(global::GardenType.None);
		}
	}
	
	#region Thanksgiving
	/// <summary>
	/// Static so it can test a bare id; exactly ids 1900 to 1903 count.
	/// </summary>
	public static bool TestThanksGivingDish( uint what )
	{
		switch( what ) {
		case 1900:		return true;
		case 1901:		return true;
		case 1902:		return true;
		case 1903:		return true;
		}

		return false;
	}
	#endregion
	
	#region ベイク 2014.02.04
	/// <summary>
	/// Writes every field under the keys the serialization constructor reads, with enums written as
	/// their names. A key renamed on one side only would make that field load as its default.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("item_id", id, typeof(uint));
		info.AddValue("name", name, typeof(string));
		info.AddValue("type", type.ToString(), typeof(string));
		info.AddValue("category", category.ToString(), typeof(string));
		info.AddValue("attribute", attribute.ToString(), typeof(string));
		info.AddValue("effect_value", effectValue, typeof(float));
		info.AddValue("effect_value2", effectValue2, typeof(float));
		info.AddValue("rarity", rarity, typeof(byte));
		info.AddValue("price", price, typeof(int));
		info.AddValue("point_type", pointType.ToString(), typeof(string));
		info.AddValue("point", point, typeof(int));
		info.AddValue("event_point", eventPoint, typeof(int));
		info.AddValue("picture", pictName, typeof(string));
		info.AddValue("size", size, typeof(string));
		info.AddValue("dict_type", dictType.ToString(), typeof(string));
		info.AddValue("description", description, typeof(string));
		info.AddValue("flags", flags, typeof(int));
		info.AddValue("date", date, typeof(string));
	}
	#endregion
	
	/// <summary>
	/// Scans ItemLabel.ListBarley in order on every read.
	/// </summary>
	public bool IsBarley {
		get {
			foreach(var checkId in ItemLabel.ListBarley) {
				if(this.Id == checkId) {
					return(true);
				}
			}
			
			return(false);
		}
	}
	
	/// <summary>
	/// True for items that are not Charges, have the Bag attribute and a positive price.
	/// </summary>
	public bool IsStoreBazaar
	{
		get
		{
			return(Category != ArticleCategory.Charges && Attribute == ItemAttribute.Bag && price > 0);
		}
	}
	
	public bool IsAmulet			{ get { return(Type == ItemType.Amulet); } }
	public bool IsDye				{ get { return(Type == ItemType.Dye); } }
	public bool IsEngage			{ get { return(Type == ItemType.Engage); } }
	public bool IsCostume			{ get { return(Type == ItemType.Costume); } }
	public bool IsAccessory			{ get { return(Type == ItemType.Accessory); } }
	
	/// <summary>
	/// For accessories, EffectValue holds the accessory record id. Each of IsGlass, IsShoulder,
	/// IsHead and IsHip calls this method, so each of them does a fresh Master lookup.
	/// </summary>
	public AccessoryType GetAccessoryType()
	{
		if(IsAccessory) {
			MasterAccessory accessory = Master.GetAccessoryRecord((uint)EffectValue);
			
			if( accessory != null ) {
				return(accessory.Type);
			}
		}
		
		return(AccessoryType.None);
	}
	
	public bool IsGlass				{ get { return(GetAccessoryType() == AccessoryType.Glass); } }
	public bool IsShoulder			{ get { return(GetAccessoryType() == AccessoryType.Shoulder); } }
	public bool IsHead				{ get { return(GetAccessoryType() == AccessoryType.Head); } }
	public bool IsHip				{ get { return(GetAccessoryType() == AccessoryType.Hip); } }
	
	/// <summary>
	/// True only for the five listed types.
	/// </summary>
	public bool IsDungeonBoost
	{
		get
		{
			switch(Type) {
			case ItemType.EnemyAvoid:
			case ItemType.TrapAvoid:
			case ItemType.StatusBoost:
			case ItemType.ExpBoost:
			case ItemType.Regenerate:
				return(true);
			default:
				break;
			}
			
			return(false);
		}
	}
	
	public bool IsTrap
	{
		get
		{
			return(Type == ItemType.Trap);
		}
	}
	
	public bool IsEquipment 
	{
		get
		{
			switch(Type) {
			case ItemType.Accessory:
			case ItemType.Costume:
			case ItemType.FishingBait:
			case ItemType.MoveSpeed:
				return(true);
			default:
				break;
			}
			
			return(false);
		}
	}

	/// <summary>
	/// True for any Charges item, any enchant, and the Skip and Weapon types.
	/// </summary>
	public bool IsMustNotHaveNPC {
		get {
			if( IsCharges ) {
				return true;
			}
			if( IsEnchant ) {
				return true;
			}
			if( Type == ItemType.Skip ) {
				return true;
			}
			if( Type == ItemType.Weapon ) {
				return true;
			}

			return false;
		}
	}
	
	/// <summary>
	/// Requires the Bag attribute, a point type equal to the argument (Delivery by default), a
	/// category other than Charges, and a positive Point. All four must hold.
	/// </summary>
	public bool IsCanDelivery( ItemPointType pointType = ItemPointType.Delivery )
	{
		if( Attribute == ItemAttribute.Bag
		 && PointType == pointType
		 && IsCharges == false
		 && Point > 0 ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// The item must pass IsCanDelivery with the default Delivery point type and also be one of the
	/// four listed types.
	/// </summary>
	public bool IsDeliveryNPC {
		get {
			if( IsCanDelivery() ) {
				switch(Type) {
				case ItemType.Jar1:
				case ItemType.Jar2:
				case ItemType.Delivery:
				case ItemType.Mature:
					return true;
				}
			}

			return false;
		}	
	}
	
	/// <summary>
	/// For traps, EffectValue holds the trap record id. The result is true only for a healing trap
	/// whose type is AddHPPer or Undefined and whose range equals the argument.
	/// </summary>
	public bool IsAddHP(TrapRange range)
	{
		if(Type == ItemType.Trap)
		{
			MasterTrap trap = Master.GetTrapRecord((uint)this.effectValue);
			
			if(trap != null && trap.IsHeal &&
			   (trap.Type == TrapType.AddHPPer || trap.Type == TrapType.Undefined) &&
			   trap.Range == range) return(true);
		}
		
		return(false);
	}
	
	public bool IsFishingBait
	{
		get
		{
			return(Type == ItemType.FishingBait);
		}
	}
	
	public bool IsInterior			{ get { return(Type == ItemType.Interior); } }
	
	#region 付加効果
	public bool IsEnchant { get { return Attribute == ItemAttribute.Enchant; } }
	
	/// <summary>
	/// For example, BoostJobPoint is capped at 20, the three Specialize stances at 50, BoostAddSp
	/// at 0.25, and any type not listed at 25.
	/// </summary>
	public static float GetEnchantEffectMax(ItemType type)
	{
		switch(type) {
		case ItemType.BoostJobPoint: 		return( BoostJobPointEffectValueMax );
		case ItemType.FishingRecovery: 		return( FishingRecoveryEffectValueMax );
		case ItemType.BusinessAcumen: 		return( BusinessAcumenEffectValueMax );
		case ItemType.SpecializeOneHand: 			return( SpecializeWeaponStanceValueMax );
		case ItemType.SpecializeTwoHand: 			return( SpecializeWeaponStanceValueMax );
		case ItemType.SpecializeDuelWield: 			return( SpecializeWeaponStanceValueMax );
		case ItemType.BoostAddSp: 			return( BoostAddSpEffectValueMax );
		default:							return( EnchantEffectValueMax );
		}
	}
	
	/// <summary>
	/// Returns 0 for items that are not enchants and for a count of zero or less. Otherwise it
	/// passes EffectValue, EffectValue2 and count - 1 to the UnityUtility helpers, then hands the
	/// result to UnityUtility.Range with 0 and this type's cap from GetEnchantEffectMax.
	/// </summary>
	public float GetEnchantEffectValue(int count=1) 
	{
		if( IsEnchant && count > 0 ) {
			float total = UnityUtility.AddFloat( EffectValue, UnityUtility.MultipleFloat( EffectValue2, (count-1)) );
			return UnityUtility.Range(0f, GetEnchantEffectMax(Type), total);
		}
		return 0f;
	}
	
	/// <summary>
	/// Returns null for items that are not enchants, for a count of zero or less, and for enchant
	/// types not listed in the switch. The chosen format gets the value from GetEnchantEffectValue
	/// as its argument.
	/// </summary>
	public string GetEnchantEffectText(int count=1) 
	{
		if( IsEnchant && count > 0 ) {
			string format;
			switch(Type) {
				case ItemType.BoostAgility: format = SystemTextExt.GetText(SystemText.BoostAgilityEffectFormat); break;
				case ItemType.BoostStrength: format = SystemTextExt.GetText(SystemText.BoostStrengthEffectFormat); break;
				case ItemType.BoostSpirit: format = SystemTextExt.GetText(SystemText.BoostSpiritEffectFormat); break;
				case ItemType.RecoveryCp: format = SystemTextExt.GetText(SystemText.RecoveryCpEffectFormat); break;
				case ItemType.ComboBonus: format = SystemTextExt.GetText(SystemText.ComboBonusEffectFormat); break;
				case ItemType.BoostJobPoint: format = SystemTextExt.GetText(SystemText.BoostJobPointEffectFormat); break;
				case ItemType.BoostCharm: format = SystemTextExt.GetText(SystemText.BoostCharmEffectFormat); break;
				case ItemType.FishingRecovery: format = SystemTextExt.GetText(SystemText.FishingRecoveryEffectFormat); break;
				case ItemType.BoostAddSp: format = SystemTextExt.GetText(SystemText.BoostAddSpEffectFormat); break;
				case ItemType.BusinessAcumen: format = SystemTextExt.GetText(SystemText.BusinessAcumenEffectFormat); break;
				case ItemType.Defense: format = SystemTextExt.GetText(SystemText.DefenseEffectFormat); break;
				case ItemType.SpecializeOneHand: format = SystemTextExt.GetText(SystemText.SpecializeOneHandFormat); break;
				case ItemType.SpecializeTwoHand: format = SystemTextExt.GetText(SystemText.SpecializeTwoHandFormat); break;
				case ItemType.SpecializeDuelWield: format = SystemTextExt.GetText(SystemText.SpecializeDuelWieldFormat); break;
				case ItemType.BoostPCAgility: format = SystemTextExt.GetText(SystemText.BoostPCAgilityEffectFormat); break;
				case ItemType.BoostPCStrength: format = SystemTextExt.GetText(SystemText.BoostPCStrengthEffectFormat); break;
				case ItemType.BoostPCSpirit: format = SystemTextExt.GetText(SystemText.BoostPCSpiritEffectFormat); break;
				case ItemType.BattleRewardRetry: format = SystemTextExt.GetText(SystemText.BattleRewardRetryEffectFormat); break;
				default: format = null; break;
			}
			
			if( format != null ) {
				return string.Format(format, GetEnchantEffectValue(count));
			}
		}
		return null;
	}
	#endregion

	#region Powerup
	public bool IsPowerup { get { return( Type == ItemType.Powerup ); } }

	/// <summary>
	/// EffectValue is cast to int before it is multiplied, so 2.7 with count 3 gives 2 * 3 = 6, not
	/// 8.
	/// </summary>
	public int GetPowerupNormalExp( int count )
	{
		return( IsPowerup ? (int)EffectValue * count : 0 );
	}

	/// <summary>
	/// Bonus experience is given only when this item's rarity is at least the weapon's rarity. For
	/// example, a rarity 3 item on a rarity 4 weapon gives 0.
	/// </summary>
	public int GetPowerupBonusExp( int count, int weaponRarity )
	{
		if( IsPowerup && Rarity >= weaponRarity ) {
			return (int)EffectValue2 * count;
		}
		return 0;
	}

	/// <summary>
	/// Adds the two parts, so an item that is not a power-up gives 0.
	/// </summary>
	public int GetPowerupTotalExp( int count, int weaponRarity )
	{
		return GetPowerupNormalExp(count) + GetPowerupBonusExp(count, weaponRarity);
	}
	#endregion
}
