/*
 * Runs the settings panel. It loads the volume, animation and name-plate settings from the local
 * save data into its controls, and writes each change straight back into that data. When the panel
 * closes, it writes the local save once if anything changed. While the panel is open, animals are
 * paused in Config mode, and Close resumes them. It also drives a server save that can be followed
 * by logout: a confirmation alert, a guest-account warning check, a possible tutorial step, a
 * local save and then the server save. The server save's callbacks either report the result or
 * start a logout request, which Update polls until it finishes.
 */
using System;
using UnityEngine;

public class ConfigPanel : AbstractPanel
{
	/// <summary>
	/// Set by slider or pull-down changes, and by the toggles at Close. It decides whether Close or
	/// startSave writes the local save, and it is cleared after each write so the same changes are
	/// not written twice.
	/// </summary>
	bool changeFlag;

	public ConfigSettingsToggle ExploreAnimationToggle;
	public ConfigSettingsToggle BattleAnimationToggle;
	public UISlider BGMVolumeSlider;
	public UILabel BGMVolumeLabel;
	public UISlider SEVolumeSlider;
	public UILabel SEVolumeLabel;
	public UIPopupList NamePlatePullDown;
	
	void Update()
	{
		// Polls the pending logout request every frame; it does nothing until logout has created
		// one.
		waitLogoutProc();
	}
	
	/// <summary>
	/// A non-null title adds the shared header parts, and closeDelegate is stored for the base
	/// panel. The Config-mode pause at the end must be matched by the resume in Close.
	/// </summary>
	public void Initialize(string title = null, CloseDelegate closeDelegate = null) {
		if (title != null) { addCommonParts(title, true, true); }
		initialize();
		
		this.closeDelegate = closeDelegate;

		changeFlag = false;
		
		if (BGMVolumeSlider != null) {
			BGMVolumeSlider.value = GameSystem.Instance.SaveDataInfo.VolumeBGM;
		}
		
		updateBGMVolumeLabel();

		if (SEVolumeSlider != null) {
			SEVolumeSlider.value = GameSystem.Instance.SaveDataInfo.VolumeSE;
		}

		updateSEVolumeLabel();
		
		if (ExploreAnimationToggle != null) {
			// Reflesh marks the toggle for the saved mode as the one starting active.
			ExploreAnimationToggle.Reflesh();
		}

		if (BattleAnimationToggle != null) {
			BattleAnimationToggle.Reflesh();
		}

		initializeNamePlatePullDown();

		WorldData.PauseAllAnimals(WorldData.PauseMode.Config);

		// ここで特殊なダスト生成物を削除
		WorldData.DropData.CleanupDustFood();
	}

	/// <summary>
	/// Toggle edits do not set changeFlag directly, so they are folded in here before deciding
	/// whether to write the local save. Animals are resumed before the base close runs.
	/// </summary>
	public override void Close() {
		if (!changeFlag) {
			if (ExploreAnimationToggle != null && ExploreAnimationToggle.IsChanged) {
				changeFlag = true;
			}
			if (BattleAnimationToggle != null && BattleAnimationToggle.IsChanged) {
				changeFlag = true;
			}
		}

		if (changeFlag) {
			changeFlag = false;
			GameSystem.Instance.WriteLocalSaveData();
		}
		
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Config);

