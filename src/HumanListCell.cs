/*
 * List cell for one human: it fills its sibling AnimalInfoDrawer and, when clicked, asks the
 * owning panel to handle the selection. Initialize must run before OnClick, because the click uses
 * the stored panel.
 */
using UnityEngine;

[RequireComponent(typeof(AnimalInfoDrawer))]
public class HumanListCell : AbstractListCell
{
    protected HumanListPanel parentPanel;
    protected AnimalInfoDrawer infoDrawer;
    protected HumanData human;

    public HumanData Human
    {
        get
        {
            return human;
        }
    }

    private void Awake()
    {
        infoDrawer = GetComponent<AnimalInfoDrawer>();
    }

    public virtual void Initialize(HumanListPanel parentPanel, HumanData human)
    {
        this.parentPanel = parentPanel;
        this.human = human;
        infoDrawer.Initialize(human);
    }

    public override void OnClick()
    {
        base.OnClick();
        parentPanel.SelectCell(this);
    }
}
