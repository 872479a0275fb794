/*
 * A family tree button that shows a profile's name in the color the panel chooses and, on click,
 * asks its FamilyTreePanel to open that profile.
 */
using UnityEngine;

public class FamilyTreeButton : AbstractWidget {
    private FamilyTreePanel parentPanel = null;
    private ProfileData data = null;

    public FamilyTreeButton()
	{
	}
    public void Initialize(FamilyTreePanel parentPanel, ProfileData data, Color color)
    {
        this.parentPanel = parentPanel;
        this.data = data;

        UILabel label = GetComponentInChildren<UILabel>();
        if(label != null)
        {
            label.text = data.Name;
        }

        NGUIUtility.UIButtonChangeColor(gameObject, color, false);
    }

    /// <summary>
    /// The confirm sound plays only when the panel actually opened a profile, which it refuses
    /// while one is already open.
    /// </summary>
    private void OnClick()
    {
        if (parentPanel.OpenProfilePanel(data))
        {
            playSE("se_ok");
        }
    }
}
