/*
 * Acts as the UI root for area scenes and is the one place where their panels are created. Every
 * Add method follows one pattern: AddPanel<T> creates the panel, Initialize runs only if creation
 * returned non-null, and objectOf turns the possibly null panel into the GameObject returned to
 * the caller. The main, talk and battle-result panels are also kept in fields so other code can
 * reach them. Notices and button animations are forwarded to the main panel and silently dropped
 * before it exists. Update advances procNowLoading every frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 町や家のエリアのUIルート. AreaController が "UI Root" に付ける.
/// </summary>
public class AreaRoot : AbstractRoot {

	/// <summary>
	/// 乗り換えの理由
	/// </summary>
	public enum SwapPlayerMode {
		/// <summary>
		/// Converted to SwapPlayerPanel.Mode by numeric value, so this order (Admission 0,
		/// Graduation 1, Talk 2) must match that enum; reordering either one changes which mode the
		/// panel receives.
		/// </summary>
		Admission,
		Graduation,
		Talk,
	}

	/// <summary>
	/// Created once by AddMainPanel and not replaced afterwards; the forwarders below check it for
	/// null.
	/// </summary>
	private AreaMainPanel mainPanel = null;
	/// <summary>
	/// Overwritten on every AddTalkPanel call, so it refers to the most recently created talk
	/// panel, or to null if that creation failed.
	/// </summary>
	private TalkPanel talkPanel = null;
	/// <summary>
	/// Set by AddBattleResultExpPanel; nothing in this class clears it.
	/// </summary>
	private BattleResultExpPanel battleResultExpPanel = null;

	/// <summary>
	/// 現在のエリアのUIルート(エリア以外では null)
	/// </summary>
	public static AreaRoot FindAreaRoot() {
		// The as cast yields null when Find returns null or a root of another type, which lets
		// callers test whether they are in an area.
		return Find() as AreaRoot;
	}

	private void Update() {
		// Runs every frame while this root exists.
		procNowLoading();
	}

	/// <summary>
	/// 町のメイン画面
	/// </summary>
	public AreaMainPanel MainPanel {
		get { return mainPanel; }
	}

	/// <summary>
	/// プレイヤーの名前プレート
	/// </summary>
	public PlayerNamePlateCell PlayerNamePlate {
		// Null until AddMainPanel has created the main panel.
		get { return (mainPanel != null) ? mainPanel.PlayerNamePlate : null; }
	}

	/// <summary>
	/// 表示中の会話パネル
	/// </summary>
	public TalkPanel TalkPanel {
		get { return talkPanel; }
	}

	public bool IsOpenBattleResultExpPanel {
		// True once AddBattleResultExpPanel has stored a panel, until that reference compares
		// equal to null.
		get { return battleResultExpPanel != null; }
	}

	public void ShowMicroAlert(string message) {
		// Messages sent before AddMainPanel are lost rather than buffered.
		if(mainPanel != null) {
			mainPanel.ShowMicroAlert(message);
		}
	}

	/// <summary>
	/// アイテムを手に入れたことを表示
	/// </summary>
	public void ShowItemGet(ItemData item) {
		// The item's name fills the placeholder of the localized text; a null item throws
		// NullReferenceException here.
		ShowMicroAlert(string.Format(SystemText.ItemGetSingle.GetText(), item.Name));
	}

	public void StartBoostAnimation() {
		if(mainPanel != null) {
			mainPanel.StartBoostAnimation();
		}
	}

	public void StartMisisonProgressAnimation() {
		if(mainPanel != null) {
			mainPanel.StartMisisonProgressAnimation();
		}
	}

	public void AddMainPanel() {
		// Guarded so repeated calls keep the first main panel instead of adding another. If
		// creation fails the field stays null, and a later call tries again.
		if(mainPanel == null) {
			mainPanel = AddPanel<AreaMainPanel>();
			if(mainPanel != null) {
				mainPanel.Initialize();
			}
		}
	}

	public GameObject AddTalkPanel(AnimalData right, AnimalData left) {
		// Each call adds a new panel even if one is already open; right and left are passed to
		// Initialize in that order.
		talkPanel = AddPanel<TalkPanel>();
		if(talkPanel != null) {
			talkPanel.Initialize(right, left);
		}
		return objectOf(talkPanel);
	}

	public GameObject AddEventPanel() {
		EventPanel panel = AddPanel<EventPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddBattleResultExpPanel(AreaController controller) {
		// The field is assigned before Initialize, so code run during Initialize already sees
		// IsOpenBattleResultExpPanel as true.
		battleResultExpPanel = AddPanel<BattleResultExpPanel>();
		if(battleResultExpPanel != null) {
			battleResultExpPanel.Initialize(controller);
		}
		return objectOf(battleResultExpPanel);
	}

	public GameObject AddDoorPlatePanel(ZoneDoorPlate doorPlate) {
		DoorPlatePanel panel = AddPanel<DoorPlatePanel>();
		if(panel != null) {
			panel.Initialize(doorPlate);
		}
		return objectOf(panel);
	}

	public GameObject AddMapPanel() {
		MapPanel panel = AddPanel<MapPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddSwapPlayerPanel(SwapPlayerMode mode, HumanData newPC) {
		SwapPlayerPanel panel = AddPanel<SwapPlayerPanel>();
		if(panel != null) {
			// The cast is by number; see SwapPlayerMode for the ordering rule.
			panel.Initialize((SwapPlayerPanel.Mode)mode, newPC);
		}
		return objectOf(panel);
	}

	public GameObject AddNameInputPanel(NameInputPanel.Modes mode, string defaultName, string message, string title, NameInputPanel.FinishDelegate finishDelegate) {
		// The mode, texts and finish delegate go to Initialize unchanged, and this root keeps no
		// reference to the panel.
		NameInputPanel panel = AddPanel<NameInputPanel>();
		if(panel != null) {
			panel.Initialize(mode, defaultName, message, title, finishDelegate);
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// メイン画面のメニュー
	//------------------------------------------------------------------------------------------

	public GameObject AddItemBagPanel() {
		// Menu panels in this section are opened by the matching AreaMainPanel handlers, which
		// check isEnableButtons before calling.
		ItemBagPanel panel = AddPanel<ItemBagPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddInfoMenuPanel() {
		InfoMenuPanel panel = AddPanel<InfoMenuPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddShopMenuPanel() {
		ShopMenuPanel panel = AddPanel<ShopMenuPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddConfigPanel() {
		ConfigPanel panel = AddPanel<ConfigPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddFriendListPanel(HumanData humanData) {
		// The main screen passes its playerData here.
		FriendListPanel panel = AddPanel<FriendListPanel>();
		if(panel != null) {
			panel.Initialize(humanData);
		}
		return objectOf(panel);
	}

	public GameObject AddHumanListPanel(List<HumanData> humans, string title) {
		// The caller supplies both the list and the title; the main screen passes
		// WorldData.GetHumans() with the People text.
		HumanListPanel panel = AddPanel<HumanListPanel>();
		if(panel != null) {
			panel.Initialize(humans, title);
		}
		return objectOf(panel);
	}

	public GameObject AddMissionListPanel(AbstractPanel.CloseDelegate closeDelegate = null) {
		// closeDelegate defaults to null, and the main screen opens this panel without one.
		MissionListPanel panel = AddPanel<MissionListPanel>();
		if(panel != null) {
			panel.Initialize(closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddAchievementListPanel() {
		AchievementListPanel panel = AddPanel<AchievementListPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddKingdomRankingPanel(KingdomRankingPanel.Tab tab) {
		// The tab chooses the starting page; the main screen opens it on Money.
		KingdomRankingPanel panel = AddPanel<KingdomRankingPanel>();
		if(panel != null) {
			panel.Initialize(tab);
		}
		return objectOf(panel);
	}

	public GameObject AddDungeonAutoMoveListPanel(AbstractPanel.CloseDelegate closeDelegate = null) {
		DungeonAutoMoveListPanel panel = AddPanel<DungeonAutoMoveListPanel>();
		if(panel != null) {
			panel.Initialize(closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddLimitedEventAutoMoveListPanel(MasterLimitedEvent limitedEvent) {
		// The main screen calls this only with a non-null record fetched at click time.
		LimitedEventAutoMoveListPanel panel = AddPanel<LimitedEventAutoMoveListPanel>();
		if(panel != null) {
			panel.Initialize(limitedEvent);
		}
		return objectOf(panel);
	}

	public GameObject AddMigrantCharacterListPanel() {
		MigrantCharacterListPanel panel = AddPanel<MigrantCharacterListPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddMigrantPasswordInputPanel() {
		MigrantPasswordInputPanel panel = AddPanel<MigrantPasswordInputPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddMigrantPasswordIssueListPanel() {
		MigrantPasswordIssueListPanel panel = AddPanel<MigrantPasswordIssueListPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// ゾーンの行動
	//------------------------------------------------------------------------------------------

	public GameObject AddBookListPanel() {
		// Panels from here on keep no reference in this root, so only the returned GameObject
		// identifies the panel just opened.
		BookListPanel panel = AddPanel<BookListPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddKnightsMenuPanel() {
		KnightsMenuPanel panel = AddPanel<KnightsMenuPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddStrikersMenuPanel() {
		StrikersMenuPanel panel = AddPanel<StrikersMenuPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddGunnersMenuPanel() {
		GunnersMenuPanel panel = AddPanel<GunnersMenuPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddFarmersMenuPanel() {
		FarmersMenuPanel panel = AddPanel<FarmersMenuPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddSchoolMenuPanel() {
		SchoolMenuPanel panel = AddPanel<SchoolMenuPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddParliamentaryPanel() {
		ParliamentaryPanel panel = AddPanel<ParliamentaryPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddGossipMenuPanel() {
		GossipMenuPanel panel = AddPanel<GossipMenuPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddGibbleListPanel() {
		GibbleListPanel panel = AddPanel<GibbleListPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddKnightReceiptPanel() {
		KnightReceiptPanel panel = AddPanel<KnightReceiptPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddGunnerReceiptPanel() {
		GunnerReceiptPanel panel = AddPanel<GunnerReceiptPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddRegisterPanel() {
		RegisterPanel panel = AddPanel<RegisterPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	/// <summary>
	/// Like the mission list, closeDelegate is optional and null by default.
	/// </summary>
	public GameObject AddWeddingReservationPanel(AbstractPanel.CloseDelegate closeDelegate = null) {
		WeddingReservationPanel panel = AddPanel<WeddingReservationPanel>();
		if(panel != null) {
			panel.Initialize(closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddCostumeGachaPanel() {
		CostumeGachaPanel panel = AddPanel<CostumeGachaPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddFightGachaPanel() {
		FightGachaPanel panel = AddPanel<FightGachaPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddIncubatorPanel() {
		IncubatorPanel panel = AddPanel<IncubatorPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddFarmPlateListPanel() {
		FarmPlateListPanel panel = AddPanel<FarmPlateListPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddWeaponFusionPanel() {
		WeaponFusionPanel panel = AddPanel<WeaponFusionPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddWeaponRecycleListPanel(AbstractPanel.CloseDelegate closeDelegate = null) {
		// The optional closeDelegate is forwarded as given, null included.
		WeaponRecycleListPanel panel = AddPanel<WeaponRecycleListPanel>();
		if(panel != null) {
			panel.Initialize(closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddItemDeliveryListPanel(ItemPointType pointType, ItemDeliveryListPanel.DeliveryDelegate deliveryDelegate) {
		// pointType and deliveryDelegate reach Initialize unchanged.
		ItemDeliveryListPanel panel = AddPanel<ItemDeliveryListPanel>();
		if(panel != null) {
			panel.Initialize(pointType, deliveryDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddDeliveryResultPanel(HumanData.ResultDelivery result, int local, int total) {
		// result, local and total are passed through unchanged and in that order.
		DeliveryResultPanel panel = AddPanel<DeliveryResultPanel>();
		if(panel != null) {
			panel.Initialize(result, local, total);
		}
		return objectOf(panel);
	}

	public GameObject AddFishingRankingListPanel(FishingCompetition.FishInfo info) {
		FishingRankingListPanel panel = AddPanel<FishingRankingListPanel>();
		if(panel != null) {
			panel.Initialize(info);
		}
		return objectOf(panel);
	}

	public GameObject AddFishingActionPanel(FishingData fishingData) {
		FishingActionPanel panel = AddPanel<FishingActionPanel>();
		if(panel != null) {
			panel.Initialize(fishingData);
		}
		return objectOf(panel);
	}

	public GameObject AddDropItemBuyPanel(DropData.DropInfo info, DropItemBuyPanel.BuyDelegate buyDelegate) {
		// The drop info and buy callback are forwarded as given; this root does not call the
		// delegate itself.
		DropItemBuyPanel panel = AddPanel<DropItemBuyPanel>();
		if(panel != null) {
			panel.Initialize(info, buyDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddSeedItemListPanel(GardenType type, ItemSelectListPanel.UseDelegate useDelegate) {
		SeedItemListPanel panel = AddPanel<SeedItemListPanel>();
		if(panel != null) {
			panel.Initialize(type, useDelegate);
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// 行事
	//------------------------------------------------------------------------------------------

	public GameObject AddVoteListPanel(List<HumanData> members, VoteListPanel.VoteDelegate voteDelegate, AbstractPanel.CloseDelegate closeDelegate) {
		// Panels in this section receive the caller's delegates, and this root only forwards them
		// to Initialize, with closeDelegate required rather than optional.
		VoteListPanel panel = AddPanel<VoteListPanel>();
		if(panel != null) {
			panel.Initialize(members, voteDelegate, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddPolicySelectPanel(AbstractPanel.CloseDelegate closeDelegate) {
		PolicySelectPanel panel = AddPanel<PolicySelectPanel>();
		if(panel != null) {
			panel.Initialize(closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddPolicyApprovalOrDisapprovalPanel(PolicyApprovalOrDisapprovalPanel.VoteDelegate voteDelegate, AbstractPanel.CloseDelegate closeDelegate) {
		PolicyApprovalOrDisapprovalPanel panel = AddPanel<PolicyApprovalOrDisapprovalPanel>();
		if(panel != null) {
			panel.Initialize(voteDelegate, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddMatchPreparePanel(AbstractPanel.CloseDelegate startDelegate) {
		MatchPreparePanel panel = AddPanel<MatchPreparePanel>();
		if(panel != null) {
			panel.Initialize(startDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddHouseSelectListPanel(List<AreaName> houses, HouseSelectListPanel.FinishDelegate finishDelegate, string message, HumanData male, HumanData female) {
		// houses, finishDelegate, message, male and female are forwarded in the same order they
		// arrive.
		HouseSelectListPanel panel = AddPanel<HouseSelectListPanel>();
		if(panel != null) {
			panel.Initialize(houses, finishDelegate, message, male, female);
		}
		return objectOf(panel);
	}

	public GameObject AddMarriageFamilyNameSelectPanel(HumanData male, HumanData female, MarriageFamilyNameSelectPanel.FinishDelegate finishDelegate) {
		MarriageFamilyNameSelectPanel panel = AddPanel<MarriageFamilyNameSelectPanel>();
		if(panel != null) {
			panel.Initialize(male, female, finishDelegate);
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// 期間限定イベント・PvP
	//------------------------------------------------------------------------------------------

	public GameObject AddLimitedEventPortalPanel(MasterLimitedEvent limitedEvent, LimitedEventPortalPanel.FinishDelegate finishDelegate) {
		LimitedEventPortalPanel panel = AddPanel<LimitedEventPortalPanel>();
		if(panel != null) {
			panel.Initialize(limitedEvent, finishDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddPvpPreparePanel(UserArenaData arenaData, PvpPreparePanel.PayDelegate payDelegate, AbstractPanel.CloseDelegate quitDelegate) {
		// payDelegate and quitDelegate are separate callbacks, both handed to Initialize as given.
		PvpPreparePanel panel = AddPanel<PvpPreparePanel>();
		if(panel != null) {
			panel.Initialize(arenaData, payDelegate, quitDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddPvpResultPanel(UserArenaData arenaData, AbstractPanel.CloseDelegate closeDelegate) {
		// The same arena data passed to the prepare panel can be passed here with a close
		// callback.
		PvpResultPanel panel = AddPanel<PvpResultPanel>();
		if(panel != null) {
			panel.Initialize(arenaData, closeDelegate);
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// 最期
	//------------------------------------------------------------------------------------------

	public GameObject AddPlayerLogPanel(AbstractPanel.CloseDelegate closeDelegate) {
		// Panels in this last section each take a single closeDelegate with no default value, so
		// every caller must pass one, even if it is null.
		PlayerLogPanel panel = AddPanel<PlayerLogPanel>();
		if(panel != null) {
			panel.Initialize(closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddHistoryLogPanel(AbstractPanel.CloseDelegate closeDelegate) {
		HistoryLogPanel panel = AddPanel<HistoryLogPanel>();
		if(panel != null) {
			panel.Initialize(closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddTheEndPanel(AbstractPanel.CloseDelegate closeDelegate) {
		TheEndPanel panel = AddPanel<TheEndPanel>();
		if(panel != null) {
			panel.Initialize(closeDelegate);
		}
		return objectOf(panel);
	}
}
