/*
 * Maps a gathering area and the actor's traits to lottery table ids for plants, ore, herbs and
 * enemy encounters, plus a fixed star-flower id. It also gives a fishing hit value by area, season
 * and time of day. Every method is a stateless switch. Any area not listed returns 0.
 */
using UnityEngine;

public static class ZoneData
{
	/**
	 *	採草
	 */
	public static uint GetPlantItemLotteryId( AreaName area, bool hit, bool adult ){
		// Ids follow a pattern: field areas use 500/501 for adults and 510/511 otherwise, farms
		// and ranches use 502/503 and 512/513, and in each pair hit picks the odd id. For example,
		// area_farm3 with hit and not adult gives 513.
		int symbol = 0;
		switch( area ){
		case AreaName.area_river_k:
		case AreaName.area_forest1_k:
		case AreaName.area_mountainpath:
		case AreaName.area_river_m:
			if( adult ){
				symbol = hit ? 501 : 500;
			}else{
				symbol = hit ? 511 : 510;
			}
			break;
			
		case AreaName.area_farm1:
		case AreaName.area_farm2:
		case AreaName.area_farm3:
		case AreaName.area_farm4:
		case AreaName.area_farm5:
		case AreaName.area_farm6:
		case AreaName.area_farm7:
		case AreaName.area_farm8:
		case AreaName.area_ranch2:
		case AreaName.area_ranch:
			if( adult ){
				symbol = hit ? 503 : 502;
			}else{
				symbol = hit ? 513 : 512;
			}
			break;
				
		// Fomos ignores the adult flag and returns 520 or 521.
		case AreaName.area_fomos:
			symbol = hit ? 521 : 520;
			break;
		}
		return ((uint)symbol);
	}
	
	public static uint GetMineItemLotteryId( AreaName area, bool hit, bool adult, bool striker ){
		int symbol = 0;
		switch( area ){
		case AreaName.area_cave2:
		case AreaName.area_cave3:
		case AreaName.area_cave1:
			// striker is checked before adult, so an adult striker gets 600/601, not 602/603.
			if( striker ){
				symbol = hit ? 601 : 600;
			}else if( adult ){
				symbol = hit ? 603 : 602;
			}else{
				symbol = hit ? 611 : 610;
			}
			break;
				
		// Fomos ignores both flags and returns 620 or 621.
		case AreaName.area_fomos:
			symbol = hit ? 621 : 620;
			break;
			
		}
		return ((uint)symbol);
	}
	
	public static uint GetHerbItemLotteryId( AreaName area, bool hit, bool adult, bool gunner ){
		int symbol = 0;
		switch( area ){
		case AreaName.area_forest1_m:
		case AreaName.area_forest2_m:
		case AreaName.area_forest3_m:
		case AreaName.area_forest_m:
			// gunner takes precedence over adult, giving 700/701. Adults who are not gunners get
			// 702/703, and everyone else gets 710/711.
			if( gunner ){
				symbol = hit ? 701 : 700;
			}else if( adult ){
				symbol = hit ? 703 : 702;
			}else{
				symbol = hit ? 711 : 710;
			}
			break;
				
		case AreaName.area_fomos:
			symbol = hit ? 721 : 720;
			break;
		}
		return ((uint)symbol);
	}
	
	/// <summary>
	/// Returns 999 for every call, with no area or condition.
	/// </summary>
	public static uint GetStarFlowerItemLotteryId(){
		return 999;
	}
	
	public static uint GetEnemyLotteryId( WorldData.Tag tag, AreaName area ){
		int symbol = 0;
		// Only the Mine and Herb tags have tables. Any other tag, or an area not listed under its
		// tag, returns 0.
		if( tag == WorldData.Tag.Mine ){
			switch( area ){
			case AreaName.area_cave1:
				symbol = 6100;
				break;
				
			case AreaName.area_cave2:
				symbol = 6110;
				break;
				
			case AreaName.area_cave3:
				symbol = 6120;
				break;
				
			case AreaName.area_fomos:
				symbol = 6140;
				break;
			}
		}else if( tag == WorldData.Tag.Herb ){
			switch( area ){
			case AreaName.area_forest_m:
				symbol = 6200;
				break;
				
			case AreaName.area_forest1_m:
				symbol = 6210;
				break;
				
			case AreaName.area_forest2_m:
				symbol = 6220;
				break;
				
			case AreaName.area_forest3_m:
				symbol = 6230;
				break;
				
			case AreaName.area_fomos:
				symbol = 6240;
				break;
			}
		}
		return ((uint)symbol);
	}
	
