/*
 * Tracks one character's quests in two lists, the ones in progress and the finished ones, and
 * moves quests between them as they are begun, completed, cancelled or expire. Each start or
 * completion is checked against the quest master records, and rewards, costs and achievement
 * changes are applied to the HumanData involved. Periodic quests (daily, day-of-week, weekly)
 * count as finished only until their period rolls over at 10:00, so they can be taken again. A
 * shared single-entry master lookup cache and a shared per-day cache of offerable quests are
 * static, so every QuestData instance shares them, and any change to the lists clears the offer
 * cache. The lists are written to and read back from SaveManager in a fixed order by the
 * Save5792/Load5792 pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエストデータ.
/// </summary>
[System.Serializable]
public class QuestData
{
  public const uint UnlockWarpButtonQuestId = 212;
  public const uint UnlockShopGuideQuestId = 99;

  /// <summary>
  /// ID of the last lookup made by findQuest; 0 means nothing is cached, because findQuest never
  /// looks up ID 0.
  /// </summary>
  [System.NonSerialized]
  static uint cacheFindId = 0;

  /// <summary>
  /// Finished records keyed by QuestID; begin and finished remove any older record with the same ID
  /// before adding, so at most one record per quest is kept. Null until the first completion or a
  /// load that read a non-zero count.
  /// </summary>
  protected List<Finished> listCompleted = null;
  /// <summary>
  /// Quests in progress, capped at limitCurrent entries by the begin paths. Several methods treat
  /// null as empty, and checkRealLimit assumes it is non-null.
  /// </summary>
  private List<Current> listCurrent = null;

  [System.NonSerialized]
  static MasterQuest cacheQuestMaster;
  [System.NonSerialized]
  private List<uint> listRealOver;

  /// <summary>
  /// Cached result of the last quest offer scan (ScanNewer or ScanNewSteward), valid only for the
  /// viewer ID, owner ID and game day stored next to it.
  /// </summary>
  static List<uint> cacheNewerList;
  /// <summary>
  /// Value of WorldData.SaveData.Today when the cached offer list was stored; a day change makes
  /// getCacheNewList drop the cache.
  /// </summary>
  static int cacheNewDate;
  static uint cacheNewMan;
  static uint cacheNewOwn;

  public QuestData()
  {
    // Both lists start null; Load5792 and Dup set them, and begin creates listCurrent on first
    // use.
    listCompleted = null;
    listCurrent = null;
  }

  public List<Finished> ListCompleted
  {
    get { return listCompleted; }
  }

  public List<Current> ListCurrent
  {
    get { return listCurrent; }
  }

  /// <summary>
  /// Drops every in-progress and finished entry whose quest ID no longer resolves to a master
  /// record, so the other methods can use GetMaster without it becoming null midway.
  /// </summary>
  public void CleanDustQuest() //ゴミクエストお掃除(マスターデータに無いもの)
  {
    if (null != listCurrent && 0 < listCurrent.Count) { listCurrent.RemoveAll((Current c) => { return null == c.GetMaster; }); }
    if (null != listCompleted && 0 < listCompleted.Count) { listCompleted.RemoveAll((Finished f) => { return null == f.GetMaster; }); }

    // The offer scan depends on both lists, so the cached offers must be thrown away after any
    // removal.
    clearCacheNewList();
  }

  // 5812のセーブデータ継承対応リスタート処理
  public void RestartQuest()
  {
    // Removes only the finished record for quest ID 205, so IsCompleted reports it as not done and
    // it can be begun again; any current entry is left alone.
    if (null != listCompleted) { listCompleted.RemoveAll((Finished r) => { return 205 == r.QuestID; }); }
    clearCacheNewList();
  }

  //最大オーダー数
  private int limitCurrent { get { return 20; } }

  /*
   * ■■■■■■■■■■■■■■■■■■■■■■
   * 公開メソッド
   * ■■■■■■■■■■■■■■■■■■■■■■
   */

  /// <summary>
  /// クエストが完了済みかどうかの確認.
  /// </summary>
  /// <returns>完了済みならtrue.</returns>
  /// <param name="qID">クエストID</param>
  public bool IsCompleted(uint qID, bool retry = false)
  {
    if (null != listCompleted)
    {
      Finished finished = listCompleted.Find((Finished f) => { return f.QuestID == qID; });
      if (null != finished)
      {
        if (retry)
        {
          switch (finished.Mode)
          {
            case MasterQuest.Mode.Tutorial: break;
            // Daily: any change of the 10:00-based calendar day since completion reopens the
            // quest.
            case MasterQuest.Mode.Daily: { if (IsChangeDaily(finished.RealDay, GameSystem.Instance.GetNowDateTime)) { return false; } break; }
            // Day-of-week: reopens only when the 10:00-based day changed and today's shifted
            // weekday equals the stored WeekValue.
            case MasterQuest.Mode.DayOfWeek: { if (IsChangeDayOfWeek(finished.RealDay, GameSystem.Instance.GetNowDateTime, (int) finished.WeekValue)) { return false; } break; }
            // Weekly: reopens once the Monday 10:00 boundary has passed, as worked out in
            // IsChangeWeekly.
            case MasterQuest.Mode.Weekly: { if (IsChangeWeekly(finished.RealDay, GameSystem.Instance.GetNowDateTime)) { return false; } break; }
            case MasterQuest.Mode.Achievement: break;
            case MasterQuest.Mode.Event: break;
          }
        }
        return true;
      }
    }
    return false;
  }

  //登録済みクエストを読んだ
  public bool SetReaded(uint qID)
  {
    // Clears the quest's new-alert flag and returns whether it was set, so a caller can tell a
    // first read from later ones; an ID not in progress returns false.
    Current current = listCurrent.Find((Current c) => { return c.QuestID == qID; });
    if (null != current) { return current.SetReaded(); }
    return false;
  }

  /*
   * ■■■■■■■■■■■■■■■■■■■■■■
   * private処理
   * ■■■■■■■■■■■■■■■■■■■■■■
   */

  //通達してよいかどうかテストしてもらう
  private bool testQuestArg(QuestArg qArg, HumanData man, bool talk)
  {
    // Thin wrapper so all need checks go through QuestArg.TestNeed; talk is passed straight on.
    return qArg.TestNeed(man, talk);
  }

  //報酬や必要物資のお受け渡し
  private bool giveQuestArg(QuestArg qArg, HumanData man, bool reverse, QuestArg qNeed)
  {
    if (null != man)
    {
      //必要物資からこっち
      if (!reverse)
      {
        //ヒューマンの達成データを更新
        if (man.IsPlayer && qArg.IsEnableAchievement)
        {
          // This must run before any deduction, so a refused achievement leaves money and items
          // untouched.
          if (false == WorldData.Achievement.SetCompletes(qArg.Achievement)) //アチーブメントの内容を元データに通知
          {
            return false;
          }
        }

        if (null != qNeed)
        {
          // Costs are applied as negative additions. A need of 300 gold calls AddMoney(-300), and
          // the 300 gold reward from qArg is then added separately below.
          if (0 != qNeed.Gold) { man.AddMoney(-qNeed.Gold); }

          //アイテム
          List<ItemData> items = qNeed.Items;
          if (null != items && 0 < items.Count)
          {
            foreach (ItemData item in items)
            {
              // Need entries with item ID 0 or a non-positive count are skipped, so they cost
              // nothing.
              if (0 != item.Id && 0 < item.Count)
              {
                man.AddItem(item.Id, -item.Count, false);
              }
            }
          }
        }

        //他報酬
        if (0 < qArg.JobPoint) { man.AddJobPoint(qArg.JobPoint, false); }
        // Explore points are added with true as the second argument, unlike job points, which get
        // false.
        if (0 < qArg.ExplorePoint) { man.AddExplorePoint(qArg.ExplorePoint, true); }
        if (0 < qArg.SchoolPoint) { man.AddSchoolPoint(qArg.SchoolPoint); }

        int value;
        // Param3S maps each parameter code to its reward type, so Agility takes the Speed packet,
        // Strength the Stamina packet and Spirit the Spirit packet; only positive amounts are
        // granted.
        if (0 < (value = qArg.Param3S(AnimalData.ParamCode.Agility))) { man.AddParamExp(AnimalData.ParamCode.Agility, value); }
        if (0 < (value = qArg.Param3S(AnimalData.ParamCode.Strength))) { man.AddParamExp(AnimalData.ParamCode.Strength, value); }
        if (0 < (value = qArg.Param3S(AnimalData.ParamCode.Spirit))) { man.AddParamExp(AnimalData.ParamCode.Spirit, value); }

        //国の功績
        if (man.IsPlayer)
        {
          // Country rewards go to the global save data and only when the receiver is the player.
          if (0 < qArg.CountryExp) { WorldData.SaveData.AddCountryExp(qArg.CountryExp); }
          if (0 < qArg.CountryLevel) { WorldData.SaveData.AddCountryLevel(qArg.CountryLevel); }
        }
      }

      //報酬

      //帳簿
      if (0 != qArg.Gold) { man.AddMoney(reverse ? -qArg.Gold : qArg.Gold); }

      //アイテム
      {
        List<ItemData> items = qArg.Items;
        if (null != items && 0 < items.Count)
        {
          foreach (ItemData item in items)
          {
            var count = item.Count;
            // Reverse negates every reward item count, so items granted when the quest began are
            // removed again by the same packet list.
            if (reverse) { count = -count; }

            man.AddItem(item.Id, count, false);
          }
        }
      }

      // Refreshes the held-item display only for characters that are currently shown, since the
      // inventory may have changed.
      if (man.IsView)
      {
        man.HumanObject.UpdateHandItem();
      }

      return true;
    }

    return false;
  }

  //クエストマスターをバックアップってるやつ
  public void Dup(QuestData master)
  {
    this.listCurrent = new List<Current>();
    this.listCompleted = null;
    if (null != master && null != master.listCompleted)
    {
      this.listCompleted = new List<Finished>(master.listCompleted);
    }
    master.listCurrent = null;
  }

  //クエストマスターを取得
  private static MasterQuest findQuest(uint qID)
  {
    if (0 != qID)
    {
      if (qID != cacheFindId)
      {
        MasterQuest qData = Master.GetQuestRecord(qID);
        cacheFindId = qID;
        if (null != qData)
        {
          cacheQuestMaster = qData;
        }
        else
        {
          cacheQuestMaster = null;
        }
      }
      return cacheQuestMaster;
    }
    return null;
  }

  //通常のお渡し
  private bool getReadyGive(HumanData man, MasterQuest qData, bool give)
  {
    if (null != qData)
    {
      List<MasterQuest.QuestPacket> packets = qData.ListReadys;
      if (null != packets && 0 < packets.Count)
      {
        QuestArg qArg = new QuestArg(packets, qData.Message);
        giveQuestArg(qArg, man, give, null);
        return true;
      }
    }
    return false;
  }

  /*
   * ■■■■■■■■■■■■■■■■■■■■■■
   * 公開メソッド
   * ■■■■■■■■■■■■■■■■■■■■■■
   */

  //残日数を調べる
  //Current登録してあるやつ
  public List<uint> UpdateLeftDay(HumanData man)
  {
    List<uint> results = new List<uint>();

    if (null != listCurrent && 0 < listCurrent.Count)
    {
      DateTime now = GameSystem.Instance.GetNowDateTime;
      foreach (Current c in listCurrent)
      {
        // DecLeft runs for every quest as a side effect. Because of the short-circuit, the
        // real-time test runs only when days remain. Unlimited quests stay at 1 and never match
        // the first test.
        if (0 >= c.DecLeft() || c.TestLimitOverReal(now))
        {
          results.Add(c.QuestID);
        }
      }
    }

    return results;
  }

  /// <summary>
  /// デイリーなどの制限で終了して、持ち直しが必要な場合に決行される処理.
  /// </summary>
  public bool CancelDaily(HumanData man)
  {
    // Candidates are gathered first and removed afterwards, because removing from listCurrent
    // inside its own foreach would break the enumeration.
    List<Current> deleteList = new List<Current>();

    if (null != listCurrent && 0 < listCurrent.Count)
    {
      DateTime now = GameSystem.Instance.GetNowDateTime;
      foreach (Current c in listCurrent)
      {
        if (0 >= c.LeftDay || c.TestLimitOverReal(now) || (null != c.Owner && c.Owner.IsHuman && !c.Owner.IsLiving))
        {
          deleteList.Add(c);
        }
      }

      if (0 < deleteList.Count)
      {
        foreach (Current c in deleteList)
        {
          listCurrent.RemoveAll((Current r) => { return r.QuestID == c.QuestID; });

          MasterQuest qData;
          if (null != (qData = c.GetMaster))
          {
            getReadyGive(man, qData, true);
            //アチーブメントをキャンセル
            if (man.IsPlayer && null != c.Owner && c.Owner.IsHuman && !c.Owner.IsLiving)
            {
              man.CancelQuestAchievement(qData);
            }
          }
        }
      }
    }

    // Reports whether any quest was cancelled, so the caller knows to refresh quest displays.
    return (0 < deleteList.Count) ? true : false;
  }

  // 直近の端末時間超過リストを取得(CancelDaily()を呼んだら消えるので先に渡して通知に使う)
  public List<uint> GetRealOverList()
  {
    // Returns the IDs collected since the last CleanRealOverList call, or null if none expired in
    // that time.
    return this.listRealOver;
  }

  // 端末時間超過リストを掃除(クエスト開始前に呼ぶ)
  public void CleanRealOverList()
  {
    this.listRealOver = null;
  }

  //QuestPreにまかしてください
  private bool checkRealLimit(HumanData man, uint qID, MasterQuest qData)
  {
    QuestPre pre = new QuestPre(qData);
    if (false == pre.TestReal())
    {
      listCurrent.RemoveAll((Current r) => { return r.QuestID == qID; });

      if (null != man)
      {
        getReadyGive(man, qData, true);
      }

      if (null == listRealOver) { listRealOver = new List<uint>(); } // 超過したものを覚えておく
      listRealOver.Add(qID);

      return true;
    }
    return false;
  }

  /// <summary>
  /// 現在進行中クエストで端末時間から判定して終了すべきものを終了させる
  /// </summary>
  /// <returns>processed count.</returns>
  public int TestRealOver()
  {
    if (null != listCurrent)
    {
      for (int i = 0; i < listCurrent.Count; i++)
      {
        Current current = listCurrent[i];
        MasterQuest qData = current.GetMaster;
        if (null != qData)
        {
          if (checkRealLimit(WorldData.PlayerData, current.QuestID, qData))
          {
            break;
          }
        }
      }
      return listCurrent.Count;
    }
    return 0;
  }

  //報酬リストを受け取る
  public QuestArg GetRewardInfo(uint qID)
  {
    MasterQuest qData = findQuest(qID);
    if (null != qData)
    {
      List<MasterQuest.QuestPacket> packets = qData.ListRewards;
      if (null != packets && 0 < packets.Count)
      {
        return new QuestArg(packets, null);
      }
    }
    return null;
  }

  //必要物資リストを受け取る
  public QuestArg GetNeedInfo(uint qID)
  {
    MasterQuest qData = findQuest(qID);
    if (null != qData)
    {
      List<MasterQuest.QuestPacket> packets = qData.ListNeeds;
      if (null != packets && 0 < packets.Count)
      {
        return new QuestArg(packets, null);
      }
    }
    return null;
  }

  //アチーブメントを達成しているかチェック
  public bool IsAchievement(HumanData man, uint qID, bool talk)
  {
    if (null != man && null != listCurrent)
    {
      Current current = listCurrent.Find((Current c) => { return c.QuestID == qID; });
      if (null != current)
      {
        MasterQuest qData = current.GetMaster;
        if (null != qData)
        {
          if(checkRealLimit(man, qID, qData))
          {
            return false;
          }

          List<MasterQuest.QuestPacket> packets = qData.ListNeeds;
          if (null != packets && 0 < packets.Count)
          {
            QuestArg arg = new QuestArg(packets, null);
            if (testQuestArg(arg, man, talk))
            {
              return true;
            }
          }
        }
      }
    }
    return false;
  }

  //クエストを終了させる通達
  //受け取った報酬の受取メッセージが帰ってくる
  public string Complete(HumanData man, uint qID)
  {
    // A player in the dead-view state cannot complete anything; the check comes first so nothing
    // is changed.
    if (man.IsPlayer && man.IsDeadViewPC) { return null; }

    if (null != listCurrent)
    {
      Current current = listCurrent.Find((Current c) => { return c.QuestID == qID; });
      if (null != current)
      {
        MasterQuest qData = current.GetMaster;
        if (null != qData)
        {
          // An expired quest is removed and charged back here, and the call then reports no
          // completion.
          if (checkRealLimit(man, qID, qData))
          {
            return null;
          }

          List<MasterQuest.QuestPacket> packets = qData.ListNeeds;
          if (null != packets && 0 < packets.Count)
          {
            QuestArg arg = new QuestArg(packets, null);
            if (testQuestArg(arg, man, false))
            {
              //必要物資が足りたからアチーブ達成
              string message = finished(man, qID, qData);
              // Removed only after finished() has run; it matches on the ID, so the Current entry
              // is dropped whatever finished() returned.
              listCurrent.RemoveAll((Current r) => { return r.QuestID == qID; });

              clearCacheNewList();

              if (man.IsPlayer)
              {
                //ガイドタイミングのメンテナンス
                if (0 != qData.DoneGuideId)
                {
                  // Only quests with a non-zero DoneGuideId are registered with the area
                  // controller, and only when one exists.
                  AreaController ac = AreaController.Instance;
                  if (null != ac)
                  {
                    ac.AddQuestList(qID);
                  }
                }

                // Reports the completed mission ID through the KPI sender and the world history;
                // player only.
                ValbenixKPI.SendEndMission(qID);
                WorldData.History.AddHistoryMissionComplete(qID);

              }

              return message;
            }
          }
        }
      }
    }

    return null;
  }
  
  //クエストのモード
  public MasterQuest.Mode Mode(uint qID)
  {
    MasterQuest qData = findQuest(qID);
    if (null != qData)
    {
      return qData.QuestMode;
    }

    return MasterQuest.Mode.Unknown;
  }
  
  //誰の報酬か
  public MasterQuest.OwnerType Owner(uint qID)
  {
    MasterQuest qData = findQuest(qID);
    if (null != qData)
    {
      return qData.Owner;
    }
    return MasterQuest.OwnerType.Unknown;
  }
  
  //クエスト名を2行くらいでよろしく
  public static string Title(uint qID)
  {
    MasterQuest qData = findQuest(qID);
    if (null != qData)
    {
      return qData.Title;
    }
    return null;
  }

  /// <summary>
  /// グループ
  /// </summary>
  public MasterQuest.ViewGroup Group(uint qID)
  {
    MasterQuest qData = findQuest(qID);
    if (null != qData)
    {
      return qData.Group;
    }
    return MasterQuest.ViewGroup.Unknown;
  }

  /// <summary>
  /// メッセージ
  /// </summary>
  public string Message(uint qID)
  {
    MasterQuest qData = findQuest(qID);
    if (null != qData)
    {
      return qData.Message;
    }
    return null;
  }

  /// <summary>
  /// リミットの日数を取得
  /// </summary>
  public int Days(uint qID)
  {
    MasterQuest qData = findQuest(qID);
    if (null != qData)
    {
      return qData.LimitDays;
    }
    return 0;
  }

  /// <summary>
  /// 残日数を取得(セットされていないならば0)
  /// </summary>
  public int Left(uint qID)
  {
    if (null != listCurrent)
    {
      Current current = listCurrent.Find((Current c) => { return c.QuestID == qID; });
      if (null != current)
      {
        if (current.TestLimitOverReal(GameSystem.Instance.GetNowDateTime))
        {
          return 0;
        }
        else
        {
          return current.LeftDay;
        }
      }
    }
    return 0;
  }

  public string Area(uint qID)
  {
    MasterQuest qData = findQuest(qID);
    if (null != qData)
    {
      return qData.Area;
    }

    return null;
  }

  public MasterQuest.Daily PreWeekDaily(uint qID)
  {
    MasterQuest qData = findQuest(qID);
    if (null != qData) { return qData.PreWeekDaily; }
    return MasterQuest.Daily.None;
  }
  public string PreEndDate(uint qID)
  {
    MasterQuest qData = findQuest(qID);
    if (null != qData) { return qData.PreEndDate; }
    return null;
  }

  /// <summary>
  /// クエスト終了で必要物資を丸めて、褒美のお渡しで出来上がり、終了止まり
  /// 完了通達をしたクエストマスターデータを受け取って、終了したリストに追加する
  /// </summary>
  /// <returns>完了メッセージが帰ってくる.</returns>
  /// <param name="man">報酬を受け取る人</param>
  /// <param name="qID">終了するクエストID</param>
  private string finished(HumanData man, uint qID, MasterQuest qData)
  {
    if (null != qData)
    {
      List<MasterQuest.QuestPacket> packets = qData.ListRewards;
      if (null != packets)
      {
        QuestArg argM = new QuestArg(qData.ListRewards, null);
        QuestArg argU = new QuestArg(qData.ListNeeds, null);
        if (giveQuestArg(argM, man, false, argU))
        {
          if (null == listCompleted)
          {
            listCompleted = new List<Finished>();
          }
          else
          {
            // Keeps at most one record per quest ID, so a repeated daily keeps only its latest
            // completion time.
            listCompleted.RemoveAll((Finished r) => { return r.QuestID == qID; });
          }
          listCompleted.Add(new Finished(qID, qData));

          return argM.Message;
        }
      }
    }

    return null;
  }

  private MasterQuest.OwnerType getOwnerValue(MasterQuest qData)
  {
    return qData.Owner;
  }

  private MasterQuest.Mode getModeValue(MasterQuest qData)
  {
    return qData.QuestMode;
  }

  /// <summary>
  /// クエストを開始させる通達.
  /// </summary>
  /// <returns><c>true</c>, if begin was successful, <c>false</c> otherwise.</returns>
  /// <param name="qID">クエストID</param>
  public bool Begin(HumanData man, uint qID, bool testOnly, AnimalData owner = null)
  {
    return _Begin(man, qID, testOnly, owner);
  }

  /// <summary>
  /// Start path for shop missions: no owner, and shopMission selects the owner type the quest must
  /// have.
  /// </summary>
  public bool ShopBegin(HumanData man, uint qID, bool testOnly, MasterQuest.OwnerType shopMission)
  {
    return _Begin(man, qID, testOnly, null, shopMission);
  }

  /// <summary>
  /// Player-side bookkeeping and duplicate checks, then begin does the full eligibility test and
  /// registration. On a real start (the Current entry now exists) the player's area controller is
  /// given the quest ID. With testOnly the entry is absent, so only true is returned.
  /// </summary>
  private bool _Begin(HumanData man, uint qID, bool testOnly, AnimalData owner = null, MasterQuest.OwnerType shopMission = MasterQuest.OwnerType.Unknown)
  {
    // The achievement counters below and Rescue6653 run on every call by a player who is not
    // dead-viewed, testOnly included, and before the completed, duplicate and cap checks.
    if (man.IsPlayer)
    {
      //すでに死亡済みの場合はクエスト受領すら許可しない
      if (man.IsDeadViewPC) { return false; }

      // 速度アビ獲得クエスト 
      WorldData.Achievement.UpdateCount(AchievementData.Condition.Speed, 1);
      // 体力アビ獲得クエスト
      WorldData.Achievement.UpdateCount(AchievementData.Condition.Stamina, 1);
      // 精神アビ獲得クエスト
      WorldData.Achievement.UpdateCount(AchievementData.Condition.Spirit, 1);
      // 速度 体力 精神アビ獲得クエスト
      WorldData.Achievement.UpdateCount(AchievementData.Condition.All3S, 1);

      // 6653救出クエスト
      WorldData.Rescue6653(qID);
    }

    //完了？
    if (IsCompleted(qID, true))
    {
      return false;
    }

    //カレントチェキラ
    if (null != listCurrent)
    {
      //すでにあるなら無理
      if (0 <= listCurrent.FindIndex((Current c) => { return c.QuestID == qID; }))
      {
        return false;
      }

      //オーバーフローするかどうか
      if (limitCurrent <= listCurrent.Count)
      {
        return false;
      }
    }

    //マスター
    MasterQuest qData = findQuest(qID);
    if (null != qData)
    {
      // begin repeats the completed, duplicate and cap checks because the scan methods call it
      // directly without passing through here.
      if (begin(man, qData, testOnly, owner, shopMission))
      {
        Current c = (null != listCurrent) ? listCurrent.Find((Current r) => { return r.QuestID == qID; }) : null;
        if (null != c)
        {
          if (man.IsPlayer)
          {
            AreaController ac=AreaController.Instance;
            if(null!=ac)
            {
              ac.AddQuestList(qID);
            }
          }
        }
        return true;
      }
    }
    return false;
  }

  //指定したものを開始させる
  private bool begin(HumanData man, MasterQuest qData, bool testOnly, AnimalData owner, MasterQuest.OwnerType shopMission)
  {
    if (null != qData)
    {
      //完了？
      if (IsCompleted(qData.QuestId, true))
      {
        return false;
      }

      //カレントチェキラ
      if (null != listCurrent)
      {
        //すでにあるなら無理
        if (0 <= listCurrent.FindIndex((Current c) => { return c.QuestID == qData.QuestId; }))
        {
          return false;
        }

        //オーバーフローするかどうか
        if (limitCurrent <= listCurrent.Count)
        {
          return false;
        }
      }


      QuestPre pre = new QuestPre(qData);
      if (!pre.Test(man, owner))
      {
        return false;
      }

      //人　はアチーブ持てない
      if (!man.IsPlayer)
      {
        // Non-player takers are refused if any needed achievement is a real kind; Kind.Count
        // entries are ignored.
        List<AchievementData.Kind> kinds = qData.NeedAchievement;
        if (null != kinds && 0 < kinds.Count)
        {
          foreach (AchievementData.Kind kind in kinds)
          {
            if (AchievementData.Kind.Count != kind)
            {
              return false;
            }
          }
        }
      }

      MasterQuest.OwnerType ownerType = getOwnerValue(qData);

      if (MasterQuest.OwnerType.Unknown != shopMission)
      {
        if (!qData.IsShopOwner) { return false; }
        if (ownerType != shopMission) { return false; }
        if (false == qData.IsHumanOwner(null)) { return false; }
        if (false == man.IsPlayer) { return false; }

        if(false==qData.IsShopMissionOwnerCheck()) { return false; }
      }
      else if (null != owner)
      {
        // With an owner, quests whose owner type is Unknown are refused; shopMission is Unknown on
        // this branch, so the second test matches the same case.
        if (MasterQuest.OwnerType.Unknown == ownerType || ownerType == shopMission) { return false; }

        if (owner.IsSteward)
        {
          switch (owner.GetSteward.Company)
          {
            case StewardData.Group.Library: { if (MasterQuest.OwnerType.Library != ownerType) { return false; } break; }
            case StewardData.Group.Tavern: { if (MasterQuest.OwnerType.Tavern != ownerType) { return false; } break; }
            // Stewards of any group other than Library or Tavern never give quests.
            default: return false;
          }

          if (false == man.IsPlayer || true != qData.IsStewardOwner(owner.GetSteward))
          {
            return false;
          }
        }
        else if (owner.IsHuman && ownerType == MasterQuest.OwnerType.Human)
        {
          //対象が人ならば　依頼者が玉
          if (owner.IsPlayer) { return false; }
          if (!man.IsPlayer) { return false; }

          if (!qData.IsHumanOwner(owner.GetHuman)) { return false; }
        }
        else
        {
          return false;
        }
      }
      else
      {
        // Owner-less offers accept only quests whose owner type is Unknown.
        if (MasterQuest.OwnerType.Unknown != ownerType) { return false; }
        if (false == qData.IsHumanOwner(null)) { return false; }
      }

      if (!testOnly)
      {
        if (null == listCurrent)
        {
          listCurrent = new List<Current>();
        }

        //リミット
        int limit = qData.LimitDays;

        //completeしてたら外す
        if (null != listCompleted)
        {
          // Dropping the old finished record lets IsCompleted treat a re-taken periodic quest as
          // open while it is in progress.
          listCompleted.RemoveAll((Finished f) => { return f.QuestID == qData.QuestId; });
        }

        //切り替えて代入
        listCurrent.Add(new Current(qData, limit, owner));

        // Hands out the quest's ready items; CancelDaily and checkRealLimit take them back with
        // the same packets if the quest is dropped.
        getReadyGive(man, qData, false);

        clearCacheNewList();
      }

      return true;
    }
    return false;
  }

  //そんざいキャッシュを確認して返す
  static List<uint> getCacheNewList(uint who, uint own)
  {
    if (null != cacheNewerList && 0 < cacheNewerList.Count && 0 != cacheNewMan && 0 != cacheNewOwn)
    {
      if (cacheNewMan == who && cacheNewOwn == own && cacheNewDate == WorldData.SaveData.Today.Value)
      {
        //ここが発生したらコッチ使え
        return cacheNewerList;
      }
      else
      {
        //⇒条件が合わないから無駄な事はやめよう
        cacheNewerList = null;
      }
    }
    return null;
  }
  /// <summary>
  /// Stores a scan result with the current game day; empty lists and a viewer ID of 0 are not
  /// stored, so they are rescanned next time.
  /// </summary>
  static void setCacheNewList(uint who, uint own, List<uint> list)
  {
    if (null != list && 0 < list.Count && 0 != who)
    {
      cacheNewDate = WorldData.SaveData.Today.Value;
      cacheNewMan = who;
      cacheNewOwn = own;
      cacheNewerList = list;
    }
  }
  /// <summary>
  /// Called after any change to either list, since the offers depend on what is completed and in
  /// progress.
  /// </summary>
  static void clearCacheNewList()
  {
    cacheNewDate = 0;
    cacheNewMan = 0;
    cacheNewOwn = 0;
    cacheNewerList = null;
  }

  /// <summary>
  /// クエストをチェックして、受取済みで無いものをリストにして持ってくる
  /// </summary>
  public List<uint> ScanNewer(HumanData man, HumanData own)
  {
    //すでに最大まで受けたる
    if (null != listCurrent && limitCurrent <= listCurrent.Count)
    {
      return null;
    }

    if (null != man && man.IsPlayer && man.IsDeadViewPC)
    {
      return null;
    }

    // An owner-less scan is keyed as owner 0, which getCacheNewList never reuses.
    uint owner = null != own ? own.ManId : 0;

    List<uint> results = getCacheNewList(man.ManId, owner);
    if (null == results || 0 >= results.Count)
    {
      results = new List<uint>();

      List<MasterQuest> list = Master.Quest;
      foreach (MasterQuest q in list)
      {
        if (begin(man, q, true, own, MasterQuest.OwnerType.Unknown))
        {
          results.Add(q.QuestId);
        }
      }

      setCacheNewList(man.ManId, owner, results);
    }

    return results;
  }

  /// <summary>
  /// クエストをチェックして、受取済みで無いものをリストにして持ってくる
  /// </summary>
  public List<uint> ScanNewSteward(HumanData man, StewardData own)
  {
    //すでに最大まで受けたる
    if (null != listCurrent && limitCurrent <= listCurrent.Count)
    {
      return null;
    }

    if (null != man && man.IsPlayer && man.IsDeadViewPC)
    {
      return null;
    }

    List<uint> results = getCacheNewList(man.ManId, own.StewardId);
    if (null == results || 0 >= results.Count)
    {
      results = new List<uint>();

      List<MasterQuest> list = Master.Quest;
      foreach (MasterQuest q in list)
      {
        if (begin(man, q, true, own, MasterQuest.OwnerType.Unknown))
        {
          uint id = q.QuestId;
          if (0 != id)
          {
            results.Add(id);
            if (6 <= results.Count) //表示する数
            {
              break;
            }
          }
        }
      }

      setCacheNewList(man.ManId, own.StewardId, results);
    }

    // An empty scan is stored nowhere (setCacheNewList ignores it) and comes back as null.
    return (null != results && 0 < results.Count) ? results : null;
  }

  /// <summary>
  /// 進行中のクエストから指定した図書員が提供元となるクエストを、指定したインデックスの数だけ取得する
  /// index指定なしでは、進行中のクエストで且つ図書員が提供元となるクエストを先頭から順にindex:0で取得
  /// </summary>
  public MasterQuest GetCurrentLibrary(HumanData man, int index = 0)
  {
    if (null != listCurrent)
    {
      List<Current> library = listCurrent.FindAll((Current b) => { return b.IsLibrary; });
      if (null != library && 0 < library.Count)
      {
        //達成できるものを先に優先的に表示する
        List<Current> talks = new List<Current>();
        List<Current> others = new List<Current>();
        foreach (Current c in library)
        {
          if (IsAchievement(man, c.QuestID, true)) { talks.Add(c); }
          else { others.Add(c); }
        }
        if (0 < others.Count)
        {
          talks.AddRange(others);
        }

        if (index >= 0 && index < talks.Count)
        {
          return talks[index].GetMaster;
        }
      }
    }

    return null;
  }

  /// <summary>
  /// 進行中のクエストから指定した酒場娘が提供元となるクエストを、指定したインデックスの数だけ取得する
  /// index指定なしでは、進行中のクエストで且つ酒場娘が提供元となるクエストを先頭から順にindex:0で取得
  /// </summary>
  public MasterQuest GetCurrentTavern(HumanData man, int index = 0)
  {
    if (null != listCurrent)
    {
      List<Current> tavern = listCurrent.FindAll((Current b) => { return b.IsTavern; });
      if (null != tavern && 0 < tavern.Count)
      {
        //達成できるものを先に優先的に表示する
        List<Current> others = new List<Current>();
        List<Current> talks = new List<Current>();
        foreach (Current c in tavern)
        {
          if (IsAchievement(man, c.QuestID, true)) { talks.Add(c); }
          else { others.Add(c); }
        }
        if (0 < others.Count)
        {
          talks.AddRange(others);
        }

        if (index >= 0 && index < talks.Count)
        {
          return talks[index].GetMaster;
        }
      }
    }

    return null;

  }

  /// <summary>
  /// 魔女との会話
  /// </summary>
  public MasterQuest GetCurrentHuman(HumanData pc, HumanData own, int index = 0)
  {
    if (null != pc)
    {
      //プレイヤーの場合だけ反応する
      if (pc.IsPlayer && null != listCurrent)
      {
        if (null != own)
        {
          List<Current> talks = listCurrent.FindAll((Current h) => { return h.IsHuman; });
          if (null != talks && 0 < talks.Count)
          {
            List<Current> qs = new List<Current>();
            foreach(Current c in talks)
            {
              if(IsAchievement(pc,c.QuestID,true))
              {
                if(null!=c.Owner && c.Owner.AnimalId==own.AnimalId)
                {
                  qs.Add(c);
                }
              }
            }

            if (index >= 0 && index < qs.Count)
            {
              return qs[index].GetMaster;
            }
          }
        }
      }
    }

    return null;
  }

  //クエストマスターからアチーブメントのリストを送る
  //クエストマスターは消えませんよっと
  public List<AchievementData.Kind> GetTalkQuestAchievement(HumanData man, uint qID)
  {
    if (null != man && null != listCurrent)
    {
      Current current = listCurrent.Find((Current c) => { return c.QuestID == qID; });
      if (null != current)
      {
        MasterQuest qData = current.GetMaster;
        if (null != qData)
        {
          return qData.NeedAchievement;
        }
      }
    }
    return null;
  }

  //クエストマスターから会話メッセージを送る
  //クエストマスターは消えませんよっと
  public string GetTalkQuestMessage(MasterQuest qData)
  {
    if (null != qData) { return qData.Talk; }
    return null;

  }
  public string GetTalkRequestMessage(MasterQuest qData)
  {
    if (null != qData) { return qData.ReqTalk; }
    return null;

  }

  //---------------------------------------------------------------------
  //クエスト中のものを調べて持たない場合はチラチラさせちゃおうかなぁ？
  //---------------------------------------------------------------------

  //お金が必要なクエストがあるならおk
  public bool TestBlinkGold()
  {
    // True if any in-progress quest's master record reports a gold need; entries without a master
    // record count as not needing it.
    if (null != listCurrent)
    {
      if (0 <= listCurrent.FindIndex((Current c) => { return null != c.GetMaster ? c.GetMaster.IsNeedGoldQuest() : false; }))
      {
        return true;
      }
    }
    return false;
  }

  //アイテムが必要なクエストがあるならおk
  public bool TestBlinkItem(uint what)
  {
    if (null != listCurrent)
    {
      if (0 <= listCurrent.FindIndex((Current c) => { return null != c.GetMaster ? c.GetMaster.IsNeedItemQuest(what) : false; }))
      {
        return true;
      }
    }
    return false;
  }

  //ポイントが必要なクエストがあるならおk
  public bool TestBlinkPoint(MasterQuest.RewardType nType)
  {
    if (null != listCurrent)
    {
      if (0 <= listCurrent.FindIndex((Current c) => { return null != c.GetMaster ? c.GetMaster.IsNeedPointQuest(nType) : false; }))
      {
        return true;
      }
    }
    return false;
  }

  //チュートリアルクエストが完了済みかどうか
  public bool IsTutorialFinished
  {
    // Tutorial completion is the finished record for quest 999, checked without the retry rules.
    get { return IsCompleted(999, false); }
  }

  //有効なクエストを全て受注する
  public static int StartNewSystemQuest(HumanData hd)
  {
    int cnt = 0;
    if (hd.IsLiving && !hd.IsCriticalCondition && !hd.IsDeadViewPC && !hd.IsFetus && !hd.IsBaby && !hd.IsEnemyPvP)
    {
      // 受注していない物で玉なクエストを取得
      List<uint> questIds = hd.ScanNewQuest(null);
      if (null != questIds)
      {
        List<uint> lresult = new List<uint>(); // 受注したクエストを格納したリスト
        foreach (uint qId in questIds)
        {
          // Each BeginQuest call adds to the in-progress list, so once the cap is reached the
          // remaining scanned IDs fail and are not counted.
          if (hd.BeginQuest(qId, null))
          {
            if (hd.IsPlayer)
            {
              ++cnt;
              lresult.Add(qId);
            }
          }
        }
        if (lresult.Count > 0)
        {
          ValbenixKPI.SendBegMission(lresult);
        }
      }
    }
    return cnt;
  }


  // 受注数が上限に達しているかどうか
  public bool IsLimit
  {
    get
    {
      return (null != listCurrent && limitCurrent <= listCurrent.Count);
    }
  }

  /// <summary>宿屋を含めて集会場でのみ受けれるクエストリストを取得する.
  /// 二つのクエスト取得メソッドを合体したもの
  /// 他メソッドの余計な処理がはいっている可能性が否定できないため、別メソッドを作った。</summary>
  public List<uint> ScanShopNewer(HumanData man, MasterQuest.OwnerType ownerType)
  {
    //すでに最大まで受けたる
    if (IsLimit)
    {
      return null;
    }

    // 端を切っている場合は何も処理しない
    if (null != man && man.IsPlayer && man.IsDeadViewPC) { return null; }
    List<uint> results = new List<uint>();

    List<MasterQuest> list = Master.Quest;
    foreach (MasterQuest q in list)
    {
      if (begin(man, q, true, null, ownerType))
      {
        results.Add(q.QuestId);
      }
    }
    return results;
  }

    #region 楔2.0対応 Mar.07'19
  //クエストデータを保存する関数
  //魔女の家の外に出たタイミングで保存
  //定住すると帰ってくるマスタのIDを消して初期化しているので、魔女の家の外に出たタイミングで保存
  public  void Save5792()
  {
    //終了リスト
    if(null!=listCompleted && 0<listCompleted.Count)
    {
      SaveManager.Write(listCompleted.Count);
      for(int i=0;i<listCompleted.Count;i++)
      {
        listCompleted[i].Save5792();
      }
    }
    else
    {
      SaveManager.Write(0);
    }


    //クエスト受領リスト
    if(null!=listCurrent && 0<listCurrent.Count)
    {
      SaveManager.Write(listCurrent.Count);

      for(int i=0;i<listCurrent.Count;i++)
      {
        listCurrent[i].Save5792();
      }
    }
    else
    {
      SaveManager.Write(0);
    }

  }
  /// <summary>
  /// Reads the stream written by Save5792. listCompleted stays null when the stored count is 0,
  /// while listCurrent is always a list, possibly empty. Cached masters and owners are not stored
  /// and are looked up again on first use.
  /// </summary>
  public static QuestData Load5792()
  {

    QuestData questData=new QuestData();

    int finLength = SaveManager.ReadInt();
    
    if(0<finLength)
    {
      questData.listCompleted = new List<Finished>();
      for (int i = 0; i < finLength; i++)
      {
        questData.listCompleted.Add(Finished.Load5792());
      }

    }

    int curLength=SaveManager.ReadInt();
    questData.listCurrent = new List<Current>();     

    if (0<curLength)
    {
      for (int i=0;i<curLength;i++)
      { 
        questData.listCurrent.Add(Current.Load5792());
      }
    }
    

    return questData;
  }
    #endregion

    /// <summary>大本営の時間を採用することに合わせてデイリー用
    /// </summary>
    public static bool IsChangeDaily(DateTime begDate, DateTime nowDate)
  {
    DateTime dBeg = begDate.AddHours(-10.0d);
    DateTime dEnd = nowDate.AddHours(-10.0d);
    if (dBeg.Year != dEnd.Year || dBeg.Month != dEnd.Month || dBeg.Day != dEnd.Day)
    {
      return true;
    }
    return false;
  }

  /// <summary>大本営の時間を採用することに合わせて曜日用
  /// </summary>
  public static bool IsChangeDayOfWeek(DateTime begDate, DateTime nowDate,int w)
  {
    DateTime dBeg = begDate.AddHours(-10.0d);
    DateTime dEnd = nowDate.AddHours(-10.0d);
    if (dBeg.Year != dEnd.Year || dBeg.Month != dEnd.Month || dBeg.Day != dEnd.Day)
    {
      if ((int)dEnd.DayOfWeek == w)
      {
        return true;
      }
    }
    return false;
  }

  /// <summary>大本営の時間を採用することに合わせて週間用
  /// </summary>
  public static bool IsChangeWeekly(DateTime begDate, DateTime today)
  {
    int du = (int)begDate.DayOfWeek;
    if (du == 0) { du = 7; }
    du--;
    DateTime bgms = begDate.AddDays(-du);
    int ms = 10;  //朝の10時に交代
    DateTime bM10 = new DateTime(bgms.Year, bgms.Month, bgms.Day, ms, 0, 0);
    // A Monday start before 10:00 belongs to the previous week. It stays current only while today
    // is a Monday before 10:00; any other time returns true, whatever the gap.
    if (du == 0 && bgms.TimeOfDay.TotalHours < ms)
    {
      if (today.DayOfWeek == DayOfWeek.Monday && today.TimeOfDay.TotalHours < ms)
      {
        return false;
      }
      else
      {
        return true;
      }
    }

    int gokokara = (int)((today - bM10).TotalDays);
    if (7 <= gokokara)
    {
      return true;
    }
    return false;
  }

    /// <summary>
    /// Current time moved back 10 hours, so its date and weekday follow the 10:00 day boundary used
    /// by the IsChange methods.
    /// </summary>
    public static DateTime GetDailyMorning10Now()
    {
        DateTime now = GameSystem.Instance.GetNowDateTime.AddHours(-10);
        return now;
    }

  /// <summary>
  /// 進行中のクエスト
  /// </summary>
  [System.Serializable]
  public class Current
  {
    //アラートマーク
    protected bool isNew;
    //マスタークエストデータ
    [System.NonSerialized]
    private MasterQuest masterQ;

    protected uint qID;

    //デイリーなどのための残り日数の計算
    protected int leftDay;

    //オーナーの人
    protected uint ownerId;
    [System.NonSerialized]
    private AnimalData cacheOwner;

    // 実時間での開始日
    private DateTime begDate;
    /// <summary>
    /// Set when the quest has no day limit; DecLeft then leaves leftDay at 1.
    /// </summary>
    protected bool unlimited;


    public Current(MasterQuest mq, int d, AnimalData o)
    {
      masterQ = mq;

      qID = mq.QuestId;
      
      // A limit of 0 or less means unlimited. leftDay is set to 1 rather than 0 so UpdateLeftDay
      // and CancelDaily never treat the quest as run out.
      if (0 >= d)
      {
        leftDay = 1;
        unlimited = true;
      }
      else
      {
        leftDay = d;
        unlimited = false;
      }
      isNew = true;

      cacheOwner = o;
      ownerId = (null != o) ? o.AnimalId : 0;

      // Real start time, used by TestLimitOverReal for daily and weekly expiry.
      begDate = GameSystem.Instance.GetNowDateTime;
    }

    /// <summary>
    /// Load constructor; it reads the fields in the order Save5792 writes them. A record with ID 0
    /// has nothing after the ID, so it gets 0 days, not unlimited, and the current time or MinValue
    /// as its start.
    /// </summary>
    protected Current()
    {
      qID = SaveManager.ReadUInt();
      if (0 != qID)
      {
        isNew = SaveManager.ReadBool();
        leftDay = SaveManager.ReadInt();
        ownerId = SaveManager.ReadUInt();
        begDate = SaveManager.ReadDateTime();
        unlimited = SaveManager.ReadBool();
      }
      else
      {
        leftDay = 0;
        unlimited = false;

        GameSystem gs = GameSystem.Instance;
        if (null != gs)
        {
          begDate = GameSystem.Instance.GetNowDateTime;
        }
        else
        {
          // MinValue makes TestLimitOverReal skip every real-time check for this entry.
          begDate = DateTime.MinValue;
        }
      }
    }

    public bool IsNew { get { return isNew; } }

    //マスタークエストデータを返す。
    public MasterQuest GetMaster
    {
      get
      {
        if (null == masterQ)
        {
          masterQ = Master.GetQuestRecord(qID);
        }
        return masterQ;
      }
    }

    // this.GetMaster.QuestたんのGetter
    public uint QuestID
    {
      get { return qID; }
    }

    //図書員戦利品
    public bool IsLibraryTalkQuest
    {
      get { return (qID == 204) ? true : false; }
    }

    /// <summary>
    /// 残り日数
    /// </summary>
    public int LeftDay
    {
      get { return leftDay; }
    }

    /// <summary>
    ///オーナーの人 
    /// </summary>
    public AnimalData Owner
    {
      // Resolves the owner lazily by ID. If the animal cannot be found, ownerId is cleared so
      // later calls stop searching and Save5792 writes 0.
      get
      {
        if (0 != ownerId && null == cacheOwner)
        {
          if (null == (cacheOwner = WorldData.FindAnimal(ownerId)))
          {
            ownerId = 0;
          }
        }
        return cacheOwner;
      }
    }

    /// <summary>
    /// 人・執事の確認
    /// </summary>
    private bool testSteward(StewardData.Group who)
    {
      if (null != Owner)
      {
        StewardData steward = Owner.GetSteward;
        if (null != steward && steward.Company == who) { return true; }
      }
      return false;
    }

    private bool testHuman()
    {
      if (null != Owner)
      {
        HumanData human = Owner.GetHuman;
        if (null != human) { return true; }
      }
      return false;
    }

    /// <summary>
    /// 図書員
    /// </summary>
    public bool IsLibrary
    {
      get { return testSteward(StewardData.Group.Library); }
    }

    /// <summary>
    /// 酒場娘
    /// </summary>
    public bool IsTavern
    {
      get { return testSteward(StewardData.Group.Tavern); }
    }

    /// <summary>
    /// 人
    /// </summary>
    public bool IsHuman
    {
      get { return testHuman(); }
    }

    public bool Unlimited
    {
      get { return unlimited; }
    }

    /// <summary>
    /// 残り日数を1日減らす
    /// </summary>
    public int DecLeft()
    {
      if (!unlimited)
      {
        leftDay--;
      }
      return leftDay;
    }

    /// <summary>
    /// Check for the real time limit.
    /// </summary>
    /// <returns>オーバーしてたらtrue</returns>
    /// <param name="today">現在時刻</param>
    public bool TestLimitOverReal(DateTime today)
    {
      if (DateTime.MinValue < begDate && begDate < DateTime.MaxValue)
      {
        switch (Mode)
        {
          case MasterQuest.Mode.Daily:
            {
              if (IsChangeDaily(begDate, today))
              {
                return true;
              }
              break;
            }
          case MasterQuest.Mode.DayOfWeek:
            {
              if (IsChangeDaily(begDate, today))
              {
                return true;
              }
              break;
            }
          case MasterQuest.Mode.Weekly:
            {
              if (IsChangeWeekly(begDate, today))
              {
                return true;
              }
              break;
            }
        }
      }
      return false;
    }

    /// <summary>
    /// 読んだフラグ
    /// </summary>
    public bool SetReaded()
    {
      bool readed = isNew;
      isNew = false;
      return readed;
    }

    /// <summary>
    /// モード
    /// </summary>
    public MasterQuest.Mode Mode
    {
      get
      {
        MasterQuest qMaster = GetMaster;
        return (null != qMaster) ? qMaster.QuestMode : MasterQuest.Mode.Unknown;
      }
    }
    public uint PreGuideId
    {
      get
      {
        MasterQuest qMaster = GetMaster;
        return (null != qMaster) ? qMaster.PreGuideId : 0;
      }
    }

    #region 楔2.0対応 Mar.06'19
    //クエストデータを保存する関数
    //魔女の家の外に出たタイミングで保存
    //定住すると帰ってくるマスタのIDを消して初期化しているので、魔女の家の外に出たタイミングで保存
    public void Save5792()
    {
      SaveManager.Write(qID);

      if(0!=qID)
      {
        SaveManager.Write(isNew);
        SaveManager.Write(leftDay);
        SaveManager.Write(ownerId);
        SaveManager.Write(begDate);
        SaveManager.Write(unlimited);
      }
    }
    public static Current Load5792()
    {
      Current current = new Current();
      return current;
    }
#endregion

  }//Current

  /// <summary>
  /// 終了したら入るやつ
  /// </summary>
  [System.Serializable]
  public class Finished
  {
    [System.NonSerialized]
    private MasterQuest masterQ;

    //クエスト本体のID
    private uint qID;

    /// <summary>
    /// 実時間での日付
    /// </summary>
    private DateTime realDay;

    /// <summary>
    /// Mode stored as a byte and weekday as a signed byte through the casting properties below;
    /// Save5792 writes them in these forms.
    /// </summary>
    private byte mode;
    private sbyte weekValue;

    /// <summary>
    /// Stamps the current real time. WeekValue is copied from the master only for day-of-week
    /// quests and stays None otherwise.
    /// </summary>
    public Finished(uint what, MasterQuest qData)
    {
      qID = what;

      realDay = GameSystem.Instance.GetNowDateTime; //実時間での時刻
      Mode = MasterQuest.Mode.Unknown;
      WeekValue = MasterQuest.Daily.None;
      if (null != qData)
      {
        Mode = qData.QuestMode;
        if (MasterQuest.Mode.DayOfWeek == Mode)
        {
          WeekValue = qData.PreWeekDaily;
        }
      }
    }

    /// <summary>
    /// Load constructor; its read order must match Save5792. A record with ID 0 carries nothing
    /// more, so it gets Unknown mode, no weekday and a default time.
    /// </summary>
    protected Finished()
    {
      qID = SaveManager.ReadUInt();
      if (0 != qID)
      {
        realDay = SaveManager.ReadDateTime();
        mode = SaveManager.ReadByte();
        weekValue = SaveManager.ReadSByte();
      }
      else
      {
        Mode = MasterQuest.Mode.Unknown;
        WeekValue = MasterQuest.Daily.None;
      }
    }

    // マスタークエストデータ
    public MasterQuest GetMaster
    {
      get
      {
        if (null == masterQ)
        {
          masterQ = Master.GetQuestRecord(qID);
        }
        return masterQ;
      }
    }

    /// <summary>
    /// クエストID
    /// </summary>
    public uint QuestID
    {
      get { return qID; }
    }

    /// <summary>
    /// 実時間での日付
    /// </summary>
    public DateTime RealDay
    {
      get { return realDay; }
    }

    /// <summary>
    /// モード
    /// </summary>
    public MasterQuest.Mode Mode
    {
      get { return (MasterQuest.Mode) mode; }
      set { mode = (byte) value; }
    }

    /// <summary>
    /// 曜日
    /// </summary>
    public MasterQuest.Daily WeekValue
    {
      get { return (MasterQuest.Daily) weekValue; }
      set { weekValue = (sbyte) value; }
    }

    public uint DoneGuideId
    {
      get
      {
        MasterQuest qMaster = GetMaster;
        return (null != qMaster) ? qMaster.DoneGuideId : 0;
      }
    }

    #region 楔2.0対応 Mar.06'19
    //クエストデータを保存する関数
    //魔女の家の外に出たタイミングで保存
    //定住すると帰ってくるマスタのIDを消して初期化しているので、魔女の家の外に出たタイミングで保存
    public void Save5792()
    {
      SaveManager.Write(qID);

      if(0!=qID)
      {
        SaveManager.Write(realDay);
        SaveManager.Write(mode);
        SaveManager.Write(weekValue);
      }
    }
    public static Finished Load5792()
    {
      Finished finished = new Finished();
      return finished;
    }
    #endregion

  }//Finished

  /// <summary>
  /// 受け取るのための事前確認
  /// </summary>
  public class QuestPre
  {
    //クエスト本体
    protected MasterQuest data;

    //終了日時範囲
    protected RealRange range;

    private QuestArg preArg;

    //コンストラクタ
    public QuestPre(MasterQuest qData)
    {
      data = qData;

      // A date range is built only when both begin and end dates are set; otherwise the quest has
      // no calendar window.
      if (null != qData.PreBegDate && null != qData.PreEndDate)
      {
        range = new RealRange(qData.PreBegDate, qData.PreEndDate);
      }
      else
      {
        range = null;
      }

      if (null != qData.ListPre && 0 < qData.ListPre.Count)
      {
        preArg = new QuestArg(data.ListPre, null);
      }
      else
      {
        preArg = null;
      }
    }

    //あれば
    public uint End
    {
      get { return data.PreFinished; }
    }
    public uint End2
    {
      get { return data.PreFinished2; }
    }

    //曜日制限
    public MasterQuest.Daily Week
    {
      get { return data.PreWeekDaily; }
    }

    //デイリー制限
    public bool IsDaily
    {
      // True for None or Day, that is, for no specific weekday.
      get { return (MasterQuest.Daily.None == Week ||
                    MasterQuest.Daily.Day == Week) ? true : false; }
    }

    //アチーブねんど
    public List<AchievementData.Kind> Achievement
    {
      get { return data.PreAchievement; }
    }

    //受け取って良いかどうかの確認
    public bool Test(HumanData man, AnimalData owner)
    {
      //前提クエストを完了しているか
      if (0 != End || 0 != End2)
      {
        if (null != man)
        {
          if (0 != End)
          {
            if (!man.IsCompletedQuest(End, true))
            {
              return false;
            }
          }
          if (0 != End2)
          {
            if (!man.IsCompletedQuest(End2, true))
            {
              return false;
            }
          }
        }
        else
        {
          // A quest with a prerequisite cannot be offered when there is no taker to check.
          return false;
        }
      }

      if (null != data)
      {
        //報酬のアチーブで持ってるのは駄目だろう・・・
        List<AchievementData.Kind> kinds = data.RewardAchievement;
        if (null != kinds && 0 < kinds.Count)
        {
          foreach (AchievementData.Kind kind in kinds)
          {
            if (man.IsPlayer)
            {
              if (WorldData.Achievement.IsCompleted(kind))
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
        }

        //前提有りのアチーブメント
        List<AchievementData.Kind> achis = Achievement;
        if (null != achis && 0 < achis.Count)
        {
          foreach (AchievementData.Kind kind in achis)
          {
            if (man.IsPlayer)
            {
              if (!WorldData.Achievement.IsCompleted(kind))
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
        }

        GameDate.Season season = data.PreSeason;
        if (!WorldData.SaveData.Today.IsMatchLotterySeason(season)) { return false; } // Apr.5'19 Sesson对应

      }

      //期間制限
      if (TestReal())
      {
        //最後に渡した必要物資の確認
        if (null != preArg)
        {
          // The pre-packets are tested with talk true when the owner is a steward or human, and
          // false with no owner.
          bool bOwner = false;
          if (null != owner)
          {
            if (owner.IsSteward || owner.IsHuman)
            {
              bOwner = true;
            }
          }
          return preArg.TestNeed(man, bOwner);
        }

        return true;
      }

      return false;
    }

    //現実時間でOKか調べる
    public bool TestReal()
    {
      //実時間での制限
      if (null != range && !range.IsEnable)
      {
        return false;
      }

      //曜日制限
      if (null != data)
      {
        MasterQuest.Mode mode = data.QuestMode;
        switch (mode)
        {
          case MasterQuest.Mode.DayOfWeek:
            {
              //デイリー
              MasterQuest.Daily day = data.PreWeekDaily;
              switch (day)
              {
                case MasterQuest.Daily.Day:
                case MasterQuest.Daily.Week:
                case MasterQuest.Daily.None: { break; }
                default:
                  {
                    //今日
                    DateTime now = QuestData.GetDailyMorning10Now();

                    // The cast treats the Daily value as a System.DayOfWeek number, Sunday 0
                    // through Saturday 6.
                    if ((DayOfWeek) day != now.DayOfWeek)
                    {
                      return false;
                    }
                    break;
                  }
              }
              break;
            }
        }
      }
      return true;
    }
  }//QuestPre

  /// <summary>
  /// もらう物とか
  /// </summary>
  public class QuestArg
  {
    //リワードかニードのデータへのポインタ
    protected List<MasterQuest.QuestPacket> data;

    //メッセージ
    protected string msg;

    //アチーブ
    private List<AchievementData.Kind> achievement;

    //コンストラクタ
    public QuestArg(List<MasterQuest.QuestPacket> arg, string str)
    {
      data = arg;
      msg = str;

      //ついでにアチーブメント
      achievement = new List<AchievementData.Kind>();
      foreach (MasterQuest.QuestPacket packet in arg)
      {
        if (AchievementData.Kind.Count != packet.Achievement)
        {
          achievement.Add(packet.Achievement);
        }
      }
      if (0 == achievement.Count) { achievement = null; }
    }

    //ほうしゅうのメッセージ
    public string Message
    {
      get { return msg; }
    }

    //種類ごとの数を調べる
    private int accessCount(MasterQuest.RewardType rt)
    {
      MasterQuest.QuestPacket packet = data.Find((MasterQuest.QuestPacket q) => { return q.RewardType == rt; });
      if (null != packet)
      {
        return packet.Count;
      }

      return 0;
    }

    //お金必要
    public int Gold
    {
      get { return accessCount(MasterQuest.RewardType.Gold); }
    }

    //お国のレベル
    public int CountryLevel
    {
      get { return accessCount(MasterQuest.RewardType.CountryLevel); }
    }

    //お国の経験値
    public int CountryExp
    {
      get { return accessCount(MasterQuest.RewardType.CountryExp); }
    }

    //なんかアイテムくれ
    public List<ItemData> Items
    {
      // One ItemData per item packet, in packet order, with duplicates kept separate; null rather
      // than an empty list when there are none.
      get
      {
        List<ItemData> items = new List<ItemData>();
        List<MasterQuest.QuestPacket> packets = data.FindAll((MasterQuest.QuestPacket q) => { return q.RewardType == MasterQuest.RewardType.Item; });
        if (null != packets && 0 < packets.Count)
        {
          foreach (MasterQuest.QuestPacket packet in packets)
          {
            items.Add(new ItemData(packet.What, packet.Count));
          }
          return items;
        }

        return null;
      }
    }

    //なんかアイテムくれ
    public uint Item(int index)
    {
      List<MasterQuest.QuestPacket> packets = data.FindAll((MasterQuest.QuestPacket q) => { return q.RewardType == MasterQuest.RewardType.Item; });
      if (null != packets && 0 < packets.Count && index < packets.Count)
      {
        return packets[index].What;
      }

      return 0;
    }
    public int Count(int index)
    {
      List<MasterQuest.QuestPacket> packets = data.FindAll((MasterQuest.QuestPacket q) => { return q.RewardType == MasterQuest.RewardType.Item; });
      if (null != packets && 0 < packets.Count && index < packets.Count)
      {
        return packets[index].Count;
      }

      return 0;
    }

    //アチーブメント
    public bool IsEnableAchievement
    {
      get { return (null != achievement && 0 < achievement.Count) ? true : false; }
    }

    public List<AchievementData.Kind> Achievement
    {
      get { return achievement; }
    }

    // ジョブポイント
    public int JobPoint
    {
      get { return accessCount(MasterQuest.RewardType.Job); }
    }

    // ていけつポイント
    public int ExplorePoint
    {
      get { return accessCount(MasterQuest.RewardType.Explore); }
    }

    // 個人の気持ち
    public int SchoolPoint
    {
      get { return accessCount(MasterQuest.RewardType.School); }
    }

    //能力
    public int Param3S(AnimalData.ParamCode code)
    {
      MasterQuest.RewardType rt;
      switch (code)
      {
        case AnimalData.ParamCode.Agility: { rt = MasterQuest.RewardType.Speed; break; }
        case AnimalData.ParamCode.Strength: { rt = MasterQuest.RewardType.Stamina; break; }
        case AnimalData.ParamCode.Spirit: { rt = MasterQuest.RewardType.Spirit; break; }
        default: { return 0; }
      }

      MasterQuest.QuestPacket packet = data.Find((MasterQuest.QuestPacket q) => { return q.RewardType == rt; });
      if (null != packet)
      {
        return packet.Count;
      }

      return 0;
    }

    /// <summary>
    /// 必要物資とアチーブメントが揃っているかの確認
    /// </summary>
    public bool TestNeed(HumanData man, bool talk)
    {
      if (null != man)
      {
        //アチーブメントのチェックが必要
        if (IsEnableAchievement)
        {
          if (man.IsPlayer)
          {
            if (!WorldData.Achievement.IsCompleted(Achievement))
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }

        if (man.Money < Gold)
        {
          return false;
        }

        if (WorldData.SaveData.CurrentCountryLevel < CountryLevel)
        {
          return false;
        }

        //アイテム
        {
          List<ItemData> items = Items;
          if (null != items && 0 < items.Count)
          {
            foreach (ItemData item in items)
            {
              // Each item's held count is compared with its own packet, so two packets of 3 of the
              // same item pass with only 3 held.
              if (man.CountItem(item.Id) < item.Count)
              {
                return false;
              }
            }
          }
        }

        //ジョブ
        if (man.JobPointLocal < JobPoint)
        {
          return false;
        }

        //探索
        if (man.ExplorePointLocal < ExplorePoint)
        {
          return false;
        }

        //個人の気持ち
        if (man.SchoolPointLocal < SchoolPoint)
        {
          return false;
        }

        return true;
      }

      return false;
    }
  }
}
