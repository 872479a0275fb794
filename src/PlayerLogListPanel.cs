/*
 * Shows one past life's log entries as a list, with one history cell per entry carrying its time
 * text and message; the first Initialize builds the list, and later calls refresh it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// プレイヤーの人間ログリストパネル
/// </summary>
public class PlayerLogListPanel : AbstractListPanel
{
    #region メンバー

    #region ログデータ情報
    /// <summary>
    /// 表示中のログ情報
    /// </summary>
    private PlayersLogData.LogInfo info;
    /// <summary>
    /// ログのメッセージリスト
    /// </summary>
    private List<PlayersLogData.LogType> logs;
    #endregion
    #endregion

    #region メンバーメソッド
    /// <summary>
    /// 初期化を行います。
    /// </summary>
    /// <param name="info">表示するログ情報</param>
    public void Initialize(PlayersLogData.LogInfo info)
    {
        // データ更新
        this.info = info;
        // createCellList reads this list and info, so both must be set before the list is built or
        // refreshed.
        this.logs = info.ListLog;

        // リストの初期化
        if (this.isInitialize == false)
        {
            // The depth flag is set before initialize runs for the first time.
            this.IsInitializedDepth = true;

            this.initialize();
            this.createCellList();
        }
        else
        {
            // Later calls reuse the built panel and refresh its cells for the new info.
            this.RefleshCellList();
        }
    }

    /// <summary>
    /// ログリスト一覧を生成する
    /// </summary>
    protected override void createCellList()
    {
        if (this.logs != null)
        {
            foreach (var log in this.logs)
            {
                // ログセルを生成
                var go = this.createCell();
                if (go != null)
                {
                    // ログに必要なデータをセットする
                    var cell = go.GetComponent<HistoryListCell>();
                    if (cell != null)
                    {
                        // Both texts come from the shared LogInfo, keyed by each entry's log type.
                        cell.Initialize(this.info.StrWhen(log), this.info.Message(log));
                    }
                }
            }
        }
    }

    #endregion
}
