/*
 * Keeps one household: its id, name, marriage day, home area, member ids keyed by slot, and last
 * access date. Leader and Partner are the parent slots, and Successor through Child6th are child
 * slots that AddChild fills in order. A static changeFlag shared by all families records that any
 * family changed; IsChanged reads it and ChangeCancel clears it. The public constructors and
 * ChangeHome register the house through WorldData.UseHouse and then call HouseLeader.Cleanup.
 * Save5792 and the protected loading constructor share one binary layout, in which a leading 0 id
 * stands for an empty record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable()]
public class FamilyData
{
	public enum FamilyIndex : int
	{	Leader		= 0,
		Partner		= 1,
		Successor	= 2,
		Child2nd	= 3,
		Child3rd	= 4,
		Child4th	= 5,
		Child5th	= 6,
		Child6th	= 7,
		Limit		= 8
	}

	/// <summary>
	/// A single flag shared by every family, set by most mutations and by NewSerialID whenever it
	/// returns a non-zero id.
	/// </summary>
	[System.NonSerialized]
	private	static bool		changeFlag		= false;	// 変更フラグ

	uint						familyId;
	string						name;
	GameDate					marriageDay;
	ushort						homeArea;
	Dictionary<FamilyIndex,uint>	dicPersons	= null;
	GameDate					lastAccess;

	/// <summary>
	/// Starts a one-member family with the given profile as leader and no marriage day.
	/// </summary>
	public FamilyData( uint profId, string fname, AreaName home )
	{
				familyId	= NewSerialID;
				name		= fname;
				marriageDay	= null;
				homeArea	= (ushort)home;
				dicPersons	= new Dictionary<FamilyIndex, uint>();
				dicPersons[FamilyIndex.Leader]		= profId;
				lastAccess	= new GameDate( WorldData.SaveData.Today.Value );
				changeFlag	= true;

				WorldData.UseHouse( home );			// 住居設定
				
				HouseLeader.Cleanup();
	}

	/// <summary>
	/// Makes up to eight attempts to draw an id not already used by an existing family. If all
	/// eight collide, the last id drawn is kept, and an id of 0 is accepted at once. The marriage
	/// day is always today.
	/// </summary>
	public FamilyData( string fname, AreaName home, HumanData leader, HumanData partner, GameDate marryDay )
	{
				// 既存idと重複しないか確認する
				if( WorldData.ListFamilys != null && WorldData.ListFamilys.Count > 0 )
				{
					// ８回調べて被らなければOK
					for( int loop = 0; loop < 8; ++loop )
					{
						familyId	= NewSerialID;
						if( familyId != 0 && WorldData.ListFamilys.FindIndex( f => f.FamilyId == familyId ) >= 0 )
						{
							continue;
						}
						break;
					}
				}
				else
				{
					familyId	= NewSerialID;
				}
				name		= fname;
				marriageDay	= new GameDate( WorldData.SaveData.Today.Value );
				homeArea	= (ushort)home;
				dicPersons	= new Dictionary<FamilyIndex,uint>();
				dicPersons[FamilyIndex.Leader]		= leader.ManId;
				dicPersons[FamilyIndex.Partner]		= partner.ManId;
				lastAccess	= new GameDate( WorldData.SaveData.Today.Value );
				changeFlag	= true;

				WorldData.UseHouse( home );			// 住居設定

				HouseLeader.Cleanup();
	}

	/// <summary>
	/// Reads the fields in the exact order Save5792 writes them. A zero id means nothing else was
	/// stored, so dicPersons stays null.
	/// </summary>
	protected FamilyData()		// Load用
	{
			familyId	= SaveManager.ReadUInt();
			if( familyId != 0 )
			{
				name		= SaveManager.ReadString();
				if( name == null ) name = string.Empty;
				marriageDay	= SaveManager.ReadGameDate();
				homeArea	= SaveManager.ReadUShort();
				dicPersons	= new Dictionary<FamilyIndex,uint>();
				int	count	= (int)SaveManager.ReadByte();
				if( count > 0 )
				{
					for( int loop = 0; loop < count; ++loop )
					{
						// Each entry is a byte slot index followed by a uint member id.
						FamilyIndex	prof	= (FamilyIndex)SaveManager.ReadByte();
						uint		man		= SaveManager.ReadUInt();
						dicPersons[prof]	= man;
					}
				}
				lastAccess	= SaveManager.ReadGameDate();
				changeFlag	= false;
			}
			if( familyId == 0 || dicPersons == null )
			{	SaveManager.Write( (uint)0 );
			}
	}

	public static bool	IsChanged	{	get{ return changeFlag; }	}

	public static void	ChangeCancel()
	{	changeFlag	= false;
	}


	/// <summary>
	/// Reads WorldData.SaveData.NextFamilyId each time it is evaluated.
	/// </summary>
	public	uint			NewSerialID	{	get{ uint val = WorldData.SaveData.NextFamilyId; if( val != 0 ) changeFlag = true; return val; } }
	public	uint			FamilyId	{	get{ return	familyId; }	}
	public	string			Name		{	get{ return	name; }		set{ changeFlag = true; name = value; }	}
	public	GameDate		MarriageDay	{	get{ return marriageDay; }	}
	public	AreaName		HomeArea	{	get{ return	(AreaName)homeArea; }	}

	/// <summary>
	/// Removes a child id and shifts every later child down one slot. Example: with Successor,
	/// Child2nd and Child3rd filled, deleting Child2nd's id moves Child3rd into Child2nd and
	/// removes Child3rd. This keeps the slots contiguous, which AddChild relies on.
	/// </summary>
	public	bool			RecoverBaby4150( uint del )
	{
		bool	hit	= false;
		if( dicPersons != null )
		{
			for( FamilyIndex idx = FamilyIndex.Child6th; idx >= FamilyIndex.Successor; --idx )
			{
				if( dicPersons.ContainsKey( idx ) && dicPersons[idx] == del )
				{
					hit	= true;
					for( FamilyIndex j = idx; j < FamilyIndex.Child6th; ++j )
					{
						FamilyIndex	n	= j+1;
						if( dicPersons.ContainsKey( n ) )
						{
							dicPersons[j]	= dicPersons[n];
						}
						else
						{
							dicPersons.Remove( j );
						}
					}
					if( dicPersons.ContainsKey( FamilyIndex.Child6th ) )
					{
						dicPersons.Remove( FamilyIndex.Child6th );
					}
				}
			}
		}
		return	hit;
	}

	/// <summary>
	/// Member ids in slot order, from Leader to Child6th, with zero ids skipped.
	/// </summary>
	public	List<uint>		ListFamilys
	{
		get
		{
			List<uint>	list	= new List<uint>();
			if( dicPersons != null )
			{
				for( FamilyIndex idx = FamilyIndex.Leader; idx < FamilyIndex.Limit; ++idx )
				{
					if( dicPersons.ContainsKey( idx ) )
					{
						uint	prof	= dicPersons[idx];
						if( prof != 0 )
						{
							list.Add( prof );
						}
					}
				}
			}
			return	list;
		}
	}

	public	GameDate		LastAccess		{	get{ return lastAccess; }	}

	/// <summary>
	/// Gives false, and refreshes lastAccess, only when more than one member is recorded and at
	/// least one has a profile with no death day. A family of one always counts as empty. The
	/// change flag is set in both cases.
	/// </summary>
	public	bool			IsEmpty
	{
		get
		{
			if( dicPersons != null && dicPersons.Count > 1 )
			{
				foreach( uint who in dicPersons.Values )
				{
					ProfileData	prof =	WorldData.FindProfile( who );
					if( prof != null )
					{
						if( prof.DeathDay == null )
						{
							changeFlag		= true;
							lastAccess		= new GameDate( WorldData.SaveData.Today.Value );
							return			false;
						}
					}
				}
			}
			changeFlag		= true;
			return	true;
		}
	}

	/// <summary>
	/// Blanks the record so that Save5792 writes it as a single zero id.
	/// </summary>
	public	void			Clean()
	{
		familyId		= 0;
		name			= null;
		marriageDay		= null;
		homeArea		= 0;
		dicPersons		= null;
		lastAccess		= null;
		changeFlag		= true;
	}

	/// <summary>
	/// Requires at least two members and fewer than eight, and uses the current count as the new
	/// slot. For example, with four members the child goes into Child3rd. This is correct only
	/// while the slots stay contiguous.
	/// </summary>
	public	bool	AddChild( uint child )
	{
		if( child != 0 && dicPersons.Count >= 2 && dicPersons.Count < (int)FamilyIndex.Limit )
		{
			FamilyIndex	index	= (FamilyIndex)dicPersons.Count;
			dicPersons[index]	= child;
			lastAccess			= new GameDate( WorldData.SaveData.Today.Value );
			changeFlag			= true;

			return	true;
		}
		return	false;
	}

	public	bool			ChangeHome( AreaName newHome )
	{
		homeArea		= (ushort)newHome;		
		lastAccess		= new GameDate( WorldData.SaveData.Today.Value );
		changeFlag		= true;

		WorldData.UseHouse( newHome );			// 住居設定

		HouseLeader.Cleanup();
		return	true;
	}

	/// <summary>
	/// Limit stands for not found.
	/// </summary>
	public	FamilyIndex			Find( uint who )
	{
		foreach( KeyValuePair<FamilyIndex,uint> pair in dicPersons )
		{
			if( pair.Value == who ) return pair.Key;
		}
		return	FamilyIndex.Limit;
	}

	/// <summary>
	/// True only for the Leader or Partner slot. An id that is not found maps to Limit and gives
	/// false.
	/// </summary>
	public	bool		IsParentZone( uint who )
	{
		if( who != 0 && Find( who ) < FamilyIndex.Successor )
		{
			return	true;
		}
		return	false;
	}

	public	bool		IsChildZone( uint who )
	{
		if( who != 0 )
		{
			FamilyIndex		index = Find( who );
			if( index < FamilyIndex.Limit && index >= FamilyIndex.Successor )
			{
				return	true;
			}
		}
		return	false;
	}

	public	uint		Who( FamilyIndex index )
	{
		if( index < FamilyIndex.Limit && dicPersons.ContainsKey( index ) )
		{
			return	dicPersons[index];
		}
		return	0;
	}

	public	uint		Leader			{	get{ return Who( FamilyIndex.Leader ); }	}
	public	uint		Husband			{	get{ return Who( FamilyIndex.Partner ); }	}

	public	int			CountChildren
	{
		get
		{
			int		children	= 0;
			foreach( KeyValuePair<FamilyIndex,uint> pair in dicPersons )
			{
				if( pair.Key < FamilyIndex.Successor ) continue;
				if( pair.Value != 0 )
				{
					++children;
				}
			}

			return	children;
		}
	}

	/// <summary>
	/// Finds the highest child slot holding a non-zero id. Gives 0 when there are no children.
	/// </summary>
	public	uint		GetLastChildID
	{
		get
		{
			FamilyIndex	index	= FamilyIndex.Leader;
			foreach( KeyValuePair<FamilyIndex,uint> pair in dicPersons )
			{
				if( pair.Key < FamilyIndex.Successor || pair.Key >= FamilyIndex.Limit ) continue;
				if( pair.Value != 0 )
				{
					if( index < pair.Key ) index = pair.Key;
				}
			}

			if( index >= FamilyIndex.Successor && index < FamilyIndex.Limit )
			{
				return	dicPersons[index];
			}
			return 0;
		}
	}

	public	List<uint>		GetChildrenID
	{
		get
		{
			List<uint>		children	= new List<uint>();
			foreach( KeyValuePair<FamilyIndex,uint> pair in dicPersons )
			{
				if( pair.Key < FamilyIndex.Successor ) continue;
				if( pair.Value != 0 )
				{
					children.Add( pair.Value );
				}
			}

			return	children;
		}
	}

	/// <summary>
	/// A current leader gives true with no change. A partner swaps places with the leader, unless
	/// the current leader is the king, the king's successor, or a striker patriarch, successor or
	/// next successor, in which case the result is false. Any other id gives false.
	/// </summary>
	public	bool			ChangeLeader( uint leader )
	{
		if( leader != 0 )
		{
			if( dicPersons.ContainsKey( FamilyIndex.Leader ) && dicPersons[FamilyIndex.Leader] == leader )
			{
				return	true;
			}
			if( dicPersons.ContainsKey( FamilyIndex.Partner ) && dicPersons[FamilyIndex.Partner] == leader )
			{
				uint	before = dicPersons[FamilyIndex.Leader];

				if( WorldData.SaveData.KingData.KingId == before || WorldData.SaveData.KingData.SuccessorId == before )
				{	return	false;
				}
				else
				if( WorldData.Companys.Strikers.IsPatriarch( before ) ||
					WorldData.Companys.Strikers.IsSuccessor( before ) ||
					WorldData.Companys.Strikers.IsNextSuccessor( before ) )
				{	return	false;
				}

				changeFlag	= true;

				dicPersons[FamilyIndex.Partner] = dicPersons[FamilyIndex.Leader];
				dicPersons[FamilyIndex.Leader]  = leader;
				return	true;
			}
		}
		return	false;
	}

	/// <summary>
	/// Scans child slots from Child6th downward and removes living age-0 children who no longer
	/// have an animal. It stops at the first child whose profile exists but does not match that
	/// case, and entries without a profile are skipped. Removals here do not shift the later
	/// children down.
	/// </summary>
	public	bool			RecoverData3599()
	{
		bool	recover	= false;
		if( dicPersons != null )
		{
			for( FamilyIndex idx = FamilyIndex.Child6th; idx >= FamilyIndex.Successor; --idx )
			{
				if( dicPersons.ContainsKey( idx ) )
				{
					uint	child	= dicPersons[idx];
					if( child != 0 )
					{
						ProfileData	prof = WorldData.FindProfile( child );
						if( prof != null )
						{
							if( prof.IsLiving && prof.Age == 0 )
							{
								AnimalData	ad	= WorldData.FindAnimal( child );
								if( ad == null )
								{
									dicPersons.Remove( idx );
									changeFlag	= true;
									recover		= true;
									continue;
								}
							}
							break;
						}
					}
				}
			}
		}
		return	recover;
	}

	/// <summary>
	/// Layout: uint id, string name, marriage date, ushort area, byte count, then a byte slot and
	/// uint id for each member, and finally the last access date. An empty family writes only a
	/// uint 0.
	/// </summary>
	public	void			Save5792()
	{
		if( familyId != 0 && dicPersons != null )
		{
			SaveManager.Write( familyId );
			SaveManager.Write( name );
			SaveManager.Write( marriageDay );
			SaveManager.Write( homeArea );
			if( dicPersons != null )
			{
				SaveManager.Write( (byte)(dicPersons.Count) );
				if( dicPersons.Count > 0 )
				{
					foreach( KeyValuePair<FamilyIndex,uint> pair in dicPersons )
					{
						SaveManager.Write( (byte)(pair.Key) );
						SaveManager.Write( pair.Value );
					}
				}
			}
			else
			{	SaveManager.Write( (byte)0 );
			}
			SaveManager.Write( lastAccess );
		}
		else
		{	SaveManager.Write( (uint)0 );
		}
	}

	/// <summary>
	/// All reading happens in the protected constructor.
	/// </summary>
	public static FamilyData	Load5792()
	{
		return	new FamilyData();
	}
}
