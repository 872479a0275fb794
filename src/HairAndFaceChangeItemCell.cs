/*
 * Displays the icon and held count of one change item for a human, taking the item either from the
 * cell's configured type or from an explicit Id.
 */
using UnityEngine;

public class HairAndFaceChangeItemCell : MonoBehaviour
{
    public enum ItemIconType
    {
        MagicalMakeup,
        HairColor,
        BarberKit,
        HairCatalog
    }

    [SerializeField]
    private ItemIconType itemIconType;
    [SerializeField]
    private UITexture ItemIcon;
    [SerializeField]
    private UILabel ItemCount;

    /// <summary>
    /// Indexed by the ItemIconType ordinal, so its order and length must match the enum's four
    /// values.
    /// </summary>
    private uint[] idArray = new uint[] { 2501u, 0xFFFFFFFF, 2500u, 2502u };

    /// <summary>
    /// An Id of 0 hides both icon and count whatever showFlag says. The icon texture is requested
    /// only when none is set, so repeated refreshes reuse it. The count turns red when the human
    /// holds none.
    /// </summary>
    private void set(HumanData target, uint Id, bool showFlag)
    {
        if (!UnityUtility.AnyNull(target, ItemIcon, ItemCount))
        {
            if (Id > 0)
            {
                ItemData item = new ItemData(Id, 1);
                if (ItemIcon.mainTexture == null)
                {
                    UiUtility.Icon(this, ItemIcon, item.PictureName, AssetBundleManager.FileType.ItemTexture, false);
                }
                int num = target.CountItem(item.Id);
                ItemCount.text = num.ToString();
                ItemCount.color = (num == 0) ? new Color32(255, 0, 0, 255) : new Color32(84, 55, 51, 255);
            }
            else
            {
                showFlag = false;
            }
            ItemIcon.gameObject.SetActive(showFlag);
            ItemCount.gameObject.SetActive(showFlag);
        }
    }

    public void Set(HumanData target, bool showFlag)
    {
        set(target, idArray[(int)itemIconType], showFlag);
    }

    public void Set(HumanData target, uint Id, bool showFlag)
    {
        // Clearing the texture first makes set load the icon for the new Id instead of keeping the
        // previous one.
        ItemIcon.mainTexture = null;
        set(target, Id, showFlag);
    }

    public uint GetItemId()
    {
        return idArray[(int)itemIconType];
    }
}
