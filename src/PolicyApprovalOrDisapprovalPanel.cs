/// <summary>
/// Runs the player's vote on the current policy through two chained alerts. Initialize stores the
/// vote and close callbacks and reads CurrentPolicy; for None it closes at once, and otherwise it
/// pauses the animals and shows the approve or disapprove alert. That alert names the target
/// policy, or a no-change text when the target is the current policy. Either choice sets isApproval
/// and opens a confirmation, where Back shows the first alert again. OK records the vote for the
/// player, calls the vote callback and closes. The alert buttons call methods by their string
/// names, so renaming them breaks the links.
/// </summary>
public class PolicyApprovalOrDisapprovalPanel : AbstractPanel {

    public delegate void VoteDelegate();
    protected VoteDelegate voteDelegate;

    ParliamentaryData.Policy currentPolicy;
    bool isApproval;

    public void Initialize(VoteDelegate voteFunc, CloseDelegate closeFunc) {

        base.initialize();

        voteDelegate = voteFunc;
        closeDelegate = closeFunc;

        currentPolicy = WorldData.SaveData.CurrentPolicy;
        if (currentPolicy != ParliamentaryData.Policy.None) {

            WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);

            createPolicySelectAlert();

        } else {
            Close();
        }

    }

    void createPolicySelectAlert() {

        string str;
        if (currentPolicy != WorldData.SaveData.TargetPolicy) {
            str = WorldData.SaveData.Policy2String(WorldData.SaveData.TargetPolicy);
        } else {
            str = SystemTextExt.GetText(SystemText.PolicyNotChange);
        }

        string title = WorldData.SaveData.DiscussionTitle;
        string body = string.Format(SystemTextExt.GetText(SystemText.PolicyDiscussionMessage), str, WorldData.SaveData.Policy2String(currentPolicy));

        Root.AddAlertPanel(
            AbstractRoot.AlertType.Normal,
            body,
            new AlertPanel.ButtonParam[] { 
                new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Disapproval), gameObject, "DisapprovalButtonClick", true, AtlasImage.button_foot_green),
                new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Approval), gameObject, "ApprovalButtonClick", true, AtlasImage.button_foot_green)
            },
            title);
    }

    public void ApprovalButtonClick() {

        playSE("se_ok");

        isApproval = true;
        createConfirmAlert();
    }

    public void DisapprovalButtonClick() {

        playSE("se_ok");

        isApproval = false;
        createConfirmAlert();
    }

    void createConfirmAlert() {

        string status = isApproval ? SystemTextExt.GetText(SystemText.Approval) : SystemTextExt.GetText(SystemText.Disapproval);
        string message = string.Format(SystemTextExt.GetText(SystemText.PolicyConfirm), status);

        Root.AddAlertPanel(
            AbstractRoot.AlertType.Normal,
            message,
            new AlertPanel.ButtonParam[] { 
                new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Back), gameObject, "confirmCloseButtonClick", true, AtlasImage.button_foot_green),
                new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), gameObject, "confirmOKButtonClick", true, AtlasImage.button_foot_green)
            });
    }

    void confirmCloseButtonClick() {
        playSE("se_cancel");
        createPolicySelectAlert();
    }

    void confirmOKButtonClick() {

        playSE("se_ok");

        WorldData.SaveData.SetApprovalOrDisapproval(WorldData.PlayerData, isApproval);

        if (voteDelegate != null) {
            voteDelegate();
        }

        Close();
    }

    public override void Close() {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
        base.Close();
    }
}
