/*
 * Builds the profile panel for one character. Initialize stores the data, looks up the profile for
 * humans and fills the text labels through initializeProfile. It then starts loading the 3D model
 * behind a loading panel and draws the weapon, skills, costume, accessories, enchants and
 * parameters. If no profile pause is active, it pauses all animals, and Close resumes them only
 * when this panel started that pause. Sub-panels get callbacks into the refresh methods so the
 * panel redraws when they close. Those methods read the data field, so Initialize must run before
 * any of them.
 */
using UnityEngine;
using System;

/// <summary>
/// プロフィールパネルクラス
/// </summary>
[RequireComponent(typeof(AnimalInfoDrawer))]
public class ProfilePanel : AbstractPanel
{
	/// <summary>
	/// 家系図デリゲート
	/// </summary>
	public delegate void FamilyTreeDelegate();

	/// <summary>
	/// 恋人の肩書きラベル
	/// </summary>
	public UILabel LoversTitleLabel;

	/// <summary>
	/// 恋人の名前ラベル
	/// </summary>
	public UILabel LoversNameLabel;

	/// <summary>
	/// 代表戦わせゾーン名ラベル
	/// </summary>
	public UILabel RepresentativeFightLabel;

	/// <summary>
	/// 代表お仕事ゾーン名ラベル
	/// </summary>
	public UILabel RepresentativeJobLabel;

	/// <summary>
	/// 代表ハカば名ラベル
	/// </summary>
	public UILabel RepresentativeTempleLabel;

	/// <summary>
	/// 代表その他名ラベル
	/// </summary>
	public UILabel RepresentativeOtherLabel;

	/// <summary>
	/// 今年の勝負成績
	/// </summary>
	public UILabel MatchPointLocalLabel;

	/// <summary>
	/// 全期間の勝負成績
	/// </summary>
	public UILabel MatchPointTotalLabel;

	/// <summary>
	/// デート状況ラベル
	/// </summary>
	public UILabel StatusDateLabel;

	/// <summary>
	/// マッチポイント状況ラベル
	/// </summary>
	public UILabel StatusMatchLabel;

	/// <summary>
	/// 結婚状況ラベル
	/// </summary>
	public UILabel StatusMarriageLabel;

	/// <summary>
	/// 葬儀状況ラベル
	/// </summary>
	public UILabel StatusFuneralLabel;

	/// <summary>
	/// ハッピー状況ラベル
	/// </summary>
	public UILabel StatusHappyLabel;

	/// <summary>
	/// 臭い状況ラベル
	/// </summary>
	public UILabel StatusSmellLabel;

	/// <summary>
	/// 空腹状況ラベル
	/// </summary>
	public UILabel StatusHungryLabel;

	/// <summary>
	/// 疲労状況ラベル
	/// </summary>
	public UILabel StatusTiredLabel;

	/// <summary>
	/// 特技ラベル
	/// </summary>
	public UILabel TalentsLabel;

	/// <summary>
	/// ペットラベル
	/// </summary>
	public UILabel PetLabel;

	/// <summary>
	/// 家系図デリゲート
	/// </summary>
	public FamilyTreeDelegate familyTreeDelegate;
	/// <summary>
	/// 家系図ボタン
	/// </summary>
	public UIButton FamilyTreeButton;

	/// <summary>
	/// 武器スキルオブジェクト配列
	/// </summary>
	public GameObject[] WeaponSkillObjects;

	/// <summary>
	/// プロフィール情報描画
	/// </summary>
	private AnimalInfoDrawer profileInfo;

	/// <summary>
	/// モデル描画
	/// </summary>
	private AnimalModelDrawer modelDrawer;

	/// <summary>
	/// キャラクターデータ
	/// </summary>
	private AnimalData data;

	/// <summary>
	/// プロフィールデータ
	/// </summary>
	private ProfileData profile;

	/// <summary>
	/// ポーズ開始時
	/// </summary>
	private bool isPauseStart = false;

	#region Serialize
	/// <summary>
	/// キャラクタービルドボタン
	/// </summary>
	[SerializeField]
	private CharacterCustomizeButton characterCustomizeButton;
	#endregion Serialize


	#region プロパティ
	/// <summary>
	/// 武器描画
	/// </summary>
	[SerializeField]
	public WeaponInfoDrawer WeaponInfo;

	/// <summary>
	/// 服装描画
	/// </summary>
	[SerializeField]
	public ItemInfoDrawer CostumeInfo;

	/// <summary>
	/// パラメータ描画配列
	/// </summary>
	[SerializeField]
	public ParamDrawer[] ParamDrawers = new ParamDrawer[EnumUtility.Length<AnimalData.ParamCode>()];

