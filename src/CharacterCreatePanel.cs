/*
 * Runs a step-by-step character creation screen. The player chooses automatic or manual creation,
 * edits the look, checks the face, enters a name and confirms; after that a user-data request is
 * polled and the player character is built into the world. The Modes order drives everything: Next
 * and Prev step the mode by one, and changeMode switches the per-mode objects, the common buttons,
 * the viewport camera and all labels. One shared appearance record feeds two preview drawers, one
 * male and one female. Most edits are pushed to both drawers, and setActiveModel shows only the
 * drawer matching the current sex. Hair prefabs for both costumes are preloaded, and a counter
 * decides when the loading panel can be removed.
 */
using System;
using UnityEngine;

/// <summary>
/// キャラクター作成パネルのコントローラ
/// </summary>
public class CharacterCreatePanel : AbstractPanel
{
	/// <summary>
	/// モード
	/// </summary>
	private enum Modes
	{
		/// <summary>
		/// The declaration order matters: NextButtonClick adds one and PrevButtonClick subtracts
		/// one from the mode, and each value's int is also its slot in ModeObjects.
		/// </summary>
		SelectMake,		// 生成モード選択
		Appearance,		// 容姿選択
		Face,			// 顔表情確認（色違い）
		Name,			// 名前入力
		Confirm,		// 確認
		/// <summary>
		/// Last value; when NextButtonClick reaches it, startRequest is called.
		/// </summary>
		StartGame,		// ゲームスタート
	};

	/// <summary>
	/// デフォルト性格タイプのランクリスト
	/// </summary>
	public static readonly PersonalityData.Rank[][] DefaultPersonalityRanks = new PersonalityData.Rank[][]
	{
		// 低・低・低
		new PersonalityData.Rank[]{
			PersonalityData.Rank.Low,
			PersonalityData.Rank.Low,
			PersonalityData.Rank.Low,
		},
		// 低・低・高
		new PersonalityData.Rank[]{
			PersonalityData.Rank.Low,
			PersonalityData.Rank.Low,
			PersonalityData.Rank.High,
		},
		// 低・高・低
		new PersonalityData.Rank[]{
			PersonalityData.Rank.Low,
			PersonalityData.Rank.High,
			PersonalityData.Rank.Low,
		},
		// 低・高・高
		new PersonalityData.Rank[]{
			PersonalityData.Rank.Low,
			PersonalityData.Rank.High,
			PersonalityData.Rank.High,
		},
		// 高・低・低
		new PersonalityData.Rank[]{
			PersonalityData.Rank.High,
			PersonalityData.Rank.Low,
			PersonalityData.Rank.Low,
		},
		// 高・低・高
		new PersonalityData.Rank[]{
			PersonalityData.Rank.High,
			PersonalityData.Rank.Low,
			PersonalityData.Rank.High,
		},
		// 高・高・低
		new PersonalityData.Rank[]{
			PersonalityData.Rank.High,
			PersonalityData.Rank.High,
			PersonalityData.Rank.Low,
		},
		// 高・高・高
		new PersonalityData.Rank[]{
			PersonalityData.Rank.High,
			PersonalityData.Rank.High,
			PersonalityData.Rank.High,
		},
	};

	#region 変数
	// モード毎のオブジェクトリスト
	public UnityEngine.GameObject[] ModeObjects
		= new UnityEngine.GameObject[EnumUtility.Length<Modes>()];

	// 共通コンポーネント
	public UnityEngine.GameObject CommonParts;
	/// <summary>
	/// Hidden in SelectMake, Appearance and StartGame, because going back is only allowed from Face
	/// onward; in Confirm its label reads No instead of Back.
	/// </summary>
	public UIButton PrevButton;
	/// <summary>
	/// Its label reads Yes in Confirm and GoNext in every other mode; changeMode sets it.
	/// </summary>
	public UIButton NextButton;

	/// <summary>
	/// Starts at the enum's default, SelectMake, until Initialize calls changeMode. Leaving Name
	/// through changeMode triggers name validation, whichever way the step goes.
	/// </summary>
	private Modes currentMode;	// 現在のモード

	// ビューポート
	public UnityEngine.Transform ViewportTopLeft;			// ビューポートの左上
	public UnityEngine.Transform ViewportBottomRight;		// ビューポートの右下
	/// <summary>
	/// Recorded in initializeModel from the drawer matching the initial sex; every mode except Face
	/// restores them on the current drawer.
	/// </summary>
	private UnityEngine.Vector3 defaultCameraDirection;		// カメラの初期向き
	private float defaultCameraFieldOfView;					// 初期視野角
	/// <summary>
	/// Y of the left rotation button at start; restored whenever the mode is not Face.
	/// </summary>
	private float defaultRotationButtonY;					// デフォルト左右回転ボタンのY位置

	// 顔アップビューポート
	public UnityEngine.Transform FaceViewportTopLeft;		// ビューポートの左上
	public UnityEngine.Transform FaceViewportBottomRight;	// ビューポートの右下
	/// <summary>
	/// Only the Y component of the default camera direction is replaced in Face mode. The X and Z
	/// components are kept.
	/// </summary>
	public float FaceCameraDirectionMaleY;					// カメラ角度Y（男）
	public float FaceCameraDirectionFemaleY;				// カメラ角度Y（女）
	/// <summary>
	/// Replaces the rotation buttons' local Y while in Face mode.
	/// </summary>
	public float FaceCameraRotationButtonY;					// 左右回転ボタンのY位置（違いに対応）
	/// <summary>
	/// Field of view used in Face mode instead of the recorded default.
	/// </summary>
	public float FaceCameraFieldOfView;						// 視野角（違いに対応）

	// 名前入力ビューポート
	public UnityEngine.Transform NameViewportTopLeft;		// ビューポートの左上
	/// <summary>
	/// Rectangle used for both drawers while in Name mode; the camera itself stays at its defaults.
	/// </summary>
	public UnityEngine.Transform NameViewportBottomRight;	// ビューポートの右下

	/// <summary>
	/// Pending hair prefab loads. Each preLoadAsset call adds 8, so Initialize raises it to 16, and
	/// each load callback subtracts one.
	/// </summary>
	private int loadingCount;								// ロード中モデル数

	/// <summary>
	/// At most one of the two drawers is active at a time, chosen by isMale in setActiveModel.
	/// </summary>
	public HumanModelDrawer MaleViewportDrawer;				// 男ビューポート用
	public HumanModelDrawer FemaleViewportDrawer;			// 女ビューポート用
	/// <summary>
	/// Looked up once in Initialize; updateSkinColor reads its TextureName, so the panel needs both
	/// records before any edit runs.
	/// </summary>
	private MasterCostume maleCostume;						// 男コスチュームレコード
	private MasterCostume femaleCostume;					// 女コスチュームレコード
	/// <summary>
	/// Single source of truth for the look. Hair, colours, face parts and beard are stored here,
	/// and it is passed to MakePlayer when the game starts.
	/// </summary>
	private AppearanceData appearance;						// 外見
	/// <summary>
	/// Face parts type passed to the female drawer and to every female face texture update.
	/// </summary>
	private ProfileData.FacePartsType femaleFacePartsType	// 女のデフォルト表情タイプ
		= ProfileData.FacePartsType.AdultFemale;

