using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
#if UNITY_5_3_OR_NEWER
using UnityEngine.UI;
#endif

//! TalkPanel: MsgTalkに対応するパネル.
/*! The TalkPanel class
*/
public class TalkPanel : AbstractListPanel {
	public enum TalkSide {		//会話の左右
		Right = 0,		//右
		Left = 1,		//左
	}

	private static readonly string cellNameFormat = "history_{0:D2}";	//セルにつける名前のformat

	private enum statusIconType {	//地位アイコン(TitleIconName)の種類
		Marriage,			//結婚関係
		Group,				//騎士団員／農家／砲兵／神殿
		Royal,				//王家関係
	}

	private enum talkPanelCondition {	//現在の動作状態
		Unknown,		//不明な状態
		AnswerPC,		//ダイアログのはなしかけられ
		AnswerNPC,		//ダイアログの返答
		WaitChoice,	//選択肢待ち
	}

	private talkPanelCondition cond = talkPanelCondition.Unknown;
	public AnimalInfoDrawer LeftAnimalInfo;		//左の動物のステータス欄
	public AnimalInfoDrawer RightAnimalInfo;	//右の動物のステータス欄
	private int speakSide = 0;			//0:右動物・1:左動物
	public GameObject NamePlateLeft;	//左の名前プレート
	public GameObject NamePlateRight;	//右の名前プレート
	public GameObject ChoicePanel;		//会話の選択パネル
	public float ChoicePanelHeight = 72f;	//会話の選択パネルの高さ

	private int choiceId;				//現在の選択肢
	private List<int> answerList = new List<int>();	//選択肢リスト

	public class TalkHistory {	//TabelTalk.xmlから取得できる情報を格納
		public int Index;
		public TalkSide TalkSide;
		public string Message;

		public TalkHistory(int index, TalkSide talkside, string message) {
			Index = index;
			this.TalkSide = talkside;
			this.Message = message;
		}
	}
	private List<TalkHistory> talkHistoryList = new List<TalkHistory>();	//(カウントは先頭から→欲しいデータは前で取ります)

	private AnimalData[] members = new AnimalData[EnumUtility.Length<TalkSide>()];	//ここに入っているメンバーが会話に参加

	private const int choiceMax = 6;
	public TalkButtonChoice[] ChoiceButtons = new TalkButtonChoice[choiceMax];

	public GameObject CellTemplateLeft;		//左セルテンプレ
	public GameObject CellTemplateRight;	//右セルテンプレ

	public WidgetViewport[] ModelViewports = new WidgetViewport[EnumUtility.Length<TalkSide>()];
	private FaceCamera[] faceCameras = new FaceCamera[EnumUtility.Length<TalkSide>()];

	public UIButton ProfileLeftButton;	//左プロフィールボタン
	public UIButton ProfileRightButton;	//右プロフィールボタン
	public GameObject MarkerSelectPanel;	//マーカー変更パネル
	public UIButton MarkerSelectLeftButton;		//左マーカー変更ボタン
	public UIButton MarkerSelectRightButton;	//右マーカー変更ボタン
	public CharacterMarkerIcon MarkerIconLeft;	//左マーカーアイコン
	public CharacterMarkerIcon MarkerIconRight;	//右マーカーアイコン
	public UISprite[] StatusIconsLeft = new UISprite[EnumUtility.Length<statusIconType>()];	//左地位アイコン
	public UISprite[] StatusIconsRight = new UISprite[EnumUtility.Length<statusIconType>()];	//右地位アイコン

	private AreaRoot areaRoot {		//AreaRoot
		get {
			return (AreaRoot)Root;
		}
	}

	private talkPanelCondition talkCondition {
		get {
			return cond;
		}
		set {
			this.cond = value;
		}
	}

