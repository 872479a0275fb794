/*
 * Manages the reigning ruler on top of a GenerationData history: reading the current king,
 * previewing an heir, and installing a new one. KillKing or CreateNewKing pick the next ruler.
 * setupNewKing then moves them into the Royal group and the royal home, demotes their siblings,
 * and refreshes company and school assignments. CompleteCoronation marks the crowning done and
 * gives royal roles to the king's family through RecoverPrince. recoverBeforeKing and
 * RecoverKing3644 install a living descendant of the previous king, or a KingSuccessor, when the
 * current ruler has no family line. cachePrince holds the previewed heir and is cleared when the
 * ruler changes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

// 王が死んだ時や王と接触するといった処理の状態保存クラス。

//================ 王
[Serializable]
public class KingData 
{
	//================ コンストラクタ.
	public KingData()
	{
		cachePrince = null;
		// Generation -1 with no history marks that no king exists yet. CreateNewKing checks for
		// this and replaces it with a history starting at initGeneration.
		kingData = new GenerationData(-1, 0);
	}

	//================ 既に戴冠したかどうか.
	public bool IsCoronation
	{
		get{ return coronation;	}
	}


	/** ============================================================================================
	 * 王の取得関連.
	 */
	//================ 王のIDを通知
	public uint KingId
	{
		get
		{
			return kingData.CurrentId;
		}
	}

	//================ 主人公が王かどうかを通知.
	public bool IsKingPC
	{
		get
		{
			// False when there is no living king.
			HumanData man = Data;
			if (man != null)
			{
				return man.IsPlayer;
			}

			return false;
		}
	}

	//================ 王のデータ.
	public HumanData Data
	{
		get
		{
			return kingData.CurrentHuman;
		}
	}

	//================ NPCのみ. 次の王. アルゴリズム上保証されない。
	public uint SuccessorId
	{
		get
		{
			//================ OnlyScanでデータ切り替えを行わない事に注意。
			return kingData.NextGeneration(true);
		}
	}

	//================ 今の前の王のID.
	public uint BeforeId
	{
		get
		{
			return kingData.BeforeHumanId;
		}
	}

	//================ 次の王のデータ.
	public HumanData PrinceData
	{
		get
		{
			// Caches the first living successor found and rescans on each read until one is found.
			// The cached person is not rechecked afterwards; only KillKing, CreateNewKing and
			// setupNewKing clear it.
			if (cachePrince == null)
			{
				uint successor = SuccessorId;
				if (successor != 0)
				{
					HumanData prince = WorldData.FindLifeHuman(successor);
					if (prince != null)
					{
						cachePrince = prince;
					}
				}
			}
			return cachePrince;
		}
	}

	//================ 王の世代値.
	public int Generation
	{
		get
		{
			return kingData.CurrentIndex;
		}
	}


	//================ 王が亡くなった前提で亡くなったキャラクターを指定し、王が交代。
	public bool KillKing(HumanData dead)
	{
		// Acts only when dead holds the King job. The death is recorded even when no heir exists.
		// True means NextGeneration(false) has already appended a living heir, which setupNewKing
		// then installs through Data.
		if (dead != null && dead.CurrentJob == JobTitle.Index.King)
		{
			HumanData dedHusband = dead.GetHusband;
			if (dedHusband != null)
			{
				dedHusband.CurrentJob = JobTitle.Index.KingHusbandOld;
			}
			cachePrince = null;


			uint newKing = kingData.NextGeneration(false);
			// 歴史記録するため引数にdeadを渡す。
			WorldData.History.KingDead(dead);

			if (newKing != 0)
			{
				setupNewKing();
				return true;
			}
		}
		return false;
	}

	//================ 王が亡くなった前提でNPC王を作る
	public HumanData CreateNewKing()
	{
		HumanData create = null;
		// Runs only when no living ruler resolves. It first tries the previous king's descendants
		// and returns that king if one is installed. Otherwise it creates a fresh adult of
		// WorldData.SaveData.NextSex.
		if (KingId == 0)
		{
			if (recoverBeforeKing(null))
			{
				return Data;
			}


			cachePrince = null;


			ProfileData.SexCode nextSex = WorldData.SaveData.NextSex;
			string nameFirst = NameData.Name(nextSex);
			string nameFamily= NameData.Family;
			create = WorldData.CreateAdult(nameFirst, nameFamily, nextSex);
			if (create != null)
			{
				// A negative index means the history is still the constructor's empty one. It is
				// replaced by a history starting at generation 6 with the created person;
				// otherwise the created person is appended.
				if (kingData.CurrentIndex < 0)
				{
					// 何世代廻そうが、履歴リストは残す。
					kingData = new GenerationData(initGeneration, create.ManId);
				}
				else
				{
					//================ 候補が見つからなかったので、作った人の世代に同化する。
					kingData.NewGeneration(create.ManId);
				}
				setupNewKing();
			}
		}
		return create;
	}

	//================ 王家入れる家を確保。
	void newRoyal(HumanData man)
	{
		// Removes the person from the Gunners candidate list in every case. A non-Royal person
		// also leaves the company matching their group, then School and Leaders, and becomes
		// Royal. Groups outside the switch skip only the company removal.
		WorldData.Companys.Gunners.DelCandidate(man);
		if (man.Company != HumanData.Group.Royal)
		{
			//================ 民間を抜ける
			switch (man.Company)
			{
			case HumanData.Group.Farmer:
				//================ 国防役へ
				WorldData.Companys.Farmers.Kill(man);
				break;
			case HumanData.Group.Gunner:
				//================ 経理へ
				WorldData.Companys.Gunners.Kill(man);
				break;
			case HumanData.Group.Knight:
				//================ 国防役へ
				WorldData.Companys.Knights.Kill(man);
				break;
			case HumanData.Group.Striker:
				//================ 経済役へ
				WorldData.Companys.Strikers.Kill(man);
				break;
			case HumanData.Group.Temple:
				//================ 従事者へ
				WorldData.Companys.Temples.Kill(man);
				break;
			}

			//================ 教育等から抜ける。
			WorldData.Companys.School.Kill(man);
			WorldData.Companys.Leaders.Kill(man);
			man.Company = HumanData.Group.Royal;
		}
	}

	//================ 王をセットアップ.
	void setupNewKing()
	{
		// The history's newest entry must already be a living person, because Data is used without
		// a null check.
		cachePrince = null;

		coronation = false;


		//================ 王様になるにあたって、家を新しく確定。
		newRoyal(Data);
		Data.CurrentJob = JobTitle.Index.King;

		{
			AreaName royalHouse = AreaData.KingHomes;
			if (Data.HomeArea.IsEqual(royalHouse))
			{
				// 家が既に王家。引っ越し不要。
			}
			else
			{
				Data.ChangeNewHouse(royalHouse, false, false);
			}

			//================ とりあえず生きている王子事新たな王の兄弟。
			List<uint> bros = Data.Profile.Brothers;
			// With no Brothers list on the king's profile, the previous king's children stand in
			// as the sibling set.
			if (bros == null)
			{
				uint beforeKing = kingData.BeforeHumanId;
				if (beforeKing != 0)
				{
					ProfileData beforeData = WorldData.FindProfile(beforeKing);
					if (beforeData != null)
					{
						bros = beforeData.Children;
					}
				}
			}


			if (bros != null)
			{
				// Both lists are built anew on each read, so this removes the king from this copy only.
				bros.RemoveAll(b => {return (b == Data.ManId); });

				// Every sibling becomes KingChildOld. A living adult sibling still at the royal
				// home moves to a free house when one is available.
				foreach(uint guests in bros)
				{
					HumanData guest = WorldData.FindHuman(guests);
					if (guest != null)
					{
						guest.CurrentJob = JobTitle.Index.KingChildOld;
						if (guest.IsLiving && guest.IsAdult && guest.HomeArea.IsEqual(royalHouse))
						{
							AreaName home = WorldData.FreeHouse;
							if (home.IsEnable())
							{
								guest.ChangeNewHouse(home, true, false);
							}
						}
					}
				}
			}
		}



		//================ 王は王党の特別社員。
		WorldData.Companys.Gunners.DelCandidate(Data);
		// Called with no argument, it finds the king through WorldData.SaveData.KingData, which is
		// expected to be this instance.
		UpdateKingsHusbandJob();


		WorldData.Companys.DistributionByNewJob(Data, false, false, false);


		//================ 教育改編。
		WorldData.Companys.School.InitSchoolEnv();
	}
	/// <summary>
	/// A husband in the People group becomes KingHusband and joins Royal. A husband in any other
	/// group keeps his saved job, so the temporary KingHusband assignment is undone.
	/// </summary>
	public static void UpdateKingsHusbandJob(HumanData hus = null)
	{
		if (hus == null && WorldData.SaveData.KingData.Data != null)
		{
			hus = WorldData.SaveData.KingData.Data.GetHusband;
		}


		if (hus != null)
		{
			//================ 王の旦那は元の仕事に依存させる。
			JobTitle.Index sv = hus.CurrentJob;	
			hus.CurrentJob = JobTitle.Index.KingHusband;

			if (hus.Company == HumanData.Group.People)
			{
				//================ 旦那は国会議員
				hus.Company = HumanData.Group.Royal;
			}
			else
			{
				//================ 旦那は元の会社とJOBを尊重
				hus.CurrentJob = sv;
			}
		}
	}

	//================ 戴冠完了
	public void CompleteCoronation()
	{
		// The NewKing entry is written only when a previous king has a profile, so a first king
		// adds no succession record.
		coronation = true;

		HumanData king = Data;
		if (king != null)
		{
			uint beforeKing = kingData.BeforeHumanId;
			if (beforeKing != 0)
			{
				ProfileData beforeData = WorldData.FindProfile(beforeKing);
				if (beforeData != null)
				{
					WorldData.History.AddHistoryString(
						HistoryData.Kind.NewKing, 
						king.FullName,
						null
						);
				}
			}

			if (king.IsView)
			{
				king.ViewObject.ReloadModel();
			}


			//================ ここでプリンセスを納品
			RecoverPrince();

			king.CompleteAchievement(AchievementData.Kind.Monarch);
		}
	}

	//================ プリンセス王族化。
	public void RecoverPrince()
	{
		HumanData king = Data;
		if (king != null)
		{
			HumanData kingHus = king.GetHusband;
			if (kingHus != null)
			{
				if (kingHus.Company == HumanData.Group.People || kingHus.CurrentJob == JobTitle.Index.People)
				{
					kingHus.CurrentJob = JobTitle.Index.KingHusband;
					kingHus.Company = HumanData.Group.Royal;
				}
			}
			
			//================ 王の家から俺なれない王の家族。
			List<uint> children = king.Profile.Children;
			if (children != null && children.Count > 0)
			{
				// Only the first living child is offered KingSuccessor and later ones KingChild,
				// and a child's job changes only if it is one of the listed jobs. For example,
				// children [dead A, B, C] give B KingSuccessor and C KingChild.
				JobTitle.Index now = JobTitle.Index.KingSuccessor;
				foreach(uint kids in children)
				{
					HumanData kid = WorldData.FindLifeHuman(kids);
					if (kid != null)
					{
						switch(kid.CurrentJob)
						{
						case JobTitle.Index.People:
						case JobTitle.Index.Toddler:
						case JobTitle.Index.Baby:
						case JobTitle.Index.KingSuccessor:
						case JobTitle.Index.KingChild:
							kid.CurrentJob = now;
							break;
						}
						now = JobTitle.Index.KingChild;

						// 家に居る場合
						// 居ない場合。
						bool isMyHome = false;
						// A child counts as home when sharing the king's home or holding
						// KingSuccessor. Home children and their living husbands move from People
						// to Royal; elsewhere adult Royal children and Royal husbands return to
						// People.
						if (kid.HomeArea.IsEqual(king.HomeArea))
						{
							isMyHome = true;
						}
						else if (kid.CurrentJob == JobTitle.Index.KingSuccessor)
						{
							isMyHome = true;
						}

						if (isMyHome)
						{
							if (kid.Company == HumanData.Group.People)
							{
								kid.Company = HumanData.Group.Royal;
							}
						}
						else
						{
							if (kid.IsAdult && kid.Company == HumanData.Group.Royal)
							{
								kid.Company = HumanData.Group.People;
							}
						}

						// 王子の席につく。
						kingHus = kid.GetHusband;
						if (kingHus != null && kingHus.IsLiving)
						{
							if (isMyHome)
							{
								if (kingHus.Company == HumanData.Group.People)
								{
									kingHus.Company = HumanData.Group.Royal;
								}
							}
							else if (kingHus.Company == HumanData.Group.Royal)
							{
								kingHus.Company = HumanData.Group.People;
							}
						}


						// Only the successor's living children, and those children's husbands, are
						// pulled into Royal.
						if (kid.CurrentJob == JobTitle.Index.KingSuccessor)
						{
							//================ 後継者の孫まで、王族指定。
							List<uint> miniGuests = kid.Profile.Children;
							if (miniGuests != null && miniGuests.Count > 0)
							{
								foreach(uint miniKids in miniGuests)
								{
									HumanData miniKid = WorldData.FindLifeHuman(miniKids);
									if (miniKid != null)
									{
										if (miniKid.Company == HumanData.Group.People)
										{
											miniKid.Company = HumanData.Group.Royal;
										}

										// NPCの孫の旦那まで王族修正
										kingHus = miniKid.GetHusband;
										if (kingHus != null && kingHus.Company == HumanData.Group.People)
										{
											kingHus.Company = HumanData.Group.Royal;
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	//================ 王家の生きてる人を復活。
	// リビングに置くこと。リビングに新王家を置くこと。
	void recoverKing3644(HumanData now, HumanData next)
	{
		// The order matters: the new ruler is appended first, so setupNewKing and
		// CompleteCoronation act on next. next must be non-null.
		if (now != null)
		{
			now.RecoverKing3644();
		}

		kingData.NewGeneration(next.ManId);
		setupNewKing();
		CompleteCoronation();
	}
	/// <summary>
	/// Goes through the previous king's children in order, checking each child and then that
	/// child's children. The first living one found is installed, and true is returned.
	/// </summary>
	bool recoverBeforeKing(HumanData now)
	{
		// 死んだ王の家族を探しに行く。
		uint king = WorldData.SaveData.KingData.BeforeId;
		if (king != 0)
		{
			ProfileData profile = WorldData.FindProfile(king);
			if (profile != null)
			{
				// 死んだ王の子ども.
				List<uint> children = profile.Children;
				if (children != null && children.Count > 0)
				{
					foreach(uint child in children)
					{
						// 死んだ王の子ども
						ProfileData childProf = WorldData.FindProfile(child);
						if (childProf != null)
						{
							// 生きてるならその人が王。
							HumanData man = childProf.LifeData;
							if (man != null && man.IsLiving)
							{
								recoverKing3644(now, man);
								return true;
							}

							// 死んだ王の孫
							List<uint> miniChildren = childProf.Children;
							if (miniChildren != null && miniChildren.Count > 0)
							{
								foreach(uint miniChild in miniChildren)
								{
									// 死んだ王の孫
									ProfileData miniChildProf = WorldData.FindProfile(miniChild);
									if (miniChildProf != null)
									{
										// 生きてるならその人が王。
										HumanData miniMan = miniChildProf.LifeData;
										if (miniMan != null)
										{
											if (miniMan.IsLiving)
											{
												recoverKing3644(now, miniMan);
												return true;
											}
										}
									}
								}
							}
						}
					}
				}

				//================ 生きてる人いなかったので無理だ。
			}
		}
		return false;
	}

	//================ 王が悪魔だった場合の救済
	public void RecoverKing3644()
	{
		HumanData newKing = Data;
		if (newKing != null)
		{
			// Acts only for a king with no parents who is unmarried. It tries the previous king's
			// family first, then the first living KingSuccessor in DictAnimals iteration order.
			// With no king, only the previous king's family is tried.
			List<uint> parents = newKing.Profile.Parents;
			if (parents != null && parents.Count > 0)
			{
				// まだ親がいる。そこを信じる。
				return;
			}

			if (newKing.IsMarriaged)
			{
				// 結婚してるのにここにいる。
				return;
			}

			// 死んだ王の家族を検索。
			if (recoverBeforeKing(newKing))
			{
				return;
			}


			// 王子を探す
			foreach(AnimalData animal in WorldData.DictAnimals.Values)
			{
				if (animal.IsHuman && animal.IsLiving)
				{
					HumanData man = animal.GetHuman;
					if (man != null)
					{
						if (man.IsHandTitle(JobTitle.Index.KingSuccessor))
						{
							recoverKing3644(newKing, man);
							return;
						}
					}
				}
			}
		}
		else
		{
			recoverBeforeKing(null);
		}
	}

	//================ 0x5792向けセーブ.
	public void Save5792()
	{
		// Writes the coronation flag, then a bool for whether a history exists, then the history.
		// Load5792 reads the same sequence.
		SaveManager.Write(coronation);

		if (kingData != null)
		{
			SaveManager.Write(true);
			kingData.Save5792();
		}
		else
		{
			SaveManager.Write(false);
		}
	}
	public static KingData Load5792()
	{
		// When the saved presence flag is false, the constructor's empty history is kept.
		KingData result = new KingData();

		result.coronation = SaveManager.ReadBool();

		if (SaveManager.ReadBool())
		{
			result.kingData = GenerationData.Load5792();
		}
		return result;
	}

	[NonSerialized]
	static readonly int initGeneration = 6;


	bool	coronation;
	GenerationData	kingData;

	[NonSerialized]
	HumanData	cachePrince = null;
}
