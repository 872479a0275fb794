/*
 * Runs the screen where a character's face and hair are changed, and switches between that screen
 * and the costume view. Initialize must come first: it keeps the character, makes two copies of
 * its appearance (an untouched base and a working copy), builds the hair colour cycle and wires
 * each left/right button group. Each button steps one part with wrap-around, updates the 3D model
 * or face texture, refreshes the required-item icons and relabels itself. Changes are found by
 * comparing the working copy with the base, which decides which consumable items are needed.
 * Decision then opens three confirmation steps in a chain.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using System;


/// <summary>
/// 着替えのボタンを押したときの顔替え画面の処理をするクラス
/// 配置場所::"CenterAnchor/ListPanel/ChangeCostume(Clone)/HairAndFaceChange"
/// </summary>
public class HairAndFaceChange : MonoBehaviour
{
	/// <summary>
	/// 回転ボタン用のオブジェクト
	/// 配置場所::"CenterAnchor/ListPanel/ChangeCostume(Clone)/RotationButtonObject"
	/// </summary>
	[SerializeField]
	private GameObject RotationButtonObject;

	/// <summary>
	/// 着替えのビューを持つオブジェクト
	/// 配置場所::"CenterAnchor/ListPanel/ChangeCostume(Clone)/CostumeObject"
	/// </summary>
	[SerializeField]
	private GameObject CostumeObject;
	/// <summary>
	/// 顔替えのビューを持つオブジェクト
	/// 配置場所::"CenterAnchor/ListPanel/ChangeCostume(Clone)/FaceObject"
	/// </summary>
	[SerializeField]
	private GameObject FaceObject;

	/// <summary>
	/// ModelDrawerを持つコンポーネント
	/// 配置場所::"CenterAnchor/ListPanel/ChangeCostume(Clone)/ModelDrawer"
	/// </summary>
	[SerializeField]
	private HumanModelDrawer humanModelDrawer;
	/// <summary>
	/// カメラを持つコンポーネント
	/// 配置場所::"CenterAnchor/ListPanel/ChangeCostume(Clone)/Camera"
	/// </summary>
	[SerializeField]
	private WidgetViewport widgetViewport;
	/// <summary>
	/// ChangePanelの切り替えの元を持つなにか
	/// 配置場所::"CenterAnchor/ListPanel/ChangeCostume(Clone)/Selection"
	/// </summary>
	[SerializeField]
	private UIGrid grid;

	/// <summary>
	/// Camera and layout settings for one panel type, looked up by (int)ChangePanelType in
	/// ChangeListPanel. For Costume, CameraPosition.y is replaced by MaleCameraY or FemaleCameraY.
	/// For Face, the camera direction and angle are fixed in code, so only Fov, the rotation button
	/// position and the two viewport corners are used.
	/// </summary>
	[Serializable]
	public class ChangePanelData
	{
		public Vector3 RotationButtonObjectPosition;
		public Vector3 CameraPosition;
		public Vector3 CameraAngle;
		public float MaleCameraY;
		public float FemaleCameraY;
		public float Fov;
		public Transform LeftTop;
		public Transform RightBottom;
	}
	/// <summary>
	/// 着替えか顔替えのタイプ
	/// </summary>
	public enum ChangePanelType
	{
		Costume,
		Face
	}
	/// <summary>
	/// Sized to the number of ChangePanelType names, so Costume is index 0 and Face is index 1.
	/// </summary>
	[SerializeField]
	private ChangePanelData[] changePanelData = new ChangePanelData[System.Enum.GetNames(typeof(ChangePanelType)).Length];

	/// <summary>
	/// One step of the hair colour cycle. It wraps a dye item, or null for the "colour 0" entry,
	/// together with the colour the character had when the list was built.
	/// </summary>
	public class changeHairColor
	{
		public changeHairColor(MasterItem mItem, int nowColor)
		{
			NowColor = nowColor;
			MaterItem = mItem;
			if (mItem != null)
			{
				// The dye's colour id comes from EffectValue cast to int. An entry equal to the
				// starting colour is labelled with the not-change text instead of the item name.
				ColorId = (int)mItem.EffectValue;
				if (ColorId == nowColor)
					Name = SystemText.NotChange.GetText();
				else
				{
					var str = string.IsNullOrEmpty(mItem.Name) ? string.Empty : mItem.Name;
					if (LanguageSettings.IsEnglish)
					{
						// In English the colour name is everything before the last "Hair". If the
						// name has no "Hair", the whole name is kept.
						int lastIndex = str.LastIndexOf("Hair");
						str = lastIndex >= 0 ? str.Substring(0, lastIndex) : str;
					}
					else
					{
						str = str.Replace("（", "(");
						str = str.Replace("）", ")");

						// After full-width parentheses are turned into ASCII ones, the label is
						// the text between the first "(" and the last ")". For example, "Dye(Red)"
						// gives startIndex 4 and endIndex 7, so the label is "Red". If there is no
						// ")", the difference is not positive and the whole name is kept.
						var startIndex = str.IndexOf("(") + 1;
						var endIndex = str.LastIndexOf(")");
						str = ((endIndex - startIndex) > 0) ? str.Substring(startIndex, endIndex - startIndex) : str;
					}

					Name = str;
				}
			}
			else
			{
				// Entry with no item, standing for colour id 0. It is only added when the starting
				// colour is 0, so its ChangeFlag is false.
				ColorId = 0;
				Name = SystemText.NotChange.GetText();
			}
		}
		public int NowColor { get; private set; }
		public string Name { get; private set; }
		public int ColorId { get; private set; }
		public MasterItem MaterItem { get; private set; }
		public uint MaterItemId
		{
			get
			{
				return MaterItem != null ? MaterItem.Id : 0;
			}
		}
		/// <summary>
		/// True when this entry's colour differs from the colour the character had when the list
		/// was built.
		/// </summary>
		public bool ChangeFlag
		{
			get
			{
				return NowColor != ColorId;
			}
		}
	}

	/// <summary>
	/// Filled once by initializeHairColor. changeHairColorIndex points into it.
	/// </summary>
	List<changeHairColor> changeHairColorList = new List<changeHairColor>();

	/// <summary>
	/// 着替えくさのボタン
	/// </summary>
	[System.Serializable]
	public class ChangeButtonGroup
	{
		/// <summary>
		/// 左のボタン情報
		/// </summary>
		[SerializeField]
		private UIButton LeftButton;
		/// <summary>
		/// 右のボタン情報
		/// </summary>
		[SerializeField]
		private UIButton RightButton;
		/// <summary>
		/// ボタンと文字
		/// </summary>
		[SerializeField]
		private UILabel Label;
		/// <summary>
		/// The values -1 and +1 are added directly to part indices as the step direction.
		/// </summary>
		public enum ButtonType
		{
			Left = -1,
			None = 0,
			Right = 1
		};
		/// <summary>
		/// 着替えカスのボタンをセットする
		/// </summary>
		/// <param name="buttonCallback"></param>
		/// <param name="labelChangeCallback"></param>
		public void Set(System.Action<ButtonType> buttonCallback, System.Action<UILabel> labelChangeCallback)
		{
			// If any of the three widgets is missing, Set does nothing, including the clearing
			// case.
			if (UnityUtility.AnyNull(LeftButton, RightButton, Label))
			{
			}
			else
			{
				if (buttonCallback != null)
				{
					NGUIUtility.SetButtonEvent(
						LeftButton,
						new EventDelegate.Callback(
							() =>
							{
								if (this == null)
									return;
								// The value is changed first, then the click sound plays, then the
								// label is rebuilt, so the label shows the new state.
								buttonCallback(ButtonType.Left);
								GameSystem.Instance.AudioManager.PlaySE("se_switch");

								if (labelChangeCallback != null)
									labelChangeCallback(Label);
							}
						)
					);
					NGUIUtility.SetButtonEvent(
						RightButton,
						new EventDelegate.Callback(
							() =>
							{
								if (this == null)
									return;
								buttonCallback(ButtonType.Right);
								GameSystem.Instance.AudioManager.PlaySE("se_switch");

								if (labelChangeCallback != null)
									labelChangeCallback(Label);
							}
						)
					);

					// Runs the label callback once while wiring, so the label is correct before
					// the first click.
					if (labelChangeCallback != null)
						labelChangeCallback(Label);
				}
				else
				{
					// A null buttonCallback removes both click events. OnDestroy uses this to
					// unhook the handlers.
					NGUIUtility.SetButtonEvent(LeftButton, null);
					NGUIUtility.SetButtonEvent(RightButton, null);
				}
			}
		}
	}
	/// <summary>
	/// 表情の切り替えボタン
	/// </summary>
	[SerializeField]
	private UIButton expressionChangeButton;
	/// <summary>
	/// 髪色の変更ボタン
	/// </summary>
	[SerializeField]
	private ChangeButtonGroup hairColorButton;
	/// <summary>
	/// 髪型の変更ボタン
	/// </summary>
	[SerializeField]
	private ChangeButtonGroup hairStyleButton;
	/// <summary>
	/// 眉毛の変更ボタン
	/// </summary>
	[SerializeField]
	private ChangeButtonGroup eyebrowButton;
	/// <summary>
	/// 瞳の変更ボタン
	/// </summary>
	[SerializeField]
	private ChangeButtonGroup eyesButton;
	/// <summary>
	/// 口の変更ボタン
	/// </summary>
	[SerializeField]
	private ChangeButtonGroup mouthButton;
	/// <summary>
	/// 肌の変更ボタン
	/// </summary>
	[SerializeField]
	private ChangeButtonGroup skinColorButton;
	/// <summary>
	/// ひげの変更ボタン
	/// </summary>
	[SerializeField]
	private ChangeButtonGroup beardButton;

	/// <summary>
	/// 着替えの新しい装備
	/// </summary>
	private HumanData target;

	/// <summary>
	/// 着替えの管理するリスト
	/// </summary>
	private MasterCostume costume;

	/// <summary>
	/// 着替えのid
	/// </summary>
	private uint costumeId;
	/// <summary>
	/// 顔替えの変更前と決定をするコンポーネント
	/// </summary>
	[SerializeField]
	private HairAndFaceChangeConfirm hairAndFaceChangeConfirm;

	/// <summary>
	/// 自分の親のCostumeChangePanelのやつ
	/// </summary>
	private CostumeChangePanel parentPanel = null;

	/// <summary>
	/// 顔や髪の変更前のデータ
	/// </summary>
	private AppearanceData baseAppearance = null;
	/// <summary>
	/// 顔や髪の変更後のデータ
	/// </summary>
	private AppearanceData appearance = null;

	/// <summary>
	/// 現在の表情
	/// </summary>
	private HumanData.Expression currentExpression = default(HumanData.Expression);

	/// <summary>
	/// 顔替えアイテム
	/// </summary>
	[SerializeField]
	private HairAndFaceChangeItemCell magicalMakeup;
	/// <summary>
	/// 髪型替えアイテム
	/// </summary>
	[SerializeField]
	private HairAndFaceChangeItemCell barberKit;
	/// <summary>
	/// 髪型替えアイテム
	/// </summary>
	[SerializeField]
	private HairAndFaceChangeItemCell hairCatalog;

	/// <summary>
	/// Current position in changeHairColorList. Clicks move it and the hair colour helpers read it.
	/// </summary>
	private int changeHairColorIndex = 0;
	/// <summary>
	/// 髪の色替えアイテム
	/// </summary>
	[SerializeField]
	private HairAndFaceChangeItemCell hairColor;

	private static Predicate<MasterItem> cel;

	/// <summary>
	/// 髭替えの時にアクティブにするオブジェ
	/// </summary>
	public GameObject BeardSelecter = null;

	/// <summary>
	/// 現在の髭の形
	/// </summary>
	private AppearanceData.BeardType currentBeard
	{
		// Reads as None for any non-male target, whatever is stored. The setter always writes the
		// stored value.
		get { return target.IsMale ? appearance.CurrentBeard : AppearanceData.BeardType.None; }
		set { appearance.CurrentBeard = value; }
	}

	/// <summary>
	/// 着替えのパネルか
	/// </summary>
	public bool IsCostumePanel
	{
		// The screen counts as the costume panel whenever FaceObject is inactive.
		get { return !FaceObject.activeSelf; }
	}
	/// <summary>
	/// 顔替えの確認パネルか
	/// </summary>
	public bool IsConfirmPanel
	{
		get { return hairAndFaceChangeConfirm.gameObject.activeSelf; }
	}

	public HairAndFaceChangeConfirm ConfirmPanel
	{
		get
		{
			return hairAndFaceChangeConfirm;
		}
	}

	/// <summary>
	/// 破棄
	/// </summary>
	private void OnDestroy()
	{
		// Handlers are cleared only when every button reference is present.
		if (!UnityUtility.AnyNull(
			expressionChangeButton,
			hairColorButton,
			hairStyleButton,
			eyebrowButton,
			eyesButton,
			mouthButton,
			skinColorButton,
			beardButton
		))
		{
			NGUIUtility.SetButtonEvent(expressionChangeButton, null);
			hairColorButton.Set(null, null);
			hairStyleButton.Set(null, null);
			eyebrowButton.Set(null, null);
			eyesButton.Set(null, null);
			mouthButton.Set(null, null);
			skinColorButton.Set(null, null);
			beardButton.Set(null, null);
		}
	}

	/// <summary>
	/// 今の着替えのidをセットして
	/// 着替えのリストの今の着替えを取得する
	/// </summary>
	/// <param name="costumeId">Costume identifier.</param>
	private void setCostumeId(uint costumeId)
	{
		this.costumeId = costumeId;
		// The costume record is needed later by the skin colour handler to build the body texture
		// name.
		this.costume = Master.GetCostumeRecord(this.costumeId);

		if (this.costume == null)
		{
			return;
		}
	}

	/// <summary>
	/// 着替えの変更ボタンを押して表示されるパネルの初期化
	/// </summary>
	/// <param name="parentPanel">Parent panel.</param>
	/// <param name="target">Target.</param>
	/// <param name="costumeId">Costume identifier.</param>
	public void Initialize(CostumeChangePanel parentPanel, HumanData target, uint costumeId)
	{
		// If any listed reference is null, nothing is initialized: target and appearance stay null
		// and no button is wired.
		if (UnityUtility.AnyNull(parentPanel, target, RotationButtonObject, CostumeObject, FaceObject, humanModelDrawer, widgetViewport, grid, hairAndFaceChangeConfirm, expressionChangeButton, hairColorButton, hairStyleButton, eyebrowButton, eyesButton, mouthButton, skinColorButton))
		{
		}
		else
		{
			this.parentPanel = parentPanel;

			// Hidden at start so IsConfirmPanel is false until Decision opens it.
			hairAndFaceChangeConfirm.gameObject.SetActive(false);

			this.target = target;

			//設定の初期化
			this.initializeFaceParts();

			//表情切り替えのボタンイベントを登録
			NGUIUtility.SetButtonEvent(
				expressionChangeButton,
				new EventDelegate.Callback(
					() =>
					{
						if (!parentPanel.CanButtonClick())
						{
							return;
						}

						// Steps to the next expression and wraps to 0 after the last one. For
						// example, with four expressions, 3 goes back to 0.
						var nextFace = (int)currentExpression + 1;
						nextFace = nextFace >= EnumUtility.Length<HumanData.Expression>() ? 0 : nextFace;

						currentExpression = (HumanData.Expression)nextFace;
						this.parentPanel.UpdateFacePartsTexture();

						GameSystem.Instance.AudioManager.PlaySE("se_ok");
					}
				)
			);
			//髪色の変更ボタンのぼたんイベントを登録
			if (hairColorListCheck())
			{
				// Only wired when the colour list is non-empty and the index is in range.
				hairColorButton.Set(
					(type) =>
					{
						if (!parentPanel.CanButtonClick())
						{
							return;
						}
						// Count is added before the modulo so that stepping left from 0 wraps. For
						// example, with Count 5, index 0 and Left: (0+5-1)%5 = 4.
						changeHairColorIndex = (changeHairColorIndex + changeHairColorList.Count + (int)type) % changeHairColorList.Count;

						appearance.CustomHairColor = changeHairColorList[changeHairColorIndex].ColorId;

						if (humanModelDrawer != null && humanModelDrawer.HumanModel != null)
						{
							// Shows a loading panel before the model updates. The beard is
							// recoloured too, because it uses the hair colour for adult males.
							parentPanel.AddNowLoadingPanel();
							humanModelDrawer.HumanModel.SetHairColorAndAppearanceData(
								appearance.CustomHairColor
							);
							if (target.IsMale && target.IsAdult)
								humanModelDrawer.HumanModel.SetBeard(currentBeard, appearance.CustomHairColor);
						}
						updateHairColorChangeItemIcon();
					},
					(HairColorLabel) =>
					{
						// The label is dimmed to alpha 0.5 when a new colour is chosen but the
						// player cannot use that dye. An unchanged colour is never dimmed.
						bool isHairColorChange = changeHairColorList[changeHairColorIndex].ChangeFlag;
						bool isHairColorChangeable = haveHairColorChangeItem(true) || !isHairColorChange;

						HairColorLabel.alpha = (isHairColorChangeable ? 1.0f : 0.5f);
						HairColorLabel.text = string.Format(SystemText.HairColorFormat.GetText(), changeHairColorList[changeHairColorIndex].Name);

					}
				);
			}

			//髪型の変更ボタンのぼたんイベントを登録
			hairStyleButton.Set(
				(type) =>
				{
					if (!parentPanel.CanButtonClick())
					{
						return;
					}
					// Steps through ten hair styles, 0 to 9. Adding 10 keeps the value positive,
					// so 0 with Left becomes 9.
					appearance.HairStyle = (AppearanceData.HairType)(((int)appearance.HairStyle + 10 + (int)type) % 10);

					if (humanModelDrawer != null && humanModelDrawer.HumanModel != null)
					{
						parentPanel.AddNowLoadingPanel();
						// A new hair prefab is loaded, then the current custom colour is applied
						// to it again.
						humanModelDrawer.HumanModel.LoadHairPrefab(this.costumeId, appearance.HairStyle);
						humanModelDrawer.HumanModel.SetHairColor(appearance.CustomHairColor);
					}
					updateHairStyleChangeItemIcon();
				},
				(HairStyleLabel) =>
				{
					bool isHairStyleChanged = isHairStyleChange();
					// The check uses the forced item list: item 2500, plus item 2502 when the
					// style is HairStyle09 or later.
					bool isHairStyleChangeable = haveHairStyleChangeItem((int)appearance.HairStyle, true) || !isHairStyleChanged;

					HairStyleLabel.alpha = (isHairStyleChangeable ? 1.0f : 0.5f);
					HairStyleLabel.text = string.Format(SystemText.HairStyleFormat.GetText(), (isHairStyleChanged ? AppearanceData.GetHairStyleText(appearance.HairStyle) : SystemText.NotChange.GetText()));
				}
			);
			//こっから先は顔替えアイテムを使うと変更できるもの

			//眉毛の変更ボタンのぼたんイベントを登録
			eyebrowButton.Set(
				(type) =>
				{
					if (!parentPanel.CanButtonClick())
					{
						return;
					}
					// Thirty eyebrow variants, 0 to 29, stepped with wrap-around. The label shows
					// them as 1 to 30.
					appearance.EyeBrow = (appearance.EyeBrow + 30 + (int)type) % 30;
					// Face parts are drawn into a texture by the parent panel, so the parent is
					// asked to rebuild it.
					parentPanel.UpdateFacePartsTexture();
					updateFaceChangeItemIcon();
				},
				(EyebrowLabel) =>
				{
					bool isEyeBrowChanged = isEyeBrowChange();
					bool isEyeBrowChangeable = haveFaceChangeItem(true) || !isEyeBrowChanged;

					EyebrowLabel.alpha = (isEyeBrowChangeable ? 1.0f : 0.5f);
					EyebrowLabel.text = isEyeBrowChanged ? string.Format(SystemText.EyebrowFormat.GetText(), (appearance.EyeBrow + 1)) : string.Format(SystemText.EyebrowFormat.GetText(), SystemText.NotChange.GetText());
				}
			);

			//瞳の変更ボタンのぼたんイベントを登録
			eyesButton.Set(
				(type) =>
				{
					if (!parentPanel.CanButtonClick())
					{
						return;
					}
					appearance.Eyes = (appearance.Eyes + 30 + (int)type) % 30;
					parentPanel.UpdateFacePartsTexture();
					updateFaceChangeItemIcon();
				},
				(EyesLabel) =>
				{
					bool isEyesChanged = isEyesChange();
					bool isEyesChangeable = haveFaceChangeItem(true) || !isEyesChanged;

					EyesLabel.alpha = (isEyesChangeable ? 1.0f : 0.5f);
					EyesLabel.text = isEyesChanged ? string.Format(SystemText.EyesFormat.GetText(), (appearance.Eyes + 1)) : string.Format(SystemText.EyesFormat.GetText(), SystemText.NotChange.GetText());
				}
			);

			//口の変更ボタンのぼたんイベントを登録
			mouthButton.Set(
				(type) =>
				{
					if (!parentPanel.CanButtonClick())
					{
						return;
					}
					appearance.Mouth = (appearance.Mouth + 30 + (int)type) % 30;
					parentPanel.UpdateFacePartsTexture();
					updateFaceChangeItemIcon();
				},
				(MouthLabel) =>
				{
					bool isMouthChanged = isMouthChange();
					bool isMouthChangeable = haveFaceChangeItem(true) || !isMouthChanged;

					MouthLabel.alpha = (isMouthChangeable ? 1.0f : 0.5f);
					MouthLabel.text = isMouthChanged ? string.Format(SystemText.MouthFormat.GetText(), appearance.Mouth + 1) : string.Format(SystemText.MouthFormat.GetText(), SystemText.NotChange.GetText());
				}
			);

			//肌色の変更ボタンのぼたんイベントを登録
			skinColorButton.Set(
				(type) =>
				{
					if (!parentPanel.CanButtonClick())
					{
						return;
					}
					// Skin colour wraps over AppearanceData.CountSkinColor values in the same way
					// as the other parts.
					appearance.SkinColor = (AppearanceData.SkinColors)(((int)appearance.SkinColor + AppearanceData.CountSkinColor + (int)type) % AppearanceData.CountSkinColor);

					if (humanModelDrawer != null && humanModelDrawer.HumanModel != null)
					{
						parentPanel.AddNowLoadingPanel();
						// Uses the costume record set by setCostumeId at the end of Initialize to
						// find the body texture for the new skin colour. The face base texture
						// uses the profile's face base type, or Normal when there is none.
						var texName = HumanModel.GetBodyTextureName(costume.TextureName, appearance.SkinColor);
						humanModelDrawer.HumanModel.LoadBodyTexture(texName);
						humanModelDrawer.HumanModel.SetFaceBaseTexture(
							target != null && target.IsHuman && target.Profile != null	? target.Profile.GetFaceBaseType : ProfileData.FaceBaseType.Normal,
							appearance.SkinColor
						);
					}
					updateFaceChangeItemIcon();
				},
				(SkinColorLabel) =>
				{
					bool isSkinColorChanged = isSkinColorChange();
					bool isSkinColorChangeable = haveFaceChangeItem(true) || !isSkinColorChanged;

					SkinColorLabel.alpha = (isSkinColorChangeable ? 1.0f : 0.5f);
					SkinColorLabel.text = string.Format(SystemText.SkinColorFormat.GetText(), isSkinColorChanged ? AppearanceData.GetSkinColorText(appearance.SkinColor) : SystemText.NotChange.GetText());
				}
			);

			//ひげの変更ボタンのぼたんイベントを登録
			beardButton.Set(
				(type) =>
				{
					if (!parentPanel.CanButtonClick())
					{
						return;
					}
					// Steps through the value from the currentBeard property, so for a non-male
					// target stepping starts from None. The model is only updated for adult males.
					currentBeard = (AppearanceData.BeardType)(((int)currentBeard + AppearanceData.CountBeard + (int)type) % AppearanceData.CountBeard);

					if (target.IsMale && target.IsAdult)
						if (humanModelDrawer != null && humanModelDrawer.HumanModel != null)
						{
							parentPanel.AddNowLoadingPanel();
							humanModelDrawer.HumanModel.SetBeard(currentBeard, appearance.CustomHairColor);
						}

					// A beard change counts toward the hair style items (see
					// isHairStyleOrBeardChange), so the barber icons are refreshed rather than the
					// face icon.
					updateHairStyleChangeItemIcon();
				},
				(BeardLabel) =>
				{
					// The beard selector is only shown for adult males, and the label is only
					// updated for them. Availability checks item 2500 alone.
					bool isHandsomeMan = (target.IsMale && target.IsAdult);
					BeardSelecter.SetActive(isHandsomeMan);
					if (BeardLabel != null && isHandsomeMan)
					{
						List<MasterItem> list = new List<MasterItem>();
						list.Add(Master.GetItemRecord(2500));

						bool isBeardChanged = isBeardChange();
						bool isBeardChangeable = haveItem(list) || !isBeardChanged;

						BeardLabel.alpha = isBeardChangeable ? 1.0f : 0.5f;
						BeardLabel.text = string.Format(SystemText.BeardFormat.GetText(), isBeardChanged ? AppearanceData.GetBeardText(currentBeard) : SystemText.NotChange.GetText());
					}
				}
			);
			setCostumeId(costumeId);
		}
	}

	/// <summary>
	/// Does nothing until Initialize has set target. It re-reads the costume and shows either the
	/// costume view or the face view.
	/// </summary>
	public void ChangeListPanel(ChangePanelType type, uint costumeId)
	{
		if (humanModelDrawer != null && target != null)
		{
			setCostumeId(costumeId);

			if (type == ChangePanelType.Face)
			{
				//着替えのビューを移動させる
				CostumeObject.SetActive(false);
				//顔替えのビューを移動させる
				FaceObject.SetActive(true);
			}
			else if (type == ChangePanelType.Costume)
			{
				//着替えのビューを移動させる
				CostumeObject.SetActive(true);
				//顔替えのビューを移動させる
				FaceObject.SetActive(false);
			}

			// Camera settings are applied only when there is a camera and a settings entry for
			// this type.
			if (widgetViewport != null
					&& widgetViewport.CurrentCamera != null
					&& changePanelData != null && (int)type < changePanelData.Length
					&& changePanelData[(int)type] != null)
			{
				//CostumeとかFaceで違うものたち
				ChangePanelData dat = changePanelData[(int)type];

				RotationButtonObject.transform.localPosition = dat.RotationButtonObjectPosition;
				if (type == ChangePanelType.Face)
				{
					// The face view uses a fixed direction and a fixed 180° yaw, aimed at the
					// model's face target.
					widgetViewport.CameraDirection = new Vector3(0, 0, 7.3f);
					widgetViewport.CameraAngle = new Vector3(0, 180, 0);
					widgetViewport.CameraFieldOfView = dat.Fov;
					humanModelDrawer.SetCameraTarget(humanModelDrawer.ModelFaceTarget);
				}
				else if (humanModelDrawer.Model != null)
				{
					// The costume view uses the per-gender camera height and aims at the model
					// root. If there is no model yet, the camera keeps its previous direction and
					// angle.
					widgetViewport.CameraDirection = new Vector3(
						dat.CameraPosition.x,
						target.IsMale ? dat.MaleCameraY : dat.FemaleCameraY,
						dat.CameraPosition.z
					);
					widgetViewport.CameraAngle = dat.CameraAngle;
					widgetViewport.CameraFieldOfView = dat.Fov;
					humanModelDrawer.SetCameraTarget(
						humanModelDrawer.Model.transform
					);
				}

				// The viewport corners are set before UpdateCamera so the camera renders into the
				// new area.
				widgetViewport.InitializeViewport(dat.LeftTop, dat.RightBottom);
				
				widgetViewport.UpdateCamera();
			}
		}
	}

	/// <summary>
	/// 顔替えの変更決定時の処理
	/// </summary>
	/// <param name="finalAction"></param>
	public void Decision(Action finalAction)
	{
		// Opens three confirmation steps in order: face, then hair colour, then hair style. Each
		// step's callback opens the next, and finalAction runs after the hair style step. The hair
		// colour and hair style item lists are computed only when their step opens.
		hairAndFaceChangeConfirm.gameObject.SetActive(true);

		if (hairAndFaceChangeConfirm != null)
			hairAndFaceChangeConfirm.Set(
				HairAndFaceChangeConfirm.ChangeType.Face,
				target,
				appearance,
				getFaceChangeItem(),
				notHaveFaceChangeItem(),
				() =>
				{
					hairAndFaceChangeConfirm.Set(
						HairAndFaceChangeConfirm.ChangeType.HairColor,
						target,
						appearance,
						getHairColorChangeItem(),
						notHaveHairColorChangeItem(),
						() =>
						{
							hairAndFaceChangeConfirm.Set(
								HairAndFaceChangeConfirm.ChangeType.HairStyle,
								target,
								appearance,
								getHairStyleChangeItem(),
								notHaveHairStyleChangeItem(),
								() =>
								{
									if (finalAction != null)
										finalAction();
								}
							);
						}
					);
				}
			);
	}

	/// <summary>
	/// Returns false for null or empty lists, and true only if every item passes IsUseItem. Because
	/// of this, callers combine it with "not changed" so that a part with no required item is not
	/// dimmed.
	/// </summary>
	private bool haveItem(List<MasterItem> list)
	{
		if (list == null)
			return false;
		if (list.Count == 0)
			return false;

		foreach (MasterItem item in list)
		{
			if (!WorldData.PlayerData.IsUseItem(item.Id, true))
				return false;
		}

		return true;
	}

	/// <summary>
	/// Returns the required items with no entry in the bag. It is empty for null or empty input.
	/// </summary>
	private List<MasterItem> notHaveItemList(List<MasterItem> list)
	{
		List<MasterItem> ret = new List<MasterItem>();

		if (list != null && list.Count != 0)
		{
			foreach (MasterItem item in list)
			{
				if (!WorldData.PlayerData.FindBagItem(item.Id).IsExist)
					ret.Add(item);
			}
		}
		return ret;
	}

	public AppearanceData GetAppearanceData()
	{
		return appearance;
	}

	/// <summary>
	/// Expression cycled by the expression button. The parent panel reads it when redrawing the
	/// face.
	/// </summary>
	public HumanData.Expression GetExpression()
	{
		return currentExpression;
	}

	/// <summary>
	/// 設定の初期化
	/// </summary>
	private void initializeFaceParts()
	{
		//一番最初のやつを
		baseAppearance = new AppearanceData(target.Appearance);
		// Two separate copies: baseAppearance keeps the original values for change checks, and
		// appearance is the one the buttons edit.
		appearance = new AppearanceData(target.Appearance);

		//髪色を設定しないとだめ
		initializeHairColor();

		// Runs after the hair colour list is built, because the hair colour icon reads the current
		// list entry.
		updateFaceChangeItemIcon();
		updateHairColorChangeItemIcon();
		updateHairStyleChangeItemIcon();
	}

	/// <summary>
	/// Item 2501 is required once when any face part has changed. force adds it anyway, for the
	/// availability checks used by the labels.
	/// </summary>
	private List<MasterItem> getFaceChangeItem(bool force = false)
	{
		List<MasterItem> ret = new List<MasterItem>();
		if (isFaceChange() || force)
		{
			ret.Add(Master.GetItemRecord(2501));
		}
		return ret;
	}

	private bool haveFaceChangeItem(bool force = false)
	{
		return haveItem(getFaceChangeItem(force));
	}

	private List<MasterItem> notHaveFaceChangeItem()
	{
		return notHaveItemList(getFaceChangeItem());
	}

	private bool isEyeBrowChange()
	{
		if (baseAppearance == null || appearance == null)
		{
			return false;
		}

		return baseAppearance.EyeBrow != appearance.EyeBrow;
	}

	private bool isEyesChange()
	{
		if (baseAppearance == null || appearance == null)
		{
			return false;
		}

		return baseAppearance.Eyes != appearance.Eyes;
	}

	private bool isMouthChange()
	{
		if (baseAppearance == null || appearance == null)
		{
			return false;
		}

		return baseAppearance.Mouth != appearance.Mouth;
	}

	private bool isSkinColorChange()
	{
		if (baseAppearance == null || appearance == null)
		{
			return false;
		}

		return baseAppearance.SkinColor != appearance.SkinColor;
	}

	/// <summary>
	/// Covers eyebrow, eyes, mouth and skin colour. Hair style, beard and hair colour are checked
	/// separately.
	/// </summary>
	private bool isFaceChange()
	{
		if (baseAppearance == null || appearance == null)
		{
			return false;
		}

		return (
			baseAppearance.EyeBrow != appearance.EyeBrow ||
			baseAppearance.Eyes != appearance.Eyes ||
			baseAppearance.Mouth != appearance.Mouth ||
			baseAppearance.SkinColor != appearance.SkinColor
		);

	}

	private void updateFaceChangeItemIcon()
	{
		//需要アイテムアイコンを更新
		if (!UnityUtility.AnyNull(magicalMakeup))
		{
			// Shows item 2501, flagged by whether a face change currently needs it.
			magicalMakeup.Set(WorldData.PlayerData, 2501, isFaceChange());
		}
	}

	/// <summary>
	/// Example: with only the beard changed and style HairStyle03, the list is [2500]. With the
	/// style changed to HairStyle09 or later, it is [2500, 2502]. With no change and no force, it
	/// is empty.
	/// </summary>
	private List<MasterItem> getHairStyleChangeItem(bool force = false)
	{
		List<MasterItem> ret = new List<MasterItem>();
		if (isHairStyleOrBeardChange() || force)
		{
			//1回でも変えるなら1個は使う
			ret.Add(Master.GetItemRecord(2500));

			// Hairstyles from HairStyle09 onward also need item 2502, in addition to item 2500.
			if(appearance.HairStyle >= AppearanceData.HairType.HairStyle09)
				ret.Add(Master.GetItemRecord(2502));
		}
		return ret;
	}

	private bool haveHairStyleChangeItem(int HairStyle, bool force = false)
	{
		return haveItem(getHairStyleChangeItem(force));
	}

	private List<MasterItem> notHaveHairStyleChangeItem()
	{
		return notHaveItemList(getHairStyleChangeItem());
	}


	private bool isBeardChange()
	{
		if (baseAppearance == null || appearance == null)
		{
			return false;
		}

		return baseAppearance.CurrentBeard != appearance.CurrentBeard;
	}

	private bool isHairStyleChange()
	{
		if (baseAppearance == null || appearance == null)
		{
			return false;
		}

		return baseAppearance.HairStyle != appearance.HairStyle;
	}

	private bool isHairStyleOrBeardChange()
	{
		if (baseAppearance == null || appearance == null)
		{
			return false;
		}

		return (
			 baseAppearance.HairStyle != appearance.HairStyle ||
			 baseAppearance.CurrentBeard != appearance.CurrentBeard
		);
	}

	private void updateHairStyleChangeItemIcon()
	{
		//需要アイテムアイコンを更新
		if (!UnityUtility.AnyNull(barberKit, hairCatalog))
		{
			// The icon flags come from the list of required items, so each icon matches what the
			// confirmation will ask for.
			List<MasterItem> itemList = getHairStyleChangeItem();

			bool triminghasami = false;
			bool hairCatarogu = false;

			foreach (MasterItem item in itemList)
			{
				triminghasami = triminghasami || (item.Id == 2500);
				hairCatarogu = hairCatarogu || (item.Id == 2502);
			}

			barberKit.Set(WorldData.PlayerData, triminghasami);
			hairCatalog.Set(WorldData.PlayerData, hairCatarogu);
		}
	}

	/// <summary>
	/// The list starts with the itemless colour-0 entry only when the current colour is 0. It is
	/// followed by every Dye item except id 2599, in Master.Item order.
	/// </summary>
	private void initializeHairColor()
	{
		//マスターデータテーブルを引っ張ってアイテムのmItemがDyeやったら出す

		if (appearance.CustomHairColor == 0)
		{
			changeHairColorList.Add(
				new changeHairColor(null, appearance.CustomHairColor));
		}

		//指定したアイテムを探す
		//:::Predicateのデリゲートでーた

		System.Predicate<MasterItem> cel = ((i)=>{ return i.Type == ItemType.Dye && i.Id != 2599;});
		//は変わらずのやつ

		Master.Item.FindAll(
			cel
		).ForEach(
			(mi) =>
			{
				changeHairColorList.Add(new changeHairColor(mi, appearance.CustomHairColor));
			}
		);
		try
		{
			// The index points at the entry whose colour matches the current one. When FindIndex
			// finds none (-1), or throws, the index falls back to 0.
			changeHairColorIndex = changeHairColorList.FindIndex((hc) => { return hc.ColorId == appearance.CustomHairColor; });
			if (changeHairColorIndex < 0)
				changeHairColorIndex = 0;
		}
		catch
		{
			changeHairColorIndex = 0;
		}
	}

	private bool hairColorListCheck()
	{
		// False when the list is empty, for example when there are no dyes and the colour is not
		// 0. In that case the hair colour buttons are not wired and the colour helpers return
		// false or empty.
		return !(changeHairColorList == null || changeHairColorList.Count <= 0 || changeHairColorIndex < 0 || changeHairColorIndex >= changeHairColorList.Count);
	}

	/// <summary>
	/// The required item is the selected dye, when the colour has changed or force is set. The
	/// itemless colour-0 entry requires nothing.
	/// </summary>
	private List<MasterItem> getHairColorChangeItem(bool force = false)
	{
		List<MasterItem> ret = new List<MasterItem>();
		if (hairColorListCheck())
		{
			if (isHairColorChange() || force)
			{
				//1回でも変えるなら1個は使う
				if (changeHairColorList[changeHairColorIndex].MaterItem != null)
				{
					ret.Add(changeHairColorList[changeHairColorIndex].MaterItem);
				}
			}
		}
		return ret;
	}

	private bool haveHairColorChangeItem(bool force = false)
	{
		return haveItem(getHairColorChangeItem(force));
	}

	private List<MasterItem> notHaveHairColorChangeItem()
	{
		return notHaveItemList(getHairColorChangeItem());
	}

	private bool isHairColorChange()
	{
		if (hairColorListCheck())
		{
			return changeHairColorList[changeHairColorIndex].ChangeFlag;
		}
		return false;
	}

	private void updateHairColorChangeItemIcon()
	{
		//需要アイテムアイコンを更新
		if (!UnityUtility.AnyNull(hairColor))
		{
			if (hairColorListCheck())
			{
				// Passes the selected entry's item id, which is 0 for the itemless entry, and
				// whether it is needed.
				hairColor.Set(WorldData.PlayerData, changeHairColorList[changeHairColorIndex].MaterItemId, isHairColorChange());
			}
		}
	}

	/// <summary>
	/// True if any face part, the hair colour, the hair style or the beard differs from the
	/// starting appearance.
	/// </summary>
	public bool IsChange()
	{
		return isFaceChange() || isHairColorChange() || isHairStyleOrBeardChange();
	}
}
