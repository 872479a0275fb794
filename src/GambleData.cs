/*
 * Runs a betting pool over a list of fighters, where each entry holds a fighter and the number of
 * gibble items bet on them, plus a running total across all entries. A fighter's position in the
 * list picks the matching item ID from ItemLabel.Gibbles, so the order of AddFighter calls decides
 * which item a bet buys. AddSupport charges the patron and hands over items, Competitive and
 * GibbleCash turn a fighter's share of bets into an inverse-support multiplier, and GetCash pays
 * out and then takes every gibble item back. Save5792 and Load5792 write and read the entries and
 * total in the same order.
 */
using UnityEngine;
using System.Collections.Generic;

//================ 勝負用のデータ.
[System.Serializable]
public class GambleData
{
	public GambleData()
	{
		listInfo = new List<GambleInfo>();
		totalCount = 0;
	}

	/// <summary>
	/// Lazily caches the price of the first gibble item. A price of zero counts as not yet loaded,
	/// so a missing record is looked up again and logged on each read.
	/// </summary>
	public static int Price {
		get
		{ 
			if (price == 0)
			{
				uint itemId = ItemLabel.Gibbles[0];
				MasterItem itemRecord = Master.GetItemRecord(itemId);
				if (itemRecord != null)
				{
					price = itemRecord.Price;
				}
				else
				{
					Debug.LogAssertion("<color=orange>なんか、ずれた？</color>\n");
				}
			}

			return price;
		}
	}
	static int price = 0;

	/// <summary>
	/// Matches on ManId and skips null placeholder entries. Returns null when man is null or
	/// absent.
	/// </summary>
	GambleInfo findFighter(HumanData man)
	{
		if (man != null)
		{
			return listInfo.Find(f => {return f != null && f.Owner == man.ManId;});
		}
		return null;
	}

	//================ 3S値と勝率誘導.
	int option3S(HumanData fighter)
	{
		// Bonus for an AverageValue3S above 100. For example, 130 gives 30, while 100 or less
		// gives 0.
		int point3s = fighter.AverageValue3S;
		if (point3s > 100)
		{
			return point3s-100;
		}
		return 0;
	}

	//================ 勝負者を追加
	public bool AddFighter(HumanData man)
	{
		// A null man is always accepted and stored as a null placeholder. It still takes a slot,
		// so later fighters keep their index-to-gibble mapping.
		if (man != null && findFighter(man) != null)
		{
			// 既にいるなら無視.
			return false;
		}

		int howBase = listInfo.Count;
		if (man != null)
		{
			listInfo.Add(new GambleInfo(man));
			// Only the first twelve slots get a seed bet from initialCounts. For example, the
			// third fighter gets 384 plus RangeRandom(0, 10) plus the 3S bonus. A null patron
			// makes AddSupport add the count without charging anyone.
			if (howBase < initialCounts.Length)
			{
				int optCount = initialCounts[howBase] + UnityUtility.RangeRandom(0, 10);
				optCount += option3S(man);
				AddSupport(null, man, optCount);
			}
		}
		else
		{
			listInfo.Add(null);
		}
		return true;
	}
	[System.NonSerialized]
	static readonly int[] initialCounts = {100, 16, 384, 100, 16, 384, 100, 16, 384, 140, 140, 220};

	//================ 勝負者から該当のギビルアイテムIDを取得。
	public uint Fighter2Gibble(HumanData fighter)
	{
		if (fighter != null && listInfo != null && listInfo.Count > 0)
		{
			// The list index doubles as the index into Gibbles. The result is 0 when the fighter
			// is absent or the index lies past the end of Gibbles.
			int fighters = listInfo.FindIndex(f => {return f != null && f.Owner == fighter.ManId;});
			if (fighters >= 0)
			{
				uint[] gibbles = ItemLabel.Gibbles;
				if (gibbles != null && fighters < gibbles.Length)
				{
					return gibbles[fighters];
				}
			}
		}

		return 0;
	}

