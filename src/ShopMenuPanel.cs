/*
 * Shop menu that pauses the animals only when no menu already has them paused, and opens the shop,
 * a filtered item list, the trade shops, the amber exchanges, the offline action list and
 * item-to-amber from its buttons. The two amber buttons open nothing unless an active gacha record
 * of their type exists.
 */
using UnityEngine;

public class ShopMenuPanel : AbstractPanel 
{
	private bool isMenuPauseStart = false;
	
    public void Initialize()
	{
		if (!WorldData.IsMenu) {
			WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
			// Recorded so Close resumes only a pause that this panel started.
			isMenuPauseStart = true;
		}
		
        addCommonParts(SystemTextExt.GetText(SystemText.TitleShopMenu), true, true);

		base.initialize();
    }
	
	public override void /* virtual */ Close()
    {
		if (isMenuPauseStart) {
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
		}
		
		base.Close ();
    }
    
    public void ChargesShopButtonClick()
    {
        Root.AddShopPanel(100);
        playSE("se_ok");
    }

	public void ChargesItemListButtonClick()
	{
		Root.AddItemSelectListPanel(delegate(ItemData f){
			// Shows only Charges-category items, with the two ids 4021 and 4440 left out.
			return (f.Category == ArticleCategory.Charges) && (f.Id != 4021) && f.Id != 4440;
        }, null, true, SystemTextExt.GetText(SystemText.TitleChargesItemList), null);
        playSE("se_ok");
    }

    public void TradeShop1ButtonClick()
    {
        Root.AddTradeShopListPanel(3200);
        playSE("se_ok");
    }
    
    public void TradeAmberShop1ButtonClick()
    {
        MasterGacha gacha = Master.GetGachaRecord(delegate(MasterGacha g)
                                                  {
                                                      // The record must be within its active dates and of
                                                      // type Amber1; if none matches, nothing opens and no
                                                      // sound plays.
                                                      return (g.IsActiveDate && g.Type == MasterGacha.GachaType.Amber1);
                                                  });
        if (gacha != null) {
            // The gacha's ItemId is used as the trade shop id, with its Lottery1Id passed along.
            Root.AddTradeShopListPanel(gacha.ItemId, null, gacha.Lottery1Id);
            playSE("se_ok");
        }
    }

    public void TradeAmberShop2ButtonClick()
    {
        MasterGacha gacha = Master.GetGachaRecord(delegate(MasterGacha g)
                                                  {
                                                      // Same as the Amber1 button, but for Amber2 records.
                                                      return (g.IsActiveDate && g.Type == MasterGacha.GachaType.Amber2);
                                                  });
        if (gacha != null) {
            Root.AddTradeShopListPanel(gacha.ItemId, null, gacha.Lottery1Id);
            playSE("se_ok");
        }
    }

	public void OfflineActionListButtonClick()
	{
		Root.OpenOfflineActionList();
		playSE("se_ok");
	}

    public void ItemToAmberButtonClick()
	{
        Root.AddItemToAmberListPanel();
        playSE("se_ok");
    }

    public void AdsShopButtonClick()
    {           
        //#LC ここではあえてadsShow呼ばない　交換チケット１枚交換することを想定1000
        Root.AddTradeShopListPanel(3203);
    }
}
