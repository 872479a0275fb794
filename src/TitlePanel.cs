/*
 * Drives the title screen's loading sequence as a state machine polled from Update. A tap (after
 * the terms of service on first play) starts a master check, then shows any notice, loads each
 * needed master, optionally preloads asset bundles, logs in with a stored or guest account, and
 * finally loads user data or moves to character creation. Requests report back through callbacks
 * and flags that Update polls each frame. changeState keeps the title and loading objects, sleep,
 * the gauge and the root's AutoNowLoading in step with the state. Option buttons clear caches or
 * save data and reload the title.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// タイトルパネル
/// </summary>
public class TitlePanel : AbstractPanel {

  public UILabel VersionLabel;


  /// <summary>
  /// スクリーンタイトルデータの参照
  /// </summary>
  /// <value>スクリーンタイトルデータ</value>
  private TitleRoot titleRoot {
    // Null when the panel's root is not a TitleRoot; changeState checks for this before setting
    // AutoNowLoading.
    get { return Root as TitleRoot; }
  }

  /// <summary>
  /// 読み込みステート
  /// </summary>
  private enum LoadingState {
    /// <summary>
    /// The declaration order matters because changeNextState adds one to the state, giving
    /// CheckRequest, ViewNoticeSetup, ViewNoticeWait, MasterRequest and AssetBundlePreLoad in that
    /// order.
    /// </summary>
    None,
    CheckRequest,
    ViewNoticeSetup,
    ViewNoticeWait,
    MasterRequest,
    AssetBundlePreLoad,
    LoginRequest,
    Finished,
    ServerLoadRequest,
    LoadUserData,
  }

  /// <summary>
  /// マスターのリクエスト
  /// </summary>
  private MasterRequest[]     masterRequests = new MasterRequest[EnumUtility.Length<Master.Type>()];
  /// <summary>
  /// ローディング状態
  /// </summary>
  private LoadingState        state = LoadingState.None;
  /// <summary>
  /// アカウント入力パネル
  /// </summary>
  private GameObject          accountInputPanel = null;
  /// <summary>
  /// ログインリクエストの参照
  /// </summary>
  private LoginRequest        refLoginRequest = null;
  /// <summary>
  /// アカウントの辞書オブジェクト
  /// </summary>
  private Dictionary<string, string> dicAccount = null;

  /// <summary>
  /// Created by startCheckRequest and polled in the CheckRequest state; closeNotice later asks it
  /// which masters need loading, so it must be set before a notice closes.
  /// </summary>
  private MasterCheckRequest  masterCheckRequest = null;
  /// <summary>
  /// HTTPリクエストの参照
  /// </summary>
  private HttpRequest loadRequest = null;

  /// <summary>
  /// ローディングゲージ
  /// </summary>
  public SliderGauge LoadingGauge;
  /// <summary>
  /// ローディングタイトルラベル
  /// </summary>
  public UILabel     LoadingTitleLabel;
  /// <summary>
  /// ローディングバリューラベル
  /// </summary>
  public UILabel     LoadingValueLabel;
  /// <summary>
  /// バルーンラベル
  /// </summary>
  public UILabel     BaloonLabel;
  /// <summary>
  /// バルーンメッセージ配列
  /// </summary>
  private static string[] baloonMessages = null;
  /// <summary>
  /// バルーンタイマー
  /// </summary>
  private float baloonTimer = 0;
  /// <summary>
  /// バルーンタイマーの最大数
  /// </summary>
  private const float baloonTimerMax = 30;
  /// <summary>
  /// タイトルオブジェクト
  /// </summary>
  public GameObject  TitleObject;
  /// <summary>
  /// ローディングオブジェクト
  /// </summary>
  public GameObject  LoadingObject;

  /// <summary>
  /// ユーザーデータのロード参照
  /// </summary>
  private LoadUserData loadUserData = null;
  /// <summary>
  /// ローカルアカウントが空かどうか
  /// </summary>
  private bool isEmytyLocalAccount = false;


  /// <summary>
  /// ランダムバルーンメッセージの取得
  /// </summary>
  /// <returns>バルーンメッセージ</returns>
  private string randombaloonMessage {
    get {
      // The messages are static, so they are loaded once and shared by every panel; if the
      // resource yields null, the field stays null and loading is tried again on the next read.
      if (baloonMessages == null) {
        // Tipsリソースからバルーンメッセージを読み込む
        string[] messages = ResourceLoad.Textlines("Tips" + LanguageSettings.ResourceFooter);
        if (messages != null) {
          List<string> list = new List<string>(messages);
          // Blank lines are dropped so that an empty string is never picked as a balloon message.
          list.RemoveAll(string.IsNullOrEmpty);
          baloonMessages = list.ToArray();
          for (int i = 0; i < baloonMessages.Length; i++) {
            baloonMessages[i] = UnityUtility.ReplaceLineCode(baloonMessages[i]);
          }
        }
      }

      // The int overload of Random.Range excludes its upper bound, so the index falls within the
      // array.
      if (baloonMessages != null) {
        // ランダムでバルーンメッセージを選ぶ
        int index = UnityEngine.Random.Range(0, baloonMessages.Length);
        return baloonMessages[index];
      }
      return null;
    }
  }

  /// <summary>
  /// バルーンテキストの更新処理
  /// </summary>
  private void updateBaloonText() {
    setBaloonMessage(randombaloonMessage);
  }

  /// <summary>
  /// バルーンメッセージの設定
  /// </summary>
  /// <param name="text">メッセージ</param>
  private void setBaloonMessage(string text) {
    if (BaloonLabel != null) {
      BaloonLabel.text = AbstractWidget.GetKinsokuText(BaloonLabel, text);
    }
  }

  /// <summary>
  /// スタート処理
  /// </summary>
  private void Start() {
    // Clears the gem cache and blocks the pause panel, warns with an OK-only alert when not on
    // Wi-Fi, and offers a cache clear when the save info flags one as needed.
    ValbenixGem.ResetGemCache();
    GameSystem.SetDisablePausePanel();
    if (!HttpSystem.IsWiFi) {
      Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.NotWifiWarning.GetText(),
                         new AlertPanel.ButtonParam[] { new AlertPanel.ButtonParam(SystemText.OK.GetText(), null, null, true, AtlasImage.button_foot_green) },
                         null, true);
    }
    if (GameSystem.Instance.SaveDataInfo.IsNeedCacheClear) {
      brokenCache();
    }
  }

  /// <summary>
  /// 初期化処理
  /// </summary>
  public void Initialize() {
    // Called by TitleRoot.AddTitlePanel right after the panel is created; it resets the labels,
    // gauge, balloon, user data and loading state to the plain title screen.
    UuidPlugin.InitAudioSession();

    base.initialize();
    AbstractController.ResetQuestList();
    ScheduleSystem.ResetTitle();
    if (VersionLabel != null) {
      // The third space-separated token becomes the version, so an app version of "a b 1.2.3"
      // shows "ver 1.2.3"; with fewer than three tokens the label is left as it is.
      string name = WorldData.AppVersion;
      if (!string.IsNullOrEmpty(name)) {
        string[] texts = name.Split(new char[] { ' ' });
        if (texts.Length >= 3) {
          VersionLabel.text = string.Format("ver {0}", texts[2]);
        }
      }
    }

    if (LoadingTitleLabel != null) {
      LoadingTitleLabel.text = null;
    }
    if (LoadingValueLabel != null) {
      LoadingValueLabel.text = null;
    }
    if (LoadingGauge != null) {
      LoadingGauge.gameObject.SetActive(false);
    }
    setBaloonMessage(null);
    // Starting the timer at its maximum makes the first Update after loading begins show a balloon
    // at once.
    baloonTimer = baloonTimerMax;
    PremiumData.CleanCache();

    User.ResetUserData();
    loadUserData = null;
    changeState(LoadingState.None);

    FileSystem.ClearReloadGift();
  }

  /// <summary>
  /// アドMaskColliderの追加
  /// </summary>
  protected override void addMaskCollider() {
    // The full-screen clear collider sends any tap on the panel to ScreenButtonClick.
    addMaskColliderClear(ScreenButtonClick);
  }

  /// <summary>
  /// Keeps the offline alert from being added again every frame; the alert's OK button calls
  /// closeLocalPlay by name to reset it.
  /// </summary>
  private bool isViewLocalPlayWarning = false;
  /// <summary>
  /// ローカルプレイの無効化
  /// </summary>
  /// <returns><c>true</c>, if local play was disabled, <c>false</c> otherwise.</returns>
  private bool disableLocalPlay() {
    // While the network is unreachable this returns true, so Update and the buttons that check it
    // return early and the loading sequence pauses where it is.
    if (!HttpSystem.IsReachable) {
      // ネットワーク未接続時ローカルプレイ禁止ダイアログを出す
      if (!isViewLocalPlayWarning) {
        isViewLocalPlayWarning = true;
        Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.CommunicationError.GetText(),
                           new AlertPanel.ButtonParam[] { new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "closeLocalPlay", true, AtlasImage.button_foot_green), },
                           null, true);
      }
      return true;
    }
    return false;
  }
  private void closeLocalPlay() {
    isViewLocalPlayWarning = false;
  }

  /// <summary>
  /// Set by startCheckRequest; when true, accountCheck opens the account input panel instead of
  /// logging in with a stored account.
  /// </summary>
  bool isAccountInput = false;
  /// <summary>
  /// 更新処理
  /// </summary>
  private void Update() {
    if (disableLocalPlay()) return;

    // While loading, the balloon message changes every 30 seconds of frame time.
    if (state != LoadingState.None) {
      baloonTimer += Time.deltaTime;
      if (baloonTimer >= baloonTimerMax) {
        setBaloonMessage(randombaloonMessage);
        baloonTimer = 0;
      }
    }

    switch (state) {
      // A failed check puts the screen back on the title without an alert, and a successful one
      // moves to ViewNoticeSetup.
      case LoadingState.CheckRequest: {
          if (masterCheckRequest != null && masterCheckRequest.IsFinished) {
            if (masterCheckRequest.IsError) {
              changeState(LoadingState.None);
            } else {
              changeNextState();
            }
          }
        }
        break;
      // Runs for one frame: with a notice it shows the alert and moves to ViewNoticeWait, where
      // the OK or details button later calls closeNotice; without a notice it calls closeNotice
      // directly.
      case LoadingState.ViewNoticeSetup: {
          if (WorldData.IsNoticeTitle) {
            if (WorldData.IsNoticeDetails) {
              Root.AddAlertPanel(AbstractRoot.AlertType.Normal, WorldData.NoticeTitle,
                                 new AlertPanel.ButtonParam[] {
                                 new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "closeNoticeButtonClick", true, AtlasImage.button_foot_green),
                                 new AlertPanel.ButtonParam(SystemText.ButtonDetails.GetText(), gameObject, "detailsNoticeButtonClick", true, AtlasImage.button_foot_green),
                                 }, null, true);
            } else {
              Root.AddAlertPanel(AbstractRoot.AlertType.Normal, WorldData.NoticeTitle,
                                 new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "closeNoticeButtonClick", true, AtlasImage.button_foot_green),
                                 null, true);
            }

            changeNextState();
          } else {
            closeNotice();
          }
        }
        break;
      // Nothing happens here; the state only changes when a notice button ends up in closeNotice.
      case LoadingState.ViewNoticeWait: {
        }
        break;
      // masterRequestsProc returns true only once every master has loaded without error; the asset
      // bundle preload is started just before moving on to AssetBundlePreLoad.
      case LoadingState.MasterRequest: {
          if (masterRequestsProc()) {
            if (GameSystem.Instance.EnablePreload) {
              // アセットバンドルの事前読み込みを開始
              GameSystem.Instance.AssetBundleManager.StartPreLoad();
            }
            changeNextState();
          }
        }
        break;
      // accountCheck leaves this state when it starts a login or opens the account panel;
      // otherwise it runs again on the next frame.
      case LoadingState.AssetBundlePreLoad: {
          if (GameSystem.Instance.EnablePreload) {
            if (assetBundlePreLoadProc()) {
              accountCheck();
            }
          } else {
            accountCheck();
          }
        }
        break;
      // Success is handled by the onSuccessLoginRequest callback, so only the reference is cleared
      // here. On error, the message is cut to its first 14 characters and compared with "already
      // login!", which is 14 long; for example, "already login! (x)" opens the account panel, and
      // any other error shows the communication alert.
      case LoadingState.LoginRequest: {
          if (refLoginRequest != null && refLoginRequest.IsFinished) {
            if (!refLoginRequest.IsError) {
              refLoginRequest = null;
            } else {
              // エラーメッセージの内容を参照
              string message = refLoginRequest.ErrorMessage;
              if (!string.IsNullOrEmpty(message) && message.Length >= 14) {
                if (message.Length > 14) {
                  message = message.Substring(0, 14);
                }
                if (message == "already login!") {
                  refLoginRequest = null;
                  // アカウント入力パネルを表示
                  openAccountPanel();
                  // Leaves the switch so the generic error alert below is skipped.
                  break;
                }
              }
              refLoginRequest = null;
              requestErrorAlert("LoginRequest");
            }
          }
        }
        break;
      // Results arrive through the request's callbacks, so this only drops the finished request.
      case LoadingState.ServerLoadRequest: {
          if (loadRequest != null && loadRequest.IsFinished) {
            loadRequest = null;
          }
        }
        break;
      // TestLoading is polled every frame; any result other than Error or Finished keeps polling,
      // and clearing loadUserData makes each outcome run once.
      case LoadingState.LoadUserData: {
          if (loadUserData != null) {
            switch (loadUserData.TestLoading(true)) {
              case LoadUserData.Result.Error:
                loadUserData = null;
                requestErrorAlert("LoadUserData");
                break;
              case LoadUserData.Result.Finished:
                loadUserData.GameStart();
                loadUserData = null;
                break;
            }
          }
        }
        break;
    }
  }

  /// <summary>
  /// お知らせを閉じるクリック処理
  /// </summary>
  private void closeNoticeButtonClick() {
    playSE("se_cancel");
    closeNotice();
  }

  /// <summary>
  /// お知らせの詳細を見るボタンが押された時の処理
  /// </summary>
  private void detailsNoticeButtonClick() {
    playSE("se_ok");
    Root.AddNoticeDetailsPanel(WorldData.NoticeTitle, WorldData.NoticeDetails, closeNotice);
  }

  /// <summary>
  /// お知らせを閉じる処理
  /// </summary>
  private void closeNotice() {
    // The state changes first; then slot i gets a request for the i-th value from Enum.GetValues,
    // or null when the check says that master needs no loading. masterRequestsProc counts null
    // slots as finished.
    changeState(LoadingState.MasterRequest);
    Array types = Enum.GetValues(typeof(Master.Type));
    for (int i = 0; i < EnumUtility.Length<Master.Type>(); i++) {
      Master.Type type = (Master.Type)types.GetValue(i);
      if (masterCheckRequest.IsMasterLoad(type)) {
        masterRequests[i] = new MasterRequest(type);
      } else {
        masterRequests[i] = null;
      }
    }
  }

  /// <summary>
  /// スクリーンボタンクリック処理
  /// </summary>
  public void ScreenButtonClick() {
    // On the title screen a tap starts loading, first through the terms of service on first play,
    // which call termsOfServiceDecision once accepted. During loading a tap sets the timer to its
    // maximum so the next Update shows a new balloon.
    if (disableLocalPlay()) return;

    if (state == LoadingState.None) {
      if (FileSystem.IsFirstPlay()) {
        Root.AddTermsOfServicePanel(termsOfServiceDecision);
      } else {
        startCheckRequest();
      }
      playSE("se_ok");
    } else {
      baloonTimer = baloonTimerMax;
    }
  }

  /// <summary>
  /// 利用規約の決定処理
  /// </summary>
  private void termsOfServiceDecision() {
    startCheckRequest();
  }

  /// <summary>
  /// ステートの変更
  /// </summary>
  /// <param name="state">変更先ステート</param>
  private void changeState(LoadingState state) {
    // Sleep is allowed only on the title screen. AutoNowLoading is true in None and Finished. The
    // gauge is hidden for CheckRequest, and shown and emptied for MasterRequest and
    // AssetBundlePreLoad; other states leave it as it is.
    this.state = state;
    if (state == LoadingState.None) {
      if (TitleObject != null) TitleObject.SetActive(true);
      if (LoadingObject != null) LoadingObject.SetActive(false);
    } else {
      if (TitleObject != null) TitleObject.SetActive(false);
      if (LoadingObject != null) LoadingObject.SetActive(true);
    }

    GameSystem.Instance.SetSleepEnabled(state == LoadingState.None);

    if (titleRoot != null) {
      if (state == LoadingState.None || state == LoadingState.Finished) {
        titleRoot.AutoNowLoading = true;
      } else {
        titleRoot.AutoNowLoading = false;
      }
    }

    if (state == LoadingState.CheckRequest) {
      if (LoadingGauge != null) LoadingGauge.gameObject.SetActive(false);
    } else if (state == LoadingState.MasterRequest || state == LoadingState.AssetBundlePreLoad) {
      if (LoadingGauge != null) {
        LoadingGauge.gameObject.SetActive(true);
        LoadingGauge.Empty(false);
      }
    }
  }

  /// <summary>
  /// ステートの次に行く
  /// </summary>
  private void changeNextState() {
    // Relies on the enum's declaration order; from LoginRequest the next state is Finished.
    changeState(state + 1);
  }

  /// <summary>
  /// リクエスト用チェックの開始
  /// </summary>
  /// <param name="isAccountInput">アカウント入力を行うかどうか</param>
  private void startCheckRequest(bool isAccountInput = false) {
    // Clears world data first so that the master check loads it again from a clean state.
    this.isAccountInput = isAccountInput;
    // 二重でワールドデータの読み込みを行うためリセットする
    WorldData.InitialCleanupWorldData();
    masterCheckRequest = new MasterCheckRequest();
    changeState(LoadingState.CheckRequest);
  }

  /// <summary>
  /// マスターリクエスト関係の更新
  /// </summary>
  /// <returns><c>true</c>, if requests proc was masterd, <c>false</c> otherwise.</returns>
  private bool masterRequestsProc() {
    // Requests that finish without error are set to null, so on later frames they are counted
    // through the null branch. Errored requests stay in place and are counted every frame, and
    // nullIndex holds the last one. Example: with five slots, three null, one just finished and
    // one errored, finished is 4 and errorCount is 1; the sum equals the total, so the alert is
    // shown, the state returns to None and the method returns false.
    int finished = 0;
    int total = masterRequests.Length;
    int errorCount = 0;
    int nullIndex = 0;
    for (int i = 0; i < total; i++) {
      if (masterRequests[i] != null) {
        if (masterRequests[i].IsFinished) {
          if (masterRequests[i].IsError) {
            errorCount++;
            nullIndex = i;
          } else {
            finished++;
            masterRequests[i] = null;
          }
        }
      } else {
        finished++;
      }
    }
    bool isFinished = finished + errorCount == total;
    if (isFinished && errorCount != 0) {
      requestErrorAlert(((Master.Type)nullIndex).ToString());
      changeState(LoadingState.None);
    }
    // The gauge animates only while requests are still running.
    updateLoadingGauge(finished, total, !isFinished);
    return isFinished && errorCount == 0;
  }

  /// <summary>
  /// ローディングゲージの更新
  /// </summary>
  /// <param name="now">現在値</param>
  /// <param name="max">最大値</param>
  /// <param name="isAnimation">アニメーションさせるかどうか</param>
  private void updateLoadingGauge(int now, int max, bool isAnimation) {
    if (LoadingGauge != null) {
      LoadingGauge.SetValue(now, max, isAnimation);
      // When EnumUtility reports an enum error, the gauge's "Foreground" child sprite turns red;
      // the sprite is looked up once and kept in gaugeColor.
      if (EnumUtility.IsEnumError) {
        if (gaugeColor == null) {
          Transform t = LoadingGauge.gameObject.transform.Find("Foreground");
          if (t != null) {
            gaugeColor = t.GetComponent<UISprite>();
          }
        }
        if (gaugeColor != null) {
          gaugeColor.color = Color.red;
        }
      }
    }
    if (LoadingTitleLabel != null) {
      // During MasterRequest the title reads Loading; in any other state, such as
      // AssetBundlePreLoad, it reads CacheLoading.
      SystemText text = state == LoadingState.MasterRequest ? SystemText.Loading : SystemText.CacheLoading;
      LoadingTitleLabel.text = text.GetText();
    }
    if (LoadingValueLabel != null) {
      // For example, three of five masters done shows "3/5".
      LoadingValueLabel.text = string.Format("{0}/{1}", now, max);
    }
  }

  /// <summary>
  /// Cached by updateLoadingGauge so the "Foreground" lookup runs only until it succeeds.
  /// </summary>
  private UISprite gaugeColor;

  /// <summary>
  /// アセットバンドル事前読み込み時の更新処理
  /// </summary>
  /// <returns><c>true</c>, if requests proc was asses bund le preloadd, <c>false</c> otherwise.</returns>
  private bool assetBundlePreLoadProc() {
    // The finished flag is read before the gauge update and returned, so the frame that reports
    // completion also draws the final count, without animation.
    AssetBundleManager abm = GameSystem.Instance.AssetBundleManager;
    bool isFinished = abm.IsPreloadFinished;
    updateLoadingGauge(abm.PreLoadedCount, abm.PreLoadTotal, false);
    return isFinished;
  }

  /// <summary>
  /// アカウントの確認
  /// </summary>
  private void accountCheck() {
    // The local account is tried before the guest account. isEmytyLocalAccount records which one
    // was used, and onFinishRecovRequest reads it later to decide whether to ask between a new
    // game and a load.
    if (isAccountInput) {
      openAccountPanel();
      return;
    }

    // ローカルアカウントの確認
    dicAccount = WorldData.LoadLocalAccount();
    if (dicAccount != null) {
      isEmytyLocalAccount = false;
      startLoginRequest();
      return;
    }

    // ゲストアカウントの確認
    dicAccount = WorldData.LoadGuestAccount();
    if (dicAccount != null) {
      isEmytyLocalAccount = true;
      startLoginRequest();
    }
  }

  /// <summary>
  /// ログインリクエストの開始
  /// </summary>
  /// <returns><c>true</c>, if login request was started, <c>false</c> otherwise.</returns>
  private bool startLoginRequest() {
    // Returns false and leaves the state unchanged when no account dictionary is loaded.
    if (dicAccount != null) {
      refLoginRequest = new LoginRequest(dicAccount, onSuccessLoginRequest, onErrorLoginRequest1);
      changeState(LoadingState.LoginRequest);
      return true;
    } else {
      return false;
    }
  }

  /// <summary>
  /// リクエスト時エラーアラート
  /// </summary>
  private void requestErrorAlert(string message) {
    // The alert's Back button calls requestErrorAlertCloseButtonClick by name, which returns to
    // the title through reloadScene.
    Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.CommunicationError.GetText(),
                      new AlertPanel.ButtonParam(SystemText.Back.GetText(), gameObject, "requestErrorAlertCloseButtonClick", true, AtlasImage.button_foot_green),
                      null, true);
  }
  /// <summary>
  /// リクエスト時エラーアラートを閉じるボタンを押した時の処理
  /// </summary>
  private void requestErrorAlertCloseButtonClick() {
    playSE("se_ok");
    reloadScene();
  }

  /// <summary>
  /// Counts failed logins. Each of the first ten sends the state back to AssetBundlePreLoad, where
  /// accountCheck starts a new login; the eleventh resets the counter and opens the account input
  /// panel.
  /// </summary>
  private int leftRetryLogin = 0;
  /// <summary>
  /// ログインレクエストのエラー発生時の処理
  /// </summary>
  /// <param name="request">参照するHTTPリクエスト</param>
  private void onErrorLoginRequest1(HttpRequest request) {
    if (leftRetryLogin < 10) {
      leftRetryLogin++;
      changeState(LoadingState.AssetBundlePreLoad);
    } else {
      leftRetryLogin = 0;
      openAccountPanel();
    }
  }

  /// <summary>
  /// ログインリクエスト成功時の処理
  /// </summary>
  /// <param name="request">参照するHTTPリクエスト</param>
  private void onSuccessLoginRequest(HttpRequest request) {
    // Without player data after loading, a recovery request is sent to the server; otherwise user
    // data loading starts.
    WorldData.Load(false);
    if (!HumanData.IsEnablePlayer) {
      loadRequest = new UserWorldRecovRequest(onFinishRecovRequest, onErrorRecovRequest);
    } else {
      loadUserData = new LoadUserData();
      changeState(LoadingState.LoadUserData);
    }
  }


  /// <summary>
  /// リカバリリクエスト成功時の処理
  /// </summary>
  /// <param name="request">参照するHTTPリクエスト</param>
  private void onFinishRecovRequest(HttpRequest request) {
    // With no player after recovery, the old environment is saved and character creation starts. A
    // local account loads the game directly. A guest account asks whether to start a new game or
    // load the server save.
    WorldData.Load(false);
    WorldData.IsLoadSaveDataFromServer = true;
    if (!HumanData.IsEnablePlayer) {
      WorldData.PushOldPlayerEnv();
      goCharacterCreate();
    } else if (!isEmytyLocalAccount) {
      // そのままログインする
      loadGame();
    } else {
      // 新規でプレイしていた時にサーバーにセーブデータがあったらどうしますか的アラートを表示する
      Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.LoginFromLocalAccountConfirm.GetText(),
                         new AlertPanel.ButtonParam[] {
        new AlertPanel.ButtonParam(SystemText.ButtonNewGame.GetText(), gameObject, "newGameButtonClick", true, AtlasImage.button_foot_green),
        new AlertPanel.ButtonParam(SystemText.ButtonLoadGame.GetText(), gameObject, "loadGameButtonClick", true, AtlasImage.button_foot_green),
      }, null, true);
      // Finished leaves Update idle while the alert waits for the player's choice.
      changeState(LoadingState.Finished);
    }
  }

  /// <summary>
  /// リカバリリクエスト失敗時の処理
  /// </summary>
  /// <param name="request">参照するHTTPリクエスト</param>
  private void onErrorRecovRequest(HttpRequest request) {
    // After a failed recovery the old environment is dropped and the player goes on to character
    // creation.
    WorldData.DropOldPlayerEnv();
    WorldData.IsLoadSaveDataFromServer = true;
    goCharacterCreate();
  }

  /// <summary>
  /// 新規ゲーム開始ボタンが押された時の処理
  /// </summary>
  private void newGameButtonClick() {
    playSE("se_ok");
    newGame();
  }
  /// <summary>
  /// ロードゲームボタンが押された時の処理
  /// </summary>
  private void loadGameButtonClick() {
    playSE("se_ok");
    loadGame();
  }
  /// <summary>
  /// ゲーム開始
  /// </summary>
  private void newGame() {
    // 二重でワールドデータの読み込みを行うためリセットする
    WorldData.InitialCleanupWorldData();
    // A new game deletes the local save data before dropping the old environment and moving to
    // character creation.
    GameSystem.Instance.FileManager.DeleteLocalSaveData(true);
    WorldData.DropOldPlayerEnv();
    goCharacterCreate();
  }

  /// <summary>
  /// ゲームロード
  /// </summary>
  private void loadGame() {
    loadUserData = new LoadUserData();
    changeState(LoadingState.LoadUserData);
  }

  /// <summary>
  /// キャラクター作成への移行
  /// </summary>
  private void goCharacterCreate() {
    GameSystem.Instance.LoadScene("CharacterCreate", 0.5f);
  }

  //================================= CacheClear Functions =================================
  /// <summary>
  /// キャッシュ削除開始アラート
  /// </summary>
  private void brokenCache() {
    // The broken-cache alert offers only OK, which runs a full cache clear without keeping any
    // choice to cancel.
    playSE("se_ok");
    Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.CacheClearStart.GetText(),
                       new AlertPanel.ButtonParam[] {
        new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "startCacheClearButtonClick", true, AtlasImage.button_foot_green),
      }, null, true);
  }

  /// <summary>
  /// キャッシュ削除アラートのボタンが押された時の処理
  /// </summary>
  public void CacheClearButtonClick() {
    playSE("se_ok");
    Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.CacheClearConfirm.GetText(),
                       new AlertPanel.ButtonParam[] {
        new AlertPanel.ButtonParam(SystemText.No.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
        new AlertPanel.ButtonParam(SystemText.Yes.GetText(), gameObject, "startCacheClearButtonClick", true, AtlasImage.button_foot_green),
      }, null, true);
  }

  /// <summary>
  /// アセットキャッシュ削除アラートのボタンが押された時の処理
  /// </summary>
  public void AssetCacheClearButtonClick() {
    playSE("se_ok");
    Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.AssetCacheClearConfirm.GetText(),
                       new AlertPanel.ButtonParam[] {
        new AlertPanel.ButtonParam(SystemText.No.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
        new AlertPanel.ButtonParam(SystemText.Yes.GetText(), gameObject, "startAssetCacheClearButtonClick", true, AtlasImage.button_foot_green),
      }, null, true);
  }

  /// <summary>
  /// キャッシュ削除が押された時の処理
  /// </summary>
  private void startCacheClearButtonClick() {
    playSE("se_ok");
    cacheClear();
  }

  /// <summary>
  /// アセットキャッシュ削除ボタンが押された時の処理
  /// </summary>
  private void startAssetCacheClearButtonClick() {
    playSE("se_ok");
    assetCacheClear();
  }

  /// <summary>
  /// キャッシュの削除
  /// </summary>
  /// <param name="isSaveClear">セーブデータを消去するかどうか</param>
  private void cacheClear(bool isSaveClear = false) {
    // The flag is cleared before any files are deleted, so Start does not find it set after the
    // reload.
    GameSystem.Instance.SaveDataInfo.IsNeedCacheClear = false;
    if (isSaveClear) {
      // A save clear deletes every file; a plain cache clear removes only the files matching "f_*"
      // and "c_*".
      GameSystem.Instance.FileManager.DeleteFiles("*");
    } else {
      GameSystem.Instance.FileManager.DeleteFiles("f_*");
      GameSystem.Instance.FileManager.DeleteFiles("c_*");
    }
    Master.Initialize();
    WorldData.CacheClear();
    reloadScene();
  }

  private void assetCacheClear() {
    // Clears Unity's asset bundle cache and then returns to the title.
    Caching.CleanCache();
    reloadScene();
  }

  /// <summary>
  /// シーンのリロード
  /// </summary>
  private void reloadScene() {
    GameSystem.Instance.GoTitle();
  }
  /// <summary>
  /// セーブデータ削除ボタンが押された時の処理
  /// </summary>
  public void SaveClearButtonClick() {
    playSE("se_ok");
    Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.SaveClearConfirm.GetText(),
                       new AlertPanel.ButtonParam[] {
        new AlertPanel.ButtonParam(SystemText.No.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
        new AlertPanel.ButtonParam(SystemText.Yes.GetText(), gameObject, "startSaveClearButtonClick", true, AtlasImage.button_foot_green),
      }, null, true);
  }

  /// <summary>
  /// セーブデータ削除確認アラートのYesボタンが押されたときの処理
  /// </summary>
  private void startSaveClearButtonClick() {
    playSE("se_ok");
    cacheClear(true);
  }

  /// <summary>
  /// アカウント入力ボタンが押された時の処理
  /// </summary>
  public void AccountInputButtonClick() {
    if (disableLocalPlay()) return;
    playSE("se_ok");
    // Runs the same loading sequence, but accountCheck ends it at the account input panel.
    startCheckRequest(true);
    optionPanelSetActive(false);
  }

  /// <summary>
  /// アカウント入力パネルを開く
  /// </summary>
  private void openAccountPanel() {
    // Only one account panel is created; while the reference is held, later calls do nothing, and
    // the state is set to Finished to stop the loading loop.
    if (accountInputPanel == null) {
      WorldData.ResetDateGiftCheck();
      accountInputPanel = Root.AddAccountInputPanel();
      changeState(LoadingState.Finished);
    }
  }

  /// <summary>
  /// オプションパネルのアクティブ状態を設定する
  /// </summary>
  /// <param name="isActive">アクティブ状態にするかどうか</param>
  private void optionPanelSetActive(bool isActive) {
    if (OptionPanel != null) {
      OptionPanel.gameObject.SetActive(isActive);
    }
  }

  /// <summary>
  /// オプションを開く
  /// </summary>
  public void OptionOpenButton() {
    playSE("se_ok");
    optionPanelSetActive(true);
  }
  /// <summary>
  /// オプションを閉じる
  /// </summary>
  public void OptionCloseButton() {
    playSE("se_cancel");
    optionPanelSetActive(false);
  }

  /// <summary>
  /// 問い合わせボタンを押した時の処理
  /// </summary>
  public void ContactButtonClick() {
    WorldData.LoadLocalAccount();
    Root.AddWebPanel(GameSystem.URLType.Contact, null);
    playSE("se_ok");
    optionPanelSetActive(false);
  }
  public UIPanel OptionPanel;
}
