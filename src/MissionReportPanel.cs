/*
 * Shows the report screen for a completed quest through the required QuestInfoDrawer and plays a
 * sound on Start. For one specific quest id, Close refreshes the main panel's buttons before the
 * usual close. AdjustTalk restyles the panel for display during a conversation.
 */
using UnityEngine;

/// <summary>
/// ミッション報告パネル
/// </summary>
[RequireComponent(typeof(QuestInfoDrawer))]
public class MissionReportPanel : AbstractPanel
{
    /// <summary>
    /// Use this for initialization
    /// </summary>
    private void Start()
    {
        // 完了時の音
        playSE("se_get");
    }

	public void Initialize(QuestData.Current quest, AbstractPanel.CloseDelegate closeDelegate)
	{
        // The quest is kept for the id check in Close.
        this.quest = quest;
        this.closeDelegate = closeDelegate;

        QuestInfoDrawer drawer = GetComponent<QuestInfoDrawer>();
        if (drawer != null)
        {
            drawer.Initialize(playerData, quest, false);
        }
        base.initialize();
    }

    public override void Close()
    {
        // リッキー報酬の場合は、画面を更新して新しい画面を表示する
        if (quest != null)
        {
            if (quest.QuestID == 212u) // リッキー報酬ミッション 
            {
                (Root as AreaRoot).MainPanel.RefleshButton();
            }
        }

        base.Close();
    }

    private QuestData.Current quest = null;

    /// <summary>
    /// 会話表示内では会話ウィンドウを触れられるようにする
    /// </summary>
    public void AdjustTalk()
    {
        Transform maskColliderTrans = transform.Find("MaskCollider");

        if (maskColliderTrans != null)
        {
            UISprite maskColliderSprite = maskColliderTrans.GetComponent<UISprite>();
            if (maskColliderSprite != null)
            {
                // An alpha of 1/255 leaves the mask sprite in place while making it almost
                // invisible.
                maskColliderSprite.alpha = 1 / 255f;
            }
        }

        Transform windowTrans = transform.Find("Window");
        if (windowTrans != null)
        {
            Vector3 position = windowTrans.localPosition;
            // Moves the window to a fixed local y of -115.
            position.y = -115f;

            // ミッション遷移の時の会話位置を会話と同じに
            windowTrans.localPosition = position;
        }

        // 会話と同じタイミングで動くように、少し遅延させる
        PanelEnabled = false;
        // The panel stays disabled for 0.5 seconds and is re-enabled by delayPanelEnable, which
        // Invoke finds by method name.
        Invoke("delayPanelEnable", 0.5f);
    }

    private void delayPanelEnable()
    {
        PanelEnabled = true;
    }
}
