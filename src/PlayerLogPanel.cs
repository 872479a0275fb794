/*
 * Plays the save's past player lives back as a slideshow. Each entry shows a generation, a name, a
 * life span, and a face model, and the entry's log list scrolls automatically. Initialize loads
 * the first entry and fades out from black; fadeOutFinished shows the model and starts scrolling
 * if the list overflows. Update scrolls until the view reaches its limit, waits 10 seconds, then
 * fades to black. fadeInFinished then moves to the next entry or closes after the last. Pressing
 * and holding on the mask collider makes the scroll ten times faster.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// プレイヤー記録パネル。プレイヤーの人生記録
/// </summary>
public class PlayerLogPanel : AbstractPanel
{
    #region メンバー
    /// <summary>
    /// フェードパネル
    /// </summary>
    public FadePanel FadePanel;
    /// <summary>
    /// ログリストパネル
    /// </summary>
    public PlayerLogListPanel ListPanel;

    /// <summary>
    /// ビューポートドロアー
    /// </summary>
    public HumanModelDrawer ViewportDrawer;

    /// <summary>
    /// 代数ラベル
    /// </summary>
    public UILabel GenerationLabel;
    /// <summary>
    /// 名前ラベル
    /// </summary>
    public UILabel NameLabel;
    /// <summary>
    /// 生存年ラベル
    /// </summary>
    public UILabel LifeRangeLabel;

    /// <summary>
    /// リストスクロール速度
    /// </summary>
    public float ScrollSpeed = -0.1f;

    #region ログデータ情報
    /// <summary>
    /// ログ情報リスト
    /// </summary>
    private List<PlayersLogData.LogInfo> logs;
    /// <summary>
    /// 表示中のログ情報リストオフセット
    /// </summary>
    private int logsOffset;
    /// <summary>
    /// ログ情報
    /// </summary>
    private PlayersLogData.LogInfo info
    {
        // This property is valid only while logsOffset is within logs, which changeInfo checks
        // before setting it.
        get { return this.logs[logsOffset]; }
    }
    #endregion

    #region ロングプレスボタン
    /// <summary>
    /// ロングプレスボタン
    /// </summary>
    private LongPressButton longPressButton;
    #endregion

    #region 表示制御用
    /// <summary>
    /// スクロール終了後に放置した時間
    /// </summary>
    private float waitTimer;
    /// <summary>
    /// スクロール終了後に放置した時間の上限
    /// </summary>
    private const float waitTimerMax = 10f;
    /// <summary>
    /// フェード時間
    /// </summary>
    private const float fadeDuration = 2f;
    /// <summary>
    /// 表示スクロール中
    /// </summary>
    private bool isScroll;
    #endregion
    #endregion

    #region メンバーメソッド
    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        // Nothing runs during a fade, so scrolling and the idle timer both pause.
        if (this.FadePanel.IsFade == false)
        {
            if (this.isScroll == true)
            {
                // スクロールビュー制御
                var offset = ListPanel.ScrollView.panel.CalculateConstrainOffset(ListPanel.ScrollView.bounds.min, ListPanel.ScrollView.bounds.max);
                // A non-zero constrain offset means the content has moved past its bounds, so
                // scrolling stops and the idle wait begins.
                if (offset.sqrMagnitude > 0f)
                {
                    this.isScroll = false;
                }
                else
                {
                    // Per-frame step. For example, -0.1 × 0.016 s gives -0.0016, and a long press
                    // makes it -0.016.
                    var add = this.ScrollSpeed * Time.deltaTime;
                    if (this.longPressButton != null && this.longPressButton.IsPress == true)
                    {
                        add *= 10f;
                    }
                    ListPanel.ScrollView.Scroll(add);
                }
            }
            else
            {
                // 一定時間放置したら次の情報／フェード終了
                this.waitTimer += Time.deltaTime;
                // After 10 seconds idle, the model is hidden and a 2-second fade to black starts;
                // the timer is reset for the next entry.
                if (this.waitTimer >= waitTimerMax)
                {
                    // 放置時間が超過した時
                    this.ViewportDrawer.enabled = false;
                    this.FadePanel.FadeIn(fadeInFinished, PlayerLogPanel.fadeDuration, 0f);
                    this.waitTimer = 0f;
                }
            }
        }
    }

    /// <summary>
    /// 初期化を行います。
    /// </summary>
    /// <param name="closeDelegate">閉じた時の処理</param>
    public void Initialize(CloseDelegate closeDelegate = null)
    {
        // 親の初期化処理
        this.closeDelegate = closeDelegate;
        this.initialize();

        // ログ計算
        logs = WorldData.SaveData.PlayersLog.ListPlayersLog;
        // Playback always starts from the first stored life.
        logsOffset = 0;
        changeInfo(this.logsOffset);

        if (this.FadePanel != null)
        {
            // The fade panel is moved under this panel, then starts fully black and fades out over
            // 2 seconds.
            this.FadePanel.transform.parent = base.transform;
            this.FadePanel.Initialize(Color.black);
            this.FadePanel.FadeOut(this.fadeOutFinished, PlayerLogPanel.fadeDuration, 0f);
        }

        if (this.ListPanel != null)
        {
            // The list's own mask collider is removed, so presses reach this panel's collider.
            this.ListPanel.RemoveMaskCollider();
        }
    }

    /// <summary>
    /// マスクコライダーを追加する
    /// </summary>
    protected override void addMaskCollider()
    {
        this.addMaskColliderClear();

        // The long-press component sits on the mask collider, and Update reads IsPress from it.
        this.longPressButton = this.maskCollider.AddComponent<LongPressButton>();
        if (this.longPressButton != null)
        {
            this.longPressButton.Initialize(null);
        }
    }

    /// <summary>
    /// オフセットを移動させてInfo情報を更新する
    /// </summary>
    /// <param name="offset"></param>
    /// <returns></returns>
    private bool changeInfo(int offset)
    {
        // An offset past the end returns false and leaves the current entry unchanged, which is
        // how fadeInFinished detects the end.
        if (logs != null && logs.Count > offset)
        {
            logsOffset = offset;
            initializeProfile(info);
            ListPanel.Initialize(info);
            return true;
        }
        return false;
    }

    /// <summary>
    /// フェードアウト終了
    /// </summary>
    private void fadeOutFinished()
    {
        if (this.ViewportDrawer != null)
        {
            this.ViewportDrawer.enabled = true;
        }

        if (this.FadePanel != null)
        {
            this.FadePanel.SetMaskColliderEnabled(false);
        }

        // Scrolling runs only when the content is taller than the view; otherwise the idle timer
        // starts at once.
        this.isScroll = ListPanel.ScrollView.shouldMoveVertically;

        ListPanel.ScrollView.ResetPosition();
    }

    /// <summary>
    /// フェードイン終了
    /// </summary>
    private void fadeInFinished()
    {
        // Advancing by one reuses the same list panel and fades back in; after the last life the
        // panel closes.
        if (changeInfo(this.logsOffset + 1) == true)
        {
            if (this.FadePanel != null)
            {
                this.FadePanel.SetMaskColliderEnabled(true);
                this.FadePanel.FadeOut(fadeOutFinished, PlayerLogPanel.fadeDuration, 0f);
            }
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// プロフィールを初期化
    /// </summary>
    /// <param name="info"></param>
    private void initializeProfile(PlayersLogData.LogInfo info)
    {
        if (this.GenerationLabel != null)
        {
            this.GenerationLabel.text = info.Message(PlayersLogData.LogType.Generation);
        }

        if (this.NameLabel != null)
        {
            this.NameLabel.text = info.Message(PlayersLogData.LogType.Fullname);
        }

        if (this.LifeRangeLabel != null)
        {
            this.LifeRangeLabel.text = info.Message(PlayersLogData.LogType.LifeRange);
        }

        if (this.ViewportDrawer != null)
        {
            // modelLoaded stops the motion once the model is loaded, so the face stays still.
            this.ViewportDrawer.Initialize(info.Face, info.CostumeId, null, info.GetFaceBaseType, info.GetFacePartsType, modelLoaded);
            this.ViewportDrawer.HumanModel.LoadAccessoryModel(info);
            // The drawer stays off until fadeOutFinished enables it.
            this.ViewportDrawer.enabled = false;
        }
    }

    /// <summary>
    /// モデルロード終了
    /// </summary>
    /// <param name="amd"></param>
    private void modelLoaded(AnimalModelDrawer amd)
    {
        if (amd != null)
        {
            amd.StopMotion();
        }
    }
    #endregion
}
