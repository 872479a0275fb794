/*
 * Holds one weapon's master record, built either from a parsed JSON dictionary whose values are
 * strings or from .NET serialization data through ISerializable. Both constructors give each
 * absent key a zero, None or null value. GetObjectData writes the same key names that the
 * serialization constructor reads, so a round trip restores every field. Once built, the record is
 * read-only: fields are private and exposed only through getters, some of which derive flags such
 * as the rarity tiers or recyclability.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class MasterWeapon : ISerializable
{
	/// <summary>
	/// Rarity tiers stored in the rarity byte; a record with no "rarity" key gets 0, which matches
	/// none of the IsRarity flags below.
	/// </summary>
	public const int RarityNormal		= 1;
	public const int RarityNormalPlus	= 2;
	public const int RarityRare			= 3;
	public const int RarityRarePlus		= 4;
	public const int RarityLegend		= 5;
	public const int RarityLegendPlus	= 6;

	/// <summary>
	/// Each present value must be a string, since a non-string value throws InvalidCastException on
	/// the cast. A numeric string out of range for its field type throws on parse: "300" overflows
	/// byte for rarity or cp, and "200" overflows sbyte for hit, dodge or critical. An absent key
	/// takes the default on the right side of its line.
	/// </summary>
	public MasterWeapon (Dictionary<string,object> json)
	{
		id				 = json.ContainsKey("id")				 ? uint.Parse((string)json["id"])								: (uint)0;
		name			 = json.ContainsKey("name")				 ? (string)json["name"] 										: null;
		// Enum fields arrive as names and go through EnumUtility.Parse; a missing key gives None
		// without calling the parser.
		category		 = json.ContainsKey("category")			 ? EnumUtility.Parse<ArticleCategory>((string)json["category"])	: ArticleCategory.None;
		stance			 = json.ContainsKey("stance")			 ? EnumUtility.Parse<WeaponStance>((string)json["stance"])	: WeaponStance.None;
		attribute		 = json.ContainsKey("attribute")		 ? EnumUtility.Parse<WeaponAttribute>((string)json["attribute"]): WeaponAttribute.None;
		rarity			 = json.ContainsKey("rarity")			 ? byte.Parse((string)json["rarity"])							: (byte)0;
		levelMax		 = json.ContainsKey("level_max")		 ? int.Parse((string)json["level_max"])							: 0;
		expId			 = json.ContainsKey("exp_id") 			 ? uint.Parse((string)json["exp_id"]) 							: (uint)0;
		power			 = json.ContainsKey("power")			 ? int.Parse((string)json["power"])								: 0;
		risePower		 = json.ContainsKey("rise_power")		 ? int.Parse((string)json["rise_power"])						: 0;
		defense			 = json.ContainsKey("defense")			 ? int.Parse((string)json["defense"])							: 0;
		riseDefense		 = json.ContainsKey("rise_defense")		 ? int.Parse((string)json["rise_defense"])						: 0;
		cp				 = json.ContainsKey("cp")				 ? byte.Parse((string)json["cp"])								: (byte)0;
		hit				 = json.ContainsKey("hit")				 ? sbyte.Parse((string)json["hit"])								: (sbyte)0;
		critical		 = json.ContainsKey("critical")			 ? sbyte.Parse((string)json["critical"])						: (sbyte)0;
		rightModelName	 = json.ContainsKey("right_model_name")	 ? (string)json["right_model_name"]								: null;
		leftModelName	 = json.ContainsKey("left_model_name")	 ? (string)json["left_model_name"] 								: null;
		// The JSON key is "icon", and the serialized form uses that same key.
		iconName		 = json.ContainsKey("icon")				 ? (string)json["icon"] 										: null;
		description		 = json.ContainsKey("description")		 ? (string)json["description"] 									: null;
		// InvariantCulture makes "1.5" parse as 1.5 whatever the device locale; under a locale
		// with a comma decimal separator the string could otherwise be misread or rejected. A
		// missing key gives 0 here.
		eventMag		 = json.ContainsKey("event_mag")		 ? float.Parse((string)json["event_mag"], System.Globalization.CultureInfo.InvariantCulture)						: 0f;
		eventRightModelName = json.ContainsKey("event_right_model_name") ? (string)json["event_right_model_name"] : null;
		eventLeftModelName	= json.ContainsKey("event_left_model_name")	 ? (string)json["event_left_model_name"] : null;
		point			 = json.ContainsKey("point")			 ? uint.Parse((string)json["point"])							: 0;
		date			 = json.ContainsKey("date")				 ? (string)json["date"] 										: null;
		dodge				 = json.ContainsKey("dodge")					 ? sbyte.Parse((string)json["dodge"])								: (sbyte)0;
	}

	/// <summary>
	/// Deserialization constructor used by the formatter. Each field is read by name in its own try
	/// block, so data lacking one name throws SerializationException only for that field. That
	/// field takes its default while the rest still load. Lookups are by name, so the order here
	/// need not match GetObjectData.
	/// </summary>
	public MasterWeapon( SerializationInfo info, StreamingContext context )
	{
		try {
			this.id = (uint)info.GetValue("id", typeof(uint));
		} catch( SerializationException ) {
			this.id = 0;
		}
		try {
			this.name = (string)info.GetValue("name", typeof(string));
		} catch( SerializationException ) {
			this.name = null;
		}
		// The enums were written as their names by GetObjectData and are parsed back from that
		// string.
		try {
			this.category = EnumUtility.Parse<ArticleCategory>(info.GetString("category"));
		} catch( SerializationException ) {
			this.category = ArticleCategory.None;
		}
		try {
			this.stance = EnumUtility.Parse<WeaponStance>(info.GetString("stance"));
		} catch( SerializationException ) {
			this.stance = WeaponStance.None;
		}

		try {
			this.attribute = EnumUtility.Parse<WeaponAttribute>(info.GetString("attribute"));
		} catch( SerializationException ) {
			this.attribute = WeaponAttribute.None;
		}

		try {
			this.rarity = (byte)info.GetValue("rarity", typeof(byte));
		} catch( SerializationException ) {
			this.rarity = 0;
		}
		try {
			this.levelMax = (int)info.GetValue("level_max", typeof(int));
		} catch( SerializationException ) {
			this.levelMax = 0;
		}
		try {
			this.expId = (uint)info.GetValue("exp_id", typeof(uint));
		} catch( SerializationException ) {
			this.expId = 0;
		}
		try {
			this.power = (int)info.GetValue("power", typeof(int));
		} catch( SerializationException ) {
			this.power = 0;
		}
		try {
			this.risePower = (int)info.GetValue("rise_power", typeof(int));
		} catch( SerializationException ) {
			this.risePower = 0;
		}
		try {
			this.defense = (int)info.GetValue("defense", typeof(int));
		} catch( SerializationException ) {
			this.defense = 0;
		}
		try {
			this.riseDefense = (int)info.GetValue("rise_defense", typeof(int));
		} catch( SerializationException ) {
			this.riseDefense = 0;
		}
		try {
			this.cp = (byte)info.GetValue("cp", typeof(byte));
		} catch( SerializationException ) {
			this.cp = 0;
		}
		try {
			this.hit = (sbyte)info.GetValue("hit", typeof(sbyte));
		} catch( SerializationException ) {
			this.hit = 0;
		}
		try {
			this.critical = (sbyte)info.GetValue("critical", typeof(sbyte));
		} catch( SerializationException ) {
			this.critical = 0;
		}
		try {
			this.rightModelName = (string)info.GetValue("right_model_name", typeof(string));
		} catch( SerializationException ) {
			this.rightModelName = null;
		}
		try {
			this.leftModelName = (string)info.GetValue("left_model_name", typeof(string));
		} catch( SerializationException ) {
			this.leftModelName = null;
		}
		try {
			this.iconName = (string)info.GetValue("icon", typeof(string));
		} catch( SerializationException ) {
			this.iconName = null;
		}
		try {
			this.description = (string)info.GetValue("description", typeof(string));
		} catch( SerializationException ) {
			this.description = null;
		}
		// A missing event_mag here falls back to 1, while the JSON constructor uses 0 for an
		// absent key.
		try {
			this.eventMag = (float)info.GetValue("event_mag", typeof(float));
		} catch( SerializationException ) {
			this.eventMag = 1f;
		}
		try {
			this.eventRightModelName = (string)info.GetValue("event_right_model_name", typeof(string));
		} catch( SerializationException ) {
			this.eventRightModelName = null;
		}
		try {
			this.eventLeftModelName = (string)info.GetValue("event_left_model_name", typeof(string));
		} catch( SerializationException ) {
			this.eventLeftModelName = null;
		}
		try {
			this.point = (uint)info.GetValue("point", typeof(uint));
		} catch( SerializationException ) {
			this.point = 0;
		}
		try {
			this.date = (string)info.GetValue("date", typeof(string));
		} catch( SerializationException ) {
			this.date = null;
		}
		try {
			this.dodge = (sbyte)info.GetValue("dodge", typeof(sbyte));
		} catch( SerializationException ) {
			this.dodge = 0;
		}
	}

	/// <summary>
	/// Backing fields; their numeric widths bound what the JSON parses accept (byte 0 to 255, sbyte
	/// -128 to 127).
	/// </summary>
	private uint				id;
	private string				name;
	private ArticleCategory		category;
	private WeaponStance		stance;
	private WeaponAttribute		attribute;
	private byte				rarity;
	private int					levelMax;
	private uint				expId;
	private int					power;
	private int					risePower;
	private int					defense;
	private int					riseDefense;
	private byte				cp;
	private sbyte				hit;
	private sbyte				dodge;
	private sbyte				critical;
	private string				rightModelName;
	private string				leftModelName;
	private string				iconName;
	private string				description;
	private float				eventMag;
	private string				eventRightModelName;
	private string				eventLeftModelName;
	private uint				point;
	private string				date;

	public uint					Id					{ get{ return this.id; } }
	public string				Name				{ get{ return this.name; } }
	public ArticleCategory		Category			{ get{ return this.category; } }
	/// <summary>
	/// True only for the RightToUse category.
	/// </summary>
	public bool					IsRightToUse		{ get { return this.Category == ArticleCategory.RightToUse; } }
	public WeaponStance			Stance				{ get{ return this.stance; } }
	public WeaponAttribute		Attribute			{ get{ return this.attribute; } }
	/// <summary>
	/// Derived on every read from Attribute through GetSkillAttribute rather than stored.
	/// </summary>
	public SkillAttribute		SkillAttribute		{ get{ return this.Attribute.GetSkillAttribute(); } }

	/// <summary>
	/// The byte-sized fields rarity, cp, hit, dodge and critical are widened to int on read, so
	/// callers never handle the narrow types.
	/// </summary>
	public int					Rarity				{ get{ return this.rarity; } }
	public bool					IsRarityNormal		{ get{ return this.rarity == RarityNormal; } }
	public bool					IsRarityNormalPlus	{ get{ return this.rarity == RarityNormalPlus; } }
	public bool					IsRarityRare		{ get{ return this.rarity == RarityRare; } }
	public bool					IsRarityRarePlus	{ get{ return this.rarity == RarityRarePlus; } }
	public bool					IsRarityLegend		{ get{ return this.rarity == RarityLegend; } }
	public bool					IsRarityLegendPlus	{ get{ return this.rarity == RarityLegendPlus; } }
	public int					LevelMax			{ get{ return this.levelMax; } }
	public uint					ExpId				{ get{ return this.expId; } }
	public int					Power				{ get{ return this.power; } }
	public int					RisePower			{ get{ return this.risePower; } }
	public int					Defense				{ get{ return this.defense; } }
	public int					RiseDefense			{ get{ return this.riseDefense; } }
	public int					Cp					{ get{ return this.cp; } }
	public int					Hit					{ get{ return this.hit; } }
	public int					Dodge				{ get{ return this.dodge; } }
	public int					Critical			{ get{ return this.critical; } }
	public string				RightModelName		{ get{ return this.rightModelName; } }
	public string				LeftModelName		{ get{ return this.leftModelName; } }
	public string				IconName			{ get{ return this.iconName; } }
	public string				Description			{ get{ return this.description; } }
	public float				EventMag			{ get{ return this.eventMag; } }
	public string				EventRightModelName { get{ return this.eventRightModelName; } }
	public string				EventLeftModelName	{ get{ return this.eventLeftModelName; } }
	public uint					Point				{ get{ return this.point; } }
	/// <summary>
	/// A weapon counts as recyclable whenever it carries a nonzero point value; a missing "point"
	/// key gives 0 and so false.
	/// </summary>
	public bool					IsCanRecycle		{ get{ return this.Point != 0; } }
	/// <summary>
	/// Kept as the raw source string; no date parsing happens here.
	/// </summary>
	public string				Date				{ get{ return this.date; } }

	//============================================================
	// function
	//------------------------------------------------------------
	public void GetObjectData( SerializationInfo info, StreamingContext context )
	{
		// Writes every field under the key the serialization constructor reads; the three enums go
		// out as their ToString names, matching the GetString calls there.
		info.AddValue("id", this.id, typeof(uint));
		info.AddValue("name", this.name, typeof(string));
		info.AddValue("category", this.category.ToString(), typeof(string));
		info.AddValue("stance", this.stance.ToString(), typeof(string));
		info.AddValue("attribute", this.attribute.ToString(), typeof(string));
		info.AddValue("rarity", this.rarity, typeof(byte));
		info.AddValue("level_max", this.levelMax, typeof(int));
		info.AddValue("exp_id", this.expId, typeof(uint));
		info.AddValue("power", this.power, typeof(int));
		info.AddValue("rise_power", this.risePower, typeof(int));
		info.AddValue("defense", this.defense, typeof(int));
		info.AddValue("rise_defense", this.riseDefense, typeof(int));
		info.AddValue("cp", this.cp, typeof(byte));
		info.AddValue("hit", this.hit, typeof(sbyte));
		info.AddValue("critical", this.critical, typeof(sbyte));
		info.AddValue("right_model_name", this.rightModelName, typeof(string));
		info.AddValue("left_model_name", this.leftModelName, typeof(string));
		info.AddValue("icon", this.iconName, typeof(string));
		info.AddValue("description", this.description, typeof(string));
		info.AddValue("event_mag", this.eventMag, typeof(float));
		info.AddValue("event_right_model_name", this.eventRightModelName, typeof(string));
		info.AddValue("event_left_model_name", this.eventLeftModelName, typeof(string));
		info.AddValue("point", this.point, typeof(uint));
		info.AddValue("date", this.date, typeof(string));
		// dodge is written last, though it is declared between hit and critical; SerializationInfo
		// lookups are by name, so position has no effect.
		info.AddValue("dodge", this.dodge, typeof(sbyte));
	}
}