	// 外見情報
	public UILabel HairStyleLabel;							// ヘアスタイルラベル
	public UILabel HairColorLabel;							// 髪色ラベル
	public UnityEngine.GameObject BeardSelecter;			// 髭選択ボタン
	public UILabel BeardLabel;								// 髭ラベル
	public UILabel SkinColorLabel;							// 肌色ラベル
	public UILabel EyebrowLabel;							// 眉ラベル
	public UILabel EyesLabel;								// 目ラベル
	public UILabel MouthLabel;								// 口ラベル

	// 名前入力情報
	public UILabel ConfirmNameLabel;						// 確認・名前ラベル
	public UILabel ConfirmSexLabel;							// 確認・性別ラベル
	public UILabel ConfirmAgeLabel;							// 確認・年齢ラベル
	public UILabel ConfirmPersonalityLabel;					// 確認・性格ラベル
	public UIInput NameInputField;							// 名前入力フィールド
	public UIInput FamilyInputField;						// 姓入力フィールド

	// 性別
	private ProfileData.SexCode curSex;						// 現在の性別
	public UILabel SexLabel;								// 性別ラベル

	// 性格
	private PersonalityData personality;					// プレイヤー用性格
	/// <summary>
	/// Index into DefaultPersonalityRanks. The personality buttons wrap it within 0 to 7, and
	/// makeRandomCharacter picks it at random.
	/// </summary>
	private int defaultRanksOffset = 0;						// デフォルト性格ランクリストのオフセット
	public UILabel PersonalityLabel;						// 性格ラベル

	// 眼鏡
	private bool isSetGlass = false;						// 眼鏡にセットする
	/// <summary>
	/// Accessory record ID looked up by glassModelName.
	/// </summary>
	private const uint glassAccessoryID = 4;				// 眼鏡IDの定数
	/// <summary>
	/// Filled lazily by glassModelName the first time a glass model name is needed.
	/// </summary>
	private MasterAccessory masterAccessory;				// アクセサリマスタ情報
	public UILabel GlassLabel;								// ビューポート用眼鏡ラベル

	// 表情
	private HumanData.Expression currentExpression;			// 現在の表情

	// ゲームスタート
	private LoadUserData loadUserData;						// ユーザーロードリクエストハンドラ
	/// <summary>
	/// Shows the waiting text while the request runs and the world-building text once it finishes.
	/// </summary>
	public UILabel StartGameMessageLabel;					// ゲームスタート中メッセージラベル

	#endregion

	#region 定数
	// 表情タイプデフォルト
	private ProfileData.FacePartsType maleFacePartsType;	// 男のデフォルト表情タイプ
	#endregion

	#region 実行制御

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// Polls the start-game request every frame before the HTTP failure check.
		procUserRequest();

		// 通信エラー
		if(GameSystem.Instance.IsHttpFailed != 0)
		{
			// While the HTTP failure flag is non-zero, both drawers and the rotation buttons are
			// hidden again on every frame.
			setActiveModel(false);
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		// Base panel setup runs first; the rest of Initialize depends on nothing it returns.
		base.initialize();

		// A missing costume record stops initialisation here, leaving no appearance, models,
		// preload or mode set.
		maleCostume = Master.GetCostumeRecord(maleCostumeID);
		if(maleCostume == null){
			return;
		}

		femaleCostume = Master.GetCostumeRecord(femaleCostumeID);
		if(femaleCostume == null){
			return;
		}

		// Must run before initializeModel, because the drawers are initialised from appearance and
		// the current sex.
		makeRandomCharacter(true);
		initializeModel();

		// パーツ読み込み
		loadingCount = 0;
		// loadingCount is reset first, so after both calls it equals 16 until the callbacks bring
		// it back to 0.
		preLoadAsset(maleCostumeID);
		preLoadAsset(femaleCostumeID);

		// モード初期化
		changeMode(Modes.SelectMake);

		// 新規プレイの場合は注意書き
		if(isNewPlay){
			// The caution alert appears only when isNewPlay is true; its OK button calls
			// startAlertOKButtonClick by name.
			Root.AddAlertPanel(AbstractRoot.AlertType.Large,
				SystemText.CharacterCreateNoteOfCaution.GetText(),
				new AlertPanel.ButtonParam(
					SystemText.OK.GetText(), gameObject,
					"startAlertOKButtonClick", true, AtlasImage.button_foot_green),
				null, true);
		}

		// サーバーセーブフラグを戻しておく
		FileSystem.CleanSafeSave();
		// Clears the server save condition along with the safe-save cleanup before any creation
		// step.
		GameSystem.Instance.ResetServerSaveCondition();
	}

	/// <summary>
	/// ランダム見た目
	/// </summary>
	private void makeRandomCharacter(bool initializeSex)
	{
		// 見た目
		appearance = AppearanceData.CreateRandom();
		// Random.Range with ints excludes the upper bound, so this yields 0 to CountBeard minus 1.
		// If the sex set next is not Male, the inputSex setter overwrites it with None.
		currentBeard = (AppearanceData.BeardType)UnityEngine.Random.Range(0, AppearanceData.CountBeard);

		// The random button passes false, so the chosen sex stays while everything else is
		// rerolled.
		if(initializeSex)
		{
			// 性別
			inputSex = UnityUtility.Random() % 2 == 0 ?
				ProfileData.SexCode.Male : ProfileData.SexCode.Female;
		}

		// 眼鏡
		isSetGlass = UnityUtility.Random() % 4 == 0;

		// 名前
		initializeRandomName();

		// 性格
		defaultRanksOffset = UnityEngine.Random.Range(0, DefaultPersonalityRanks.Length);
		// Builds the personality from the offset just drawn; Random.Range(0, 8) yields 0 to 7.
		changePersonality();
	}

	/// <summary>
	/// 開始警告OKボタン選択
	/// </summary>
	private void startAlertOKButtonClick()
	{
		// Reached by name through the alert button parameters, so renaming it breaks the alert.
		playSE("se_ok");
	}
	#endregion

	#region データ読み込み
	/// <summary>
	/// ロード中状態取得
	/// </summary>
	/// <returns>読み込み中の場合はtrue</returns>
	private bool isLoading
	{
		// True while any preloaded hair prefab has not reported back.
		get{ return this.loadingCount > 0; }
	}

	/// <summary>
	/// コスチュームに依存するアセットを先行ロード
	/// </summary>
	/// <param name="costumeId">コスチュームID</param>
	private void preLoadAsset(uint costumeId)
	{
		// 全ての髪型を先にロードしておく
		int count = 8;
		// Loads hair styles 0 to 7; the hair style buttons wrap within the same eight values.
		for(int i = 0; i < count; ++i)
		{
			AppearanceData.HairType style = (AppearanceData.HairType)i;
			string modelName = AppearanceData.GetHairModelName(costumeId, style);

			// Each request reports back to assetLoadFinished, which decrements the counter.
			GameSystem.Instance.AssetBundleManager.LoadHairPrefab(
				modelName, assetLoadFinished);
			++loadingCount;
		}
	}