	// 会話実行(引数は, right アクティブ側, left パッシブ側)
	public void Initialize(AnimalData right, AnimalData left) {
		WorldData.PauseAllAnimals(WorldData.PauseMode.Talk);	//動物シーンを一時停止

		talkCondition = talkPanelCondition.Unknown;				//会話を進める前の状態にリセット

		speakSide = 0;											//会話プレイヤーのリセット
		rightMember = right;									//引数メンバを登録
		leftMember = left;										//〃
		LeftAnimalInfo.Initialize(left);						//2人のプロフィールを作成
		RightAnimalInfo.Initialize(right);						//〃

		//このパネルの子供であるモデルビュワーの作成(2つ)。
		foreach (TalkSide side in Enum.GetValues(typeof(TalkSide))) { //<---(きゃらくたー分）
			//0;right(アクティブ),1;left(パッシブ)
			AnimalData member = getMember(side);
			if (member != null) {
				Animal viewObject = member.ViewObject;
				if (viewObject != null) {
					member.StopWalk();
					viewObject.StandAnimation();
					viewObject.SetSwimming(false);
					if (member.IsHuman) {			//人の場合は手に持つアイテムを外す
						((Human)viewObject).RemoveHandItemObject();
					}
					viewObject.RemovePermanencyEffectAll();
				}
			}
			initNamePlate(side);	//名前,名前プレートの背景ファイルを入れるか決める(side:選択されている人)
		}

		initViewports();			//ビュアーの対象を設定(rightMemberとleftMember)
		initProfile();				//プロフィールボタンの状態を初期化
		initMarker();				//マーカー関連を初期化
		initStatusIcon();			//地位アイコンを初期化

		// 選択肢の親設定
		foreach (TalkButtonChoice choice in ChoiceButtons) {
			choice.Initialize(this);
		}

		//一旦会話用のセルのテンプレートを非表示
		CellTemplateRight.SetActive(false);
		CellTemplateLeft.SetActive(false);
		//セルの作成準備
		base.initialize();
		//一覧の整列(キャッシュされない)
		cellCustomSortByNameDesc();

		answerList = TalkData.CreateTalkStartList(currentSpeaker, currentListener);
		if (answerList != null) {
			if (right.IsPlayer == true) {
				initSelectPC();
			} else {
				initSelectNPC();
			}
		}
	}

	// 開始時
	private void Start() {
		playSE("se_talkopen");
	}
	//
	private void Update() {
		//会話中のタスクが連続で乗っていた場合、エリアから出た場合、動物がいない場合は会話を終了する
		if (playerData.IsEvent == true || rightMember.NowArea != leftMember.NowArea || rightMember.IsView == false || leftMember.IsView == false) {
			Close();
			return;
		}
		//うえやしたのぱねるが閉じられたら会話ウィンドウも
		if (ChildPanel != null) {
			//子供のパネルが呼び出されている時は、
			return;
		}

		//モデルが生成されたら、逐次反映する
		if (rightMember.ViewObject.IsLoadingModel == true || leftMember.ViewObject.IsLoadingModel == true) {
			addNowLoadingPanel();
		} else {
			removeNowLoadingPanel();
		}
		updateViewports();
	}

	// 選択した会話が, プレイヤー発信か
	public bool IsAnswerPC {
		get {
			return (talkCondition == talkPanelCondition.AnswerPC) ? true : false;
		}
	}

	// 選択した会話が, NPC発信か
	public bool IsAnswerNPC {
		get {
			return (talkCondition == talkPanelCondition.AnswerNPC) ? true : false;
		}
	}

	public bool IsWaitChoice {
		get {
			return (talkCondition == talkPanelCondition.WaitChoice) ? true : false;
		}
	}

	/// <summary>
	/// 会話を次に進める
	/// </summary>
	private void nextTalk() {
		if (IsAnswerPC) {
			answerList = TalkData.FindAnswerList(currentListener, choiceId, currentSpeaker);
			initSelectPC();
		} else if (IsAnswerNPC) {
			answerList = TalkData.FindAnswerList(currentListener, choiceId, currentSpeaker);
			initSelectNPC();
		} else {
			// IsWaitChoice∥不明なとき, なにもしない.
		}

		//処理が途中に終了とした場合も、リターン
		if (talkCondition == talkPanelCondition.Unknown) {
			Close();
			return;
		}
	}