	/// <summary>
	/// スキル描画
	/// </summary>
	[SerializeField]
	public SkillInfoDrawer[] SkillInfos = new SkillInfoDrawer[EnumUtility.Length<SkillSlot>()];

	/// <summary>
	/// アクセサリー描画配列
	/// </summary>
	[SerializeField]
	public ItemInfoDrawer[] AccessoryInfos = new ItemInfoDrawer[EnumUtility.Length<AccessoryType>()];

	/// <summary>
	/// エンチャント描画配列
	/// </summary>
	[SerializeField]
	public ItemInfoDrawer[] EnchantInfos = new ItemInfoDrawer[5];
	#endregion

	/// <summary>
	/// ライフデータの取得
	/// </summary>
	public HumanData LifeData
	{
		get
		{
			// Null while no profile has been found; the profile is looked up only for human
			// characters.
			return (profile != null) ? profile.LifeData : null;
		}
	}

	/// <summary>
	/// モデル描画の有効判定
	/// </summary>
	/// <param name="modelDrawer">モデル描画</param>
	/// <returns></returns>
	private bool modelActive(AnimalModelDrawer modelDrawer)
	{
		// True only when the viewport exists and is active both on its own and in the hierarchy.
		// Decides whether the model drawer is enabled again after customizing.
		if (modelDrawer != null &&
			modelDrawer.ModelViewport != null &&
			modelDrawer.ModelViewport.gameObject.activeSelf &&
			modelDrawer.ModelViewport.gameObject.activeInHierarchy)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="data">キャラクターデータ</param>
	/// <param name="closeDelegate">クローズデリゲート</param>
	public void Initialize(AnimalData data, CloseDelegate closeDelegate = null, FamilyTreeDelegate familyTreeDelegate = null)
	{
		addCommonParts(SystemText.TitleProfileDetails.GetText(), true, true);

		initialize();

		// RequireComponent on this class makes sure the AnimalInfoDrawer this lookup needs is on
		// the same object.
		this.profileInfo = GetComponent<AnimalInfoDrawer>();
		this.data = data;
		this.closeDelegate = closeDelegate;
		this.familyTreeDelegate = familyTreeDelegate;

		// With null data only the pause handling below runs, and every label and drawer keeps its
		// previous content.
		if (data != null)
		{
			// プロフィールデータ初期化
			if (data.IsHuman)
			{
				// Non-human characters keep a null profile, which also hides the family tree
				// button for them.
				this.profile = WorldData.FindProfile(data.AnimalId);
			}

			initializeProfile(data);

			// モデル描画初期化
			modelDrawer = GetComponent<AnimalModelDrawer>();
			if (modelDrawer != null)
			{
				// The loading panel is added before the model load starts. modelLoaded removes it, so
				// each Initialize on modelDrawer must be paired with one addNowLoadingPanel.
				addNowLoadingPanel();
				modelDrawer.Initialize(data, modelLoaded);
			}

			// 武器描画初期化
			refleshWeaponInfo();

			// 服装描画初期化
			refleshCostumeInfo();

			// アクセサリ描画初期化
			refleshAccessoryInfo();

			// エンチャント描画初期化
			refleshEnchantInfo();

			// パラメータ描画初期化
			for (int i = 0; i < ParamDrawers.Length; ++i)
			{
				// The drawer index equals the ParamCode value, so the array order must follow that
				// enum.
				if (ParamDrawers[i] != null)
				{
					var code = (AnimalData.ParamCode)i;
					var param = data.GetParam(code);
					ParamDrawers[i].Initialize(param, data.ParamBoost(code));
				}
			}

			//家系図ボタン
			if (FamilyTreeButton != null)
			{
				if (data.IsPlayer)
				{
					var human = data.GetHuman;
					// For the player, the family tree appears only once there is more than one
					// generation or a marriage. Other characters show it when they have a profile.
					FamilyTreeButton.gameObject.SetActive(human.IsMarriaged || !human.IsFirstGeneration);
				}
				else
				{
					FamilyTreeButton.gameObject.SetActive(profile != null);
				}
			}

			bool isSkill = data.IsPlayer && !AreaData.IsDungeon(data.NowArea); //プレイヤー、ダンジョンじゃないエリア

			foreach (var obj in WeaponSkillObjects)
			{
				if (obj != null)
				{
					obj.SetActive(isSkill);
				}
			}

			// キャラクタービルドボタン
			if (characterCustomizeButton != null)
			{
				// Opening the customize screen disables the model drawer. On close, the costume
				// and accessories are redrawn, and the model is removed and loaded again behind a
				// new loading panel.
				characterCustomizeButton.Set(data, profile,
					buttonClick: () =>
					{
						modelDrawer.enabled = false;
					}, closeDelegate: () =>
					{
						refleshCostumeInfo();
						refleshAccessoryInfo();
						addNowLoadingPanel();
						// The drawer stays disabled if the viewport is inactive, but the model is
						// still reloaded.
						modelDrawer.enabled = modelActive(modelDrawer);
						modelDrawer.AnimalModel.RemoveModel();
						modelDrawer.Initialize(data, modelLoaded);
					});
			}
		}

		// If a profile pause is already active, this panel leaves it alone, and its Close will not
		// resume the animals.
		if (!WorldData.IsProfile)
		{
			// ワールド停止
			WorldData.PauseAllAnimals(WorldData.PauseMode.Profile);
			isPauseStart = true;
		}
	}

	/// <summary>
	/// プロフィール初期化
	/// </summary>
	/// <param name="ad">キャラクターデータ</param>
	private void initializeProfile(AnimalData ad)
	{
		// Also called from familyTreeClosed to refresh the labels after the family tree panel
		// closes.
		profileInfo.Initialize(ad);

		var human = (ad != null) ? ad.GetHuman : null;
		// lover is null both for non-humans and for humans without one; in both cases the
		// fresh-lover title and the none name are shown.
		var lover = (human != null) ? human.GetAllLover : null;

		if (LoversTitleLabel != null)
		{
			LoversTitleLabel.text = (lover != null) ? human.LoversLabel : SystemText.FriendRankFreshLover.GetText();
		}

		if (LoversNameLabel != null)
		{
			LoversNameLabel.text = (lover != null) ? lover.AutoNameLong : SystemText.None.GetText();
		}

		if (RepresentativeFightLabel != null)
		{
			// A null human clears the label, and a human with no title in this group gets the
			// group's none text; the three labels below follow the same rule.
			var group = (human != null) ? human.TitleStringGroup(HumanData.TitleGroup.Fight) : null;
			RepresentativeFightLabel.text = (human != null) ? ((group != null) ? group : SystemText.RepresentativeFightNone.GetText()) : null;
		}

		if (RepresentativeJobLabel != null)
		{
			var group = (human != null) ? human.TitleStringGroup(HumanData.TitleGroup.Job) : null;
			RepresentativeJobLabel.text = (human != null) ? ((group != null) ? group : SystemText.RepresentativeJobNone.GetText()) : null;
		}

		if (RepresentativeTempleLabel != null)
		{
			var group = (human != null) ? human.TitleStringGroup(HumanData.TitleGroup.Temple) : null;
			RepresentativeTempleLabel.text = (human != null) ? ((group != null) ? group : SystemText.RepresentativeTempleNone.GetText()) : null;
		}

		if (RepresentativeOtherLabel != null)
		{
			var group = (human != null) ? human.TitleStringGroup(HumanData.TitleGroup.Other) : null;
			RepresentativeOtherLabel.text = (human != null) ? ((group != null) ? group : SystemText.RepresentativeOtherNone.GetText()) : null;
		}

		if (MatchPointLocalLabel != null)
		{
			if (human != null)
			{
				// A missing record counts as 0 wins and 0 losses. Example: 3 wins and 1 loss give
				// the win count, win text, loss count and lose text joined with no separator, then
				// wrapped by the yearly format.
				int win = human.MatchPointLocal != null ? human.MatchPointLocal.Win : 0;
				int loss = human.MatchPointLocal != null ? human.MatchPointLocal.Loss : 0;
				var result = string.Format("{0}{1}{2}{3}", win, SystemText.Win.GetText(), loss, SystemText.Lose.GetText());
				MatchPointLocalLabel.text = string.Format(SystemText.YearMatchLabelFormat.GetText(), result);
			}
			else
			{
				MatchPointLocalLabel.text = null;
			}
		}
		if (MatchPointTotalLabel != null)
		{
			if (human != null)
			{
				// Same as the yearly record, using the all-time totals and the total format.
				int win = human.MatchPointTotal != null ? human.MatchPointTotal.Win : 0;
				int loss = human.MatchPointTotal != null ? human.MatchPointTotal.Loss : 0;
				var result = string.Format("{0}{1}{2}{3}", win, SystemText.Win.GetText(), loss, SystemText.Lose.GetText());
				MatchPointTotalLabel.text = string.Format(SystemText.TotalMatchLabelFormat.GetText(), result);
			}
			else
			{
				MatchPointTotalLabel.text = null;
			}
		}

		if (StatusDateLabel != null)
		{
			StatusDateLabel.text = (human != null) ? human.StrStatusDate : null;
		}

		if (StatusMatchLabel != null)
		{
			StatusMatchLabel.text = (human != null) ? human.StrStatusMatch : null;
		}

		if (StatusMarriageLabel != null)
		{
			StatusMarriageLabel.text = (human != null) ? human.StrStatusMarriage : null;
		}

		if (StatusFuneralLabel != null)
		{
			StatusFuneralLabel.text = (human != null) ? human.StrStatusFuneral : null;
		}

		if (StatusHappyLabel != null)
		{
			StatusHappyLabel.text = (human != null) ? human.StrStatusHappy : null;
		}

		if (StatusSmellLabel != null)
		{
			StatusSmellLabel.text = (human != null) ? human.StrStatusSmell : null;
		}

		if (StatusHungryLabel != null)
		{
			StatusHungryLabel.text = (human != null) ? human.StrStatusHungry : null;
		}

		if (StatusTiredLabel != null)
		{
			StatusTiredLabel.text = (human != null) ? human.StrStatusTired : null;
		}

		if (TalentsLabel != null)
		{
			if (human != null)
			{
				// Talents are appended in a fixed order, separated by commas, and a human with
				// none gets the none text. Example: agility and luck give the agility text, a
				// comma, then the luck text.
				var talents = string.Empty;
				if (human.IsAgility)
				{
					talents = concatByCommas(talents, SystemText.TalentAgility.GetText());
				}
				if (human.IsStrength)
				{
					talents = concatByCommas(talents, SystemText.TalentStrength.GetText());
				}
				if (human.IsSpirit)
				{
					talents = concatByCommas(talents, SystemText.TalentSpirit.GetText());
				}
				if (human.IsCharisma)
				{
					talents = concatByCommas(talents, SystemText.TalentCharisma.GetText());
				}
				if (human.IsLucky)
				{
					talents = concatByCommas(talents, SystemText.TalentLucky.GetText());
				}
				if (human.IsAgriculture)
				{
					talents = concatByCommas(talents, SystemText.TalentFarm.GetText());
				}
				if (string.IsNullOrEmpty(talents))
				{
					talents = SystemText.None.GetText();
				}
				TalentsLabel.text = talents;
			}
			else
			{
				TalentsLabel.text = null;
			}
		}

		if (PetLabel != null)
		{
			string pet = null;
			// The pet line appears only for an Imu owned by the player; otherwise the label is
			// cleared.
			if (ad != null && ad.IsImu && ad.GetImu.IsOwner(playerData))
			{
				pet = string.Format(SystemText.ProfilePetMessage.GetText(), SystemText.Imu.GetText());
			}
			PetLabel.text = pet;
		}
	}

	/// <summary>
	/// カンマ結合
	/// </summary>
	/// <param name="s1">元の文字列１</param>
	/// <param name="s2">新規の文字列２</param>
	/// <returns></returns>
	private string concatByCommas(string s1, string s2)
	{
		// An empty side is dropped, so no leading or trailing comma appears. Example: ("", "A")
		// gives "A" and ("A", "B") gives "A,B".
		if (string.IsNullOrEmpty(s1))
		{
			return s2;
		}
		else if (string.IsNullOrEmpty(s2))
		{
			return s1;
		}
		else
		{
			return string.Format("{0},{1}", s1, s2);
		}
	}

	/// <summary>
	/// モデルロード時のコールバック
	/// </summary>
	/// <param name="amd">アニマルモデル</param>
	private void modelLoaded(AnimalModelDrawer amd)
	{
		removeNowLoadingPanel();
	}

	/// <summary>
	/// クローズ
	/// </summary>
	public override void Close()
	{
		if (isPauseStart)
		{
			//停止開始したとき
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Profile);
		}

		base.Close();
	}

