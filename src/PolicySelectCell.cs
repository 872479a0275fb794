/// <summary>
/// One row in the policy list. It shows the policy's name and an inherit or change status,
/// depending on whether it matches the panel's current policy. When tapped, it hands itself to the
/// panel's SelectCell, which reads both labels.
/// </summary>
public class PolicySelectCell : AbstractListCell {

    public UILabel PolicyLabel;
    public UILabel StatusLabel;

    PolicySelectPanel parentPanel;
    ParliamentaryData.Policy policy;

    public ParliamentaryData.Policy Policy {
        get { return policy; }
    }

    public void Initialize(PolicySelectPanel parentPanel, ParliamentaryData.Policy policy) {

        this.parentPanel = parentPanel;
        this.policy = policy;

        if (PolicyLabel != null ) {
            PolicyLabel.text = WorldData.SaveData.Policy2String(policy);
        }

        if (StatusLabel != null) {
            StatusLabel.text = (policy == parentPanel.CurrentPolicy) ? SystemTextExt.GetText(SystemText.ToInherit) : SystemTextExt.GetText(SystemText.ToChange);
        }

    }

    public override void OnClick() {
        base.OnClick();
        parentPanel.SelectCell(this);
    }
}