		base.Close();
	}

	public void OnValueChangeBGMVolumeSlider() {
		if (BGMVolumeSlider != null) {
			// The value goes straight into the save data, and ChangeVolumeBGM is then called so
			// the new volume is heard while the slider moves.
			GameSystem.Instance.SaveDataInfo.VolumeBGM = BGMVolumeSlider.value;
			GameSystem.Instance.AudioManager.ChangeVolumeBGM();
			changeFlag = true;
		}

		updateBGMVolumeLabel();
	}

	void updateBGMVolumeLabel() {
		if (BGMVolumeLabel != null) {
			// Shows the volume as a whole percent, truncated: 0.75 gives "75" and 0.999 gives
			// "99".
			BGMVolumeLabel.text = ((int)(GameSystem.Instance.SaveDataInfo.VolumeBGM * 100)).ToString();
		}
	}

	public void OnValueChangeSEVolumeSlider() {
		if (SEVolumeSlider != null) {
			GameSystem.Instance.SaveDataInfo.VolumeSE = SEVolumeSlider.value;
			changeFlag = true;
		}

		updateSEVolumeLabel();
	}

	void updateSEVolumeLabel() {
		if (SEVolumeLabel != null) {
			SEVolumeLabel.text = ((int)(GameSystem.Instance.SaveDataInfo.VolumeSE * 100)).ToString();
		}
	}

	void initializeNamePlatePullDown() {
		if (NamePlatePullDown != null) {
			// Rebuilds the list from every ShowCategory value in enum order, using each value's
			// display text. The saved category's text becomes the selected value; if none matches,
			// the selection is left as it was.
			NamePlatePullDown.items.Clear();

			NamePlateCell.ShowCategory nowCategory = GameSystem.Instance.SaveDataInfo.NamePlateCategory;

			foreach (NamePlateCell.ShowCategory cat in Enum.GetValues(typeof(NamePlateCell.ShowCategory))) {
				string text = NamePlateCell.GetShowCategoryText(cat);
				NamePlatePullDown.items.Add(text);
				if (cat == nowCategory) { NamePlatePullDown.value = text; }
			}
		}
	}

	/// <summary>
	/// Maps the selected text back to its category by comparing it with each category's display
	/// text. With no pull-down, no selection or no match, it returns All.
	/// </summary>
	NamePlateCell.ShowCategory namePlatePullDownValue {
		get {
			if (NamePlatePullDown != null && NamePlatePullDown.value != null) {
				string value = NamePlatePullDown.value;

				foreach (NamePlateCell.ShowCategory cat in Enum.GetValues(typeof(NamePlateCell.ShowCategory))) {
					string text = NamePlateCell.GetShowCategoryText(cat);
					if (value.Equals(text)) { return cat; }
				}
			}
			return NamePlateCell.ShowCategory.All;
		}
	}

	public void OnValueChangeNamePlatePullDown() {
		// Only a different category is written and marks the panel changed; the input sound plays
		// either way.
		if (GameSystem.Instance.SaveDataInfo.NamePlateCategory != namePlatePullDownValue) {
			GameSystem.Instance.SaveDataInfo.NamePlateCategory = namePlatePullDownValue;

			changeFlag = true;
		}
		
		playSE("se_input");
	}
	
	public void PullDownButtonClick() {
		playSE("se_node");
	}
	
	void startServerSave() {
		startSaveServer(false);
	}
		
	void startServerSaveAndLogout() {
		startSaveServer(true);
	}

	/// <summary>
	/// Clears any earlier logout state before each attempt. When the tutorial call returns true,
	/// startSave is handed to that call instead of being called here.
	/// </summary>
	void startSaveServer(bool isLogout) {
		waitLogout = false;
		requestLogout = null;
		
		this.isLogout = isLogout;

		if (WorldData.TutorialInfo.Panel(WorldData.PlayerData, 
				TutorialData.ID.SaveServer, startSave) == true) {
		} else {
			startSave();
		}
	}

	bool waitLogout;
	bool isLogout;
	LogoutRequest requestLogout;

	/// <summary>
	/// While any HTTP communication is running, the request is left alone. Once it reports
	/// finished, the wait ends and the request is dropped, so a later logout can create a new one.
	/// </summary>
	void waitLogoutProc() {
		if (waitLogout && requestLogout != null) {
			if (GameSystem.Instance.HttpManager.IsCommunication) {
				return;
			}
			
			if (requestLogout.IsFinished) {
				waitLogout = false;

				if (requestLogout.IsError) {
				}
				
				requestLogout = null;
			}
		}
	}

	/// <summary>
	/// Pending local changes are written before the server save starts; cbSaveOk and cbSaveNg
	/// receive its outcome.
	/// </summary>
	void startSave() {
		if (changeFlag) {
			changeFlag = false;
			GameSystem.Instance.WriteLocalSaveData();
		}
		
		GameSystem.Instance.StartSaveProc(cbSaveOk, cbSaveNg, true, true);
	}

	// 通信によるセーブ成功
	void cbSaveOk() {
		// In the logout path, success leads on to the logout request instead of a success alert.
		if (isLogout) {
			logout();
		} else {
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.ServerSaveSuccess.GetText(),
				new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "CloseButtonClick", true, AtlasImage.button_foot_green));
		}
	}

	// 通信によるセーブ失敗
	void cbSaveNg() {
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.ServerSaveError.GetText(),
			new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "CloseButtonClick", true, AtlasImage.button_foot_green));
	}
	
	void logout() {
		// The waitLogout guard keeps a second call from creating another request while one is
		// pending.
		if (!waitLogout) {
			waitLogout = true;
			requestLogout = new LogoutRequest(onFinishLogoutRequest, onErrorLogoutRequest);
		}
	}
	
	void onFinishLogoutRequest(HttpRequest req) {
		// Its button calls nextButtonClick, which returns to the title.
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.LogoutSuccess.GetText(),
			new AlertPanel.ButtonParam(SystemText.GoNext.GetText(), gameObject, "nextButtonClick", true, AtlasImage.button_foot_green));
	}

	void onErrorLogoutRequest(HttpRequest req) {
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.ServerSaveError.GetText(),
			new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "CloseButtonClick", true, AtlasImage.button_foot_green));
	}

	void nextButtonClick() {
		playSE("se_ok");
		GameSystem.Instance.GoTitle();
	}
	
	public void LegalButtonClick() {
		Root.AddWebPanel(GameSystem.URLType.Regal, null);
		playSE("se_ok");
	}
	
	public void TermsOfServiceButtonClick() {
		Root.AddWebPanel(GameSystem.URLType.TermsOfService, null);
		playSE("se_ok");
	}

	public void ProductionStaffButtonClick() {
		Root.AddWebPanel(GameSystem.URLType.ProductionStaff, null);
		playSE("se_ok");
	}

	public void AccountButtonClick() {
		Root.AddAccountSettingPanel();
		playSE("se_ok");
	}
	
	/// <summary>
	/// The alert buttons name their handlers by string together with gameObject, so renaming those
	/// methods means changing these strings too.
	/// </summary>
	public void SaveServerButtonClick() {
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.ServerSaveConfirm.GetText(),
			new AlertPanel.ButtonParam[] {
			new AlertPanel.ButtonParam(SystemText.Back.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
			new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "saveServerOKButtonClick", true, AtlasImage.button_foot_green) } );

		playSE("se_ok");
	}
	
	void saveServerOKButtonClick() {
		if (WorldData.IsGuestAccount) {
			// A guest sees the warning only when more than one day has passed since
			// guestAccountWarningDate. Either answer stamps the current time, so it appears at
			// most once per day. Without the warning, the save starts at once.
			if (guestAccountWarningDate.AddDays(1).Ticks < GameSystem.Instance.GetNowDateTime.Ticks) {
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.ServerSaveGuestWarning.GetText(),
					new AlertPanel.ButtonParam[] {
						new AlertPanel.ButtonParam(SystemText.Later.GetText(), gameObject, "saveServerGuestWarningLaterButtonClick", true, AtlasImage.button_foot_green),
						new AlertPanel.ButtonParam(SystemText.ToSet.GetText(), gameObject, "saveServerGuestWarningToSetButtonClick", true, AtlasImage.button_foot_green) } );
			} else {
				startServerSave();
			}
		} else {
			startServerSave();
		}

		playSE("se_ok");
	}

	void saveServerGuestWarningLaterButtonClick() {
		playSE("se_ok");
		guestAccountWarningDate = GameSystem.Instance.GetNowDateTime;
		startServerSave();
	}

	void saveServerGuestWarningToSetButtonClick() {
		playSE("se_ok");
		guestAccountWarningDate = GameSystem.Instance.GetNowDateTime;
		// The server save is passed to the account setting panel to run from there instead of
		// starting now.
		Root.AddAccountSettingPanel(startServerSave);
	}
	
	/// <summary>
	/// Static, so the last warning time is shared by every panel and kept across openings. It
	/// starts at a fixed early time.
	/// </summary>
	static DateTime guestAccountWarningDate = new DateTime(2014, 1, 1, 0, 0, 0);

	public void LogoutButtonClick() {
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemText.LogoutConfirm.GetText(),
			new AlertPanel.ButtonParam[] {
			new AlertPanel.ButtonParam(SystemText.Back.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
			new AlertPanel.ButtonParam(SystemText.OK.GetText(), gameObject, "logoutOKButtonClick", true, AtlasImage.button_foot_green) } );

		playSE("se_ok");
	}

	void logoutOKButtonClick() {
		// Logout always goes through a server save first; logout is only started from cbSaveOk.
		startServerSaveAndLogout();
		playSE("se_ok");
	}

	public void NicknameSettingButtonClick() {
		playSE("se_ok");
		Root.AddNicknameSettingPanel();
	}
}

