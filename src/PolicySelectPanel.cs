/*
 * Lets the player propose a policy for the current discussion. The list shows the current policy
 * first, then the others from the save data. Tapping a cell opens a proposal alert built from that
 * cell's labels. Confirming records the chosen policy for the player and closes. With no current
 * policy the panel closes straight away. Otherwise animals are paused in Etc mode until Close.
 */
using UnityEngine;

using System.Collections.Generic;

public class PolicySelectPanel : AbstractListPanel {

    public UILabel MessageLabel;

    ParliamentaryData.Policy currentPolicy;
    List<ParliamentaryData.Policy> otherPolicys;
    ParliamentaryData.Policy selectPolicy;

    public ParliamentaryData.Policy CurrentPolicy {
        get { return currentPolicy; }
    }

    public void Initialize(CloseDelegate closeDelegate) {

        this.closeDelegate = closeDelegate;

        // A local copy is checked first; the field is only set when a real policy exists.
        ParliamentaryData.Policy currentPolicy = WorldData.SaveData.CurrentPolicy;
        if (currentPolicy != ParliamentaryData.Policy.None) {

            WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);

            this.currentPolicy = currentPolicy;
            otherPolicys = WorldData.SaveData.OtherPolicys;

            if (MessageLabel != null) {
                MessageLabel.text = string.Format(SystemTextExt.GetText(SystemText.PolicySelectMessage), WorldData.SaveData.DiscussionTitle, WorldData.SaveData.Policy2String(currentPolicy));
            }

            addCommonParts(SystemTextExt.GetText(SystemText.PolicySelectTitle), true, true);

            base.initialize();

            createCellList();

        } else {
            Close();
        }

    }

    /// <summary>
    /// The current policy is always the first row, so its cell shows the inherit status.
    /// </summary>
    protected override void createCellList() {

        createCell(currentPolicy);

        foreach (ParliamentaryData.Policy policy in otherPolicys) {
            createCell(policy);
        }

    }

    void createCell(ParliamentaryData.Policy policy) {

        GameObject cellObject = createCell();
        if (cellObject != null) {

            PolicySelectCell cell = cellObject.GetComponent<PolicySelectCell>();
            if (cell != null) {
                cell.Initialize(this, policy);
            }
        }

    }

    public void SelectCell(PolicySelectCell cell) {

        selectPolicy = cell.Policy;

        // The message uses the cell's label texts, so both StatusLabel and PolicyLabel must be
        // assigned on the cell.
        string message = string.Format(SystemTextExt.GetText(SystemText.PolicyProposal), cell.StatusLabel.text, cell.PolicyLabel.text);

        Root.AddAlertPanel(
            AbstractRoot.AlertType.Normal,
            message,
            new AlertPanel.ButtonParam[] { 
            new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Back), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
            new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Proposal), gameObject, "proposalButtonClick", true, AtlasImage.button_foot_green),
            });
    }

    /// <summary>
    /// Called by name from the alert. It stores selectPolicy, the value kept by the last SelectCell
    /// call.
    /// </summary>
    void proposalButtonClick() {
        playSE("se_ok");
        WorldData.SaveData.SelectPolicy(WorldData.PlayerData, selectPolicy);
        Close();
    }

    public override void Close() {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
        base.Close();
    }

}
