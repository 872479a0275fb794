/*
 * Lets the player choose which partner's family name a married couple takes. Initialize pauses all
 * animals and shows both names. Each name button stores that name and opens a Yes/No alert whose
 * buttons name CloseButtonClick and alertCloseButtonClick on this object. Close resumes the
 * animals, passes the chosen name to the finish delegate and then closes the panel.
 */
using UnityEngine;

public class MarriageFamilyNameSelectPanel : AbstractPanel
{
    public UILabel MaleFamilyNameLabel;
    public UILabel FemaleFamilyNameLabel;

    private HumanData maleData;
    private HumanData femaleData;
    /// <summary>
    /// Last chosen name; it is null if Close runs before either button is clicked, and a later
    /// click overwrites an earlier one.
    /// </summary>
    private string familyName;
    protected FinishDelegate finishDelegate;

    public void Initialize(HumanData male, HumanData female, FinishDelegate finishDelegate)
    {
        base.initialize();
        WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
        maleData = male;
        femaleData = female;
        this.finishDelegate = finishDelegate;
        if (MaleFamilyNameLabel != null)
        {
            MaleFamilyNameLabel.text = male.FamilyName;
        }
        if (FemaleFamilyNameLabel != null)
        {
            FemaleFamilyNameLabel.text = female.FamilyName;
        }
    }

    public void MaleFamilyNameButtonClick()
    {
        playSE("se_ok");
        familyName = maleData.FamilyName;
        addConfirmAlert();
    }

    public void FemaleFamilyNameButtonClick()
    {
        playSE("se_ok");
        familyName = femaleData.FamilyName;
        addConfirmAlert();
    }

    private void addConfirmAlert()
    {
        string mess = string.Format(SystemText.FamilyNameConfirm.GetText(), familyName);
        Root.AddAlertPanel(AbstractRoot.AlertType.Small, mess, new AlertPanel.ButtonParam[]
        {
            new AlertPanel.ButtonParam(SystemText.Yes.GetText(), base.gameObject, "CloseButtonClick", true, AtlasImage.button_foot_green),
            new AlertPanel.ButtonParam(SystemText.No.GetText(), base.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green)
        }, null, true);
    }

    /// <summary>
    /// Resumes with the same pause mode that Initialize used, so the two calls must stay paired.
    /// </summary>
    public override void Close()
    {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
        if (finishDelegate != null)
        {
            finishDelegate(familyName);
        }
        base.Close();
    }

    public delegate void FinishDelegate(string familyName);
}