	/// <summary>
	/// 情報タブ１クリック
	/// </summary>
	public void Tab1ButtonClick()
	{
		// All four tab handlers only play the tab sound.
		playSE("se_tab");
	}
	/// <summary>
	/// 情報タブ２クリック
	/// </summary>
	public void Tab2ButtonClick()
	{
		playSE("se_tab");
	}
	/// <summary>
	/// 情報タブ３クリック
	/// </summary>
	public void Tab3ButtonClick()
	{
		playSE("se_tab");
	}
	/// <summary>
	/// 情報タブ４クリック
	/// </summary>
	public void Tab4ButtonClick()
	{
		playSE("se_tab");
	}

	/// <summary>
	/// 家系図ボタン
	/// </summary>
	public void FamilyTreeButtonClick()
	{
		// Ignored once the panel has been closed.
		if (!isClosed)
		{
			playSE("se_ok");
			// With a delegate, the caller handles the family tree: the delegate is invoked once,
			// cleared, and this panel closes. Otherwise the family tree panel opens over this one,
			// and the model drawer stays disabled until familyTreeClosed.
			if (this.familyTreeDelegate != null)
			{
				this.familyTreeDelegate();
				familyTreeDelegate = null;
				Close();
				return;
			}
			else
			{
				Root.AddFamilyTreePanel(this.profile, familyTreeClosed);
				modelDrawer.enabled = false;
			}
		}
	}