	/// <summary>
	/// アセットロード完了
	/// </summary>
	/// <param name="mainAsset">読み込んだアセット</param>
	private void assetLoadFinished(UnityEngine.Object mainAsset)
	{
		// Once the last of the 16 loads arrives, the count reaches 0 and the loading panel is
		// removed.
		--loadingCount;
		if(isLoading == false)
		{
			// The panel is only added by changeMode, when a mode other than SelectMake is entered
			// while loads are pending.
			removeNowLoadingPanel();
		}
	}
	#endregion

	#region モード変更

	#region モード変更時処理
	/// <summary>
	/// ランダムな姓名の初期化
	/// </summary>
	private void initializeRandomName()
	{
		// ランダム姓の採用
		if(FamilyInputField != null){
			// Writes straight into the input field, which inputFamily later reads.
			FamilyInputField.value = NameData.Family;
		}

		// ランダムな名の採用
		if(NameInputField != null){
			// The given name depends on inputSex, so callers set the sex before calling this.
			NameInputField.value = NameData.Name(inputSex);
		}
	}

	/// <summary>
	/// モード変更
	/// </summary>
	/// <param name="mode">新しいモード</param>
	/// <returns>モード変更に成功した場合はtrue</returns>
	private bool changeMode(Modes mode)
	{
		// Validation applies only when leaving Name, whether by Next or Prev.
		if(currentMode == Modes.Name)
		{
			// 名前か姓が使用できるかチェック
			string errorMessage;
			// CheckCharacterName may return an adjusted string, which is written back into the
			// input field.
			inputName = NameInputPanel.CheckCharacterName(
				inputName, out errorMessage);
			// The family name is only checked when the given name passed, so at most one error
			// message is shown.
			if(errorMessage == null){
				inputFamily = NameInputPanel.CheckCharacterName(
					inputFamily, out errorMessage);
			}

			// 使用できない文字列があったら先へ進まない
			if(errorMessage != null)
			{
				// The mode stays Name. The model is hidden under the alert, and
				// errorAlertOKButtonClick shows it again.
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
					errorMessage,
					new AlertPanel.ButtonParam(
						SystemText.OK.GetText(), gameObject,
						"errorAlertOKButtonClick", true, AtlasImage.button_foot_green),
					null, true);

				setActiveModel(false);
				// Callers ignore this result; because currentMode is unchanged, NextButtonClick's
				// StartGame check also fails.
				return false;
			}
		}

		currentMode = mode;

		// パーツがロード中ならここでダイアログ表示しておく
		if(mode != Modes.SelectMake && isLoading){
			// Covers entering Appearance or Name, via the auto buttons, before the 16 hair
			// preloads finish.
			addNowLoadingPanel();
		}

		// UIを初期化
		foreach(Modes value in Enum.GetValues(typeof(Modes)))
		{
			// オブジェクトが登録されているならアクティブ状態を変更
			int index = (int)value;
			// A mode with no slot in ModeObjects, or a null slot, is simply skipped.
			UnityEngine.GameObject obj = index >= 0 &&
				index < ModeObjects.Length ? ModeObjects[index] : null;
			if(obj != null){
				obj.SetActive(value == mode);
			}
		}

		// 共通UIの状態を変更
		bool isActiveCommonParts = mode != Modes.SelectMake && mode != Modes.StartGame;
		// Common parts are visible in Appearance, Face, Name and Confirm only.
		if(CommonParts != null){
			CommonParts.SetActive(isActiveCommonParts);
		}

		// 戻るボタンの状態とテキスト
		if(PrevButton != null){
			// Appearance is the first editing step, and PrevButtonClick only steps back from Face
			// or later, so Back is hidden there.
			bool isActiveBackButton = isActiveCommonParts && mode != Modes.Appearance;
			PrevButton.gameObject.SetActive(isActiveBackButton);
			if(isActiveBackButton){
				var label = PrevButton.GetComponentInChildren<UILabel>();
				if(label != null){
					label.text = mode == Modes.Confirm ?
						SystemText.No.GetText() : SystemText.Back.GetText();
				}
			}
		}

		// 確定ボタンのテキスト
		if(NextButton != null){
			var label = NextButton.GetComponentInChildren<UILabel>();
			if(label != null){
				label.text = mode == Modes.Confirm ?
					SystemText.Yes.GetText() : SystemText.GoNext.GetText();
			}
		}

		// ビューポート初期化
		if(isActiveCommonParts){
			// Viewport layout and camera follow the new mode. Modes without common parts hide the
			// models instead.
			updateViewport();
		}
		else{
			// ビューポートからは見えないようにしておく
			setActiveModel(false);
		}

		// 全部のラベルを更新
		updateAllLabel();