	/**
	 *	魚の湧き具合
	 */
	public static int GetFishingHitValue( AreaName area, GameDate date )
	{
		//	フォモスは常に大吉
		if( area == AreaName.area_fomos )
		{
			// Fomos returns 10 before season or hour are looked at.
			return 10;
		}
		
		GameDate.Season season = date.ValueSeason4;
		// Each season checks the hour, then a set of areas. Summer morning at woodenbridge, port2
		// or port3 gives 25, the highest value; spring afternoon at stonebridge matches nothing
		// and falls through to 0.
		if (season == GameDate.Season.Spring)
		{
			switch( date.ValueHour ){
			case GameDate.Hour.Morning:
				if( area.IsEqual(AreaName.area_stonebridge) || area.IsEqual(AreaName.area_port1) || 
				area.IsEqual(AreaName.area_river_m ) ){
					return 15;
				}
				break;
			case GameDate.Hour.Afternoon:
				if( area.IsEqual(AreaName.area_woodenbridge) || area.IsEqual(AreaName.area_port2) ||
				area.IsEqual(AreaName.area_port3 ) ){
					return 10;
				}
				break;
			case GameDate.Hour.Evening:
				if( area.IsEqual(AreaName.area_stonebridge) || area.IsEqual(AreaName.area_port1) || 
				area.IsEqual(AreaName.area_river_m ) ){
					return 15;
				}
				break;
			}
		}
		else if (season == GameDate.Season.Summer)
		{
			switch( date.ValueHour ){
			case GameDate.Hour.Morning:
				if( area.IsEqual(AreaName.area_woodenbridge) || area.IsEqual(AreaName.area_port2) ||
				area.IsEqual(AreaName.area_port3 ) ){
					return 25;
				}
				break;
			case GameDate.Hour.Afternoon:
				if( area.IsEqual(AreaName.area_trail) || area.IsEqual(AreaName.area_river_k) )
				{
					return 10;
				}
				break;
			case GameDate.Hour.Evening:
				if( area.IsEqual(AreaName.area_trail) || area.IsEqual(AreaName.area_river_k) )
				{
					return 15;
				}
				break;
			}
		}
		else if( season == GameDate.Season.Autumn )
		{
			switch( date.ValueHour ){
			case GameDate.Hour.Morning:
				if( area.IsEqual(AreaName.area_trail) || area.IsEqual(AreaName.area_river_k) )
				{
					return 15;
				}
				break;
			case GameDate.Hour.Afternoon:
				if( area.IsEqual(AreaName.area_woodenbridge) || area.IsEqual(AreaName.area_port2) ||
				area.IsEqual(AreaName.area_port3 ) ){
					return 10;
				}
				break;
			case GameDate.Hour.Evening:
				if( area.IsEqual(AreaName.area_trail) || area.IsEqual(AreaName.area_river_k) )
				{
					return 10;
				}
				break;
			}
		}
		else if( season == GameDate.Season.Winter )
		{
			switch( date.ValueHour ){
			case GameDate.Hour.Morning:
				if( area.IsEqual(AreaName.area_stonebridge) || area.IsEqual(AreaName.area_port1) || 
				area.IsEqual(AreaName.area_river_m ) ){
					return 10;
				}
				break;
			case GameDate.Hour.Afternoon:
				// This case compares with plain enum equality, where the other cases use IsEqual.
				switch( area ){
				case AreaName.area_woodenbridge:
				case AreaName.area_port2:
				case AreaName.area_port3:
					return 5;
				}
				break;
			case GameDate.Hour.Evening:
				if( area.IsEqual(AreaName.area_stonebridge) || area.IsEqual(AreaName.area_port1) || 
				area.IsEqual(AreaName.area_river_m ) ){
					return 10;
				}
				break;
			}
		}
		// Reached for every season, hour and area combination not matched above, including seasons
		// outside the four checked.
		return 0;
	}
}