	/// <summary>
	/// 家系図クローズ
	/// </summary>
	private void familyTreeClosed()
	{
		// Re-enables the model and fills the labels again from the same data.
		modelDrawer.enabled = true;
		initializeProfile(data);
	}

	/// <summary>
	/// 武器変更ボタンクリック
	/// </summary>
	public void WeaponChangeButtonClick()
	{
		playSE("se_ok");
		// Passes refleshWeaponInfo as the callback, so the weapon and its skills are redrawn
		// through it.
		Root.AddWeaponChangeListPanel(refleshWeaponInfo);
	}

	/// <summary>
	/// 武器描画更新
	/// </summary>
	private void refleshWeaponInfo()
	{
		if (WeaponInfo != null)
		{
			WeaponInfo.Initialize(data.Weapon);
		}

		// Skills are redrawn each time the weapon is.
		refleshSkillInfos();
	}

	/// <summary>
	/// スキルセットボタンクリック
	/// </summary>
	public void SkillSetButtonClick()
	{
		playSE("se_ok");
		Root.AddSkillSetPanel(refleshSkillInfos);
	}

	/// <summary>
	/// スキル描画更新
	/// </summary>
	private void refleshSkillInfos()
	{
		if (SkillInfos != null && SkillInfos.Length > 0)
		{
			// Indexes SkillInfos by each SkillSlot value, so the array needs an entry for every
			// slot value.
			foreach (SkillSlot skillSlot in Enum.GetValues(typeof(SkillSlot)))
			{
				var info = SkillInfos[(int)skillSlot];
				if (info != null)
				{
					info.Initialize(data.GetActiveSkill(skillSlot), false);
				}
			}
		}
	}