/// <summary>
/// Keeps one animation mode from the save data as a choice among the Checks toggles, where toggle
/// index i stands for mode value i.
/// </summary>
public class ConfigSettingsToggle : MonoBehaviour {
	public enum SettingsType {
		ExploreAnimation,
		BattleAnimation,
	}

	public SettingsType Type;
	
	public UIToggle[] Checks;

	bool isChanged;

	/// <summary>
	/// Reads or writes the save-data mode chosen by Type. Any Type other than ExploreAnimation uses
	/// the battle mode.
	/// </summary>
	int currentMode {
		get {
			switch (Type) {
			case SettingsType.ExploreAnimation: return (int)GameSystem.Instance.SaveDataInfo.ExploreAnimationMode;
			case SettingsType.BattleAnimation: default: return (int)GameSystem.Instance.SaveDataInfo.BattleAnimationMode;
			}
		}
		set {
			switch (Type) {
			case SettingsType.ExploreAnimation: GameSystem.Instance.SaveDataInfo.ExploreAnimationMode = (GameSystem.LocalSaveData.AnimationMode)value; break;
			case SettingsType.BattleAnimation: default: GameSystem.Instance.SaveDataInfo.BattleAnimationMode = (GameSystem.LocalSaveData.AnimationMode)value; break;
			}
		}
	}

