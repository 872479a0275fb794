using System.Collections.Generic;
using UnityEngine;

public class WorldInit
{
	public WorldInit()
	{
		if( GameSystem.Instance.FileManager.LoadInitialData() )
		{
#if !UNITY_EDITOR
			// 感情値をリセットする
			WorldData.SaveData.ResetCountryLevel();
#endif
		}
	}

	public static int InitialyzeDaily()
	{
		//	あくる日の騎士希望者キャッシュをClean
		WorldData.Companys.Knights.CleanNextChiefCache();

		WorldData.SaveData.InitDiscussion();

		WorldData.WeddingSchedules.CleanupOldWedding();
		WorldData.Companys.School.InitLunchList();

		switch(WorldData.SaveData.Today.ValueDay){
		case 0:
			WorldData.Companys.School.RecoverStudents();
			WorldData.SaveData.AddExpOnNewYear();
			//	新年とはいえ、日付の切り替わとしてはこれで
			WorldData.Companys.School.InitSchoolEnv();

			if( WorldData.SaveData.Today.IsDDCupAfter ){
				WorldData.DropData.CleanupGibble();
			}

			WorldData.Companys.Knights.NewYear();
			WorldData.Companys.Gunners.SetupNewYear();
			if (WorldData.SaveData.Today.IsDDCupYear)
			{
				WorldData.DropData.CleanupGibble();
				WorldData.Companys.DDCup.Setup();
			}
			else
			{
				WorldData.Companys.Knights.SetupTournament(CompanyKnight.Category.Choose);
				WorldData.Companys.Knights.SetupTournament(CompanyKnight.Category.Chivalric);
			}
			WorldData.Companys.Strikers.SetupLeague();
			WorldData.Companys.Farmers.SetupNewYear();
			
			WorldData.Companys.Gunners.GoOutGunTopHouse();
			break;
		case 1:
			WorldData.Companys.School.RecoverStudents();
			WorldData.Companys.Gunners.AutoCandidate();
			WorldData.Companys.InitialyzeRivals();
			if (WorldData.SaveData.Today.IsDDCupYear)
			{
				//	ＤＤ年
			}
			else
			{
				WorldData.Companys.Knights.SetupChoiceEntryForNPC(true, false);
			}
			
			break;
		case 2:
			if (WorldData.SaveData.Today.IsDDCupYear)
			{
				//	ＤＤ年
			}
			else
			{
				WorldData.Companys.Knights.SetupChoiceEntryForNPC(true, false);
			}
			break;
		case 3:
			if (WorldData.SaveData.Today.IsDDCupYear)
			{
				//	ＤＤ年
			}
			else
			{
				WorldData.Companys.Knights.SetupChoiceEntryForNPC(false, false);
			}
			break;
		case 4:
			if (WorldData.SaveData.Today.IsDDCupYear)
			{
				//	ＤＤ年
			}
			else
			{
				WorldData.Companys.Knights.SetupChoiceEntryForNPC(false, true);
			}
			break;
		case 5:
			WorldData.DropData.CleanupDelivery();
			break;
		case 7:
			WorldData.Companys.FishCompe = new FishingCompetition();
			break;
		case 8:
			WorldData.DropData.RecalledBazaar();
			break;
		case 19: // 給料改定前日：実力給出力するよの日
			WorldData.SaveData.InitEnaCon20th();
			int totalGoldGrade = fighterSupportGold();
			
			if( totalGoldGrade > 0 ){
				return totalGoldGrade;
			}
			break;
		case 20:
			WorldData.SaveData.FinalizeEnaCon21th();
			break;
		case 25:
			WorldData.DropData.CleanupSeed();
			break;
		case 27: //給料改定日
			if( WorldData.SaveData.IsWorkFarm ){
				int val = WorldData.Companys.Farmers.FarmerSupportGold();
				if( val > 0 ){
					return val;
				}
			}
			break;
		case 28: //次団長発表、新規会社員
			
			int val1 = WorldData.Companys.CalcPayroll();
			
			WorldData.Companys.Knights.ResetNextCache();
			List<ManID> nextList = WorldData.Companys.Knights.GetNextList();

			if (WorldData.SaveData.Today.IsDDCupYear)
			{
				//	新体制では新規会社員はスルー
			}
			else
			{
				WorldData.Companys.Gunners.SortGunner(nextList);
			}
			WorldData.Companys.Farmers.SortFarm(nextList);
			if( val1 > 0 ){
				return val1;
			}
			break;
		case 29:
			//	オーストライカーズ企画始動
			WorldData.Companys.Strikers.Init30th();
			//	連合軍始動
			WorldData.Companys.Leaders.ResetLeaders30th();
			//	生徒会始動
			WorldData.Companys.School.UpdateSchoolTop();
			
			break;
		}
		
		return 0;
	}

	/**
	 *	武闘派報酬配布
	 */
	private static int fighterSupportGold()
	{
		if( WorldData.SaveData.IsPromoteMartial )
		{
			int reward;
			bool playerFlag = false;
			if( WorldData.SaveData.IsEmphasisMartial ){
				reward = 5000;
			}else{
				reward = 2500;
			}
			foreach(HumanData man in WorldData.Companys.DictHumans.Values )
			{
				if (man.IsLiving && man.IsAdult && !man.IsEnemyPvP)
				{
					switch(man.Company)
					{
					case HumanData.Group.Knight:
					case HumanData.Group.Striker:
					case HumanData.Group.Gunner:
						man.AddMoney( reward );
						if( man.IsPlayer ){
							playerFlag = true;
						}
						break;
					}
				}
			}
			if( playerFlag ){
				return reward;
			}
		}
		return 0;
	}
}
