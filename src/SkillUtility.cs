/*
 * Holds helpers that each write one SkillData field into a UI widget. Most widget arguments may be
 * null and are then skipped, and most helpers clear or hide the widget when the slot is empty
 * (IsExist false). It also sums cost and attack over a skill list from the master records, and it
 * picks slot background sprites.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillUtility
{
	public void Icon(MonoBehaviour mono, UITexture texture, SkillData skillData, SkillData skillDataPrev, bool isEventBattle)
	{
		if (texture == null)
		{
			return;
		}
		string iconName = null;
		if (skillData.IsExist)
		{
			iconName = !isEventBattle ? skillData.IconName : skillData.EventIconName;
		}
		// The event-battle icon name is used when isEventBattle is set; an empty slot or an empty
		// name clears and disables the texture.
		if (!string.IsNullOrEmpty(iconName))
		{
			string nameBefore = null;
			if (skillDataPrev.IsExist)
			{
				nameBefore = !isEventBattle ? skillDataPrev.IconName : skillDataPrev.EventIconName;
			}
			// The icon reloads only when its name differs from the previous skill's, so redrawing
			// the same skill keeps its current texture.
			if (!iconName.Equals(nameBefore))
			{
				texture.mainTexture = null;
				texture.enabled = false;
				GameSystem.Instance.AssetBundleManager.LoadSkillTexture(iconName, delegate(UnityEngine.Object mainAsset)
				{
					// The load finishes later, so the owner, the texture and the asset are checked
					// again before the texture is shown.
					if (mono != null && mono.gameObject != null && texture != null && texture.gameObject != null && mainAsset != null)
					{
						var tex = mainAsset as Texture;
						texture.enabled = true;
						texture.mainTexture = tex;
					}
				});
			}
		}
		else
		{
			texture.mainTexture = null;
			texture.enabled = false;
		}

	}

	public void NameLabel(UILabel NameLabel, SkillData skillData)
	{
		if (NameLabel != null)
		{
			NameLabel.text = skillData.IsExist ? skillData.Name : SystemTextExt.GetText(SystemText.SkillEmpty);
		}
	}

	public void RarityLabel(UILabel RarityLabel, SkillData skillData)
	{
		if (RarityLabel != null)
		{
			string rarityIcon = string.Empty;
			if (RarityLabel != null && skillData.IsExist)
			{
				// One star is added per rarity point, so Rarity 3 gives "★★★" and 0 or less leaves
				// the label empty.
				for (int i = 0; i < skillData.Rarity; i++)
				{
					rarityIcon += "★";
				}
			}
			RarityLabel.text = rarityIcon;
		}
	}

	public void PowerTextLabel(UILabel PowerTextLabel, SkillData skillData)
	{
		if (PowerTextLabel != null) PowerTextLabel.text = skillData.IsExist ? skillData.Type.GetEffectValueText() : (PowerTextLabel.text = string.Empty);
	}

	public void PowerValueLabel(UILabel PowerValueLabel, SkillData skillData, bool AddPowerLabel)
	{
		if (PowerValueLabel != null)
		{
			string powerValue = string.Empty;
			if (skillData.IsExist)
			{
				var skillType = skillData.Type;
				// Dodge, Counter and Percentage keep up to three decimals without grouping, so
				// 12.5 stays "12.5". Other types round to a whole number with group separators, so
				// 1234.6 becomes "1,235" in an English culture.
				powerValue = skillType == SkillType.Dodge || skillType == SkillType.Counter || skillType == SkillType.Percentage ? skillData.EffectValue.ToString("0.###") : skillData.EffectValue.ToString("N0");
				if (AddPowerLabel) powerValue = skillData.Type.GetEffectValueText() + " " + powerValue; 
			}
			PowerValueLabel.text = powerValue;
		}
	}

	public void CostLabel(UILabel CostLabel, SkillData skillData, bool AddCpLabelFlag)
	{
		if (CostLabel != null)
		{
			string costValue = string.Empty;
			if (skillData.IsExist)
			{
				const string cpFormat_JA = "CP…{0}";
				const string cpFormat = "CP: {0}";
				// The CP prefix is added only with AddCpLabelFlag, in its Japanese or other form;
				// an SP skill shows ALL instead of its cost.
				string cpFormat2 = AddCpLabelFlag ? (LanguageSettings.IsJapanese ? cpFormat_JA : cpFormat) : "{0}";
				costValue = string.Format(cpFormat2, !skillData.IsSpSkill ? skillData.Cost.ToString() : "ALL");
			}
			CostLabel.text = costValue;
		}
	}

	public void ReachIcon(UISprite ReachIcon, SkillData skillData)
	{
		if (ReachIcon != null)
		{
			if (skillData.IsExist)
			{
				ReachIcon.gameObject.SetActive(true);
				switch (skillData.Range)
				{
					case SkillRange.ShortAll:
					case SkillRange.ShortSingle:
						ReachIcon.spriteName = AtlasImage.icon_skill_short.GetName();
						break;
					case SkillRange.MiddleAll:
					case SkillRange.MiddleSingle:
						ReachIcon.spriteName = AtlasImage.icon_skill_middle.GetName();
						break;
					case SkillRange.LongAll:
					case SkillRange.LongSingle:
						ReachIcon.spriteName = AtlasImage.icon_skill_long.GetName();
						break;
				}

			}
			else
			{
				ReachIcon.gameObject.SetActive(false);
			}
		}
	}

	public void RangeIcon(UISprite RangeIcon, SkillData skillData)
	{
		if (RangeIcon != null)
		{
			if (skillData.IsExist)
			{
				RangeIcon.gameObject.SetActive(true);
				switch (skillData.Range)
				{
					case SkillRange.ShortAll:
					case SkillRange.MiddleAll:
					case SkillRange.LongAll:
						RangeIcon.spriteName = AtlasImage.icon_skill_multi.GetName();
						break;
					case SkillRange.ShortSingle:
					case SkillRange.MiddleSingle:
					case SkillRange.LongSingle:
						RangeIcon.spriteName = AtlasImage.icon_skill_single.GetName();
						break;
				}

			}
			else
			{
				RangeIcon.gameObject.SetActive(false);
			}
		}
	}

	public void LevelLabel(UILabel LevelLabel, SkillData skillData, bool AddLevelLabelFlag, string levelFormat = "{0}/{1}")
	{
		if (LevelLabel != null)
		{
			if (skillData.IsExist)
			{
				const string lvFormat_JA = "Lv. …{0}";
				const string lvFormat = "Lv.: {0}";
				string lvFormat2 = AddLevelLabelFlag ? LanguageSettings.IsJapanese ? lvFormat_JA : lvFormat : "{0}";
				// Two formats nest: level 3 of 10 gives "3/10", which becomes "Lv.: 3/10" when the
				// flag is set and the language is not Japanese.
				LevelLabel.text = string.Format(lvFormat2, string.Format(levelFormat, skillData.Level, skillData.LevelMax));
				if (skillData.IsLevelMax)
				{
					LevelLabel.color = AbstractRoot.WarningTextColor;
				}
			}
			else
			{
				LevelLabel.text = string.Empty;
			}
		}
	}

	public void ExpLabel(UILabel ExpLabel, SkillData skillData, string expFormat = "{0}/{1}")
	{
		// Empty slots and max-level skills get null text; otherwise the label shows now over next,
		// such as "30/120".
		if (ExpLabel != null) ExpLabel.text = !skillData.IsExist || skillData.IsLevelMax ? ExpLabel.text = null : string.Format(expFormat, skillData.ExpNow, skillData.ExpNext);
	}

	void expGauge(AbstractGauge aExpGauge, UISlider expGauge, SkillData skillData)
	{
		if (expGauge != null || aExpGauge != null)
		{
			// The UISlider wins when both are passed; the public overloads each pass only one.
			var obj = expGauge != null ? expGauge.gameObject : aExpGauge.gameObject;
			if (obj != null)
			{
				obj.SetActive(skillData.IsExist);
				if (skillData.IsExist)
				{
					if (!skillData.IsLevelMax)
					{
						// The AbstractGauge gets the raw now and next values; a slider gets ExpNow
						// cast to float over ExpNext, so 30 of 120 gives 0.25.
						if (aExpGauge != null) aExpGauge.SetValue(skillData.ExpNow, skillData.ExpNext, false);
						else expGauge.value = (float)skillData.ExpNow / skillData.ExpNext;
					}
					else
					{
						// A max-level skill hides the gauge, just as ExpLabel blanks its text.
						obj.SetActive(false);
					}
				}
			}
		}
	}

	public void ExpGauge(UISlider ExpGauge, SkillData skillData)
	{
		expGauge(null, ExpGauge, skillData);
	}

	public void ExpGauge(AbstractGauge ExpGauge, SkillData skillData)
	{
		expGauge(ExpGauge, null, skillData);
	}

	public void AttributeLabel(UILabel AttributeLabel, WeaponAttribute attribute)
	{
		if (AttributeLabel != null)
		{
			AttributeLabel.text = string.Format("{0}{1}", attribute.GetName(), SystemTextExt.GetText(SystemText.EquippedSkill));
		}
	}

	int attackPoint(MasterSkill ms, SkillData sd)
	{
		// The int cast truncates EffectValue, so 12.9 adds 12.
		if (ms.IsAttack)
		{
			//Attack指定のスキルでないと攻撃力は足されない
			return (int)ms.EffectValue;
		}
		return 0;
	}

	public int AttackPoint(SkillData sd)
	{
		if (sd.IsExist)
		{
			var ms = Master.GetSkillRecord(sd.SkillId);
			return attackPoint(ms, sd);
		}
		return 0;
	}

	public void TotalCostAndTotalPower(UILabel costLabel, UILabel powerLabel, List<SkillData> skillDataList)
	{
		int totalCost, totalAttackPoint;
		totalCost = totalAttackPoint = 0;
		// Empty slots are skipped; each existing skill adds its master cost and attack, so costs 3
		// and 5 show "8".
		foreach (var skill in skillDataList)
		{
			if (skill.IsExist)
			{
				var ms = Master.GetSkillRecord(skill.SkillId);
				totalCost += ms.Cost;
				totalAttackPoint += attackPoint(ms, skill);
			}
		}

		if (costLabel != null) costLabel.text = totalCost.ToString();
		if (powerLabel != null) powerLabel.text = totalAttackPoint.ToString();
	}

	public bool IsSpSkill(SkillSlot slot)
	{
		return slot == SkillSlot.SpSkill;
	}

	public void SelectedSkillSlot(UISprite sprite, SkillSlot slot, bool flag)
	{
		//背景スプライトの切り替え
		AtlasImage spriteName;
		// SP slots use their own base and selected pair; flag picks the selected sprite.
		if (!IsSpSkill(slot))
		{
			spriteName = !flag ? AtlasImage.skill_main_base : AtlasImage.skill_main_selected;
		}
		else
		{
			spriteName = !flag ? AtlasImage.skill_sp_base : AtlasImage.skill_sp_selected;
		}
		sprite.spriteName = spriteName.GetName();
	}
}
