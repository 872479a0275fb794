/*
 * Shows one family member's profile next to a face-framed, motionless model of their life data,
 * and offers two ways onward: re-centering the family tree on this person or opening their full
 * profile. The tree is rebuilt in the owning FamilyTreePanel when one was given, or opened fresh
 * otherwise, and this panel then closes. While another panel covers it, the model drawer is
 * disabled, and it is re-enabled when the premium or alert panel closes.
 */
using UnityEngine;

[RequireComponent(typeof(ProfileInfoDrawer))]
[RequireComponent(typeof(HumanModelDrawer))]
public class FamilyTreeProfilePanel : AbstractPanel {
    public UIButton ProfileButton = null;

    private FamilyTreePanel parentPanel = null;
    private ProfileData profile = null;
    private HumanModelDrawer cacheModelDrawer = null;
    public FamilyTreeProfilePanel()
	{
	}

    public HumanData LifeData { get { return (profile != null) ? profile.LifeData : null; } }

    private HumanModelDrawer modelDrawer { get { if (cacheModelDrawer == null) { cacheModelDrawer = GetComponent<HumanModelDrawer>(); } return cacheModelDrawer; } }

    public void Initialize(ProfileData profile, FamilyTreePanel parentPanel =null)
    {
        initialize();

        this.parentPanel = parentPanel;
        this.profile = profile;

        ProfileInfoDrawer infoDrawer = GetComponent<ProfileInfoDrawer>();
        if(infoDrawer != null)
        {
            infoDrawer.Initialize(profile);
        }

        HumanData life = LifeData;
        // No model and no loading panel are created when the profile has no life data.
        if ((modelDrawer != null) && (life != null))
        {

            modelDrawer.Initialize(life, modelDrawerLoaded);

            addNowLoadingPanel();
        }

        if(ProfileButton != null)
        {
            // The full profile button is shown only for a living person who is not the player.
            bool activeState = (life != null && !life.IsPlayer && life.IsLiving);
            ProfileButton.gameObject.SetActive(activeState);
        }
    }

    private void modelDrawerLoaded(AnimalModelDrawer amd)
    {
        amd.SetCameraTarget(amd.ModelFaceTarget);
        amd.StopMotion();
        removeNowLoadingPanel();
    }

    public void FamilyTreeButtonClick()
    {
        playSE("se_ok");

        openFamilyTree();
    }

    private void openFamilyTree()
    {
        if (parentPanel != null)
        {
            // Reuses the existing tree and hands it back its own close delegate.
            parentPanel.Initialize(profile, parentPanel.CloseDelegateRef);
        }
        else
        {
            Root.AddFamilyTreePanel(profile);
        }
        Close();
    }

    override public void Close()
    {
        base.Close();
    }

    public void ProfileButtonClick()
    {
        playSE("se_ok");

        if (PremiumData.IsPremium)
        {
            // openFamilyTree is handed to the profile panel as a callback, and profileClosed
            // closes this panel when the profile panel closes.
            Root.AddProfilePanel(profile.LifeData, profileClosed, openFamilyTree);
        }
        else
        {
            Root.AddPremiumPanel(PremiumPanel.Mode.Induction, premiumPanelClosed);
        }

        // Disabled while the next panel is on top; premiumPanelClosed and alertCloseButtonClick
        // turn it back on.
        if (modelDrawer != null)
        {
            modelDrawer.enabled = false;
        }
    }

    private void profileClosed()
    {
        Close();
    }

    protected override void alertCloseButtonClick()
    {
        base.alertCloseButtonClick();

        if (modelDrawer != null)
        {
            modelDrawer.enabled = true;
        }
    }

    private void premiumPanelClosed()
    {
        if (modelDrawer != null)
        {
            modelDrawer.enabled = true;
        }
    }
}
