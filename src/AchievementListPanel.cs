/*
 * Lists the active achievements in rows of LineIconNum cells, optionally filtered by a sort type
 * chosen in a popup list, and shows a selected achievement in a detail drawer. The filter is held
 * in typePullDownValue. Initialize sets it before building the cells, and later popup changes
 * reset it and rebuild through RefleshCellList. Animals pause in Etc mode while the panel is open
 * and resume in Close.
 */
using UnityEngine;

/// <summary>
/// 実績一覧パネル
/// </summary>
public class AchievementListPanel : AbstractListPanel
{
    #region プロパティ
    /// <summary>
    /// 描画部
    /// </summary>
    public AchievementInfoDrawer DetailsDrawer;

    /// <summary>
    /// 種別のプルダウンリスト(Inspectorから登録)
    /// </summary>
    public UIPopupList TypePullDown;
    #endregion

    protected AchievementData.SortType typePullDownValue = AchievementData.SortType.None;

    /// <summary>
    /// Order matters here: the pulldown has to set typePullDownValue before createCellList reads
    /// it.
    /// </summary>
    public void Initialize()
    {
        // 実績の分類プルダウン
        initializeTypePullDown();        

        addCommonParts(SystemText.Achievement.GetText(), true, true);
        base.initialize();

        WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);

        // 詳細は初めは閉じておく
        DetailsDrawer.gameObject.SetActive(false);

        createCellList();
    }

    protected override void createCellList()
    {
        // 実績一覧
        System.Collections.Generic.List<AchievementData.Kind> list = WorldData.Achievement.ActiveList;

        if (list != null)
        {
            // None means no filter. Otherwise FindAll builds a new list of matching kinds, so
            // ActiveList itself is not reordered or shrunk.
            AchievementData.SortType sortType = typePullDownValue;
            if (sortType != AchievementData.SortType.None)
            {
                list = list.FindAll(f => WorldData.Achievement.GetSortType(f) == sortType);
            }


            // The list is consumed LineIconNum entries per cell. For example, 9 kinds give cellIx
            // 0, 4 and 8, which produce rows of 4, 4 and 1. A filter that matches nothing creates
            // no cells.
            for (int cellIx = 0; cellIx < list.Count; cellIx += AchievementListCell.LineIconNum)
            {
                System.Collections.Generic.List<AchievementData.Kind> kindList = new System.Collections.Generic.List<AchievementData.Kind>();
                for (int iconOfs = 0; iconOfs < AchievementListCell.LineIconNum; iconOfs++)
                {
                    int idx = cellIx + iconOfs;
                    if (idx < list.Count)
                    {
                        kindList.Add(list[idx]);
                    }
                }

                GameObject obj = createCell();
                if (obj != null)
                {
                    AchievementListCell cell = obj.GetComponent<AchievementListCell>();
                    if (cell != null)
                    {
                        cell.Initialize(this, kindList.ToArray());
                    }
                }
            }
        }
    }

    public override void Close()
    {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);

        base.Close();
    }

    /// <summary>
    /// 実績が選択された時の処理
    /// </summary>
    /// <param name="kind"></param>
    public void SelectCell(AchievementData.Kind kind)
    {
        // None arrives from the empty slots of a short row. It is ignored, and the detail drawer
        // keeps its current state.
        if (kind != AchievementData.Kind.None)
        {
            DetailsDrawer.Initialize(kind);
            DetailsDrawer.gameObject.SetActive(true);
        }
    }

    public void CloseDetailsPanelButtonClick()
    {
        DetailsDrawer.gameObject.SetActive(false);
    }

    protected void initializeTypePullDown()
    {
        if (TypePullDown != null)
        {
            TypePullDown.Clear();
            foreach (AchievementData.SortType sortType in System.Enum.GetValues(typeof(AchievementData.SortType)))
            {
                // The None entry is labeled with the All text, and every other sort type gets its
                // own text, in enum declaration order. The first item is selected afterwards.
                string label = sortType == AchievementData.SortType.None ? SystemText.All.GetText() : AchievementData.GetSortTypeText(sortType);
                TypePullDown.AddItem(label);
            }
            TypePullDown.value = TypePullDown.items[0];

            updateTypePullDownValue();
        }
    }

    protected void updateTypePullDownValue()
    {
        // 初期化
        typePullDownValue = AchievementData.SortType.None;

        // The filter is reset to None first. If the selected label equals no sort type's text, the
        // filter stays None, which shows everything.
        if (TypePullDown != null && TypePullDown.value != null)
        {
            string value = TypePullDown.value;
            foreach (AchievementData.SortType sortType in System.Enum.GetValues(typeof(AchievementData.SortType)))
            {
                string sortTypeText = AchievementData.GetSortTypeText(sortType);
                if (value.Equals(sortTypeText))
                {
                    typePullDownValue = sortType;
                    break;
                }
            }
        }
    }

    private bool isFirstValueChangeTypePullDown = true;

    /// <summary>
    /// 種別のプルダウンの値が変わった時の処理
    /// </summary>
    public void OnValueChangeTypePullDown()
    {
        // The first notification is skipped because Initialize has already read the popup value
        // and built the list.
        if (isFirstValueChangeTypePullDown)
        {
            isFirstValueChangeTypePullDown = false;
            return;
        }

        updateTypePullDownValue();
        RefleshCellList();
        playSE("se_input");
    }

    /// <summary>
    /// 種別のプルダウンがクリックされた時の処理
    /// </summary>
    public void TypePullDownButtonClick()
    {
        playSE("se_node");
    }

    /// <summary>
    /// デバッグ情報ボタンが押された時の処理
    /// </summary>
    public void DebugInfoButtonClick()
    {
        // Only in debug mode. It shows the current counts for three achievement conditions in an
        // alert with a single OK button.
        if (GameSystem.Instance.IsDebugMode)
        {
            string description = string.Empty;
            description += string.Format("デート回数(Date)={0}\n", WorldData.Achievement.CurrentCount(AchievementData.Condition.Date));
            description += string.Format("草むらで虫採取回数(Insect)={0}\n", WorldData.Achievement.CurrentCount(AchievementData.Condition.Insect));
            description += string.Format("ダダムシ採取回数(Dada)={0}\n", WorldData.Achievement.CurrentCount(AchievementData.Condition.Dada));

            Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
                               description,
                               new AlertPanel.ButtonParam(SystemText.OK.GetText(), null, null, true, AtlasImage.button_foot_green),
                               "実績の進捗",
                               true);
        }
    }
}
