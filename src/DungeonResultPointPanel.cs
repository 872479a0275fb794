/*
 * Shows the stage, bonus-item and total points for the finished dungeon, and passes the total to
 * the controller when the panel closes. Outside the holding period, all three values are shown as
 * zero.
 */
using UnityEngine;

public class DungeonResultPointPanel : AbstractPanel {

	public UILabel DungeonNameLabel;
	public UILabel StagePointLabel;
	public UILabel BonusItemPointLabel;
	public UILabel TotalPointLabel;

	private TweenPosition tweenPosition;

	private int totalPoint = 0;

	private DungeonRoot dungeonRoot { get { return (DungeonRoot)Root; } }
	private DungeonController controller { get { return DungeonController.Instance; } }
	private DungeonData dungeonData { get { return controller.DungeonData; } }

	public void Initialize() {
		base.initialize();

		// Job event dungeons count as non-event here, so they use the regular total-point text.
		bool isEvent = dungeonData.IsEventDungeon && !dungeonData.IsEventJobDungeon;
		int stagePoint, bonusItemPoint;
		// The total is the clear points plus the player's reward explore points; for example, 120
		// + 30 gives 150.
		if(dungeonData.IsHoldingPeriod){
			stagePoint = dungeonData.ClearPointTotal;
			bonusItemPoint = WorldData.DungeonPartys.RewardExplorePointTotal(HumanData.PlayerId);
			totalPoint = stagePoint + bonusItemPoint;
		} else {
			stagePoint
			= bonusItemPoint
			= totalPoint
			= 0;
		}

		if(DungeonNameLabel != null) {
			DungeonNameLabel.text = dungeonData.DungeonName;
		}
		if(StagePointLabel != null) {
			StagePointLabel.text = string.Format(SystemText.DungeonResultStagePoint.GetText(), stagePoint);
		}
		if(BonusItemPointLabel != null) {
			BonusItemPointLabel.text = string.Format(SystemText.DungeonResultBonusItemPoint.GetText(), bonusItemPoint);
		}
		if(TotalPointLabel != null) {
			if(isEvent){
				TotalPointLabel.text = string.Format(SystemText.LimitedEventDungeonResultTotalPoint.GetText(), totalPoint);
			} else {
				TotalPointLabel.text = string.Format(SystemText.DungeonResultTotalPoint.GetText(), totalPoint);
			}
		}
	}

	protected override void addMaskCollider() {
		addMaskColliderBlack();
	}

	public void Show() {
		if(tweenPosition == null) { tweenPosition = GetComponent<TweenPosition>();}
		if(tweenPosition != null) {
			transform.localPosition = tweenPosition.from;

			tweenPosition.PlayForward();
		}
	}
	public override void Close() {
		// The isClosed guard means ResultFinished is reported only once, even if Close is called
		// again.
		if(!isClosed) {
			base.Close();
			
			controller.ResultFinished(totalPoint);
		}
	}
}
