/*
 * Acts as the scene-wide UI root: it instantiates panel prefabs under itself, keeps a list of open
 * panels and gives each a stacking depth. Every Add...Panel factory goes through AddPanel.
 * AddPanel loads the prefab named after the component type, parents it, resets its transform and
 * appends it to the open-panel list before the caller's Initialize runs. GetBaseDepth reads that
 * list so each new panel sits in front of the others, while the loading overlay stays outside the
 * list at a fixed top depth. procNowLoading adds frame time and drives that overlay from the HTTP
 * manager's communication flag, and CloseEffectPanel keeps at most one slide-in effect open. Awake
 * registers the instance that Find returns, and OnDestroy clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// UIルート基底クラス. パネルを生成して表示順(depth)を管理する.
/// パネルは "Prefab/Panel/パネル名" から作られ, ルート直下に置かれる.
/// </summary>
public abstract class AbstractRoot : MonoBehaviour {

	/// <summary>
	/// アラートの種類
	/// </summary>
	public enum AlertType {
		Normal,
		Large,
		Small,
	}

	/// <summary>
	/// スライドイン演出の種類
	/// </summary>
	public enum SlideInEffectType {
		MissionComplete,
		EnemyEscape,
		BattleWin,
		BattleLose,
		WeaponFusion,
	}

	/// <summary>
	/// パーティクル付きスライドイン演出の種類
	/// </summary>
	public enum SlideInParticleEffectType {
		WeaponLevelUp,
	}

	// 文字色
	public static readonly Color DefaultTextColor = new Color(75f / 255f, 50f / 255f, 25f / 255f);
	/// <summary>
	/// Holds the same channels as DefaultTextColor written as a bracketed hex string (75, 50, 25
	/// are 4B, 32, 19), so changing one means changing the other to match.
	/// </summary>
	public static readonly string DefaultTextColorHex = "[4B3219]";
	public static readonly Color WarningTextColor = new Color(230f / 255f, 40f / 255f, 40f / 255f);
	/// <summary>
	/// Mirrors WarningTextColor in the same bracketed hex form (230, 40, 40 are E6, 28, 28); keep
	/// the pair in step.
	/// </summary>
	public static readonly string WarningTextColorHex = "[E62828]";
	public static readonly string TitleTextColorHex = "[FFFFFF]";
	// セル色
	public static readonly Color SelectedCellColor = new Color(1f, 0.9f, 0.6f);
	public static readonly Color CharacterSlotCellColor = new Color(0.8f, 0.9f, 1f);

	/// <summary>
	/// パネル毎の depth の間隔
	/// </summary>
	private const int depthStep = 10;
	/// <summary>
	/// ロード中パネルの depth (常に最前面)
	/// </summary>
	private const int nowLoadingDepth = 1000;
	/// <summary>
	/// 自動ロード表示の切り替えを待つ秒数(短い通信で点滅しないように)
	/// </summary>
	private const float autoNowLoadingDelay = 0.5f;

	/// <summary>
	/// Set by the most recent Awake and returned by Find; it goes back to null only when that same
	/// root is destroyed.
	/// </summary>
	private static AbstractRoot instance = null;

	/// <summary>
	/// 表示中のパネル(古い順)
	/// </summary>
	private List<GameObject> panels = new List<GameObject>();

	/// <summary>
	/// Filled lazily by initialize with the first Camera found on this object or its children; it
	/// stays null if there is none.
	/// </summary>
	private Camera uiCamera = null;
	/// <summary>
	/// Never assigned in this class; it stays null until a caller sets MainCamera.
	/// </summary>
	private Camera mainCamera = null;

	/// <summary>
	/// The single loading overlay, kept out of panels so it neither raises other panels' base depth
	/// nor is toggled by ActivePanels.
	/// </summary>
	private NowLoadingPanel nowLoadingPanel = null;
	/// <summary>
	/// Starts true, so procNowLoading manages the overlay until a caller switches it off.
	/// </summary>
	private bool autoNowLoading = true;
	/// <summary>
	/// Seconds of unbroken communication seen by procNowLoading; it resets to zero whenever
	/// communication stops or auto mode is off.
	/// </summary>
	private float communicationTime = 0f;

	/// <summary>
	/// The slide-in effect now shown, or null; both slide-in factories close it before they create
	/// a new one.
	/// </summary>
	private SlideInEffectPanel effectPanel = null;

	/// <summary>
	/// 現在のUIルートを返す
	/// </summary>
	public static AbstractRoot Find() {
		// Returns null before any root has run Awake and after the registered root is destroyed.
		return instance;
	}

	protected virtual void Awake() {
		// Overwrites any earlier registration, so when two roots are alive the newer one wins.
		instance = this;
		initialize();
	}

	protected virtual void OnDestroy() {
		// This check stops an older root's destruction from clearing a newer root that has
		// registered since.
		if(instance == this) {
			instance = null;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected virtual void initialize() {
		// The null guard lets a subclass set uiCamera before calling the base method without the
		// value being replaced.
		if(uiCamera == null) {
			uiCamera = GetComponentInChildren<Camera>();
		}
	}

	/// <summary>
	/// UIカメラ
	/// </summary>
	public Camera Camera {
		get { return uiCamera; }
	}

	/// <summary>
	/// 3D表示のカメラ
	/// </summary>
	public Camera MainCamera {
		get { return mainCamera; }
		set { mainCamera = value; }
	}

	/// <summary>
	/// 言語別のアトラス
	/// </summary>
	public AtlasManager AtlasManager {
		// Looks the component up on every access and yields null when none is attached to the
		// root's object.
		get { return GetComponent<AtlasManager>(); }
	}

	/// <summary>
	/// 画面の高さ(UI座標)
	/// </summary>
	public int ScreenHeight {
		// Returns the screen height in pixels as-is, with no scaling.
		get { return Screen.height; }
	}

	/// <summary>
	/// ワールド座標をルート上の座標に変換する
	/// </summary>
	public Vector3 WorldToRootPosition(Vector3 position, Camera camera) {
		// With no camera, the input is taken to be a screen position already; the camera's z depth
		// is dropped in the next line.
		Vector3 screen = (camera != null) ? camera.WorldToScreenPoint(position) : position;
		// Moves the origin from the bottom-left corner to the screen centre: on a 1280×720 screen
		// the point (640, 360) maps to (0, 0) and (0, 0) maps to (−640, −360).
		return new Vector3(screen.x - Screen.width * 0.5f, screen.y - Screen.height * 0.5f, 0f);
	}

	//------------------------------------------------------------------------------------------
	// パネル管理
	//------------------------------------------------------------------------------------------

	/// <summary>
	/// パネルを生成してルート直下に置く
	/// </summary>
	/// <param name="name">パネル名(プレハブ名)</param>
	/// <param name="isAddList">表示中パネルに加える(depth順, FindPanels, ActivePanels の対象)</param>
	protected GameObject AddPanel(string name, bool isAddList) {
		// Yields null when the prefab is missing; the method then returns null and leaves the list
		// unchanged.
		GameObject obj = ResourceLoad.Panel(name);
		if(obj != null) {
			// Setting the parent through the transform keeps the world position, so local position
			// and scale are reset right after to place the panel at the root's origin at unit
			// scale.
			obj.transform.parent = transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			if(isAddList) {
				// Destroyed objects compare equal to null under Unity's equality, so this drops
				// panels closed elsewhere before the new one is appended, and the list stays
				// ordered oldest to newest.
				panels.RemoveAll(p => p == null);
				panels.Add(obj);
			}
		}
		return obj;
	}

	/// <summary>
	/// パネルを生成してコンポーネントを返す
	/// </summary>
	protected T AddPanel<T>() where T : Component {
		// The prefab name is the component's type name, so a panel class and its prefab must share
		// a name. The panel joins the list before the caller's Initialize runs, so a GetBaseDepth
		// call made from Initialize skips the panel itself and counts every older panel.
		GameObject obj = AddPanel(typeof(T).Name, true);
		// Null when the prefab failed to load or has no T component; in the second case the object
		// still exists and stays in the list.
		return (obj != null) ? obj.GetComponent<T>() : null;
	}

	/// <summary>
	/// Lets the factories return a GameObject without their own null check; a destroyed component
	/// also compares as null and gives null here.
	/// </summary>
	protected static GameObject objectOf(Component component) {
		return (component != null) ? component.gameObject : null;
	}

	/// <summary>
	/// 表示中パネルから外す
	/// </summary>
	public void RemovePanel(GameObject panel) {
		// Removes the first matching entry and then drops destroyed ones; the GameObject itself is
		// not destroyed here.
		panels.Remove(panel);
		panels.RemoveAll(p => p == null);
	}

	/// <summary>
	/// パネルの基準 depth を返す. 表示中の他のパネルより手前になる.
	/// </summary>
	public int GetBaseDepth(AbstractPanel panel) {
		// The overlay always gets the fixed top depth, whatever else is open.
		if(nowLoadingPanel != null && panel == nowLoadingPanel) {
			return nowLoadingDepth;
		}
		// Starting from zero means an empty list, or one whose panels have not yet initialized
		// depth, gives a base of 10.
		int max = 0;
		foreach(GameObject obj in panels) {
			// Skipping the panel's own object stops it from stacking on top of itself when its
			// depth is worked out again. The panel passed in must not be null.
			if(obj == null || obj == panel.gameObject) {
				continue;
			}
			AbstractPanel p = obj.GetComponent<AbstractPanel>();
			// Panels that have not yet initialized depth are ignored, so only panels that already
			// report a depth can raise the maximum.
			if(p != null && p.IsInitializedDepth && p.MaxDepth > max) {
				max = p.MaxDepth;
			}
		}
		// Rounds the highest depth up past the next multiple of 10: a max of 23 gives 30, a max of
		// 30 gives 40 and a max of 0 gives 10.
		return (max / depthStep + 1) * depthStep;
	}

	/// <summary>
	/// 表示中のパネルを古い順に返す
	/// </summary>
	public List<T> FindPanels<T>() where T : Component {
		// Builds a new list on every call, leaving out destroyed entries and panels without a T
		// component; the order is the order of the AddPanel calls.
		List<T> result = new List<T>();
		foreach(GameObject obj in panels) {
			if(obj != null) {
				T panel = obj.GetComponent<T>();
				if(panel != null) {
					result.Add(panel);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// 表示中のパネルをまとめて表示/非表示にする
	/// </summary>
	public void ActivePanels(bool active) {
		// Touches only listed panels, so the loading overlay and damage cells keep their state.
		foreach(GameObject obj in panels) {
			if(obj != null) {
				obj.SetActive(active);
			}
		}
	}

	//------------------------------------------------------------------------------------------
	// ロード中表示
	//------------------------------------------------------------------------------------------

	/// <summary>
	/// 通信中に自動でロード中パネルを出すか
	/// </summary>
	public bool AutoNowLoading {
		get { return autoNowLoading; }
		set { autoNowLoading = value; }
	}

	public bool IsNowLoadingPanel {
		// Also false when the overlay object was destroyed elsewhere, because Unity's null
		// equality treats it as null.
		get { return nowLoadingPanel != null; }
	}

	public GameObject AddNowLoadingPanel() {
		// Uses a default tint and puts the icon at the root origin.
		return AddNowLoadingPanel(UnityUtility.MakeColor(0, 0, 0, 127), Vector3.zero);
	}

	public GameObject AddNowLoadingPanel(Color color, Vector3 iconPosition) {
		// Only one overlay exists at a time: a second call returns the existing one and ignores
		// the new color and icon position.
		if(nowLoadingPanel == null) {
			GameObject obj = AddPanel("NowLoadingPanel", false);
			if(obj != null) {
				// If the prefab has no NowLoadingPanel, the loaded object stays under the root
				// untracked and the method returns null.
				nowLoadingPanel = obj.GetComponent<NowLoadingPanel>();
				if(nowLoadingPanel != null) {
					nowLoadingPanel.Initialize(color, iconPosition);
				}
			}
		}
		return objectOf(nowLoadingPanel);
	}

	public void RemoveNowLoadingPanel() {
		if(nowLoadingPanel != null) {
			// Clearing the reference after Close lets the next AddNowLoadingPanel create a new
			// overlay.
			nowLoadingPanel.Close();
			nowLoadingPanel = null;
		}
	}

	/// <summary>
	/// 通信中はロード中パネルを出す(AutoNowLoading の時)
	/// </summary>
	protected void procNowLoading() {
		// Switching auto mode off resets the timer but leaves any overlay already shown in place.
		if(!autoNowLoading) {
			communicationTime = 0f;
			return;
		}
		// A missing GameSystem or HTTP manager counts as no communication, which takes the else
		// branch and removes any overlay.
		bool communication = GameSystem.Instance != null && GameSystem.Instance.HttpManager != null && GameSystem.Instance.HttpManager.IsCommunication;
		if(communication) {
			// Adds Time.deltaTime, so the total is real elapsed time only when this runs once per
			// frame. With the 0.5 s delay at 60 fps the overlay appears at about the 30th frame of
			// a request, and a request that ends sooner never shows it.
			communicationTime += Time.deltaTime;
			// The IsNowLoadingPanel check stops later frames of the same request from creating
			// another overlay.
			if(communicationTime >= autoNowLoadingDelay && !IsNowLoadingPanel) {
				AddNowLoadingPanel();
				// AddNowLoadingPanel では自動表示は止めない
				autoNowLoading = true;
			}
		}
		else {
			// Ending communication removes the overlay even when it was added by hand rather than
			// by this method.
			communicationTime = 0f;
			if(IsNowLoadingPanel) {
				RemoveNowLoadingPanel();
			}
		}
	}

	//------------------------------------------------------------------------------------------
	// 演出
	//------------------------------------------------------------------------------------------

	public GameObject AddSlideInEffectPanel(SlideInEffectType type, SlideInEffectPanel.FinishDelegate animationFinished, SlideInEffectPanel.FinishDelegate finished) {
		// Closing first keeps at most one slide-in effect alive, whichever kind was shown before.
		CloseEffectPanel();
		effectPanel = AddPanel<SlideInEffectPanel>();
		if(effectPanel != null) {
			effectPanel.Initialize(type, animationFinished, finished);
		}
		return objectOf(effectPanel);
	}

	/// <summary>
	/// Closes any current effect first, the same way the plain variant does, so the two kinds never
	/// overlap.
	/// </summary>
	public GameObject AddSlideInParticleEffectPanel(SlideInParticleEffectType type, SlideInEffectPanel.FinishDelegate animationFinished, SlideInEffectPanel.FinishDelegate finished) {
		CloseEffectPanel();
		SlideInParticleEffectPanel panel = AddPanel<SlideInParticleEffectPanel>();
		if(panel != null) {
			panel.Initialize(type, animationFinished, finished);
		}
		// Stored in the same field as the plain effect, so CloseEffectPanel closes either kind.
		effectPanel = panel;
		return objectOf(panel);
	}

	/// <summary>
	/// 表示中の演出パネルを閉じる
	/// </summary>
	public void CloseEffectPanel() {
		if(effectPanel != null) {
			effectPanel.Close();
		}
		// Cleared even when the check above failed, so a reference to a destroyed effect is also
		// dropped.
		effectPanel = null;
	}

	//------------------------------------------------------------------------------------------
	// 汎用ダイアログ
	//------------------------------------------------------------------------------------------

	public GameObject AddAlertPanel(AlertType type, string message, AlertPanel.ButtonParam button, string title = null, bool kinsoku = true) {
		// Wraps the single button in a one-element array and forwards to the array overload with
		// the same title and kinsoku values.
		return AddAlertPanel(type, message, new AlertPanel.ButtonParam[] { button }, title, kinsoku);
	}

	/// <summary>
	/// アラート. 三種は同じパネルで, 大きさの違いはプレハブの見た目だけ.
	/// </summary>
	public GameObject AddAlertPanel(AlertType type, string message, AlertPanel.ButtonParam[] buttons, string title = null, bool kinsoku = true) {
		AlertPanel panel = AddPanel<AlertPanel>();
		if(panel != null) {
			panel.Initialize(message, buttons, title, kinsoku);
		}
		return objectOf(panel);
	}

	public GameObject AddSmallAlertPanel(string message, params AlertPanel.ButtonParam[] buttons) {
		// Leaves title null and kinsoku true; calling with no buttons passes an empty array, not
		// null.
		return AddAlertPanel(AlertType.Small, message, buttons);
	}

	public GameObject AddItemGetPanel(uint articleId, ArticleType articleType, int count, AbstractPanel.CloseDelegate closeDelegate = null) {
		ItemGetPanel panel = AddPanel<ItemGetPanel>();
		if(panel != null) {
			panel.Initialize(articleId, articleType, count, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddItemGetPanel(ItemData item, AbstractPanel.CloseDelegate closeDelegate = null) {
		// Always reports the item as ArticleType.Item with its own id and count; item must not be
		// null.
		return AddItemGetPanel(item.Id, ArticleType.Item, item.Count, closeDelegate);
	}

	public GameObject AddItemDetailsPanel(uint articleId, ArticleType articleType, int count, string title, AbstractPanel.CloseDelegate closeDelegate = null, Action okDelegate = null) {
		ItemDetailsPanel panel = AddPanel<ItemDetailsPanel>();
		if(panel != null) {
			panel.Initialize(articleId, articleType, count, title, closeDelegate, okDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddItemUseConfirmPanel(ItemData item, ItemUseConfirmPanel.UseDelegate useDelegate, string warning = null, string useButtonText = null, string backButtonText = null, AbstractPanel.CloseDelegate closeDelegate = null, string message = null) {
		ItemUseConfirmPanel panel = AddPanel<ItemUseConfirmPanel>();
		if(panel != null) {
			panel.Initialize(item, useDelegate, warning, useButtonText, backButtonText, closeDelegate, message);
		}
		return objectOf(panel);
	}

	public GameObject AddItemSelectListPanel(Predicate<ItemData> match, ItemSelectListPanel.UseDelegate useDelegate, bool isConfirm = true, string title = null, string message = null, uint shopNo = 0, AbstractPanel.CloseDelegate closeDelegate = null) {
		ItemSelectListPanel panel = AddPanel<ItemSelectListPanel>();
		if(panel != null) {
			panel.Initialize(match, useDelegate, isConfirm, title, message, shopNo, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddNumInputPanel(NumInputPanel.Mode mode, int now, int select, int max, float point, int totalMax, NumInputPanel.InputDelegate inputDelegate) {
		NumInputPanel panel = AddPanel<NumInputPanel>();
		if(panel != null) {
			panel.Initialize(mode, now, select, max, point, totalMax, inputDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddWebPanel(GameSystem.URLType type, AbstractPanel.CloseDelegate closeDelegate = null) {
		// Resolves the URL through GameSystem.Instance, which must exist when this runs.
		return AddWebPanel(GameSystem.Instance.GetURL(type), closeDelegate);
	}

	public GameObject AddWebPanel(string url, AbstractPanel.CloseDelegate closeDelegate = null) {
		WebPanel panel = AddPanel<WebPanel>();
		if(panel != null) {
			panel.Initialize(url, closeDelegate);
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// タイトル・アカウント・設定
	//------------------------------------------------------------------------------------------

	public GameObject AddAccountInputPanel() {
		AccountInputPanel panel = AddPanel<AccountInputPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddAccountSettingPanel(AbstractPanel.CloseDelegate closeDelegate = null) {
		AccountSettingPanel panel = AddPanel<AccountSettingPanel>();
		if(panel != null) {
			panel.Initialize(closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddTermsOfServicePanel(TermsOfServicePanel.DecisionDelegate decisionDelegate) {
		TermsOfServicePanel panel = AddPanel<TermsOfServicePanel>();
		if(panel != null) {
			panel.Initialize(decisionDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddNoticeDetailsPanel(string title, string details, AbstractPanel.CloseDelegate closeDelegate = null) {
		NoticeDetailsPanel panel = AddPanel<NoticeDetailsPanel>();
		if(panel != null) {
			panel.Initialize(title, details, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddNoticeInfoPanel(MasterLocalNotice notice, AbstractPanel.CloseDelegate closeDelegate = null) {
		NoticeInfoPanel panel = AddPanel<NoticeInfoPanel>();
		if(panel != null) {
			panel.Initialize(notice, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddLoginBonusPanel(bool isForce, LoginBonusPanel.FinishDelegate finishDelegate) {
		LoginBonusPanel panel = AddPanel<LoginBonusPanel>();
		if(panel != null) {
			panel.Initialize(isForce, finishDelegate);
		}
		return objectOf(panel);
	}

	public ConfigPanel AddBattleConfigPanel(AbstractPanel.CloseDelegate closeDelegate) {
		ConfigPanel panel = AddPanel<ConfigPanel>();
		if(panel != null) {
			// Passes null as the first Initialize argument, and the method returns the component
			// itself rather than its GameObject.
			panel.Initialize(null, closeDelegate);
		}
		return panel;
	}

	public GameObject AddNicknameSettingPanel() {
		NicknameSettingPanel panel = AddPanel<NicknameSettingPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// 情報メニュー
	//------------------------------------------------------------------------------------------

	public GameObject AddMailPanel(AbstractPanel.CloseDelegate closeDelegate = null) {
		MailPanel panel = AddPanel<MailPanel>();
		if(panel != null) {
			panel.Initialize(closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddMailDetailsPanel(MailPanel parentPanel, AbstractPanel.CloseDelegate closeDelegate = null) {
		// Factories never reuse an open panel: calling one twice stacks a second instance above
		// the first, each with its own depth.
		MailDetailsPanel panel = AddPanel<MailDetailsPanel>();
		if(panel != null) {
			panel.Initialize(parentPanel, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddSerialCodeInputPanel() {
		SerialCodeInputPanel panel = AddPanel<SerialCodeInputPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddBoardMenuPanel() {
		BoardMenuPanel panel = AddPanel<BoardMenuPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddGuideListPanel() {
		GuideListPanel panel = AddPanel<GuideListPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddGuidePanel(uint guideId, AbstractPanel.CloseDelegate closeDelegate = null) {
		GuidePanel panel = AddPanel<GuidePanel>();
		if(panel != null) {
			panel.Initialize(guideId, closeDelegate);
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// ミッション・実績
	//------------------------------------------------------------------------------------------

	public GameObject AddMissionDetailsPanel(QuestData.Current quest, MissionDetailsPanel.ReportDelegate reportDelegate = null, MissionDetailsPanel.AutoMoveDelegate autoMoveDelegate = null, AbstractPanel.CloseDelegate closeDelegate = null, bool notOrder = false) {
		// The optional delegates default to null and notOrder to false, so a call with only the
		// quest opens the details without report or auto-move hooks.
		MissionDetailsPanel panel = AddPanel<MissionDetailsPanel>();
		if(panel != null) {
			panel.Initialize(quest, reportDelegate, autoMoveDelegate, closeDelegate, notOrder);
		}
		return objectOf(panel);
	}

	public GameObject AddMissionReportPanel(QuestData.Current quest, AbstractPanel.CloseDelegate closeDelegate) {
		MissionReportPanel panel = AddPanel<MissionReportPanel>();
		if(panel != null) {
			panel.Initialize(quest, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddAchievementGetPanel(AchievementData.Kind kind, AbstractPanel.CloseDelegate closeDelegate = null) {
		AchievementGetPanel panel = AddPanel<AchievementGetPanel>();
		if(panel != null) {
			panel.Initialize(kind, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddGoMeetConfirmPanel(AnimalData target, ItemData item, ItemUseConfirmPanel.UseDelegate useDelegate) {
		GoMeetConfirmPanel panel = AddPanel<GoMeetConfirmPanel>();
		if(panel != null) {
			panel.Initialize(target, item, useDelegate);
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// プロフィール・家系図
	//------------------------------------------------------------------------------------------

	public GameObject AddProfilePanel(AnimalData data, AbstractPanel.CloseDelegate closeDelegate = null, ProfilePanel.FamilyTreeDelegate familyTreeDelegate = null) {
		ProfilePanel panel = AddPanel<ProfilePanel>();
		if(panel != null) {
			panel.Initialize(data, closeDelegate, familyTreeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddFamilyTreePanel(ProfileData profile, AbstractPanel.CloseDelegate closeDelegate = null) {
		FamilyTreePanel panel = AddPanel<FamilyTreePanel>();
		if(panel != null) {
			panel.Initialize(profile, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddFamilyTreeProfilePanel(ProfileData profile, FamilyTreePanel parentPanel = null) {
		FamilyTreeProfilePanel panel = AddPanel<FamilyTreeProfilePanel>();
		if(panel != null) {
			panel.Initialize(profile, parentPanel);
		}
		return objectOf(panel);
	}

	public GameObject AddPremiumPanel(PremiumPanel.Mode mode, AbstractPanel.CloseDelegate closeDelegate = null) {
		PremiumPanel panel = AddPanel<PremiumPanel>();
		if(panel != null) {
			panel.Initialize(mode, closeDelegate);
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// 外見の変更
	//------------------------------------------------------------------------------------------

	public GameObject AddCostumeChangePanel(HumanData target, AbstractPanel.CloseDelegate closeDelegate = null) {
		CostumeChangePanel panel = AddPanel<CostumeChangePanel>();
		if(panel != null) {
			panel.Initialize(target, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddHairChangePanel(HumanData user, HumanData target, int slotNo = 0, AbstractPanel.CloseDelegate closeDelegate = null) {
		HairChangePanel panel = AddPanel<HairChangePanel>();
		if(panel != null) {
			panel.Initialize(user, target, slotNo, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddFaceChangePanel(HumanData user, HumanData target, int slotNo = 0, AbstractPanel.CloseDelegate closeDelegate = null) {
		FaceChangePanel panel = AddPanel<FaceChangePanel>();
		if(panel != null) {
			panel.Initialize(user, target, slotNo, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddPersonalityChangePanel(MasterItem item, HumanData target, int slotNo = 0, AbstractPanel.CloseDelegate closeDelegate = null) {
		PersonalityChangePanel panel = AddPanel<PersonalityChangePanel>();
		if(panel != null) {
			panel.Initialize(item, target, slotNo, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddEnchantChangeListPanel(AnimalData target, int slotNo = 0, AbstractPanel.CloseDelegate closeDelegate = null) {
		EnchantChangeListPanel panel = AddPanel<EnchantChangeListPanel>();
		if(panel != null) {
			panel.Initialize(target, slotNo, closeDelegate);
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// キャラクタースロット
	//------------------------------------------------------------------------------------------

	/// <summary>
	/// スロット選択の後, 新しいキャラクターに乗り換える
	/// </summary>
	public GameObject AddCharacterSlotListPanel(HumanData newPC) {
		CharacterSlotListPanel panel = AddPanel<CharacterSlotListPanel>();
		if(panel != null) {
			// SwapPC runs only when the slot panel invokes this delegate, not when the panel
			// opens; newPC is captured by the closure when this method is called.
			panel.Initialize(delegate() {
				WorldData.SwapPC(newPC, true, true);
			});
		}
		return objectOf(panel);
	}

	public GameObject AddCharacterSlotProfilePanel(CharacterSlotProfilePanel.Modes mode, SaveInfo.SlotPC slotPC, int slotNo, string message = null, CharacterSlotProfilePanel.DecisionDelegate decisionDelegate = null, AbstractPanel.CloseDelegate closeDelegate = null) {
		CharacterSlotProfilePanel panel = AddPanel<CharacterSlotProfilePanel>();
		if(panel != null) {
			panel.Initialize(mode, slotPC, slotNo, message, decisionDelegate, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddCharacterSlotCostumeChangePanel(CharacterSlotCostumeChangePanel.Modes mode, SaveInfo.SlotPC slotPC, ItemData defaultItem, CharacterSlotCostumeChangePanel.UseDelegate useDelegate = null, AbstractPanel.CloseDelegate closeDelegate = null) {
		CharacterSlotCostumeChangePanel panel = AddPanel<CharacterSlotCostumeChangePanel>();
		if(panel != null) {
			panel.Initialize(mode, slotPC, defaultItem, useDelegate, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddCharacterSlotWeaponChangeListPanel(SaveInfo.SlotPC slotPC, WeaponData equipWeapon, WeaponChangeListPanel.DecisionDelegate decisionDelegate = null, AbstractPanel.CloseDelegate closeDelegate = null) {
		CharacterSlotWeaponChangeListPanel panel = AddPanel<CharacterSlotWeaponChangeListPanel>();
		if(panel != null) {
			panel.Initialize(slotPC, equipWeapon, decisionDelegate, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddMigrantCharacterProfilePanel(MigrantData md, MigrantData.MigrantCharacter mc, MigrantCharacterProfilePanel.Modes mode, MigrantCharacterProfilePanel.FinishedDelegate finishedDelegate = null) {
		MigrantCharacterProfilePanel panel = AddPanel<MigrantCharacterProfilePanel>();
		if(panel != null) {
			panel.Initialize(md, mc, mode, finishedDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddMigrantPasswordIssueConfirmPanel(MigrantData md, MigrantData.MigrantCharacter mc, MigrantPasswordIssueConfirmPanel.FinishedDelegate finishedDelegate, AbstractPanel.CloseDelegate closeDelegate = null) {
		MigrantPasswordIssueConfirmPanel panel = AddPanel<MigrantPasswordIssueConfirmPanel>();
		if(panel != null) {
			panel.Initialize(md, mc, finishedDelegate, closeDelegate);
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// 武器・スキル
	//------------------------------------------------------------------------------------------

	/// <summary>
	/// 装備中の武器から変更するリスト(決定で装備する)
	/// </summary>
	public GameObject AddWeaponChangeListPanel(AbstractPanel.CloseDelegate closeDelegate) {
		WeaponChangeListPanel panel = AddPanel<WeaponChangeListPanel>();
		if(panel != null) {
			// Starts from the currently equipped weapon, with a title text and no decision
			// delegate.
			panel.Initialize(User.EquippedWeapon, SystemText.WeaponChange.GetText(), null, closeDelegate);
		}
		return objectOf(panel);
	}

	/// <summary>
	/// 武装変更パネルに組み込むリスト
	/// </summary>
	public GameObject AddWeaponChangeListPanel(WeaponChangePanel parentPanel) {
		WeaponChangeListPanel panel = AddPanel<WeaponChangeListPanel>();
		if(panel != null) {
			// Passes no title and routes closing to the parent's CloseList, so parentPanel must
			// not be null.
			panel.Initialize(User.EquippedWeapon, null, null, parentPanel.CloseList);
		}
		return objectOf(panel);
	}

	public GameObject AddWeaponRecycleConfirmPanel(WeaponData weapon, MasterItem currency, WeaponRecycleConfirmPanel.DecisionDelegate decisionDelegate) {
		WeaponRecycleConfirmPanel panel = AddPanel<WeaponRecycleConfirmPanel>();
		if(panel != null) {
			panel.Initialize(weapon, currency, decisionDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddSkillSetPanel(AbstractPanel.CloseDelegate closeDelegate = null) {
		SkillSetPanel panel = AddPanel<SkillSetPanel>();
		if(panel != null) {
			panel.Initialize(closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddSkillChangePanel(WeaponAttribute attribute) {
		SkillChangePanel panel = AddPanel<SkillChangePanel>();
		if(panel != null) {
			panel.Initialize(attribute);
		}
		return objectOf(panel);
	}

	public GameObject AddSkillChangeListPanel(SkillChangePanel parentPanel) {
		SkillChangeListPanel panel = AddPanel<SkillChangeListPanel>();
		if(panel != null) {
			panel.Initialize(parentPanel);
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// バトル
	//------------------------------------------------------------------------------------------

	public GameObject AddBattlePanel(BattleData battleData) {
		BattlePanel panel = AddPanel<BattlePanel>();
		if(panel != null) {
			panel.Initialize(battleData);
		}
		return objectOf(panel);
	}

	/// <summary>
	/// ダメージ数値を出す
	/// </summary>
	public GameObject AddDamageCell(Transform target, int value, Transform parent, AtlasImage markImage, AtlasImage missImage, int delayFrame, AtlasImage numberType) {
		// Loaded as a widget, not a panel, and never added to panels, so damage cells do not
		// affect GetBaseDepth and do not appear in FindPanels or ActivePanels.
		GameObject obj = ResourceLoad.Widget("DamageCell");
		if(obj != null) {
			// Falls back to the root when no parent is given; only scale is reset here, so
			// placement is left to the cell, which receives the target transform.
			obj.transform.parent = (parent != null) ? parent : transform;
			obj.transform.localScale = Vector3.one;
			DamageCell cell = obj.GetComponent<DamageCell>();
			if(cell != null) {
				cell.Initialize(target, value, markImage, missImage, delayFrame, numberType);
			}
		}
		return obj;
	}

	//------------------------------------------------------------------------------------------
	// 店
	//------------------------------------------------------------------------------------------

	/// <summary>
	/// 店(商品一覧)
	/// </summary>
	public GameObject AddShopPanel(uint shopId, AbstractPanel.CloseDelegate closeDelegate = null) {
		ChargesShopListPanel panel = AddPanel<ChargesShopListPanel>();
		if(panel != null) {
			// Builds a new ShopData from the id and the current player data each time the panel
			// opens.
			panel.Initialize(new ShopData(shopId, WorldData.PlayerData), closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddShopBuyConfirmPanel(MasterShop shop, AbstractPanel.CloseDelegate closeDelegate, ShopBuyConfirmPanel.BuyDelegate buyDelegate = null) {
		ShopBuyConfirmPanel panel = AddPanel<ShopBuyConfirmPanel>();
		if(panel != null) {
			panel.Initialize(shop, closeDelegate, buyDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddShopBuyPreviewConfirmPanel(MasterShop shop, AbstractPanel.CloseDelegate closeDelegate, ShopBuyConfirmPanel.BuyDelegate buyDelegate = null) {
		ShopBuyPreviewConfirmPanel panel = AddPanel<ShopBuyPreviewConfirmPanel>();
		if(panel != null) {
			panel.Initialize(shop, closeDelegate, buyDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddShopGuidePanel(MasterLocalNotice.CategoryType category) {
		ShopGuidePanel panel = AddPanel<ShopGuidePanel>();
		if(panel != null) {
			panel.Initialize(category);
		}
		return objectOf(panel);
	}

	/// <summary>
	/// 交易所. shopId を省くと通貨ごとの交易所.
	/// </summary>
	public GameObject AddTradeShopListPanel(uint currencyId, AbstractPanel.CloseDelegate closeDelegate = null, uint shopId = 0) {
		// A missing currency record makes the method return null before any panel is created.
		MasterItem currency = Master.GetItemRecord(currencyId);
		if(currency == null) {
			return null;
		}
		TradeShopListPanel panel = AddPanel<TradeShopListPanel>();
		if(panel != null) {
			// A non-zero shopId wins; otherwise the currency decides. For example, currencyId 3201
			// with shopId 0 gives shop 202, and a currency not in the table gives 0.
			panel.Initialize(currency, new ShopData((shopId != 0) ? shopId : tradeShopId(currencyId), WorldData.PlayerData), closeDelegate);
		}
		return objectOf(panel);
	}

	/// <summary>
	/// 通貨ごとの交易所の店番号
	/// </summary>
	private static uint tradeShopId(uint currencyId) {
		// Maps each known currency id to a shop number; any other id yields 0.
		switch(currencyId) {
		case 3200: return 210;	// 琥珀の交易所
		case 3201: return 202;	// 武器・スキル交換所
		case 3202: return 203;
		case 3203: return 204;	// 広告チケット
		default: return 0;
		}
	}

	public GameObject AddGemBuyListPanel(AbstractPanel.CloseDelegate closeDelegate = null) {
		GemBuyListPanel panel = AddPanel<GemBuyListPanel>();
		if(panel != null) {
			panel.Initialize(closeDelegate);
		}
		return objectOf(panel);
	}

	/// <summary>
	/// 広告を見ている間の画面. 広告ネットワークの答えで閉じる
	/// </summary>
	public GameObject AddAdPanel(AdPanel.Modes mode, AbstractPanel.CloseDelegate closeDelegate = null) {
		AdPanel panel = AddPanel<AdPanel>();
		if(panel != null) {
			panel.Initialize(mode, closeDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddSkipItemListPanel(AbstractPanel.CloseDelegate closeDelegate = null) {
		SkipItemListPanel panel = AddPanel<SkipItemListPanel>();
		if(panel != null) {
			panel.Initialize(closeDelegate);
		}
		return objectOf(panel);
	}

	/// <summary>
	/// 琥珀への交換(リサイクル)
	/// </summary>
	public GameObject AddItemToAmberListPanel() {
		ItemToAmberListPanel panel = AddPanel<ItemToAmberListPanel>();
		if(panel != null) {
			// Passes the same id that tradeShopId maps to shop 210.
			panel.Initialize(3200u);
		}
		return objectOf(panel);
	}

	/// <summary>
	/// 留守中の行動一覧
	/// </summary>
	public GameObject OpenOfflineActionList() {
		OfflineActionListPanel panel = AddPanel<OfflineActionListPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// 道具
	//------------------------------------------------------------------------------------------

	public GameObject AddSpecialItemListPanel() {
		SpecialItemListPanel panel = AddPanel<SpecialItemListPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddItemDeliveryConfirmPanel(ItemData item, float magnitude, int selectMax, int now, int totalMax, ItemDeliveryConfirmPanel.DeliveryDelegate deliveryDelegate) {
		ItemDeliveryConfirmPanel panel = AddPanel<ItemDeliveryConfirmPanel>();
		if(panel != null) {
			panel.Initialize(item, magnitude, selectMax, now, totalMax, deliveryDelegate);
		}
		return objectOf(panel);
	}

	public GameObject AddItemFusionListPanel(FusionPlace place, bool isReadOnly = false) {
		ItemFusionListPanel panel = AddPanel<ItemFusionListPanel>();
		if(panel != null) {
			panel.Initialize(place, isReadOnly);
		}
		return objectOf(panel);
	}

	public GameObject AddItemFusionConfirmPanel(MasterItemFusion itemFusion, ItemFusionConfirmPanel.FusionDelegate fusionDelegate, FusionPlace place, bool isReadOnly) {
		ItemFusionConfirmPanel panel = AddPanel<ItemFusionConfirmPanel>();
		if(panel != null) {
			panel.Initialize(itemFusion, fusionDelegate, place, isReadOnly);
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// 本棚
	//------------------------------------------------------------------------------------------

	public GameObject AddBookChapterListPanel(ItemData itemData) {
		BookChapterListPanel panel = AddPanel<BookChapterListPanel>();
		if(panel != null) {
			panel.Initialize(itemData);
		}
		return objectOf(panel);
	}

	public GameObject AddBookDetailsPanel(BookData bookData, ItemData itemData, int index) {
		BookDetailsPanel panel = AddPanel<BookDetailsPanel>();
		if(panel != null) {
			panel.Initialize(bookData, itemData, index);
		}
		return objectOf(panel);
	}

	public GameObject AddItemDictionaryPanel() {
		ItemDictionaryPanel panel = AddPanel<ItemDictionaryPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddHistoryListPanel() {
		HistoryListPanel panel = AddPanel<HistoryListPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// 掲示板・組織
	//------------------------------------------------------------------------------------------

	public GameObject AddGroupMemberListPanel(HumanData.Group group) {
		GroupMemberListPanel panel = AddPanel<GroupMemberListPanel>();
		if(panel != null) {
			panel.Initialize(group);
		}
		return objectOf(panel);
	}

	public GameObject AddGroupEventListPanel(HumanData.Group group) {
		GroupEventListPanel panel = AddPanel<GroupEventListPanel>();
		if(panel != null) {
			panel.Initialize(group);
		}
		return objectOf(panel);
	}

	public GameObject AddGunnerRankingPanel(GunnerRankingPanel.Mode mode) {
		GunnerRankingPanel panel = AddPanel<GunnerRankingPanel>();
		if(panel != null) {
			panel.Initialize(mode);
		}
		return objectOf(panel);
	}

	public GameObject AddSchoolTeacherListPanel() {
		SchoolTeacherListPanel panel = AddPanel<SchoolTeacherListPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddSchoolLessonListPanel() {
		SchoolLessonListPanel panel = AddPanel<SchoolLessonListPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddTournamentPanel(TournamentPanel.Mode mode) {
		TournamentPanel panel = AddPanel<TournamentPanel>();
		if(panel != null) {
			panel.Initialize(mode);
		}
		return objectOf(panel);
	}

	public GameObject AddLeaguePanel() {
		LeaguePanel panel = AddPanel<LeaguePanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddGossipMemberListPanel(GossipMemberListPanel.Category category) {
		GossipMemberListPanel panel = AddPanel<GossipMemberListPanel>();
		if(panel != null) {
			panel.Initialize(category);
		}
		return objectOf(panel);
	}

	public GameObject AddGossipHeroPanel() {
		GossipHeroPanel panel = AddPanel<GossipHeroPanel>();
		if(panel != null) {
			panel.Initialize();
		}
		return objectOf(panel);
	}

	public GameObject AddLimitedEventRankingListPanel(MasterLimitedEvent limitedEvent) {
		LimitedEventRankingListPanel panel = AddPanel<LimitedEventRankingListPanel>();
		if(panel != null) {
			panel.Initialize(limitedEvent);
		}
		return objectOf(panel);
	}

	//------------------------------------------------------------------------------------------
	// 家
	//------------------------------------------------------------------------------------------

	public GameObject AddHouseListPanel(DoorPlatePanel parentPanel) {
		HouseListPanel panel = AddPanel<HouseListPanel>();
		if(panel != null) {
			panel.Initialize(parentPanel);
		}
		return objectOf(panel);
	}

	/// <summary>
	/// Like every factory here, this returns null when the prefab or its component is missing, so
	/// callers should check the result before using it.
	/// </summary>
	public GameObject AddHouseMemberListPanel(ZoneDoorPlate doorPlate, int index, AbstractPanel.CloseDelegate closeDelegate = null) {
		HouseMemberListPanel panel = AddPanel<HouseMemberListPanel>();
		if(panel != null) {
			panel.Initialize(doorPlate, index, closeDelegate);
		}
		return objectOf(panel);
	}
}
