/*
 * Stage clear panel for ordinary dungeons: it shows a clear message with the current time, the
 * clear points and the next-stage lottery result. The next button checks premium limits and
 * whether exploring can go on, then either asks about keeping members with an item or moves to the
 * next stage.
 */
using UnityEngine;

public class DungeonStageClearPanel : DungeonThinkNextStagePanel {

	public UILabel MessageLabel;
	public UILabel ClearPointLabel;

	public void Initialize(AbstractPanel.CloseDelegate closeDelegate) {
		this.closeDelegate = closeDelegate;
		base.initialize();

		if(MessageLabel != null) {
			// The message is wrapped in an NGUI colour tag that the trailing "[-]" closes; the
			// time line is added only once some dungeon time has passed.
			string message = AbstractRoot.DefaultTextColorHex;
			if(controller.DungeonData.ElapsedTime > 0f){
				message += string.Format(SystemText.DungeonStageClearTime.GetText(), GameDate.HourKokuString(WorldData.SaveData.Today.ValueHour, WorldData.SaveData.Today.ValueKoku));
				message += "\n";
			}
			message += SystemText.DungeonStageClearMessage.GetText();
			message += "[-]";
			MessageLabel.text = message;
		}
		if(ClearPointLabel != null) {
			ClearPointLabel.text = clearPoint.ToString();
		}

		showNextStageLotteryResult();
	}

	public void NextStageButtonClick() {
		if(!isClosed) {
			// When the premium check stops the action, it returns before the confirm sound plays.
			if(checkPremiumOut()){
				return;
			}

			playSE("se_ok");
			
			if(showCannotExploreAlert()){
				return;
			}

			if(IsKeepMember) {
				showKeepItemUseAlert();
			} else {
				changeNextStage();
			}
		}
	}
}