	//================ 勝負者に賭ける
	public bool AddSupport(HumanData patron, HumanData fighter, int count)
	{
		if (fighter != null)
		{
			int fighters = listInfo.FindIndex(f => {return f != null && f.Owner == fighter.ManId;});
			if (fighters >= 0)
			{
				GambleInfo gambling = listInfo[fighters];

				if (patron != null)
				{
					uint itemId = ItemLabel.Gibbles[fighters];
					MasterItem itemRecord = Master.GetItemRecord(itemId);
					if (itemRecord != null)
					{
						// Cost is item price times count. totalPay <= 0 rejects zero or negative
						// counts, and a patron short of money gets false with nothing changed.
						int totalPay = itemRecord.Price * count;
						if (totalPay <= 0 || patron.Money < totalPay)
						{
							// お金がない。
							return false;
						}

						// お金の減算.
						patron.AddMoney(-totalPay);

						// ギビルを得る.
						patron.AddItem(itemId, count, false);
					}
					else
					{
						// ギビルアイテムが取れないのはそもそもおかしい。
						return false;
					}
				}


				// The pool total and the fighter's own count grow together, which keeps
				// Competitive's ratio consistent.
				totalCount += count;
				gambling.Add(count);
				return true;
			}
		}
		return false;
	}

	//================ 人気度
	public float Competitive(HumanData fighter)
	{
		// Gives total bets divided by this fighter's bets. For example, 600 total with 100 on the
		// fighter gives 6.0. Returns 0 when nothing has been bet or the fighter is not in the
		// list.
		if (totalCount != 0 && fighter != null)
		{
			GambleInfo gambling = findFighter(fighter);
			if (gambling != null)
			{
				float count = (float)gambling.Count;
				float total = (float)totalCount;

				// 支持率の逆数。
				return (1.0f / (count / total));
			}
		}
		return 0.0f;
	}

	//================ 勝利者の取得
	// 繰返し呼んでも初回以外でnull。
	public GibbleCash GetCash(HumanData patron, HumanData winner, bool winDragon)
	{
		// Pays only the winner's item count held by the patron. The cleanup loop below runs
		// whether or not a payout happened, and that is why later calls find no items and return
		// null.
		GibbleCash cash = null;
		if (patron != null)
		{
			if (winner != null)
			{
				int winners = listInfo.FindIndex(f => {return f != null && f.Owner == winner.ManId;});
				if (winners >= 0)
				{
					GambleInfo gambling = listInfo[winners];
					uint gibbleID  = ItemLabel.Gibbles[winners];
					int retCount = patron.CountItem(gibbleID);
					if (retCount > 0)
					{
						// Worked example: the patron holds 5 items priced 10, and the winner has
						// 100 of 600 bets. Odds are 6, so gold = 5*10*6 = 300, or 600 when
						// winDragon is set. A zero payout discards the cash object.
						cash = new GibbleCash(gambling, gibbleID, retCount, winDragon, totalCount);
						if (cash.WinGold > 0)
						{
							// お金の加算.
							patron.AddMoney(cash.WinGold);
						}
						else
						{
							cash = null;
						}
					}
				}
			}

			// 賭けアイテム全て破棄
			foreach(uint gibbleID in ItemLabel.Gibbles)
			{
				int wifesRet = patron.CountItem(gibbleID);
				if (wifesRet > 0)
				{
					patron.AddItem(gibbleID, -wifesRet, false);
				}
			}
		}
		return cash;
	}



	/// <summary>
	/// Skips null placeholders and entries whose fighter no longer resolves. Returns null rather
	/// than an empty list when nothing remains.
	/// </summary>
	public List<HumanData> AlLFighter
	{
		get
		{
			if (listInfo != null && listInfo.Count > 0)
			{
				var fighters = new List<HumanData>();
				foreach(GambleInfo gambling in listInfo)
				{
					HumanData fighter = gambling != null ? gambling.Fighter : null;
					if (fighter != null)
					{
						fighters.Add(fighter);
					}
				}

				if (fighters.Count > 0)
				{
					return fighters;
				}
			}
			return null;
		}
	}


