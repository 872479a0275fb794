/*
 * Runs one turn-based battle on screen as a per-frame state machine. Update first waits until
 * every member's view object is initialized and then starts the battle. Each turn it orders the
 * members by a randomized speed and takes them one at a time. The player chooses combo skills from
 * an attack menu, while auto battle and non-player members start their combos directly.
 * currentState, the attackers list and currentAttackerIndex are shared by Update, the coroutine
 * and the button handlers. The class also swaps cameras, pauses time for the config panel, tracks
 * a lock-on target, stacks damage popups and offers an item that ends the battle at once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Update advances whichever State is current. Button handlers and BattleMember callbacks such as
/// EndCombo and AddComboSkillMenu move the battle forward between frames.
/// </summary>
public class BattlePanel : AbstractPanel
{
    // 状態
    private State currentState = State.InPreparation;
    // バトル
    private BattleData battleData = null;
    // バトル中のスペシャルスキルボタン
    public UIButton SpecialSkillButton = null;
    public SkillInfoDrawer SPSkillDrawer = null;
    /// <summary>
    /// One bar per ally position. createGauge indexes this array by (int)member.GetLocation, so an
    /// ally whose location is 3 or more gets no fixed bar.
    /// </summary>
    public BattleStatusDrawer[] AllyStatusDrawers = new BattleStatusDrawer[3];
    // ステータスView
    private List<BattleStatusDrawer> statusDrawers = new List<BattleStatusDrawer>();
    // 攻撃者管理
    private List<BattleMember> attackers = new List<BattleMember>();
    /// <summary>
    /// Index into attackers for the member now acting. EndCombo raises it, and once it passes the
    /// end currentAttacker yields null, which ends the turn.
    /// </summary>
    private int currentAttackerIndex = 0;
    // バトルカメラ
    private BattleCamera battleCamera = null;
    // 入力するまでのフレーム
    private int frameCount = 0;
    /// <summary>
    /// ConfigOpenButtonClick ignores clicks until Update has counted this many frames since
    /// Initialize reset frameCount. With a value of 1, a click on the first frame is dropped.
    /// </summary>
    private readonly int waitFrame = 1;

    // 全滅薬ターゲット
    private const int annihilationTargetMonster = 1;
    private const int annihilationTargetBoss = 2;
    private const int annihilationTargetMatch = 3;
    private const int annihilationTargetPvp = 4;

    // 全滅薬ボタン
    public GameObject AnnihilationButton = null;
    // ターンカウント
    public GameObject TurnObject = null;
    public UILabel TurnLabel = null;

    // ステータスオブジェクト
    public GameObject StatusCellsParent = null;
    public GameObject StatusCellTemplate = null;
    
    // 攻撃メニュー
    public UIPanel AttackMenuPanel = null;
    /// <summary>
    /// True only while the player's attack menu is open. The annihilation button and setting a
    /// lock-on both depend on it.
    /// </summary>
    private bool isShowAttackMenu = false;
    public AbstractGauge SpecialSkillGauge = null;
    public AbstractGauge ComboGauge = null;
    public UILabel CpLabel = null;
    /// <summary>
    /// Button i shows the skill in slot Skill_1 + i, as refleshSkillButton maps them.
    /// </summary>
    public BattleCommandSkillButton[] CommandSkillButtons = new BattleCommandSkillButton[5];
    /// <summary>
    /// Filled in the order combo skills are added: the nth added skill goes to index n-1.
    /// </summary>
    public BattleComboSkillButton[] ComboSkillButtons = new BattleComboSkillButton[5];
    public UILabel[] ComboBonusLabels = null;
    public UISprite ComboWindow = null;
    // 照準
    public UISprite LockOnSight = null;
    /// <summary>
    /// May still point at a member who has died. The public lock-on properties filter with IsAlive,
    /// and updateLockOnTarget clears it each frame in battle.
    /// </summary>
    private BattleMember lockOnTarget = null;
    // コンフィグ
    private ConfigPanel configPanelObject = null;
    // 自動戦闘
    public UIPanel AutoBattlePanel = null;
    public GameObject AutoBattleButton = null;
    // ダメージセル
    private List<GameObject> damageCells = new List<GameObject>();
    public Transform DamageCellsParent = null;

    // Tween
    public TweenPosition[] TweenPositions = null;

    // フェードパネル
    public FadePanel FadePanel = null;

    // カメラ
    private SkillCamera skillCamera = null;

    // Properties
    public bool IsEvent
    {
        get { return battleData != null && battleData.IsEvent; }
    }

    private int turn
    {
        // Falls back to 0 when no battle is set, so updateTurnLabel then shows limitTurn - 0.
        get { return battleData != null ? battleData.Turn : 0; }
    }
    
    private int limitTurn
    {
        get { return battleData != null ? battleData.LimitTurn : 0; }
    }
    
    public bool IsWin
    {
        get { return battleData != null && battleData.IsWin; }
    }

    public bool IsLose
    {
        get { return battleData != null && battleData.IsLose; }
    }

    private bool isAnimationHighSpeed
    {
        // When true, resume gets isHighSpeed and sets the time scale to 2 instead of 1 during
        // combos.
        get { return GameSystem.Instance.SaveDataInfo.BattleAnimationMode == GameSystem.LocalSaveData.AnimationMode.High; }
    }
    
    private BattleMember currentAttacker 
    {
        get {
            // Yields null when the index is past the list or the member there is dead. Update and
            // EndCombo read null as "move to the next attacker or end the turn".
            if (currentAttackerIndex < attackers.Count) {
                BattleMember member = attackers[currentAttackerIndex];
                if (member != null && member.IsAlive) {
                    return member;
                }
            }
            return null;}
    }
    
    public BattleCamera BattleCamera
    {
        get { return battleCamera; }
    }

    // BGM
    private string bgmName
    {
        get {
            // Once the battle has ended, this gives the silence track instead of the battle track,
            // because Update passes it to PlayBGM every frame. battleData is read without a null
            // check, which Update's early return covers.
            if (currentState != State.EndBattle) {
                return battleData.BGMName;
            }
            return "amb_silence";
        }
    }
    
    private void Update()
    {
        if (battleData == null) {
            return;
        }
        GameSystem.Instance.AudioManager.PlayBGM(bgmName);
        if (AutoBattlePanel != null) {
            AutoBattlePanel.gameObject.SetActive(isAutoBattle);
        }

        // 状態による更新
        switch (currentState)
        {
            case State.InPreparation:
                checkStartBattle(false);
                break;
            case State.InBattle:
                updateLockOnTarget();
                BattleMember attacker = currentAttacker;
                if (attacker != null) {
                    attacker.ProcAnimation();
                }
                else {
                    EndCombo();
                }
                break;
            case State.EndTurn:
                if (GameSystem.Instance.IsNowSaving == false) {
                    startTurn();
                }
                break;
            case State.EndBattle:
                break;
        }
        // Counts up only to waitFrame, so the counter stays small however long the battle runs.
        if (frameCount < waitFrame) {
            frameCount++;
        }
    }

    private void OnGUI()
    {
        if (GameSystem.Instance.IsDebugMode && battleData != null) {
            GUILayout.Label (string.Format("ターン数={0:D}", turn));
        }
    }

    /// <summary>
    /// Call once with the battle to show. The panel stays disabled until battleStart. The closing
    /// checkStartBattle(true) never starts the battle. It only hides the models already loaded, and
    /// a later Update does the real start.
    /// </summary>
    public void Initialize(BattleData battleData) {
        base.initialize();
        this.battleData = battleData;

        initializeFadePanel();
        initializeAnnihilationButton();

        changeState(State.InPreparation);
        PanelEnabled = false;

        // These match groups also pause animals in WaitBattle mode, on top of the Battle mode
        // pause below. Close resumes only the Battle mode.
        switch (battleData.MatchGroup)
        {
        case MatchData.Group.KnightT:
        case MatchData.Group.ChooseT:
        case MatchData.Group.StrikerL:
        case MatchData.Group.DDCup:
        case MatchData.Group.VsDragon:
            WorldData.PauseAllAnimals(WorldData.PauseMode.WaitBattle);
            break;
        }
        WorldData.PauseAllAnimals(WorldData.PauseMode.Battle);

        // 攻撃メニュー
        if (AttackMenuPanel != null) {
            AttackMenuPanel.alpha = 0.0f;
        }

        if (AutoBattleButton != null) {
            AutoBattleButton.SetActive(this.battleData.IsPlayerBattle);
        }

        foreach (BattleComboSkillButton comboButton in ComboSkillButtons) {
            if (comboButton != null) {
                comboButton.Initialize(this);
            }
        }
        
        // ターン
        if (TurnObject != null) {
            TurnObject.SetActive(IsShowTurn);
        }
		updateTurnLabel();

        // 戦闘開始チェック
        checkStartBattle(true);

        Root.AutoNowLoading = false;
        frameCount = 0;
    }

    /// <summary>
    /// Empty override, so the base class's mask collider is not added for this panel.
    /// </summary>
    protected override void addMaskCollider()
    {
    }

    private void changeState(State state) {
        currentState = state;
    }
    
    protected override void setPanelEnabled(bool enabled)
    {
        base.setPanelEnabled(enabled);
        // Keeps the attack menu's input in step with the panel's own enabled state.
        AttackMenuPanel.enabled = enabled;
    }
    
    // 戦闘開始チェック
    private void checkStartBattle(bool isFirst)
    {
        // Set when any member's view object is still initializing. Members that are ready have
        // their model turned off on every call until the battle starts.
        bool isNeedWait = false;
        List<BattleMember> members = battleData.Members;
        foreach (BattleMember member in members)
        {
            // チェック
            if (member != null && member.Data != null) {
                if (!member.Data.ViewObject.IsInitialized) {
                    isNeedWait = true;
                } else {
                    member.Data.ViewObject.SetEnableModel(false);
                }
            }
        }

        // During talk, guide view or a save, and on the call from Initialize, the battle is not
        // started. The loading panel is only removed, and Update tries again next frame.
        if (WorldData.IsTalk || WorldData.IsGuideView || GameSystem.Instance.IsNowSaving || isFirst) {
            // 会話・ガイド中
            // もしくは仲間全滅時の保存中は次の処理を行わない
            // もしくは最初の更新時は行わない
            removeNowLoadingPanel();
        }
        else {
            if (isNeedWait) {
                // 待ち
                addNowLoadingPanel();
            }
            else {
                removeNowLoadingPanel();
                // バトルスタート
                foreach (BattleMember member in members)
                {
                    // バトルスタート
                    member.StartBattle(this);
                }
                // If one side has no living member when the battle opens, for example every enemy
                // is already dead, only the camera is made and the battle ends at once without any
                // turn.
                if (battleData.IsAliveAlly && battleData.IsAliveEnemy) {
                    battleStart();
                }
                else {
                    createBattleCamera();
                    battleEnd();
                }
            }
        }
    }
    
    // バトル開始した時の処理
    private void battleStart() {
        // The InBattle state set here is overwritten by EndTurn at the end of this method, so the
        // first turn begins on the next Update once no save is running.
        changeState(State.InBattle);
        PanelEnabled = true;
        // With auto battle on, a dungeon battle disables sleep, while any other battle switches
        // auto battle off.
        if (isAutoBattle) {
            if (battleData.IsDungeon) {
                GameSystem.Instance.SetSleepEnabled(false);
            }
            else {
                GameSystem.Instance.SetDisableAutoBattle();
            }
        }
        createBattleCamera();
        createGauge();
        hideAttackMenu();
        disableSkillButton();
        currentState = State.EndTurn;
    }
    
    private void createBattleCamera() {
        if (battleCamera == null) {
            // Built only once per battle. The camera prefab depends on whether the battle is in a
            // dungeon. The current main camera goes to battleCamera.Initialize and is deactivated,
            // and Close restores it from battleCamera.MainCamera.
            GameObject cameraParentObject = ResourceLoad.Camera(battleData.IsDungeon ? "DungeonBattleCamera" : "AreaBattleCamera");
            if (cameraParentObject != null) {
                battleCamera = cameraParentObject.GetComponent<BattleCamera>();

                if (battleCamera != null) {
                    battleCamera.Initialize(this, Root.MainCamera);
                    Root.MainCamera.gameObject.SetActive(false);

                    // メインカメラを変更
                    Root.MainCamera = battleCamera.Camera;

                    // Mofu and Monster match groups keep the battle camera disabled and skip
                    // focusing.
                    if (battleData.MatchGroup == MatchData.Group.Mofu || battleData.MatchGroup == MatchData.Group.Monster) {
						battleCamera.CameraEnabled = false;
					}
					else {
	                    // フォーカスを設定
	                    BattleMember focusMember;
	                    // Player battles focus the acting ally, else the player. Other battles
	                    // focus the member at AllyCenter, else whoever is acting.
	                    if (battleData.IsPlayerBattle) {
	                        // 行動できれば行動者、できなければ主人公
	                        if (currentAttacker != null && currentAttacker.IsAlly) { // currentAttackerは最初設定されない
	                            focusMember = currentAttacker;
	                        }
	                        else {
	                            focusMember = battleData.Player;
	                        }
	                    }
	                    else {
	                        // 中央の味方、見つからなければ行動キャラ
	                        focusMember = battleData.FindMember(BattleData.Location.AllyCenter);
	                        if (focusMember == null) {
	                            focusMember = currentAttacker;
	                        }
	                    }
						
						if (focusMember != null) {
							battleCamera.SetCameraTargetPosition(focusMember.ViewObject.transform.position);
						}

	                    // コマンド時のカメラへ
	                    battleCamera.SetCommandState();
					}
                }
            }
        }
    }

    /// <summary>
    /// Ends the battle. resume closes any open config panel and sets the time scale back to 1
    /// before the state turns EndBattle. Any result that is not a win is recorded as Lose. The
    /// battle is saved before the result effect plays.
    /// </summary>
    private void battleEnd() {
        resume();
        changeState(State.EndBattle);
        if (isAutoBattle) {
            GameSystem.Instance.SetSleepEnabled(true);
        }
        if (IsWin) {
            battleData.CurrentResult = BattleData.Result.Win;
        }
        else {
            battleData.CurrentResult = BattleData.Result.Lose;
        }

        WorldData.SaveBattle();

        battleData.EscapeAnimation();
        
        // In player battles the slide-in effect calls resultEffectFinished, which closes the
        // panel. Other battles close at once.
        if (battleData.IsPlayerBattle) {
            // プレイヤーバトル（バトル結果が出る）
            if (IsWin) {
                // カメラ固定
                if (battleCamera != null) {
                    battleCamera.SetWin();
                }
                // 勝利時アニメーション
                foreach (BattleMember member in battleData.Members)
                {
                    member.WinBattle();
                }
                // 全員逃げていたら撤退の表記
                if (battleData.IsEscapeAllEnemy) {
                    Root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.EnemyEscape, null, resultEffectFinished);
                }
                else {
                    Root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.BattleWin, null, resultEffectFinished);
                }
                // SE
                if (battleData.IsBoss) {
                    playSE("se_bosswin");
                }
                else {
                    playSE("se_battlewin");
                }
            }
            else if (IsLose) {
                // カメラ固定
                if (battleCamera != null) {
                    battleCamera.SetLose();
                }
                Root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.BattleLose, null, resultEffectFinished);
                // SE
                playSE("se_battlelose");
            }
            PanelEnabled = false;
        }
        else {
            // 通常戦闘判定
            Close();
        }
    }

    private void resultEffectFinished() {
        Close();
    }

    /// <summary>
    /// First hides all three fixed ally bars, then shows only those used. In a player battle,
    /// allies use their fixed bar and also get a status cell when turns are shown or the battle is
    /// free. Every other member gets a cell that is also kept in statusDrawers, which is the list
    /// that lock-on highlighting walks.
    /// </summary>
    private void createGauge()
    {
        bool isPlayerBattle = battleData.IsPlayerBattle;

        // いらないステータスバーを非表示
        foreach (BattleStatusDrawer drawerTmp in AllyStatusDrawers) {
            if (drawerTmp != null) {
                drawerTmp.gameObject.SetActive(false);
            }
        }

        // ステータスの作成
        foreach (BattleMember member in battleData.Members)
        {
            BattleStatusDrawer drawer;
            if (isPlayerBattle && member.IsAlly) {
                // プレイヤー戦闘時は味方キャラは配置されたステータスバーへ
                int location = (int)member.GetLocation;
                drawer = AllyStatusDrawers.Length > location ? AllyStatusDrawers[location] : null;
                if (drawer != null) {
                    drawer.gameObject.SetActive(true);
                    drawer.Initialize(this, member, false);
                }
                else {
                }
                // Already inside an isPlayerBattle branch, so this check always passes here.
                if (isPlayerBattle) {
                    if (IsShowTurn || isFreeBattle) {
                        // プレイヤー戦闘かつ表示ターン設定時は攻撃順表示
                        AddStatusCell(member, member.GetLocation);
                    }
                }
            }
            else {
                drawer = AddStatusCell(member, member.GetLocation);
                if (drawer != null) {
                    statusDrawers.Add(drawer);
                }
            }
        }

        updateGauge(false);
    }

    // 全滅薬
    private MasterItem annihilationItem
    {
        // The checks run in order Match, Boss, Monster or Mofu, then Pvp, and the first true one
        // decides. A battle that is both a match and a boss uses the Match target. Null is
        // returned when no category fits or no item has that EffectValue.
        get
        {
            int target = 0;

            if (battleData.IsMatch) {
                target = annihilationTargetMatch;
            }
            else if (battleData.IsBoss) {
                target = annihilationTargetBoss;
            }
            else if (battleData.IsMonster || battleData.IsMofu) {
                target = annihilationTargetMonster;
            }
            else if (battleData.IsPvp) {
                target = annihilationTargetPvp;
            }
            else {
                return null;
            }

            return Master.Item.Find(f => (f.Type == ItemType.Annihilation && f.EffectValue == target));
        }
    }

    // 全滅薬ショップID
    private uint annihilationItemShopId
    {
        // Uses the same order of checks as annihilationItem so the shop matches the item. It gives
        // 0 when no category fits.
        get
        {
            // とりあえず 〇〇全滅薬
            if (battleData.IsMatch) {
                return 122u;
            }
            else if (battleData.IsBoss) {
                return 121u;
            }
            else if (battleData.IsMonster || battleData.IsMofu) {
                return 111u;
            }
            else if (battleData.IsPvp) {
                return 120u;
            }
            return 0;
        }
    }

    private void initializeAnnihilationButton()
    {
        if (AnnihilationButton != null) {
            // The button shows whenever a matching item exists in the master data, even if the
            // player holds none. The drawer displays the held count, which may be 0.
            bool isExist = (battleData.IsPlayerBattle && annihilationItem != null);
            AnnihilationButton.SetActive(isExist);

            if (isExist) {
                ItemInfoDrawer drawer = AnnihilationButton.GetComponent<ItemInfoDrawer>();
                if (drawer != null) {
                    drawer.Initialize(new ItemData(annihilationItem.Id, playerData.CountItem(annihilationItem.Id)));
                }
            }
        }
    }

    public void AnnihilationButtonClick()
    {
        // Acts only while the attack menu is open and no fade is running, so it can't fire again
        // during the fade-out that follows using the item.
        if (isShowAttackMenu && IsFadePanel == false) {
            annihilationConfirm();
            playSE("se_ok");
        }
    }

    private void annihilationConfirm()
    {
        MasterItem annihilationItem = this.annihilationItem;

        if (annihilationItem != null) {
            int itemCount = playerData.CountItem(annihilationItem.Id);

            string mess;
            // With at least one item, a confirm panel offers to use it, and useAnnihilationItem
            // runs on yes. Match and PvP battles use their own confirm text.
            if (itemCount > 0) {
                if (battleData.IsMatch || battleData.IsPvp) {
                    mess = string.Format(SystemTextExt.GetText(SystemText.AnnihilationConfirmMatch), annihilationItem.Name);
                }
                else {
                    mess = string.Format(SystemTextExt.GetText(SystemText.AnnihilationConfirm), annihilationItem.Name);
                }
                Root.AddItemUseConfirmPanel(new ItemData(annihilationItem.Id, itemCount), useAnnihilationItem, mess, SystemTextExt.GetText(SystemText.Yes), SystemTextExt.GetText(SystemText.No), null, null);
            }
            else {
				// With none held, the shop opens when it exists, and closing it refreshes the
				// button count. Otherwise an alert shows the built message.
				mess = string.Format(SystemTextExt.GetText(SystemText.DontHaveFormat2), annihilationItem.Name);
                ShopData shopData = new ShopData(annihilationItemShopId, playerData);
                if (shopData != null && shopData.IsExist) {
                    Root.AddShopPanel(annihilationItemShopId, annihilationShopClosed);
                }
                else {
                    Root.AddSmallAlertPanel(mess, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), this.gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green));
                }
            }
        }
        else {
        }
    }

    private void annihilationShopClosed()
    {
        initializeAnnihilationButton();
    }

    /// <summary>
    /// Removes one item and starts a 0.5 second fade. When that fade finishes, fadeOutFinished
    /// forces a win and fades back over 0.25 seconds. The button is refreshed at once so it shows
    /// the lower count.
    /// </summary>
    private void useAnnihilationItem(ItemData item)
    {
        if (item.IsExist) {
            Root.AutoNowLoading = false;
            playerData.AddItem(item.Id, -1, false);
            StartFadeOut(fadeOutFinished, 0.5f);
            initializeAnnihilationButton();
            playSE("se_firebreath");
        }
    }

    private void fadeOutFinished()
    {
        forceFinish(BattleData.Result.Win, true);
        StartFadeIn(fadeInFinished, 0.25f);
    }

    private void fadeInFinished()
    {
        Root.AutoNowLoading = false;
    }

    // 強制終了
    // アニメーションあり
    private void forceFinish(BattleData.Result result, bool animation)
    {
        // A None result does nothing. PvP and boss battles reset the turn count only when
        // animation is requested. Every member on the losing side is set to 0 HP, plays its death
        // animation if it has a view, and then battleEnd runs.
        if (result != BattleData.Result.None) {
            if (animation && (battleData.IsPvp || battleData.IsBoss)) {
                battleData.ResetTurn();
            }
            foreach (BattleMember member in battleData.Members)
            {
                // 強制終了
                if ((result == BattleData.Result.Win && member.IsEnemy) || 
                    (result == BattleData.Result.Lose && member.IsAlly)) {
                    // 強制敗北
                    member.NowHP = 0;
                    if (animation && member.IsView) {
                        member.ViewObject.DieAnimation(true);
                    }
                }
            }
            battleEnd();
        }
    }

    /// <summary>
    /// Ends the battle for each member, destroys the damage popups, and restores and reactivates
    /// the main camera saved in the battle camera. It then unloads resources and resumes animals
    /// paused in Battle mode. Match battles also leave the area camera disabled.
    /// </summary>
    public override void Close()
    {
        foreach (BattleMember member in battleData.Members)
        {
            if (member != null) {
                member.EndBattle();
            }
        }

        foreach (GameObject gameObject in damageCells) {
            if (gameObject != null) {
                Destroy(gameObject);
            }
        }

        if (battleCamera != null) {
            // メインカメラ復帰
            Root.MainCamera = battleCamera.MainCamera;
            Root.MainCamera.gameObject.SetActive(true);

            if (battleData.IsMatch) {
                AreaController area = AreaController.Instance;
                if (area != null) {
                    area.Camera.CameraEnabled = false;
                }
            }

            // 削除
            Destroy(battleCamera.gameObject);
            battleCamera = null;
        }
        Root.AutoNowLoading = true;

        GameSystem.Instance.ExecResourceUnload();

        WorldData.ResumeAllAnimals(WorldData.PauseMode.Battle);

        base.Close();
    }

    // 攻撃者の変更
    private bool changeAttacker() {
        // Returns false when no living attacker is at the current index. EndCombo uses that false
        // to end the turn.
        if (currentAttacker != null) {
            StartCoroutine(updateAttacker());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes one attacker's action. It waits 1 second when enemy positions changed and clears all
    /// weakness marks. A player acting without auto battle gets the attack menu and waits for
    /// input. Any other attacker with usable skills starts its combo as soon as no config panel is
    /// open. An attacker without usable skills regains CP, shows a sleep bubble for 1 second if it
    /// regained any, and passes on through EndCombo.
    /// </summary>
    private System.Collections.IEnumerator updateAttacker() {
        BattleMember attacker = currentAttacker;
        if (attacker != null) {
            if (battleData.UpdateEnemyLocation()) {
                yield return new WaitForSeconds(1.0f);
            }

            // 全員の特攻表記を消す
            foreach (BattleMember member in battleData.Members)
            {
                if (member != null) {
                    member.HideWeakness();
                }
            }

            if (attacker.IsAvailableSkills)
            {
                // スキルが有る（攻撃OK）
                if (isAutoBattle == false && attacker.IsPlayer) {
                    // 攻撃メニュー
                    battleData.EscapeAnimation();
                    attacker.PrepareCombo(false);
                    showAttackMenu();
                    refleshSkillButton();
                    updateGauge(false);
                    if (battleCamera != null) {
                        battleCamera.SetCameraTargetPosition(attacker.ViewObject.transform.position);
                        battleCamera.SetCommandState();
                    }
                }
                else {
                    // コンボ開始前の準備
                    attacker.PrepareCombo(true);
                    // コンフィグ開いてたら待つ
                    while (configPanelObject != null) {
                        // Yields one frame at a time until configClosed or resume clears
                        // configPanelObject.
                        yield return null;
                    }
                    startCombo();
                }
            }
            else
            {
                int recoveryCP = attacker.RecoveryCP();
                if (recoveryCP > 0) {
                    // 回復の吹き出し
                    TalkData.AddEmotionEffect(attacker.Data, TalkData.EmotionSleep, false);
                    yield return new WaitForSeconds(1.0f);
                }
                EndCombo();
            }
        }
    }

    public bool IsShowTurn
    {
        get { return battleData.IsMatch || battleData.IsPvp; }
    }

    private bool isFreeBattle
    {
        get { return battleData.IsFreeBattle; }
    }

    // ターン開始
    private void startTurn() {
        // Speed is Agility, scaled up by the amulet's percent, plus a roll from 1 to 50
        // (Random.Range with int arguments excludes the max). For example, Agility 100 with a 20
        // percent amulet gives 120, and a roll of 35 gives 155. Null members are left out of
        // attackers.
        currentState = State.InBattle;
        if (battleData.NextTurn()) {
            attackers.Clear();
            foreach (BattleMember member in battleData.Members) {
                if (member != null) {
                    attackers.Add(member);
                    int speed = member.Agility;

					if (member.Amulet.IsExist) {
						speed = (int)(speed * (1.0f + (member.Amulet.EffectValue / 100.0f)));
					}
                    speed += Random.Range(1,51);
                    member.SetSpeed(speed);
                }
            }
            // Sorts fastest first. List.Sort is not stable, so members with equal speed may come
            // in either order.
            attackers.Sort((BattleMember a, BattleMember b) => { return b.GetSpeed() - a.GetSpeed(); });
            currentAttackerIndex = 0;
            
            // 攻撃者の変更
            changeAttacker();
        }
        else {
            // Reached when NextTurn refuses another turn. The side with the higher total HP
            // percent wins, and a tie goes to the ally side, so 40 against 40 gives Win. No death
            // animations play.
            float allyTotalHp = battleData.AllyTotalHPPersent;
            float enemyTotalHp = battleData.EnemyTotalHPPersent;
            BattleData.Result result = allyTotalHp >= enemyTotalHp ? BattleData.Result.Win : BattleData.Result.Lose;
			forceFinish(result, false);
        }
        updateTurnLabel();
    }

    public bool IsLeading(BattleMember target)
    {
        float allyTotalHp;
        float enemyTotalHp;
        // Compares from the target's own side: members that are not allies have the two totals
        // swapped. The test is strictly greater, so a tie returns false here even though a tie at
        // the turn limit counts as an ally win.
        if (battleData.AllyMembers.Contains(target)) {
            allyTotalHp = battleData.AllyTotalHPPersent;
            enemyTotalHp = battleData.EnemyTotalHPPersent;
        }
        else {
            allyTotalHp = battleData.EnemyTotalHPPersent;
            enemyTotalHp = battleData.AllyTotalHPPersent;
        }
        return allyTotalHp > enemyTotalHp;
    }

	// ターンの更新
    private void updateTurnLabel()
    {
        if (TurnLabel != null && IsShowTurn) {
            string text;
			// Remaining turns, clamped at 0. A limit of 10 at turn 3 shows "7", and turn 12 shows
			// "0".
			int countTurn = limitTurn - turn;
            text = (countTurn < 0 ? 0 : countTurn).ToString();
            TurnLabel.text = text;
        }
    }
    
    // ターン終了
    private void endTurn() {
        // Saves before the state changes. Update then waits until the save ends before it calls
        // startTurn.
        WorldData.SaveBattle(); // ターン終了時に自動セーブ
        currentState = State.EndTurn;
        battleData.EscapeAnimation();
    }

    // コンボ開始
    private void startCombo()
    {
        // Also run by name through Invoke after the attack menu closes. resume closes any config
        // panel and applies the chosen animation speed before the combo starts.
        BattleMember attacker = currentAttacker;
        if (attacker == null) {
            return;
        }
        resume(isAnimationHighSpeed);
        attacker.StartCombo();
    }

    // コンボ終了（全て打ちきり）
    public void EndCombo()
    {
        // Called when an attacker finishes and by Update when no living attacker is left. The
        // index skips null or dead members. With attackers [A, dead B, C] at index 0, it stops at
        // 2 for C. Running past the end ends the turn.
        resume();
        if (IsWin || IsLose) {
            battleEnd();
        }
        else {
            do {
                currentAttackerIndex++;
            } while (currentAttacker == null && currentAttackerIndex < attackers.Count);
            if (!changeAttacker()) {
                endTurn();
            }
        }
    }

    // ステータスセル（枠）の作成
    public BattleStatusDrawer AddStatusCell(BattleMember member, BattleData.Location location) {
        // The depth offset (12 - location) * 10 is added to every widget in the cell. Location 0
        // gets +120 and location 2 gets +100, so cells for lower locations draw above higher ones.
        if (StatusCellTemplate != null && StatusCellTemplate != null) {
            GameObject statusCell = Instantiate(StatusCellTemplate) as GameObject;
            if (statusCell != null) {
                statusCell.transform.parent = StatusCellsParent.transform;
                statusCell.transform.localScale = Vector3.one;
                statusCell.SetActive(true);
                int padding = (12 - (int)location) * 10;
                foreach (var widget in statusCell.GetComponentsInChildren<UIWidget>()) {
                    widget.depth += padding;
                }

                BattleStatusDrawer drawer = statusCell.GetComponent<BattleStatusDrawer>();                
                if (drawer != null) {
                    drawer.Initialize(this, member, true);
                    return drawer;
                }
            }
        }
        return null;
    }

	// 攻撃メニュー
    public bool IsShowAttackMenu
    {
        get { return isShowAttackMenu; }
    }
    
	// 攻撃メニューを表示
    private void showAttackMenu()
    {
        // Does nothing without a living attacker. It resets the combo slots, writes each of the 5
        // bonus labels as "+n%", then fades the menu in, plays the slide tweens forward and runs
        // the cut-in from the right.
        BattleMember attacker = currentAttacker;
        if (attacker == null) {
            return;
        }
        if (AttackMenuPanel != null) {
            isShowAttackMenu = true;
            foreach (BattleComboSkillButton comboButton in ComboSkillButtons) {
                if (comboButton != null) {
                    comboButton.Reset();
                }
            }
            for (int i = 0; i < 5; i++) {
                UILabel label = i < ComboBonusLabels.Length ? ComboBonusLabels[i] : null;
                if (label != null) {
                    label.text = string.Format("+{0}%", attacker.GetComboBonus(i));
                }
            }

            TweenAlpha tween = AttackMenuPanel.GetComponent<TweenAlpha>();
            if (tween != null) {
                tween.PlayForward();
            }
            // コマンド時のカメラへ
            battleCamera.SetCommandState();
        }
        foreach (TweenPosition tweenPosition in TweenPositions) {
            if (tweenPosition != null) {
                tweenPosition.PlayForward();
            }
        }

        CutInSprite cutInSprite = ComboWindow.GetComponent<CutInSprite>();
        if (cutInSprite != null) {
            cutInSprite.StartAnimation(CutInSprite.Type.Right, 0.3f);
        }
    }

	// 攻撃メニューを非表示
    private void hideAttackMenu()
    {
        // Mirrors showAttackMenu: the same fade, tweens and cut-in run in reverse or from the
        // left.
        if (AttackMenuPanel != null) {
            isShowAttackMenu = false;
            TweenAlpha tween = AttackMenuPanel.GetComponent<TweenAlpha>();
            if (tween != null) {
                tween.PlayReverse();
            }
        }
        foreach (TweenPosition tweenPosition in TweenPositions) {
            if (tweenPosition != null) {
                tweenPosition.PlayReverse();
            }
        }

        CutInSprite cutInSprite = ComboWindow.GetComponent<CutInSprite>();
        if (cutInSprite != null) {
            cutInSprite.StartAnimation(CutInSprite.Type.Left, 0.3f);
        }
    }

    // スキルボタンをすべて無効
    private void disableSkillButton() {
        // Locks every command, combo and special button so no more skills can be picked while a
        // combo is about to start.
        foreach (BattleCommandSkillButton skillButton in CommandSkillButtons) {
            if (skillButton != null) {
                skillButton.IsEnabled = false;
            }
        }
        foreach (BattleComboSkillButton comboButton in ComboSkillButtons) {
            if (comboButton != null) {
                comboButton.IsEnabled = false;
            }
        }
        SpecialSkillButton.isEnabled = false;
    }

    // コンボスキルを追加
    public bool AddComboSkillMenu(SkillData skill)
    {
        // AddCombo decides whether the skill is accepted. The new skill goes to button ComboCount
        // - 1, so the third skill lands on index 2. A full combo, a guard skill, or no selectable
        // skill left closes the menu and starts the combo after 0.4 seconds. Returns false when
        // there is no attacker or AddCombo refuses.
        BattleMember attacker = currentAttacker;
        if (attacker != null && attacker.AddCombo(skill)) {
            int index = attacker.ComboCount - 1;
            // バトルコンボスキルボタンへ設定
            BattleComboSkillButton comboButton = ComboSkillButtons[index];
            if (comboButton != null) {
                comboButton.SetSkill(skill, index);
            }
            if (attacker.IsComboMax || skill.IsGuard) {
                disableSkillButton();
                hideAttackMenu();
                Invoke("startCombo", 0.4f);
            }
            else {
                int skillCount = refleshSkillButton();
                if (skillCount == 0) {
                    disableSkillButton();
                    hideAttackMenu();
                    Invoke("startCombo", 0.4f);
                }
            }
            updateGauge(true);
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Walks the buttons from last to first, moving each filled slot at or after index down by one.
    /// With [A, B, C, -, -] and index 1, C's button is reset and B's button takes C, which gives
    /// [A, C, -, -, -].
    /// </summary>
    public void RemoveComboSkillMenu(int index)
    {
        BattleMember attacker = currentAttacker;
        if (attacker != null) {
            attacker.RemoveCombo(index);

            SkillData removeSkill = SkillData.None;
            for (int i = ComboSkillButtons.Length - 1; i >= 0; i--) {
                BattleComboSkillButton comboButton = ComboSkillButtons[i];
                if (comboButton != null && i >= index) {
                    SkillData skill = comboButton.Skill;
                    if (skill.IsExist) {
                        if (!removeSkill.IsExist) {
                            comboButton.Reset();
                        }
                        else {
                            comboButton.SetSkill(removeSkill, comboButton.Index);
                        }
                        removeSkill = skill;
                    }
                }
            }
            updateGauge(true);
            refleshSkillButton();
        }
    }

    // スペシャルスキルボタンが押された
    public void SpecialSkillButtonClick()
    {
        // Adds the attacker's special skill as a combo entry through AddComboSkillMenu. The sound
        // plays even if AddCombo refuses the skill.
        BattleMember attacker = currentAttacker;
        if (attacker != null && attacker.IsAvailableSpSkill) {
            SkillData skill = attacker.Data.SpSkill;
            if (skill.IsExist) {
                AddComboSkillMenu(skill);
                playSE("se_spskiil");
            }
            else {
            }
        }
    }

    // コマンドスキルをアップデート（選べないスキルを無効にする）
    private int refleshSkillButton()
    {
        // Returns how many command buttons were enabled, and 0 without an attacker.
        // AddComboSkillMenu starts the combo when this count is 0. Buttons for empty slots are
        // hidden, not disabled.
        int count = 0;
        BattleMember attacker = currentAttacker;
        if (attacker != null) {
            for (int i = 0; i < CommandSkillButtons.Length; i++) {
                BattleCommandSkillButton skillButton = CommandSkillButtons[i];
                if (skillButton != null) {
                    // Command buttons map in order onto the slots from Skill_1 up.
                    SkillSlot slot = (SkillSlot)(i + (int)SkillSlot.Skill_1);
                    SkillData skill = attacker.GetSkill(slot);
                    
                    // コマンドスキルが有効なスロットならば
                    bool isExist = skill.IsExist && skill.Type != SkillType.None;
                    skillButton.gameObject.SetActive(isExist);
                    if (isExist) {
                        // コマンドスキルを設定
                        skillButton.Initialize(this, skill);

                        // スキルボタンのアクティブ設定
                        if (attacker.IsAvailableSkill(skillButton.Skill)) {
                            skillButton.IsEnabled = true;
                            count++;
                        }
                        else {
                            skillButton.IsEnabled = false;
                        }
                    }
                }
            }

            // ONにしてもSPスキルの中身が無い時があるから判定をここにも入れた。（が、条件がバラバラだとバグが生まれる余地があるので全部の共通にしました）
            if (SPSkillDrawer != null) {
                SPSkillDrawer.Initialize(attacker.Data.SpSkill, IsEvent);
            }

            // The special button follows IsAvailableSpSkill alone, and a player who can use it
            // gets the AttackSP tutorial panel.
            bool isExistSpecialSkill = attacker.IsAvailableSpSkill; // HPチェック等がない条件なのでこっちに
            
            if (SpecialSkillButton != null) {
                SpecialSkillButton.isEnabled = isExistSpecialSkill;
            }
            if (attacker.Data.IsPlayer && isExistSpecialSkill) {
                WorldData.TutorialInfo.Panel(playerData, TutorialData.ID.AttackSP, null, true);
            }

            // コンボスキルは一旦全てのスキルボタンを有効にする。
            foreach (BattleComboSkillButton comboButton in ComboSkillButtons) {
                comboButton.IsEnabled = true;
            }
        }
        return count;
    }

	// ゲージの更新
    private void updateGauge(bool isAnimation)
    {
        // Shows the current attacker's CP and SP. Without a living attacker the gauges and label
        // keep their old values.
        BattleMember attacker = currentAttacker;
        if (attacker != null) {
            ComboGauge.SetValue((float)attacker.NowCP, (float)attacker.MaxCP, isAnimation);
            SpecialSkillGauge.SetValue((float)attacker.NowSP, (float)attacker.MaxSP, isAnimation);
            CpLabel.text = attacker.NowCP.ToString();
        }
    }

	// 照準のプロパティ
    public BattleMember LockOnTarget
    {
        // These treat a dead target as no target, but IsLockOnTarget checks only for null, so it
        // stays true for a dead target until updateLockOnTarget clears it.
        get { return lockOnTarget != null && lockOnTarget.IsAlive ? lockOnTarget : null; }
    }
    public BattleData.Location LockOnTargetLocation
    {
        get { return lockOnTarget != null && lockOnTarget.IsAlive ? lockOnTarget.GetLocation : BattleData.Location.Limit; }
    }
    public Vector3 LockOnTargetPosition
    {
        get { return lockOnTarget != null && lockOnTarget.IsAlive ? lockOnTarget.GetPosition() : Vector3.zero; }
    }
    public bool IsLockOnTarget
    {
        get { return lockOnTarget != null; }
    }

    /// <summary>
    /// Works as a toggle: a null target or the current target clears the lock-on, its highlights
    /// and the sight. A new target is taken only while the attack menu is open and the target has a
    /// center transform. Only its nameplate is highlighted. Nothing happens without LockOnSight.
    /// </summary>
    public void SetLockOnTarget(BattleMember target)
    {
        if (LockOnSight != null) {
            if (target == null || (LockOnTarget != null && LockOnTarget == target)) {
                lockOnTarget = null;
                foreach (BattleStatusDrawer drawer in statusDrawers) {
                    if (drawer != null) {
                        drawer.SetEnabledNamePlateForeGround(false);
                    }
                }
                TweenAlpha tween = LockOnSight.GetComponent<TweenAlpha>();
                if (tween != null) {
                    tween.PlayReverse();
                }
                // SE
                if (isShowAttackMenu) {
                    playSE("se_dodge");
                }
            }
            else {
                if (isShowAttackMenu && target.ViewObject.CenterTarget != null) { // 攻撃メニューを開いている時のみ照準をセット
                    lockOnTarget = target;
                    foreach (BattleStatusDrawer drawer in statusDrawers) {
                        if (drawer != null) {
                            if (target == drawer.Target) {
                                drawer.SetEnabledNamePlateForeGround(true);
                            }
                            else {
                                drawer.SetEnabledNamePlateForeGround(false);
                            }
                        }
                    }
					TweenAlpha tween = LockOnSight.GetComponent<TweenAlpha>();
					if (tween != null) {
						tween.PlayForward();
					}
                    // SE
                    playSE("se_liquiddo");
                }
            }
        }
    }

    public void ResetLockOnTarget()
    {
        SetLockOnTarget(null);
    }

    // ロックオンの更新
    private void updateLockOnTarget()
    {
        // Runs each frame in battle. It keeps the sight over the target's center in root
        // coordinates and clears the lock-on once the target dies.
        if (lockOnTarget != null) {
            if (lockOnTarget.IsAlive) {
                Transform target = lockOnTarget.ViewObject.CenterTarget;
                if (target != null) {
                    LockOnSight.transform.localPosition = Root.WorldToRootPosition(target.position, Root.MainCamera);
                }
                else {
                }
            }
            else {
                ResetLockOnTarget();
            }
        }
    }

    // 時間を止める
    private void pause()
    {
        // A time scale of 0 freezes timed animation while the config panel is open.
        GameSystem.Instance.TimeScale = 0.0f;
    }
    // 時間を動かす
    private void resume(bool isHighSpeed = false)
    {
        // The field is cleared and the close delegate removed before Close, so configClosed does
        // not run and resume does not call itself again.
        if (configPanelObject != null) {
            // 設定開いてたら閉じる
            ConfigPanel panel = configPanelObject;
            configPanelObject = null;
            if (panel != null) {
                panel.SetCloseDelegate(null);
                panel.Close();
            }
        }
        // 2 for high-speed combos, otherwise 1. Every end of a pause or combo comes through here.
        GameSystem.Instance.TimeScale = isHighSpeed ? 2.0f : 1.0f;
    }

    // Config画面表示
    public void ConfigOpenButtonClick()
    {
        // Ignores clicks on the first frame after Initialize.
        if (frameCount < waitFrame) {
            return;
        }
        pause();
        // When the player closes the panel, configClosed clears the field and restores the
        // animation speed.
        configPanelObject = Root.AddBattleConfigPanel(configClosed);
        playSE("se_ok");
    }

    private void configClosed()
    {
        configPanelObject = null;
        resume(isAnimationHighSpeed);
    }
    
    private bool isAutoBattle
    {
        // Auto explore also counts as auto battle for every check in this panel.
        get { return GameSystem.Instance.IsAutoBattle || GameSystem.Instance.IsAutoExplore; }
    }

    public void StartAutoBattleButtonClick()
    {
        // Works only in player battles while the battle is running. If the player is choosing, the
        // chosen combo entries are removed from last to first. The current attacker then prepares
        // an automatic combo and starts at once, and later attackers take the automatic branch in
        // updateAttacker.
        if (AutoBattlePanel != null && battleData.IsPlayerBattle && currentState == State.InBattle) {
            GameSystem.Instance.SetEnableAutoBattle();
            GameSystem.Instance.SetSleepEnabled(false);

            // プレイヤー攻撃の時に
            if (isShowAttackMenu) {
                // 攻撃メニュー閉じる
                hideAttackMenu();
                // もしコンボセットされてたら一旦戻す
                for (int i=currentAttacker.ComboCount-1; i>=0; i--) {
                    currentAttacker.RemoveCombo(i);
                }
                // 以降自動戦闘のコンボ開始前の準備
                currentAttacker.PrepareCombo(true);
                startCombo();
            }
            playSE("se_ok");
        }
    }

    public void EndAutoBattleButtonClick()
    {
        // Turns off both auto modes. It takes effect from the next attacker, and a combo already
        // running is not stopped.
        if (AutoBattlePanel != null && battleData.IsPlayerBattle) {
            GameSystem.Instance.SetDisableAutoBattle();
            GameSystem.Instance.SetDisableAutoExplore();
            GameSystem.Instance.SetSleepEnabled(true);
            playSE("se_ok");
        }
    }


    // ダメージセル生成
    public void AddDamageCell(BattleMember bm, int value, bool isCritical = false, DamageType damageType = DamageType.None)
    {
        // Popups still in their opening phase on the same target push the new one up by 70 each,
        // so with two such popups CorrectY is 140. Break and Counter add a mark, and critical hits
        // add the critical mark.
        if (bm != null && bm.Data.IsView) {
            // Unity's overloaded equality treats destroyed objects as null, so this drops popups
            // that have already been destroyed.
            damageCells.RemoveAll(f => f == null);
            Transform target = bm.ViewObject.CenterTarget;
            
            int nextFrameCount = 0;
            foreach (GameObject damageCell in damageCells) {
                DamageCell cell = damageCell.GetComponent<DamageCell>();
                if (cell != null && cell.Target == target && cell.IsBeginning) {
                    nextFrameCount++;
                }
            }
            AtlasImage numberType = AtlasImage.None;
            switch (damageType) {
            case DamageType.Break:
                numberType = AtlasImage.break_mark;
                break;
            case DamageType.Counter:
                numberType = AtlasImage.counter_mark;
                break;
            }
            GameObject damageCellTemp = Root.AddDamageCell(target, value, DamageCellsParent, 
                                                           isCritical ? AtlasImage.critical_mark : AtlasImage.None, AtlasImage.miss_mark, 0, numberType);
            if (damageCellTemp != null) {
                damageCellTemp.GetComponent<DamageCell>().CorrectY = nextFrameCount * 70;
                damageCells.Add(damageCellTemp);
            }
        }
    }
    
    // 状態
    public enum State {
        InPreparation, // 生成中（バトル開始前）
        InBattle, // バトル中
        EndTurn, // ターン終了
        EndBattle, // バトル終了
    }

    // ダメージ表示
    public enum DamageType {
        None,
        Break,
        Counter,
    }

     public bool IsFadePanel {
        // True while the fade panel object is active. EndFade turns it off.
        get { return FadePanel != null ? FadePanel.gameObject.activeSelf : false; }
    }

    // フェードパネルの初期化
    private void initializeFadePanel()
    {
        if (FadePanel != null) {
            FadePanel.Initialize(Color.white);
            FadePanel.gameObject.SetActive(false);
        }
    }

    public void StartFadeOut(FadeFinishDelegate fadeFinishDelegate = null, float duration = 1.0f)
    {
        if (FadePanel != null) {
            FadePanel.gameObject.SetActive(true);
            // StartFadeOut drives the panel's FadeIn and StartFadeIn drives its FadeOut. The
            // annihilation flow calls StartFadeOut first and StartFadeIn after the forced win.
            FadePanel.FadeIn(fadeFinishDelegate, duration, 0f);
        }
    }

    public void StartFadeIn(FadeFinishDelegate fadeFinishDelegate = null, float duration = 1.0f)
    {
        if (FadePanel != null) {
            FadePanel.gameObject.SetActive(true);
            FadePanel.FadeOut(fadeFinishDelegate, duration, 0f);
        }
    }

    // フェードを終わらせる
    public void EndFade()
    {
        if (FadePanel != null) {
            FadePanel.gameObject.SetActive(false);
        }
    }

    // スキルカメラの作成
    public void CreateSkillCamera(SkillCamera.Types type, Transform target)
    {
        // A null target does nothing. Any existing skill camera is destroyed first. The battle
        // camera is disabled, not destroyed, and RemoveSkillCamera enables it again and makes it
        // the main camera once more.
        if (target != null) {
            RemoveSkillCamera();
            GameObject cameraParentObject = ResourceLoad.Camera("SkillCamera");
            if (cameraParentObject != null) {
                skillCamera = cameraParentObject.GetComponent<SkillCamera>();
                skillCamera.Initialize(type, target);
                battleCamera.Camera.enabled = false;

                // メインカメラを変更
                Root.MainCamera = skillCamera.Camera;
            }
        }
        else {
            // 攻撃者が見つからない
        }
    }
    // スキルカメラの削除
    public void RemoveSkillCamera()
    {
        if (skillCamera != null) {
            Destroy(skillCamera.gameObject);
            skillCamera = null;
            battleCamera.Camera.enabled = true;
            Root.MainCamera = battleCamera.Camera;
        }
    }
}
