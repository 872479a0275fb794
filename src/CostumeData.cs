/*
 * Picks the costume record a character wears. It combines the equipped bag item stored in each
 * instance with a JSON table that is loaded once and cached in a static field. Lookups walk the
 * table four levels deep: a job key taken from the character's group or title, the sex name, an
 * age/marriage key, and an area/event key. The leaf is a string parsed into a uint costume id. An
 * equipped costume item wins over the table unless the character is in the thermae area or, with
 * events enabled, at a wedding or funeral that the costume is not flagged to cover. A missing
 * level at any depth ends in 0, and the model, texture and accessory helpers turn the id into
 * master-record data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 着ている衣装
/// </summary>
[System.SerializableAttribute]
public class CostumeData
{
	/// <summary>
	/// Zero means nothing is equipped; GetCostumeID and RoomCostumeId consult the item only when
	/// this is non-zero.
	/// </summary>
	uint	current;			// 袋に装備している服装

	public	CostumeData( uint equip )
	{	current = equip;	}

	public	uint	Current		{	get { return current; }	}

	public	MasterItem	Item	{	get { return Master.GetItemRecord( current );	}	}


	/// <summary>
	/// Resolves the item id through the item master first; if that lookup gives null, the overload
	/// below returns 0.
	/// </summary>
	public	static uint	GetItemCostumeId( uint itemId, ProfileData.SexCode sex )
	{
		return	GetItemCostumeId( Master.GetItemRecord( itemId ), sex );
	}

	/// <summary>
	/// Only items whose attribute is Bag and whose type is Costume carry a costume id. Female
	/// characters read EffectValue2 and every other sex reads EffectValue. A null or any other item
	/// gives 0, which callers treat as no costume.
	/// </summary>
	public	static uint	GetItemCostumeId( MasterItem item, ProfileData.SexCode sex )
	{
		if( item != null && item.Attribute == ItemAttribute.Bag && item.Type == ItemType.Costume )
		{
			return	(sex == ProfileData.SexCode.Female) ? (uint)item.EffectValue2 : (uint)item.EffectValue;
		}
		return	0;
	}
	/// <summary>
	/// A zero id maps straight to null without querying the costume master.
	/// </summary>
	public	static MasterCostume	GetItemCostume( MasterItem item, ProfileData.SexCode sex )
	{
		uint	costumeId	= GetItemCostumeId( item, sex );
		return	(costumeId != 0) ? Master.GetCostumeRecord( costumeId ) : null;
	}

	public	uint	ItemCostumeId( ProfileData.SexCode sex )
	{
		return	GetItemCostumeId( this.Item, sex );
	}

	public	MasterCostume	ItemCostume( ProfileData.SexCode sex )
	{
		return	GetItemCostume( this.Item, sex );

	}

	/// <summary>
	/// Shared by every instance and filled on first access through costumeData.
	/// </summary>
	[System.NonSerialized]
	private	static	Dictionary<string,object>		jsonCostume	= null;


	/// <summary>
	/// Loads the "CostumeData" resource the first time it is read and reuses it afterwards. If the
	/// load yields null, the next access tries again.
	/// </summary>
	static	Dictionary<string,object>		costumeData
	{
		get
		{
			if( jsonCostume == null )
			{
				jsonCostume = ResourceLoad.Json( "CostumeData" );
			}
			return	jsonCostume;
		}
	}

	/// <summary>
	/// Member names are turned into table keys with ToString, so renaming a member here, in
	/// keyMarry or in keyArea changes which JSON entry is read.
	/// </summary>
	private enum keyJob : int
	{	king	= 0,
		child,
		knight,
		striker,
		gunner,
		farmer,
		temple,
		traveler,
		people,
		baby,
		steward1,
		steward2,
		royal,
		imu,
	}

	/// <summary>
	/// Used for save-slot lookups, where there is no live character. Titles not listed fall through
	/// to people, and this mapping never produces baby, steward1, steward2 or imu.
	/// </summary>
	private keyJob	getKeyJob( JobTitle.Index job )
	{
		switch( job )
		{
			case JobTitle.Index.King:
			case JobTitle.Index.BeforeKing:
				return	keyJob.king;

			case JobTitle.Index.KingHusband:
			case JobTitle.Index.KingSuccessor:
			case JobTitle.Index.KingChild:
			case JobTitle.Index.KingHusbandOld:
			case JobTitle.Index.KingChildOld:
				return	keyJob.royal;

			case JobTitle.Index.PriestMaster:
			case JobTitle.Index.Priest:
			case JobTitle.Index.MikoMaster:
			case JobTitle.Index.Miko:
				return	keyJob.temple;

			case JobTitle.Index.KnightCaptain:
			case JobTitle.Index.KnightHeavy:
			case JobTitle.Index.KnightLight:
				return	keyJob.knight;

			case JobTitle.Index.StrikerCaptain:
			case JobTitle.Index.StrikerLeader:
			case JobTitle.Index.Striker:
			case JobTitle.Index.StrikerHonorary:
				return	keyJob.striker;

			case JobTitle.Index.GunnerMaster:
			case JobTitle.Index.GunnerLeader:
			case JobTitle.Index.Gunner:
				return	keyJob.gunner;

			case JobTitle.Index.FarmerLeader:
			case JobTitle.Index.FarmerSubLeader:
			case JobTitle.Index.FarmerCaretakers:
			case JobTitle.Index.FarmerAdmin:
				return	keyJob.farmer;

			case JobTitle.Index.Traveler:
				return	keyJob.traveler;

			case JobTitle.Index.Student:
			case JobTitle.Index.Toddler:
			case JobTitle.Index.Baby:
				return	keyJob.child;

			default:
				break;
		}
		return	keyJob.people;
	}

	/// <summary>
	/// isKing alone separates king from royal, with no coronation check. School and Unknown both
	/// give child, and any other group gives people.
	/// </summary>
	private keyJob	getKeyJob( HumanData.Group company, bool isKing )
	{
		switch( company )
		{
			case	HumanData.Group.Royal:
				if( isKing )
				{	return	keyJob.king
					;}
				else
				{	return	keyJob.royal
					;}
			case	HumanData.Group.Temple:
				return	keyJob.temple
				;
			case	HumanData.Group.Knight:
				return	keyJob.knight
				;
			case	HumanData.Group.Striker:
				return	keyJob.striker
				;
			case	HumanData.Group.Gunner:
				return	keyJob.gunner
				;
			case	HumanData.Group.Farmer:
				return	keyJob.farmer
				;
			case	HumanData.Group.Traveler:
				return	keyJob.traveler
				;
			case	HumanData.Group.School:
				return	keyJob.child
				;
			case	HumanData.Group.Unknown:
				return	keyJob.child
				;
		}
		return	keyJob.people;
	}

	/// <summary>
	/// Royal humans get king only when they are the king and the coronation has happened; otherwise
	/// they get royal. Unknown-company humans get baby when IsBaby is true, else child. Tavern and
	/// Library stewards get steward1 and steward2, other stewards get baby, imu get imu, and any
	/// other animal gets baby.
	/// </summary>
	private keyJob	getKeyJob( AnimalData ad )
	{
		if( ad.IsHuman )
		{
			HumanData	man	= ad.GetHuman;
			switch( man.Company )
			{
				case	HumanData.Group.Royal:
					if( man.IsKing && WorldData.SaveData.KingData.IsCoronation )
					{	return	keyJob.king
						;}
					else
					{	return	keyJob.royal
						;}
				case	HumanData.Group.Temple:
					return	keyJob.temple
					;
				case	HumanData.Group.Knight:
					return	keyJob.knight
					;
				case	HumanData.Group.Striker:
					return	keyJob.striker
					;
				case	HumanData.Group.Gunner:
					return	keyJob.gunner
					;
				case	HumanData.Group.Farmer:
					return	keyJob.farmer
					;
				case	HumanData.Group.Traveler:
					return	keyJob.traveler
					;
				case	HumanData.Group.School:
					return	keyJob.child
					;
				case	HumanData.Group.Unknown:
					if( man.IsBaby )
					{	return	keyJob.baby
					;}
					return	keyJob.child
					;
			}
			return	keyJob.people;
		}
		else if( ad.IsSteward )
		{
			switch( ad.GetSteward.Company )
			{
				case	StewardData.Group.Tavern:
					return	keyJob.steward1
					;
				case	StewardData.Group.Library:
					return	keyJob.steward2
					;
			}
			return	keyJob.baby;
		}
		else if( ad.IsImu )
		{
			return	keyJob.imu
			;
		}
		return	keyJob.baby;
	}

	/// <summary>
	/// Callers choose in this priority: elder when over prime, even if married, then marriaged,
	/// then single.
	/// </summary>
	private enum keyMarry : int
	{	elder	= 0,
		marriaged,
		single,
	}

	/// <summary>
	/// True only during either marriage event and only when this person's ManId matches today's
	/// groom or bride. A null schedule for today gives false.
	/// </summary>
	private bool testWhiteDress( HumanData man )
	{
		if( man.CurrentEvent == ScheduleSystem.EventLabel.MarriagePartA
		||	man.CurrentEvent == ScheduleSystem.EventLabel.MarriagePartB )
		{
			WeddingData.Info		today	= WorldData.WeddingSchedules.Today;
			if( today != null )
			{
				if( (today.Male != null && today.Male.ManId == man.ManId) ||
					(today.Female != null && today.Female.ManId == man.ManId) )
				{
					return	true;
				}
			}
		}
		return	false;
	}

	private bool testBlackDress( HumanData man )
	{
		if( man.CurrentEvent == ScheduleSystem.EventLabel.Funeral )
		{
			return	true;	// お葬式だったら礼服
		}
		return	false;
	}

	/// <summary>
	/// Gives false while the person's own current event is DragonDropCup2, or when there is no
	/// tournament winner.
	/// </summary>
	private bool testDDcampion( HumanData man )
	{
		if( man.CurrentEvent != ScheduleSystem.EventLabel.DragonDropCup2 &&
			WorldData.Companys.DDCup.TournamentWinner != null &&
			WorldData.Companys.DDCup.TournamentWinner.ManId == man.ManId )
		{
			return	true;	// ドラドロ優勝者はタイトルに関わらずCampionの衣装
		}
		return	false;
	}

	private enum keyArea : int
	{	white	= 0,
		black,
		ddwin,
		ddhome,
		naked,
		home,
		normal,
	}

	/// <summary>
	/// Humans: an equipped costume is returned unless it is blocked in the thermae area or, when
	/// disableEvent is false, at a wedding or funeral. Otherwise the area key is chosen and read
	/// from the table. Stewards and imu always use the single branch. Any other animal, a null ad,
	/// or a missing table level gives 0.
	/// </summary>
	public	uint	GetCostumeID( AnimalData ad, bool disableEvent = false )
	{
		if( ad != null )
		{
			Dictionary<string,object>	cd	= costumeData;
			if( cd != null )
			{
				keyJob	keyJ	= getKeyJob( ad );
				string	key1	= keyJ.ToString();
				if( cd.ContainsKey( key1 ) )
				{

					Dictionary<string,object>		d2	= (Dictionary<string,object>)cd[key1];
					string	key2	= ad.Sex.ToString();
					if( d2.ContainsKey( key2 ) )
					{
						Dictionary<string,object>		d3	= (Dictionary<string,object>)d2[key2];
						if( ad.IsHuman )
						{
							HumanData	man		= ad.GetHuman;
							string		key3;
							// For example, a married person who is over prime reads the elder
							// entry, because the age test comes first.
							if( man.Profile.IsOverPrime )
							{	key3 = keyMarry.elder.ToString();
							}
							else
							if( man.IsMarriaged )
							{	key3 = keyMarry.marriaged.ToString();
							}
							else
							{	key3 = keyMarry.single.ToString();
							}
							if( d3.ContainsKey( key3 ) )
							{
								Dictionary<string,object>		d4	= (Dictionary<string,object>)d3[key3];
								string	key4	= null;
								// A blocked or missing equipped costume does not return here;
								// control falls through to the area table below.
								if( current != 0 )
								{
									MasterCostume	cos	= ItemCostume( man.Sex );	// 支給されている服を着る
									if( cos != null )
									{
										// Example: an equipped costume without IsOverwriteThermae,
										// worn in the thermae area, is skipped, and the naked key
										// is used instead.
										if( (man.NowArea == AreaData.ThermaeArea && !cos.IsOverwriteThermae)	// 温泉には持ち込めない
										||	(!disableEvent && testWhiteDress( man ) && !cos.IsOverwriteWhite)
										||	(!disableEvent && testBlackDress( man ) && !cos.IsOverwriteBlack) )
										{
										}
										else
										{
											return	cos.Id;	// 支給されている服を着る
										}
									}
									else
									{
									}
								}
								// Area keys are chosen in priority order: naked in the thermae
								// area, then white and black for events, then home or ddhome once
								// the person has arrived home, then ddwin for the champion, and
								// finally normal.
								if( man.NowArea == AreaData.ThermaeArea )
								{	key4	= keyArea.naked.ToString()
								;}
								else
								if( !disableEvent && testWhiteDress( man ) )
								{	key4	= keyArea.white.ToString()
								;}
								else
								if( !disableEvent && testBlackDress( man ) )
								{	key4	= keyArea.black.ToString()
								;}
								else
								if( man.IsArrivedHome )
								{
									if( testDDcampion( man ) )
									{	key4 = keyArea.ddhome.ToString()
									;}
									else
									{	key4 = keyArea.home.ToString()
									;}
								}
								else
								if( testDDcampion( man ) )
								{	key4	= keyArea.ddwin.ToString()
								;}
								else
								{	key4	= keyArea.normal.ToString()
								;}

								if( key4 != null )
								{
									if( d4.ContainsKey( key4 ) )
									{
										// Leaves are stored as strings, so a non-numeric value
										// makes uint.Parse throw instead of returning 0.
										return	uint.Parse( (string)d4[key4] );
									}
								}
								else
								{
								}
							}
							else
							if( man.IsLiving )
							{
							}
						}
						else if( ad.IsSteward || ad.IsImu )
						{
							string	key3	= keyMarry.single.ToString();
							if( d3.ContainsKey( key3 ) )
							{
								Dictionary<string,object>		d4	= (Dictionary<string,object>)d3[key3];
								string	key4	= null;
								if( ad.NowArea == AreaData.ThermaeArea )
								{	key4	= keyArea.naked.ToString()
								;}
								else
								{
									if( current != 0 )
									{
										// For stewards and imu the equipped item bypasses the
										// table with no event check. The result is whatever
										// ItemCostumeId gives, which is 0 for a non-costume item.
										return	this.ItemCostumeId( ad.Sex );	//支給された服を着る
									}
									key4	= keyArea.normal.ToString();
								}

								if( key4 != null && d4.ContainsKey( key4 ) )
								{
									return	uint.Parse( (string)d4[key4] );
								}
							}
						}
					}
					else
					{
					}
				}
				else
				{
				}
			}
		}
		return	0;
	}

	/// <summary>
	/// Walks the same levels as GetCostumeID but ignores the equipped item, the area and events.
	/// Only the champion test chooses ddwin over normal.
	/// </summary>
	public	uint	DefaultCostumeId( AnimalData ad )
	{
		if( ad != null )
		{
			Dictionary<string,object>	cd	= costumeData;
			if( cd != null )
			{
				keyJob	keyJ	= getKeyJob( ad );
				string	key1	= keyJ.ToString();
				if( cd.ContainsKey( key1 ) )
				{

					Dictionary<string,object>		d2	= (Dictionary<string,object>)cd[key1];
					string	key2	= ad.Sex.ToString();
					if( d2.ContainsKey( key2 ) )
					{
						Dictionary<string,object>		d3	= (Dictionary<string,object>)d2[key2];
						if( ad.IsHuman )
						{
							HumanData	man		= ad.GetHuman;
							string		key3;
							if( man.Profile.IsOverPrime )
							{	key3 = keyMarry.elder.ToString();
							}
							else
							if( man.IsMarriaged )
							{	key3 = keyMarry.marriaged.ToString();
							}
							else
							{	key3 = keyMarry.single.ToString();
							}
							if( d3.ContainsKey( key3 ) )
							{
								Dictionary<string,object>		d4	= (Dictionary<string,object>)d3[key3];
								string	key4	= null;
								if( testDDcampion( man ) )
								{	key4	= keyArea.ddwin.ToString()
								;}
								else
								{	key4	= keyArea.normal.ToString()
								;}

								if( key4 != null )
								{
									if( d4.ContainsKey( key4 ) )
									{ 
										return	uint.Parse( (string)d4[key4] );
									}
								}
								else
								{
								}
							}
							else
							if( man.IsLiving )
							{
							}
						}
						else if( ad.IsSteward || ad.IsImu )
						{
							string	key3	= keyMarry.single.ToString();
							if( d3.ContainsKey( key3 ) )
							{
								Dictionary<string,object>		d4	= (Dictionary<string,object>)d3[key3];
								string	key4	= keyArea.normal.ToString();
								if( key4 != null && d4.ContainsKey( key4 ) )
								{
									return	uint.Parse( (string)d4[key4] );
								}
							}
						}
					}
					else
					{
					}
				}
				else
				{
				}
			}
		}
		return	0;
	}

	/// <summary>
	/// Works from saved slot data. It maps the job through the title-based getKeyJob and uses
	/// IsHero, not the champion test, to pick ddwin.
	/// </summary>
	public	uint	DefaultCostumeId( SaveInfo.SlotPC slot )
	{
		if( slot != null )
		{
			Dictionary<string,object>	cd	= costumeData;
			if( cd != null )
			{
				keyJob	keyJ	= getKeyJob( slot.Job.Value );
				string	key1	= keyJ.ToString();
				if( cd.ContainsKey( key1 ) )
				{

					Dictionary<string,object>		d2	= (Dictionary<string,object>)cd[key1];
					string	key2	= slot.Sex.ToString();
					if( d2.ContainsKey( key2 ) )
					{
						Dictionary<string,object>		d3	= (Dictionary<string,object>)d2[key2];
						string		key3;
						if( slot.Prof.IsOverPrime )
						{	key3 = keyMarry.elder.ToString();
						}
						else
						if( slot.Prof.IsMarriaged )
						{	key3 = keyMarry.marriaged.ToString();
						}
						else
						{	key3 = keyMarry.single.ToString();
						}

						if( d3.ContainsKey( key3 ) )
						{
							Dictionary<string,object>		d4	= (Dictionary<string,object>)d3[key3];
							string	key4	= null;
							if( slot.IsHero )
							{	key4	= keyArea.ddwin.ToString()
							;}
							else
							{	key4	= keyArea.normal.ToString()
							;}

							if( key4 != null )
							{
								if( d4.ContainsKey( key4 ) )
								{ 
									return	uint.Parse( (string)d4[key4] );
								}
							}
							else
							{
							}
						}
						else
						{
						}
					}
					else
					{
					}
				}
				else
				{
				}
			}
		}
		return	0;
	}

	/// <summary>
	/// Returns the costume worn at home. When an item is equipped or a non-zero CostumeId is
	/// passed, it returns the passed id if one was given, or else the equipped item's costume,
	/// without reading the home key. Otherwise it reads ddhome for the champion or home for anyone
	/// else.
	/// </summary>
	public	uint	RoomCostumeId( HumanData man, uint? CostumeId = null )
	{
		if( man != null )
		{
			Dictionary<string,object>	cd	= costumeData;
			if( cd != null )
			{
				// The cast selects the AnimalData overload, so king again requires the coronation.
				keyJob	keyJ	= getKeyJob((AnimalData)man );
				string	key1	= keyJ.ToString();
				if( cd.ContainsKey( key1 ) )
				{

					Dictionary<string,object>		d2	= (Dictionary<string,object>)cd[key1];
					string	key2	= man.Sex.ToString();
					if( d2.ContainsKey( key2 ) )
					{
						Dictionary<string,object>		d3	= (Dictionary<string,object>)d2[key2];
						string		key3;
						if( man.Profile.IsOverPrime )
						{	key3 = keyMarry.elder.ToString();
						}
						else
						if( man.IsMarriaged )
						{	key3 = keyMarry.marriaged.ToString();
						}
						else
						{	key3 = keyMarry.single.ToString();
						}

						if( d3.ContainsKey( key3 ) )
						{
							Dictionary<string,object>		d4	= (Dictionary<string,object>)d3[key3];
							if( current != 0 || (CostumeId != null && CostumeId != 0) )
							{
								return	(CostumeId != null) ? (uint)CostumeId : ItemCostumeId( man.Sex );	// 支給されている服を着る
							}
							string	key4	= null;
							
							if( testDDcampion( man ) )
							{	key4	= keyArea.ddhome.ToString()
							;}
							else
							{	key4	= keyArea.home.ToString()
							;}

							if( key4 != null )
							{
								if( d4.ContainsKey( key4 ) )
								{ 
									return	uint.Parse( (string)d4[key4] );
								}
							}
						}
					}
				}
			}
		}
		return	0;
	}

	/// <summary>
	/// A null profile gives 0. The profile's IsHeroSlot serves as the hero flag.
	/// </summary>
	public	uint	GetCostumeID( HumanData.Group	job, ProfileData prof )
	{
		if( prof != null )
		{
			return	GetCostumeID( job, prof.IsKing, prof.Sex, prof.IsOverPrime, prof.IsMarriaged, prof.IsHeroSlot );
		}
		return	0;
	}

	/// <summary>
	/// Table walk driven entirely by flags, for callers without a live character. The isHero flag
	/// selects ddwin, and no equipped item or area is considered.
	/// </summary>
	public	uint	GetCostumeID( HumanData.Group	job, bool isKing, ProfileData.SexCode sex, bool isOverPrime, bool isMarriaged, bool isHero )
	{
		Dictionary<string,object>	cd	= costumeData;

		if( cd != null )
		{
			keyJob	keyJ	= getKeyJob( job, isKing );
			string	key1	= keyJ.ToString();
			if( cd.ContainsKey( key1 ) )
			{

				Dictionary<string,object>		d2	= (Dictionary<string,object>)cd[key1];
				string	key2	= sex.ToString();
				if( d2.ContainsKey( key2 ) )
				{
					Dictionary<string,object>		d3	= (Dictionary<string,object>)d2[key2];
					string		key3;
					if( isOverPrime )
					{	key3 = keyMarry.elder.ToString();
					}
					else
					if( isMarriaged )
					{	key3 = keyMarry.marriaged.ToString();
					}
					else
					{	key3 = keyMarry.single.ToString();
					}

					if( d3.ContainsKey( key3 ) )
					{
						Dictionary<string,object>		d4	= (Dictionary<string,object>)d3[key3];
						string	key4	= null;
						if( isHero )
						{	key4	= keyArea.ddwin.ToString()
						;}
						else
						{	key4	= keyArea.normal.ToString()
						;}

						if( key4 != null )
						{
							if( d4.ContainsKey( key4 ) )
							{ 
								return	uint.Parse( (string)d4[key4] );
							}
						}
						else
						{
						}
					}
					else
					{
					}
				}
				else
				{
				}
			}
			else
			{
			}
		}
		return	0;
	}

	/// <summary>
	/// Gives null for id 0 or when the costume master has no record.
	/// </summary>
	public	static string	GetModelName( uint cID )
	{
		if( cID != 0 )
		{
			MasterCostume	cos	= Master.GetCostumeRecord( cID );
			if( cos != null )
			{
				return	cos.ModelName;
			}
		}
		return	null;
	}

	public	string	ModelName( AnimalData ad )
	{
		return	GetModelName( GetCostumeID( ad ) );
	}

	/// <summary>
	/// For humans and stewards, the costume's texture name is combined with the skin color through
	/// HumanModel. Other animals get the raw texture name.
	/// </summary>
	public	string	TextureName( AnimalData ad )
	{
		uint	cID	= GetCostumeID( ad );
		if( cID != 0 )
		{
			MasterCostume	cos	= Master.GetCostumeRecord( cID );
			if( cos != null )
			{
				if( ad.IsHuman || ad.IsSteward )
				{
					return	HumanModel.GetBodyTextureName( cos.TextureName, ad.Appearance.SkinColor );
				}
				return	cos.TextureName;
			}
		}
		return	null;
	}


	/// <summary>
	/// Gives false when the id is 0 or has no costume record, so a character without a costume
	/// shows no accessory.
	/// </summary>
	private	bool	testShowAccessory( uint cID, AccessoryType aType )
	{
		if( cID != 0 )
		{
			MasterCostume	cos	= Master.GetCostumeRecord( cID );
			if( cos != null )
			{
				return	cos.IsShowAccessory( aType );
			}
		}
		return	false;
	}


	public	bool	IsShowAccessory( AnimalData ad, AccessoryType aType )
	{
		return	testShowAccessory( GetCostumeID( ad ), aType );
	}
	public	bool	IsShowAccessory( HumanData.Group	job, ProfileData prof, AccessoryType aType )
	{
		return	testShowAccessory( GetCostumeID( job, prof ), aType );
	}

	/// <summary>
	/// Only the equipped item id is persisted, as one uint, which Load5792 reads back in the same
	/// position.
	/// </summary>
	public	void	Save5792()
	{
		SaveManager.Write( current );
	}
	public static CostumeData	Load5792()
	{
		uint	equip	= SaveManager.ReadUInt();
		return	new CostumeData( equip );
	}
}
