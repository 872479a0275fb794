/*
 * One row of the achievement list, holding up to LineIconNum achievements. Each drawer shows one
 * kind. Each of the four icon button handlers plays a sound and sends its slot's kind to the
 * parent panel's SelectCell.
 */
using UnityEngine;

/// <summary>
/// 実績一覧セル
/// </summary>
public class AchievementListCell : AbstractListCell
{
    public const int LineIconNum = 4;

    /// <summary>
    /// 親パネル
    /// </summary>
    private AchievementListPanel parentPanel;

    /// <summary>
    /// Offsets outside kinds return None, which happens on a short final row. For example, with 10
    /// kinds the rows hold 4, 4 and 2, so offsets 2 and 3 of the last row give None, and SelectCell
    /// ignores None.
    /// </summary>
    public AchievementData.Kind getKind(int ofs)
    {
        if (ofs >= 0 && ofs < kinds.Length)
        {
            return kinds[ofs];
        }
        
        return AchievementData.Kind.None;
    }

    /// <summary>
    /// 表示する実績の種類
    /// </summary>
    private AchievementData.Kind[] kinds;

    /// <summary>
    /// 描画部
    /// </summary>
    public AchievementInfoDrawer[] Drawers = new AchievementInfoDrawer[LineIconNum];

	public void Initialize(AchievementListPanel parentPanel, AchievementData.Kind[] kinds)
	{
        this.parentPanel = parentPanel;
        this.kinds = kinds;
        // Drawers at indices past kinds.Length are not initialized here and are left untouched.
        for (int i = 0; i < Drawers.Length; i++)
        {
            AchievementInfoDrawer drawer = Drawers[i];
            if (drawer != null && i < kinds.Length)
            {
                drawer.Initialize(kinds[i]);
            }
        }
	}

    public void Icon1ButtonClick()
    {
        playSE("se_ok");
        parentPanel.SelectCell(getKind(0));
    }

    public void Icon2ButtonClick()
    {
        playSE("se_ok");
        parentPanel.SelectCell(getKind(1));
    }

    public void Icon3ButtonClick()
    {
        playSE("se_ok");
        parentPanel.SelectCell(getKind(2));
    }

    public void Icon4ButtonClick()
    {
        playSE("se_ok");
        parentPanel.SelectCell(getKind(3));
    }
}
