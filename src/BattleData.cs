/*
 * Holds the state of one battle: its id, match group, area, turn counter, result, optional reward,
 * participants and per-location points. A static change flag is shared by all instances. Mutators
 * set it, the load constructor and ChangeCancel clear it, so saving code can test it. AddMember
 * and RemoveMember keep each member's IsBattleMember flag in step, and removal also drops monster
 * data from WorldData. Save5792 writes fields in a fixed order, and the protected constructor,
 * reached through Load5792, reads them back in that order. Win, loss and position queries scan the
 * member list on every call.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BattleData
{
  /// <summary>
  /// 自分の味方にできる数
  /// </summary>
  public const int AllyLimit = 3;
  /// <summary>
  /// 相手も入れて登場可能な数
  /// </summary>
  public const int EnemyLimit = 9;

  private uint battleId;
  /// <summary>
  /// バトルIDを取得します。
  /// </summary>
  public uint BattleId { get { return battleId; } }

  /// <summary>
  /// BGMName, LimitTurn and all the Is* checks below read this group.
  /// </summary>
  private MatchData.Group matchGroup;
    /// <summary>
    /// マッチのタイプを取得します。
    /// </summary>
    public MatchData.Group MatchGroup { get { return matchGroup; } }

    /// <summary>
    /// These pass the stored group to static MatchData checks, where the rule for each one is
    /// defined.
    /// </summary>
    public bool IsMatch { get { return MatchData.IsMatch(matchGroup); } }
    public bool IsMonster { get { return MatchData.IsMonster(matchGroup); } }
    public bool IsMofu { get { return MatchData.IsMofu(matchGroup); } }
    public bool IsDungeon { get { return MatchData.IsDungeon(matchGroup); } }
    public bool IsBoss { get { return MatchData.IsBoss(matchGroup); } }
    public bool IsEvent { get { return MatchData.IsEvent(matchGroup); } }
    public bool IsPvp { get { return MatchData.IsPvp(matchGroup); } }
    public bool IsFreeBattle { get { return MatchData.IsFreeBattle(matchGroup); } }

    /// <summary>
    /// A new battle starts at None. Win and Lose are set through CurrentResult, whose setter also
    /// raises the change flag.
    /// </summary>
    public enum Result {
    None,
    Win,
    Lose,
  }
  private Result currentResult;
  /// <summary>
  /// 現在のバトルの結果を取得します。
  /// </summary>
  public Result CurrentResult { get { return currentResult; } set { currentResult = value; BattleData.IsChanged = true; } }

  /// <summary>
  /// The numeric value of a location is its index into points in GetPoint and in the saved point
  /// list, so the order matters. Limit is an end marker: AddMember rejects it and IsEnemyLocation
  /// excludes it.
  /// </summary>
  public enum Location
  {
    AllyCenter,
    AllyLeft,
    AllyRight,

    EnemyFrontLeft,
    EnemyFrontCenter,
    EnemyFrontRight,

    EnemyMiddleLeft,
    EnemyMiddleCenter,
    EnemyMiddleRight,

    EnemyBackLeft,
    EnemyBackCenter,
    EnemyBackRight,

    Limit,
  }

  /// <summary>
  /// Static, so the flag is shared by every BattleData instance. Setting it through one battle
  /// marks all of them as changed.
  /// </summary>
  [System.NonSerialized]
  private static bool changeFlag = false;
  /// <summary>
  /// 変更されているか
  /// </summary>
  public static bool IsChanged
  {
    get { return changeFlag; }
    set { changeFlag = value; }
  }
  /// <summary>
  /// セーブBitをクリアに
  /// </summary>
  public static void ChangeCancel()
  {
    changeFlag = false;
  }
  /// <summary>
  /// シリアルIDを取得
  /// </summary>
  public uint NewSerialID
  {
    // Takes the next id from WorldData.SaveData and raises the change flag only when that id is
    // nonzero. In this class only the new-battle constructor reads it.
    get{
      uint id = WorldData.SaveData.NextBattleId;
      if(id > 0)
      {
        changeFlag = true;
      }
      return id;
    }
  }
  private int turn;
  /// <summary>
  /// 戦闘回数を取得します。
  /// </summary>
  public int Turn { get { return turn; } }

  public void ResetTurn()
  {
    turn = 0;
    changeFlag = true;
  }

  public bool IsPlayerBattle {
    get {
      foreach (BattleMember bm in Members) {
        if (bm.IsPlayer) {
          return true;
        }
      }
      return false;
    }
  }
  /// <summary>
  /// バトル中のBGMの名前を取得
  /// </summary>
  public string BGMName {
    get {
      // KnightT, ChooseT and StrikerL share one track. Any group not listed falls back to
      // bgm_battle.
      switch (matchGroup) {

        case MatchData.Group.KnightT:
        case MatchData.Group.ChooseT:
                case MatchData.Group.StrikerL:       return "bgm_match";

        case MatchData.Group.DDCup:              return "bgm_ddmatch";

        case MatchData.Group.VsDragon:            return "bgm_dragonmatch";

        case MatchData.Group.DungeonBoss:        return "bgm_bossbattle";
        case MatchData.Group.EventDungeonBoss:   return "bgm_evbossbattle";
        case MatchData.Group.EventDungeon:       return "bgm_evbattle";
        case MatchData.Group.EventPvp:           return "bgm_pvpbattle";

        case MatchData.Group.Pre1Dungeon:        return "bgm_pre1battle";
        case MatchData.Group.Pre2Dungeon:        return "bgm_pre2battle";
        case MatchData.Group.Pre3Dungeon:        return "bgm_pre3battle";
        case MatchData.Group.Pre4Dungeon:        return "bgm_pre4battle";

        case MatchData.Group.Pre1DungeonBoss:    return "bgm_pre1bossbattle";
        case MatchData.Group.Pre2DungeonBoss:    return "bgm_pre2bossbattle";
        case MatchData.Group.Pre3DungeonBoss:    return "bgm_pre3bossbattle";
        case MatchData.Group.Pre4DungeonBoss:    return "bgm_pre4bossbattle";
        
        default: return "bgm_battle";
      }
    }
  }

  private RewardData rewardData;
  /// <summary>
  /// バトル報酬データを取得
  /// </summary>
  public RewardData GetRewardData()
  {
    // The reward is shown only after a win in which at least one enemy did not escape. The stored
    // rewardData itself is kept either way, and TreasureType reads it without this check.
    return (currentResult == Result.Win && !IsEscapeAllEnemy)? rewardData: null;
  }
  /// <summary>
  /// 報酬の有無
  /// </summary>
  public bool IsExistReward { get { return GetRewardData() != null; } }
  /// <summary>
  /// 報酬のお宝タイプ
  /// </summary>
  public RewardData.TreasureTypes TreasureType { get { return rewardData != null ? rewardData.TreasureType : RewardData.TreasureTypes.None; } }
  /// <summary>
  /// 報酬データを抽選する
  /// </summary>
  public void SetReward(uint rewardLotteryId, HumanData hd, int retryCount = 0)
  {
    // An id of zero does nothing, so any earlier reward stays in place.
    if (rewardLotteryId != 0)
    {
      // Draws up to retryCount + 1 times and stops at the first result with a nonzero ArticleId.
      // For example, retryCount 2 tries i = 0, 1 and 2. If every draw fails, rewardData keeps its
      // earlier value.
      for (int i = 0; ; ++i)
      {
        // off does not change between passes: it is true for every draw, the first included,
        // whenever retryCount is positive.
        bool off = (retryCount > 0);
        var result = Master.GetRewardLotteryResult(rewardLotteryId, hd, off);
        
        if (result != null && result.ArticleId > 0)
        {
          // A success on the first pass gives an ExpChest, and a success on any later pass gives a
          // FullExpChest.
          RewardData.TreasureTypes treaType = (i == 0) ? RewardData.TreasureTypes.ExpChest : RewardData.TreasureTypes.FullExpChest;
          rewardData = new RewardData(result.ArticleType, result.ArticleId, result.Num, treaType);
          BattleData.IsChanged = true;
          break;
        }

        // This check comes after the draw, so retryCount 0 still makes one attempt.
        if (retryCount <= i)
          break;
      }
    }
  }

  private List<BattleMember> members;
  /// <summary>
  /// 現在のメンバーの一覧を取得します。
  /// </summary>
  public List<BattleMember> Members { get { return members; } }

  /// <summary>
  /// データのクリーンアップ
  /// </summary>
  public void CleanMembers()
  {
    if (members != null)
    {
      // Drops null entries and entries whose Data is null, without touching the change flag.
      members.RemoveAll((f) => { return (f == null || f.Data == null); });
    }
  }
  /// <summary>
  /// アニマルのオブジェクトリストを返す
  /// </summary>
  public List<Animal> MemberObjects
  {
    get
    {
      // Builds a new list on each call and skips members with no view object, so its indexes need
      // not match Members.
      List<Animal> list = new List<Animal>();
      foreach (BattleMember member in members)
      {
        if (member != null && member.ViewObject != null)
        {
          list.Add(member.ViewObject);
        }
      }

      return list;
    }
  }
  /// <summary>
  /// 現在のメンバーの数を取得します。
  /// </summary>
  public int MembersCount { get { return members.Count; } }

    /// <summary>
    /// 味方メンバー
    /// </summary>
    public List<BattleMember> AllyMembers { get { return members.FindAll((f)=> { return f.IsAlly; }); } }

  /// <summary>
  /// 味方の数
  /// </summary>
  public int AllyCount {
    get {
      int amt = 0;
      foreach (BattleMember bm in members) {
        if (bm != null && bm.IsAlly) {
          ++amt;
        }
      }
      return amt;
    }
  }

	/// <summary>
	/// Sums current and maximum HP over living members of one side only, so dead members leave both
	/// totals. For example, allies at 30/100 and 50/50 plus a dead one at 0/80 give 80/150 ≈ 0.53.
	/// Returns 0 when members is null, when nobody qualifies, or when the counted HP totals zero.
	/// </summary>
	private float getTotalHPPersent(bool isAlly)
	{
		if (members != null)
		{
			int total = 0, max = 0;
			foreach (BattleMember bm in members)
			{
				if (bm.IsAlive)
				{
					if ((isAlly && bm.IsAlly) || (!isAlly && bm.IsEnemy))
					{
						total += bm.NowHP;
						max += bm.MaxHP;
					}
				}
			}
			if (total > 0f && max > 0f)
			{
				return (float)total / (float)max;
			}
		}
		return 0f;
	}
  /// <summary>
  /// プレイヤーの味方の残りHP%
  /// </summary>
	public float AllyTotalHPPersent
	{
		get
		{
			return getTotalHPPersent(true);
		}
  }

  /// <summary>
  /// 味方が生きているかどうか
  /// </summary>
  public bool IsAliveAlly {
    get {
      foreach (BattleMember bm in members) {
        if (bm.IsAlly && bm.IsAlive) {
          return true;
        }
      }
      return false;
    }
  }

  /// <summary>
  /// バトル結果が勝利であるか
  /// </summary>
  public bool IsWin { get { return !IsLose && !IsAliveEnemy; } }
  /// <summary>
  /// 敗北であるか
  /// </summary>
  public bool IsLose
  {
    get
    {
      // When a player member exists, defeat depends only on that member dying, even if other
      // allies live. Without one, defeat means no ally is alive.
      var player = Player;
      if( player != null )
      {
        return player.IsDead;
      }
      return !IsAliveAlly;
    }
  }
    /// <summary>
    /// 敵メンバー
    /// </summary>
    public List<BattleMember> EnemyMembers { get { return members.FindAll((f) => { return f.IsEnemy; }); } }

    /// <summary>
    /// 敵の数
    /// </summary>
    public int EnemyCount {
    get {
      int amt = 0;
      foreach (BattleMember bm in members) {
        if (bm != null && bm.IsEnemy) {
          ++amt;
        }
      }
      return amt;
    }
  }
  /// <summary>
  /// 生存している敵がいるかどうか
  /// </summary>
  public bool IsAliveEnemy
  {
    get
    {
      foreach (BattleMember bm in members)
      {
        if (bm.IsEnemy && bm.IsAlive)
        {
          return true;
        }
      }
      return false;
    }
  }
  /// <summary>
  /// 敵の味方の残りHP%
  /// </summary>
  public float EnemyTotalHPPersent
  {
    get
    {
      return getTotalHPPersent(false);
    }
  }

  /// <summary>
  /// プレイヤー
  /// </summary>
  public BattleMember Player {
    get {
      // Returns the first member marked IsPlayer, or null. IsLose uses the null case to switch to
      // the all-allies rule.
      foreach (BattleMember bm in members) {
        if (bm.IsPlayer) {
          return bm;
        }
      }
      return null;
    }
  }

  /// <summary>
  /// 現在地が味方の領域かどうか
  /// </summary>
  public static bool IsAllyLocation(Location location)
  {
    switch(location)
    {
      case Location.AllyCenter: 
      case Location.AllyLeft:  
      case Location.AllyRight:  return true;  
    }

    return false;
  }
    /// <summary>
    /// 現在地が敵の領域かどうか
    /// </summary>
    public static bool IsEnemyLocation(Location location)
    {
      // Limit is excluded by name because it belongs to neither side.
      return location != Location.Limit && !IsAllyLocation(location);
    }
    /// <summary>
    /// 現在地が敵最前衛
    /// </summary>
    public static bool IsEnemyFrontLocation(Location location)
    {
      switch (location)
      {
        case Location.EnemyFrontCenter:
        case Location.EnemyFrontLeft:
        case Location.EnemyFrontRight:
          return true;
      }

      return false;
    }
    /// <summary>
    /// 現在地が敵中衛
    /// </summary>
    public static bool IsEnemyMiddleLocation(Location location)
    {
      switch (location)
      {
        case Location.EnemyMiddleCenter:
        case Location.EnemyMiddleLeft:
        case Location.EnemyMiddleRight:
          return true;
      }

      return false;
    }
    /// <summary>
    /// 現在地が敵後衛
    /// </summary>
    public static bool IsEnemyBackLocation(Location location)
    {
      switch (location)
      {
        case Location.EnemyBackCenter:
        case Location.EnemyBackLeft:
        case Location.EnemyBackRight:
          return true;
      }

      return false;
    }
    /// <summary>
    /// 敵の配置を更新する
    /// </summary>
    public bool UpdateEnemyLocation()
  {
    // Runs two passes in order. First, if no living enemy is in the front row, living middle-row
    // enemies try to step forward. Then back-row enemies advance one step when the middle row is
    // empty, and a second step when the front row is also empty.
    bool ret = false;

    {
      int fcount = 0;
      foreach (var m in members)
      {
        if (m != null && m.IsAlive && m.IsEnemyFront)
        {
          ++fcount;
        }
      }

      if(fcount == 0)
      {
        foreach (var m in members)
        {
          if (m != null && m.IsAlive && m.IsEnemyMiddle && m.AdvanceLocation())
          {
            m.UpdatePosition(1f);
            ret = true;
          }
        }
      }
    }
    
    {
      // Recounted so that middle enemies moved forward by the first pass now count as front.
      int fcount = 0, mcount = 0;
      foreach (var m in members)
      {
        if (m != null && m.IsAlive)
        {
          if (m.IsEnemyFront)
          {
            ++fcount;
          }
          else if (m.IsEnemyMiddle)
          {
            ++mcount;
          }
        }
      }

      foreach (var m in members)
      {
        if (m != null && m.IsAlive && m.IsEnemyBack)
        {
          bool advance = false;
          if (mcount == 0)
          {
            // When both calls run, advance holds only the result of the second one.
            advance = m.AdvanceLocation();
            if (fcount == 0)
            {
              advance = m.AdvanceLocation();
            }
          }

          if (advance)
          {
            m.UpdatePosition(1f);
            ret = true;
          }
        }
      }
    }

    // Any move starts EscapeAnimation on every member, not only on those that moved.
    if (ret)
    {
      EscapeAnimation();
    }
    return ret;
  }
  /// <summary>
  /// エスケープしたら位置替えアニメーション実行
  /// </summary>
  public void EscapeAnimation( )
  {
    foreach( var m in Members )
    {
      if( m != null )
      {
        m.EscapeAnimation();
      }
    }
  }
  /// <summary>
  /// 逃げた敵の数を取得
  /// </summary>
  public int EscapeEnemyCount {
    get {
      int ret = 0;
      foreach (var m in EnemyMembers) {
        if (m != null && m.IsEnemy && m.IsEscape) {
          ++ret;
        }
      }
      return ret;
    }
  }

  public bool IsEscapeAllEnemy {
    get {
      // With no enemies both counts are 0, so this is true, and GetRewardData then returns null
      // even after a win.
      return EscapeEnemyCount == EnemyCount;
    }
  }

  private ushort area;
  /// <summary>
  /// バトル地域
  /// </summary>
  public AreaName Area { get { return (AreaName)area; } }

  /// <summary>
  /// Indexed by the numeric value of Location. Entries may be null, and a null array or an index
  /// past the end makes GetPoint return null.
  /// </summary>
  private GamePoint[] points;
  /// <summary>
  /// 指定場所のポイントを取得
  /// </summary>
  public GamePoint GetPoint(Location location)
  {
    int index = (int)location;
    return (points != null && index < points.Length) ? points[index] : null;
  }


  /// <summary>
  /// 新しいバトルのコンストラクタ
  /// </summary>
  public BattleData(
         MatchData.Group matchGroup,
         AreaName area,
         GamePoint[] points
         )
  {
    // Taking a fresh id through NewSerialID may already raise the change flag, and the constructor
    // raises it again at its end in any case.
    this.battleId = NewSerialID;
    this.area = (ushort)area;
    this.points = points;

    this.matchGroup = matchGroup;
    this.currentResult = Result.None;
    this.turn = 0;

    this.members = new List<BattleMember>();
    IsChanged = true;
  }

  /// <summary>
  /// セーブしたデータからバトルを復元する場合のコンストラクタ
  /// </summary>
  protected BattleData()
  {
    // Reads mirror Save5792 field by field: id, group byte, result byte, turn, area, reward flag
    // and data, member count and members, then point count with a presence flag per point.
    this.battleId = SaveManager.ReadUInt();
    this.matchGroup = (MatchData.Group)SaveManager.ReadByte();
    this.currentResult = (Result)SaveManager.ReadByte();

    this.turn = SaveManager.ReadInt();
    this.area = SaveManager.ReadUShort();

    if (SaveManager.ReadBool())
    {
      this.rewardData = RewardData.Load5792();
    }

    // With a stored count of zero, members is an empty list.
    int membersCount = SaveManager.ReadUShort();
    this.members = new List<BattleMember>();
    if (membersCount > 0)
    {
      for (int i = 0; i < membersCount; ++i)
      {
        this.members.Add(BattleMember.Load5792());
      }
    }

    // A stored length of zero leaves points null instead of making an empty array.
    int pointsLen = SaveManager.ReadByte();
    if( pointsLen > 0 )
    {
      this.points = new GamePoint[pointsLen];
      for (int i = 0; i < pointsLen; ++i)
      {
        if (SaveManager.ReadBool())
        {
          this.points[i] = GamePoint.Load5792();
        }
      }
    }

    // Cleared so that a battle just loaded does not count as changed.
    IsChanged = false;
  }

  /// <summary>
  /// メンバーの情報を追加して返します。
  /// </summary>
  public BattleMember AddMember(uint add, int nowHP, int maxHP, int nowSP, int maxSP, int agility, int strength, int spirit, Location location)
  {
    // An id of zero or the Limit location returns null without adding anything. If a member with
    // this id already exists, it is returned as is, and the given stats and location are ignored.
    if (add != 0 && location != Location.Limit)
    {
      BattleMember member = FindMember(add);
      if (member == null)
      {
        member = new BattleMember(battleId, add, nowHP, maxHP, nowSP, maxSP, agility, strength, spirit, location);
        members.Add(member);
        // Marks the underlying data as in battle. RemoveMember and RemoveAllMember clear this
        // mark.
        member.Data.IsBattleMember = true;
        BattleData.IsChanged = true;
      }
      return member;
    }
    return null;
  }

  /// <summary>
  /// モンスターデータから追加して返します。
  /// </summary>
  public BattleMember AddMember(MonsterData md, Location location)
  {
    if (md != null)
    {
      // A monster enters with current HP equal to MaxHP and with zero current SP.
      return AddMember(md.AnimalId, md.MaxHP, md.MaxHP, 0, md.MaxSP, md.AgilityNow, md.StrengthNow, md.SpiritNow, location);
    }
    return null;
  }

  public BattleMember FindMember(uint who)
  {
    foreach (var member in members)
    {
      if (member != null && member.Who == who)
      {
        return member;
      }
    }
    return null;
  }

  /// <summary>
  /// Returns the first member at that location, so on a shared location only one is found.
  /// </summary>
  public BattleMember FindMember(Location location)
  {
    foreach (var member in members)
    {
      if (member != null && member.GetLocation == location)
      {
        return member;
      }
    }
    return null;
  }

  public void RemoveMember(uint remove)
  {
    if (remove != 0)
    {
      BattleMember member = FindMember(remove);
      if (member != null)
      {
        // Monster data is also removed from WorldData. Any other data stays there with only its
        // battle flag cleared.
        members.Remove(member);

        BattleData.IsChanged = true;
        member.Data.IsBattleMember = false;
        if (member.Data.IsMonster)
        {
          WorldData.RemoveAnimal(member.Data);
        }
      }
    }
  }

  public void RemoveAllMember()
  {
    foreach (BattleMember bm in members)
    {
      if (bm != null && bm.Data != null)
      {
        bm.Data.IsBattleMember = false;
        if (bm.Data.IsMonster)
        {
          WorldData.RemoveAnimal(bm.Data);
        }
      }
    }
    // After the loop has cleared the flags, this keeps only entries whose Who is zero.
    members.RemoveAll((r) => { return (r.Who > 0); });
    BattleData.IsChanged = true;
  }

  /// <summary>
  /// メンバーがいるかどうか
  /// </summary>
  public bool TestMember(uint who)
  {
    foreach (BattleMember member in members)
    {
      if (member.Who == who)
      {
        return true;
      }
    }
    return false;
  }

  public int LimitTurn
  {
    get
    {
      // Zero means no turn limit. Monster, mofu and VsDragon battles are unlimited, and all others
      // allow 6 turns.
      if ( IsMonster || IsMofu || matchGroup == MatchData.Group.VsDragon )
      {
        return 0;
      }
      return 6;
    }
  }

  public bool NextTurn()
  {
    // Increments first, then compares. With a limit of 6, turns 1 through 6 return true and the
    // call that reaches turn 7 returns false, while the counter still advances.
    ++turn;
    BattleData.IsChanged = true;
    var limit = LimitTurn;
    if (limit == 0 || turn <= LimitTurn)
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// セーブデータにして返します。
  /// </summary>
  public void Save5792()
  {
    // The order and width of these writes form the save format that the protected constructor
    // reads. Turn is written as an int and area as a ushort.
    SaveManager.Write(this.battleId);
    SaveManager.Write((byte)this.matchGroup);
    SaveManager.Write((byte)this.currentResult);

    SaveManager.Write(this.turn);
    SaveManager.Write(this.area);

    if (this.rewardData != null)
    {
      SaveManager.Write(true);
      this.rewardData.Save5792();
    }
    else
    {
      SaveManager.Write(false);
    }

    if (this.members != null && this.members.Count > 0)
    {
      // The member count is stored as a ushort and the point count as a byte, matching the widths
      // the load constructor reads back.
      SaveManager.Write((ushort)this.members.Count);
      for (int i = 0; i < this.members.Count; ++i)
      {
        this.members[i].Save5792();
      }
    }
    else
    {
      SaveManager.Write((ushort)0);
    }

    if (this.points != null && points.Length > 0)
    {
      SaveManager.Write((byte)points.Length);
      for (int i = 0; i < this.points.Length; ++i)
      {
        // Each slot gets a presence flag, so a null point is loaded back as null at the same
        // index.
        if( this.points[i] != null )
        {
          SaveManager.Write(true);
          this.points[i].Save5792();
        }
        else
        {
          SaveManager.Write(false);
        }
      }
    }
    else
    {
      SaveManager.Write((byte)0);
    }
  }

  /// <summary>
  /// Reads by running the protected constructor, which consumes data from the current SaveManager
  /// read position.
  /// </summary>
  public static BattleData Load5792()
  {
    return new BattleData();
  }
}