	//================ 0x5792向けセーブ
	public void Save5792()
	{
		// Writes the entry count as a single byte, then each entry, then totalCount. Load5792
		// reads them back in exactly this order.
		if (listInfo != null && listInfo.Count > 0)
		{
			SaveManager.Write((System.Byte)listInfo.Count);
			for(int i = 0 ; i < listInfo.Count ; i ++)
			{
				listInfo[i].Save5792();
			}
		}
		else
		{
			SaveManager.Write((System.Byte)0);
		}
		SaveManager.Write(totalCount);
	}
	public static GambleData Load5792()
	{
		GambleData result = new GambleData();

		// A count of zero leaves the constructor's empty list in place.
		int loadCount = SaveManager.ReadByte(false);
		if (loadCount > 0)
		{
			result.listInfo = new List<GambleInfo>();

			for(int i = 0 ; i < loadCount ; i ++)
			{
				result.listInfo.Add(GambleInfo.Load5792());
			}
		}
		result.totalCount = SaveManager.ReadInt();

		return result;
	}



	//================ 賭け対象
	[System.Serializable]
	public class GambleInfo
	{
		/// <summary>
		/// Stores the fighter as a ManID with a bet count starting at zero. A null man leaves the
		/// fighter null, so Owner reads 0.
		/// </summary>
		public GambleInfo(HumanData man)
		{
			if (man != null)
			{
				fighter = new ManID(man);
			}
			else
			{
				fighter = null;
			}
			count = 0;
		}
		/// <summary>
		/// The bool only selects this reading constructor. It reads the ManID and then the count,
		/// mirroring Save5792.
		/// </summary>
		protected GambleInfo(bool load)
		{
			fighter = SaveManager.ReadManID();
			count = SaveManager.ReadInt();
		}

		//================ 勝負対象.
		public uint Owner
		{
			get
			{
				if (fighter != null) return fighter.Who;
				return 0;
			}
		}
		public HumanData Fighter
		{
			get
			{
				if (fighter != null) return fighter.Data;
				return null;
			}
		}
		ManID fighter = null;

		//================ 賭けられている数.
		public int Count
		{
			get
			{
				return count;
			}
		}
		public int Add(int add)
		{
			count += add;
			return count;
		}
		int count = 0;


		//================ 0x5792向けセーブ
		public void Save5792()
		{
			SaveManager.Write(fighter);
			SaveManager.Write(count);
		}
		public static GambleInfo Load5792()
		{
			return new GambleInfo(true);
		}
	}

	//================ 勝利後の報酬クラス
	public class GibbleCash
	{
		/// <summary>
		/// Computes odds the same way as Competitive and truncates the payout to int. Gold stays 0
		/// when the item record is missing, and GetCash treats that as no win.
		/// </summary>
		public GibbleCash(GambleInfo winInfo, uint winGibble, int winCount, bool winDragon, int total)
		{
			itemId = winGibble;
			competitive = 1.0f / ((float)winInfo.Count / (float)total);
			count = winCount;
			gold = 0 ;

			MasterItem itemRecord = Master.GetItemRecord(winGibble);
			if (itemRecord != null)
			{
				gold = (int)(winCount * (float)itemRecord.Price * competitive);
				if (winDragon)
				{
					gold *= 2;
				}
			}
		}

		public uint WinGibble
		{
			get
			{
				return itemId;
			}
		}
		public float Competitive
		{
			get
			{
				return competitive;
			}
		}
		public int WinCount
		{
			get
			{
				return count;
			}
		}
		public int WinGold
		{
			get
			{
				return gold;
			}
		}

		uint		itemId;
		float		competitive;
		int 		count;
		int 		gold;
	}

	List<GambleInfo>	listInfo;
	int					totalCount = 0;
}
