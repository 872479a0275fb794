/*
 * Keeps the line of rulers as a list of IDs, oldest first, plus a generation counter, and resolves
 * the current ruler from the newest ID. CurrentHuman caches the looked-up HumanData and drops it
 * once that person is no longer living. NextGeneration searches for a living heir from the newest
 * three recorded rulers, through their descendants and then their brothers. Unless onlyScan is
 * set, it appends the heir found and advances the counter. Save5792 writes the counter then the
 * list, and the protected constructor reads them back.
 */
using UnityEngine;
using System.Collections.Generic;

//================ 後継者までの必要なデータ.
[System.Serializable]
public class GenerationData 
{
	//================ コンストラクタ.
	public GenerationData(int initGen, uint initWho)
	{
		currentGeneration = initGen;
		listHistorys = new List<uint>();

		// An ID of 0 starts an empty history, so CurrentHuman stays null until NewGeneration adds
		// someone.
		if (initWho != 0)
		{
			listHistorys.Add(initWho);
			currentHuman = WorldData.FindHuman(initWho);
		}
	}

	//================ 0x5792向けセーブ.
	protected GenerationData()
	{
		currentGeneration = SaveManager.ReadInt();

		listHistorys = SaveManager.ReadListUInt();
		if (listHistorys == null)
		{
			listHistorys = new List<uint>();
		}
	}

	//================ 現王の固有ID.
	public uint CurrentId
	{
		get
		{
			HumanData data = CurrentHuman;
			if (data != null)
			{
				return data.ManId;
			}
			return 0;
		}
	}

	//================ 現王. 
	public HumanData CurrentHuman
	{
		get
		{
			//================ キャッシュデータが生きていない場合、毎回検索で返す.
			if (currentHuman != null && currentHuman.IsLiving == false)
			{
				currentHuman = null;
			}

			if (currentHuman == null)
			{
				// 現在データだが、主人公がNPCの状態で生存している.
				uint king = backGeneration(0);
				if (king != 0)
				{
					currentHuman = WorldData.FindLifeHuman(king);
				}
			}

			if (currentHuman != null)
			{
				return currentHuman;
			}

			return null;
		}
	}
	[System.NonSerialized]
	HumanData currentHuman = null;

	//================ 王変更前の固有ID.
	public uint BeforeHumanId
	{
		get
		{
			// 交代前
			return backGeneration(1);
		}
	}

	//================ 何代目か.
	public int CurrentIndex
	{
		get
		{
			return currentGeneration;
		}
	}

	//================ 履歴を逆順に見る。
	uint backGeneration(int step)
	{
		// Step 0 is the newest entry and step 1 the one before. For example, history [7, 9, 12]
		// gives 12 for step 0, 9 for step 1, and 0 for step 3 or more.
		if (step >= 0 && step < listHistorys.Count)
		{
			return listHistorys[listHistorys.Count-1-step];
		}
		return 0;
	}
	int currentGeneration = 0;
	//================ 歴代の王の固有ID（古い順）.
	List<uint> listHistorys;

	//================ 次の候補を選択。
	// 条件に合う候補が見つかったら、そのIDを通知。
	// 候補が全滅したら0。
	// 講義の家族まで手を出す必要はない。
	public uint NextGeneration(bool onlyScan)
	{
		// Tries the current ruler's line first, then the previous ruler's, then the one before
		// that.
		for(int i = 0 ; i < 3 ; i ++)
		{
			// 大雑把な候補。
			uint craeas = backGeneration(i);
			if (craeas != 0)
			{
				// 候補先からスキャン。
				if ((craeas = scanGeneration(craeas, onlyScan)) != 0)
				{
					return craeas;
				}
			}
		}

		return 0;
	}

	//================ スキャン.
	uint scanGeneration(uint cur, bool onlyScan)
	{
		if (cur != 0)
		{
			// Tries the ruler's descendants first, then walks the brothers in order. A living
			// brother is taken directly; otherwise that brother's descendants are searched.
			uint check = findNext(cur);
			if (check == 0)
			{
				List<uint> brothers = WorldData.FindProfile(cur).Brothers;
				if (brothers != null && brothers.Count > 0)
				{
					foreach(uint bro in brothers)
					{
						HumanData broMan = WorldData.FindLifeHuman(bro);
						if (broMan != null)
						{
							check = bro;
							break;
						}


						check = findNext(bro);
						if (check != 0)
						{
							break;
						}
					}
				}
			}

			if (check != 0)
			{
				// With onlyScan set nothing is changed, so callers can preview the heir without
				// committing.
				if (onlyScan == false)
				{
					currentHuman = WorldData.FindHuman(check);
					currentGeneration ++;
					listHistorys.Add(check);
				}
				return check;
			}
		}

		return 0;
	}
	/// <summary>
	/// Depth-first search over children in list order. A living child wins at once; otherwise that
	/// child's descendants are searched before moving to the next sibling. Returns 0 when no one is
	/// found.
	/// </summary>
	uint findNext(uint who)
	{
		ProfileData profile = WorldData.FindProfile(who);
		if (profile != null)
		{
			List<uint> children = profile.Children;
			if (children != null && children.Count > 0)
			{
				foreach(uint man in children)
				{
					HumanData manData = WorldData.FindLifeHuman(man);
					if (manData != null)
					{
						return manData.ManId;
					}
					else
					{
						uint nextId = findNext(man);
						if (nextId != 0)
						{
							return nextId;
						}
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Accepts only a living person. On failure currentHuman is left null, and CurrentHuman then
	/// resolves it again from the history.
	/// </summary>
	public bool NewGeneration(uint initWho)
	{
		if (initWho != 0)
		{
			currentHuman = WorldData.FindLifeHuman(initWho);
			if (currentHuman != null)
			{
				currentGeneration ++;

				// 履歴リストにも加える
				listHistorys.Add(initWho);
				return true;
			}
		}
		return false;
	}

	//================ 0x5792向けセーブ.
	public void Save5792()
	{
		SaveManager.Write(currentGeneration);
		SaveManager.Write(listHistorys);
	}
	public static GenerationData Load5792()
	{
		return new GenerationData();
	}
}
