/*
 * Shows the experience the player's party member earned in a dungeon and then hands off to the
 * next result panel. Initialize gives each parameter drawer its reward experience at once, and it
 * stores a cloned copy of each active skill along with that skill's pending experience. From the
 * next frame, Update moves the pending skill experience into the clones one point per frame.
 * Removing the screen button switches to adding everything that is left in a single step. Start
 * draws the skills while isFirst is still true and then clears it, so only later calls animate.
 * Hide and TweenFinished together close the panel after it slides out.
 */
using UnityEngine;

public class DungeonResultExpPanel : AbstractPanel {

	public UILabel DungeonNameLabel;

	private TweenPosition tweenPosition;
	private bool isHide = false;

	private static readonly int paramLength = EnumUtility.Length<AnimalData.ParamCode>();
	/// <summary>
	/// One less than the SkillSlot count, because Initialize maps index i to slot 1 + i and so
	/// skips the first SkillSlot value.
	/// </summary>
	private static readonly int skillLength = EnumUtility.Length<SkillSlot>() - 1;
	public ParamDrawer[] ParamDrawers = new ParamDrawer[paramLength];
	public SkillInfoDrawer[] SkillDrawers = new SkillInfoDrawer[skillLength];
	private SkillData[] skills = new SkillData[skillLength];
	private int[] skillExps = new int[skillLength];
	/// <summary>
	/// The first paramLength entries are the parameter arrows by ParamCode order; the skill arrows
	/// follow at index i + paramLength.
	/// </summary>
	public GameObject[] UpArrows = new GameObject[paramLength + skillLength];

	private bool isFirst = true;

	private DungeonRoot dungeonRoot { get { return (DungeonRoot)Root; } }
	private DungeonController controller { get { return DungeonController.Instance; } }

	private void Start() {
		updateSkillDrawer();
		GameSystem.Instance.AudioManager.PlaySE("se_levelup");

		isFirst = false;
	}

	private void Update() {
		updateSkillDrawer();
	}

	private void updateSkillDrawer() {
		for(int i = 0 ; i < skillLength ; i++) {
			SkillInfoDrawer drawer = SkillDrawers[i];

			if(drawer != null && skills[i].IsExist) {
				// Before Start clears isFirst, drawers are only set to the stored skill, so the
				// calls from Initialize and Start add no experience.
				if(isFirst) {
					drawer.Initialize(skills[i], false);
				} else {
					if(skillExps[i] > 0) {
						int oldLv = skills[i].Level;

						// While ScreenButton exists, one point moves per frame, so a pending 3
						// takes three frames; after a skip, the whole remainder moves in one call.
						int exp = (isSkip ? skillExps[i] : 1);
						skills[i].AddExp(exp, true);
						skillExps[i] -= exp;

						// Comparing the level before and after AddExp detects a level-up, which
						// plays the sound and tints the level label.
						if(oldLv < skills[i].Level) {
							GameSystem.Instance.AudioManager.PlaySE("se_levelup");
							drawer.LevelLabel.color = AbstractRoot.WarningTextColor;
						}
					}
					drawer.InitializeLevelAndExp(skills[i]);
				}
			} else if(drawer != null) {
				// A drawer whose slot has no skill is hidden.
				drawer.gameObject.SetActive(false);
			}
		}
	}

	public void Initialize() {
		addCommonParts(SystemText.DungeonResult.GetText(), true, true);
		base.initialize();

		if(DungeonNameLabel != null) {
			DungeonNameLabel.text = controller.DungeonData.DungeonName;
		}

		HumanData humanData = WorldData.PlayerData;
		PartyManager.PartyData party = WorldData.DungeonPartys.Find(humanData.AnimalId);
		if(party != null) {
			PartyManager.PartyData.PartyMember member = party.FindMember(humanData.AnimalId);
			if(member != null) {
				for(int i = 0 ; i < ParamDrawers.Length ; i++) {
					if(ParamDrawers[i] != null) {
						AnimalData.ParamCode paramCode = (AnimalData.ParamCode)i;

						AnimalData.Param param = member.GetParam(paramCode);
						ParamDrawers[i].Initialize(param, 0);

						int rewardExp = member.GetRewardExp(paramCode);
						if(rewardExp > 0){
							// A parameter already at its level limit gets no experience, and
							// rewardExp is reset to 0 so its arrow stays hidden.
							if(!param.IsLimitLevel){
								// The reward is passed through GetExpBoost3S first, so both the
								// gauge and the arrow reflect the boosted amount.
								rewardExp = humanData.GetExpBoost3S(paramCode, rewardExp);
								ParamDrawers[i].AddExp(rewardExp, true);
							} else {
								rewardExp = 0;
							}
						}

						if(i < UpArrows.Length && UpArrows[i] != null) {
							UpArrows[i].SetActive(rewardExp > 0);
						}
					}
				}
				for(int i = 0 ; i < skillLength ; i++) {
					SkillSlot slot = (SkillSlot)(1 + i);
					SkillData skill = member.GetActiveSkill(slot);

					int rewardSkillExp = 0;
					if(skill.IsExist) {
						// The per-frame AddExp in updateSkillDrawer acts on skills[i], the object
						// returned by SkillData.Clone, not on skill itself.
						skills[i] = SkillData.Clone(skill);
						// A skill already at max level keeps a pending experience of 0, so nothing
						// animates and its arrow stays hidden.
						if(!skills[i].IsLevelMax) {
							rewardSkillExp = member.GetRewardSkillExp(slot);
						}
					}
					skillExps[i] = rewardSkillExp;

					int ar = i + paramLength;
					if(ar < UpArrows.Length && UpArrows[ar] != null) {
						UpArrows[ar].SetActive(rewardSkillExp > 0);
					}
				}
			}
		}

		updateSkillDrawer();
	}

	protected override void addMaskCollider() {
		addMaskColliderBlack();
	}

	public void NextButtonClick() {
		System.Collections.Generic.List<RewardData> rewards = WorldData.DungeonPartys.Rewards(HumanData.PlayerId);
		if(rewards != null && rewards.Count > 0) {
			dungeonRoot.AddResultRewardPanel();
		} else {
			dungeonRoot.AddResultPointPanel();
		}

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
			// The exit slide mirrors the start position on x, so a panel that came in from x =
			// -800 leaves from 0 toward x = 800.
			to.x *= -1f;

			tp.from = Vector3.zero;
			tp.to = to;
			tp.ResetToBeginning();
			tp.PlayForward();

			// The entry slide from Show also ends in TweenFinished, so this flag makes only the
			// exit slide close the panel.
			isHide = true;
		}
	}

	public void TweenFinished() {
		if(isHide) {
			Close();
		}
	}

	/// <summary>
	/// Skip mode is inferred from the button being gone; ScreenButtonClick destroys it, and it is
	/// null from the start if the field was never assigned.
	/// </summary>
	private bool isSkip { get { return (ScreenButton == null); } }

	public GameObject ScreenButton;
	public void ScreenButtonClick() {
		if(!isSkip) {
			// Parameter drawers are told to skip, and clearing ScreenButton makes the next
			// updateSkillDrawer add all remaining skill experience at once.
			for(int i = 0 ; i < ParamDrawers.Length ; i++) {
				if(ParamDrawers[i] != null) {
					ParamDrawers[i].IsSkip = true;
				}
			}
			
			Destroy(ScreenButton);
			ScreenButton = null;

			playSE("se_ok");
		}
	}
}