	/// <summary>
	/// 服装描画更新
	/// </summary>
	private void refleshCostumeInfo()
	{
		if (CostumeInfo != null)
		{
			// Missing data or an item id of 0 shows ItemData.None, with the equip-none text in
			// place of a name.
			var itemId = (data != null) ? data.CurrentCostumeItemId : 0;
			var item = (itemId != 0) ? new ItemData(itemId, 1) : ItemData.None;
			CostumeInfo.Initialize(item);
			if(!item.IsExist && CostumeInfo.NameLabel != null)
			{
				CostumeInfo.NameLabel.text = SystemText.EquipNone.GetText();
			}
		}
	}

	/// <summary>
	/// アクセサリ描画更新
	/// </summary>
	private void refleshAccessoryInfo()
	{
		for (int i = 0; i < AccessoryInfos.Length; ++i)
		{
			var info = AccessoryInfos[i];
			if (info != null)
			{
				// The array index is turned into an accessory type by
				// AccessoryTypeExt.ParseOffset, and an id of 0 means the slot is empty.
				var itemId = (data != null) ? data.GetCurrentAccessory(AccessoryTypeExt.ParseOffset(i)) : 0;
				var item = (itemId != 0) ? new ItemData(itemId, 1) : ItemData.None;
				info.Initialize(item);
				if (!item.IsExist && info.NameLabel != null)
				{
					info.NameLabel.text = SystemText.EquipNone.GetText();
				}
			}
		}
	}

	/// <summary>
	/// エンチャント描画更新
	/// </summary>
	private void refleshEnchantInfo()
	{
		for (int i = 0; i < EnchantInfos.Length; ++i)
		{
			var info = EnchantInfos[i];
			if (info != null)
			{
				// Slots below the character's enchant limit are drawn, with empty ones showing the
				// equip-none text, and the rest are hidden. Example: a limit of 3 shows slots 0 to
				// 2 and hides slots 3 and 4.
				if (i < data.LimitEquipEnchant)
				{
					var item = data.GetEquipEnchant(i);
					info.Initialize(item);
					if (!item.IsExist && info.EnchantNameLabel != null)
					{
						info.EnchantNameLabel.text = SystemText.EquipNone.GetText();
					}
				}
				else
				{
					info.gameObject.SetActive(false);
				}
			}
		}
	}
}
