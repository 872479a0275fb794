/*
 * One row showing a party member's model, name and message after a stage or after the whole
 * dungeon. Messages come from the controller as a dictionary whose "face" entry sets the model's
 * expression and whose "msg" entry fills the label. The face is applied at once if the model is
 * already loaded, otherwise in the load callback. The keep toggle changes the stage message, so
 * toggling it rebuilds the message.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonThinkNextStageCell : AbstractListCell {

	public UILabel NameLabel;
	public UILabel MessageLabel;

	private PartyManager.PartyData.PartyMember partyMember;
	public PartyManager.PartyData.PartyMember PartyMember { get { return partyMember; } }
	private int face;

	private DungeonController controller { get { return DungeonController.Instance; } }

	public AnimalModelDrawer ModelDrawer { get { return GetComponent<AnimalModelDrawer>(); } }

	public bool IsInitialized { get { return partyMember != null;} }

	public void Initialize(PartyManager.PartyData.PartyMember partyMember) {
		// A null member hides the row and leaves IsInitialized false.
		if(partyMember != null) {
			this.partyMember = partyMember;

			AnimalModelDrawer amd = ModelDrawer;
			if(amd != null) {
				// Human drawers are loaded with the human data and other drawers with the animal
				// data; both use modelDrawerLoaded as the callback.
				HumanModelDrawer hmd = amd as HumanModelDrawer;
				if(hmd != null) {
					hmd.Initialize(partyMember.GetHuman, modelDrawerLoaded);
				} else {
					amd.Initialize(partyMember.GetData, modelDrawerLoaded);
				}
			}

			reflesh();

		} else {
			gameObject.SetActive(false);
		}

		// The reset goes through the property so the icon colour matches the state.
		IsKeep = false;
		if(KeepButton != null) {
			// Keeping is not offered once the dungeon is finished or at midnight.
			bool isActive = !controller.IsFinish && !WorldData.SaveData.Today.IsMidNight;
			KeepButton.gameObject.SetActive(isActive);
		}
	}

	private void reflesh() {
		Dictionary<string, object> dic;
		if(controller.IsFinish) {
			dic = controller.GetDungeonClearMessage(partyMember);
		} else {
			dic = controller.GetStageClearMessage(partyMember, isKeep);
		}

		if(dic != null) {
			if(dic.ContainsKey("face")) {
				// The face id is stored so that modelDrawerLoaded can apply it if the model
				// finishes loading after this point.
				face = UnityUtility.ParseInt((string)dic["face"]);
				HumanModelDrawer hmd = ModelDrawer as HumanModelDrawer;
				if(hmd != null && hmd.IsLoadedModel) {
					TalkData.ChangeFaceParts(hmd.HumanModel, partyMember.AppearanceData, partyMember.GetFacePartsType, face);
				}
			}

			if(NameLabel != null) {
				NameLabel.text = partyMember.FullName;
			}

			string msg = (dic.ContainsKey("msg") ? (string)dic["msg"] : null);
			if(MessageLabel != null) {
				MessageLabel.text = msg;
			}
		}
	}
	private void modelDrawerLoaded(AnimalModelDrawer amd) {
		if(amd != null) {
			amd.SetCameraTarget(amd.ModelFaceTarget);
			amd.StopMotion();

			HumanModelDrawer hmd = amd as HumanModelDrawer;
			if(hmd != null) {
				TalkData.ChangeFaceParts(hmd.HumanModel, partyMember.AppearanceData, partyMember.GetFacePartsType, face);
			}
		}
	}

	public bool IsKeep {
		get { return isKeep; }
		set {
			isKeep = value;
			if(KeepIcon != null){
				KeepIcon.color = (isKeep ? Color.white : Color.gray);
			}
		}
	}
	public UIButton KeepButton;
	public UISprite KeepIcon;
	private bool isKeep = false;
	public void KeepButtonClick() {
		playSE("se_ok");
		IsKeep = !IsKeep;
		// The stage-clear message depends on isKeep, so it is fetched again after every toggle.
		reflesh();
	}
}