	public bool IsChanged {
		get {
			return isChanged;
		}
	}
	
	/// <summary>
	/// Marks as starting active only the toggle whose index equals the saved mode. All of this
	/// component's toggles go into one group numbered Type plus one, so the two settings use
	/// separate groups and neither uses group 0, which UIToggle treats as ungrouped.
	/// </summary>
	public void Reflesh() {
	    for (int i = 0; i < Checks.Length; i++) {
	        UIToggle toggle = Checks[i];
	        if (toggle != null) {
	            toggle.startsActive = (i == currentMode);
	            toggle.group = (int)Type + 1;
	        }
	    }
	}

	/// <summary>
	/// Each Check button sets its fixed mode (0, 1 or 2); clicking the mode already chosen changes
	/// nothing and plays no sound. Once set, isChanged stays set, and ConfigPanel.Close reads it.
	/// </summary>
	public void Check1ButtonClick(){
		if (currentMode != 0) {
			currentMode = 0;
			isChanged = true;
			GameSystem.Instance.AudioManager.PlaySE("se_switch");
		}
	}

	public void Check2ButtonClick(){
		if (currentMode != 1) {
			currentMode = 1;
			isChanged = true;
			GameSystem.Instance.AudioManager.PlaySE("se_switch");
		}
	}

	public void Check3ButtonClick(){
		if (currentMode != 2) {
			currentMode = 2;
			isChanged = true;
			GameSystem.Instance.AudioManager.PlaySE("se_switch");
		}
	}
}
