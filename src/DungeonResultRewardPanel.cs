/*
 * Lists the player's dungeon rewards as closed boxes, and from Update opens one about every 0.6
 * seconds with a sound. Once enough boxes are open, it scrolls the list by a step tuned to the
 * measured frame rate. The screen button opens all remaining boxes at once, and the button is
 * destroyed when every box is open. The next button adds the point panel, and the second finished
 * tween closes this panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonResultRewardPanel : AbstractListPanel {

	public UILabel DungeonNameLabel;

	private TweenPosition tweenPosition;

	private List<RewardData> rewards;

	/// <summary>
	/// frameCount and fpsCheckTimer measure frames per second into nowFPS, which sets the scroll
	/// step.
	/// </summary>
	private int frameCount = 1;
	private int treasureOpenOffset = 0;
	private float treasureOpenTimer = 0f;
	private float scrollMoveValue = -0.9f;
	private const float treasureOpenTime = 0.6f;

	private int nowFPS = 0;
	private float fpsCheckTimer = 0f;
	private const float nextCheckTime = 1f;

	private DungeonRoot dungeonRoot { get { return (DungeonRoot)Root; } }
	private DungeonController controller { get { return DungeonController.Instance; } }

	public void Initialize() {
		rewards = WorldData.DungeonPartys.Rewards(HumanData.PlayerId);

		if(DungeonNameLabel != null) {
			DungeonNameLabel.text = controller.DungeonData.DungeonName;
		}

		addCommonParts(SystemText.DungeonResult.GetText(), true, true);
		base.initialize();
		createCellList();
	}

	protected override void addMaskCollider() {
		addMaskColliderBlack();
	}

	private void Update() {
		treasureOpenProc();
	}

	protected override void createCellList() {
		if(rewards != null) {
			foreach(RewardData reward in rewards) {
				createCell(reward);
			}
		}
	}
	private void createCell(RewardData reward) {
		GameObject go = createCell();
		if(go != null) {
			DungeonResultRewardListCell cell = go.GetComponent<DungeonResultRewardListCell>();
			if(cell != null) {
				cell.Initialize(this, reward);
			}
		}
	}

	private void treasureOpenProc() {
		if(isOpenTreasureAll) return;

		frameCount++;
		fpsCheckTimer += Time.deltaTime;
		// Subtracting one second instead of resetting keeps the time left over, so the FPS window
		// does not drift.
		if(fpsCheckTimer >= nextCheckTime) {
			nowFPS = frameCount;
			frameCount = 0;
			fpsCheckTimer -= 1f;
		}

		treasureOpenTimer += Time.deltaTime;
		if(treasureOpenTimer >= treasureOpenTime) {
			openTreasure(treasureOpenOffset++);
			
			playSE("se_battleitemget");

			// Subtracting keeps the leftover time, so over a long run boxes open once per 0.6
			// seconds on average, even with uneven frame times.
			treasureOpenTimer -= treasureOpenTime;

			// After the 25th box, the list scrolls on every fifth box. The base step is -0.9 at 60
			// FPS and -1.32 at 30 FPS. At 20 FPS it is -1.46 plus an extra -0.2, giving -1.66. At
			// 70 FPS it is -0.76 plus -0.05, giving -0.81.
			if(treasureOpenOffset >= 25) {
				if(treasureOpenOffset % 5 == 0) {
					scrollMoveValue = -0.9f - (60 - nowFPS) * 0.014f;
					if(nowFPS > 60) scrollMoveValue -= (nowFPS - 60) * 0.005f;
					if(nowFPS < 30) scrollMoveValue -= (30 - nowFPS) * 0.02f;
					ScrollView.Scroll(scrollMoveValue);
				}
			}

			// Destroying the button when the last box opens also puts the panel in skip mode.
			if(isOpenTreasureAll) {
				destroyScreenButton();
			}
		}
	}

	/// <summary>
	/// An empty reward list counts as fully opened from the start, so no box sound plays.
	/// </summary>
	private bool isOpenTreasureAll { get { return treasureOpenOffset >= cellList.Count; } }

	private void openTreasure(int index) {
		if(index >= 0 && index < cellList.Count) {
			GameObject go = cellList[index];
			if(go != null) {
				DungeonResultRewardListCell cell = go.GetComponent<DungeonResultRewardListCell>();
				if(cell != null) {
					cell.Open();
				}
			}
		}
	}
	private void openTreasureAll() {
		while(!isOpenTreasureAll) {
			openTreasure(treasureOpenOffset++);
		}
	}

	public void NextButtonClick() {
		dungeonRoot.AddResultPointPanel();

		Hide();
		playSE("se_ok");
	}

	public void Show() {
		if(tweenPosition == null) { tweenPosition = GetComponent<TweenPosition>();}
		if(tweenPosition != null) {
			transform.localPosition = tweenPosition.from;

			tweenPosition.PlayForward();
		}
	}

	public void Hide() {
		TweenPosition tp = tweenPosition;
		if(tp != null) {
			Vector3 to = tp.from;
			to.x *= -1f;

			tp.from = Vector3.zero;
			tp.to = to;
			tp.ResetToBeginning();
			tp.PlayForward();
		}
	}

	/// <summary>
	/// The first TweenFinished comes from the Show slide and is ignored; the next one, from Hide,
	/// closes the panel.
	/// </summary>
	private bool isFirstTween = true;

	public void TweenFinished() {
		if(!isFirstTween) {
			Close();
		} else {
			isFirstTween = false;
		}
	}

	private bool isSkip { get { return (ScreenButton == null); } }

	public GameObject ScreenButton;
	private void destroyScreenButton() {
		if(ScreenButton != null) {
			Destroy(ScreenButton);
			ScreenButton = null;
		}
	}
	public void ScreenButtonClick( ) {
		if(!isSkip) {
			if(!isOpenTreasureAll) {
				openTreasureAll();
				
				playSE("se_battleitemget");
			}
			destroyScreenButton();
		}
	}

	private GameObject detailsPanel = null;
	public void OpenRewardDetails(RewardData reward) {
		// The field is set only here. Unity's == treats a destroyed GameObject as null, so a new
		// details panel can open only once the last one has been destroyed.
		if(detailsPanel==null){
			detailsPanel = Root.AddItemDetailsPanel(reward.Id, reward.Type, reward.Num, SystemText.Reward.GetText());
		}
	}
}
