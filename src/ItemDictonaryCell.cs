/*
 * A dictionary list cell that draws its entry through the UserDictInfoDrawer on the same object,
 * exposes that entry as Dict and reports clicks to the owning ItemDictionaryPanel.
 */
using UnityEngine;

[RequireComponent(typeof(UserDictInfoDrawer))]
public class ItemDictonaryCell : AbstractListCell
{
    public UserDict Dict { get { return this.infoDrawer.Dict; } }

    private ItemDictionaryPanel parentPanel;

    private UserDictInfoDrawer infoDrawer;

    private void Awake()
    {
        // Cached in Awake, so Initialize and Dict depend on Awake having run first.
        this.infoDrawer = this.GetComponent<UserDictInfoDrawer>();
    }

    public void Initialize(ItemDictionaryPanel parentPanel, UserDict dict)
    {
        this.parentPanel = parentPanel;
        this.infoDrawer.Initialize(dict);
    }

    public override void OnClick()
    {
        base.OnClick();
        this.parentPanel.SelectCell(this);
    }
}