	/// <summary>
	/// talkHistoryListに会話の履歴を追加する
	/// </summary>
	private void addHistory(string text) {
		Animal animal = (currentSpeaker != null) ? currentSpeaker.ViewObject : null;
		if (animal != null) {
			TalkSide talkside = (speakSide == 0) ? TalkSide.Right : TalkSide.Left;

			// 会話の履歴に加える	累積する
			TalkHistory history = new TalkHistory(talkHistoryList.Count + 1, talkside, text);

			//(変更)csvの順番が、逆になるのでリスト操作も逆にする。
			talkHistoryList.Insert(0, history);
			createCell(history);

			// 話した相手は表情とポーズを変える
			currentSpeaker.ChangeFace(TalkData.Face(choiceId, currentSpeaker, currentListener));
			if (currentSpeaker.IsHuman) {
				//アニメーション変更	(人限定)
				string motion = TalkData.MotionName(choiceId, currentSpeaker, currentListener);
				if (!String.IsNullOrEmpty(motion)) {
					if (!animal.IsPlayingAnimation(motion)) {
						animal.AnimatorCrossFadeInFixedTime(motion, 0.25f);
					}
				}
			}
			//頭上の感情エフェクトを表示
			int headNumber = TalkData.HeadIconID(choiceId);
			if (headNumber != 0) {
				TalkData.AddEmotionEffect(currentSpeaker, headNumber, true);
			}

			// 発話位置を変える
			speakSide = 1 - speakSide;

			//会話音
			playSE("se_talk");
		}
	}

	public bool IsCurrentHistory(TalkHistory history) {
		if (talkHistoryList != null && talkHistoryList.Count > 0 && talkHistoryList[0] == history) {			//(変更)逆実行なので、先頭から取る。
			return true;
		}
		return false;
	}

	/// <summary>
	/// 選んだ側の人物を返す
	/// </summary>
	private AnimalData getMember(TalkSide side) {
		return members[(int) side];
	}
	/// <summary>
	/// members配列に登録する
	/// </summary>
	private void setMember(TalkSide side, AnimalData member) {
		members[(int) side] = member;
	}

	private AnimalData rightMember {
		get {
			return getMember(TalkSide.Right);
		}
		set {
			setMember(TalkSide.Right, value);
		}
	}

	public uint RightAnimalId {
		get {
			return rightMember != null ? rightMember.AnimalId : 0u;
		}
	}

	private AnimalData leftMember {
		get {
			return getMember(TalkSide.Left);
		}
		set {
			setMember(TalkSide.Left, value);
		}
	}

	public uint LeftAnimalId {
		get {
			return leftMember != null ? leftMember.AnimalId : 0u;
		}
	}

	//次に喋るキャラ左:0右：1
	private AnimalData currentSpeaker {
		get {
			return members[speakSide];
		}
	}

	//次に喋らないキャラ左:0右：1
	private AnimalData currentListener {
		get {
			return members[1 - speakSide];
		}
	}

