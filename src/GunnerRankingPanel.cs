/*
 * Shows the gunners' ranking for either the current members or the candidates, with one cell per
 * person. The list is sorted with ExplorePointYearDescendingOrder, and ranks are given from each
 * person's local explore points. Opening the panel pauses the world's animals in Ranking mode, and
 * Close resumes them. Cells call OpenProfilePanel back on this panel when tapped.
 */
using UnityEngine;

using System.Collections.Generic;

public class GunnerRankingPanel : AbstractListPanel {

    public enum Mode {
        Explore,
        Applicant,
    }

    public UIButton HelpButton;

    /// <summary>
    /// The sorted people, one per cell in order, or null when the chosen source list is null.
    /// </summary>
    List<HumanData> humans;

    void Start() {
        playSE("se_winopen");
    }

    /// <summary>
    /// Animals are paused before the mode check, so any mode other than the two listed returns with
    /// animals paused and no cells built.
    /// </summary>
    public void Initialize(Mode mode) {

        WorldData.PauseAllAnimals(WorldData.PauseMode.Ranking);

        string title;
        List<HumanData> list = null;

        // ゲームシステムのギャルデータを使う...
        switch (mode) {
            case Mode.Explore:
                list = WorldData.Companys.Gunners.CurrentMembers;
                title = SystemTextExt.GetText(SystemText.GunnerExploreRanking);
                break;
            case Mode.Applicant:
                list = WorldData.Companys.Gunners.GetCandidateList;
                title = SystemTextExt.GetText(SystemText.GunnerApplicantRanking);
                break;

            default:
                return;
        }

        if (list != null) {
            humans = WorldData.SortHuman(WorldData.SortType.ExplorePointYearDescendingOrder, list);
        } else {
            humans = null;
        }

        if (HelpButton != null) {
            // The help button is only visible for the candidate ranking.
            HelpButton.gameObject.SetActive(mode == Mode.Applicant);
        }

        addCommonParts(title, true, true);

        setNoCellLabelText(SystemTextExt.GetText(SystemText.RankingNoCell));

        // The common parts and the empty-list text are set before the base initialize, and the
        // cells are built after it.
        base.initialize();

        createCellList();
    }

    protected override void createCellList() {

        if (humans != null && humans.Count > 0) {

            // Equal values share a rank, and the next lower value takes its position number. For
            // example, points 50, 50, 30 give ranks 1, 1, 3.
            int rank = 1;

            for (int i = 0; i < humans.Count; ++i) {

                HumanData humanData = humans[i];

                // When a cell can't be created the person gets no row, but later ranks still count
                // from position i.
                GameObject cellObject = createCell();
                if (cellObject != null) {

                    {
                        int point = humanData.ExplorePointLocal;
                        int prevPoint = i > 0 ? humans[i - 1].ExplorePointLocal : 0;
                        if (point < prevPoint) {
                            rank = i + 1;
                        }
                    }

                    GunnerRankingCell cell = cellObject.GetComponent<GunnerRankingCell>();
                    if (cell != null) {
                        cell.Initialize(this, humanData, rank);
                    }
                }
            }
        }

        // Runs even when no cells were made, so the empty-list label can show.
        updateNoCellLabel();

    }

    public void HelpButtonClick() {

        playSE("se_ok");

        Root.AddAlertPanel(
            AbstractRoot.AlertType.Normal,
            SystemTextExt.GetText(SystemText.GunnerRankingHelpMessage),
            new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Close),
            gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
            SystemTextExt.GetText(SystemText.GunnerRankingHelpTitle));
    
    }

    public void OpenProfilePanel(HumanData data) {
        playSE("se_ok");
        openProfilePanel(data);
    }

    public override void Close() {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Ranking);
        base.Close();
    }

}