		// Reached only when the mode actually changed.
		return true;
	}

	/// <summary>
	/// 全部のラベルを更新
	/// </summary>
	private void updateAllLabel()
	{
		updateSexLabel();
		updateHairStyleLabel();
		updateHairColorLabel();
		updateSkinColorLabel();
		updateEyebrowLabel();
		updateEyesLabel();
		updateMouthLabel();
		updateGlassLabel();
		updateBeardLabel();
		updatePersonalityLabel();
		// Writes only when the mode is Confirm, so calling it from every mode change is harmless
		// elsewhere.
		updateConfirmLabel();
	}

	/// <summary>
	/// エラー警告OKボタン選択
	/// </summary>
	private void errorAlertOKButtonClick()
	{
		playSE("se_ok");
		// Shows the model again after the name error alert closes.
		setActiveModel(true);
	}
	#endregion

	#region ボタンイベントハンドラ
	/// <summary>
	/// 自動作成ボタン選択
	/// </summary>
	public void AutoButtonClick()
	{
		// 性別選択
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
			SystemText.CharacterCreateSelectSex.GetText(),
			new AlertPanel.ButtonParam[]{
				new AlertPanel.ButtonParam(
					SystemText.AdultMale.GetText(), gameObject,
					"AutoMaleButtonClick", true, AtlasImage.button_foot_green),
				new AlertPanel.ButtonParam(
					SystemText.AdultFemale.GetText(), gameObject,
					"AutoFemaleButtonClick", true, AtlasImage.button_foot_green)
			},
			null, true);

		// The sex choice alert calls AutoMaleButtonClick or AutoFemaleButtonClick by name.
		playSE("se_ok");
	}

	/// <summary>
	/// 自動作成（男）ボタン選択
	/// </summary>
	public void AutoMaleButtonClick()
	{
		// Setting the sex first lets initializeRandomName pick a matching given name; for a
		// non-male sex the setter also clears the beard.
		inputSex = ProfileData.SexCode.Male;
		initializeRandomName();
		// Jumps from SelectMake straight to Name, skipping Appearance and Face and keeping the
		// random look from Initialize.
		changeMode(Modes.Name);

		playSE("se_ok");
	}

	/// <summary>
	/// 自動作成（女）ボタン選択
	/// </summary>
	public void AutoFemaleButtonClick()
	{
		inputSex = ProfileData.SexCode.Female;
		initializeRandomName();
		changeMode(Modes.Name);

		playSE("se_ok");
	}

	/// <summary>
	/// 手動作成ボタン選択
	/// </summary>
	public void ManualButtonClick()
	{
		// Enters the step-by-step path; the Back button stays hidden in Appearance.
		changeMode(Modes.Appearance);
		playSE("se_ok");
	}

	/// <summary>
	/// ランダムにボタン選択
	/// </summary>
	public void RandomChangeButtonClick()
	{
		// Rerolls everything but the sex. Each update below then pushes the new appearance values
		// to the drawers and refreshes their labels.
		makeRandomCharacter(false);
		updateSkinColor();
		updateEyeBrow();
		updateEyes();
		updateMouth();
		updateHairStyle();
		updateHairColor();
		updateBeard();
		updateGlass();

		// Shows the model again in case an earlier alert or HTTP failure had hidden it.
		setActiveModel(true);
		playSE("se_ok");
	}

	/// <summary>
	/// 次へボタン選択
	/// </summary>
	public void NextButtonClick()
	{
		// 確認まで

		if(currentMode < Modes.StartGame){
			// Steps one mode forward, for example Name (3) to Confirm (4), with validation; from
			// Confirm (4) it goes to StartGame (5).
			changeMode(currentMode + 1);
		}

		// Checked after the step, so the click that enters StartGame also starts the request;
		// startRequest ignores later calls while a request exists.
		if(currentMode == Modes.StartGame){
			startRequest();
		}

		playSE("se_ok");
	}

	/// <summary>
	/// 戻るボタン選択
	/// </summary>
	public void PrevButtonClick()
	{
		// 顔確認から確認まで
		if(currentMode >= Modes.Face){
			// Face steps back to Appearance, Name to Face and Confirm to Name; Appearance and
			// SelectMake never step back.
			changeMode(currentMode - 1);
		}
		playSE("se_ok");
	}
	#endregion

	#endregion

	#region ビューポート制御

	#region プロパティ
	/// <summary>
	/// 現在のモデルビュワー
	/// </summary>
	private HumanModelDrawer currentViewportDrawer{
		get{
			// Drawer for the current sex; camera, viewport and rotation-button changes are applied
			// only to this one.
			return isMale ? MaleViewportDrawer : FemaleViewportDrawer;
		}
	}

	/// <summary>
	/// 男モデル
	/// </summary>
	private HumanModel maleModel{
		get{
			return MaleViewportDrawer.HumanModel;
		}
	}

	/// <summary>
	/// 女モデル
	/// </summary>
	private HumanModel femaleModel{
		get{
			return FemaleViewportDrawer.HumanModel;
		}
	}
	#endregion

	#region ビューポート初期化
	/// <summary>
	/// モデルの初期化
	/// </summary>
	private void initializeModel()
	{
		// 男
		MaleViewportDrawer.Initialize(appearance, maleCostumeID, null,
			ProfileData.FaceBaseType.Normal, maleFacePartsType, null);

		// 女
		AppearanceData femaleAppearance = new AppearanceData(appearance);
		// The female drawer gets its own AppearanceData built from appearance with the beard
		// forced to None.
		femaleAppearance.CurrentBeard = AppearanceData.BeardType.None;
		FemaleViewportDrawer.Initialize(femaleAppearance, femaleCostumeID, null,
			ProfileData.FaceBaseType.Normal, femaleFacePartsType, null);

		// カメラ初期状態を記録
		defaultCameraDirection = currentViewportDrawer.ModelViewport.CameraDirection;
		// Defaults are captured after both drawers are initialised and before updateViewport first
		// overrides them.
		defaultCameraFieldOfView = currentViewportDrawer.ModelViewport.CameraFieldOfView;
		defaultRotationButtonY = currentViewportDrawer.LeftRotationButton.transform.localPosition.y;

		// 初期化処理
		updateViewport();
	}

	/// <summary>
	/// ビューポート更新
	/// </summary>
	private void updateViewport()
	{
		// 表示
		setActiveModel(true);
		// The glass model follows isSetGlass on every viewport refresh, including sex toggles.
		updateGlassModel();

		UnityEngine.Transform topLeft, bottomRight;

		// The default branch covers SelectMake, Appearance, Confirm and StartGame: the main
		// rectangle and the recorded camera.
		switch(currentMode)
		{
		// カメラデフォルト
		default:
			topLeft = ViewportTopLeft;
			bottomRight = ViewportBottomRight;
			currentViewportDrawer.ModelViewport.CameraDirection = defaultCameraDirection;
			currentViewportDrawer.ModelViewport.CameraFieldOfView = defaultCameraFieldOfView;
			break;
		// 顔を見るとき
		case Modes.Face:
			topLeft = FaceViewportTopLeft;
			bottomRight = FaceViewportBottomRight;

			// カメラ設定
			UnityEngine.Vector3 cameraDirection = defaultCameraDirection;
			// For example, a default direction (x, y, z) becomes (x, FaceCameraDirectionMaleY, z)
			// for a male; X and Z are left unchanged.
			cameraDirection.y = isMale ? FaceCameraDirectionMaleY : FaceCameraDirectionFemaleY;
			currentViewportDrawer.ModelViewport.CameraDirection = cameraDirection;
			currentViewportDrawer.ModelViewport.CameraFieldOfView = FaceCameraFieldOfView;
			break;
		// 名前のとき
		case Modes.Name:
			topLeft = NameViewportTopLeft;
			bottomRight = NameViewportBottomRight;
			currentViewportDrawer.ModelViewport.CameraDirection = defaultCameraDirection;
			currentViewportDrawer.ModelViewport.CameraFieldOfView = defaultCameraFieldOfView;
			break;
		}

		// Both drawers get the same rectangle, so toggling the sex keeps the layout.
		MaleViewportDrawer.ModelViewport.InitializeViewport(topLeft, bottomRight);
		FemaleViewportDrawer.ModelViewport.InitializeViewport(topLeft, bottomRight);

		// 左右ボタンの角度
		float rotateButtonY = currentMode == Modes.Face ?
			FaceCameraRotationButtonY : defaultRotationButtonY;
		// Face mode moves both rotation buttons to FaceCameraRotationButtonY; every other mode
		// restores the recorded Y.
		if(currentViewportDrawer.LeftRotationButton != null){
			UnityEngine.Vector3 leftPos = currentViewportDrawer.LeftRotationButton.transform.localPosition;
			leftPos.y = rotateButtonY;
			currentViewportDrawer.LeftRotationButton.transform.localPosition = leftPos;
		}
		if(currentViewportDrawer.RightRotationButton != null){
			UnityEngine.Vector3 rightPos = currentViewportDrawer.RightRotationButton.transform.localPosition;
			rightPos.y = rotateButtonY;
			currentViewportDrawer.RightRotationButton.transform.localPosition = rightPos;
		}

		// カメラ更新
		currentViewportDrawer.ModelViewport.UpdateCamera();
	}

	/// <summary>
	/// モデルの表示状態変更
	/// </summary>
	/// <param name="isActive">表示する場合はtrue</param>
	private void setActiveModel(bool isActive)
	{
		// isFemale is the negation of isMale, so at most one drawer is active, and with false both
		// are hidden.
		MaleViewportDrawer.gameObject.SetActive(isActive && isMale);
		FemaleViewportDrawer.gameObject.SetActive(isActive && isFemale);
		// Only the current drawer's rotation buttons are toggled.
		currentViewportDrawer.RotationButtonSetActive(isActive);
	}
	#endregion

	#endregion

	#region 各部設定

	#region 見た目・モデル
	/// <summary>
	/// 性別ごとのコスチューム
	/// </summary>
	private uint maleCostumeID{
		// Fixed costume ID used for the record lookup, hair model names and body texture names.
		get{ return 0x3E; }
	}

	/// <summary>
	/// 女のコスチュームID
	/// </summary>
	private uint femaleCostumeID{
		get{ return 0x3F; }
	}

	/// <summary>
	/// 現在のコスチュームID
	/// </summary>
	private uint currentCostumeId{
		// Costume ID for the current sex.
		get{ return isMale ? maleCostumeID : femaleCostumeID; }
	}

	/// <summary>
	/// 現在のコスチューム
	/// </summary>
	public MasterCostume currentCostume{
		get{ return isMale ? maleCostume : femaleCostume; }
	}
	#endregion

	#region ヘアスタイル
	/// <summary>
	/// 現在の髪型
	/// </summary>
	private AppearanceData.HairType currentHairStyle{
		get{ return appearance.HairStyle; }
		set{ appearance.HairStyle = value; }
	}

	/// <summary>
	/// ヘアスタイルラベルの更新
	/// </summary>
	private void updateHairStyleLabel()
	{
		if(HairStyleLabel != null){
			HairStyleLabel.text = string.Format(
				SystemText.HairStyleFormat.GetText(),
				AppearanceData.GetHairStyleText(currentHairStyle));
		}
	}

	/// <summary>
	/// ヘアスタイル・▲ボタン選択
	/// </summary>
	public void HairStyleUpButtonClick()
	{
		// Wraps within 0 to 7: style 7 plus 1 gives 8, which becomes 0.
		int work = (int)currentHairStyle + 1;
		currentHairStyle = (AppearanceData.HairType)(work >= 8 ? 0 : work);
		updateHairStyle();
		playSE("se_switch");
	}

	/// <summary>
	/// ヘアスタイル・▼ボタン選択
	/// </summary>
	public void HairStyleDownButtonClick()
	{
		int work = (int)currentHairStyle - 1;
		// Style 0 minus 1 gives -1, which wraps to 7.
		currentHairStyle = (AppearanceData.HairType)(work < 0 ? 7 : work);
		updateHairStyle();
		playSE("se_switch");
	}

	/// <summary>
	/// ヘアスタイルの更新
	/// </summary>
	private void updateHairStyle()
	{
		// モデル更新
		maleModel.LoadHairPrefab(maleCostumeID, currentHairStyle);
		// The colour is applied again after each hair prefab load, so the newly loaded hair gets
		// the current colour.
		maleModel.SetHairColor(currentHairColor);

		femaleModel.LoadHairPrefab(femaleCostumeID, currentHairStyle);
		femaleModel.SetHairColor(currentHairColor);

		// ラベル更新
		updateHairStyleLabel();
	}
	#endregion

	#region 髪色
	/// <summary>
	/// 現在の髪色
	/// </summary>
	private int currentHairColor{
		// Hair colour runs from 1 to 8, not from 0.
		get{ return appearance.OriginalHairColor; }
		set{ appearance.OriginalHairColor = value; }
	}

	/// <summary>
	/// 髪色ラベルの更新
	/// </summary>
	private void updateHairColorLabel()
	{
		if(HairColorLabel != null){
			HairColorLabel.text = string.Format(
				SystemText.HairColorFormat.GetText(),
				AppearanceData.GetHairColorText(currentHairColor));
		}
	}

	/// <summary>
	/// 髪色・▼ボタン選択
	/// </summary>
	public void HairColorDownButtonClick()
	{
		int work = currentHairColor - 1;
		// Colour 1 minus 1 gives 0, which is below 1, so it wraps to 8.
		currentHairColor = work < 1 ? 8 : work;
		updateHairColor();
		playSE("se_switch");
	}

	/// <summary>
	/// 髪色・▲ボタン選択
	/// </summary>
	public void HairColorUpButtonClick()
	{
		int work = currentHairColor + 1;
		// Colour 8 plus 1 gives 9, which wraps to 1.
		currentHairColor = work >= 9 ? 1 : work;
		updateHairColor();
		playSE("se_switch");
	}

	/// <summary>
	/// 髪色の更新
	/// </summary>
	private void updateHairColor()
	{
		maleModel.SetHairColor(currentHairColor);
		// The beard takes the hair colour too, so it is recoloured on the male model.
		maleModel.SetBeard(currentBeard, currentHairColor);
		femaleModel.SetHairColor(currentHairColor);
		updateHairColorLabel();
	}
	#endregion

	#region 髭
	/// <summary>
	/// 現在の髭
	/// </summary>
	private AppearanceData.BeardType currentBeard
	{
		get
		{
			// For a non-male sex the getter reports None even if appearance still holds a beard,
			// for example after a reroll with the sex kept.
			return inputSex == ProfileData.SexCode.Male ?
				appearance.CurrentBeard : AppearanceData.BeardType.None;
		}
		set
		{
			appearance.CurrentBeard = value;
		}
	}

	/// <summary>
	/// 髭のラベル更新
	/// </summary>
	private void updateBeardLabel()
	{
		// The beard selector is shown only for a male; the label shows the masked value from
		// currentBeard.
		if(isMale){
			BeardSelecter.SetActive(true);

			if(BeardLabel != null){
				BeardLabel.text = string.Format(
					SystemText.BeardFormat.GetText(),
					AppearanceData.GetBeardText(currentBeard));
			}
		}
		else{
			BeardSelecter.SetActive(false);
		}
	}

	/// <summary>
	/// 髭・▲ボタン選択
	/// </summary>
	public void BeardUpButtonClick()
	{
		int work = (int)currentBeard + 1;
		// Wraps within 0 to CountBeard minus 1.
		currentBeard = (AppearanceData.BeardType)(work >= AppearanceData.CountBeard ? 0 : work);
		updateBeard();
		playSE("se_switch");
	}

	/// <summary>
	/// 髭・▼ボタン選択
	/// </summary>
	public void BeardDownButtonClick()
	{
		int work = (int)currentBeard - 1;
		// Going below 0 wraps to the last beard type.
		currentBeard = (AppearanceData.BeardType)(work < 0 ? AppearanceData.CountBeard - 1 : work);
		updateBeard();
		playSE("se_switch");
	}

	/// <summary>
	/// 髭の更新
	/// </summary>
	private void updateBeard()
	{
		// モデル更新
		maleModel.SetBeard(currentBeard, currentHairColor);

		// ラベル更新
		updateBeardLabel();
	}
	#endregion

	#region 肌色
	/// <summary>
	/// 現在の肌色
	/// </summary>
	private AppearanceData.SkinColors currentSkinColor{
		get{ return appearance.SkinColor; }
		set{ appearance.SkinColor = value; }
	}

	/// <summary>
	/// 肌色ラベルの更新
	/// </summary>
	private void updateSkinColorLabel()
	{
		if(SkinColorLabel != null){
			SkinColorLabel.text = string.Format(
				SystemText.SkinColorFormat.GetText(),
				AppearanceData.GetSkinColorText(currentSkinColor));
		}
	}

	/// <summary>
	/// 肌色・▲ボタン選択
	/// </summary>
	public void SkinColorUpButtonClick()
	{
		int work = (int)currentSkinColor + 1;
		// Wraps within 0 to CountSkinColor minus 1.
		currentSkinColor = (AppearanceData.SkinColors)(work >= AppearanceData.CountSkinColor ? 0 : work);
		updateSkinColor();
		playSE("se_switch");
	}

	/// <summary>
	/// 肌色・▼ボタン選択
	/// </summary>
	public void SkinColorDownButtonClick()
	{
		int work = (int)currentSkinColor - 1;
		currentSkinColor = (AppearanceData.SkinColors)(work < 0 ? AppearanceData.CountSkinColor - 1 : work);
		updateSkinColor();
		playSE("se_switch");
	}

	/// <summary>
	/// 肌色の更新
	/// </summary>
	private void updateSkinColor()
	{
		// モデル更新
		string textureName = HumanModel.GetBodyTextureName(
			maleCostume.TextureName, currentSkinColor);
		// The body texture name comes from the costume's texture name and the skin colour; the
		// face base is recoloured with the same skin colour.
		maleModel.LoadBodyTexture(textureName);
		maleModel.SetFaceBaseTexture(ProfileData.FaceBaseType.Normal, currentSkinColor);

		// 女
		textureName = HumanModel.GetBodyTextureName(
			femaleCostume.TextureName, currentSkinColor);
		femaleModel.LoadBodyTexture(textureName);
		femaleModel.SetFaceBaseTexture(ProfileData.FaceBaseType.Normal, currentSkinColor);

		// ラベル更新
		updateSkinColorLabel();
	}
	#endregion

	#region 眉
	/// <summary>
	/// 現在の眉
	/// </summary>
	private int currentEyebrow{
		get{ return appearance.EyeBrow; }
		set{ appearance.EyeBrow = value; }
	}

	/// <summary>
	/// 眉ラベルの更新
	/// </summary>
	private void updateEyebrowLabel()
	{
		if(EyebrowLabel != null){
			// Shown 1-based: stored value 0 displays as 1.
			EyebrowLabel.text = string.Format(
				SystemText.EyebrowFormat.GetText(),
				currentEyebrow + 1);
		}
	}

	/// <summary>
	/// 眉・▲ボタン選択
	/// </summary>
	public void EyebrowUpButtonClick()
	{
		int work = currentEyebrow + 1;
		// Stored range is 0 to 29: 29 plus 1 gives 30, which wraps to 0.
		currentEyebrow = work >= 30 ? 0 : work;
		updateEyeBrow();
		playSE("se_switch");
	}

	/// <summary>
	/// 眉・▼ボタン選択
	/// </summary>
	public void EyebrowDownButtonClick()
	{
		int work = currentEyebrow - 1;
		// 0 minus 1 wraps to 29.
		currentEyebrow = work < 0 ? 29 : work;
		updateEyeBrow();
		playSE("se_switch");
	}

	/// <summary>
	/// 眉の更新
	/// </summary>
	private void updateEyeBrow()
	{
		// モデル更新
		updateFacePartsTexture();

		// ラベル更新
		updateEyebrowLabel();
	}
	#endregion

	#region 目
	/// <summary>
	/// 現在の目
	/// </summary>
	private int currentEyes{
		get{ return appearance.Eyes; }
		set{ appearance.Eyes = value; }
	}

	/// <summary>
	/// 目ラベルの更新
	/// </summary>
	private void updateEyesLabel()
	{
		if(EyesLabel != null){
			// Shown 1-based, like the eyebrow label.
			EyesLabel.text = string.Format(
				SystemText.EyesFormat.GetText(),
				currentEyes + 1);
		}
	}

	/// <summary>
	/// 眼・▲ボタン選択
	/// </summary>
	public void EyesUpButtonClick()
	{
		int work = currentEyes + 1;
		// Same 0 to 29 wrap as the eyebrows.
		currentEyes = work >= 30 ? 0 : work;
		updateEyes();
		playSE("se_switch");
	}

	/// <summary>
	/// 眼・▼ボタン選択
	/// </summary>
	public void EyesDownButtonClick()
	{
		int work = currentEyes - 1;
		currentEyes = work < 0 ? 29 : work;
		updateEyes();
		playSE("se_switch");
	}

	/// <summary>
	/// 目の更新
	/// </summary>
	private void updateEyes()
	{
		// モデル更新
		updateFacePartsTexture();

		// ラベル更新
		updateEyesLabel();
	}
	#endregion

	#region 口
	/// <summary>
	/// 現在の口
	/// </summary>
	private int currentMouth{
		get{ return appearance.Mouth; }
		set{ appearance.Mouth = value; }
	}

	/// <summary>
	/// 口ラベルの更新
	/// </summary>
	private void updateMouthLabel()
	{
		if(MouthLabel!= null){
			// Shown 1-based; the stored range is 0 to 29.
			MouthLabel.text = string.Format(
				SystemText.MouthFormat.GetText(),
				currentMouth + 1);
		}
	}

	/// <summary>
	/// 口・▲ボタン選択
	/// </summary>
	public void MouthUpButtonClick()
	{
		int work = currentMouth + 1;
		// Same 0 to 29 wrap as the eyebrows and eyes.
		currentMouth = work >= 30 ? 0 : work;
		updateMouth();
		playSE("se_switch");
	}

	/// <summary>
	/// 口・▼ボタン選択
	/// </summary>
	public void MouthDownButtonClick()
	{
		int work = currentMouth - 1;
		currentMouth = work < 0 ? 29 : work;
		updateMouth();
		playSE("se_switch");
	}

	/// <summary>
	/// 口の更新
	/// </summary>
	private void updateMouth()
	{
		// モデル更新
		updateFacePartsTexture();

		// ラベル更新
		updateMouthLabel();
	}
	#endregion

	#region 確認
	/// <summary>
	/// モードが確認のとき、表示する内容を更新する
	/// </summary>
	private void updateConfirmLabel()
	{
		// Confirm labels are filled only in Confirm mode, after name validation has run on leaving
		// Name.
		if(currentMode == Modes.Confirm)
		{
			// 名前
			if(ConfirmNameLabel != null){
				ConfirmNameLabel.text = string.Format(
					SystemText.NameFormat.GetText(), fullName);
			}

			// 性別
			if(ConfirmSexLabel != null){
				ConfirmSexLabel.text = string.Format(
					SystemText.SexFormat.GetText(), sexText);
			}

			// 年齢
			if(ConfirmAgeLabel != null){
				// The age text is formatted first and then wrapped in the prefix format.
				string age = string.Format(
					SystemText.AgeFormat.GetText(), ProfileData.AgeAdult);
				ConfirmAgeLabel.text = string.Format(
					SystemText.AgePrefixFormat.GetText(), age);
			}

			// 性格
			if(ConfirmPersonalityLabel != null){
				ConfirmPersonalityLabel.text = string.Format(
					SystemText.PersonalityFormat.GetText(),
					personality.ToString);
			}
		}
	}
	#endregion

	#region 名前
	/// <summary>
	/// 名前
	/// </summary>
	private string inputName{
		// Reads and writes the input field directly, so the field's contents are the name used by
		// MakePlayer.
		get{ return NameInputField.value; }
		set { NameInputField.value = value; }
	}

	/// <summary>
	/// 姓
	/// </summary>
	private string inputFamily{
		get{ return FamilyInputField.value; }
		set { FamilyInputField.value = value; }
	}

	/// <summary>
	/// フルネーム
	/// </summary>
	private string fullName{
		get{
			// The given name is passed first and the family name second; the format text decides
			// the displayed order.
			return string.Format(SystemText.FullNameFormat.GetText(),
				inputName, inputFamily);
		}
	}
	#endregion

	#region 性別
	/// <summary>
	/// 入力性別
	/// </summary>
	private ProfileData.SexCode inputSex{
		get{ return curSex; }
		set
		{
			curSex = value;

			// 男性じゃなかったら髭を消しておく
			if(curSex != ProfileData.SexCode.Male){
				// Clearing the beard is lasting: toggling Female and then back to Male leaves the
				// beard at None.
				currentBeard = AppearanceData.BeardType.None;
			}
		}
	}

	/// <summary>
	/// 男性ならtrueを返す
	/// </summary>
	private bool isMale{
		get{ return inputSex == ProfileData.SexCode.Male; }
	}

	/// <summary>
	/// 女性ならtrueを返す
	/// </summary>
	private bool isFemale{
		get{ return !isMale; }
	}

	/// <summary>
	/// 性別からテキストを返す
	/// </summary>
	private string sexText{
		get
		{
			return isMale ?
				SystemText.AdultMale.GetText() :
				SystemText.AdultFemale.GetText();
		}
	}

	/// <summary>
	/// 性別ラベルの更新
	/// </summary>
	private void updateSexLabel()
	{
		if(SexLabel != null){
			SexLabel.text = string.Format(
				SystemText.SexFormat.GetText(), sexText);
		}
	}

	/// <summary>
	/// 性別のトグル
	/// </summary>
	private void toggleSexCode()
	{
		inputSex = isMale ?
			ProfileData.SexCode.Female : ProfileData.SexCode.Male;
		// updateViewport switches the visible drawer and applies the mode's camera to it.
		updateViewport();
		updateSexLabel();
		updateBeardLabel();
	}

	/// <summary>
	/// 男女・▲ボタン選択
	/// </summary>
	public void SexUpButtonClick()
	{
		toggleSexCode();
		playSE("se_switch");
	}

	/// <summary>
	/// 男女・▼ボタン選択
	/// </summary>
	public void SexDownButtonClick()
	{
		toggleSexCode();
		playSE("se_switch");
	}
	#endregion

	#region 性格
	/// <summary>
	/// デフォルト性格ランクリスト
	/// </summary>
	private PersonalityData.Rank[] getDefaultRanks
	{
		get{
			// The offset is passed through UnityUtility.Range with bounds 0 and Length minus 1,
			// and the result is stored back before indexing.
			defaultRanksOffset = UnityUtility.Range(
				0, DefaultPersonalityRanks.Length - 1, defaultRanksOffset);
			return DefaultPersonalityRanks[defaultRanksOffset];
		}
	}

	/// <summary>
	/// 性格ラベルの更新
	/// </summary>
	private void updatePersonalityLabel()
	{
		if(personality != null &&
			PersonalityLabel != null)
		{
			PersonalityLabel.text = string.Format(
				SystemText.PersonalityFormat.GetText(),
				personality.ToString);
		}
	}

	/// <summary>
	/// 性格・▲ボタン選択
	/// </summary>
	public void PersonalityUpButtonClick()
	{
		// Wraps within 0 to 7: 7 plus 1 becomes 0.
		++defaultRanksOffset;
		if(defaultRanksOffset >= DefaultPersonalityRanks.Length){
			defaultRanksOffset = 0;
		}
		changePersonality();
		playSE("se_switch");
	}

	/// <summary>
	/// 性格・▼ボタン選択
	/// </summary>
	public void PersonalityDownButtonClick()
	{
		--defaultRanksOffset;
		if(defaultRanksOffset < 0){
			defaultRanksOffset = DefaultPersonalityRanks.Length - 1;
		}
		changePersonality();
		playSE("se_switch");
	}

	/// <summary>
	/// 性格変更
	/// </summary>
	private void changePersonality()
	{
		PersonalityData.Rank[] ranks = getDefaultRanks;
		// The three ranks are passed in array order; for example, offset 5 gives High, Low, High.
		personality = new PersonalityData(ranks[0], ranks[1], ranks[2]);
		updatePersonalityLabel();
	}
	#endregion

	#region 眼鏡
	/// <summary>
	/// 眼鏡のアクセサリモデル名
	/// </summary>
	/// <value>眼鏡のアクセサリモデル名</value>
	private string glassModelName{
		get{
			// The record is fetched once and kept; when it is missing, null is returned and
			// fetched again on the next access.
			if(masterAccessory == null){
				masterAccessory = Master.GetAccessoryRecord(glassAccessoryID);
				if(masterAccessory == null){
					return null;
				}
			}
			return masterAccessory.ModelName;
		}
	}

	/// <summary>
	/// 眼鏡ラベルの更新
	/// </summary>
	private void updateGlassLabel()
	{
		if(GlassLabel != null)
		{
			GlassLabel.text = string.Format(
				SystemText.GlassFormat.GetText(),
				isSetGlass ? SystemText.Exist.GetText() : SystemText.None.GetText());
		}
	}

	/// <summary>
	/// 眼鏡・▲ボタン選択
	/// </summary>
	public void GlassUpButtonClick()
	{
		// Up and down both simply toggle the flag.
		isSetGlass = !isSetGlass;
		updateGlass();
		playSE("se_switch");
	}

	/// <summary>
	/// 眼鏡・▼ボタン選択
	/// </summary>
	public void GlassDownButtonClick()
	{
		isSetGlass = !isSetGlass;
		updateGlass();
		playSE("se_switch");
	}

	/// <summary>
	/// 眼鏡の更新
	/// </summary>
	private void updateGlass()
	{
		// モデル更新
		updateGlassModel();

		// ラベル更新
		updateGlassLabel();
	}

	/// <summary>
	/// 使用する眼鏡モデルの更新
	/// </summary>
	private void updateGlassModel()
	{
		if(isSetGlass){
			// アクセサリモデルを読み込む
			if(maleModel.IsSetAccessory(AccessoryType.Glass) == false){
				maleModel.LoadAccessoryPrefab(glassModelName, AccessoryType.Glass);
			}
			if(femaleModel.IsSetAccessory(AccessoryType.Glass) == false){
				femaleModel.LoadAccessoryPrefab(glassModelName, AccessoryType.Glass);
			}
		}
		else{
			// 眼鏡モデルを外す
			maleModel.RemoveAccessoryModel(AccessoryType.Glass);
			femaleModel.RemoveAccessoryModel(AccessoryType.Glass);
		}
	}
	#endregion

	#region 顔
	/// <summary>
	/// 表情変更ボタン選択
	/// </summary>
	public void ExpressionChangeButtonClick()
	{
		int work = (int)currentExpression + 1;
		// Wraps back to the first expression after the last one.
		work = work >= EnumUtility.Length<HumanData.Expression>() ? 0 : work;
		changeExpression((HumanData.Expression)work);
		playSE("se_switch");
	}

	/// <summary>
	/// 表情変更
	/// </summary>
	/// <param name="expression">新しい表情</param>
	private void changeExpression(HumanData.Expression expression)
	{
		currentExpression = expression;
		updateFacePartsTexture();
	}
	#endregion

	#region 共通
	/// <summary>
	/// 顔パーツテクスチャを更新する
	/// </summary>
	private void updateFacePartsTexture()
	{
		// The same expression is passed for all three parts, and both models refresh from the
		// shared appearance.
		maleModel.SetFacePartsTexture(appearance,
			maleFacePartsType, currentExpression, currentExpression, currentExpression);
		femaleModel.SetFacePartsTexture(appearance,
			femaleFacePartsType, currentExpression, currentExpression, currentExpression);
	}
	#endregion
	#endregion

	#region ゲーム開始
	/// <summary>
	/// リクエスト開始
	/// </summary>
	private void startRequest()
	{
		// At most one request exists at a time; Update polls it through procUserRequest.
		if(loadUserData == null){
			// 通信中表示
			StartGameMessageLabel.text = SystemText.CommunicationWait.GetText();
			// ユーザーデータ読み込み
			loadUserData = new LoadUserData();
		}
	}

	/// <summary>
	/// ユーザーリクエスト更新
	/// </summary>
	private void procUserRequest()
	{
		if(loadUserData != null){
			// Results other than Error and Finished leave the request in place, so it is polled
			// again on the next frame.
			switch(loadUserData.TestLoading(false)){
			case LoadUserData.Result.Error:
				// Clears the request before the alert, whose Back button returns to the title.
				loadUserData = null;
				Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
					SystemText.CommunicationError.GetText(),
					new AlertPanel.ButtonParam(
						SystemText.Back.GetText(), gameObject,
						"errorAlertCloseButtonClick", true, AtlasImage.button_foot_green),
					null, true);
				break;
			case LoadUserData.Result.Finished:
				loadUserData = null;
				StartGameMessageLabel.text = SystemText.CharacterCreateMakeWorld.GetText();
				// Invoke looks up gameStart by name, so renaming that method breaks the start.
				Invoke("gameStart", 0.01f);
				break;
			}
		}
	}


	/// <summary>
	/// 通信エラー確認警告キャンセルボタン選択
	/// </summary>
	private void errorAlertCloseButtonClick()
	{
		playSE("se_cancel");
		goTitle();
	}

	/// <summary>
	/// タイトルに戻る
	/// </summary>
	private void goTitle()
	{
		GameSystem.Instance.GoTitle();
	}

	/// <summary>
	/// 新規プレイならtrueを返す
	/// </summary>
	private bool isNewPlay{
		get{
			// False only when an old player environment exists, the player is not enabled, and the
			// saved player is null, dead-ended, or a traveler in critical condition.
			bool ret = true;

			// 旧プレイ環境があり、プレイヤーが無効で続行できない状態なら新規プレイではない
			if(WorldData.TestOldPlayerEnv()){
				if(HumanData.IsEnablePlayer == false){
					HumanData pc = WorldData.PlayerData;
					if(pc == null || pc.IsDeadEndPcFlag ||
						(pc.IsTraveler && pc.IsCriticalCondition)){
						ret = false;
					}
				}
			}

			return ret;
		}
	}

	/// <summary>
	/// 旧プレイしたかどうかをテスト＆退避
	/// </summary>
	/// <returns>新プレイで遊んだ場合はtrue</returns>
	private bool testOldPlay()
	{
		bool isNewWorld = true;
		// Saves the current environment first if none is stored, so the following check always has
		// one to inspect.
		if(WorldData.TestOldPlayerEnv() == false){
			WorldData.PushOldPlayerEnv();
		}
		
		if(WorldData.TestOldPlayerEnv()){
			if(HumanData.IsEnablePlayer == false){
				HumanData pc = WorldData.PlayerData;
				if(pc == null || pc.IsDeadEndPcFlag ||
					(pc.IsTraveler && pc.IsCriticalCondition)){
					isNewWorld = false;
				}
			}
		}
		// True means the saved player cannot continue, which sends gameStart to oldGameStart.
		return !isNewWorld;
	}

	/// <summary>
	/// ゲームスタート
	/// </summary>
	private void gameStart()
	{
		// A continuable or enabled player leads to a fresh start that drops the saved environment.
		if(testOldPlay() == false){
			newGameStart();
		}
		else{
			oldGameStart();
		}
	}

	/// <summary>
	/// ニューゲーム開始
	/// </summary>
	private void newGameStart()
	{
		// 旧プレイ環境捨てる
		WorldData.DropOldPlayerEnv();

		// 世界を作り始める
		WorldInit worldInit = new WorldInit();
		if(worldInit != null){
			// Runs after the old environment is dropped and WorldInit is constructed.
			beginNewGame();
		}
	}

	/// <summary>
	/// 旧プレイ開始
	/// </summary>
	private void oldGameStart()
	{
		// Re-tests with the same conditions. If the player still cannot continue, the saved
		// environment is kept and later restored by PopOldPlayerEnv in beginNewGame.
		if(testOldPlay() == false){
			newGameStart();
		}
		else{
			beginNewGame();
		}
	}

	/// <summary>
	/// ゲーム開始
	/// </summary>
	private void beginNewGame()
	{
		// PCを作成
		WorldData.Companys.Traveler.MakePlayer(inputName, inputFamily,
			inputSex, appearance, personality, isSetGlass);

		// 旅先にいるPCデータを削除しておく
		WorldData.Companys.Traveler.CleanOldTravelPC();

		// シーンを読み込む
		WorldData.LoadCurrentAreaScene();

		// テロップを有効にする
		WorldData.TelopMessages.EnableTelop();

		// 旧プレイからのパラメータ繰り戻し
		WorldData.PopOldPlayerEnv();

		// こんにゃく現象対処ルーチン
		User.RollbackRepaymentItem();
	}
	#endregion
}
