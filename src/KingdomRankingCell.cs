/*
 * Draws one row of the kingdom ranking. It shows the rank and the name, and up to two number
 * columns whose captions depend on the parent panel's current tab. The player's own row is tinted
 * with the selected-cell color. The grid reuses cells as it scrolls, so Initialize resets every
 * part it draws, and a null person hides all child objects to show a blank slot.
 */
using UnityEngine;


public class KingdomRankingCell : AbstractListCell {

    public UILabel RankLabel;

    public UILabel NameLabel;

    /// <summary>
    /// 単位１
    /// </summary>
    public GameObject Unit1Object;

    public UILabel Unit1NameLabel;

    public UILabel Unit1NumLabel;

    /// <summary>
    /// 単位２
    /// </summary>
    public GameObject Unit2Object;

    public UILabel Unit2NameLabel;

    public UILabel Unit2NumLabel;

    public UIButton NodeButton;


    KingdomRankingPanel parentPanel;

    HumanData humanData;


    public HumanData HumanData {
        get { return humanData; }
    }

    /// <summary>
    /// unit1Num is the total value for the tab, or money on the Money tab, and unit2Num is the
    /// local value. The panel reference is only stored for a non-null person, because the tab
    /// switches below read it.
    /// </summary>
    public void Initialize(KingdomRankingPanel parentPanel, HumanData humanData, int unit1Num, int unit2Num, int rank) {

        if (humanData != null) {

            // Children may have been hidden while this reused cell showed a blank slot, so they
            // are turned back on first.
            NGUITools.SetActiveChildren(gameObject, true);

            this.parentPanel = parentPanel;
            this.humanData = humanData;

            // Both branches set a color, so a reused cell that last showed the player loses the
            // tint.
            if (humanData.IsPlayer) {
                NGUIUtility.UIButtonChangeColor((NodeButton != null) ? NodeButton.gameObject : gameObject, AbstractRoot.SelectedCellColor, false);
            } else {
                NGUIUtility.UIButtonChangeColor((NodeButton != null) ? NodeButton.gameObject : gameObject, Color.white, false);
            }

            if (RankLabel != null) {
                RankLabel.text = string.Format(SystemTextExt.GetText(SystemText.RankFormat), rank);
            }

            if (NameLabel != null) {
                NameLabel.text = humanData.AutoNameLong;
            }

            //単位１
            string unit1Name = null;
            // A tab not listed here, such as None, leaves the caption null, which hides the first
            // unit object.
            switch (this.parentPanel.CurrentTab) {
                case KingdomRankingPanel.Tab.Money:
                    unit1Name = SystemTextExt.GetText(SystemText.Earnings);
                    break;
                case KingdomRankingPanel.Tab.JobPoint:
                    unit1Name = SystemTextExt.GetText(SystemText.PointTotal) + SystemTextExt.GetText(SystemText.JobPoint);
                    break;
                case KingdomRankingPanel.Tab.ExplorePoint:
                    unit1Name = SystemTextExt.GetText(SystemText.PointTotal) + SystemTextExt.GetText(SystemText.ExplorePoint);
                    break;
                case KingdomRankingPanel.Tab.SchoolPoint:
                    unit1Name = SystemTextExt.GetText(SystemText.PointTotal) + SystemTextExt.GetText(SystemText.SchoolPoint);
                    break;
            }

            if (Unit1Object != null) {
                Unit1Object.SetActive(unit1Name != null);
            }

            if (Unit1NameLabel != null) {
                Unit1NameLabel.text = unit1Name;
            }

            if (Unit1NumLabel != null) {
                // N0 adds group separators and no decimals, so 1234567 shows as 1,234,567 under an
                // English culture.
                Unit1NumLabel.text = unit1Num.ToString("N0");
            }

            //単位２
            string unit2Name = null;
            // The Money tab has no second column, so unit2Name stays null and the second unit
            // object is hidden.
            switch (this.parentPanel.CurrentTab) {
                case KingdomRankingPanel.Tab.Money:
                    break;
                case KingdomRankingPanel.Tab.JobPoint:
                    unit2Name = SystemTextExt.GetText(SystemText.PointLocal) + SystemTextExt.GetText(SystemText.JobPoint);
                    break;
                case KingdomRankingPanel.Tab.ExplorePoint:
                    unit2Name = SystemTextExt.GetText(SystemText.PointLocal) + SystemTextExt.GetText(SystemText.ExplorePoint);
                    break;
                case KingdomRankingPanel.Tab.SchoolPoint:
                    unit2Name = SystemTextExt.GetText(SystemText.PointLocal) + SystemTextExt.GetText(SystemText.SchoolPoint);
                    break;
            }

            if (Unit2Object != null) {
                Unit2Object.SetActive(unit2Name != null);
            }

            if (Unit2NameLabel != null) {
                Unit2NameLabel.text = unit2Name;
            }

            if (Unit2NumLabel != null) {
                // Cleared on the Money tab so the number a reused cell showed before doesn't
                // remain.
                if (this.parentPanel.CurrentTab == KingdomRankingPanel.Tab.Money) {
                    Unit2NumLabel.text = null;
                } else {
                    Unit2NumLabel.text = unit2Num.ToString("N0");
                }
            }
        } else {
            NGUITools.SetActiveChildren(gameObject, false);
        }

    }

    /// <summary>
    /// Overrides the base with no action, so tapping a kingdom row does nothing.
    /// </summary>
    public override void OnClick() {
    }
}
