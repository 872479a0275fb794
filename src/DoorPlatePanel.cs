/*
 * Handles a door plate. For a single house it opens the member list, or a moving offer when no
 * leader lives there; for several houses it opens a list panel that calls back into HouseInfo. The
 * moving offer checks eligibility and money, then asks for confirmation twice before changing the
 * player's house, saving and entering the new area. Animals are paused in Etc mode while the panel
 * is in use.
 */
using UnityEngine;

public class DoorPlatePanel : AbstractPanel {
	
	private enum MovingErrorCode {
		OK,
		Minor,
		NoPrivilege,
		SpecialHouse,
		Fountain,
		Castle,
		Farmer,
		Gunner,
	}
	
	ZoneDoorPlate doorPlate;
	
	public ZoneDoorPlate DoorPlate {
		get {
			return doorPlate;
		}
	}
	
	int currentIndex;
	
	AreaName movingArea;
	int movingPrice;
	
	/// <summary>
	/// True when the plate covers more than one house; in that case back buttons leave this panel
	/// open so the house list stays usable.
	/// </summary>
	bool isHousingComplex {
		get {
			return doorPlate.TargetHouses.Length > 1;
		}
	}
	
	public void Initialize(ZoneDoorPlate doorPlate) {
		initialize();
		
		// A missing or empty plate returns before the pause, so no animals are paused for it.
		if (doorPlate != null && doorPlate.TargetHouses != null && doorPlate.TargetHouses.Length > 0) {
			this.doorPlate = doorPlate;
			this.doorPlate.Reload();
			if (isHousingComplex) {
				openHousingComplexListPanel();
			} else {
				HouseInfo(0);
			}
		} else {
			return;
		}
		
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
	}
	
	protected override void addMaskCollider() {
		// mask面をタッチ判定させない
	}
	
	public override void Close() {
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		base.Close();
	}
	
	// 入場
	public void ChangeArea(AreaName areaName) {
		// Resumes animals before the area change rather than leaving that to Close.
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		WorldData.PlayerData.ChangeCurrentArea(areaName, true);
	}
	
	void openHousingComplexListPanel() {
		Root.AddHouseListPanel(this);
	}
	
	// 住人情報パネル
	public void HouseInfo(int index = 0) {
		// Remembers the index so openMovingPanel later offers the same house. A house with a
		// leader shows its members; one without goes straight to the moving offer.
		currentIndex = index;
		
		HumanData leaderHuman = doorPlate.GetLeader(index);
		if (leaderHuman != null) {
			Root.AddHouseMemberListPanel(doorPlate, index, houseMemberListPanelClosed);
		} else {
			openMovingPanel();
		}
	}
	
	public void houseMemberListPanelClosed() {
		// For a single house, this panel closes along with the member list; in a complex it stays
		// so another house can be chosen.
		if (!isHousingComplex) {
			Close();
		}
	}

	string homeAreaText {
		get {
			return AreaData.GetAreaName(playerData.HomeArea);
		}
	}

	string movingAreaText {
		get {
			return AreaData.GetAreaName(movingArea);
		}
	}
	
	string movingPriceText {
		get {
			// Grouped thousands: 12345 gives "12,345".
			return movingPrice.ToString("#,0");
		}
	}
	
	string moneyText {
		get {
			return playerData.Money.ToString("#,0");
		}
	}
	
	string movedMoneyText {
		get {
			return (playerData.Money - movingPrice).ToString("#,0");
		}
	}

	static string getMovingErrorText(MovingErrorCode code) {
		switch (code) {
		case MovingErrorCode.Minor: return SystemText.MovingErrorMinor.GetText();
		case MovingErrorCode.NoPrivilege: return SystemText.MovingErrorNoPrivilege.GetText();
		case MovingErrorCode.SpecialHouse: return SystemText.MovingErrorSpecialHouse.GetText();
		case MovingErrorCode.Fountain: return SystemText.MovingErrorFountain.GetText();
		case MovingErrorCode.Castle: return SystemText.MovingErrorCastle.GetText();
		case MovingErrorCode.Farmer: return SystemText.MovingErrorFarmer.GetText();
		case MovingErrorCode.Gunner: return SystemText.MovingErrorGunner.GetText();
		}
		return null;
	}

