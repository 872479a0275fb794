/*
 * Fills one row of the gunner ranking with a rank, a name and a local explore point value. When a
 * row is tapped, it asks its panel to open the stored person's profile.
 */
using UnityEngine;


public class GunnerRankingCell : MonoBehaviour {

    public UILabel RankLabel;

    public UILabel NameLabel;

    public UILabel PointLabel;


    GunnerRankingPanel parentPanel;

    HumanData data;

    /// <summary>
    /// The panel and the data are stored only when data is non-null; a null call leaves the labels
    /// and the stored references as they were.
    /// </summary>
    public void Initialize(GunnerRankingPanel parentPanel, HumanData data, int rank) {

        if (data != null) {

            this.parentPanel = parentPanel;
            this.data = data;

            if (RankLabel != null) {
                RankLabel.text = string.Format(SystemTextExt.GetText(SystemText.RankFormat), rank);
            }

            if (NameLabel != null) {
                NameLabel.text = data.AutoNameLong;
            }

            if (PointLabel != null) {
                PointLabel.text = string.Format(SystemTextExt.GetText(SystemText.PointFormat), data.ExplorePointLocal);
            }

        }

    }

    public void OnClick() {
        parentPanel.OpenProfilePanel(data);
    }

}
