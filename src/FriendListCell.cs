/*
 * A friend list row that shows either a full AnimalData or, when only a profile is known, a dimmed
 * entry whose age text is prefixed with the death-day text. Rows for a living animal in the
 * player's own list can show a go button that asks the panel for the go-meet confirmation.
 * Clicking a row that has animal data asks the panel to open its profile.
 */
using UnityEngine;

[RequireComponent(typeof(AnimalInfoDrawer))]
[RequireComponent(typeof(ProfileInfoDrawer))]
public class FriendListCell : AbstractListCell
{
    private FriendListPanel parentPanel = null;
    private AnimalData data = null;
    public UIButton GoButton = null;
    public UILabel RelationLabel = null;

    private ProfileInfoDrawer profileInfo = null;
    private AnimalInfoDrawer animalInfo = null;

    public FriendListCell()
	{
	}

    public HumanData ParentData { get { return parentPanel.Data; } }
    public AnimalData Data { get { return data; } }

    private void Awake()
    {
        profileInfo = GetComponent<ProfileInfoDrawer>();
        animalInfo = GetComponent<AnimalInfoDrawer>();
    }

    /// <summary>
    /// The go button is available only when the list belongs to the player, the player is neither
    /// home-restrained nor in the dead view, and the animal is alive.
    /// </summary>
    private bool isEnableGoButton { get { return ParentData.IsPlayer ? (playerData.IsHomeRestraint || playerData.IsDeadViewPC ? false : (data != null && data.IsLiving)) : false; } }

    public void Initialize(FriendListPanel parentPanel, AnimalData data)
    {
        if (data != null)
        {
            this.parentPanel = parentPanel;
            this.data = data;

            bool isLiving = (data != null && data.IsLiving);

            animalInfo.Initialize(data);

            // Non-living animals are drawn at half alpha.
            setWidgetAlpha((isLiving) ? 1.0f : 0.5f);

            if (GoButton != null)
            {
                GoButton.gameObject.SetActive(isEnableGoButton);
            }

            if (RelationLabel != null)
            {
                // Relation text is set only when viewing another human's list and the entry is a
                // human.
                if (!ParentData.IsPlayer && data.IsHuman)
                {
                    var relation = BloodData.GetRelation(ParentData.Profile, data.GetHuman.Profile);
                    RelationLabel.text = BloodData.Label(relation);
                }
            }
        }
    }

    public void Initialize(FriendListPanel parentPanel, ProfileData profile)
    {
        if (profile != null)
        {
            this.parentPanel = parentPanel;
            // Clearing data makes the go check false and keeps SelectCell from opening a profile
            // for this row.
            data = null;

            profileInfo.Initialize(profile);
            profileInfo.AgeLabel.text = SystemTextExt.GetText(SystemText.Deathday) + profileInfo.AgeLabel.text;

            setWidgetAlpha(0.5f);

            if (GoButton != null)
            {
                GoButton.gameObject.SetActive(false);
            }
        }
    }

    private void setWidgetAlpha(float alpha)
    {
        foreach(var widget in GetComponentsInChildren<UIWidget>())
        {
            // Skips the widget whose name matches the cell's own, so only the other widgets fade.
            if (widget.name == this.name) { continue; }
            widget.alpha = alpha;
        }
    }

    public void GoButtonClick()
    {
        // Checked again on click because the player's state can change after the row was built.
        if (isEnableGoButton)
        {
            parentPanel.GoMeetConfirm(data);
            playSE("se_ok");
        }
    }

    override public void OnClick()
    {
        base.OnClick();
        parentPanel.SelectCell(this);
    }
}