	/// <summary>
	/// Checks run in order and the first failure wins: not adult, no moving privilege, a price of 0
	/// for the target area, then a locked home category. It returns OK only when all of them pass.
	/// </summary>
	MovingErrorCode checkMovingError {
		get {
			if (!playerData.IsAdult) { return MovingErrorCode.Minor; }
			if (!playerData.TestHouseMovingPrivilege()) { return MovingErrorCode.NoPrivilege; }
			if (AreaData.HomePrice(movingArea, playerData) == 0) { return MovingErrorCode.SpecialHouse; }
			switch (AreaData.IsUnlockedHouse(playerData, movingArea)) {
			case AreaData.HomeCategory.Fountain: return MovingErrorCode.Fountain;
			case AreaData.HomeCategory.Castle: return MovingErrorCode.Castle;
			case AreaData.HomeCategory.Farmer: return MovingErrorCode.Farmer;
			case AreaData.HomeCategory.Gunner: return MovingErrorCode.Gunner;
			}
			return MovingErrorCode.OK;
		}
	}

	// 引越しパネル
	void openMovingPanel() {
		// The target house and its price are recomputed from currentIndex on each call, so
		// returning from the confirmation shows fresh values.
		movingArea = doorPlate.GetTargetHouse(currentIndex);
		movingPrice = AreaData.HomePrice(movingArea, playerData);
		
		MovingErrorCode error = checkMovingError;
		bool enabledMoving = error == MovingErrorCode.OK;
		bool enoughMoney = playerData.Money >= movingPrice;

		string message;

		if (enabledMoving) {
			// When moving is allowed, the message shows the price, a confirm or money-shortage
			// line, and the player's money, wrapped in red colour tags when it is short.
			message = string.Format(SystemText.MovingConfirmFormat.GetText(), movingPriceText, enoughMoney ? SystemText.MovingOKConfirm.GetText() : SystemText.WarningMoneyShortage.GetText(), enoughMoney ? moneyText : "[ff0000]" + moneyText + "[-]");
		} else {
			message = getMovingErrorText(error);
		}
		
		// Only an allowed move with enough money offers the Moving button; every other case gets a
		// Back button alone.
		if (enabledMoving && enoughMoney) {
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message,
				new AlertPanel.ButtonParam[] {
				new AlertPanel.ButtonParam(SystemText.Back.GetText(), gameObject, "movingBackButtonClick", true, AtlasImage.button_foot_green),
				new AlertPanel.ButtonParam(SystemText.Moving.GetText(), gameObject, "movingBuyButtonClick", true, AtlasImage.button_foot_green) }, movingAreaText);
		} else {
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message,
				new AlertPanel.ButtonParam(SystemText.Back.GetText(), gameObject, "movingBackButtonClick", true, AtlasImage.button_foot_green), movingAreaText);
		}
	}
	
	void movingBackButtonClick() {
		playSE("se_cancel");
		if (!isHousingComplex) {
			Close();
		}
	}
	
	void movingBuyButtonClick() {
		string message = string.Format(SystemText.MovingBuyConfirmFormat.GetText(), homeAreaText, movingAreaText, moneyText, movedMoneyText);
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message,
			new AlertPanel.ButtonParam[] {
			new AlertPanel.ButtonParam(SystemText.Quit.GetText(), gameObject, "confirmNoButtonClick", true, AtlasImage.button_foot_green),
			new AlertPanel.ButtonParam(SystemText.Moving.GetText(), gameObject, "confirmYesButtonClick", true, AtlasImage.button_foot_green) });
		
		playSE("se_ok");
	}
	
	void confirmYesButtonClick() {
		// isSpecialHouse describes the house being left: it is true when the current home area has
		// a price of 0. It is taken before ChangeNewHouse replaces the home.
		bool isSpecialHouse = false;
		{
			HumanData pc = WorldData.PlayerData;
			if (pc != null && AreaData.HomePrice(pc.HomeArea, pc) == 0) {
				isSpecialHouse = true;
			}
		}
		
		playerData.ChangeNewHouse(movingArea, isSpecialHouse);
		
		// セーブ
		WorldData.SavePC(false, true);
		
		// Shows the latest telop message as the outcome; its OK button moves the player into the
		// new area.
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, WorldData.TelopMessages.GetLastMessage,
			new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "confirmAlertOKButtonClick", true, AtlasImage.button_foot_green));
		
		playSE("se_ok");
	}
	
	void confirmAlertOKButtonClick() {
		playSE("se_ok");
		ChangeArea(movingArea);
	}
	
	void confirmNoButtonClick() {
		playSE("se_cancel");
		// Declining the final confirmation returns to the moving offer rather than closing.
		openMovingPanel();
	}
}