	private AnimalData nonPlayer {
		get {
			foreach (AnimalData member in members) {
				if (member.IsPlayer == false) {
					return member;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// ネームプレートを設定
	/// </summary>
	private void initNamePlate(TalkSide side) {
		AnimalData member = getMember(side);
		GameObject namePlate = (side == TalkSide.Left) ? NamePlateLeft : NamePlateRight;

		if (member != null && namePlate != null) {
			Transform nameLabelTransform = namePlate.transform.Find("NameLabel");
			UILabel nameLabel = (nameLabelTransform != null) ? nameLabelTransform.GetComponent<UILabel>() : null;
			if (nameLabel != null) {
				nameLabel.text = member.PlateName;
			}

			Transform backGroundTransform = namePlate.transform.Find("BackGround");
			UISprite backGround = (backGroundTransform != null) ? backGroundTransform.GetComponent<UISprite>() : null;
			if (backGround != null) {
				NamePlateCell.SetNamePlateBackGround(member, playerData.FindFriendRank(member.AnimalId), backGround);
			}
		}
	}

	/// <summary>
	/// 選択肢ボタンを非表示化
	/// </summary>
	private void hideAllSelectButton() {
		foreach (TalkButtonChoice button in ChoiceButtons) {
			button.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 選択肢ボタンの初期化	from PC
	/// </summary>
	private void initSelectPC() {
		hideAllSelectButton();		// 選択肢ボタンを非表示化

		// 取得してきた選択肢ボタンを表示(プレイヤー)
		int buttonIndex = 0;
		foreach (int id in answerList) {
			if (buttonIndex >= answerList.Count - 1) {
				break;
			}

			if (buttonIndex < ChoiceButtons.Length) {
				// 選択肢ボタンを一つだけ取得してくる
				string title = TalkData.TitleText(id, currentSpeaker, currentListener);		//マップ対応
				string message = TalkData.MsgText(id, currentSpeaker, currentListener);
				ChoiceButtons[buttonIndex].ChangeInfo(id, title, message);
			} else {
				break;
			}
			buttonIndex++;
		}

		// ボタンの数が1コの場合, 直に返答
		if (buttonIndex == 1) {
			SelectChoice(ChoiceButtons[0].Choice, ChoiceButtons[0].Message);
		}
		// ボタンの数が1コ以上有る場合, 話しかけてきた側は, 選択待ち
		else if (buttonIndex > 1) {
			talkCondition = talkPanelCondition.WaitChoice;

			//選択肢ボタンを表示
			TweenPosition tp = ChoicePanel.GetComponent<TweenPosition>();
			if (tp != null) {
				tp.from = tp.transform.localPosition;
				tp.to = new Vector3(0, 75 + (buttonIndex) * ChoicePanelHeight, 0);
				tp.ignoreTimeScale = true;
				tp.duration = 0.4f;
				tp.delay = 0.1f;
				tp.ResetToBeginning();
				tp.PlayForward();
			}
		} else {
			// 選択肢ボタンなし＝話の終了なので、会話閉じるへ飛ぶ
			talkCondition = talkPanelCondition.Unknown;
		}
	}

	//選択肢ボタンの初期化	from NPC
	private void initSelectNPC() {
		if (answerList.Count > 1) {
			choiceId = TalkData.Choice(answerList);
			string message = TalkData.MsgText(choiceId, currentSpeaker, currentListener);
			bool stop = TalkData.ExecuteEffect(choiceId, currentSpeaker, currentListener);

			addHistory(message);

			// 最新のセルを表示する
			reloadTalkHistory();

			talkCondition = talkPanelCondition.AnswerPC;

			// 処理が終了なら、会話画面閉じる
			if (stop) {
				Close();
			}
		} else {
			// 話すキッカケがない＝話の終了なので、会話閉じるへ飛ぶ
			talkCondition = talkPanelCondition.Unknown;
		}
	}

	public void SelectChoice(int choice, string text) {
		choiceId = choice;
		bool stop = TalkData.ExecuteEffect(choiceId, currentSpeaker, currentListener);

		addHistory(text);

		// 最新のセルを表示する
		reloadTalkHistory();

		talkCondition = talkPanelCondition.AnswerNPC;

		//選択肢ボタンを無効に
		foreach (TalkButtonChoice button in ChoiceButtons) {
			button.SetEnabled(false);
		}

		//選択肢ボタンを非表示に
		TweenPosition tp = ChoicePanel.GetComponent<TweenPosition>();
		if (tp != null) {
			tp.from = tp.transform.localPosition;
			tp.to = Vector3.zero;
			tp.ignoreTimeScale = true;
			tp.duration = 0.4f;
			tp.delay = 0.1f;
			tp.ResetToBeginning();
			tp.PlayForward();
		}

		// 処理が終了なら、会話画面閉じる
		if (stop) {
			Close();
		}
	}

	private void reloadTalkHistory() {
		foreach (GameObject cell in cellList) {
			cell.GetComponent<TalkListCell>().Reflesh();
		}

		//もう、スクロールできる内容がないよ、な状態で選択肢ONになった場合、
		//セルの作成がグリッド更新前に走っていると、最新の発言が表示されず
		//スクロールビューもタッチできない という状態になるため
		//(変更)スクロールバーの更新
		refleshScrollView();
	}

	private void createCell(TalkHistory history) {
		GameObject cell = createCell(history.TalkSide == 0 ? CellTemplateRight : CellTemplateLeft, scrollViewTable);
		if (cell != null) {
			cell.name = string.Format(cellNameFormat, history.Index);
			TalkListCell listCell = cell.GetComponent<TalkListCell>();
			if (listCell != null) {
				listCell.Initialize(this, history);
			}
		}
	}

	//経過履歴が押されてもイベント発火しない
	public void SelectCell(TalkListCell cell) {
		if (ChildPanel == null) {
			nextTalk();
		}
	}

	//リストの背景が押されたとき、次へ進む処理をする
	public void ListBackGroundClick() {
		if (ChildPanel == null) {
			nextTalk();
		}
	}

	// カメラ取得
	public FaceCamera GetFaceCamera(TalkSide side) {
		return faceCameras[(int) side];
	}

	/// <summary>
	/// 会話デモ用のビューポートを設定
	/// </summary>
	private void initViewports() {
		for (int i=0; i<ModelViewports.Length; i++) {
			WidgetViewport viewport = ModelViewports[i];
			if (viewport != null) {
				TalkSide side = (TalkSide)i;
				bool isRight = (side == TalkSide.Right );

				// データ登録
				AnimalData member = isRight ? rightMember : leftMember;
				Animal viewObject = member.ViewObject;
				if (viewObject != null) {
					if (faceCameras[i] == null) {
						//カメラの作成
						faceCameras[i] = Animal.CreateFaceCamera(viewObject.AnimalModel, (isRight ? Animal.FaceAngle.TalkRight : Animal.FaceAngle.TalkLeft), member.Tribe, (isRight ? WorldData.Layer.TalkRight : WorldData.Layer.TalkLeft), CameraClearFlags.Depth);
					}

					//フェイスカメラが作成され、
					FaceCamera camera = faceCameras[i];
					if (camera != null) {
						//これは追跡
						viewport.CameraDirection = camera.transform.localPosition;
						viewport.CameraAngle = camera.transform.eulerAngles;
						viewport.Initialize(camera.GetComponent<Camera>(), 15);
						viewport.CurrentTarget = viewObject.Model.transform;
					}
				}
			}
		}
	}

	/// <summary>
	/// viewportを適切な値に更新する
	/// </summary>
	private void updateViewports() {
		for (int i=0; i<ModelViewports.Length; i++) {
			WidgetViewport viewport = ModelViewports[i];
			//ビューポートの対象がまだ設定されていなければ
			if (viewport != null && viewport.CurrentTarget == null) {
				// モデルが作成されていないので, もう一度.
				initViewports();
				break;
			}
		}
	}

	/// <summary>
	/// 会話のデータを反映させて、閉じる処理
	/// </summary>
	public override void Close() {
		WorldData.Achievement.SetComplete(AchievementData.Kind.Talk);
		HumanData human = rightMember.GetHuman;
		HumanData human2 = leftMember.GetHuman;
		if (human != null && human2 != null) {
			//見た目を会話終了後人物数データの作り直し
			TalkData.UpdateAppearanceTalkEnd(human, human2);
		}

		// クエスト報酬のステータスを参照し、本棚のクエストが含まれていたら実績解除
		if ((human != null && human.IsPlayer && leftMember.IsSteward && leftMember.GetSteward.Company == StewardData.Group.Library)
		 || (human2 != null && human2.IsPlayer && rightMember.IsSteward && rightMember.GetSteward.Company == StewardData.Group.Library)) {
			List<QuestData.Current> list = WorldData.PlayerData.ListCurrentQuest;
			if (list != null) {
				if (list.FindIndex(q => q.IsLibraryTalkQuest) >= 0) {
					WorldData.Achievement.SetComplete(AchievementData.Kind.LibraryTalk);
				}
			}
		}

		foreach (AnimalData member in this.members) {
			//表情と姿勢を初期状態に戻す
			HumanData memberHuman = member.GetHuman;
			member.ChangeFace(1);
			if (member.ViewObject != null) {
				if (member.IsSleeping) {
					member.ViewObject.Sleep();
				} else if (member.IsSitting) {
					member.ViewObject.SitDown();
				} else {
					member.ViewObject.StandAnimation();
					if (member.ViewObject.IsStayZoneTag(WorldData.Tag.Bathing)) {
						member.ViewObject.SetSwimming(true);
					}
				}

				//常駐OBJを消した場合は生成しなおす(人/人外ともに)	(修正)ループ時もバグの原因になるのでリセットする。
				member.ViewObject.UpdatePermanencyEffect();

				//手に持つアイテムも削除した場合は生成しなおす
				if (memberHuman != null) {
					memberHuman.HumanObject.UpdateHandItem();
				}
			}
			if (memberHuman != null && memberHuman.QuestData != null) {
				//会話に関するクエストを減らす
				memberHuman.QuestData.CleanDustQuest();
			}
		}

		//フェイスカメラを破棄
		foreach (FaceCamera camera in this.faceCameras) {
			if (camera != null) {
				Destroy(camera.gameObject);
			}
		}

		if (human != null && human2 != null) {
			TalkData.FinishedTalk(human, human2);
		}

		//動物シーンを再開
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Talk);
		areaRoot.MainPanel.HideSimpleProfile();

		removeParticle();

		base.Close();
	}

	// 子供のパネルを使うタイミング
	protected override void setChildPanel(GameObject panel) {
		base.setChildPanel(panel);

		if (childPanel != null) {
			setViewPortEnabled(false);
		} else {
			setViewPortEnabled(true);
		}
	}

	private void setViewPortEnabled(bool enabled) {
		foreach (WidgetViewport viewport in ModelViewports) {
			if (viewport != null) {
				viewport.enabled = enabled;
			}
		}
	}

	/// <summary>
	/// プロフィールボタンの初期化
	/// </summary>
	private void initProfile() {
		foreach (TalkSide side in Enum.GetValues(typeof(TalkSide))) {
			AnimalData member = getMember(side);
			if (member != null) {
				UIButton profileButton = side == TalkSide.Left ? ProfileLeftButton : ProfileRightButton;
				if (profileButton != null) {
					bool isActive = !member.IsPlayer && (member.IsHuman || member.IsImu);
					profileButton.gameObject.SetActive(isActive);
				}
			}
		}
	}

	//左プロフィールボタンが選択された
	public void ProfileLeftButtonClick() {
		playSE("se_ok");
		openProfilePanel(leftMember);
	}

	//右プロフィールボタンが選択された
	public void ProfileRightButtonClick() {
		playSE("se_ok");
		openProfilePanel(rightMember);
	}

	/// <summary>
	/// マーカーの設定ボタンなどを初期化
	/// </summary>
	private void initMarker() {
		MarkerSelectPanel.SetActive(false);
		foreach (TalkSide side in Enum.GetValues(typeof(TalkSide))) {
			AnimalData member = getMember(side);
			if (member != null) {
				// マーカーアイコンの初期化
				CharacterMarkerIcon markerIcon = side == TalkSide.Left ? MarkerIconLeft : MarkerIconRight;
				if (markerIcon != null) {
					markerIcon.gameObject.SetActive(!member.IsPlayer);
					if (markerIcon.gameObject.activeSelf) {
						markerIcon.Initialize(member);
					}
				}

				// マーカー変更ボタンの初期化
				UIButton markerButton = side == TalkSide.Left ? MarkerSelectLeftButton : MarkerSelectRightButton;
				if (markerButton != null) {
					markerButton.gameObject.SetActive(!member.IsPlayer);
				}
			}
		}
	}

	//マーカー変更ボタン 開く
	public void MarkerSelectOpenButtonClick() {
		if (!MarkerSelectPanel.activeSelf) {
			MarkerSelectPanel.SetActive(true);
			ChildPanel = MarkerSelectPanel;
			playSE("se_ok");
		}
	}

	//マーカー変更ボタン 閉じる
	public void MarkerSelectCloseButtonClick() {
		if (MarkerSelectPanel.activeSelf) {
			MarkerSelectPanel.SetActive(false);
			ChildPanel = null;
			playSE("se_ok");
		}
	}

	//マーカー設定ボタンが選ばれた
	public void Marer0ButtonClick() {
		changeMarker(0);
		playSE("se_ok");
	}

	public void Marer1ButtonClick() {
		changeMarker(1);
		playSE("se_ok");
	}

	public void Marer2ButtonClick() {
		changeMarker(2);
		playSE("se_ok");
	}

	public void Marer3ButtonClick() {
		changeMarker(3);
		playSE("se_ok");
	}

	public void Marer4ButtonClick() {
		changeMarker(4);
		playSE("se_ok");
	}

	public void Marer5ButtonClick() {
		changeMarker(5);
		playSE("se_ok");
	}

	public void Marer6ButtonClick() {
		changeMarker(6);
		playSE("se_ok");
	}

	public void Marer7ButtonClick() {
		changeMarker(7);
		playSE("se_ok");
	}

	/// <summary>
	/// マーカー変更を反映させる
	/// </summary>
	private void changeMarker(int value) {
		AnimalData member = nonPlayer;
		if (member != null) {
			member.Marker = value;
		}
	}

	/// <summary>
	/// 地位アイコンを初期化
	/// </summary>
	private void initStatusIcon() {
		foreach (TalkSide side in Enum.GetValues(typeof(TalkSide))) {
			AnimalData member = getMember(side);
			if (member != null) {
				foreach (statusIconType status in Enum.GetValues(typeof(statusIconType))) {
					UISprite icon = side == TalkSide.Left ? StatusIconsLeft[(int)status] : StatusIconsRight[(int)status];
					if (icon != null) {
						AtlasImage image = AtlasImage.None;
						if (member.IsHuman) {
							HumanData human = member.GetHuman;
							switch (status) {
							case statusIconType.Marriage:
								if (human.IsEngaged || human.IsMarriaged) {
									image = AtlasImage.status_marriage;
								}
								break;
							case statusIconType.Group:
								if (human.IsKnight) {
									image = AtlasImage.status_knight;
								} else if (human.IsStriker) {
									image = AtlasImage.status_striker;
								} else if (human.IsGunner) {
									image = AtlasImage.status_gunner;
								} else if (human.IsFarmer) {
									image = AtlasImage.status_agriculture;
								} else if (human.IsTemple) {
									image = AtlasImage.status_shrine;
								}
								break;
							case statusIconType.Royal:
								if (human.IsRoyal) {
									image = AtlasImage.status_monarchy;
								}
								break;
							default:
								continue;
							}
						}
						if (image != AtlasImage.None) {
							icon.gameObject.SetActive(true);
							icon.spriteName = image.GetName();
						} else {
							icon.gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}

	//パーティクルの生成をするなら使う
	public enum ParticleType {
		HeartRanbuParticle,
	}

	private GameObject particle;
	
	//パーティクル作成(type:パーティクル名)
	public void CreateParticle(ParticleType type) {
		removeParticle();
		particle = ResourceLoad.Particle(type.ToString());
	}
	//パーティクル消去
	private void removeParticle() {
		if (particle != null) {
			Destroy(particle);
			particle = null;
		}
	}
}
